/*
 * Drives the super admin's Excel reports end to end. Entries are logged through the employee
 * time-card form, a report endpoint is called, the workbook is downloaded, and the row holding a
 * unique key is compared with the same row in a mailed attachment. GenerateReports and
 * GenerateHourReport are followed by DownloadExcel on the same signed-in browser, while the weekly
 * export answers with a /files/ URL instead. Mails are read from a Maildir folder under the
 * repository root and polled for about thirty seconds. Unique task, job and employee names keep
 * rows from other tests and earlier runs from matching.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace NorvoVio.Tests;

public class ReportTests
{
    /// <summary>
    /// Set once when the class is first used, with a five-second margin; MailedRow skips mail files
    /// last written before this, which leaves out mail from earlier runs.
    /// </summary>
    private static readonly DateTime Since = DateTime.UtcNow.AddSeconds(-5);

    private static string[] Row(byte[] workbook, string key)
    {
        using var book = new XLWorkbook(new MemoryStream(workbook));
        // Only the first sheet is searched, and a cell must equal the key exactly, so a key that
        // is only a prefix of a cell's text does not match.
        var row = book.Worksheet(1).RowsUsed().FirstOrDefault(r => r.CellsUsed().Any(c => c.GetString() == key));
        return row == null ? null : Enumerable.Range(1, 9).Select(i => row.Cell(i).GetString()).ToArray();
    }

    private static string[] MailedRow(string subject, string key)
    {
        string folder = Path.Combine(Store.Root, ".run", "Maildir", "new");
        // Sixty tries half a second apart give the application about thirty seconds to deliver the
        // mail.
        for (int i = 0; i < 60; i++)
        {
            foreach (var file in new DirectoryInfo(folder).GetFiles().Where(f => f.LastWriteTimeUtc >= Since))
            {
                string message = File.ReadAllText(file.FullName);
                // && binds tighter than ||, so a file is skipped when the recipient is missing or
                // the subject line ends with neither \n nor \r; the line end keeps "Report" from
                // matching a longer subject such as "Reports".
                if (!message.Contains("To: admin@norvovio.local") || !message.Contains("Subject: " + subject + "\n") && !message.Contains("Subject: " + subject + "\r"))
                    continue;
                // Captures the base64 body that follows an attachment part's headers and the blank
                // line after them.
                foreach (Match part in Regex.Matches(message, "content-disposition: attachment[^\n]*\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)", RegexOptions.IgnoreCase))
                {
                    // Line breaks inside the base64 are stripped before decoding, and the first
                    // attachment holding the key wins.
                    var row = Row(Convert.FromBase64String(Regex.Replace(part.Groups[1].Value, "\\s", "")), key);
                    if (row != null)
                        return row;
                }
            }
            Thread.Sleep(500);
        }
        return null;
    }

    private static byte[] Download(Browser browser, string url)
    {
        var answer = browser.Get(url);
        Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        return answer.Content.ReadAsByteArrayAsync().Result;
    }

    /// <summary>
    /// Signs in as the seeded employee account whose time entries these tests log.
    /// </summary>
    private static Browser Employee() => Browser.As("Emma", "employee123");
    /// <summary>
    /// Signs in as the seeded super admin account that can open the report pages.
    /// </summary>
    private static Browser SuperAdmin() => Browser.As("Sara", "superadmin123");

    [Fact]
    public void Generate_reports_writes_mails_and_downloads_the_jobs_of_the_dates()
    {
        string inRange = Data.Unique("Dig "), outOfRange = Data.Unique("Pour ");
        var job = Data.NewJob(inRange, outOfRange);
        // The range covers this day and the next, so the entry two days later falls outside it.
        var day = DateTime.Today.AddDays(-10);
        var emma = Employee();
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[0], inRange, day.AddHours(8), day.AddHours(10.5));
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[1], outOfRange, day.AddDays(2).AddHours(8), day.AddDays(2).AddHours(9));
        var sara = SuperAdmin();
        Assert.Contains(inRange, sara.Text("/SuperAdmin/Reports"));

        var answer = sara.Get($"/SuperAdmin/GenerateReports?startDate={day:yyyy-MM-dd}&endDate={day.AddDays(1):yyyy-MM-dd}");
        // GenerateReports answers with a redirect to DownloadFile rather than with the file
        // itself.
        Assert.Equal("/SuperAdmin/DownloadFile", Browser.Location(answer));
        string page = sara.Text("/SuperAdmin/DownloadFile");
        Assert.Contains("Mail have been sent with Excel Attachment", page);
        Assert.Contains("/SuperAdmin/DownloadExcel", page);

        byte[] workbook = Download(sara, "/SuperAdmin/DownloadExcel");
        var row = Row(workbook, inRange);
        // Column A joins first and last name without a space; "Time and Material" is the JobType
        // that Data.NewJob writes.
        Assert.Equal(new[] { "EmmaEmployee", job.JobName, inRange, "Time and Material", job.JobNumber }, row[..5]);
        Assert.Equal(("02:30:00", "Pending"), (row[7], row[8]));
        Assert.Null(Row(workbook, outOfRange));
        // The mailed attachment must hold the same row, all nine cells, as the downloaded
        // workbook.
        Assert.Equal(row, MailedRow("Report", inRange));
    }

    [Fact]
    public void Generate_hour_report_totals_each_task_of_the_job()
    {
        // The first task is logged twice, the second once for 26 hours, and the third never.
        string twice = Data.Unique("Frame "), overADay = Data.Unique("Wire "), never = Data.Unique("Paint ");
        var job = Data.NewJob(twice, overADay, never);
        var day = DateTime.Today.AddDays(-3);
        var emma = Employee();
        // 07:00–09:00 plus 13:00–14:15 below gives 2h + 1h15 = 03:15:00 for this task.
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[0], twice, day.AddHours(7), day.AddHours(9));
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[0], twice, day.AddHours(13), day.AddHours(14.25));
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[1], overADay, day.AddHours(7), day.AddHours(33));
        var sara = SuperAdmin();
        Assert.Contains($"<option value=\"{job.JobId}\">{job.JobName}</option>", sara.Text("/SuperAdmin/HourlyReports"));

        // When signed in the endpoint answers the JSON string "1"; for a stranger it answers "0".
        Assert.Equal("\"1\"", sara.Text($"/SuperAdmin/GenerateHourReport?jobID={job.JobId}"));
        byte[] workbook = Download(sara, "/SuperAdmin/DownloadExcel");
        // Columns A to C hold the task ID, its name and its total time.
        Assert.Equal(new[] { job.TaskIds[0].ToString(), twice, "03:15:00" }, Row(workbook, twice)[..3]);
        // The 26-hour entry from 07:00 to 09:00 the next day is expected to show 00:00:00, the
        // same as the task that was never logged.
        Assert.Equal("00:00:00", Row(workbook, overADay)[2]);
        Assert.Equal("00:00:00", Row(workbook, never)[2]);
        Assert.Equal("03:15:00", MailedRow("Report", twice)[2]);
    }

    [Fact]
    public void Weekly_pay_roll_log_export_gives_each_employees_hours_of_the_week()
    {
        string name = Data.NewEmployee().Name;
        var job = Data.NewJob("Frame", "Wire", "Paint");
        // The week starts fourteen days back; the entry eight days after that falls outside it.
        var week = DateTime.Today.AddDays(-14);
        var employee = Browser.As(name, "employee123");
        // 08:00 to 10:30 on the first day becomes "2Hrs : 30Mins" in column B.
        Data.LogManualEntry(employee, job.JobId, job.TaskIds[0], "Frame", week.AddHours(8), week.AddHours(10.5));
        // 09:00 to 10:45 on the second day becomes "1Hrs : 45Mins" in column C, and the third day,
        // column D, shows No Work.
        Data.LogManualEntry(employee, job.JobId, job.TaskIds[1], "Wire", week.AddDays(1).AddHours(9), week.AddDays(1).AddHours(10.75));
        Data.LogManualEntry(employee, job.JobId, job.TaskIds[2], "Paint", week.AddDays(8).AddHours(8), week.AddDays(8).AddHours(12));
        var sara = SuperAdmin();
        Assert.Contains("WeeklyPayRollLogExport", sara.Text("/SuperAdmin/WeeklyPayRollLog"));

        string url = JsonSerializer.Deserialize<string>(sara.Text($"/SuperAdmin/WeeklyPayRollLogExport?StartDate={week:yyyy-MM-dd}"));
        Assert.StartsWith("/files/", url);
        var row = Row(Download(sara, url), name);
        Assert.Equal(new[] { "0 : 2Hrs : 30Mins", "0 : 1Hrs : 45Mins", "No Work" }, row[1..4]);
        Assert.Equal("04 Hrs : 15 Mins", row[8]);
        Assert.Equal(row, MailedRow("Report", name));
    }

    [Fact]
    public void Cron_job_payroll_mails_every_logged_job_with_its_status()
    {
        var pending = Data.NewJob("Dig");
        // Both jobs share the task name, so the rows are told apart by their unique job numbers.
        var approved = Data.NewJob("Dig");
        var day = DateTime.Today.AddDays(-1);
        var emma = Employee();
        Data.LogManualEntry(emma, pending.JobId, pending.TaskIds[0], "Dig", day.AddHours(8), day.AddHours(9));
        int approvedId = Data.LogManualEntry(emma, approved.JobId, approved.TaskIds[0], "Dig", day.AddHours(10), day.AddHours(11));
        // A supervisor approves only the second entry, so the two rows must show different
        // statuses.
        Browser.As("Sam", "super123").Get($"/Supervisor/Approval?id={approvedId}");

        // The cron endpoint is called without signing in and answers with a JSON object that
        // carries IsSuccess.
        var answer = new Browser().Post("/api/Services/CronJobPayroll");
        var result = JsonDocument.Parse(answer.Content.ReadAsStringAsync().Result).RootElement;
        Assert.True(result.GetProperty("IsSuccess").GetBoolean());
        var row = MailedRow("Weekly Report", pending.JobNumber);
        // Here the employee name has a space between first and last name, and the status sits in
        // column G.
        Assert.Equal(new[] { "Emma Employee", pending.JobName, "Time and Material", pending.JobNumber }, row[..4]);
        Assert.Equal("Pending", row[6]);
        Assert.Equal("Approved", MailedRow("Weekly Report", approved.JobNumber)[6]);
    }

    [Theory]
    [InlineData("/SuperAdmin/Reports")]
    [InlineData("/SuperAdmin/GenerateReports?startDate=2026-01-01&endDate=2026-01-02")]
    [InlineData("/SuperAdmin/HourlyReports")]
    [InlineData("/SuperAdmin/DownloadFile")]
    [InlineData("/SuperAdmin/WeeklyPayRollLog")]
    public void Report_pages_send_a_stranger_to_log_in(string url)
    {
        // The redirect is not followed, so the login path shows up in the Location header.
        Assert.Equal("/Login/Login", Browser.Location(new Browser().Get(url)));
    }

    [Fact]
    public void Generate_hour_report_answers_zero_to_a_stranger()
    {
        // The answer is a JSON string, so the zero comes with its quotes.
        Assert.Equal("\"0\"", new Browser().Text("/SuperAdmin/GenerateHourReport?jobID=1"));
    }
}
