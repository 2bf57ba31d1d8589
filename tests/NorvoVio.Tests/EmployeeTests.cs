using System.Net;
using System.Text.RegularExpressions;

namespace NorvoVio.Tests;

public class EmployeeTests
{
    private static readonly DateTime Day = DateTime.Today.AddDays(-1);

    private static Browser Emma() => Browser.As("Emma", "employee123");

    private static string At(DateTime time) => time.ToString("yyyy-MM-ddTHH:mm");

    private static MultipartFormDataContent Form(bool withFile, params (string, string)[] fields) =>
        Form(withFile ? "photo.png" : null, fields);

    private static MultipartFormDataContent Form(string fileName, params (string, string)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (key, value) in fields)
            form.Add(new StringContent(value), key);
        if (fileName != null)
            form.Add(new ByteArrayContent("site photo"u8.ToArray()), "file", fileName);
        return form;
    }

    private static (int Id, (string, string)[] EndForm) Start(Browser emma, int jobId, int taskId, DateTime start)
    {
        var answer = emma.Post("/TimeCard/TimeCard", ("JobTypeID", "1"), ("JobID", jobId.ToString()), ("TaskID", taskId.ToString()),
            ("StartTime", At(start)), ("Latitude", "45.5"), ("Longitude", "-73.6"));
        string page = answer.Content.ReadAsStringAsync().Result;
        Assert.Contains("name=\"EndTime\"", page);
        var hidden = Regex.Matches(page, "name=\"(\\w+)\" type=\"hidden\" value=\"([^\"]*)\"")
            .Select(m => (m.Groups[1].Value, WebUtility.HtmlDecode(m.Groups[2].Value))).ToArray();
        return (Convert.ToInt32(Store.Scalar("SELECT MAX(JobDetailID) FROM JobDetails WHERE JobID = @j AND CreatedBy = 3", ("@j", jobId))), hidden);
    }

    private static HttpResponseMessage End(Browser emma, (string, string)[] endForm, DateTime end, bool withFile) =>
        emma.Post("/TimeCard/TimeCard", Form(withFile, endForm.Append(("EndTime", At(end))).ToArray()));

    private static string Row(string page, string text) =>
        Regex.Matches(page, "<tr>.*?</tr>", RegexOptions.Singleline).Select(m => m.Value).Single(r => r.Contains(text));

    [Fact]
    public void Clock_a_job_start_then_end_shows_job_done()
    {
        var job = Data.NewJob("Dig");
        var emma = Emma();
        Assert.Contains($">{job.JobName}</option>", emma.Text("/TimeCard/TimeCard"));

        var (id, endForm) = Start(emma, job.JobId, job.TaskIds[0], Day.AddHours(7));
        var started = Store.Rows("SELECT d.JobTask, d.JobName, d.AttachmentFilePath, l.TaskID, l.StartDate, l.EndDate, l.Latitude, l.IsManualEntry FROM JobDetails d JOIN TaskLogs l ON l.TaskLogID = d.JobDetailID WHERE d.JobDetailID = @id", ("@id", id)).Single();
        Assert.Equal(new object[] { "Dig", job.JobName, "", job.TaskIds[0], Day.AddHours(7), DateTime.MinValue, "45.5", false }, started);

        var answer = End(emma, endForm, Day.AddHours(11), true);
        Assert.StartsWith("/JobDone/JobDone", Browser.Location(answer));
        string done = emma.Text(Browser.Location(answer));
        Assert.Contains(job.JobName, done);
        Assert.Contains("<td>Dig</td>", done);

        var ended = Store.Rows("SELECT d.AttachmentFilePath, l.EndDate FROM JobDetails d JOIN TaskLogs l ON l.TaskLogID = d.JobDetailID WHERE d.JobDetailID = @id", ("@id", id)).Single();
        Assert.EndsWith(".png", (string)ended[0]);
        Assert.Equal(Day.AddHours(11), ended[1]);
    }

    [Fact]
    public void Manual_entry_saves_the_finished_job_with_its_message()
    {
        var job = Data.NewJob("Frame");
        var emma = Emma();
        var answer = emma.Post("/TimeCard/TimeCardManualEntry", Form(false, ("JobTypeID", "1"), ("JobID", job.JobId.ToString()), ("TaskID", job.TaskIds[0].ToString()),
            ("StartTime", At(Day.AddHours(8))), ("EndTime", At(Day.AddHours(12))), ("Latitude", "45.5"), ("Longitude", "-73.6")));
        Assert.Contains("YOUR JOB DETAILS SAVED SUCCESSFULLY..!!", emma.Text(Browser.Location(answer)));

        var row = Store.Rows("SELECT d.JobTask, d.AttachmentFilePath, l.StartDate, l.EndDate, l.IsManualEntry FROM JobDetails d JOIN TaskLogs l ON l.TaskLogID = d.JobDetailID WHERE d.JobID = @j", ("@j", job.JobId)).Single();
        Assert.Equal(new object[] { "Frame", "NA.png", Day.AddHours(8), Day.AddHours(12), true }, row);
    }

    [Fact]
    public void Manual_entry_without_location_asks_for_it_and_saves_nothing()
    {
        var job = Data.NewJob("Roof");
        var emma = Emma();
        var answer = emma.Post("/TimeCard/TimeCardManualEntry", Form(false, ("JobTypeID", "1"), ("JobID", job.JobId.ToString()), ("TaskID", job.TaskIds[0].ToString()),
            ("StartTime", At(Day.AddHours(8))), ("EndTime", At(Day.AddHours(9))), ("Latitude", ""), ("Longitude", "")));
        Assert.Contains("<p class=\"error\">Please click on Get Location..!!</p>", emma.Text(Browser.Location(answer)));
        Assert.Equal(0L, Store.Scalar("SELECT COUNT(*) FROM JobDetails WHERE JobID = @j", ("@j", job.JobId)));
    }

    [Fact]
    public void Uploads_other_than_images_or_PDF_are_refused_and_nothing_is_stored()
    {
        var job = Data.NewJob("Plumb");
        var emma = Emma();
        int files = Directory.GetFiles(Path.Combine(Store.Root, "src/NorvoVio/NorvoVio/files")).Length;
        var answer = emma.Post("/TimeCard/TimeCardManualEntry", Form("notes.txt", ("JobTypeID", "1"), ("JobID", job.JobId.ToString()), ("TaskID", job.TaskIds[0].ToString()),
            ("StartTime", At(Day.AddHours(8))), ("EndTime", At(Day.AddHours(9))), ("Latitude", "45.5"), ("Longitude", "-73.6")));
        Assert.Contains("Please attach an image or PDF file..!!", emma.Text(Browser.Location(answer)));
        Assert.Equal(0L, Store.Scalar("SELECT COUNT(*) FROM JobDetails WHERE JobID = @j", ("@j", job.JobId)));

        var (id, endForm) = Start(emma, job.JobId, job.TaskIds[0], Day.AddHours(16));
        answer = emma.Post("/TimeCard/TimeCard", Form("notes.txt", endForm.Append(("EndTime", At(Day.AddHours(17)))).ToArray()));
        Assert.Contains("Please attach an image or PDF file..!!", emma.Text(Browser.Location(answer)));
        Assert.Equal("false", emma.Post("/TimeCard/JobFinish", Form("notes.txt", ("jobDID", id.ToString()))).Content.ReadAsStringAsync().Result);
        Assert.Equal("", Store.Scalar("SELECT AttachmentFilePath FROM JobDetails WHERE JobDetailID = @d", ("@d", id)));

        string email = Data.Unique("pic") + "@example.com";
        var sara = Browser.As("Sara", "superadmin123");
        answer = sara.Post("/SuperAdmin/EmployeeProfile", Form("notes.txt", ("FirstName", "Pic"), ("LastName", "Test"), ("Email", email), ("Password", "pw"), ("RoleID", "3")));
        Assert.Contains("Please choose an image file..!!", sara.Text(Browser.Location(answer)));
        Assert.Equal(files, Directory.GetFiles(Path.Combine(Store.Root, "src/NorvoVio/NorvoVio/files")).Length);
    }

    [Fact]
    public void Tasks_of_a_job_leave_out_those_already_logged()
    {
        var job = Data.NewJob("Paint", "Sand");
        var emma = Emma();
        Assert.Contains("\"Sand\"", emma.Text($"/TimeCard/GetTasksByJobID?jobId={job.JobId}"));
        Data.LogManualEntry(emma, job.JobId, job.TaskIds[1], "Sand", Day.AddHours(8), Day.AddHours(9));
        string tasks = emma.Text($"/TimeCard/GetTasksByJobID?jobId={job.JobId}");
        Assert.Contains($"\"TaskID\":{job.TaskIds[0]},", tasks);
        Assert.DoesNotContain("\"Sand\"", tasks);
    }

    [Fact]
    public void My_jobs_show_pending_then_finished_once_an_attachment_is_uploaded()
    {
        var job = Data.NewJob("Wire");
        var emma = Emma();
        int id = Start(emma, job.JobId, job.TaskIds[0], Day.AddHours(13)).Id;
        string row = Row(emma.Text("/TimeCard/JobDetails"), job.JobName);
        Assert.Contains("<td>Pending</td>", row);
        Assert.Contains($"name=\"jobDID\" value=\"{id}\"", row);

        var answer = emma.Post("/TimeCard/JobFinish", Form(true, ("jobDID", id.ToString())));
        Assert.Equal("true", answer.Content.ReadAsStringAsync().Result);
        row = Row(emma.Text("/TimeCard/JobDetails"), job.JobName);
        Assert.Contains("<td>Finished</td>", row);
        Assert.Contains("<td>Attachment Uploaded</td>", row);
        Assert.DoesNotContain("jobDID", row);
    }

    [Fact]
    public void My_jobs_show_a_job_ended_without_attachment_as_attachment_pending()
    {
        var job = Data.NewJob("Tile");
        var emma = Emma();
        End(emma, Start(emma, job.JobId, job.TaskIds[0], Day.AddHours(14)).EndForm, Day.AddHours(15), false);
        string row = Row(emma.Text("/TimeCard/JobDetails"), job.JobName);
        Assert.Contains("<td>Finished</td>", row);
        Assert.Contains("<td>Attachment File Pending</td>", row);
        Assert.Contains("name=\"jobDID\"", row);
    }

    [Fact]
    public void Report_a_tool_saves_it_under_the_employee_name()
    {
        var employee = Data.NewEmployee();
        var browser = Browser.As(employee.Name, "employee123");
        Assert.Contains("name=\"InventryNumber\"", browser.Text("/TimeCard/Tools"));
        string name = Data.Unique("Saw ");
        var answer = browser.Post("/TimeCard/Tools", ("ToolName", name), ("ToolSerialNumber", "SN-1"), ("InventryNumber", "4242"), ("ToolType", "Hand"));
        Assert.Equal("/TimeCard/Tools", Browser.Location(answer));
        var row = Store.Rows("SELECT ToolSerialNumber, InventryNumber, ToolType, Name, CreatedBy FROM Tools WHERE ToolName = @n", ("@n", name)).Single();
        Assert.Equal(new object[] { "SN-1", 4242, "Hand", employee.Name, employee.Id }, row);
    }

    [Fact]
    public void Take_a_tool_then_give_it_back()
    {
        string name = Data.Unique("Drill ");
        int tool = Data.NewTool(name);
        var emma = Emma();
        Assert.Contains(name, emma.Text("/TimeCard/AddToolsToUser"));

        Assert.Equal("1", emma.Post("/TimeCard/SaveUserTools", ("ToolName", tool.ToString())).Content.ReadAsStringAsync().Result);
        Assert.Contains(tool, ToolsOfEmma());
        Assert.Contains("/TimeCard/NumberofToolnames/3", emma.Text("/TimeCard/ToolsDetails"));
        Assert.Contains(name, emma.Text("/TimeCard/NumberofToolnames/3"));
        Assert.DoesNotContain(name, Browser.As("Sam", "super123").Text("/TimeCard/NumberofToolnames/3"));
        Assert.Equal("0", emma.Post("/TimeCard/SaveUserTools").Content.ReadAsStringAsync().Result);

        Assert.Equal("1", emma.Post("/TimeCard/SaveUserTools", ("ToolName", tool.ToString())).Content.ReadAsStringAsync().Result);
        Assert.DoesNotContain(tool, ToolsOfEmma());
        Assert.DoesNotContain(name, emma.Text("/TimeCard/NumberofToolnames/3"));
    }

    private static int[] ToolsOfEmma() =>
        ((string)Store.Scalar("SELECT ToolIds FROM Users WHERE UserID = 3")).Split(',').Select(int.Parse).ToArray();
}
