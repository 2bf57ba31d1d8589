using System.Text.RegularExpressions;

namespace NorvoVio.Tests;

public class JobProfileTests
{
    private readonly Browser admin = Browser.As("Sara", "superadmin123");

    private string Page(string action) => admin.Text("/SuperAdmin/" + action);

    private HttpResponseMessage Send(string action, params (string, string)[] fields) => admin.Post("/SuperAdmin/" + action, fields);

    private int NewPreTask(string name, string number = null)
    {
        number ??= Data.Unique("PT");
        var answer = Send("CreateTasks", ("PreTaskNumber", number), ("PreTaskName", name), ("PreTaskDescription", name + " work"), ("JobTypeID", "1"));
        Assert.Equal("/SuperAdmin/TasksDetails", Browser.Location(answer));
        return Convert.ToInt32(Store.Scalar("SELECT MAX(PreTaskID) FROM PreTasks WHERE PreTaskNumber = @n", ("@n", number)));
    }

    private static (int Id, string Name) NewClient()
    {
        string name = Data.Unique("Client ");
        Store.Rows("INSERT INTO Clients (ClientName,ClientDescription,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn) VALUES (@n,'jobs test',4,NOW(),4,NOW())", ("@n", name));
        return (Convert.ToInt32(Store.Scalar("SELECT ClientID FROM Clients WHERE ClientName = @n", ("@n", name))), name);
    }

    private static int NewEmployee()
    {
        string name = Data.Unique("Emp");
        Store.Rows("INSERT INTO Users (FirstName,LastName,RoleID,Password,Rate,CreatedOn,ModifiedOn,ImagePath,Status,ToolIds,RetunDate) VALUES (@n,'Tools',3,'x',0,NOW(),NOW(),'NA.png','NotGiven','0','0001-01-01')",
            ("@n", name));
        return Convert.ToInt32(Store.Scalar("SELECT UserID FROM Users WHERE FirstName = @n", ("@n", name)));
    }

    private static string ToolIds(int userId) => (string)Store.Scalar("SELECT ToolIds FROM Users WHERE UserID = @u", ("@u", userId));

    private static bool Holds(int userId, int toolId) => ToolIds(userId).Split(',').Select(int.Parse).Contains(toolId);

    private static object Count(string tableWhere, object value) => Store.Scalar("SELECT COUNT(*) FROM " + tableWhere, ("@v", value));

    private static string[] TaskNames(int jobId) =>
        Store.Rows("SELECT TaskName FROM Tasks WHERE JobID = @j ORDER BY TaskName", ("@j", jobId)).Select(r => (string)r[0]).ToArray();

    private static string JobQuery(string name, string number, int clientId, int jobTypeId = 1, string other = "") =>
        $"JobName={Uri.EscapeDataString(name)}&JobNumber={number}&ClientID={clientId}&JobTypeID={jobTypeId}&JobDescription=test&ContractCost=&TimeSummaryCost=100&MaterialSummaryCost=50&OtherDescription={Uri.EscapeDataString(other)}&StartDate=2026-03-02&EndDate=2026-04-30";

    [Fact]
    public void Pre_task_is_created_edited_and_deleted()
    {
        string name = Data.Unique("Dig ");
        int id = NewPreTask(name);
        Assert.Contains(name, Page("TasksDetails"));
        Assert.Contains(name, Page($"UpdatePreTaskProfile/{id}?IsEdit=true"));

        string renamed = Data.Unique("Trench "), number = Data.Unique("PT");
        var answer = Send("updatedTasks", ("PreTaskID", id.ToString()), ("PreTaskNumber", number), ("PreTaskName", renamed), ("PreTaskDescription", "deeper"), ("JobTypeID", "3"));
        Assert.Equal("/SuperAdmin/TasksDetails", Browser.Location(answer));
        Assert.Equal(new object[] { number, renamed, 3 }, Store.Rows("SELECT PreTaskNumber, PreTaskName, JobTypeID FROM PreTasks WHERE PreTaskID = @v", ("@v", id)).Single());
        Assert.Contains("\"PreTaskName\":\"" + renamed, Page($"GetTasksByPreTasksID?PreTasksID={id}"));

        Assert.Equal("true", Page($"DeletePreTaskProfile/{id}"));
        Assert.Equal(0L, Count("PreTasks WHERE PreTaskID = @v", id));
    }

    [Fact]
    public void Used_pre_task_number_is_refused()
    {
        string number = Data.Unique("PT");
        NewPreTask(Data.Unique("First "), number);
        var answer = Send("CreateTasks", ("PreTaskNumber", number), ("PreTaskName", "Second"), ("JobTypeID", "1"));
        Assert.Contains("Task number already exist please try different Task number..!!", admin.Text(Browser.Location(answer)));
        Assert.Equal(1L, Count("PreTasks WHERE PreTaskNumber = @v", number));
    }

