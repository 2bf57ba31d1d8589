/*
 * Checks the super admin's PDF and Word exports against the running application. Each test seeds
 * rows straight into the database, signs in through Browser, calls an export endpoint and reads
 * back what it produced. A PDF endpoint answers with a JSON string holding a server-side path. The
 * test passes that path to DownloadPdf and then fetches /SuperAdmin/pdf on the same signed-in
 * browser, so both calls must share one session and come in that order. The PDF bytes are turned
 * into text by the external pdftotext tool, which must be installed where the tests run.
 */
using System.Diagnostics;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml.Packaging;

namespace NorvoVio.Tests;

public class PdfTests
{
    /// <summary>
    /// The signature test deletes and reopens its .docx in this folder, so it must be the folder
    /// the running application writes to.
    /// </summary>
    private static readonly string Files = Path.Combine(Store.Root, "src", "NorvoVio", "NorvoVio", "files");

    private static (int Id, string FirstName, string LastName) NewEmployee(string toolIds)
    {
        // Random suffixes make the first name unique, which lets the final SELECT by FirstName
        // find exactly this row.
        string first = Data.Unique("Pdf"), last = Data.Unique("Emp");
        // The new user gets the Password value of UserID 3, so the daily-report test can sign in
        // as the new employee with the shared employee password.
        object password = Store.Scalar("SELECT Password FROM Users WHERE UserID = 3");
        // RoleID 3 with status Given and a return date a week ahead; ToolIds holds the
        // comma-separated tool IDs, and "0" stands for none, as the garage test passes it.
        Store.Rows("INSERT INTO Users (FirstName,LastName,RoleID,Email,Password,Rate,SocialInsuranceNo,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,ImagePath,Status,ToolIds,RetunDate) VALUES (@f,@l,3,@e,@p,20,'123',4,NOW(),4,NOW(),'NA.png','Given',@t,NOW() + INTERVAL 7 DAY)",
            ("@f", first), ("@l", last), ("@e", first + "@example.com"), ("@p", password), ("@t", toolIds));
        return (Convert.ToInt32(Store.Scalar("SELECT UserID FROM Users WHERE FirstName = @f", ("@f", first))), first, last);
    }

    private static string Json(Browser browser, string url)
    {
        // Used for endpoints whose body is a JSON-encoded string; a JSON "" decodes to an empty
        // string, which the no-PDF tests expect.
        var answer = browser.Get(url);
        Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        return JsonSerializer.Deserialize<string>(answer.Content.ReadAsStringAsync().Result);
    }

