/*
 * Handles the worker-facing time card pages: starting and finishing a timed job, entering a
 * finished job by hand, listing the signed-in user's job detail rows, and recording which tools
 * the user holds. Most actions first require Session["LogedUserID"], redirect to Login/Login
 * without it, and use that value as the user id for the SqlHelper reads and writes. A job is
 * started by one TimeCard post, which saves a job detail row plus an open task log whose end date
 * is the year-one sentinel. It is finished by a later post, or by JobFinish with an upload, which
 * updates those rows. Errors are logged through CommonUtils.WriteEvent and sent back by
 * redirecting to a GET action with ErrorMessage or SuccessMessage in the query string, which the
 * GET copies into ViewData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using NorvoVio.DBhelper;
using NorvoVio.Models;
using System.IO;
using NorvoVio.CommonUtils;

namespace NorvoVio.Controllers
{
    /// <summary>
    /// Every action shares one SqlHelper for data access and one CommonUtils for event logging;
    /// both are created along with each controller instance.
    /// </summary>
    public class TimeCardController : Controller
    {
        SqlHelper sqlHelper = new SqlHelper();
        CommonUtils.CommonUtils commonUtils = new CommonUtils.CommonUtils();

        #region ActionResult-TimeCard
        /// <summary>
        /// Shows the empty time card form. The model parameter only carries an ErrorMessage passed
        /// back by a redirect. The view gets a fresh model with job types and jobs loaded and an
        /// empty task list. If a load throws, the exception is logged and the view still renders
        /// with whatever lists were filled.
        /// </summary>
        [HttpGet]
        public ActionResult TimeCard(JobDetailsModel objJobDetails)
        {
            JobDetailsModel JDModel = new JobDetailsModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    if (objJobDetails.ErrorMessage != null)
                    {
                        ViewData["errormessage"] = objJobDetails.ErrorMessage;
                    }

                    JDModel.lstJobTypes = sqlHelper.JobTypesList();

                    JDModel.lstJobs = sqlHelper.JobsList();

                    JDModel.lstTasks = new List<TasksModel>() { };
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TimeCard " + ex.Message + ex.StackTrace, "E");
            }

            return View(JDModel);
        }

        /// <summary>
        /// Handles both halves of a timed job in one action and chooses by which time the form
        /// posted. A set EndTime finishes the job and redirects to JobDone. Otherwise a set
        /// StartTime creates the job detail row and its open task log, and the form is shown again
        /// with Post = true and all lists reloaded. A post with neither time set skips both saves
        /// and just redisplays the form.
        /// </summary>
        [HttpPost]
        public ActionResult TimeCard(JobDetailsModel objJobDetails, HttpPostedFileBase file)
        {
            // Parses to midnight of 1 January year 1, the same value as default(DateTime). It
            // serves as the 'no time given' sentinel for StartTime and EndTime, and as the stored
            // placeholder for dates not yet known.
            string str = "01-01-0001 00:00:00";
            DateTime dt1 = Convert.ToDateTime(str);

            try
            {
                if (Session["LogedUserID"] != null)
                {
                    int CreatedBy = Convert.ToInt32(Session["LogedUserID"]);

                    // EndTime is checked first, so a post carrying both times takes the finish
                    // path and never saves a start.
                    if (objJobDetails.EndTime != dt1 && objJobDetails.EndTime != null)
                    {
                        // An accepted upload is stored under ~/files with a new GUID as its name
                        // plus the original extension, so scan.pdf becomes a GUID followed by .pdf
                        // and two uploads with the same name never overwrite each other. Only that
                        // generated name is kept on the model.
                        if (file != null)
                        {
                            if (!CommonUtils.CommonUtils.ValidateFile(file.FileName))
                            {
                                objJobDetails.ErrorMessage = "Please attach an image or PDF file..!!";
                                return RedirectToAction("TimeCard", new { objJobDetails.ErrorMessage });
                            }
                            string fileExtension = Path.GetExtension(file.FileName);
                            string fileName = Guid.NewGuid().ToString() + fileExtension;
                            file.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                            objJobDetails.AttachmentFilePath = fileName;
                            var path = Url.Content(Path.Combine("~/files", fileName));
                        }
                        else
                        {
                            // With no upload the attachment path is an empty string, which
                            // JobDetails reads as an attachment still pending.
                            objJobDetails.AttachmentFilePath = "";
                        }

                        // The job detail update and then the task log update both run with the
                        // logged-in user id. The redirect to JobDone follows whatever the two
                        // updates return.
                        if (objJobDetails.EndTime != dt1 && objJobDetails.EndTime != null)
                        {
                            bool ret = sqlHelper.UpdateJobDetails(objJobDetails, CreatedBy);
                        }

                        if (objJobDetails.EndTime != dt1 && objJobDetails.EndTime != null)
                        {
                            bool task = sqlHelper.UpdateTaskLogs(objJobDetails, CreatedBy);
                        }

                        // TempData carries the end time into the next request, which is the
                        // JobDone redirect.
                        TempData["EndedTime"] = objJobDetails.EndTime;
                        return RedirectToAction("JobDone", "JobDone", objJobDetails);
                    }

                    // Start path: fills in the display names that the job detail row stores next
                    // to its ids, then saves the row.
                    if (objJobDetails.StartTime != dt1 && objJobDetails.StartTime != null)
                    {
                        #region -----code to get joborate according to UserId----

                        objJobDetails.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);
                        // Each lookup loads a full list and filters it in memory by the posted id.
                        // The foreach after it copies the field of the last match onto the model,
                        // so no match leaves the field as posted. A user whose Rate is null gets a
                        // MaterialAmount of 0.
                        var lstuser = sqlHelper.GetAllUserDetails().ToList()
                                            .Where(u => u.UserID == objJobDetails.CreatedBy)
                                            .Select(u => new UsersModel() { Rate = u.Rate });
                        objJobDetails.lstUsers = lstuser.ToList();

                        foreach (UsersModel user in objJobDetails.lstUsers)
                        {
                            objJobDetails.MaterialAmount = user.Rate ?? 0;
                        }

                        var lstjob = sqlHelper.JobsList()
                                            .Where(J => J.JobID == objJobDetails.JobID)
                                           .Select(J => new JobsModel() { JobName = J.JobName });
                        objJobDetails.lstJobs = lstjob.ToList();

                        foreach (JobsModel Job in objJobDetails.lstJobs)
                        {
                            objJobDetails.JobName = Job.JobName;
                        }

                        var lsttask = sqlHelper.JobTasksList()
                                                .Where(T => T.TaskID == objJobDetails.TaskID)
                                               .Select(T => new TasksModel() { TaskName = T.TaskName });

                        objJobDetails.lstTasks = lsttask.ToList();

                        foreach (TasksModel task in objJobDetails.lstTasks)
                        {
                            objJobDetails.JobTask = task.TaskName;
                        }

                        var lstJobType = sqlHelper.JobTypesList()
                                                .Where(Ty => Ty.JobTypeID == objJobDetails.JobTypeID)
                                               .Select(Ty => new JobTypesModel() { JobType = Ty.JobType });

                        objJobDetails.lstJobTypes = lstJobType.ToList();

                        foreach (JobTypesModel jobTy in objJobDetails.lstJobTypes)
                        {
                            objJobDetails.JobType = jobTy.JobType;
                        }
                        #endregion

                        // ModifiedOn gets the sentinel, so a newly saved row reads as never
                        // modified.
                        objJobDetails.ModifiedOn = dt1;
                        bool ret = sqlHelper.SaveJobDetails(objJobDetails);

                        if (!ret)
                        {
                            commonUtils.WriteEvent("Could not saved SaveJobDetails in database (Post)", "I");
                        }
                    }

                    // Opens the task log for the started task. StartDate takes the posted start,
                    // and EndDate stays at the sentinel, which JobDetails compares against to show
                    // a row as Pending.
                    if (objJobDetails.StartTime != dt1 && objJobDetails.StartTime != null)
                    {
                        TaskLogsModel objTasklog = new TaskLogsModel();
                        objTasklog.TaskID = objJobDetails.TaskID;
                        objTasklog.Latitude = objJobDetails.Latitude;
                        objTasklog.Longitude = objJobDetails.Longitude;
                        objTasklog.StartDate = objJobDetails.StartTime ?? DateTime.Now;
                        objTasklog.EndDate = dt1;
                        objTasklog.ModifiedOn = dt1;
                        objTasklog.IsManualEntry = false;
                        objTasklog.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);

                        bool res = sqlHelper.SaveTaskLogDetails(objTasklog);

                        if (!res)
                        {
                            commonUtils.WriteEvent("Could not saved SaveTaskLogDetails in database (Post)", "I");
                        }
                    }

                    // Reloads all three full lists, because the lookups above replaced them with
                    // filtered results.
                    objJobDetails.lstJobTypes = sqlHelper.JobTypesList();
                    objJobDetails.lstJobs = sqlHelper.JobsList();
                    objJobDetails.lstTasks = sqlHelper.JobTasksList();
                    TempData["StartedTime"] = objJobDetails.StartTime;
                    objJobDetails.Post = true;
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TimeCard (Post)" + ex.Message + ex.StackTrace, "E");
                objJobDetails.ErrorMessage = "Error occured.. Please try again..!!!";
                // Any exception sends the user back to the GET form, which shows the ErrorMessage
                // from the query string through ViewData.
                return RedirectToAction("TimeCard", new { objJobDetails.ErrorMessage });
            }

            return View(objJobDetails);
        }

        /// <summary>
        /// Shows the manual entry form with both times cleared. Any ErrorMessage or SuccessMessage
        /// from a redirect goes into ViewData so the view can show the outcome of the last post.
        /// </summary>
        [HttpGet]
        public ActionResult TimeCardManualEntry(JobDetailsModel objJobDet)
        {
            JobDetailsModel JDModel = new JobDetailsModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    if (objJobDet.ErrorMessage != null)
                    {
                        ViewData["errormessage"] = objJobDet.ErrorMessage;
                    }

                    if (objJobDet.SuccessMessage != null)
                    {
                        ViewData["successmessage"] = objJobDet.SuccessMessage;
                    }

                    JDModel.lstJobs = sqlHelper.JobsList();

                    JDModel.lstTasks = new List<TasksModel>() { };

                    JDModel.lstJobTypes = sqlHelper.JobTypesList();

                    JDModel.StartTime = null;

                    JDModel.EndTime = null;
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TimeCardManualEntry " + ex.Message + ex.StackTrace, "E");
            }

            return View(JDModel);
        }

        /// <summary>
        /// Records a job that is already done, with start and end given by the user, in one post.
        /// It validates the input, resolves display names, saves the job detail row, then saves a
        /// closed task log. Every outcome ends in a redirect to the GET form, carrying ErrorMessage
        /// on failure or SuccessMessage when both saves succeed.
        /// </summary>
        [HttpPost]
        public ActionResult TimeCardManualEntry(JobDetailsModel objJobDetails, HttpPostedFileBase file)
        {
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    #region ----code to upload selected file for manual entry---
                    if (file != null)
                    {
                        if (!CommonUtils.CommonUtils.ValidateFile(file.FileName))
                        {
                            objJobDetails.ErrorMessage = "Please attach an image or PDF file..!!";
                            return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
                        }
                        Guid obj = Guid.NewGuid();
                        string fileExtension = Path.GetExtension(file.FileName);
                        string fileName = obj.ToString() + fileExtension;
                        file.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                        objJobDetails.AttachmentFilePath = fileName;

                        var path = Url.Content(Path.Combine("~/files", fileName));
                    }
                    else
                    {
                        // Without an upload the row stores the fixed name NA.png. The stored path
                        // is therefore never the empty string that JobDetails treats as a missing
                        // attachment.
                        objJobDetails.AttachmentFilePath = "NA.png";
                    }
                    #endregion
                    #region ---Code to check null jobtask and Location for manual entry---

                    // A task id posted with an empty task name is rejected. A TaskID of 0 passes,
                    // because the task log below handles that case.
                    if (objJobDetails.JobTask == "" && objJobDetails.TaskID != 0)
                    {
                        objJobDetails.ErrorMessage = "Please choose Jobtask..!!";
                        return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
                    }
                    // Rejects the post only when both coordinates are missing; one present
                    // coordinate is enough to continue.
                    if (objJobDetails.Longitude == null && objJobDetails.Latitude == null)
                    {
                        objJobDetails.ErrorMessage = "Please click on Get Location..!!";
                        return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
                    }
                    #endregion

                    #region -----code to get joborate according to UserId----

                    objJobDetails.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);
                    var lstuser = sqlHelper.GetAllUserDetails().ToList()
                                        .Where(u => u.UserID == objJobDetails.CreatedBy)
                                        .Select(u => new UsersModel() { Rate = u.Rate });
                    objJobDetails.lstUsers = lstuser.ToList();

                    foreach (UsersModel user in objJobDetails.lstUsers)
                    {
                        objJobDetails.MaterialAmount = user.Rate ?? 0;
                    }

                    var lstjob = sqlHelper.JobsList()
                                        .Where(J => J.JobID == objJobDetails.JobID)
                                       .Select(J => new JobsModel() { JobName = J.JobName });
                    objJobDetails.lstJobs = lstjob.ToList();

                    foreach (JobsModel Job in objJobDetails.lstJobs)
                    {
                        objJobDetails.JobName = Job.JobName;
                    }

                    var lsttask = sqlHelper.JobTasksList()
                                            .Where(T => T.TaskID == objJobDetails.TaskID)
                                           .Select(T => new TasksModel() { TaskName = T.TaskName });

                    objJobDetails.lstTasks = lsttask.ToList();

                    foreach (TasksModel task in objJobDetails.lstTasks)
                    {
                        objJobDetails.JobTask = task.TaskName;
                    }

                    var lstJobType = sqlHelper.JobTypesList()
                                            .Where(Ty => Ty.JobTypeID == objJobDetails.JobTypeID)
                                           .Select(Ty => new JobTypesModel() { JobType = Ty.JobType });

                    objJobDetails.lstJobTypes = lstJobType.ToList();

                    foreach (JobTypesModel jobTy in objJobDetails.lstJobTypes)
                    {
                        objJobDetails.JobType = jobTy.JobType;
                    }
                    #endregion

                    // Unlike the timed path, a failed save here stops the action and returns the
                    // error to the form before any task log is written.
                    bool ret = sqlHelper.SaveManualEntryJobDetails(objJobDetails);

                    if (!ret)
                    {
                        commonUtils.WriteEvent("Could not saved SaveJobDetails (TimeCardManualEntry) in database (Post)", "I");
                        objJobDetails.ErrorMessage = "Error occured.. Please try again..!!!";
                        return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
                    }

                    #region ---code to save taskId,lat and long,message,start date and end date into Db

                    TaskLogsModel objTasklog = new TaskLogsModel();
                    Random generator = new Random();
                    // Random.Next excludes its upper bound, so r lies between 100000 and 999998.
                    // It becomes the task log's TaskID only when no task was chosen (TaskID 0).
                    int r = generator.Next(100000, 999999);
                    if (objJobDetails.TaskID != 0)
                    {
                        objTasklog.TaskID = objJobDetails.TaskID;
                    }
                    else
                    {
                        objTasklog.TaskID = r;
                    }
                    objTasklog.Latitude = objJobDetails.Latitude;
                    objTasklog.Longitude = objJobDetails.Longitude;
                    // Both dates fall back to the current time when the form left them empty, so
                    // this log is written closed, with concrete start and end values.
                    objTasklog.StartDate = objJobDetails.StartTime ?? DateTime.Now;
                    objTasklog.EndDate = objJobDetails.EndTime ?? DateTime.Now;
                    objTasklog.IsManualEntry = true;
                    objTasklog.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);

                    bool res = sqlHelper.SaveTaskLogDetails(objTasklog);

                    if (!res)
                    {
                        commonUtils.WriteEvent("Could not saved SaveTaskLogDetails in database (Post)", "I");
                        objJobDetails.ErrorMessage = "Error occured.. Please try again..!!!";
                        return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
                    }

                    #endregion
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TimeCardManualEntry (Post)" + ex.Message + ex.StackTrace, "E");
                objJobDetails.ErrorMessage = "Error occured.. Please try again..!!!";
                return RedirectToAction("TimeCardManualEntry", new { objJobDetails.ErrorMessage });
            }
            // Reached only when both saves returned true; the message travels in the query string
            // to the GET action.
            objJobDetails.SuccessMessage = "YOUR JOB DETAILS SAVED SUCCESSFULLY..!!";
            return RedirectToAction("TimeCardManualEntry", new { objJobDetails.SuccessMessage });

        }
        #endregion

        #region ActionResult-Tools
        [HttpGet]
        public ActionResult Tools()
        {
            ToolsModel toolsmodel = new ToolsModel();
            if (Session["LogedUserID"] != null)
            {
                if (toolsmodel.ErrorMessage != null)
                {
                    ViewData["errormessage"] = toolsmodel.ErrorMessage;
                }
                return View(toolsmodel);
            }
            else
            {
                return RedirectToAction("Login", "Login");
            }
        }

        /// <summary>
        /// Saves one tool record for the current session user, stamped with CreatedBy, the sentinel
        /// ModifiedDate and the session Username as Name. It then redirects to the Tools GET
        /// whether the save succeeded, failed or threw.
        /// </summary>
        [HttpPost]
        public ActionResult Tools(ToolsModel objtools)
        {
            string str = "01-01-0001 00:00:00";
            DateTime dt1 = Convert.ToDateTime(str);
            try
            {
                if (objtools != null)
                {
                    // There is no separate session check here. A missing RoleID or Username makes
                    // ToString throw, and the catch logs that before the usual redirect.
                    string RoleId = Session["RoleID"].ToString();
                    objtools.CreatedBy = Convert.ToInt32(Session["LogedUserID"]);
                    objtools.ModifiedDate = dt1;
                    objtools.Name = Session["Username"].ToString();
                    bool ret = sqlHelper.SaveTools(objtools);

                    if (!ret)
                    {
                        commonUtils.WriteEvent("Could not able to save Tools in database (Post)", "I");
                    }
                }
                else
                {
                    commonUtils.WriteEvent("Data Null in objtools (Tools Post)", "I");
                    return RedirectToAction("Tools", "TimeCard");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Tools (Post)" + ex.Message + ex.StackTrace, "E");
            }
            return RedirectToAction("Tools", "TimeCard");
        }
        #endregion

        #region Actionresult-ToolsDetails(Get)
        /// <summary>
        /// Loads the signed-in user's record through Getusers for the tools detail view. On an
        /// exception the view gets an empty UsersModel.
        /// </summary>
        [HttpGet]
        public ActionResult ToolsDetails()
        {
            UsersModel UsersDet = new UsersModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    int id = Convert.ToInt32(Session["LogedUserID"]);
                    UsersDet = sqlHelper.Getusers(id);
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
            return View(UsersDet);
        }
        #endregion

        #region -----Get method for Job Details Page---
        /// <summary>
        /// Lists the user's job detail rows, with each row's job number, end date, Pending or
        /// Finished state and attachment status.
        /// </summary>
        [HttpGet]
        public ActionResult JobDetails()
        {
            // Same year-one sentinel as in TimeCard, written in ISO order; both strings parse to
            // the same value.
            string str = "0001-01-01 00:00:00";
            DateTime dt1 = Convert.ToDateTime(str);

            List<JobDetailsModel> lstjobDet = new List<JobDetailsModel>() { };

            #region ----code to get joborate according to UserId and JobId----
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    int CreatedBy = Convert.ToInt32(Session["LogedUserID"]);
                    lstjobDet = sqlHelper.GetJobDetailsByUserId(CreatedBy);
                    foreach (JobDetailsModel item in lstjobDet)
                    {

                        // Both full lists are fetched again for every row, then filtered to that
                        // row. The job number is matched by JobID, and the end date comes from a
                        // task log whose TaskLogID equals the row's JobDetailID. As elsewhere, the
                        // last match wins and no match leaves the row's value unchanged.
                        var lstJobPro = sqlHelper.GetJobProfileSummary().ToList()
                                                .Where(jn => jn.JobID == item.JobID)
                                               .Select(jn =>
                                                   new JobsModel()
                                                   {
                                                       JobNumber = jn.JobNumber
                                                   });
                        var lstTaskLog = sqlHelper.JobTasksLogList().ToList()
                                                .Where(en => en.TaskLogID == item.JobDetailID)
                                               .Select(en =>
                                                   new TaskLogsModel()
                                                   {
                                                       EndDate = en.EndDate
                                                   });


                        foreach (TaskLogsModel en in lstTaskLog)
                        {
                            item.EndDate = en.EndDate;

                        }

                        foreach (JobsModel jobNumber in lstJobPro)
                        {
                            item.JobNumber = jobNumber.JobNumber;
                        }
                        // State comes from the end date and the attachment path together. Example:
                        // an EndDate set with an empty path gives Finished and Attachment File
                        // Pending. An EndDate set with a GUID file name gives Finished and
                        // Attachment Uploaded.
                        if (item.EndDate == dt1 && item.AttachmentFilePath == "")
                        {
                            item.Pending = "Pending";
                        }
                        else
                        {
                            item.Pending = "Finished";
                        }
                        //code to display Attachment File Pending
                        if (item.AttachmentFilePath == "" && item.EndDate != dt1)
                        {
                            item.Status = "Attachment File Pending";
                        }
                        else
                        {
                            item.Status = "Attachment Uploaded";
                        }
                    }
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
                // Returns inside the try, so a failure anywhere in the loop redirects to TimeCard
                // with an error message instead of showing a partial list.
                return View(lstjobDet);
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in TimeCard " + ex.Message + ex.StackTrace, "E");
                JobDetailsModel jobDetails = new JobDetailsModel();
                jobDetails.ErrorMessage = "Error occured in Job Details please try again..!!!";
                return RedirectToAction("TimeCard", new { jobDetails.ErrorMessage });
            }

            #endregion

        }
        #endregion
        #region--- Post method bfore clicking Job Done, user will attach file for his job
        /// <summary>
        /// Attaches one or more files to an existing job detail row and updates its task logs,
        /// answering with a JSON bool. For each file in turn, an invalid name returns false at
        /// once. Otherwise the file is saved under a GUID name and the job detail and task log
        /// updates run. The result turns true once any update succeeds, and a later failed update
        /// does not reset it. Files handled before an invalid one stay saved and applied.
        /// </summary>
        [HttpPost]
        public JsonResult JobFinish(FormCollection formCollection)
        {
            bool ret = false;
            try
            {
                string jobDetailId = formCollection["jobDID"];
                // Needs a non-empty jobDID form field and a session user; otherwise the method
                // only logs and returns false. A request with no files also returns false.
                if (jobDetailId != "" && Session["LogedUserID"] != null)
                {
                    if (Request.Files.Count > 0)
                    {

                        foreach (string file in Request.Files)
                        {
                            HttpPostedFileBase objfile = Request.Files[file];
                            if (!CommonUtils.CommonUtils.ValidateFile(objfile.FileName))
                            {
                                return Json(ret, JsonRequestBehavior.AllowGet);
                            }
                            string fileExtension = Path.GetExtension(objfile.FileName);
                            string fileName = Guid.NewGuid().ToString() + fileExtension;
                            objfile.SaveAs(Path.Combine(Server.MapPath("~/files"), fileName));
                            var path = Url.Content(Path.Combine("~/files", fileName));
                            int LogedUserID = Convert.ToInt32(Session["LogedUserID"]);
                            int jobDID = Convert.ToInt32(jobDetailId);
                            bool retjobDet = sqlHelper.UpdateJobDetailsByJobDID(fileName, jobDID, LogedUserID);

                            if (!retjobDet)
                            {
                                commonUtils.WriteEvent("Could not update UpdateJobDetailsByJobDID in database (Post)", "I");
                            }
                            else
                            {
                                ret = true;
                            }

                            bool refresh = sqlHelper.UpdateTaskLogsByJobDId(jobDID, LogedUserID);

                            if (!refresh)
                            {
                                commonUtils.WriteEvent("Could not update UpdateTaskLogsByJobDId in database (Post)", "I");
                            }
                            else
                            {
                                ret = true;
                            }

                        }

                    }
                }
                else
                {
                    commonUtils.WriteEvent("Path and JobDetail Id is null ", "I");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobFinish (Post)" + ex.Message + ex.StackTrace, "E");
                JobDetailsModel jobDetails = new JobDetailsModel();
                jobDetails.ErrorMessage = "Error occured.. Please try again..!!!";
                ret = false;
                return Json(ret, JsonRequestBehavior.AllowGet);
            }
            return Json(ret, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region ---Json method to get joblist based on jobid
        /// <summary>
        /// Returns as JSON the tasks of a job minus those that JobIdBasedTasks returns for it. The
        /// result is null when that second list is null or when either call throws.
        /// </summary>
        public JsonResult GetTasksByJobID(int jobId = 0)
        {
            List<TasksModel> lstTasks = null;
            try
            {
                var lstTask = sqlHelper.GetTasksByJobId(jobId);
                var lstjobtask = sqlHelper.JobIdBasedTasks(jobId);
                if (lstjobtask != null)
                {
                    // Except also collapses duplicate entries, and it matches items by the
                    // equality that TasksModel provides.
                    lstTasks = lstTask.Except(lstjobtask).ToList();
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetTasksByJobID (JsonResult)" + ex.Message + ex.StackTrace, "E");
            }

            return Json(lstTasks, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region---Actionresult-NumberofToolnames--
        /// <summary>
        /// Loads the session user through Getusers, the same data that ToolsDetails shows.
        /// </summary>
        [HttpGet]
        public ActionResult NumberofToolnames(int id)
        {
            UsersModel UsersDet = new UsersModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    UsersDet = sqlHelper.Getusers(Convert.ToInt32(Session["LogedUserID"]));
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
            return View(UsersDet);
        }
        #endregion

        #region Actionresult-AddToolsToUser

        /// <summary>
        /// Builds the tool assignment page. The model carries the tools that
        /// GetAllUnassignedToolsDetails returns with both filters null. ViewData["EmployeeData"]
        /// carries the names of the user's current tools, resolved from the user's comma-separated
        /// ToolIds.
        /// </summary>
        [HttpGet]
        public ActionResult AddToolsToUser()
        {
            UsersModel updateUsertool = new UsersModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    #region ---Binding Dropdown values

                    updateUsertool.Tools = sqlHelper.GetAllUnassignedToolsDetails(null, null);

                    #endregion

                    #region ---Binding Dropdown values based on UserID

                    UsersModel ES_UserProf = new UsersModel();
                    int id = Convert.ToInt32(Session["LogedUserID"]);
                    UsersModel EmployeeData = sqlHelper.Getusers(id);

                    ES_UserProf.Tools = sqlHelper.toolnames(EmployeeData.ToolIds);
                    ViewData["EmployeeData"] = ES_UserProf;

                    #endregion
                }
                else
                {
                    return RedirectToAction("Login", "Login");
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateEmployeeDetails in Tools" + ex.Message + ex.StackTrace, "E");
            }

            return View(updateUsertool);
        }

        /// <summary>
        /// Toggles the user's tool assignments and answers 1 on success, or 0 on failure or without
        /// a session. Submitted ids the user already holds are removed and the others are added, so
        /// the stored list is the symmetric difference of the old and submitted sets.
        /// </summary>
        [HttpPost]
        public JsonResult SaveUserTools(List<int> ToolName)
        {
            int returnstatus = 1;
            string finaltools = "";
            // Read before the session check. Convert.ToInt32 turns a missing session value into 0,
            // but the check below returns 0 before that value is used.
            int LogedUserID = Convert.ToInt32(Session["LogedUserID"]);
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    List<int> Tools;
                    #region -----code to check whether cloned data exists or not
                    bool ret = false;
                    UsersModel userdetails = sqlHelper.GetToolIdsByUserId(LogedUserID);

                    // Expects ToolIds to hold only integers separated by commas. int.Parse accepts
                    // the spaces that the join below writes, and a stored 0 parses to 0.
                    Tools = userdetails.ToolIds.Split(',').Select(int.Parse).ToList();

                    // Worked example: stored "1, 2, 3" with submitted [2, 5] gives removetools
                    // [2]. After AddRange, Tools is [1, 2, 3, 2, 5]. Except then drops every 2 and
                    // any duplicates, so the result is [1, 3, 5] and finaltools becomes "1, 3, 5".
                    List<int> removetools = Tools.Where(s => ToolName.Contains(s)).ToList();

                    Tools.AddRange(ToolName);

                    List<int> result = Tools.Except(removetools).ToList();

                    // Ids of 0 or less are dropped, so the 0 stored for an empty list disappears
                    // once a real tool is added: stored "0" with submitted [4] gives "4".
                    finaltools = string.Join(", ", result.Where(n => n > 0).ToArray());

                    // An empty result is stored as "0" rather than an empty string, so the split
                    // and int.Parse above still succeed on the next call.
                    if (result.Count == 0)
                    {
                        finaltools = "0";
                    }
                    #endregion

                    // A false return from the update is logged and turns the JSON answer into 0.
                    ret = sqlHelper.UpdatetoolsToUser(finaltools, LogedUserID);

                    if (!ret)
                    {
                        commonUtils.WriteEvent("Could not Update EmployeeProfile in database (Post)", "I");
                        returnstatus = 0;
                    }
                }
                else
                {
                    int failedstatus = 0;
                    return Json(failedstatus, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateEmployeeDetails in Tools" + ex.Message + ex.StackTrace, "E");
                returnstatus = 0;
            }
            return Json(returnstatus, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
