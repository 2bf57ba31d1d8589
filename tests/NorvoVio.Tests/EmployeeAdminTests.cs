using System.Net;

namespace NorvoVio.Tests;

public class EmployeeAdminTests
{
    private readonly Browser admin = Browser.As("Sara", "superadmin123");

    private static string Query(params (string, string)[] fields) =>
        string.Join("&", fields.Select(f => f.Item1 + "=" + Uri.EscapeDataString(f.Item2)));

    private string ToolsStep(string name, string email, string password) =>
        admin.Text("/SuperAdmin/ToolsDetailsinsuperadmin?" + Query(("FirstName", name), ("LastName", "Tester"), ("Email", email),
            ("Password", password), ("RoleID", "3"), ("Rate", "12.5")));

    private (int Id, string Name, string Email, string Password) NewEmployee(params int[] tools)
    {
        string name = Data.Unique("Emp"), email = name + "@example.com", password = Data.Unique("pw");
        ToolsStep(name, email, password);
        var fields = new[] { ("ToolName", "0") }.Concat(tools.Select(t => ("ToolName", t.ToString()))).ToArray();
        Assert.Equal("1", admin.Post("/SuperAdmin/employeetools", fields).Content.ReadAsStringAsync().Result);
        int id = Convert.ToInt32(Store.Scalar("SELECT UserID FROM Users WHERE Email = @e", ("@e", email)));
        return (id, name, email, password);
    }

    private static object[] User(int id) =>
        Store.Rows("SELECT FirstName, LastName, RoleID, Rate, Status, ToolIds FROM Users WHERE UserID = @u", ("@u", id)).SingleOrDefault();

    [Fact]
    public void New_employee_is_saved_with_the_chosen_tool_mailed_and_can_log_in()
    {
        string toolName = Data.Unique("Drill ");
        int tool = Data.NewTool(toolName);
        string name = Data.Unique("Emp"), email = name + "@example.com", password = Data.Unique("pw");

        Assert.Contains(toolName, ToolsStep(name, email, password));
        Assert.Equal("1", admin.Post("/SuperAdmin/employeetools", ("ToolName", "0"), ("ToolName", tool.ToString())).Content.ReadAsStringAsync().Result);

        var row = Store.Rows("SELECT UserID, RoleID, Rate, ToolIds FROM Users WHERE Email = @e", ("@e", email)).Single();
        Assert.Equal(new object[] { 3, 12.5m, tool.ToString() }, row.Skip(1));
        Assert.Contains(email, admin.Text("/SuperAdmin/EmployeeDetails"));
        Assert.DoesNotContain(toolName, ToolsStep(Data.Unique("Emp"), Data.Unique("e") + "@example.com", "x"));
        Assert.NotNull(Store.Mail(email, "Username: " + name, "Password: " + password + " "));
        Assert.Equal("/TimeCard/TimeCard", Browser.Location(new Browser().Login(name, password)));
    }

    [Theory]
    [InlineData("not-an-email", "Please enter valid email..!!")]
    [InlineData("emma@norvovio.local", "User already existed..!!")]
    public void New_employee_is_refused_with_its_message(string email, string message)
    {
        string name = Data.Unique("Emp");
        string page = ToolsStep(name, email, "secret");
        Assert.Contains("<p class=\"error\">" + message + "</p>", page);
        Assert.Contains("action=\"/SuperAdmin/ToolsDetailsinsuperadmin\" method=\"get\"", page);
        Assert.Contains("<option value=\"3\">", page);
        Assert.Equal(0L, Store.Scalar("SELECT COUNT(*) FROM Users WHERE FirstName = @n", ("@n", name)));
    }

    [Fact]
    public void Editing_an_employee_keeps_the_new_values_and_swaps_the_ticked_tools()
    {
        string heldName = Data.Unique("Held "), newName = Data.Unique("New ");
        int held = Data.NewTool(heldName), fresh = Data.NewTool(newName);
        var employee = NewEmployee(held);

        var saved = admin.Post("/SuperAdmin/EmployeeProfile", ("UserID", employee.Id.ToString()), ("FirstName", employee.Name),
            ("LastName", "Saved"), ("Rate", "20"), ("Status", "Given"));
        Assert.Equal("/SuperAdmin/EmployeeDetails", Browser.Location(saved));
        Assert.Equal(new object[] { employee.Name, "Saved", 3, 20m, "Given" }, User(employee.Id).Take(5));

        Assert.Contains("value=\"Saved\"", admin.Text($"/SuperAdmin/UpdateEmployeeProfile/{employee.Id}?IsEdit=True"));
        string tools = admin.Text("/SuperAdmin/updatetools?" + Query(("UserID", employee.Id.ToString()), ("FirstName", employee.Name),
            ("LastName", "Edited"), ("Rate", "31.5"), ("Status", "Returned")));
        Assert.Contains("<li>" + heldName, tools);
        Assert.Contains(newName, tools);
        Assert.Equal("1", admin.Post("/SuperAdmin/EmployeeDetails", ("ToolName", held.ToString()), ("ToolName", fresh.ToString())).Content.ReadAsStringAsync().Result);

        Assert.Equal(new object[] { employee.Name, "Edited", 3, 31.5m, "Returned", fresh.ToString() }, User(employee.Id));
    }

    [Fact]
    public void Employee_saved_without_tools_can_then_take_one()
    {
        int tool = Data.NewTool(Data.Unique("Level "));
        var employee = NewEmployee();
        Assert.Equal("0", User(employee.Id)[5]);
        var browser = Browser.As(employee.Name, employee.Password);
        Assert.Equal("1", browser.Post("/TimeCard/SaveUserTools", ("ToolName", tool.ToString())).Content.ReadAsStringAsync().Result);
        Assert.Equal(tool.ToString(), User(employee.Id)[5]);
    }

    [Fact]
    public void Deleting_removes_an_employee_but_not_the_seeded_users()
    {
        var employee = NewEmployee();
        Assert.Contains($"/SuperAdmin/DeleteEmployeeProfile/{employee.Id}", admin.Text("/SuperAdmin/EmployeeDetails"));

        Assert.Equal("true", admin.Text($"/SuperAdmin/DeleteEmployeeProfile/{employee.Id}"));
        Assert.Null(User(employee.Id));

        Assert.Equal("true", admin.Text("/SuperAdmin/DeleteEmployeeProfile/4"));
        Assert.NotNull(User(4));
    }

    [Fact]
    public void A_client_created_shows_in_the_client_list()
    {
        string client = Data.Unique("Client ");
        var answer = admin.Post("/SuperAdmin/CreateClient", ("ClientName", client), ("ClientDescription", "made by a test"));
        Assert.Equal(HttpStatusCode.Found, answer.StatusCode);
        Assert.Equal("/SuperAdmin/ClientDetails", Browser.Location(answer));
        Assert.Contains("<td>" + client + "</td>", admin.Text("/SuperAdmin/ClientDetails"));
        Assert.Contains("name=\"ClientName\"", admin.Text("/SuperAdmin/CreateClient"));
    }
}