    [Fact]
    public void Job_profile_is_created_with_pre_tasks_updated_its_tasks_edited_and_deleted()
    {
        var client = NewClient();
        string a = Data.Unique("Frame "), b = Data.Unique("Roof "), c = Data.Unique("Paint ");
        int ptA = NewPreTask(a), ptB = NewPreTask(b);
        NewPreTask(c);
        Assert.Contains(client.Name + "</option>", Page("CreateJobProfile"));

        string name = Data.Unique("House "), number = Data.Unique("J");
        Assert.Contains(b, Page("moretasksadded?" + JobQuery(name, number, client.Id)));
        var answer = Send("moretasksadded", ("PreTaskID", ptA.ToString()), ("PreTaskID", ptB.ToString()));
        Assert.Equal("/SuperAdmin/JobProfileSummary", Browser.Location(answer));
        int jobId = Convert.ToInt32(Store.Scalar("SELECT JobID FROM Jobs WHERE JobNumber = @n", ("@n", number)));
        Assert.Contains(number, Page("JobProfileSummary"));
        string tasks = Page($"NumberofTasks/{jobId}");
        Assert.Contains(a, tasks);
        Assert.Contains(b, tasks);
        Assert.DoesNotContain(c, tasks);

        Assert.Contains(name, Page($"UpdateJobProfile/{jobId}?IsEdit=true"));
        answer = Send("UpdateJobProfile", ("JobID", jobId.ToString()), ("JobName", name + " 2"), ("ClientID", client.Id.ToString()), ("JobTypeID", "2"),
            ("JobDescription", "contract now"), ("ContractCost", "900"), ("TimeSummaryCost", "100"), ("MaterialSummaryCost", "50"), ("StartDate", "2026-03-02"), ("EndDate", ""));
        Assert.Equal("/SuperAdmin/JobProfileSummary", Browser.Location(answer));
        var job = Store.Rows("SELECT JobName, JobType, ContractCost, TimeSummaryCost, Client, EndDate FROM Jobs WHERE JobID = @j", ("@j", jobId)).Single();
        Assert.Equal(new object[] { name + " 2", "Contract", 900m, 0m, client.Name, DateTime.MinValue }, job);

        var ids = Store.Rows("SELECT TaskID FROM Tasks WHERE JobID = @j ORDER BY TaskName", ("@j", jobId)).Select(r => r[0]).ToArray();
        Send($"UpdatetaskProfile/{ids[0]}?IsEdit=true", ("TaskName", a + " edited"), ("TaskDescription", "edited"));
        Assert.Equal("/SuperAdmin/NumberofTasks", Browser.Location(admin.Get($"/SuperAdmin/DeletetaskProfile/{ids[1]}")));
        Assert.Equal(new[] { a + " edited" }, TaskNames(jobId));

        Assert.Equal("true", Page($"DeleteJobProfile/{jobId}"));
        Assert.Equal(0L, Count("Jobs WHERE JobID = @v", jobId));
    }

    [Fact]
    public void Edit_form_of_an_other_job_shows_its_other_description()
    {
        var client = NewClient();
        int preTask = NewPreTask(Data.Unique("Fence "));
        string number = Data.Unique("J"), other = Data.Unique("Fence repair ");
        Page("moretasksadded?" + JobQuery(Data.Unique("Yard "), number, client.Id, 3, other));
        Assert.Equal("/SuperAdmin/JobProfileSummary", Browser.Location(Send("moretasksadded", ("PreTaskID", preTask.ToString()))));
        int jobId = Convert.ToInt32(Store.Scalar("SELECT JobID FROM Jobs WHERE JobNumber = @n", ("@n", number)));
        Assert.Contains($"name=\"OtherDescription\" type=\"text\" value=\"{other}\"", Page($"UpdateJobProfile/{jobId}?IsEdit=true"));
    }

    [Fact]
    public void Changing_a_jobs_tasks_keeps_the_ticked_removes_the_unticked_and_adds_the_chosen_pre_tasks()
    {
        var client = NewClient();
        string keep = Data.Unique("Keep "), added = Data.Unique("Add ");
        var job = Data.NewJob(keep, Data.Unique("Drop "));
        int pt = NewPreTask(added);
        string page = Page($"UpdateTasksAdded?JobID={job.JobId}&" + JobQuery(job.JobName, job.JobNumber, client.Id));
        Assert.Equal(2, Regex.Matches(page, "checked=\"checked\"").Count);
        Assert.Contains(added, page);
        string kept = Regex.Match(page, "value=\"(\\d+)\" checked=\"checked\" /></td><td>" + keep).Groups[1].Value;

        var answer = Send("UpdateTasksAdded", ("PreTaskID", kept), ("PreTaskID", pt.ToString()));
        Assert.Equal("/SuperAdmin/JobProfileSummary", Browser.Location(answer));
        Assert.Equal(new[] { added, keep }, TaskNames(job.JobId));
        Assert.Equal(client.Name, Store.Scalar("SELECT Client FROM Jobs WHERE JobID = @j", ("@j", job.JobId)));
    }