    private static string PdfText(Browser admin, string path)
    {
        // The path is escaped because it is a full file path with slashes; the pdf request only
        // works after this call on the same browser.
        Assert.Equal(HttpStatusCode.OK, admin.Get("/SuperAdmin/DownloadPdf?file=" + Uri.EscapeDataString(path)).StatusCode);
        var answer = admin.Get("/SuperAdmin/pdf");
        Assert.Equal("application/pdf", answer.Content.Headers.ContentType?.MediaType);
        // The PDF is written to a temporary file because pdftotext reads from a file; "-" sends
        // its text to standard output.
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, answer.Content.ReadAsByteArrayAsync().Result);
        // -layout keeps table columns on one line, so an employee name and its tool count stay
        // together for the regexes below.
        using var process = Process.Start(new ProcessStartInfo("pdftotext", $"-layout \"{file}\" -") { RedirectStandardOutput = true });
        // Output is read to the end before WaitForExit so a full pipe cannot block the child
        // process.
        string text = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        File.Delete(file);
        return text;
    }

    [Fact]
    public void Garage_page_and_pdf_count_the_tools_of_each_employee()
    {
        // Two fresh tools give this employee an expected count of 2, while the second employee
        // with "0" expects 0 in both columns.
        var employee = NewEmployee(Data.NewTool(Data.Unique("Drill ")) + "," + Data.NewTool(Data.Unique("Saw ")));
        var without = NewEmployee("0");
        var admin = Browser.As("Sara", "superadmin123");
        string page = admin.Text("/SuperAdmin/GarageDetails");
        Assert.Contains(employee.FirstName + employee.LastName, page);
        // The page shows first and last name joined without a space, followed by two cells that
        // are both 0 for an employee with no tools.
        Assert.Matches("<td>" + without.FirstName + without.LastName + @"</td>\s*<td>0</td>\s*<td>0</td>", page);

        string path = Json(admin, "/SuperAdmin/GetgarageDetails");
        Assert.True(File.Exists(path), path);
        string pdf = PdfText(admin, path);
        // The trailing \s stops "2" from matching the start of a larger number such as 20.
        Assert.Matches(employee.FirstName + employee.LastName + @"\s+2\s", pdf);
        Assert.Matches(without.FirstName + without.LastName + @"\s+0\s", pdf);
    }

    [Fact]
    public void Daily_report_pdf_holds_the_job_of_that_day_and_its_hours()
    {
        var employee = NewEmployee("0");
        var browser = Browser.As(employee.FirstName, "employee123");
        string taskA = Data.Unique("Framing "), taskB = Data.Unique("Roofing ");
        var jobA = Data.NewJob(taskA);
        var jobB = Data.NewJob(taskB);
        var today = DateTime.Today;
        // 08:00 to 10:30 today is 2.5 hours, which the report below shows as 02:30:00.
        int entryA = Data.LogManualEntry(browser, jobA.JobId, jobA.TaskIds[0], taskA, today.AddHours(8), today.AddHours(10.5));
        int entryB = Data.LogManualEntry(browser, jobB.JobId, jobB.TaskIds[0], taskB, today.AddHours(11), today.AddHours(12));

        var admin = Browser.As("Sara", "superadmin123");
        Assert.Contains($"value=\"{employee.Id}\"", admin.Text("/SuperAdmin/DailyWorkExport"));
        var jobs = JsonDocument.Parse(admin.Get("/SuperAdmin/LoadJobsByUserId?UserID=" + employee.Id).Content.ReadAsStringAsync().Result)
            .RootElement.EnumerateArray().Select(j => j.GetProperty("JobDetailID").GetInt32());
        // The employee is new, so this endpoint lists exactly the two entries just logged.
        Assert.Equal(new[] { entryA, entryB }, jobs.OrderBy(j => j));

        // The report is built for entryA, so job B's task and number must not appear even though
        // it was logged the same day.
        string report = $"/SuperAdmin/GenerateDailyReport?jobDID={entryA}&userID={employee.Id}&startDate=";
        string text = PdfText(admin, Json(admin, report + today.ToString("yyyy-MM-dd")));
        Assert.Contains($"{employee.FirstName} {employee.LastName}", text);
        Assert.Contains(taskA, text);
        Assert.Contains("Total hours: 02:30:00", text);
        Assert.Contains(jobA.JobNumber, text);
        Assert.DoesNotContain(taskB, text);
        Assert.DoesNotContain(jobB.JobNumber, text);

        // Yesterday has no entries, so task A is absent and the total falls to 00:00:00.
        text = PdfText(admin, Json(admin, report + today.AddDays(-1).ToString("yyyy-MM-dd")));
        Assert.DoesNotContain(taskA, text);
        Assert.Contains("Total hours: 00:00:00", text);
    }

    [Fact]
    public void Daily_report_without_a_job_gives_no_pdf()
    {
        var admin = Browser.As("Sara", "superadmin123");
        Assert.Equal("", Json(admin, "/SuperAdmin/GenerateDailyReport?startDate=&jobDID=&userID="));
    }

    [Fact]
    public void Signature_writes_the_agreement_as_a_word_document()
    {
        string docx = Path.Combine(Files, "HtmlPage1.docx");
        File.Delete(docx);
        var admin = Browser.As("Sara", "superadmin123");
        // The docx is deleted first, so finding it afterwards proves this request wrote it.
        Assert.Contains("HtmlPage1.docx", admin.Text("/SuperAdmin/signature"));

        using var document = WordprocessingDocument.Open(docx, false);
        var paragraphs = document.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).ToList();
        // The backreference \1 pairs each h1–h9 or p tag with its own closing tag; entities are
        // decoded so the text compares equal to the Word paragraphs, in order.
        var expected = Regex.Matches(File.ReadAllText(Path.Combine(Files, "HtmlPage.html")), @"<(h\d|p)>(.*?)</\1>").Select(m => WebUtility.HtmlDecode(m.Groups[2].Value));
        // Guards against an empty list passing the equality below with an empty document.
        Assert.NotEmpty(expected);
        Assert.Equal(expected, paragraphs);
    }

    [Theory]
    [InlineData("/SuperAdmin/GarageDetails")]
    [InlineData("/SuperAdmin/DailyWorkExport")]
    [InlineData("/SuperAdmin/DownloadPdf?file=x.pdf")]
    public void Signed_out_pages_lead_to_the_login(string url)
    {
        // Browser does not follow redirects, so the login redirect shows up in the Location
        // header.
        Assert.Equal("/Login/Login", Browser.Location(new Browser().Get(url)));
    }

    [Fact]
    public void Signed_out_garage_pdf_gives_no_file()
    {
        // Signed out, the endpoint still answers 200 but with an empty path.
        Assert.Equal("", Json(new Browser(), "/SuperAdmin/GetgarageDetails"));
    }
}
