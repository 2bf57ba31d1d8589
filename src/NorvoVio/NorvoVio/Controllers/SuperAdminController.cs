/*
 * Handles the super administrator's side of the web application: creating and editing employees,
 * jobs, pre-tasks, job tasks, clients and tools, assigning tools to employees, deleting records,
 * and building Excel and PDF reports that are mailed or offered for download. Many actions first
 * check Session["LogedUserID"] and redirect to the Login controller when it is missing, do all
 * database work through the SqlHelper field, and log failures through CommonUtils.WriteEvent
 * instead of rethrowing. Several flows span two requests and pass a model through TempData under
 * "Employee", "UpdateEmployee", "jobdata" or "ID", so the step that stores the entry must run
 * before the step that reads it. Report actions write their files under ~/files and remember the
 * file name in Session["ExcelPath"] or the path in Session["PdfPath"] for later download actions.
 * Each employee's tools are kept as a comma-separated string of tool ids, and "0" is written when
 * that list is empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using NorvoVio.Models;
using NorvoVio.CommonUtils;
using NorvoVio.Library;
using System.Net;
using System.Net.Mail;
using NorvoVio.Properties;
using ClosedXML.Excel;
using System.Data;
using NorvoVio.DBhelper;

namespace NorvoVio.Controllers
{
    /// <summary>
    /// Keeps no per-user state in its own fields: MVC builds a new controller for each request, so
    /// the two helper instances below are fresh every time, and anything that must outlive one
    /// request goes through Session or TempData.
    /// </summary>
    public class SuperAdminController : Controller
    {
        /// <summary>
        /// Multiplier that lets existing job tasks share one pick list with pre-tasks.
        /// UpdateTasksAdded GET multiplies each task id by it and the POST divides by it again,
        /// e.g. task 7 is listed as 86415 and 86415 / 12345 gives back 7. A pre-task whose own id
        /// equalled such a product would be read as an existing task.
        /// </summary>
        private const int existingTaskIdFactor = 12345;
        /// <summary>
        /// Data-access helper behind every read and write in this controller; each request gets its
        /// own instance.
        /// </summary>
        SqlHelper sqlHelper = new SqlHelper();
        /// <summary>
        /// Logging helper; WriteEvent takes the message text and a one-letter level, with "E"
        /// passed alongside caught exceptions and failed deletes and "I" alongside saves that
        /// returned false.
        /// </summary>
        CommonUtils.CommonUtils commonUtils = new CommonUtils.CommonUtils();
        #region SuperAdmin
        /// <summary>
        /// Shows the new-employee form. objUser only carries ErrorMessage, which model binding
        /// fills from the errormessage query value that the POST adds when it redirects back after
        /// a failed check; the view itself gets a fresh model holding only the role list.
        /// </summary>
        [HttpGet]
        public ActionResult EmployeeProfile(UsersModel objUser)
        {
            UsersModel Objuser = new UsersModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if (objUser.ErrorMessage != null)
                        ViewData["errormessage"] = objUser.ErrorMessage;

                    // The role list feeds the form's role choice; if loading it throws, the catch
                    // below logs the error and the user ends up on the login page, the same place
                    // a missing session leads.
                    Objuser.Roles = sqlHelper.RolesList();
                    return View(Objuser);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in EmployeeProfile " + ex.Message + ex.StackTrace, "E");

            }
            return RedirectToAction("Login", "Login");
        }
        /// <summary>
        /// Either saves an edited employee or starts the two-step creation of a new one. A positive
        /// UserID goes straight to UpdateUserDetails. Otherwise the email is checked for format and
        /// duplicates, the password encrypted, an optional picture stored, Rate and Status
        /// defaulted, and the model parked in TempData["Employee"] so the employeetools AJAX call
        /// can save it together with the chosen tools. Every path without a validation error ends
        /// on EmployeeDetails.
        /// </summary>
        [HttpPost]
        public ActionResult EmployeeProfile(UsersModel objUser, HttpPostedFileBase file)
        {

            try
            {
                if (Session["LogedUserID"] == null)
                {
                    return RedirectToAction("Login", "Login");
                }


                // A UserID above 0 selects the edit path; 0 or less means a new employee that
                // still has to go through validation and the tools step.
                if (objUser.UserID > 0)
                {
                    bool resultDB = sqlHelper.UpdateUserDetails(objUser);
                    // A false result is only logged; the user still lands on EmployeeDetails with
                    // no message.
                    if (!resultDB)
                        commonUtils.WriteEvent("Could not update EmployeeDetails in database (Post)", "I");

                }
                else
                {
                    bool resultValidateEmail = CommonUtils.CommonUtils.ValidateEmail(objUser.Email);

                    if (!resultValidateEmail)
                    {
                        objUser.ErrorMessage = "Please enter valid email..!!";
                        // Passing an anonymous object puts errormessage in the query string; the
                        // GET action binds it onto UsersModel.ErrorMessage and copies it into
                        // ViewData for display.
                        return RedirectToAction("EmployeeProfile", new { errormessage = objUser.ErrorMessage });
                    }

                    //checking Username exist or not
                    bool IsFieldValuesExists = sqlHelper.isUserExist(objUser.Email);
                    // Duplicates are judged by email alone; a match sends the user back to the
                    // form before anything is encrypted, written to disk or stored.
                    if (IsFieldValuesExists)
                    {
                        objUser.ErrorMessage = "User already existed..!!";
                        return RedirectToAction("EmployeeProfile", new { errormessage = objUser.ErrorMessage });
                    }
                    else
                    {
                        // The password is stored encrypted with a fixed passphrase, and SendEmail
                        // decrypts it later with the same passphrase to mail it to the employee,
                        // so the two calls have to keep using the same value.
                        string password = EncryptionLibrary.EncryptText(objUser.Password, "PASSPHRASE_PLACEHOLDER");
                        objUser.Password = password;
                        
                        if (file != null)
                        {
                            // ValidateFile judges the upload by its file name; a rejected file
                            // ends the request before anything is written to disk.
                            if (!CommonUtils.CommonUtils.ValidateFile(file.FileName))
                            {
                                objUser.ErrorMessage = "Please choose an image file..!!";
                                return RedirectToAction("EmployeeProfile", new { errormessage = objUser.ErrorMessage });
                            }
                            // The stored name is a new GUID plus the upload's extension, so an
                            // upload named photo.png is saved as <guid>.png; two uploads with the
                            // same name never overwrite each other and the client's file name does
                            // not reach the disk path.
                            var profilePath = Guid.NewGuid().ToString() + Path.GetExtension(file.FileName);
                            // Pictures go to the application's ~/files folder, and only the bare
                            // generated name is kept in ImagePath.
                            file.SaveAs(Path.Combine(Server.MapPath("~/files"), profilePath));
                            objUser.ImagePath = profilePath;
                            var urlvalue = Url.Content(Path.Combine("~/files", profilePath));
                        }
                        else
                        {
                            // Employees without an upload all point at the shared NA.png in the
                            // same folder.
                            objUser.ImagePath = "NA.png";
                        }

                        // Rate and Status are nullable; they are set to 0 and "NotGiven" here and
                        // again in employeetools just before the insert.
                        if (objUser.Rate == null)
                        {                           
                            objUser.Rate = 0;
                        }

                        if (objUser.Status == null)
                        {
                            objUser.Status = "NotGiven";
                        }

                        // TempData keeps this model until a later request reads it; employeetools
                        // is that reader, so the tools step must follow this post for the new
                        // employee to be saved at all.
                        TempData["Employee"] = objUser;

                        objUser.Tools = sqlHelper.GetAllToolsDetails();
                    }
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in EmployeeProfile (Post)" + ex.Message + ex.StackTrace, "E");
            }
            // Both the update and the create path finish on the employee list; the create path's
            // insert happens later in employeetools.
            return RedirectToAction("EmployeeDetails");
        }
        /// <summary>
        /// Second step of creating an employee: reads the model parked by EmployeeProfile POST,
        /// attaches the selected tool ids, saves the user and mails the login details. The JSON
        /// answer is 1 in general and 0 only when the session is missing; caught exceptions are
        /// logged and leave the answer at 1.
        /// </summary>
        [HttpPost]
        public JsonResult employeetools(List<int> ToolName)
        {
            int flag = 1;

            // Read before the try block; when the entry has expired or was already consumed this
            // yields null, and the first member access inside the try throws and is logged.
            UsersModel EmployeeDetails = TempData["Employee"] as UsersModel;
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    string defaultDate = "01-01-0001 00:00:00";
                    DateTime UpdatedDate = Convert.ToDateTime(defaultDate);

                    // Non-positive ids are dropped and an empty selection becomes a single 0, e.g.
                    // [4, 0, 9] gives "4, 9" while [] or [0] gives "0". The ", " separator is
                    // accepted by the parsers elsewhere because the integer parsers allow
                    // surrounding spaces.
                    EmployeeDetails.ToolIds = String.Join(", ", ToolName.Where(n => n > 0).DefaultIfEmpty(0).ToArray());

                    if (EmployeeDetails.Rate == null)
                    {
                        EmployeeDetails.Rate = 0;
                    }
                    if (EmployeeDetails.Status == null)
                    {
                        EmployeeDetails.Status = "NotGiven";
                    }

                    // Inserts the new user with all fields gathered across the two requests; the
                    // credential email is sent only after this insert reports success.
                    bool resultDB = sqlHelper.SaveEmployeeDetails(EmployeeDetails);

                    if (!resultDB)
                    {
                        commonUtils.WriteEvent("Could not save EmployeeDetails in database (Post)", "I");
                    }
                    else
                    {
                        // SMTP failures inside SendEmail surface as exceptions, which the catch
                        // below logs after the user row already exists.
                        SendEmail(EmployeeDetails);
                    }
                }
                else
                {
                    flag = 0;
                    return Json(flag, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in EmployeeProfile " + ex.Message + ex.StackTrace, "E");

            }

            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Shows the pre-task form. With a non-zero id and IsEdit, the matching pre-task is copied
        /// into a fresh model; otherwise the form is empty apart from the job type list.
        /// </summary>
        [HttpGet]
        public ActionResult UpdatePreTaskProfile(int id = 0, bool IsEdit = false)
        {
            PreTasksModel objTasks = new PreTasksModel();

            if (Session["LogedUserID"] != null)
            {
                objTasks.JobTypes = sqlHelper.JobTypesList();

                // & on two bools evaluates both sides and is true only when both are, so this gate
                // acts like &&: id 5 with IsEdit false shows an empty form.
                if ((id != 0) & IsEdit)
                {
                    // Every pre-task is loaded and filtered in memory by id; no match leaves the
                    // form blank, and if several rows matched the last one copied would win.
                    var ListTasks = sqlHelper.GetAllPreTaskDetails().ToList().Where(o => o.PreTaskID == id);
                    foreach (var item in ListTasks)
                    {

                        objTasks.PreTaskID = item.PreTaskID;
                        objTasks.PreTaskNumber = item.PreTaskNumber;
                        objTasks.PreTaskName = item.PreTaskName;
                        objTasks.PreTaskDescription = item.PreTaskDescription;
                        objTasks.JobTypeID = item.JobTypeID;

                    }
                }
            }
            else
            {
                return RedirectToAction("Login", "Login");
            }
            return View(objTasks);
        }
        /// <summary>
        /// Shows the employee edit form with the matching user's fields copied in, including the
        /// stored ToolIds string and count, and parks the model for the following tool-assignment
        /// steps.
        /// </summary>
        [HttpGet]
        public ActionResult UpdateEmployeeProfile(int id = 0, bool IsEdit = false)
        {
            UsersModel objUser = new UsersModel();

            if (Session["LogedUserID"] != null)
            {
                if ((id != 0) & IsEdit)
                {
                    // Loads every user and filters in memory by UserID; no match leaves a model
                    // with UserID 0.
                    var ListEmployees = sqlHelper.GetAllUserDetails().ToList().Where(o => o.UserID == id);
                    foreach(var item in ListEmployees)
                    {
                        objUser.UserID = item.UserID;
                        objUser.FirstName = item.FirstName;
                        objUser.LastName = item.LastName;
                        objUser.Rate = item.Rate;
                        objUser.ToolName = item.ToolName;
                        objUser.ToolSerialNumber = item.ToolSerialNumber;
                        objUser.Status = item.Status;
                        objUser.ToolIds = item.ToolIds;
                        objUser.count = item.count;
                    }
                }
            }
            else
            {
                return RedirectToAction("Login", "Login");
            }
            // Stored even when not editing; updatetools and the EmployeeDetails POST later read
            // UserID and ToolIds from this entry.
            TempData["UpdateEmployee"] = objUser;
            return View(objUser);
        }

        /// <summary>
        /// Saves the employee fields bound from the query string, then renders the tool picker. The
        /// model always carries every tool; after a successful update ViewData["EmployeeData"] also
        /// gets the tools the employee currently holds, looked up from the ToolIds of the model
        /// that UpdateEmployeeProfile parked in TempData.
        /// </summary>
        [HttpGet]
        public ActionResult updatetools(UsersModel objUser)
        {
            UsersModel tools = new UsersModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    // The update runs before the lookups, and its result decides whether the
                    // current-tools list is prepared at all.
                    bool resultDB = sqlHelper.UpdateUserDetails(objUser);
                    tools.Tools = sqlHelper.GetAllToolsDetails();
                    if (!resultDB)
                    {
                        commonUtils.WriteEvent("Could not update EmployeeDetails in database (Post)", "I");

                    }
                    else
                    {
                        UsersModel EmployeeDetailsList = new UsersModel();
                        UsersModel EmployeeDetails = TempData["UpdateEmployee"] as UsersModel;
                        // Keep marks the TempData entries to survive this request, so the
                        // EmployeeDetails POST that follows can still read "UpdateEmployee" after
                        // this read.
                        TempData.Keep();
                        // toolnames is given the employee's comma-separated id string, as held
                        // before this request's update, and returns the matching tool records.
                        EmployeeDetailsList.Tools = sqlHelper.toolnames(EmployeeDetails.ToolIds);
                        ViewData["EmployeeData"] = EmployeeDetailsList;


                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                // A missing "UpdateEmployee" entry makes the ToolIds access throw; the error is
                // logged and the view still renders with whatever tools were loaded.
                commonUtils.WriteEvent("Error occured in UpdateEmployeeDetails in Tools" + ex.Message + ex.StackTrace, "E");
            }
            return View(tools);
        }

        /// <summary>
        /// Lists every user for the employee overview; on an error the view receives an empty list.
        /// </summary>
        [HttpGet]
        public ActionResult EmployeeDetails()
        {
            List<UsersModel> AllUser = new List<UsersModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    AllUser = sqlHelper.GetAllUserDetails();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in EmployeeDetails" + ex.Message + ex.StackTrace, "E");
            }
            return View(AllUser);
        }


        /// <summary>
        /// Shows the job edit form with the job type, client and pre-task lists for its dropdowns.
        /// A message can arrive on objJobsError.ErrorMessage through the query string. In edit mode
        /// the job row is copied field by field.
        /// </summary>
        [HttpGet]
        public ActionResult UpdateJobProfile(JobsModel objJobsError, int id = 0, bool IsEdit = false)
        {
            JobsModel objJobs = new JobsModel();

            try
            {


                if (Session["LogedUserID"] != null)
                {
                    if (objJobs.ErrorMessage != null)
                        ViewData["errormessage"] = objJobs.ErrorMessage;
                    if (objJobsError.ErrorMessage != null)
                        ViewData["errormessage"] = objJobsError.ErrorMessage;

                    objJobs.JobTypes = sqlHelper.JobTypesList();
                    objJobs.lstClients = sqlHelper.ClientsList();
                    objJobs.lstPreTasks = sqlHelper.PreTasksList();
                    if ((id != 0) & IsEdit)
                    {
                        objJobs.IsEdit = IsEdit;
                        var localObjJobs = sqlHelper.GetJobProfileById(id);

                        var localTaskList = sqlHelper.GetTasksByJobId(id);
                        
                            // JobTask is overwritten for each task of the job, so it ends up
                            // holding the last task's name, and stays unset when the job has no
                            // tasks.
                            foreach (var item in localTaskList)
                            {
                                 objJobs.JobTask = item.TaskName;
                             }

                        // GetJobProfileById returns one job model; if it came back null this first
                        // access would throw and the catch would send the user to the login page.
                        objJobs.JobID = localObjJobs.JobID;
                        objJobs.JobName = localObjJobs.JobName;
                        objJobs.JobNumber = localObjJobs.JobNumber;
                        objJobs.Client = localObjJobs.Client;
                        objJobs.JobDescription = localObjJobs.JobDescription;
                        objJobs.ContractCost = localObjJobs.ContractCost;
                        objJobs.TimeSummaryCost = localObjJobs.TimeSummaryCost;
                        objJobs.MaterialSummaryCost = localObjJobs.MaterialSummaryCost;
                        objJobs.OtherDescription = localObjJobs.OtherDescription;
                        objJobs.StartDate = localObjJobs.StartDate;
                        objJobs.EndDate = localObjJobs.EndDate;
                        objJobs.JobTypeID = localObjJobs.JobTypeID;
                        objJobs.Deleted = localObjJobs.Deleted;
                        objJobs.CreatedOn = localObjJobs.CreatedOn;
                        objJobs.CreatedBy = localObjJobs.CreatedBy;
                        objJobs.ModifiedBy = localObjJobs.ModifiedBy;
                        objJobs.ModifiedOn = localObjJobs.ModifiedOn;
                        objJobs.ClientID = localObjJobs.ClientID;

                     

                    }
                    else
                    {
                        //NUll value is assign or dateTiem because in view Html.TextboxFor not accept DateTime Default value(01/01/00001)
                        objJobs.StartDate = null;
                        objJobs.EndDate = null;
                    }
                    return View(objJobs);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                // Any error here, including a failed lookup in edit mode, is logged and answered
                // with the login redirect below rather than the form.
                commonUtils.WriteEvent("Error occured in CreateJobProfile " + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("Login", "Login");
        }
        //========================================================================
        [HttpGet]
        public ActionResult UpdateToolsProfile(JobsModel objJobsError, int id = 0, bool IsEdit = false)
        {
            // Shows one tool with a multi-select of employees in which those currently holding the
            // tool are pre-selected.
            ToolsModel tm = new ToolsModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    // Messages reach this action through objJobsError.ErrorMessage bound from the
                    // query string.
                    if (objJobsError.ErrorMessage != null)
                        ViewData["errormessage"] = objJobsError.ErrorMessage;
                    if ((id != 0) & IsEdit)
                    {
                        // Replaces the empty model; without an id and IsEdit the empty ToolsModel
                        // is rendered and only an informational event is logged.
                        tm = sqlHelper.GetToolsDetailsById(id);

                        List<UsersModel> objAllUsers = sqlHelper.GetAllUserDetails();

                        // The dropdown is built from the same user list that is scanned below, so
                        // its entries and the pre-selection refer to the same snapshot.
                        tm.EmployeeList = GetAllEmployeesList(objAllUsers);

                        foreach (UsersModel item in objAllUsers)
                        {
                            // ToolIds is a comma-separated list such as "3, 9"; Convert.ToInt32
                            // accepts the leading space, giving {3, 9}. Blank strings become an
                            // empty array so the Contains check below never meets null.
                            if (!string.IsNullOrWhiteSpace(item.ToolIds))
                            {
                                int[] intArray = Array.ConvertAll(item.ToolIds.Split(','), Convert.ToInt32);
                                item.TooldsArray = intArray;
                            }
                            else
                            {
                                item.TooldsArray = new int[0];
                            }
                        }

                        // Keeps the users whose parsed list contains this tool's id, e.g. for tool
                        // 9 a user holding "3,9" is selected and one holding "0" is not.
                        tm.SelectedEmployeeIds = objAllUsers.Where(x => x.TooldsArray.Contains(id)).Select(x => x.UserID).ToArray();
                    }
                    else
                    {
                        commonUtils.WriteEvent("Could not Get ToolsDetailsGET Methode in database (Post)", "I");
                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {

                commonUtils.WriteEvent("Error occured in ToolsDetailsGET Methode " + ex.Message + ex.StackTrace, "E");
            }
            return View(tm);
        }

        /// <summary>
        /// Turns users into dropdown entries whose value is the user id and whose text is "id -
        /// FirstName LastName", e.g. user 12 gives Value "12" and Text "12 - first last"; the order
        /// follows the input list.
        /// </summary>
        List<SelectListItem> GetAllEmployeesList(List<UsersModel> allUserDetails)
        {
            List<SelectListItem> items = new List<SelectListItem>();
            foreach(UsersModel model in allUserDetails)
            {
                items.Add(new SelectListItem { Text = model.UserID + " - " + model.FirstName + " " + model.LastName, Value = model.UserID.ToString() });
            }
            return items;
        }

        [HttpGet]
        public ActionResult UpdatetaskProfile(JobsModel objJobsError, int id = 0, bool IsEdit = false)
        {
            JobsModel objJobs = new JobsModel();


            try
            {

                
                    if (Session["LogedUserID"] != null)
                {
                    if (objJobs.ErrorMessage != null)
                        ViewData["errormessage"] = objJobs.ErrorMessage;
                    if (objJobsError.ErrorMessage != null)
                        ViewData["errormessage"] = objJobsError.ErrorMessage;

                    if ((id != 0) & IsEdit)
                    {
                        var localObjJobs = sqlHelper.GetJobProfileById(id);

                        var localTaskList = sqlHelper.GetTasksByJobId(id);

                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateJobProfile " + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("Login", "Login");
        }
        //========================================================================
        [HttpGet]
        public ActionResult CreateJobProfile(JobsModel objJobsError, int id = 0, bool IsEdit = false)
        {
            JobsModel objJobs = new JobsModel();

            try
            {

                if (Session["LogedUserID"] != null)
                {
                    if (objJobs.ErrorMessage != null)
                        ViewData["errormessage"] = objJobs.ErrorMessage;
                    if (objJobsError.ErrorMessage != null)
                        ViewData["errormessage"] = objJobsError.ErrorMessage;

                    objJobs.JobTypes = sqlHelper.JobTypesList();
                    objJobs.lstClients = sqlHelper.ClientsList();
                    objJobs.lstPreTasks = sqlHelper.PreTasksList();
                    // Edit mode copies the stored job like UpdateJobProfile GET does, except that
                    // OtherDescription is not copied.
                    if ((id != 0) & IsEdit)
                    {
                        objJobs.IsEdit = IsEdit;
                        var localObjJobs = sqlHelper.GetJobProfileById(id);

                        var localTaskList = sqlHelper.GetTasksByJobId(id);
                        // As in UpdateJobProfile GET, JobTask ends with the name of the job's last
                        // task.
                        foreach (var item in localTaskList)
                        {
                            objJobs.JobTask = item.TaskName;
                        }

                        objJobs.JobID = localObjJobs.JobID;
                        objJobs.JobName = localObjJobs.JobName;
                        objJobs.JobNumber = localObjJobs.JobNumber;
                        objJobs.Client = localObjJobs.Client;
                        objJobs.JobDescription = localObjJobs.JobDescription;
                        objJobs.ContractCost = localObjJobs.ContractCost;
                        objJobs.TimeSummaryCost = localObjJobs.TimeSummaryCost;
                        objJobs.MaterialSummaryCost = localObjJobs.MaterialSummaryCost;
                        objJobs.StartDate = localObjJobs.StartDate;
                        objJobs.EndDate = localObjJobs.EndDate;
                        objJobs.JobTypeID = localObjJobs.JobTypeID;
                        objJobs.Deleted = localObjJobs.Deleted;
                        objJobs.CreatedOn = localObjJobs.CreatedOn;
                        objJobs.CreatedBy = localObjJobs.CreatedBy;
                        objJobs.ModifiedBy = localObjJobs.ModifiedBy;
                        objJobs.ModifiedOn = localObjJobs.ModifiedOn;
                        objJobs.ClientID = localObjJobs.ClientID;


                    }
                    else
                    {
                        //NUll value is assign or dateTiem because in view Html.TextboxFor not accept DateTime Default value(01/01/00001)
                        objJobs.StartDate = null;
                        objJobs.EndDate = null;
                    }
                    return View(objJobs);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateJobProfile " + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("Login", "Login");
        }

        /// <summary>
        /// GET counterpart of EmployeeProfile POST with the fields bound from the query string.
        /// Existing users are updated the same way; for a new user the email is validated and
        /// checked for duplicates, the password encrypted, a picture stored if present, and the
        /// model parked in TempData["Employee"] for employeetools. Instead of redirecting it
        /// renders the tool picker, and it leaves Rate and Status to the defaults employeetools
        /// applies.
        /// </summary>
        [HttpGet]
        public ActionResult ToolsDetailsinsuperadmin(UsersModel objUser, HttpPostedFileBase file)
        {
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    if (objUser.UserID > 0)
                    {
                        bool resultDB = sqlHelper.UpdateUserDetails(objUser);
                        if (!resultDB)
                            commonUtils.WriteEvent("Could not update EmployeeDetails in database (Post)", "I");

                    }
                    else
                    {
                        bool resultValidateEmail = CommonUtils.CommonUtils.ValidateEmail(objUser.Email);

                        if (!resultValidateEmail)
                        {
                            objUser.ErrorMessage = "Please enter valid email..!!";
                            // Validation failures send the user to the EmployeeProfile GET form
                            // with the message, not back to this action.
                            return RedirectToAction("EmployeeProfile", new { errormessage = objUser.ErrorMessage });
                        }

                        //checking Username exist or not
                        bool IsFieldValuesExists = sqlHelper.isUserExist(objUser.Email);
                        if (IsFieldValuesExists)
                        {
                            objUser.ErrorMessage = "User already existed..!!";
                            return RedirectToAction("EmployeeProfile", new { errormessage = objUser.ErrorMessage });
                        }
                        else
                        {

                            string password = EncryptionLibrary.EncryptText(objUser.Password, "PASSPHRASE_PLACEHOLDER");
                            objUser.Password = password;
                            if (file != null)
                            {
                                var fileName = Guid.NewGuid().ToString() + Path.GetExtension(file.FileName);
                                file.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                                objUser.ImagePath = fileName;
                                var urlvalue = Url.Content(Path.Combine("~/files", fileName));
                            }
                            else
                            {
                                objUser.ImagePath = "NA.png";
                            }

                            List<ToolsModel> tools = new List<ToolsModel>();

                            TempData["Employee"] = objUser;

                            // Only tools that GetAllUnassignedToolsDetails returns are offered,
                            // both in ViewBag.tools and on the model, with the current
                            // user-to-tool list in ViewBag.userstools for display.
                            ViewBag.tools = sqlHelper.GetAllUnassignedToolsDetails();

                            objUser.Tools = sqlHelper.GetAllUnassignedToolsDetails();

                            ViewBag.userstools = sqlHelper.GetUserTools();

                        }
                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in EmployeeProfile (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return View(objUser);
        }
        /// <summary>
        /// Saves an edited job posted from the form. Session["RoleID"] must be set: without it
        /// ToString throws, the catch logs it, and the user still lands on JobProfileSummary.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateJobProfile(JobsModel objJobs)
        {
            try
            {

                if (objJobs != null)
                {
                    PreTasksModel Tasks = sqlHelper.GetPreTasksById(objJobs.PreTaskID);
                    // Day and month are both 01, so this string parses to 1 January of year 1,
                    // which is DateTime.MinValue, whether the culture reads day or month first;
                    // the job is saved with that date instead of a null end date.
                    if (objJobs.EndDate == null)
                    {
                        string defaultDate = "01-01-0001 00:00:00";
                        DateTime UpdatedDate = Convert.ToDateTime(defaultDate);
                        objJobs.EndDate = UpdatedDate;
                    }
                    // Only existing jobs (JobID above 0) are written; a model without an id passes
                    // through with no write and no log.
                    if (objJobs.JobID > 0)
                    {
                        // The client and job type names are looked up from their ids and stored on
                        // the job as text beside the ids, so a changed dropdown choice also
                        // changes the stored names.
                        ClientModel objClientmodel = sqlHelper.GetClientNameById(objJobs.ClientID);
                        objJobs.Client = objClientmodel.ClientName;
                        string RoleId = Session["RoleID"].ToString();
                        // ModifiedBy takes the RoleID session value converted to an integer, not
                        // LogedUserID.
                        objJobs.ModifiedBy = Convert.ToInt32(RoleId);

                        JobTypesModel objJobTypeModel = sqlHelper.Getjobtype(objJobs.JobTypeID);
                        objJobs.JobType = objJobTypeModel.JobType;
                        bool resultDB = sqlHelper.UpdateJobProfile(objJobs);
                        if (!resultDB)
                            commonUtils.WriteEvent("Could not Update JobProfile in database (Post)", "I");

                    }
                }
                else
                {
                    commonUtils.WriteEvent("Data Null in objJobs (CreateJobProfile Post)", "I");
                    return RedirectToAction("UpdateJobProfile", "SuperAdmin");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobProfile (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("JobProfileSummary");
        }
        /// <summary>
        /// Lists all jobs for the summary page; on an error the view receives an empty list.
        /// </summary>
        [HttpGet]
        public ActionResult JobProfileSummary()
        {
            List<JobsModel> allJobs = new List<JobsModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    allJobs = sqlHelper.GetJobProfileSummary();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobProfileSummary" + ex.Message + ex.StackTrace, "E");
            }
            return View(allJobs);
        }

        /// <summary>
        /// Saves the tool record, then reconciles which employees hold it. Current holders are
        /// recomputed from every user's ToolIds, compared with the posted SelectedEmployeeIds, and
        /// only the differences are written back, so employees whose status did not change are not
        /// touched.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateToolsProfile(ToolsModel objTools)
        {
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if (objTools.ToolID > 0)
                    {
                        // A failed tool update is logged, and the holder changes below still run.
                        bool result = sqlHelper.UpdateToolsProfile(objTools);
                        if (!result)
                        {
                            commonUtils.WriteEvent("Could not Update ToolsDetails in database (Post)", "I");
                        }

                        // this is used when user update employee ids
                        List<UsersModel> objUsers = sqlHelper.GetAllUserDetails();
                        foreach (UsersModel item in objUsers)
                        {
                            if (!string.IsNullOrWhiteSpace(item.ToolIds))
                            {
                                // Same parsing as the GET action: "3, 9" gives {3, 9} and a blank
                                // string an empty array.
                                int[] intArray = Array.ConvertAll(item.ToolIds.Split(','), Convert.ToInt32);
                                item.TooldsArray = intArray;
                            }
                            else
                            {
                                item.TooldsArray = new int[0];
                            }
                        }

                        // Example: users 3 and 5 hold tool 9 and the form selects 5 and 8, so this
                        // is {3, 5}, the removed set below is {3} and the added set is {8}; Except
                        // also drops duplicates from its result.
                        int[] alreadyexistedemps = objUsers.Where(x => x.TooldsArray.Contains(objTools.ToolID)).Select(x => x.UserID).ToArray();
                        int[] alreadyexistedempsremoved = alreadyexistedemps.Except(objTools.SelectedEmployeeIds).ToArray();
                        int[] newempstobeadded = objTools.SelectedEmployeeIds.Except(alreadyexistedemps).ToArray();

                        foreach (int item in alreadyexistedempsremoved)
                        {
                            int[] userTools = new int[0];
                            UsersModel userdetails = sqlHelper.GetToolIdsByUserId(item);
                            // int.Parse needs every comma-separated piece to be a number; "3, 9"
                            // works since surrounding spaces are allowed, but an empty string
                            // throws, and the catch then skips all remaining holder updates.
                            userTools = userdetails.ToolIds.Split(',').Select(int.Parse).ToArray();

                            int[] modifiedTools = userTools.Except(new int[] { objTools.ToolID }).ToArray();

                            // Removing the last tool leaves an empty array, which DefaultIfEmpty
                            // turns into "0", e.g. "9" becomes "0" and "3,9" becomes "3".
                            string toolids = String.Join(",", modifiedTools.DefaultIfEmpty(0).Select(n => n.ToString()).ToArray());

                            result = sqlHelper.UpdateToolIdsAndReturnDate(toolids, item);
                        }

                        foreach (int item in newempstobeadded)
                        {
                            List<int> userTools = new List<int>();
                            UsersModel userdetails = sqlHelper.GetToolIdsByUserId(item);
                            userTools = userdetails.ToolIds.Split(',').Select(int.Parse).ToList();
                            // The tool id is appended to whatever the employee held, so "2,4"
                            // becomes "2,4,9" and "0" becomes "0,9".
                            userTools.Add(objTools.ToolID);
                            string toolids = String.Join(",", userTools.Select(n => n.ToString()).ToArray());

                            

                            result = sqlHelper.UpdateToolIdsAndReturnDate(toolids, item);
                        }
                    }
                    else
                    {
                        commonUtils.WriteEvent("Data Null in objJobs (UpdateToolsProfile Post)", "I");
                        // A ToolID of 0 or less means no stored tool; nothing is saved and the
                        // user returns to the tool list.
                        return RedirectToAction("TotalToolsdetails", "SuperAdmin");
                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateToolsDetails (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("TotalToolsdetails");
        }

        /// <summary>
        /// Deletes a single job task by id for the task list page; a failed delete is logged and
        /// the redirect does not carry an id, so NumberofTasks runs with its default id of 0.
        /// </summary>
        [HttpGet]

        public ActionResult DeletetaskProfile(int id = 0)
        {
            try
            {
                if (Session["LogedUserID"] == null)
                {
                    return RedirectToAction("Login", "Login");
                }
                bool IsSuccess = sqlHelper.DeleteTaskbyId(id);
                if (!IsSuccess)
                {
                    commonUtils.WriteEvent("Couldn't able to delete job", "E");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobProfile" + ex.Message + ex.StackTrace, "E");

            }
            return RedirectToAction("NumberofTasks", "SuperAdmin");
        }
        //Client Creation 
        [HttpGet]
        public ActionResult CreateClient()
        {
            // Shows an empty client form; an exception is logged and answered with the login page.
            ClientModel objClient = new ClientModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if (objClient.ErrorMessage != null)
                        ViewData["errormessage"] = objClient.ErrorMessage;

                    return View(objClient);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateClient " + ex.Message + ex.StackTrace, "E");

            }
            return RedirectToAction("Login", "Login");


        }
        /// <summary>
        /// Stamps both CreatedBy and ModifiedBy with the RoleID session value and saves the client;
        /// success and failure both end on ClientDetails, with failures only logged.
        /// </summary>
        [HttpPost]
        public ActionResult CreateClient(ClientModel objClient)
        {
            try
            {
                if (objClient != null)
                {
                    // A missing RoleID entry makes ToString throw; the catch logs it and the
                    // redirect to ClientDetails still happens.
                    string RoleId = Session["RoleID"].ToString();
                    objClient.CreatedBy = Convert.ToInt32(RoleId);
                    objClient.ModifiedBy = Convert.ToInt32(RoleId);
                    bool resultDB = sqlHelper.SaveClient(objClient);
                    if (!resultDB)
                        commonUtils.WriteEvent("Could not saved SaveClient in database (Post)", "I");
                }
                else
                {
                    commonUtils.WriteEvent("Data Null in objJobs (SaveClient Post)", "I");
                    return RedirectToAction("ClientDetails", "SuperAdmin");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveClient (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("ClientDetails");
        }
        //Client Creation    Ends

        //Tools Creation  Starts 
        [HttpGet]
        public ActionResult CreateTools(ToolsModel Errormsg, int id = 0, bool IsEdit = false)
        {
            ToolsModel objtools = new ToolsModel();
            try
            {

                if (Session["LogedUserID"] != null)
                {
                    if (objtools.ErrorMessage != null)
                        ViewData["errormessage"] = objtools.Erromsg;
                    if (Errormsg.Erromsg != null)
                        ViewData["errormessage"] = Errormsg.Erromsg;
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateClient " + ex.Message + ex.StackTrace, "E");
            }
            return View(objtools);
        }

        /// <summary>
        /// Creates a tool after checking its inventory number is free. CreatedBy is the logged-in
        /// user's id and Name the session user name, so both session entries must be present or the
        /// catch logs the failure and the user lands on the tool list.
        /// </summary>
        [HttpPost]
        public ActionResult CreateTools(ToolsModel objtools)
        {
            try
            {
                if (objtools != null)
                {
                    string RoleId = Session["RoleID"].ToString();
                    objtools.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);
                    objtools.Name = Session["Username"].ToString();

                    //Check existed Inventry number.

                    var Exist = sqlHelper.CheckExistedInventryNumber(objtools.InventryNumber);
                    // Any count above zero means the inventory number is taken; the user returns
                    // to CreateTools with the message and nothing is saved.
                    if (Exist > 0)
                    {
                        objtools.Erromsg = "Inventry number already exist please try different Inventry number..!!";
                        return RedirectToAction("CreateTools", new { Erromsg = objtools.Erromsg });

                    }

                    bool resultDB = sqlHelper.SaveTools(objtools);
                    if (!resultDB)
                        commonUtils.WriteEvent("Could not saved SaveTools in database (Post)", "I");
                }
                else
                {
                    commonUtils.WriteEvent("Data Null in tools (SaveTools Post)", "I");
                    return RedirectToAction("TotalToolsdetails", "SuperAdmin");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveTools (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("TotalToolsdetails");
        }
        //Tools Creation       Ends   
        [HttpGet]
        public ActionResult GarageDetails()
        {
            List<UsersModel> objGarageDetails = new List<UsersModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    objGarageDetails = sqlHelper.GetGaragedetails();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ClientDetails" + ex.Message + ex.StackTrace, "E");
            }
            return View(objGarageDetails);
        }

        /// <summary>
        /// Lists all clients; on an error the view receives an empty list.
        /// </summary>
        [HttpGet]
        public ActionResult ClientDetails()
        {
            List<ClientModel> allClients = new List<ClientModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    allClients = sqlHelper.GetAllClientDetails();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ClientDetails" + ex.Message + ex.StackTrace, "E");
            }
            return View(allClients);
        }

        /// <summary>
        /// Opens ~/files/HtmlPage.html in a hidden Word instance through Office interop and saves
        /// it as ~/files/HtmlPage1.docx in Word's XML document format, then renders the view
        /// whether or not that worked. Office interop needs Word installed on the server, and COM
        /// errors are logged.
        /// </summary>
        public ActionResult signature()
        {
            try
            {
                var wordApp = new Microsoft.Office.Interop.Word.Application();
                wordApp.Visible = false;

                var source = Server.MapPath("~/files/HtmlPage.html");
                var target = Server.MapPath("~/files/HtmlPage1.docx");

                var document = wordApp.Documents.Open(source, ReadOnly: false);
                document.SaveAs2(target, FileFormat: Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXMLDocument);
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in doc to pdf " + ex.Message + ex.StackTrace, "E");
            }
            return View();
        }
        //First Time tasks Creation
        [HttpGet]
        public ActionResult CreateTasks(string errorMessage)
        {
            PreTasksModel objTasks = new PreTasksModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if (objTasks.ErrorMessage != null)
                        ViewData["errormessage"] = objTasks.ErrorMessage;
                    objTasks.JobTypes = sqlHelper.JobTypesList();
                    return View(objTasks);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateTasks " + ex.Message + ex.StackTrace, "E");
            }
            return View(objTasks);
        }
        //First Time tasks Creation     Ends
        // Pre Task Update Profiles

        [HttpPost]
        public ActionResult updatedTasks(PreTasksModel objtask)
        {
            bool resultDB = sqlHelper.UpdatetaskDetails(objtask);
            if (!resultDB)
                commonUtils.WriteEvent("Could not update pretasks Details in database (Post)", "I");
            return RedirectToAction("TasksDetails");

        }

        //Pre Task Update Profiles ENDS
        //To save Tasks
        [HttpPost]
        public ActionResult CreateTasks(PreTasksModel ObjPreTasks)
        {

            try
            {
                if (ObjPreTasks != null)
                {
                    //Check Existed Tasks Number

                    var Exist = sqlHelper.CheckExistedTaskNumber(ObjPreTasks.PreTaskNumber);

                    // Any count above zero means the number is taken, and nothing is saved.
                    if (Exist > 0)
                    {
                        ObjPreTasks.ErrorMessage = "Task number already exist please try different Task number..!!";

                        string message = ObjPreTasks.ErrorMessage;

                        return RedirectToAction("TasksDetails", new { errorMessage = message });
                    }
                    //End To Check Existed Tasks Number

                    // To save PreTask

                    bool resultDB = sqlHelper.SavePreTasks(ObjPreTasks);
                    if (!resultDB)
                        commonUtils.WriteEvent("Could not saved SavePreTasks in database (Post)", "I");

                    // to save PreTask ENDS
                    else
                    {
                        // This else belongs to if (!resultDB) despite the comment between them, so
                        // it is the success branch: it logs an informational event and returns to
                        // TasksDetails.
                        commonUtils.WriteEvent("Data Null in ObjPreTasks (CreateTasks Post)", "I");
                        return RedirectToAction("TasksDetails", "SuperAdmin");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateTasks (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("CreateJobProfile");
        }

        #region Excel Sheet Reports
        // Reports Related to tasks for export

        [HttpGet]
        public ActionResult Reports(ReportsModel objRep)
        {
            List<ReportsModel> objReports = new List<ReportsModel>();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    objReports = sqlHelper.GetReports();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Reports " + ex.Message + ex.StackTrace, "E");
            }

            return View(objReports);
        }

        /// <summary>
        /// Builds the Excel report for a date range, stores its name for DownloadExcel, mails it to
        /// the admin address from settings, and goes to the DownloadFile page. The dates are parsed
        /// with the server culture; the empty defaults make Convert.ToDateTime throw, which is
        /// logged before the same redirect.
        /// </summary>
        public ActionResult GenerateReports(string startDate = "", string endDate = "")
        {
            List<ReportsModel> objReports = new List<ReportsModel>();
            List<ReportsModel> objFilterReports = new List<ReportsModel>();

            try
            {

                if (Session["LogedUserID"] != null)
                {
                    DateTime sDate = Convert.ToDateTime(startDate);
                    DateTime eDate = Convert.ToDateTime(endDate);

                    objFilterReports = sqlHelper.GenerateReports(sDate, eDate);

                    // Export writes the workbook to ~/files and returns a FileResult whose
                    // download name is the app-relative URL of that copy; only its file-name part
                    // is kept below.
                    var result = Export(objFilterReports);

                    string fileName = Path.GetFileName(result.FileDownloadName);
                    var path = System.Web.HttpContext.Current.Server.MapPath(Path.Combine("~/files", fileName));
                    // Remembered for this session so DownloadExcel can later serve the same
                    // workbook.
                    Session["ExcelPath"] = fileName;


                    // The saved workbook is read back and wrapped as an in-memory upload because
                    // SendAttachmentEmail takes an HttpPostedFileBase.
                    byte[] bytes = System.IO.File.ReadAllBytes(path);
                    var file = new MemoryPostedFile(bytes, fileName);


                    //for Admin email
                    SendAttachmentEmail(Settings.Default.AdminEmail, file);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GenerateReports " + ex.Message + ex.StackTrace, "E");
            }

            // DownloadFile only shows a confirmation and requires a session.
            return RedirectToAction("DownloadFile", "SuperAdmin");
        }

        [HttpGet]
        public ActionResult HourlyReports()
        {
            // Supplies the job list for the hourly report page, where a job is chosen before
            // GenerateHourReport is called.
            HourlyReportsModel objReports = new HourlyReportsModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    objReports.lstJobs = sqlHelper.GetJobProfileSummary();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in HourlyReports" + ex.Message + ex.StackTrace, "E");
            }

            return View(objReports);
        }

        [HttpGet]
        public JsonResult GenerateHourReport(string jobID = "")
        {
            string flag = "2";
            int jID = Convert.ToInt32(jobID);
            List<HourlyReportsModel> objReports = new List<HourlyReportsModel>();
            List<HourlyReportsModel> objTask = new List<HourlyReportsModel>();

            if (Session["LogedUserID"] != null)
            {
                string defaultDate = "01-01-0001 00:00:00";
                // Task logs whose EndDate equals this MinValue date are treated as having no end
                // and add nothing to a task's total.
                DateTime UpdatedDate = Convert.ToDateTime(defaultDate);

                try
                {
                    // GetTasksByJobId gives the tasks of the chosen job; each one becomes a single
                    // row of the report.
                    List<TasksModel> lstTasks = sqlHelper.GetTasksByJobId(jID);
                    foreach (var item in lstTasks)
                    {
                        // JobTasksLogList is fetched again for every task and filtered in memory
                        // by TaskID; each match becomes a model carrying the log's start and end
                        // with the task's id and name.
                        List<HourlyReportsModel> taskLogs = (from o in sqlHelper.JobTasksLogList().ToList()
                                   where o.TaskID == item.TaskID
                                   select new HourlyReportsModel()
                                   {
                                       StartDate = o.StartDate,
                                       EndDate = o.EndDate,
                                       TaskID = item.TaskID,
                                       TaskName = item.TaskName
                                   }).ToList();

                        foreach (HourlyReportsModel item1 in taskLogs)
                        {

                            HourlyReportsModel objTasksModel = new HourlyReportsModel();
                            objTasksModel.TaskID = item1.TaskID;
                            objTasksModel.TaskName = item1.TaskName;
                            // A log with no end builds a zero-hour entry that is never added to
                            // objReports, so it does not show up in the sum.
                            if (item1.EndDate == UpdatedDate)
                            {
                                objTasksModel.Hours = TimeSpan.Zero;
                            }
                            else
                            {
                                // DaysBetween truncates, so a log of 23 h 50 min counts as 0 days
                                // and adds its full length, while one of 24 h or more adds
                                // nothing; e.g. 08:00 to 16:30 on the same day adds 8:30.
                                int days = DaysBetween(item1.StartDate, item1.EndDate);
                                if (days < 1)
                                    objTasksModel.Hours = item1.EndDate.Subtract(item1.StartDate);
                                else
                                    objTasksModel.Hours = TimeSpan.Zero;
                                objReports.Add(objTasksModel);
                            }
                        }
                        // Sums the task's durations, e.g. entries of 2:30 and 1:45 give 4:15,
                        // written as "04:15:00".
                        TimeSpan totalTime = TimeSpan.Zero;
                        foreach (HourlyReportsModel tasks in objReports)
                        {
                            if (!tasks.Equals("00:00"))
                            {
                                TimeSpan time = tasks.Hours;
                                totalTime += time;
                            }
                        }
                        HourlyReportsModel localTask = new HourlyReportsModel();
                        localTask.TaskID = item.TaskID;
                        localTask.TaskName = item.TaskName;
                        localTask.Duration = totalTime.ToString("hh\\:mm\\:ss");
                       

                        objTask.Add(localTask);
                                // Cleared so the next task's sum starts from an empty list.
                                objReports = new List<HourlyReportsModel>();

                    }



                    // Same save, remember and mail sequence as GenerateReports, using the
                    // hour-report workbook.
                    FileResult Result = ExportHourReport(objTask);
                    string fileName = Path.GetFileName(Result.FileDownloadName);
                    var path = System.Web.HttpContext.Current.Server.MapPath(Path.Combine("~/files", fileName));
                    Session["ExcelPath"] = fileName;

                    byte[] bytes = System.IO.File.ReadAllBytes(path);
                    var file = new MemoryPostedFile(bytes, fileName);

                    //for Admin email
                    SendAttachmentEmail(Settings.Default.AdminEmail, file);

                    if (objTask != null)
                    {
                        flag = "1";
                    }


                }
                catch (Exception ex)
                {
                    commonUtils.WriteEvent("Error occured in GenerateHourReport" + ex.Message + ex.StackTrace, "E");
                }
            }
            else
            {
                flag = "0";
                return Json(flag, JsonRequestBehavior.AllowGet);
            }

            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult DailyWorkExport()
        {
            DailyWorkReportModel objReports = new DailyWorkReportModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    objReports.lstUsers = sqlHelper.GetAllUserDetails();
                    objReports.lstJobDetails = new List<JobDetailsModel>();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DailyWorkExport" + ex.Message + ex.StackTrace, "E");
            }

            return View(objReports);
        }

        [HttpGet]
        public JsonResult GenerateDailyReport(string startDate = "", string jobDID = "", string userID = "")
        {
            string flag = "";

            try
            {
                int jID = Convert.ToInt32(jobDID);
                int uID = Convert.ToInt32(userID);
                DateTime sDate = Convert.ToDateTime(startDate);
                // The window is the whole day of startDate, from midnight to the next midnight,
                // e.g. an input time of 14:20 still yields 00:00 to 00:00 of the following day.
                DateTime staDate = sDate.Date;
                DateTime endate = staDate.AddDays(1);
                int jobId = 0;

                string userName = sqlHelper.GetUserName(uID);

                //For getting the Job ID based on User ID
                var Details = sqlHelper.GetJobDetailsByUserId(uID);
                // Maps the posted job-detail id to its JobID among this user's job details; when
                // none matches jobId stays 0 and the job number is looked up for 0.
                foreach (JobDetailsModel item in Details)
                {
                    if (item.JobDetailID == jID) jobId = item.JobID;
                }
                string JobNumber = sqlHelper.GetJobNumberByJobID(jobId);

                // The work rows come from the job-detail id, user and day window; the job number
                // is only used in the PDF header.
                var returnResult = sqlHelper.GetDailyworkreports(jID, uID, staDate, endate);

                 // flag becomes the server path GeneratePDF returns, which the client later hands
                 // to DownloadPdf.
                 flag = GeneratePDF(returnResult, userName, staDate, JobNumber);

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GenerateDailyReport" + ex.Message + ex.StackTrace, "E");
            }

            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Whole days from d1 to d2, truncated toward zero by the int cast: 36 hours gives 1, 23
        /// hours gives 0 and minus 30 hours gives -1.
        /// </summary>
        public int DaysBetween(DateTime d1, DateTime d2)
        {

            TimeSpan span = d2.Subtract(d1);
            return (int)span.TotalDays;
        }


        /// <summary>
        /// Returns one pre-task as JSON for client-side form filling; when the lookup throws, null
        /// is serialized instead.
        /// </summary>
        public JsonResult GetTasksByPreTasksID(int PreTasksID = 0)
        {
            PreTasksModel localDetails = null;
            try
            {

                localDetails = sqlHelper.GetPreTasksById(PreTasksID);

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetTasksByPreTasksID (JsonResult)" + ex.Message + ex.StackTrace, "E");
            }

            return Json(localDetails, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Confirmation page shown after a report has been mailed; its message is fixed text.
        /// </summary>
        [HttpGet]
        public ActionResult DownloadFile()
        {
            if (Session["LogedUserID"] != null)
            {
                ViewData["successmessage"] = "Mail have been sent with Excel Attachment";
                return View();
            }
            else
            {
                return RedirectToAction("Login", "Login");
            }
        }
        [HttpGet]
        public FileResult DownloadExcel()
        {
            string file = Session["ExcelPath"].ToString();
            string fileName = Server.MapPath("~/files/" + file);
            return new FilePathResult(fileName, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        }


        [HttpGet]
        public string GeneratePDF(List<DailyWorkExportModel> lstDaily, string name, DateTime date, string JobNumber)
        {
            HtmlTableConverter htmlTableConverter = new HtmlTableConverter();
            string path = "";
            try
            {
                //For Get Total Man Hours
                TimeSpan totalTime = TimeSpan.Zero;
                foreach (DailyWorkExportModel item in lstDaily)
                {
                    if (!item.Equals("00:00"))
                    {
                        // Adds up each row's Time, e.g. rows of 1:15 and 2:50 give 4:05, later
                        // written as "04:05:00".
                        TimeSpan time = item.Time;
                        totalTime += time;
                    }
                }
                // HtmlTableConverter renders the rows as an HTML table that takes the place of the
                // {#table-data#} marker.
                string tableData = htmlTableConverter.ToHtmlTable(lstDaily);

                string logoUrl = Settings.Default.NorvovioLogo;
                string pageData = string.Empty;

                // The template path is relative to the application root; a missing file raises an
                // IOException, which the WebException handler below does not catch, so it reaches
                // the caller.
                using (StreamReader sr = new StreamReader(Path.Combine(HttpRuntime.AppDomainAppPath, "Views/PdfPage.html")))
                {
                    pageData = sr.ReadToEnd();
                }

                // Each {#...#} marker in the template is replaced in turn; a marker the template
                // lacks is simply skipped by Replace.
                pageData = pageData.Replace("{#norvovio-logo-url#}", logoUrl);
                pageData = pageData.Replace("{#emp-name#}", name);
                pageData = pageData.Replace("{#date-time#}", date.ToString());
                pageData = pageData.Replace("{#job-number#}", JobNumber);
                pageData = pageData.Replace("{#table-data#}", tableData);
                pageData = pageData.Replace("{#total-hours#}", totalTime.ToString("hh\\:mm\\:ss"));
                //For File Path
                path = Server.MapPath("~/files/" + "NorvoVio_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".pdf");
                string filename = Path.GetFileName(path);
                //For genarate Pdf 
                using (WebClient client = new WebClient())
                {
                    // The page HTML goes in the "value" form field and a key in "apikey", posted
                    // to the service URL from settings; the whole response body is taken as the
                    // PDF bytes.
                    NameValueCollection postData = new NameValueCollection();
                    postData.Add("apikey", "YOUR_HTML2PDFROCKET_API_KEY");
                    postData.Add("value", pageData);
                    byte[] pdfBytes = client.UploadValues(Settings.Default.Html2PdfUrl, postData);
                    // Written to the same ~/files location that path points to, which is where
                    // pdf() later looks for it.
                    System.IO.File.WriteAllBytes(Server.MapPath(Path.Combine("~/files/" + filename)), pdfBytes);

                }
            }
            catch (WebException ex)
            {
                // Only WebException is handled here; other exception types go to the caller.
                commonUtils.WriteEvent("Error occured in GeneratePDF" + ex.Message + ex.StackTrace + ex.InnerException?.ToString(), "E");
            }
            return path;
        }
        [HttpGet]
        public virtual ActionResult DownloadPdf(string file)
        {
            if (Session["LogedUserID"] != null)
            {
                Session["PdfPath"] = file;

                return View();
            }
            else
            {
                return RedirectToAction("Login", "Login");
            }
        }

        
        

        //clearing flag for downloaded file
        //if flag has deleted from GenerateDailyReport acion method 
        //means we cant use  View(pdf) because it will dispose after our GenerateDailyReport action method for sure
        //that's why I have done trigger on DownloadPdf action method for downlod option 
        //at Download Option we are calling '/SuperAdmin/pdf' for view as PDF using flag variable
        //otherwise flag dispose after control moving to GenerateDailyReport
        [HttpGet]
        public ActionResult pdf()
        {
            // The names stay empty when Session["PdfPath"] is missing, since ToString on it throws
            // before they are assigned.
            string fullName = "";
            string filename = "";
            try
            {
                string localflag = Session["PdfPath"].ToString();

                // Only the file name of the stored value is kept and rejoined with ~/files, so a
                // full server path and a bare name resolve to the same folder.
                filename = Path.GetFileName(localflag);
                fullName = Path.Combine(Server.MapPath("~/files/"), filename);

                commonUtils.WriteEvent("filename and FullPath" + filename + fullName, "I");

                return File(fullName, "application/pdf", filename); //for view
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GeneratePDF" + ex.Message + ex.StackTrace, "E");
            }
            return File(fullName, "application/pdf", filename);
        }


        /// <summary>
        /// Renders a DataTable as a plain HTML table: a first row of column names, then one row per
        /// data row using each cell's ToString, e.g. columns A and B with one row (1, 2) give
        /// "&lt;table&gt;&lt;tr&gt;&lt;td&gt;A&lt;/td&gt;&lt;td&gt;B&lt;/td&gt;&lt;/tr&gt;&lt;tr&gt;&lt;td&gt;1&lt;/td&gt;&lt;td&gt;2&lt;/td&gt;&lt;/tr&gt;&lt;/table&gt;".
        /// DBNull cells become empty cells.
        /// </summary>
        public static string ConvertDataTableToHTML(DataTable dt)
        {
            string html = "<table>";
            //add header row
            html += "<tr>";
            for (int i = 0; i < dt.Columns.Count; i++)
                html += "<td>" + dt.Columns[i].ColumnName + "</td>";
            html += "</tr>";
            //add rows
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                html += "<tr>";
                for (int j = 0; j < dt.Columns.Count; j++)
                    html += "<td>" + dt.Rows[i][j].ToString() + "</td>";
                html += "</tr>";
            }
            html += "</table>";
            return html;
        }

        /// <summary>
        /// Wraps a byte array as an HttpPostedFileBase so report files read from disk can be passed
        /// to SendAttachmentEmail. Only ContentLength, FileName and InputStream are overridden; the
        /// other HttpPostedFileBase members keep their base behaviour of throwing
        /// NotImplementedException, so consumers must use just these three.
        /// </summary>
        public class MemoryPostedFile : HttpPostedFileBase
        {
            private readonly byte[] fileBytes;

            public MemoryPostedFile(byte[] fileBytes, string fileName = null)
            {
                this.fileBytes = fileBytes;
                this.FileName = fileName;
                // The stream starts at position 0 over the same array, so the mail attachment
                // reads the whole file from the beginning.
                this.InputStream = new MemoryStream(fileBytes);
            }

            public override int ContentLength => fileBytes.Length;
            public override string FileName { get; }
            public override Stream InputStream { get; }
        }


        /// <summary>
        /// Mails a new employee their login details: the first name is shown as the username and
        /// the password is decrypted back to plain text for the body. The sender is the SMTP user
        /// name from settings and the message goes through the SMTP host and port from settings.
        /// </summary>
        private void SendEmail(UsersModel ObjUser)
        {
            //Decryption
            string password = EncryptionLibrary.DecryptText(ObjUser.Password, "PASSPHRASE_PLACEHOLDER");
            //Configuartion settings

            string url = "www.jobportal.example";
            // The using block disposes the message after Send returns; the recipient is the
            // employee's email as entered on the form.
            using (MailMessage mailMessage = new MailMessage(Settings.Default.SmptUsername, ObjUser.Email))
            {
                mailMessage.Subject = "Account Information";
                string body = "Hello " + ObjUser.FirstName + ",";
                body += "<br /><br />Login credentials for NorvoVio.  <br /><br /> Username: " + ObjUser.FirstName + "<br /><br /> Password: " + password + " <br /><br /><br /><br /> Please login with your credentials to proceed your job." ;
                body += "<br /><a href=\"" + url + "\">Click here to Login</a>";
                body += "<br /><br />Thanks";
                mailMessage.Body = body;
                // The body is built with <br /> and an anchor tag, so it has to be sent as HTML.
                mailMessage.IsBodyHtml = true;

                SmtpClient smtp = new SmtpClient();

                smtp.Host = Settings.Default.SmtpHost;
                smtp.Port = Settings.Default.SmtpPort;
                // UseDefaultCredentials is set to false before Credentials are assigned, because
                // setting that property resets Credentials and would discard the user name and
                // password set afterwards.
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = new NetworkCredential() { UserName = Settings.Default.SmptUsername, Password = Settings.Default.SmtpPassword };
                smtp.Send(mailMessage);
            }
        }

        /// <summary>
        /// Mails a report to the given address with the file attached under its own name. The
        /// attachment reads fileUploader.InputStream when Send runs, so the stream must still be
        /// open then; disposing the message at the end of the using block also disposes the
        /// attachment.
        /// </summary>
        private void SendAttachmentEmail(string Email, HttpPostedFileBase fileUploader)
        {
            using (MailMessage mailMessage = new MailMessage(Settings.Default.SmptUsername, Email))
            {
                mailMessage.Subject = "Report";

                string body = "Hello Admin";
                body += "<br /><br /> Please find the attachment below.";
                body += "<br /><br />Thanks";
                mailMessage.Body = body;


                // A null file sends the mail body without an attachment.
                if (fileUploader != null)
                {
                    string fileName = Path.GetFileName(fileUploader.FileName);
                    mailMessage.Attachments.Add(new Attachment(fileUploader.InputStream, fileName));
                }


                mailMessage.IsBodyHtml = true;

                SmtpClient smtp = new SmtpClient();
                smtp.Host = Settings.Default.SmtpHost;
                // Unlike SendEmail, this client takes its SSL switch from settings as well.
                smtp.EnableSsl = Settings.Default.SmtpSSL;
                NetworkCredential NetworkCred = new NetworkCredential(Settings.Default.SmptUsername, Settings.Default.SmtpPassword);
                // Same ordering as in SendEmail: turning default credentials off after assigning
                // Credentials would reset them.
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = NetworkCred;
                smtp.Port = Settings.Default.SmtpPort;
                smtp.Send(mailMessage);
            }
        }

        [HttpPost]

        public FileResult Export(List<ReportsModel> lst)
        {

            DataTable dt = new DataTable("Grid");
            dt.Columns.AddRange(new DataColumn[9] { new DataColumn("UserName"),
                                            new DataColumn("JobName"),
                                            new DataColumn("TaskName"),
                                            new DataColumn("JobType"),
                                            new DataColumn("JobNumber"),
                                            new DataColumn("StartDate"),
                                            new DataColumn("EndDate"),
                                            new DataColumn("Duration"),
                                            new DataColumn("StatusString") });
            var customers = from customer in lst
                            select customer;

            foreach (var customer in customers)
            {
                // Values are added in the DataTable's column order, so a change to one list must
                // be mirrored in the other.
                dt.Rows.Add(customer.UserName, customer.JobName, customer.TaskName, customer.JobType, customer.JobNumber, customer.StartDate, customer.EndDate, customer.Duration, customer.StatusString);
            }
            using (XLWorkbook wb = new XLWorkbook())
            {
                // ClosedXML turns the DataTable into a worksheet, with the column names as its
                // header row.
                wb.Worksheets.Add(dt);
                using (MemoryStream stream = new MemoryStream())
                {
                    // The workbook is saved twice, once into the stream for the returned bytes and
                    // once to disk, and both copies hold the same rows.
                    wb.SaveAs(stream);

                    // The name is "NorvoVioReport- " plus the first 9 hex digits of a new GUID
                    // plus ".xlsx"; GetExtension on the literal only supplies ".xlsx", e.g.
                    // "NorvoVioReport- 1a2b3c4d5.xlsx".
                    string fileName = "NorvoVioReport- " + (Guid.NewGuid().ToString("N")).Substring(0, 9) + Path.GetExtension("NorvoVioReport.xlsx");
                    wb.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                    var urlvalue = Url.Content(Path.Combine("~/files", fileName));

                    // The download name is the app-relative URL of the saved copy, which ends in
                    // the file name that GenerateReports extracts with Path.GetFileName.
                    return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", urlvalue);

                }
            }
        }

        [HttpPost]

        public FileResult ExportHourReport(List<HourlyReportsModel> lst)
        {
            DataTable dt = new DataTable("Grid");
            dt.Columns.AddRange(new DataColumn[3] { new DataColumn("Task ID"),
                                            new DataColumn("Task Name"),
                                            new DataColumn("Total Man Hours")});
            var customers = from customer in lst
                            select customer;

            foreach (var customer in customers)
            {
                dt.Rows.Add(customer.TaskID, customer.TaskName, customer.Duration);
            }

            using (XLWorkbook wb = new XLWorkbook())
            {
                wb.Worksheets.Add(dt);
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);


                    string fileName = "NorvoVioHoursReport- " + (Guid.NewGuid().ToString("N")).Substring(0, 8) + Path.GetExtension("NorvoVioHoursReport.xlsx");
                    wb.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                    var urlvalue = Url.Content(Path.Combine("~/files", fileName));

                    return File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", urlvalue);

                }
            }
        }

        /// <summary>
        /// Returns a user's job details as JSON for the daily report page's job dropdown; null is
        /// serialized when the lookup throws.
        /// </summary>
        public JsonResult LoadJobsByUserId(int UserID = 0)
        {
            List<JobDetailsModel> lstJobs = null;
            try
            {

                lstJobs = sqlHelper.GetJobDetailsByUserId(UserID);

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetTasksByJobID (JsonResult)" + ex.Message + ex.StackTrace, "E");
            }

            return Json(lstJobs, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Builds an untyped DataTable whose column count is the length of the longest array, then
        /// adds each array as a row. Shorter rows leave their trailing cells empty, e.g.
        /// [["a","b"],["c"]] gives two columns with the second row's last cell unset. A string[] is
        /// passed directly as the object[] argument of Rows.Add, so each element fills one column.
        /// </summary>
        private static DataTable ConvertListToDataTable(List<string[]> list)
        {
            // New table.
            DataTable table = new DataTable();

            // Get max columns.
            int columns = 0;
            foreach (var array in list)
            {
                if (array.Length > columns)
                {
                    columns = array.Length;
                }
            }

            // Add columns.
            for (int i = 0; i < columns; i++)
            {
                table.Columns.Add();
            }

            // Add rows.
            foreach (var array in list)
            {
                table.Rows.Add(array);
            }

            return table;
        }

        /// <summary>
        /// Builds the weekly payroll workbook: one row per user with finished task logs in the
        /// seven days from reportsModel.StartDate, with up to seven per-log time cells and a total,
        /// followed by footer lines with the employee count and the date range. The file is saved
        /// under ~/files, its name stored in Session["ExcelPath"], mailed to the admin address, and
        /// its URL returned as JSON; on an exception the exception object is returned instead.
        /// </summary>
        public JsonResult WeeklyPayRollLogExport(ReportsModel reportsModel)
        {
            List<ReportsModel> objReports = new List<ReportsModel>();
            List<WeeklyUserData> objSeriesData = new List<WeeklyUserData>();
            try
            {
                DateTime startDate = reportsModel.StartDate.Date;
                int number = 0;
                // The window runs from midnight of the chosen day to midnight seven days later,
                // e.g. a start chosen at 15:00 still counts from 00:00 of that day.
                DateTime endDate = startDate.AddDays(7);

                // Logs whose EndDate equals this MinValue date fall inside the window's upper
                // bound but are left out below.
                DateTime nullDate = Convert.ToDateTime("0001-01-01 00:00:00");

                var users = sqlHelper.GetAllUserDetails().ToList().Select(t => t);
                DataTable dt = new DataTable("Grid");
                // The seven day columns are numbered slots, not weekdays; the last column holds
                // the user's total.
                dt.Columns.AddRange(new DataColumn[9] { new DataColumn("Name"),
                                                       new DataColumn("Day 1"),
                                                       new DataColumn("Day 2"),
                                                       new DataColumn("Day 3"),
                                                       new DataColumn("Day 4"),
                                                       new DataColumn("Day 5"),
                                                       new DataColumn("Day 6"),
                                                       new DataColumn("Day 7"),
                                                       new DataColumn("Total")});
                foreach (var item in users)
                {
                    List<WeeklyReportLog> weekreport = new List<WeeklyReportLog>();
                    List<WeeklyUserData> objSeries = new List<WeeklyUserData>();
                    // All task logs are loaded again for each user and filtered in memory to logs
                    // created by that user that start and end inside the window.
                    var taskLogs = sqlHelper.JobTasksLogList().ToList().Where(t => item.UserID == t.CreatedBy && t.StartDate >= startDate && t.EndDate <= endDate);


                    int i = 0;
                    int j = 0;
                    int count = 0;
                    foreach (var taskLog in taskLogs)
                    {

                            if (taskLog.EndDate != nullDate)
                            {
                                WeeklyReportLog tasks = new WeeklyReportLog();
                                tasks.Name = item.FirstName;
                                tasks.StartDate = taskLog.StartDate;
                                tasks.EndDate = taskLog.EndDate;
                                TimeSpan objTimeSpan = tasks.EndDate - tasks.StartDate;
                                // Hours (0 to 23) and Minutes (0 to 59) are components of the
                                // span, and whole days are left out, e.g. a 26 h 30 min span gives
                                // 2 and 30.
                                tasks.Hours = objTimeSpan.Hours;
                                tasks.Minutes = objTimeSpan.Minutes;
                                tasks.Duration = taskLog.Duration;
                                weekreport.Add(tasks);

                        }

                    }
                    int index = 0;
                    //To Store Hours and Minutes
                    string[] dayHours = new string[] { "No Work", "No Work", "No Work", "No Work", "No Work", "No Work", "No Work" };

                    foreach (WeeklyReportLog weekrep in weekreport)
                    {
                        count++;
                        int additionalHours = weekrep.Minutes / 60;
                        if (additionalHours >= 1)
                        {
                            weekrep.Hours = (weekrep.Hours) + additionalHours;
                            weekrep.Minutes = weekrep.Minutes - (60 * additionalHours);
                        }
                        // i and j run across all of the user's logs, including those beyond the
                        // seventh that get no slot of their own.
                        i = i + weekrep.Hours;
                        j = j + weekrep.Minutes;
                        // Only the first seven logs get a slot; index stops at 7 and later logs
                        // add to the total only.
                        if (index <= 6)
                        {
                            // Cell formats by case: 0 h 0 min gives "0", 3 h 5 min gives "03Hrs :
                            // 05Mins", 3 h 25 min gives "0 : 3Hrs : 25Mins", 12 h 5 min gives
                            // "12Hrs : 0 5Mins" and 12 h 25 min gives "12 Hrs : 25Mins".
                            if (weekrep.Hours == 0 && weekrep.Minutes == 0)
                            {
                                dayHours[index++] = "0";
                            }
                            else if (weekrep.Hours <= 9 && weekrep.Minutes <= 9)
                            {
                                dayHours[index++] = "0" + weekrep.Hours.ToString() + "Hrs : 0" + weekrep.Minutes.ToString() + "Mins";
                            }
                            else if (weekrep.Hours <= 9)
                            {
                                dayHours[index++] = "0 : " + weekrep.Hours.ToString() + "Hrs : " + weekrep.Minutes.ToString() + "Mins";
                            }
                            else if (weekrep.Minutes <= 9)
                            {
                                dayHours[index++] = weekrep.Hours.ToString() + "Hrs : 0 " + weekrep.Minutes.ToString() + "Mins";
                            }
                            else
                            {
                                dayHours[index++] = weekrep.Hours.ToString() + " Hrs : " + weekrep.Minutes.ToString() + "Mins";

                            }

                        }

                        // The row is written while handling the user's last log, so a user without
                        // finished logs in the window gets no row and is not counted.
                        if (count == weekreport.Count())
                        {

                            // Summed minutes carry into hours, e.g. i = 5 and j = 130 become 7
                            // hours 10 minutes, written as "07 Hrs : 10 Mins".
                            int carryOnhours = j / 60;
                            j = j - (60 * carryOnhours);
                            i = i + carryOnhours;
                            //for number of employees
                            if (i == 0 && j == 0)
                            {
                                // number counts the rows written, which becomes the employee count
                                // in the footer.
                                number++;
                                dt.Rows.Add(weekrep.Name, dayHours[0], dayHours[1], dayHours[2], dayHours[3], dayHours[4], dayHours[5], dayHours[6], "0");
                            }
                            else if (i <= 9 && j <= 9)
                            {
                                number++;
                                dt.Rows.Add(weekrep.Name, dayHours[0], dayHours[1], dayHours[2], dayHours[3], dayHours[4], dayHours[5], dayHours[6], "0" + i.ToString() + " Hrs : 0" + j.ToString() + " Mins");
                            }

                            else if (i <= 9)
                            {
                                number++;
                                dt.Rows.Add(weekrep.Name, dayHours[0], dayHours[1], dayHours[2], dayHours[3], dayHours[4], dayHours[5], dayHours[6], "0" + i.ToString() + " Hrs : " + j.ToString() + " Mins");
                            }
                            else if (j <= 9)
                            {
                                number++;
                                dt.Rows.Add(weekrep.Name, dayHours[0], dayHours[1], dayHours[2], dayHours[3], dayHours[4], dayHours[5], dayHours[6], i.ToString() + " Hrs : 0" + j.ToString() + " Mins");
                            }
                            else
                            {
                                number++;
                                dt.Rows.Add(weekrep.Name, dayHours[0], dayHours[1], dayHours[2], dayHours[3], dayHours[4], dayHours[5], dayHours[6], i.ToString() + " Hrs : " + j.ToString() + " Mins");
                            }
                        }
                    }

                    // count is reset so the next user's last-log check starts from zero.
                    count = 0;
                }
               

                // Rows.Add with a single value fills only the first column; three blank rows
                // separate the table from the footer lines.
                dt.Rows.Add(" ");
                dt.Rows.Add(" ");
                dt.Rows.Add(" ");
                dt.Rows.Add("Number of Employees : " + number.ToString());
                // The footer dates are formatted with the server culture's default DateTime
                // format.
                dt.Rows.Add("StartDate : " + startDate.ToString());
                dt.Rows.Add("EndDate : " + endDate.ToString());

                using (XLWorkbook wb = new XLWorkbook())
                {
                    wb.Worksheets.Add(dt);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        wb.SaveAs(stream);


                        // The weekly file uses the "NorvoVioHoursReport- " prefix with 8 GUID hex
                        // digits, the same pattern as the hour report.
                        string fileName = "NorvoVioHoursReport- " + (Guid.NewGuid().ToString("N")).Substring(0, 8) + Path.GetExtension("NorvoVioWeeklyReport.xlsx");
                        wb.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                        var urlvalue = Url.Content(Path.Combine("~/files", fileName));


                        // The FileResult is built only to reuse its download name; the file name
                        // taken from it locates the copy saved just above.
                        FileResult Result = File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", urlvalue);
                        string mailfileName = Path.GetFileName(Result.FileDownloadName);
                        var path = System.Web.HttpContext.Current.Server.MapPath(Path.Combine("~/files", mailfileName));
                        Session["ExcelPath"] = mailfileName;

                        byte[] bytes = System.IO.File.ReadAllBytes(path);
                        var file = new MemoryPostedFile(bytes, mailfileName);

                        //for Admin email
                        SendAttachmentEmail(Settings.Default.AdminEmail, file);



                        // The client receives the app-relative URL of the saved workbook.
                        return Json(urlvalue, JsonRequestBehavior.AllowGet);

                    }
                }





            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Weekly PayRoll Log Reports " + ex.Message + ex.StackTrace, "E");
                // Serializes the exception object as the JSON result.
                return Json(ex);
            }
           
        }

        [HttpGet]
        public ActionResult WeeklyPayRollLog()
        {
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    return View();
                }

                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Weekly PayRoll Log Reports " + ex.Message + ex.StackTrace, "E");
            }
            return View();

        }







        #endregion Excel Sheet Reports


        #region Tasks Details
        /// <summary>
        /// Lists all pre-tasks; on an error the view receives an empty list.
        /// </summary>
        [HttpGet]
        public ActionResult TasksDetails()
        {
            List<PreTasksModel> AllTask = new List<PreTasksModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    AllTask = sqlHelper.GetAllPreTaskDetails();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TaskDetails" + ex.Message + ex.StackTrace, "E");
            }
            return View(AllTask);
        }
        #endregion Tasks Details

        #region Tools Details

        /// <summary>
        /// Lists all tools; on an error the view receives an empty list.
        /// </summary>
        [HttpGet]
        public ActionResult ToolsDetails()
        {
            List<ToolsModel> AllTools = new List<ToolsModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    AllTools = sqlHelper.GetAllToolsDetails();
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ToolsDetails" + ex.Message + ex.StackTrace, "E");
            }
            return View(AllTools);
        }

        #endregion Tools Details

        #region Deleting User Profile and Job Profile

        //Delete Employee Page
        [HttpGet]
        public JsonResult DeleteEmployeeProfile(string id = "")
        {
            Int32 LocalId = Convert.ToInt32(id);
            bool flag = true;
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    // Ids of 4 and below are never deleted, only logged, e.g. 4 is left alone and
                    // 5 is passed to DeleteEmployeeProfileID.
                    if (LocalId > 4)
                    {
                        bool IsSuccess = sqlHelper.DeleteEmployeeProfileID(LocalId);
                        if (!IsSuccess)
                        {
                            commonUtils.WriteEvent("Couldn't able to delete Employee Details", "E");
                        }
                    }
                    else
                    {
                        commonUtils.WriteEvent("Couldn't able to delete Employee Details (above 4userid deleted or recrode not inserted in data base)", "E");
                    }

                }
                else
                {
                    bool returnflag = false;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobProfile" + ex.Message + ex.StackTrace, "E");

            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        //Delete Job Page
        [HttpGet]
        public JsonResult DeleteJobProfile(string id = "")
        {

            Int32 LocalId = Convert.ToInt32(id);
            bool flag = true;
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    bool IsSuccess = sqlHelper.DeleteJobByJobID(LocalId);
                    if (!IsSuccess)
                    {
                        commonUtils.WriteEvent("Couldn't able to delete job", "E");
                    }
                }
                else
                {
                    bool returnflag = false;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobProfile" + ex.Message + ex.StackTrace, "E");

            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        //Delete Tools Page

        [HttpGet]
        public JsonResult DeleteToolsProfile(string id = "")
        {
            Int32 LocalId = Convert.ToInt32(id);
            int flag = 0;
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    bool IsSuccess = sqlHelper.DeleteToolsByToolsid(LocalId);
                    if (!IsSuccess)
                    {
                        commonUtils.WriteEvent("Couldn't able to delete ToolsDetails", "E");
                    }

                }
                else
                {
                    int returnflag = 1;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }
            }


            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteToolsProfile" + ex.Message + ex.StackTrace, "E");

            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        //Delete PreTask Page
        [HttpGet]
        public ActionResult DeletePreTaskProfile(string id = "")
        {

            Int32 LocalId = Convert.ToInt32(id);
            bool flag = true;
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if (LocalId > 0)
                    {
                        bool IsSuccess = sqlHelper.DeleteTaskProfileID(LocalId);
                        if (!IsSuccess)
                        {
                            commonUtils.WriteEvent("Couldn't able to delete Pretask Details", "E");
                        }
                    }
                    else
                    {
                        commonUtils.WriteEvent("Couldn't able to delete Pretask Details ", "E");
                    }


                }
                else
                {
                    bool returnflag = false;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobProfile" + ex.Message + ex.StackTrace, "E");

            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult ToolsEdit(List<int> ToolName)
        {

            int flag = 1;
            string ToolIds = "";
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    // Convert.ToInt32 turns a missing TempData entry into 0, so a post without a
                    // preceding ToolsEditprofile request looks up user 0.
                    int localJob = Convert.ToInt32(TempData["ID"]);
                    UsersModel userdetails = sqlHelper.GetToolIdsByUserId(localJob);

                    List<int> userTools = userdetails.ToolIds.Split(',').Select(int.Parse).ToList();

                    // Example: holdings "2,5" and a post of [5, 7] give removetools [5], a
                    // combined list [2, 5, 5, 7], and after Except the distinct result [2, 7].
                    List<int> removetools = userTools.Where(s => ToolName.Contains(s)).ToList();
                    userTools.AddRange(ToolName);

                    List<int> result = userTools.Except(removetools).ToList();
                    // Ids of 0 or less are dropped when joining, so holdings "0" and a post of [4]
                    // give [0, 4] and the stored string "4".
                    ToolIds = String.Join(", ", result.ToArray().Where(n => n > 0).ToArray());
                    if (result.Count == 0)
                    {
                        ToolIds = "0";
                    }
                    bool resultDB = sqlHelper.UpdateToolIdsAndReturnDate(ToolIds, localJob);
                    if (!resultDB)
                    {
                        commonUtils.WriteEvent("Could not Update JobProfile in database (Post)", "I");

                    }
                }
                else
                {
                    int returnflag = 0;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools updated " + ex.Message + ex.StackTrace, "E");
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public JsonResult EmployeeDetails(List<int> ToolName)
        {
            int flag = 1;

            UsersModel EmployeeDetails = TempData["UpdateEmployee"] as UsersModel;
            try
            {


                if (Session["LogedUserID"] != null)
                {

                    bool result = false;
                    // A null selection changes nothing and still answers 1.
                    if (ToolName == null)
                    {
                        return Json(flag, JsonRequestBehavior.AllowGet);
                    }

                    UsersModel userdetails = sqlHelper.GetToolIdsByUserId(EmployeeDetails.UserID);
                    // "0" means no tools, so the selection replaces it outright, e.g. a post of
                    // [4, 7] stores "4,7".
                    if (userdetails.ToolIds == "0")
                    {
                        string toolids = String.Join(",", ToolName.Select(n => n.ToString()).ToArray());
                        result = sqlHelper.UpdateToolIdsAndReturnDate(toolids, EmployeeDetails.UserID);

                    }
                    else
                    {
                        // Parsing needs every piece to be numeric; surrounding spaces from the ",
                        // " separator are accepted.
                        List<int> userTools = userdetails.ToolIds.Split(',').Select(int.Parse).ToList();

                        List<int> removetools = userTools.Where(s => ToolName.Contains(s)).ToList();

                        userTools.AddRange(ToolName);

                        // Except returns distinct values, so "2,5" with a post of [5, 7] gives [2,
                        // 7]; when everything is removed DefaultIfEmpty stores "0".
                        List<int> result1 = userTools.Except(removetools).ToList();
                        string toolids = String.Join(",", result1.DefaultIfEmpty(0).Select(n => n.ToString()).ToArray());

                        result = sqlHelper.UpdateToolIdsAndReturnDate(toolids, EmployeeDetails.UserID);

                    }
                    if (!result)
                    {
                        commonUtils.WriteEvent("Could not Update EmployeeProfile in database (Post)", "I");

                    }


                }
                else
                {
                    int returnflag = 0;
                    return Json(returnflag, JsonRequestBehavior.AllowGet);
                }
            }

            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateEmployeeDetails in Tools" + ex.Message + ex.StackTrace, "E");
            }
            return Json(flag, JsonRequestBehavior.AllowGet);
        }
        #endregion Deleting User Profile and Job Profile

        #region AddingTools

        /// <summary>
        /// First step of creating a job: the job fields bound from the query string are parked in
        /// TempData["jobdata"] and the view shows the pre-task list to choose from.
        /// </summary>
        [HttpGet]
        public ActionResult moretasksadded(JobsModel objJob)
        {

            JobsModel objJobs = new JobsModel();

            try
            {


                if (Session["LogedUserID"] != null)
                {

                    objJobs.lstPreTasks = sqlHelper.PreTasksList();

                    TempData["jobdata"] = objJob;

                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools updated " + ex.Message + ex.StackTrace, "E");

            }

            return View(objJobs);

        }


        [HttpPost]
        public ActionResult moretasksadded(List<int> PreTaskID)
        {

            try
            {
                // TempData gives null once the entry is read or missing, which leads to the log
                // and redirect in the else branch.
                JobsModel objJobs = TempData["jobdata"] as JobsModel;
                if (objJobs != null)
                {

                    // A missing end date is stored as DateTime.MinValue, parsed the same way as in
                    // UpdateJobProfile POST.
                    if (objJobs.EndDate == null)
                    {
                        string defaultDate = "01-01-0001 00:00:00";
                        DateTime UpdatedDate = Convert.ToDateTime(defaultDate);
                        objJobs.EndDate = UpdatedDate;
                    }

                    //Check Existed Job Number
                    var Exist = sqlHelper.CheckExistedJobNumber(objJobs.JobNumber);

                    // Any count above zero means the job number is taken; the user returns to
                    // CreateJobProfile with the message and nothing is saved.
                    if (Exist > 0)
                    {
                        objJobs.ErrorMessage = "Job number already exist please try different job number..!!";
                        return RedirectToAction("CreateJobProfile", new { errormessage = objJobs.ErrorMessage });
                    }
                    //End   Check Existed Job Number


                    string RoleId = Session["RoleID"].ToString();
                    // CreatedBy takes the RoleID session value, which must be present or the catch
                    // logs the failure.
                    objJobs.CreatedBy = Convert.ToInt32(RoleId);
                    ClientModel objClientmodel = sqlHelper.GetClientNameById(objJobs.ClientID);
                    objJobs.Client = objClientmodel.ClientName;

                    JobTypesModel objJobTypeModel = sqlHelper.Getjobtype(objJobs.JobTypeID);
                    objJobs.JobType = objJobTypeModel.JobType;
                    bool resultDB = sqlHelper.SaveJobProfile(objJobs);
                    if (!resultDB)
                    {
                        commonUtils.WriteEvent("Could not saved SaveJobProfile in database (Post)", "I");
                        return RedirectToAction("CreateJobProfile", "SuperAdmin");
                    }
                    // The new job's id is read back as the largest JobID in the table, so no other
                    // job insert may land between the save and this read.
                    int GetMaxjobid = sqlHelper.GetMaxJobIdFromJobs();
                    objJobs.JobID = GetMaxjobid;
                    //to Save Task  =========start

                    string Prtask = String.Join(",", PreTaskID.Select(n => n.ToString()).ToArray());
                    List<PreTasksModel> lstPreTasks = new List<PreTasksModel>();
                    lstPreTasks = sqlHelper.alltasks(Prtask);
                    bool resultTaskDB = sqlHelper.SaveTasks(objJobs, lstPreTasks);
                    if (!resultTaskDB)
                        commonUtils.WriteEvent("Could not saved SaveTasks in database (Post)", "I");

                    //to Save Task ends =====  End

                }
                else
                {
                    commonUtils.WriteEvent("Data Null in objJobs (CreateJobProfile Post)", "I");
                    return RedirectToAction("CreateJobProfile", "SuperAdmin");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateJobProfile (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("JobProfileSummary");
        }

        //========UpdateTasksAdded


        [HttpGet]
        public ActionResult UpdateTasksAdded(JobsModel objJob)
        {

            JobsModel objJobs = new JobsModel();

            try
            {


                if (Session["LogedUserID"] != null)
                {

                    objJobs.lstPreTasks = sqlHelper.PreTasksList();
                    // The job's tasks are looked up by objJob.JobID bound from the query string; a
                    // missing id yields the tasks of job 0.
                    var localTaskList = sqlHelper.GetTasksByJobId(objJob.JobID);
                    List<PreTasksModel> pretasklist = new List<PreTasksModel>();
                    foreach (var item in localTaskList)
                    {
                        pretasklist.Add(new PreTasksModel() { PreTaskID = (item.TaskID * existingTaskIdFactor), PreTaskName = item.TaskName, PreTaskDescription = item.TaskDescription });
                    }
                    objJobs.lstExistingTasks = pretasklist;

                    // The lists are copied onto the bound job before it is parked, because the
                    // POST compares the posted ids against lstExistingTasks taken from TempData.
                    objJob.lstPreTasks = objJobs.lstPreTasks;
                    objJob.lstExistingTasks = objJobs.lstExistingTasks;
                    TempData["jobdata"] = objJob;

                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools updated " + ex.Message + ex.StackTrace, "E");

            }

            return View(objJobs);

        }


        [HttpPost]
        public ActionResult UpdateTasksAdded(List<int> PreTaskID)
        {

            try
            {
                JobsModel objJobs = TempData["jobdata"] as JobsModel;
                if (objJobs != null)
                {

                    if (objJobs.EndDate == null)
                    {
                        string defaultDate = "01-01-0001 00:00:00";
                        DateTime UpdatedDate = Convert.ToDateTime(defaultDate);
                        objJobs.EndDate = UpdatedDate;
                    }

                    // Only existing jobs are written; a job without an id skips both the update
                    // and the task changes.
                    if (objJobs.JobID > 0)
                    {
                        ClientModel objClientmodel = sqlHelper.GetClientNameById(objJobs.ClientID);
                        objJobs.Client = objClientmodel.ClientName;
                        string RoleId = Session["RoleID"].ToString();
                        objJobs.ModifiedBy = Convert.ToInt32(RoleId);

                        JobTypesModel objJobTypeModel = sqlHelper.Getjobtype(objJobs.JobTypeID);
                        objJobs.JobType = objJobTypeModel.JobType;
                        bool resultDB = sqlHelper.UpdateJobProfile(objJobs);
                        if (!resultDB)
                        {
                            commonUtils.WriteEvent("Could not Update JobProfile in database (Post)", "I");
                            // On a failed job update the task list is left unchanged and the user
                            // returns to the edit form.
                            return RedirectToAction("UpdateJobProfile", "SuperAdmin");
                        }

                        //chagning tasks


                        var existingprtask = objJobs.lstExistingTasks.Where(et => !PreTaskID.Any(t => t == et.PreTaskID));

                        // Example: existing tasks 7 and 8 are listed as 86415 and 98760; a post of
                        // [86415, 3] leaves 98760 unticked, so task 8 is deleted, and 3 is new, so
                        // pre-task 3 is added.
                        var ress = PreTaskID.Where(t => !objJobs.lstExistingTasks.Any(et => et.PreTaskID == t));
                        foreach (var item in existingprtask)
                        {
                            // Integer division by the factor recovers the stored task id, e.g.
                            // 98760 / 12345 gives 8.
                            sqlHelper.DeleteTaskbyId(item.PreTaskID / existingTaskIdFactor);
                        }
                        // Only new pre-task ids are joined, e.g. "3", so tasks that stayed ticked
                        // are not created a second time.
                        string taskresult = String.Join(",", ress.Select(n => n.ToString()).ToArray());

                        List<PreTasksModel> lstPreTasks = new List<PreTasksModel>();
                        lstPreTasks = sqlHelper.alltasks(taskresult);
                        bool resultTaskDB = sqlHelper.SaveTasks(objJobs, lstPreTasks);
                        if (!resultTaskDB)
                            commonUtils.WriteEvent("Could not saved SaveTasks in database (Post)", "I");
                    }
                }
                else
                {
                    commonUtils.WriteEvent("Data Null in objJobs (CreateJobProfile Post)", "I");
                    return RedirectToAction("UpdateJobProfile", "SuperAdmin");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobProfile (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("JobProfileSummary");
        }
        //========End UpdateTasks Added



        /// <summary>
        /// Numberof tasks display on job details based on job id
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult NumberofTasks(int id = 0, bool IsEdit = false)
        {

            // An error leaves the list empty and the view still renders.
            List<TasksModel> alltasks = new List<TasksModel>();


            try
            {
                if (Session["LogedUserID"] != null)
                {
                    alltasks = sqlHelper.GetTasksInJob(id);
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools updated " + ex.Message + ex.StackTrace, "E");

            }
            return View(alltasks);


        }



        /// <summary>
        /// update task bsed on task id
        /// </summary>
        /// <param name="tasksobj"></param>
        /// <param name="id"></param>
        /// <param name="IsEdit"></param>
        /// <returns></returns>
        public ActionResult UpdatetaskProfile(TasksModel tasksobj, int id = 0, bool IsEdit = false)
        {
            // With a non-zero id and IsEdit the task is updated from tasksobj; the update result
            // is not checked, and every path with a session ends at NumberofTasks.
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    if ((id != 0) & IsEdit)
                    {
                        bool result = sqlHelper.updatetask(id, tasksobj);

                    }
                    else
                    {
                        return RedirectToAction("NumberofTasks", "SuperAdmin");
                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CreateJobProfile " + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("NumberofTasks", "SuperAdmin");
        }
        /// <summary>
        /// for tools display
        /// </summary>
        /// <param name="id"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ToolsEditprofile(int id, string str)
        {

            // Shows every tool as the model and, in ViewBag.toolnames, the tools named by the
            // comma-separated id list in str; the employee id is stored in TempData["ID"] for the
            // ToolsEdit or toolsreturned post that follows.
            List<ToolsModel> models = new List<ToolsModel>();
            List<ToolsModel> objToolsModel = new List<ToolsModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {

                    models = sqlHelper.GetAllToolsDetails();
                    objToolsModel = sqlHelper.toolnames(str);
                    ViewBag.toolnames = objToolsModel;

                    TempData["ID"] = id;
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools " + ex.Message + ex.StackTrace, "E");
            }
            return View(models);
        }





        [HttpPost]
        public JsonResult toolsreturned(List<int> ToolName)
        {
            // A missing TempData entry converts to 0, so without a preceding ToolsEditprofile
            // request user 0 is updated.
            int ID = Convert.ToInt32(TempData["ID"]);
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    string ToolIds;
                    if (ToolName == null)
                    {
                        ToolIds = "0";
                    }
                    else
                    {
                        ToolIds = String.Join(",", ToolName.Select(n => n.ToString()).ToArray());
                    }
                    bool resultDB = sqlHelper.UpdateToolIdsAndReturnDate(ToolIds, ID);
                    if (!resultDB)
                    {
                        commonUtils.WriteEvent("Could not Update JobProfile in database (Post)", "I");
                        return Json("", JsonRequestBehavior.AllowGet);
                    }
                }
                else
                {
                    return Json("", JsonRequestBehavior.AllowGet);
                }
            }

            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools updated " + ex.Message + ex.StackTrace, "E");
                return Json(ex);
            }

            return Json(ID, JsonRequestBehavior.AllowGet);
        }





        /// <summary>
        ///  for garage details
        /// </summary>
        /// <returns></returns>
        public JsonResult GetgarageDetails()
        {
            string path = "";
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    List<GarageDetails> lstDaily = new List<GarageDetails>();
                    lstDaily = sqlHelper.GetGaragepdf();

                    path = GeneratePDFGarageprofile(lstDaily);



                }
                else
                {
                    return Json(path, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetgarageDetails action " + ex.Message + ex.StackTrace, "E");
                return Json(ex);
            }
            return Json(path, JsonRequestBehavior.AllowGet);
        }
        [HttpGet]
        public string GeneratePDFGarageprofile(List<GarageDetails> lstDaily)
        {
            HtmlTableConverter htmlTableConverter = new HtmlTableConverter();
            string path = "";
            try
            {


                string tablegrage = htmlTableConverter.ToHtmlTable(lstDaily);

                string logoUrl = Settings.Default.NorvovioLogo;
                string pageData = string.Empty;

                using (StreamReader sr = new StreamReader(Path.Combine(HttpRuntime.AppDomainAppPath, "Views/pdfPageone.html")))
                {
                    pageData = sr.ReadToEnd();
                }


                pageData = pageData.Replace("{#norvovio-logo-url#}", logoUrl);
                pageData = pageData.Replace("{#table-data#}", tablegrage);

                //For File Path
                path = Server.MapPath("~/files/" + "NorvoVio_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".pdf");
                string filename = Path.GetFileName(path);
                //For genarate Pdf 

                using (WebClient client = new WebClient())
                {
                    NameValueCollection postData = new NameValueCollection();
                    postData.Add("apikey", "YOUR_HTML2PDFROCKET_API_KEY");
                    postData.Add("value", pageData);
                    byte[] pdfBytes = client.UploadValues(Settings.Default.Html2PdfUrl, postData);
                    System.IO.File.WriteAllBytes(Server.MapPath(Path.Combine("~/files/" + filename)), pdfBytes);

                }
            }
            catch (WebException ex)
            {
                commonUtils.WriteEvent("Error occured in GeneratePDFGarageProfile" + ex.Message + ex.StackTrace + ex.InnerException?.ToString(), "E");
            }
            return path;
        }




        [HttpGet]
        public ActionResult TotalToolsdetails()
        {
            List<ToolsModel> models = new List<ToolsModel>();

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    models = sqlHelper.GetAllToolsDetails();
                    ViewBag.userstools = sqlHelper.GetUserTools();

                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in tools " + ex.Message + ex.StackTrace, "E");
            }
            return View(models);
        }







        #endregion AddingTools
        #endregion SuperAdmin
    }
}
