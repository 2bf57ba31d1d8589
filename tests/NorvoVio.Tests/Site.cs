using System.Net;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace NorvoVio.Tests;

/// <summary>A browser's session with the running application: cookies kept, redirects shown.</summary>
public class Browser
{
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("NORVOVIO_URL") ?? "http://127.0.0.1:8080";
    private readonly HttpClient client;

    public Browser()
    {
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
        client = new HttpClient(handler) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
    }

    public static Browser As(string name, string password)
    {
        var browser = new Browser();
        var answer = browser.Login(name, password);
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        return browser;
    }

    public HttpResponseMessage Login(string name, string password)
    {
        string form = Text("/Login/Login");
        string token = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
        return Post("/Login/Login", ("__RequestVerificationToken", token), ("FirstName", name), ("Password", password));
    }

    public HttpResponseMessage Get(string url) => client.GetAsync(url).Result;

    /// <summary>The page's text, after following redirects.</summary>
    public string Text(string url)
    {
        var answer = Get(url);
        for (int i = 0; i < 5 && answer.StatusCode == HttpStatusCode.Found; i++)
            answer = Get(answer.Headers.Location.OriginalString);
        return answer.Content.ReadAsStringAsync().Result;
    }

    public HttpResponseMessage Post(string url, params (string, string)[] fields)
    {
        var content = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
        return client.PostAsync(url, content).Result;
    }

    public HttpResponseMessage Post(string url, HttpContent content) => client.PostAsync(url, content).Result;

    public static string Location(HttpResponseMessage answer) => answer.Headers.Location?.OriginalString;
}

/// <summary>The application's database and the local SMTP server's mailbox, as scripts/start.sh sets them up.</summary>
public static class Store
{
    public static readonly string Root = FindRoot();
    private const string ConnectionString = "Server=127.0.0.1;Port=3307;Database=norvovio;Uid=norvovio;Pwd=norvovio;SslMode=None";

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "scripts")))
            dir = dir.Parent;
        return dir?.FullName ?? throw new InvalidOperationException("project root not found");
    }

    public static List<object[]> Rows(string sql, params (string, object)[] parameters)
    {
        using var connection = new MySqlConnection(ConnectionString);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        using var reader = command.ExecuteReader();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    public static object Scalar(string sql, params (string, object)[] parameters) => Rows(sql, parameters).FirstOrDefault()?[0];

    /// <summary>Waits for a message to the address that holds every one of the texts, and gives its whole text.</summary>
    public static string Mail(string to, params string[] texts)
    {
        string folder = Path.Combine(Root, ".run", "Maildir", "new");
        for (int i = 0; i < 60; i++)
        {
            if (Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder))
                {
                    string message = File.ReadAllText(file);
                    if (Regex.IsMatch(message, "^To: .*" + Regex.Escape(to), RegexOptions.Multiline | RegexOptions.IgnoreCase) && texts.All(message.Contains))
                        return message;
                }
            Thread.Sleep(500);
        }
        return null;
    }
}
