/*
 * These tests call the site's home routes with JSON bodies built by Home. Add asserts that each
 * add returns true, so every home id must be new to the shared database. Tests share that
 * database, so each uses its own ids: 1, 11–12, 21 and 31. Exact list comparisons hold only
 * because no other test adds a Cabin or zip code 22222; the others use House with 19122 or 30000.
 */
using System.Text.Json;
using Xunit;

namespace MyWebApi.Tests;

public class HomesTests
{
    static object Home(int id, string category, int zipCode, int price, int squareFeet, int bedrooms, int bathrooms) => new
    {
        HomeID = id, Owner = "Owner " + id, Address = id + " Main St", Description = "d", Price = price, SquareFeet = squareFeet,
        NumBedrooms = bedrooms, NumBathrooms = bathrooms, YearBuilt = 1990, Image = "i.png", Availability = "Yes", Category = category, ZipCode = zipCode
    };

    static async Task Add(object home) => Assert.True((await Site.Send(HttpMethod.Post, "api/Homes/AddHome", home)).GetBoolean());

    [Fact]
    public async Task RouteAnswersItsText()
    {
        Assert.Equal("Api Books route /api/Homes successfully working", (await Site.Get("api/Homes")).GetString());
    }

    [Fact]
    public async Task AddedHomeIsListed()
    {
        await Add(Home(1, "House", 19122, 250000, 1800, 3, 2));
        JsonElement home = (await Site.Get("api/Homes/GetHomes")).EnumerateArray().Single(h => h.GetProperty("HomeID").GetInt32() == 1);
        Assert.Equal("Owner 1", home.GetProperty("Owner").GetString());
        Assert.Equal(19122, home.GetProperty("ZipCode").GetInt32());
    }

    [Fact]
    public async Task FindsMatchOnlyTheirHomes()
    {
        await Add(Home(11, "Cabin", 11111, 100, 800, 2, 1));
        await Add(Home(12, "Loft", 22222, 900, 3000, 5, 3));

        // Only home 11 is a Cabin and only home 12 has zip code 22222, so each list must be
        // exactly that one id.
        Assert.Equal(new[] { 11 }, Site.Ids(await Site.Get("api/Homes/GetHomesByCategory/Cabin"), "HomeID"));
        Assert.Equal(new[] { 12 }, Site.Ids(await Site.Get("api/Homes/GetHomesByZipCode/22222"), "HomeID"));
        // Home 11 (price 100, 800 sq ft, 2 bedrooms, 1 bathroom) must match 500/1000/3/2 and home
        // 12 (900, 3000, 5, 3) must not. Other homes in the shared database may also appear.
        int[] found = Site.Ids(await Site.Get("api/Homes/GetHomesBySearch/500/1000/3/2"), "HomeID");
        Assert.Contains(11, found);
        Assert.DoesNotContain(12, found);
        Assert.Equal("Owner 12", (await Site.Get("api/Homes/GetHomeByID/12")).GetProperty("Owner").GetString());
        // An unknown id still answers with a JSON home whose Owner is "No Owner", not with an
        // error status.
        Assert.Equal("No Owner", (await Site.Get("api/Homes/GetHomeByID/9999")).GetProperty("Owner").GetString());
    }

    [Fact]
    public async Task UpdateChangesTheHome()
    {
        await Add(Home(21, "House", 30000, 100, 900, 2, 1));
        // Only the price changes, from 100 to 175, and the update must return true.
        Assert.True((await Site.Send(HttpMethod.Put, "api/Homes/UpdateHome/21", Home(21, "House", 30000, 175, 900, 2, 1))).GetBoolean());
        Assert.Equal(175, (await Site.Get("api/Homes/GetHomeByID/21")).GetProperty("Price").GetInt32());
    }

    [Fact]
    public async Task DeleteRemovesTheHomeOnce()
    {
        await Add(Home(31, "House", 30000, 100, 900, 2, 1));
        Assert.True((await Site.Send(HttpMethod.Delete, "api/Homes/DeleteHome/31")).GetBoolean());
        // A second delete of the same id answers with a success status but the value false.
        Assert.False((await Site.Send(HttpMethod.Delete, "api/Homes/DeleteHome/31")).GetBoolean());
    }
}
