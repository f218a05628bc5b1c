/*
 * Carries one review, either built by GetReviews from a Reviews row or bound from the AddReview
 * request body.
 */
namespace MyWebAPI.Models
{
    public class Review
    {
        public int ReviewID { get; set; }
        public string BookTitle { get; set; }
        public int BookID { get; set; }
        public string UserID { get; set; }
        public int Rating { get; set; }
        public string TextReview { get; set; }

        /// <summary>
        /// Fills placeholder text and a rating of 3, so a Review created without arguments never
        /// has null text properties.
        /// </summary>
        public Review()
        {
            ReviewID = 0;
            BookTitle = "No Title";
            BookID = 0;
            UserID = "No User ID";
            Rating = 3;
            TextReview = "No Review";
        }

        public Review(int reviewID, string title, int bookID, string userID, int rating, string review)
        {
            ReviewID = reviewID;
            BookTitle = title;
            BookID = bookID;
            UserID = userID;
            Rating = rating;
            TextReview = review;
        }
    }
}
