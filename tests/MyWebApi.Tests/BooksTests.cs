/*
 * These tests drive the running site's book routes over HTTP through Site, building JSON bodies
 * from anonymous objects. All tests write to one shared database, so each uses its own ids. Every
 * add is asserted to succeed, so the tests expect no book or review with ids 1 or 2 to exist
 * before they run.
 */
using Xunit;

namespace MyWebApi.Tests;

public class BooksTests
{
    static object Book(int id, string title) => new
    {
        BookID = id, Title = title, AuthorFirstName = "Ann", AuthorLastName = "Lee", Description = "d", Genre = "Drama",
        Category = "Fiction", PublishDate = "2001-01-01", Image = "b.png"
    };

    static object Review(int id, int bookId) => new { ReviewID = id, BookTitle = "Title", BookID = bookId, UserID = "user" + id, Rating = 4, TextReview = "It's good" };

    [Fact]
    public async Task RouteAnswersItsText()
    {
        Assert.Equal("Api Books route /api/Books/GetBooks successfully working", (await Site.Get("api/Books")).GetString());
    }

    [Fact]
    public async Task AddedBookIsListedAndItsIdIsTaken()
    {
        // The apostrophe in the title checks that quotes in values are stored and read back
        // unchanged.
        Assert.True((await Site.Send(HttpMethod.Post, "api/Books/AddBook", Book(1, "Rock's Edge"))).GetBoolean());
        var book = (await Site.Get("api/Books/GetBooks")).EnumerateArray().Single(b => b.GetProperty("BookID").GetInt32() == 1);
        Assert.Equal("Rock's Edge", book.GetProperty("Title").GetString());
        // Adding id 1 a second time must still answer with a success status, since Send throws
        // otherwise, but with the value false.
        Assert.False((await Site.Send(HttpMethod.Post, "api/Books/AddBook", Book(1, "Other"))).GetBoolean());
    }

    [Fact]
    public async Task AddedReviewIsListed()
    {
        // Book 10 is never added by any test, yet adding a review that points to it must return
        // true.
        Assert.True((await Site.Send(HttpMethod.Post, "api/Books/AddReview", Review(1, 10))).GetBoolean());
        var review = (await Site.Get("api/Books/GetReviews")).EnumerateArray().Single(r => r.GetProperty("ReviewID").GetInt32() == 1);
        Assert.Equal("It's good", review.GetProperty("TextReview").GetString());
        Assert.Equal(10, review.GetProperty("BookID").GetInt32());
    }

    [Fact]
    public async Task DeletesRemoveReviewAndBook()
    {
        Assert.True((await Site.Send(HttpMethod.Post, "api/Books/AddBook", Book(2, "Gone"))).GetBoolean());
        Assert.True((await Site.Send(HttpMethod.Post, "api/Books/AddReview", Review(2, 2))).GetBoolean());
        // The review is deleted before its book, and each delete must answer true. Both ids must
        // then be missing from their lists.
        Assert.True((await Site.Send(HttpMethod.Delete, "api/Books/DeleteReview/2")).GetBoolean());
        Assert.True((await Site.Send(HttpMethod.Delete, "api/Books/DeleteBook/2")).GetBoolean());
        Assert.DoesNotContain(2, Site.Ids(await Site.Get("api/Books/GetReviews"), "ReviewID"));
        Assert.DoesNotContain(2, Site.Ids(await Site.Get("api/Books/GetBooks"), "BookID"));
    }
}
