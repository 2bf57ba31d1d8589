/*
 * Checks the login form and sign-out against the running application. It also checks that actions
 * reached without a session change no data and store no upload. Each seeded role must land on its
 * own start page through a 302, while a refused login answers 200 with a message in the
 * re-rendered form. The stranger test seeds a job entry and an employee, sends each protected
 * request from a cookieless Browser, then reads the database and the files folder directly to
 * prove nothing changed.
 */
using System.Net;

namespace NorvoVio.Tests;

public class SignInTests
{
    [Theory]
    [InlineData("Adam", "admin123", "/Supervisor/AdminNotification")]
    [InlineData("Sam", "super123", "/Supervisor/SupervisorApproval")]
    [InlineData("Emma", "employee123", "/TimeCard/TimeCard")]
    [InlineData("Sara", "superadmin123", "/SuperAdmin/EmployeeDetails")]
    [InlineData("emma@norvovio.local", "employee123", "/TimeCard/TimeCard")]
    public void Login_leads_each_role_to_its_page(string name, string password, string page)
    {
        // The last case signs in with an email address in the name field and expects the same
        // start page as the user name.
        var answer = new Browser().Login(name, password);
        // 302 Found shows up here because Browser does not follow redirects.
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        Assert.Equal(page, Browser.Location(answer));
    }

    [Theory]
    [InlineData("", "", "Please Enter Username and Password")]
    [InlineData("Emma", "wrong", "Entered Invalid Username and Password")]
    public void Login_refuses_with_its_message(string name, string password, string message)
    {
        var answer = new Browser().Login(name, password);
        // A refusal re-renders the login page with 200 instead of redirecting.
        Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        Assert.Contains(message, answer.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void Logout_leads_back_to_the_login_page_and_ends_the_session()
    {
        var browser = Browser.As("Emma", "employee123");
        var answer = browser.Get("/Login/LogOut");
        Assert.Equal("/Login/Login", Browser.Location(answer));
        // A protected page now redirects to the login, which shows the session cookie no longer
        // signs the user in.
        Assert.Equal("/Login/Login", Browser.Location(browser.Get("/TimeCard/TimeCard")));
        // Text follows the redirect to the login form, whose antiforgery token field shows the
        // page rendered.
        Assert.Contains("__RequestVerificationToken", browser.Text("/Login/LogOut"));
    }

    [Fact]
    public void Without_sign_in_approving_denying_editing_and_deleting_change_nothing()
    {
        var job = Data.NewJob("Lay", "Grout");
        // Today minus 20 and minus 18 hours gives 04:00 to 06:00 on the previous day.
        int id = Data.LogManualEntry(Browser.As("Emma", "employee123"), job.JobId, job.TaskIds[0], "Lay", DateTime.Today.AddHours(-20), DateTime.Today.AddHours(-18));
        var employee = Data.NewEmployee();
        var stranger = new Browser();

        Assert.Equal("/Login/Login", Browser.Location(stranger.Get($"/Supervisor/Approval/{id}")));
        // This endpoint answers the text false instead of redirecting.
        Assert.Equal("false", stranger.Text($"/Supervisor/ReasonSubmit?Reason=late&JobDId={id}"));
        Assert.Equal("/Login/Login", Browser.Location(stranger.Get($"/Supervisor/ReApproval/{id}")));
        Assert.Equal("/Login/Login", Browser.Location(stranger.Post("/Supervisor/updatedsupervisor", ("JobDetailID", id.ToString()), ("JobName", "Renamed"), ("TaskID", job.TaskIds[0].ToString()))));
        // A two-byte file named photo.png is enough to tell whether an upload was stored.
        var upload = new MultipartFormDataContent { { new StringContent(id.ToString()), "jobDID" }, { new ByteArrayContent(new byte[] { 0x89, 0x50 }), "file", "photo.png" } };
        string files = Path.Combine(Store.Root, "src/NorvoVio/NorvoVio/files");
        // The file count is taken before the upload so an unchanged count proves nothing was
        // written.
        int count = Directory.GetFiles(files).Length;
        Assert.Equal("false", stranger.Post("/TimeCard/JobFinish", upload).Content.ReadAsStringAsync().Result);
        Assert.Equal(count, Directory.GetFiles(files).Length);
        // Approval still 0, the name unchanged and AttachmentFilePath still NA.png show that none
        // of the calls above touched the entry.
        Assert.Equal(new object[] { 0, job.JobName, "NA.png" }, Store.Rows("SELECT Approval, JobName, AttachmentFilePath FROM JobDetails WHERE JobDetailID = @d", ("@d", id)).Single());
        // COUNT(*) comes back from MySQL as a long, hence 0L.
        Assert.Equal(0L, Store.Scalar("SELECT COUNT(*) FROM AdminNotifications WHERE JobDetailID = @d", ("@d", id)));

        Assert.Equal("/Login/Login", Browser.Location(stranger.Post("/SuperAdmin/EmployeeProfile", ("UserID", employee.Id.ToString()), ("FirstName", "Renamed"), ("RoleID", "4"))));
        // FirstName and RoleID 3 are unchanged even though the post tried to set RoleID 4.
        Assert.Equal(new object[] { employee.Name, 3 }, Store.Rows("SELECT FirstName, RoleID FROM Users WHERE UserID = @u", ("@u", employee.Id)).Single());
        Assert.Equal("/Login/Login", Browser.Location(stranger.Get($"/SuperAdmin/DeletetaskProfile/{job.TaskIds[1]}")));
        // The task row is still there after the delete request.
        Assert.Equal(1L, Store.Scalar("SELECT COUNT(*) FROM Tasks WHERE TaskID = @t", ("@t", job.TaskIds[1])));
    }

    [Theory]
    [InlineData("/Home/Index", "NorvoVio")]
    [InlineData("/Home/About", "Your application description page.")]
    [InlineData("/Home/Contact", "Your contact page.")]
    public void Home_pages_answer(string url, string text)
    {
        // These pages need no sign-in, so a fresh Browser reads them directly.
        Assert.Contains(text, new Browser().Text(url));
    }
}