    [Fact]
    public void Used_job_number_is_answered_and_no_job_saved()
    {
        var client = NewClient();
        var job = Data.NewJob();
        Page("moretasksadded?" + JobQuery("Again", job.JobNumber, client.Id));
        var answer = Send("moretasksadded");
        Assert.Contains("Job number already exist please try different job number..!!", admin.Text(Browser.Location(answer)));
        Assert.Equal(1L, Count("Jobs WHERE JobNumber = @v", job.JobNumber));
    }

    [Fact]
    public void Tool_is_created_updated_with_its_holders_and_deleted()
    {
        string name = Data.Unique("Drill ");
        int inventory = Random.Shared.Next(10_000_000, 100_000_000);
        var answer = Send("CreateTools", ("ToolName", name), ("InventryNumber", inventory.ToString()), ("ToolSerialNumber", "SN"), ("ToolType", "Power"));
        Assert.Equal("/SuperAdmin/TotalToolsdetails", Browser.Location(answer));
        int toolId = Convert.ToInt32(Store.Scalar("SELECT ToolID FROM Tools WHERE InventryNumber = @i", ("@i", inventory)));
        Assert.Contains(name, Page("ToolsDetails"));
        Assert.Contains(name, Page($"UpdateToolsProfile/{toolId}?IsEdit=true"));

        int first = NewEmployee(), second = NewEmployee();
        foreach (var (holder, other) in new[] { (first, second), (second, first) })
        {
            answer = Send("UpdateToolsProfile", ("ToolID", toolId.ToString()), ("ToolName", name + " v2"), ("InventryNumber", inventory.ToString()),
                ("ToolSerialNumber", "SN2"), ("ToolType", "Hand"), ("SelectedEmployeeIds", holder.ToString()));
            Assert.Equal("/SuperAdmin/TotalToolsdetails", Browser.Location(answer));
            Assert.True(Holds(holder, toolId) && !Holds(other, toolId));
        }
        Assert.Equal(new object[] { name + " v2", "SN2", "Hand" }, Store.Rows("SELECT ToolName, ToolSerialNumber, ToolType FROM Tools WHERE ToolID = @t", ("@t", toolId)).Single());

        Assert.Equal("0", Page($"DeleteToolsProfile/{toolId}"));
        Assert.Equal(0L, Count("Tools WHERE ToolID = @v", toolId));
    }

    [Fact]
    public void Used_inventory_number_is_answered_and_no_tool_saved()
    {
        int toolId = Data.NewTool(Data.Unique("Saw "));
        var inventory = Store.Scalar("SELECT InventryNumber FROM Tools WHERE ToolID = @t", ("@t", toolId)).ToString();
        var answer = Send("CreateTools", ("ToolName", "Again"), ("InventryNumber", inventory), ("ToolSerialNumber", "SN"), ("ToolType", "Power"));
        Assert.Contains("Inventry number already exist please try different Inventry number..!!", admin.Text(Browser.Location(answer)));
        Assert.Equal(1L, Count("Tools WHERE InventryNumber = @v", inventory));
    }

    [Fact]
    public void Tools_are_given_to_an_employee_taken_back_and_returned()
    {
        int employee = NewEmployee();
        string name = Data.Unique("Drill ");
        int drill = Data.NewTool(name), saw = Data.NewTool(Data.Unique("Saw "));
        Assert.Contains(name, Page($"ToolsEditprofile/{employee}?str=0"));
        Assert.Equal("1", Send("ToolsEdit", ("ToolName", drill.ToString()), ("ToolName", saw.ToString())).Content.ReadAsStringAsync().Result);
        Assert.Equal($"{drill}, {saw}", ToolIds(employee));

        Page($"ToolsEditprofile/{employee}?str={drill},{saw}");
        Send("ToolsEdit", ("ToolName", drill.ToString()));
        Assert.Equal(saw.ToString(), ToolIds(employee));

        Page($"ToolsEditprofile/{employee}?str={saw}");
        Send("toolsreturned");
        Assert.Equal("0", ToolIds(employee));
    }
}
