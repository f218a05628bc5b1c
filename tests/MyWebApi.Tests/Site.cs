/*
 * These helpers reach the running site over HTTP and the database through SqlClient. Get and Send
 * parse each answer as JSON. Seed opens a new connection for every call.
 */
using System.Data.SqlClient;
using System.Net.Http.Json;
using System.Text.Json;

namespace MyWebApi.Tests;

// The running site (the README's start command, or run.sh test) and the SQL Server stand-in behind it.
static class Site
{
    /// <summary>
    /// Five levels up from a build folder such as tests/MyWebApi.Tests/bin/Debug/&lt;framework&gt;/
    /// is the repository root, which the tests join with src/MyWebApi and run/smtp.log.
    /// </summary>
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
    public static readonly HttpClient Http = new() { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/") };

    public static Task<JsonElement> Get(string path) => Http.GetFromJsonAsync<JsonElement>(path);

    public static async Task<JsonElement> Send(HttpMethod method, string path, object body = null)
    {
        // A null body sends no content at all. A non-success status throws before the body is read
        // as JSON.
        var response = await Http.SendAsync(new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) });
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    public static int[] Ids(JsonElement list, string key) => list.EnumerateArray().Select(e => e.GetProperty(key).GetInt32()).ToArray();

    // Rows of the phone shop's database, written with parameters @p0, @p1, ...
    public static void Seed(string sql, params object[] values)
    {
        // This connects to port 5555 and the RMI database with fixed test credentials.
        using var connection = new SqlConnection("server=127.0.0.1,5555;Database=RMI;User id=test;Password=test");
        using var command = new SqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("@p" + i, values[i]);
        connection.Open();
        command.ExecuteNonQuery();
    }
}
