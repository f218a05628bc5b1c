/*
 * Plain data for one book: an integer id and eight other fields, the publish date among them, all
 * held as strings with no checks.
 */
namespace MyWebAPI.Models
{
    public class Book
    {
        public int BookID { get; set; }
        public string Title { get; set; }
        public string AuthorFirstName { get; set; }
        public string AuthorLastName { get; set; }
        public string Description { get; set; }
        public string Genre { get; set; }
        public string Category { get; set; }
        public string PublishDate { get; set; }
        public string Image { get; set; }
    }
}
