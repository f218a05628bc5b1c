/*
 * Serves an HTTP API under api/Books for listing, adding and deleting rows in the Books and
 * Reviews tables. Each action creates its own DBConnect and builds a SQL string. Reads map the
 * first table of the returned DataSet into model objects by column name. Writes report whether
 * DoUpdate returned a positive count. Insert actions pass text fields through EscapeSql before
 * placing them inside quoted literals, while integer fields are concatenated as they are.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using MyWebAPI.Controllers;
using System.Data;
using MyWebAPI.Models;

namespace MyWebAPI.Controllers
{
    [RoutePrefix("api/Books")]
    public class BooksController : ApiController
    {
        [HttpGet, Route("")]
        public string Test()
        {
            return "Api Books route /api/Books/GetBooks successfully working";
        }

        [HttpGet, Route("GetBooks")]
        public List<Book> GetBooks()
        {
            DBConnect theDB = new DBConnect();
            DataSet theData = theDB.GetDataSet("SELECT * FROM Books");
            List<Book> listOfBooks = new List<Book>();

            // Only Tables[0] is read, and rows keep their query order, so an empty table yields an
            // empty list rather than null.
            for (int i=0; i < theData.Tables[0].Rows.Count; i++)
            {
                Book thisBook = new Book();
                DataRow theRow = theData.Tables[0].Rows[i];
                // A DBNull value turns into an empty string, which makes int.Parse throw and fail
                // the whole request, while text columns simply become "".
                thisBook.BookID = int.Parse(theRow["ID"].ToString());
                thisBook.Title = theRow["Title"].ToString();
                thisBook.AuthorFirstName = theRow["AuthorFirstName"].ToString();
                thisBook.AuthorLastName = theRow["AuthorLastName"].ToString();
                thisBook.Description = theRow["Description"].ToString();
                thisBook.Genre = theRow["Genre"].ToString();
                thisBook.Category = theRow["Category"].ToString();
                thisBook.PublishDate = theRow["PublishDate"].ToString();
                thisBook.Image = theRow["Image"].ToString();
                listOfBooks.Add(thisBook);
            }

            return listOfBooks;
        }

        [HttpGet, Route("GetReviews")]
        public List<Review> GetReviews()
        {
            DBConnect theDB = new DBConnect();
            DataSet theData = theDB.GetDataSet("SELECT * FROM Reviews");
            List<Review> listOfReviews = new List<Review>();

            for (int i = 0; i < theData.Tables[0].Rows.Count; i++)
            {
                Review thisReview = new Review();
                DataRow theRow = theData.Tables[0].Rows[i];
                thisReview.ReviewID = int.Parse(theRow["ID"].ToString());
                thisReview.BookTitle = theRow["BookTitle"].ToString();
                thisReview.BookID = int.Parse(theRow["BookID"].ToString());
                thisReview.UserID = theRow["UserID"].ToString();
                // ID, BookID and Rating must each hold integer text, or int.Parse throws for the
                // entire list.
                thisReview.Rating = int.Parse(theRow["Rating"].ToString());
                // The column is named Review but feeds the TextReview property.
                thisReview.TextReview = theRow["Review"].ToString();
                listOfReviews.Add(thisReview);
            }

            return listOfReviews;
        }

        [HttpPost, Route("AddBook")]
        public bool Post([FromBody] Book theBook)
        {
            DBConnect theDB = new DBConnect();
            // The column list and the VALUES list must stay in the same order. The client chooses
            // the Id. A null text property passes through EscapeSql as null, and string
            // concatenation turns null into empty text, so it is stored as ''.
            string sql = "INSERT INTO Books (Id, Title, AuthorFirstName, AuthorLastName, Description, Genre, Category, PublishDate, Image) VALUES (" +
                theBook.BookID + ", '" + EscapeSql(theBook.Title) + "', '" + EscapeSql(theBook.AuthorFirstName) + "', '" + EscapeSql(theBook.AuthorLastName) + "', '" + EscapeSql(theBook.Description) + "', '" + EscapeSql(theBook.Genre) + "', '" + EscapeSql(theBook.Category) + "', '" + EscapeSql(theBook.PublishDate) + "', '" + EscapeSql(theBook.Image) + "')";
            int result = theDB.DoUpdate(sql);

            // Any positive count from DoUpdate counts as success, and zero or less gives false.
            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// This shares the name Post with AddBook, so the route picks the action and the body binds
        /// to a Review.
        /// </summary>
        [HttpPost, Route("AddReview")]
        public bool Post([FromBody] Review theReview)
        {
            DBConnect theDB = new DBConnect();
            string sql = "INSERT INTO Reviews (Id, BookTitle, BookID, UserID, Rating, Review) VALUES (" +
                theReview.ReviewID + ", '" + EscapeSql(theReview.BookTitle) + "', " + theReview.BookID + ", '" + EscapeSql(theReview.UserID) + "', " +  theReview.Rating + ", '" + EscapeSql(theReview.TextReview) + "')";
            int result = theDB.DoUpdate(sql);

            if (result > 0)
                return true;
            else
                return false;
        }

        [HttpDelete, Route("DeleteReview/{reviewID}")]
        public bool DeleteReview(int reviewID)
        {
            DBConnect theDB = new DBConnect();
            // An Id that matches no row leaves the count at zero, so the action returns false.
            string sql = "DELETE FROM Reviews WHERE Id = " + reviewID;
            int result = theDB.DoUpdate(sql);

            if (result > 0)
                return true;
            else
                return false;
        }
                [HttpDelete, Route("DeleteBook/{bookID}")]
        public bool DeleteBook(int bookID)
        {
            DBConnect theDB = new DBConnect();
            string sql = "DELETE FROM Books WHERE Id = " + bookID;
            int result = theDB.DoUpdate(sql);

            if (result > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Doubles each single quote so that, for example, O'Brien becomes O''Brien and stays
        /// inside its quoted literal, and null comes back as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }
    
    }
}
