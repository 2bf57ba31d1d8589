/*
 * Supplies the helpers the tests stand on. Browser talks HTTP to the running application, Store
 * reads and writes its MySQL database and mail folder directly, and Data seeds rows. Browser keeps
 * cookies and does not follow redirects, so tests can read the Location header, while Text follows
 * up to five redirects when only the final page matters. Data inserts straight into the tables and
 * then reads the new ID back with MAX or a unique name, so it relies on no other insert landing
 * between the two statements. Seeded names get random suffixes so repeated runs do not collide.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace NorvoVio.Tests;

/// <summary>A browser's session with the running application: cookies kept, redirects shown.</summary>
public class Browser
{
    /// <summary>
    /// Read from an environment variable, with a local default when it is unset.
    /// </summary>
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("NORVOVIO_URL") ?? "http://127.0.0.1:8080";
    private readonly HttpClient client;

    public Browser()
    {
        // Each Browser has its own cookie container, so each instance is a separate session;
        // turning off auto-redirect keeps 302 answers visible to the tests.
        var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
        // Relative URLs in the tests resolve against BaseAddress; the timeout is three minutes.
        client = new HttpClient(handler) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
    }

    public static Browser As(string name, string password)
    {
        var browser = new Browser();
        var answer = browser.Login(name, password);
        // Fails the test at once unless the login answered 302, so callers can count on a
        // signed-in browser.
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        return browser;
    }

    public HttpResponseMessage Login(string name, string password)
    {
        // The login page is fetched first so the session gets the antiforgery cookie that matches
        // the form token.
        string form = Text("/Login/Login");
        // The pattern expects the attributes in the order name, type, value; when it does not
        // match, the token is an empty string and the post is still sent.
        string token = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
        // FirstName carries whatever the caller passes, a user name or an email address.
        return Post("/Login/Login", ("__RequestVerificationToken", token), ("FirstName", name), ("Password", password));
    }

    /// <summary>
    /// Blocks on the task, so every request in these tests runs synchronously.
    /// </summary>
    public HttpResponseMessage Get(string url) => client.GetAsync(url).Result;

    /// <summary>The page's text, after following redirects.</summary>
    public string Text(string url)
    {
        var answer = Get(url);
        // Follows at most five 302s; any other status, including other redirect codes, is read as
        // it is.
        for (int i = 0; i < 5 && answer.StatusCode == HttpStatusCode.Found; i++)
            answer = Get(answer.Headers.Location.OriginalString);
        return answer.Content.ReadAsStringAsync().Result;
    }

    public HttpResponseMessage Post(string url, params (string, string)[] fields)
    {
        // Fields are sent form-urlencoded, in the order given.
        var content = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
        return client.PostAsync(url, content).Result;
    }

    public HttpResponseMessage Post(string url, HttpContent content) => client.PostAsync(url, content).Result;

    /// <summary>
    /// Null when there is no Location header; OriginalString keeps a relative path as sent, so
    /// tests compare against "/Login/Login".
    /// </summary>
    public static string Location(HttpResponseMessage answer) => answer.Headers.Location?.OriginalString;
}

/// <summary>The application's database and the local SMTP server's mailbox, as scripts/start.sh sets them up.</summary>
public static class Store
{
    /// <summary>
    /// Computed once when Store is first used; the test files also build their folder paths from
    /// it.
    /// </summary>
    public static readonly string Root = FindRoot();
    /// <summary>
    /// Points at the same local MySQL database the application uses.
    /// </summary>
    private const string ConnectionString = "Server=127.0.0.1;Port=3307;Database=norvovio;Uid=norvovio;Pwd=norvovio;SslMode=None";

    private static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the test binary's folder to the first folder that holds a scripts
        // directory, and throws if it reaches the drive root without one.
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "scripts")))
            dir = dir.Parent;
        return dir?.FullName ?? throw new InvalidOperationException("project root not found");
    }

    public static List<object[]> Rows(string sql, params (string, object)[] parameters)
    {
        // Each call opens and disposes its own connection, so no state is shared between calls.
        using var connection = new MySqlConnection(ConnectionString);
        connection.Open();
        using var command = new MySqlCommand(sql, connection);
        foreach (var (name, value) in parameters)
            command.Parameters.AddWithValue(name, value);
        using var reader = command.ExecuteReader();
        var rows = new List<object[]>();
        // An INSERT returns no rows, so callers use Rows for writes and ignore the empty list.
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            // Values keep their provider types, so COUNT(*) arrives as long and SQL NULL as
            // DBNull.
            reader.GetValues(row);
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// Gives the first column of the first row, or null when the query returns no rows.
    /// </summary>
    public static object Scalar(string sql, params (string, object)[] parameters) => Rows(sql, parameters).FirstOrDefault()?[0];

    /// <summary>Waits for a message to the address that holds every one of the texts, and gives its whole text.</summary>
    public static string Mail(string to, params string[] texts)
    {
        string folder = Path.Combine(Root, ".run", "Maildir", "new");
        // Polls sixty times at half-second intervals; unlike MailedRow it does not filter by time,
        // so an older mail that matches also counts.
        for (int i = 0; i < 60; i++)
        {
            // The folder may not exist before the first mail is delivered, so its absence just
            // means another wait.
            if (Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder))
                {
                    string message = File.ReadAllText(file);
                    // The address is escaped and must follow "To: " on some line, matched without
                    // regard to case; every text must appear somewhere in the message.
                    if (Regex.IsMatch(message, "^To: .*" + Regex.Escape(to), RegexOptions.Multiline | RegexOptions.IgnoreCase) && texts.All(message.Contains))
                        return message;
                }
            Thread.Sleep(500);
        }
        // Null means no matching mail arrived within the wait.
        return null;
    }
}

/// <summary>Data that the jobs need, made in the tests' setup: a client, a job with its tasks, a tool.</summary>
public static class Data
{
    /// <summary>
    /// Example: Unique("Job ") gives "Job " followed by the first eight hex digits of a new GUID.
    /// </summary>
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    /// <summary>A client and a time-and-material job (type 1) with one task for each name.</summary>
    public static (int JobId, string JobName, string JobNumber, int[] TaskIds) NewJob(params string[] taskNames)
    {
        string client = Unique("Client ");
        Store.Rows("INSERT INTO Clients (ClientName,ClientDescription,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn) VALUES (@n,'test client',4,NOW(),4,NOW())", ("@n", client));
        // The new client's ID is read back as the highest ClientID.
        int clientId = Convert.ToInt32(Store.Scalar("SELECT MAX(ClientID) FROM Clients"));
        string name = Unique("Job "), number = Unique("J");
        // Starts now and ends in 30 days; JobType "Time and Material" is the text the report tests
        // expect in their rows.
        Store.Rows("INSERT INTO Jobs (JobName,JobNumber,Client,JobDescription,ContractCost,TimeSummaryCost,MaterialSummaryCost,OtherDescription,StartDate,EndDate,JobTypeID,Deleted,CreatedOn,CreatedBy,ModifiedBy,ModifiedOn,ClientID,JobType) VALUES (@n,@no,@c,'test job',0,100,50,'NullData',NOW(),NOW() + INTERVAL 30 DAY,1,0,NOW(),4,4,NOW(),@cid,'Time and Material')",
            ("@n", name), ("@no", number), ("@c", client), ("@cid", clientId));
        int jobId = Convert.ToInt32(Store.Scalar("SELECT MAX(JobID) FROM Jobs"));
        var taskIds = new List<int>();
        foreach (var task in taskNames)
        {
            // Each task is of type 1, assigned to user 0, with no status.
            Store.Rows("INSERT INTO Tasks (TaskName,TaskDescription,JobID,Deleted,TaskTypeID,AssignedUserID,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,TaskStatusID,TaskStatusReason) VALUES (@n,'test task',@j,0,1,0,4,NOW(),4,NOW(),NULL,'')",
                ("@n", task), ("@j", jobId));
            // Task IDs come back in the order of the names passed, so TaskIds[0] belongs to the
            // first name.
            taskIds.Add(Convert.ToInt32(Store.Scalar("SELECT MAX(TaskID) FROM Tasks")));
        }
        return (jobId, name, number, taskIds.ToArray());
    }

    /// <summary>An employee with Emma's password (employee123) and no tools; gives its UserID and name.</summary>
    public static (int Id, string Name) NewEmployee()
    {
        string name = Unique("Emp");
        // INSERT … SELECT copies Password, Rate and Status from UserID 3; the new row gets RoleID
        // 3, last name Test and ToolIds "0".
        Store.Rows("INSERT INTO Users (FirstName,LastName,RoleID,Email,Password,Rate,SocialInsuranceNo,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,ImagePath,Status,ToolIds,RetunDate) " +
            "SELECT @n,'Test',3,CONCAT(@n,'@norvovio.local'),Password,Rate,'',4,NOW(),4,NOW(),'NA.png',Status,'0',NOW() FROM Users WHERE UserID = 3", ("@n", name));
        // The unique first name makes the lookup return only the new row.
        return (Convert.ToInt32(Store.Scalar("SELECT UserID FROM Users WHERE FirstName = @n", ("@n", name))), name);
    }

    /// <summary>A tool with a fresh inventory number; gives its ToolID.</summary>
    public static int NewTool(string toolName)
    {
        // One above the highest inventory number, or 1001 when the table is empty.
        int inventory = Convert.ToInt32(Store.Scalar("SELECT COALESCE(MAX(InventryNumber),1000) + 1 FROM Tools"));
        Store.Rows("INSERT INTO Tools (ToolName,ToolSerialNumber,InventryNumber,ToolType,CreatedDate,ModifiedDate,CreatedBy,Name) VALUES (@n,@s,@i,'Power',NOW(),NOW(),4,'')",
            ("@n", toolName), ("@s", Unique("S")), ("@i", inventory));
        // The new tool's ID is read back as the highest ToolID.
        return Convert.ToInt32(Store.Scalar("SELECT MAX(ToolID) FROM Tools"));
    }

    /// <summary>The employee logs a finished job through TimeCard/TimeCardManualEntry; gives its JobDetailID.</summary>
    public static int LogManualEntry(Browser employee, int jobId, int taskId, string taskName, DateTime start, DateTime end)
    {
        var form = new MultipartFormDataContent();
        // Times are sent to the minute, so seconds are dropped; job type 1 and fixed coordinates
        // go with every entry.
        foreach (var (key, value) in new[] { ("JobTypeID", "1"), ("JobID", jobId.ToString()), ("TaskID", taskId.ToString()), ("JobTask", taskName),
            ("StartTime", start.ToString("yyyy-MM-dd HH:mm")), ("EndTime", end.ToString("yyyy-MM-dd HH:mm")), ("Latitude", "45.5"), ("Longitude", "-73.6") })
            form.Add(new StringContent(value), key);
        var answer = employee.Post("/TimeCard/TimeCardManualEntry", form);
        // A successful entry redirects to a URL containing SuccessMessage; any other answer fails
        // the test here.
        Assert.Contains("SuccessMessage", Browser.Location(answer));
        // With several entries for the same job and task, this returns the highest JobDetailID,
        // the one just logged.
        return Convert.ToInt32(Store.Scalar("SELECT MAX(JobDetailID) FROM JobDetails WHERE JobID = @j AND TaskID = @t", ("@j", jobId), ("@t", taskId)));
    }
}
