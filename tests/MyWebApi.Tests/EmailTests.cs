using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace MyWebApi.Tests;

public class EmailTests
{
    static object Entry(string to, string template, string cc, params (string description, string severity)[] errors) => new
    {
        fromAddress = "alerts@shop.test", toAddress = to, toAddressCC = cc, emailTemplate = template, locale = "en-US",
        body = JsonSerializer.Serialize(new { count = errors.Length, errors = errors.Select(e => new { e.description, e.severity, lastUpdate = "2026-12-01T10:00:00" }) })
    };

    static async Task Post(params object[] entries)
    {
        HttpResponseMessage response = await Site.Http.PostAsJsonAsync("api/Email", new { email = entries });
        Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
    }

    // The mails that the SMTP stand-in has logged, one string each
    static async Task<string[]> Mails(string waitFor)
    {
        string log = Path.Combine(Site.Root, "run/smtp.log");
        // The log is polled up to 50 times, 200 ms apart, so for about 10 seconds. If the text
        // never appears, the log is still returned and the asserts then fail on what it holds. A
        // missing log file throws.
        for (int i = 0; i < 50 && !File.ReadAllText(log).Contains(waitFor); i++)
            await Task.Delay(200);
        // Skip(1) drops the text before the first marker, so each string starts just after one.
        return File.ReadAllText(log).Split("MESSAGE FOLLOWS").Skip(1).ToArray();
    }

    [Fact]
    public async Task EachEntryIsMailedWithItsRenderedErrors()
    {
        await Post(Entry("ops@shop.test", "ErrorSummary", "lead@shop.test", ("Disk full", "high"), ("Slow page", "low")),
                   Entry("dev@shop.test", "ErrorSummary", null, ("Queue stuck", "medium")));

        string[] mails = await Mails("Queue stuck");
        string first = mails.Single(m => m.Contains("To: ops@shop.test"));
        Assert.Contains("Cc: lead@shop.test", first);
        Assert.Contains("Subject: Errors Summary", first);
        Assert.Contains("<td>High</td><td>Disk full</td>", first);
        Assert.Contains("<td>Low</td><td>Slow page</td>", first);
        string second = mails.Single(m => m.Contains("To: dev@shop.test"));
        Assert.Contains("Subject: Errors Summary", second);
        Assert.Contains("<td>Medium</td><td>Queue stuck</td>", second);
    }

    [Fact]
    public async Task UnknownTemplateSendsNoMailAndFails()
    {
        HttpResponseMessage failed = await Site.Http.PostAsJsonAsync("api/Email", new { email = new[] { Entry("nobody@shop.test", "NoSuchTemplate", null, ("Lost", "high")) } });
        Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
        // Waiting for this later marker mail gives the log time to catch up before the absence of
        // the failed entry's mail is checked.
        await Post(Entry("marker@shop.test", "ErrorSummary", null, ("Marker", "low")));

        string[] mails = await Mails("Marker");
        Assert.Contains(mails, m => m.Contains("To: marker@shop.test"));
        Assert.DoesNotContain(mails, m => m.Contains("nobody@shop.test"));
    }
}
