/*
 * These tests write rows straight into the phone shop's database with Site.Seed, then check what
 * the site's routes return. Each test seeds its own id range (11s, 21s, 31s up to 61s), so the
 * filters and orders checked in one test never meet another test's rows. Some checks read JSON
 * values; others read raw responses for status codes, media types and bytes.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace MyWebApi.Tests;

public class PhoneTests
{
    [Fact]
    public async Task LoginGivesTheSellersBalance()
    {
        // The password @p1 serves both sellers, and @p3 is seller 12's user name and nickname at
        // once.
        Site.Seed("INSERT INTO Supers (SID, Suser, Password, OpeningBonus, NickName) VALUES (11, @p0, @p1, 50, @p2), (12, @p3, @p1, 7, @p3)", "seller11", "secret", "Eleven", "seller12");
        Site.Seed("INSERT INTO SuIncomes (SIID, SID, Income) VALUES (11, 11, 300), (12, 11, 200), (13, 12, 1000)");
        Site.Seed("INSERT INTO SuOutcomes (SOID, SID, Outcome) VALUES (11, 11, 100), (12, 12, 900)");

        JsonElement login = await Site.Get("api/Login?name=seller11&passw=secret");
        Assert.Equal(11, login.GetProperty("SID").GetInt32());
        Assert.Equal("Eleven", login.GetProperty("NickName").GetString());
        // 450 is the opening bonus 50, plus the incomes 300 and 200, minus the outcome 100. Seller
        // 12's income of 1000 and outcome of 900 must not count.
        Assert.Equal(450, login.GetProperty("output").GetDouble());

        HttpResponseMessage wrong = await Site.Http.GetAsync("api/Login?name=seller11&passw=wrong");
        Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
        Assert.Contains("Invalid Account", await wrong.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task ListsComeInIdOrder()
    {
        // Ids 22 are inserted before ids 21, so id order must come from sorting, not from
        // insertion order.
        Site.Seed("INSERT INTO Brands (BID, BName) VALUES (22, @p0), (21, @p1)", "Brand22", "Brand21");
        Site.Seed("INSERT INTO Categories (CID, CName) VALUES (22, @p0), (21, @p1)", "Cat22", "Cat21");
        Site.Seed("INSERT INTO PModels (MID, Mname) VALUES (21, @p0)", "Model21");
        Site.Seed("INSERT INTO Phones (PID, BID, MID, Ram) VALUES (22, 21, 21, 8), (21, 22, 21, 4)");

        JsonElement phones = await Site.Get("api/Phones");
        int[] ids = Site.Ids(phones, "PID");
        Assert.Equal(ids.Order(), ids);
        JsonElement phone = phones.EnumerateArray().Single(p => p.GetProperty("PID").GetInt32() == 21);
        // Phone 21 has BID 22, so its brand name must be Brand22. This checks that the brand is
        // looked up by the phone's BID, not by its own id.
        Assert.Equal("Brand22", phone.GetProperty("BName").GetString());
        Assert.Equal("Model21", phone.GetProperty("Mname").GetString());
        int[] brands = Site.Ids(await Site.Get("api/Brands"), "BID");
        Assert.Equal(brands.Order(), brands);
        int[] categories = Site.Ids(await Site.Get("api/Categories"), "CID");
        Assert.Equal(categories.Order(), categories);
        Assert.Contains(21, categories);
    }

    [Fact]
    public async Task ImageIsThePhonesPhoto()
    {
        // The bytes are the PNG signature followed by three arbitrary bytes; the response must
        // return exactly these bytes.
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
        // The photo name is stored without a folder, so the site is expected to find the file
        // under src/MyWebApi. The finally block deletes it even when an assert fails.
        string file = Path.Combine(Site.Root, "src/MyWebApi/test-phone-31.png");
        File.WriteAllBytes(file, png);
        try
        {
            Site.Seed("INSERT INTO Phones (PID, Photo) VALUES (31, @p0)", "test-phone-31.png");
            HttpResponseMessage response = await Site.Http.GetAsync("api/Image?id=31");
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(png, await response.Content.ReadAsByteArrayAsync());
            // No phone 39 is seeded, so the answer must be 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Site.Http.GetAsync("api/Image?id=39")).StatusCode);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public async Task AccountsAndPaymentsOfOneSeller()
    {
        Site.Seed("INSERT INTO CustomerInfoes (VID, SID, Vname) VALUES (41, 41, @p0), (42, 41, @p0), (43, 42, @p0)", "buyer");
        Site.Seed("INSERT INTO PayHistories (SVID, VID, PayAmount) VALUES (41, 41, 10), (42, 41, 20), (43, 42, 30)");

        // Customer 43 belongs to seller 42 and payment 43 to customer 42, so each list must hold
        // exactly 41 and 42, in that order.
        Assert.Equal(new[] { 41, 42 }, Site.Ids(await Site.Get("api/MainInfo?Sid=41"), "VID"));
        Assert.Equal(new[] { 41, 42 }, Site.Ids(await Site.Get("api/PayHistory?RefVid=41"), "SVID"));
    }

    [Fact]
    public async Task IncomeAndOutcomeOfOneSeller()
    {
        Site.Seed("INSERT INTO SuIncomeHistories (VID, SID, Income) VALUES (51, 51, 5), (52, 52, 6)");
        Site.Seed("INSERT INTO SuOutcomes (SOID, SID, Outcome) VALUES (51, 51, 7), (52, 52, 8)");

        // Rows of seller 52 must be filtered out of both histories.
        Assert.Equal(new[] { 51 }, Site.Ids(await Site.Get("api/SuIncomeHistory?Sid=51"), "VID"));
        Assert.Equal(new[] { 51 }, Site.Ids(await Site.Get("api/SuOutcomeHistory?Sid=51"), "SOID"));
    }

    [Fact]
    public async Task SuppliersAreListedAddedAndUpdated()
    {
        Site.Seed("INSERT INTO Suppliers (SupplierID, PhList) VALUES (61, @p0)", "21,22");
        Assert.Contains(61, Site.Ids(await Site.Get("api/Suppliers"), "SupplierID"));
        // A single supplier answers with its product list as a JSON string, and an unknown id
        // answers 404.
        Assert.Equal("21,22", (await Site.Get("api/Supplier?suppID=61")).GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await Site.Http.GetAsync("api/Supplier?suppID=69")).StatusCode);

        (await Site.Http.PostAsJsonAsync("api/NewSupplier", new { SupplierID = 62, PhList = "31" })).EnsureSuccessStatusCode();
        Assert.Equal("31", (await Site.Get("api/Supplier?suppID=62")).GetString());
        (await Site.Http.PutAsJsonAsync("api/UpdateProducts", new { SupplierID = 62, PhList = "31,41" })).EnsureSuccessStatusCode();
        Assert.Equal("31,41", (await Site.Get("api/Supplier?suppID=62")).GetString());
        Assert.Equal(HttpStatusCode.NotFound, (await Site.Http.PutAsJsonAsync("api/UpdateProducts", new { SupplierID = 69, PhList = "1" })).StatusCode);
    }
}
