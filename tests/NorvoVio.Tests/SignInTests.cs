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
        var answer = new Browser().Login(name, password);
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        Assert.Equal(page, Browser.Location(answer));
    }

    [Theory]
    [InlineData("", "", "Please Enter Username and Password")]
    [InlineData("Emma", "wrong", "Entered Invalid Username and Password")]
    public void Login_refuses_with_its_message(string name, string password, string message)
    {
        var answer = new Browser().Login(name, password);
        Assert.Equal(HttpStatusCode.OK, answer.StatusCode);
        Assert.Contains(message, answer.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void Logout_leads_back_to_the_login_page_and_ends_the_session()
    {
        var browser = Browser.As("Emma", "employee123");
        var answer = browser.Get("/Login/LogOut");
        Assert.Equal("/Login/Login", Browser.Location(answer));
        Assert.Equal("/Login/Login", Browser.Location(browser.Get("/TimeCard/TimeCard")));
        Assert.Contains("__RequestVerificationToken", browser.Text("/Login/LogOut"));
    }

    [Theory]
    [InlineData("/Home/Index", "NorvoVio")]
    [InlineData("/Home/About", "Your application description page.")]
    [InlineData("/Home/Contact", "Your contact page.")]
    public void Home_pages_answer(string url, string text)
    {
        Assert.Contains(text, new Browser().Text(url));
    }
}
