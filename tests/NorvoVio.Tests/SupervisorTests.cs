/*
 * Exercises the supervisor and admin side of job approval end to end, driving the web app over
 * HTTP through signed-in Browser sessions and checking the outcome in the database and outgoing
 * mail through Store. Each test first logs a fresh three-hour manual entry for the employee
 * account with LogJob. It then acts as the supervisor or admin account on the listed pages and
 * follows their links. Status checks go through the JobDetails Approval column, where the tests
 * expect 1 after approval, 2 after denial, 3 after re-approval and 0 after a correction.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace NorvoVio.Tests;

public class SupervisorTests
{
    private const string EmmaMail = "emma@norvovio.local";
    private readonly Browser emma = Browser.As("Emma", "employee123");

    /// <summary>
    /// Next(1, 500000) yields 1 to 499,999 minutes, so starts spread over roughly 347 days after
    /// the base time and separate runs rarely share a start.
    /// </summary>
    private static DateTime SomeStart() => new DateTime(2024, 1, 1, 6, 0, 0).AddMinutes(Random.Shared.Next(1, 500000));

    /// <summary>
    /// Creates a job whose first task has a unique name, then logs start to start+3h against that
    /// task as the employee, returning what later assertions compare against.
    /// </summary>
    private (int Id, string JobName, string JobNumber, int TaskId, DateTime Start) LogJob(DateTime start)
    {
        string task = Data.Unique("Task ");
        var job = Data.NewJob(task);
        int id = Data.LogManualEntry(emma, job.JobId, job.TaskIds[0], task, start, start.AddHours(3));
        return (id, job.JobName, job.JobNumber, job.TaskIds[0], start);
    }

    private static int Approval(int id) => Convert.ToInt32(Store.Scalar("SELECT Approval FROM JobDetails WHERE JobDetailID = @d", ("@d", id)));

    /// <summary>
    /// Checks that the approval page renders the reason box for this entry and the ReasonSubmit
    /// script URL. It then calls that URL directly, as the page script would, and returns the raw
    /// response body, which callers expect to be "true".
    /// </summary>
    private static string Deny(Browser supervisor, int id, string reason)
    {
        string page = supervisor.Text("/Supervisor/SupervisorApproval");
        Assert.Contains($"id=\"reason{id}\"", page);
        Assert.Contains("'/Supervisor/ReasonSubmit?Reason='", page);
        // The reason is escaped because the unique reason text contains a space.
        return supervisor.Text($"/Supervisor/ReasonSubmit?Reason={Uri.EscapeDataString(reason)}&JobDId={id}");
    }

    [Fact]
    public void Supervisor_approves_a_logged_job_and_the_employee_is_mailed()
    {
        var job = LogJob(SomeStart());
        var sam = Browser.As("Sam", "super123");
        string page = sam.Text("/Supervisor/SupervisorApproval");
        Assert.Contains(job.JobName, page);
        Assert.Contains(job.Start.ToString("yyyy-MM-dd HH:mm"), page);
        Assert.Contains(job.Start.AddHours(3).ToString("yyyy-MM-dd HH:mm"), page);
        Assert.Contains($"href=\"/Supervisor/Approval/{job.Id}\"", page);

        var answer = sam.Get($"/Supervisor/Approval/{job.Id}");
        Assert.Contains("Approval mail has been sent to the user..!!", sam.Text(Browser.Location(answer)));
        Assert.Equal(1, Approval(job.Id));
        Assert.NotNull(Store.Mail(EmmaMail, "YOUR JOB HAS BEEN APPROVED WITH JOB NUMBER " + job.JobNumber + "."));
    }

    [Fact]
    public void Denying_stores_the_notification_of_that_job_marks_it_denied_and_mails()
    {
        var denied = LogJob(SomeStart());
        // A second entry for the same employee makes the single-row check below show that the
        // notification copies the denied entry and not another one.
        LogJob(denied.Start.AddDays(1));
        string reason = Data.Unique("Wrong task ");

        Assert.Equal("true", Deny(Browser.As("Sam", "super123"), denied.Id, reason));

        var row = Assert.Single(Store.Rows("SELECT Reason, JobNumber, JobName, StartTime, EndTime, ReApprove FROM AdminNotifications WHERE JobDetailID = @d", ("@d", denied.Id)));
        // Database dates come back as objects, so they are converted before comparing with the
        // logged start and end times.
        Assert.Equal(new object[] { reason, denied.JobNumber, denied.JobName, denied.Start, denied.Start.AddHours(3), 0 },
            new[] { row[0], row[1], row[2], Convert.ToDateTime(row[3]), Convert.ToDateTime(row[4]), Convert.ToInt32(row[5]) });
        Assert.Equal(2, Approval(denied.Id));
        Assert.NotNull(Store.Mail(EmmaMail, "YOUR JOB HAS BEEN DENIED WITH JOB NUMBER " + denied.JobNumber + "."));
    }

    [Fact]
    public void Admin_re_approves_a_denied_job_from_the_notifications()
    {
        var job = LogJob(SomeStart());
        string reason = Data.Unique("Missing photo ");
        Assert.Equal("true", Deny(Browser.As("Sam", "super123"), job.Id, reason));

        var adam = Browser.As("Adam", "admin123");
        string page = adam.Text("/Supervisor/AdminNotification");
        Assert.Contains(reason, page);
        Assert.Contains($"href=\"/Supervisor/ReApproval/{job.Id}\"", page);

        // Re-approval redirects back to the notification list.
        Assert.EndsWith("/Supervisor/AdminNotification", Browser.Location(adam.Get($"/Supervisor/ReApproval/{job.Id}")));
        Assert.Equal(3, Approval(job.Id));
        Assert.Equal(1, Convert.ToInt32(Store.Scalar("SELECT ReApprove FROM AdminNotifications WHERE JobDetailID = @d", ("@d", job.Id))));
        Assert.NotNull(Store.Mail(EmmaMail, "YOUR JOB HAS BEEN RE-APPROVED WITH JOB NUMBER " + job.JobNumber + "."));
        // Once re-approved, the entry's link is no longer offered.
        Assert.DoesNotContain($"href=\"/Supervisor/ReApproval/{job.Id}\"", adam.Text("/Supervisor/AdminNotification"));
    }

    [Fact]
    public void Show_image_shows_the_attachment_of_the_job()
    {
        var job = LogJob(SomeStart());
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        var upload = new MultipartFormDataContent { { new StringContent(job.Id.ToString()), "jobDID" }, { new ByteArrayContent(png), "file", "photo.png" } };
        // Finishing the job with an upload stores the file and records its path on the entry.
        Assert.Equal("true", emma.Post("/TimeCard/JobFinish", upload).Content.ReadAsStringAsync().Result);
        string file = (string)Store.Scalar("SELECT AttachmentFilePath FROM JobDetails WHERE JobDetailID = @d", ("@d", job.Id));

        var sam = Browser.As("Sam", "super123");
        // The ShowImage link carries a query string, and its ampersands are HTML-encoded in the
        // attribute, so it is decoded before being requested.
        string link = Regex.Match(sam.Text("/Supervisor/SupervisorApproval"), $"href=\"(/Supervisor/ShowImage/{job.Id}\\?[^\"]*)\"").Groups[1].Value;
        string page = sam.Text(WebUtility.HtmlDecode(link));
        Assert.Contains($"src=\"/files/{file}\"", page);
        Assert.Contains(job.JobName, page);
        // The served file must match the uploaded bytes exactly.
        Assert.Equal(png, sam.Get("/files/" + file).Content.ReadAsByteArrayAsync().Result);
    }

    [Fact]
    public void Supervisor_corrects_a_logged_job_and_it_keeps_its_task()
    {
        var job = LogJob(SomeStart());
        var sam = Browser.As("Sam", "super123");
        string form = sam.Text($"/Supervisor/UpdatesupervisorProfile/{job.Id}?IsEdit=True");
        // Collects every text and hidden input of the edit form, so the post below resends all
        // fields unchanged except the three overridden ones.
        var fields = Regex.Matches(form, "name=\"(\\w+)\" type=\"(?:text|hidden)\" value=\"([^\"]*)\"")
            .ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        Assert.Equal(job.Start.ToString("yyyy-MM-dd HH:mm"), fields["StartTime"]);

        DateTime start = job.Start.AddMinutes(-30), end = job.Start.AddHours(4);
        fields["JobName"] = job.JobName + " corrected";
        fields["StartTime"] = start.ToString("yyyy-MM-dd HH:mm");
        fields["EndTime"] = end.ToString("yyyy-MM-dd HH:mm");
        var answer = sam.Post("/Supervisor/updatedsupervisor", fields.Select(f => (f.Key, f.Value)).ToArray());
        // A successful update redirects to the approval list.
        Assert.EndsWith("/Supervisor/SupervisorApproval", Browser.Location(answer));

        // The join matches TaskLogID to JobDetailID, so this row assumes the log and detail of one
        // entry share an id.
        var row = Store.Rows("SELECT d.JobName, d.TaskID, d.Approval, l.StartDate, l.EndDate FROM JobDetails d JOIN TaskLogs l ON l.TaskLogID = d.JobDetailID WHERE d.JobDetailID = @d", ("@d", job.Id))[0];
        Assert.Equal(new object[] { job.JobName + " corrected", job.TaskId, 0, start, end },
            new[] { row[0], Convert.ToInt32(row[1]), Convert.ToInt32(row[2]), Convert.ToDateTime(row[3]), Convert.ToDateTime(row[4]) });
    }

    [Theory]
    [InlineData("/Supervisor/AdminNotification")]
    [InlineData("/Supervisor/UpdatesupervisorProfile/1?IsEdit=True")]
    public void Supervisor_pages_without_a_signed_in_user_lead_to_the_login_page(string url)
    {
        // A fresh Browser carries no sign-in cookie.
        var answer = new Browser().Get(url);
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        Assert.EndsWith("/Login/Login", Browser.Location(answer));
    }
}
