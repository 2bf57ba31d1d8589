/*
 * Supervisor-side MVC actions move a submitted job detail through approval states and email the
 * detail's creator about the outcome. Approval, ReasonSubmit (deny) and ReApproval each find the
 * creator and the job number by filtering complete lists from SqlHelper in memory. Each then
 * writes an approval code (1, 2 or 3) through UpdateApprovalJobDetails and calls SendEmail with a
 * status word. A denial also stores a notification record holding the reason, task-log times and
 * location, which AdminNotification lists and ReApproval later marks. Every action except
 * ShowImage and the POST SupervisorApproval checks Session["LogedUserID"] first, and failures are
 * logged through WriteEvent with "E" for exceptions and "I" for unsaved writes.
 */
using NorvoVio.CommonUtils;
using NorvoVio.DBhelper;
using NorvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;

namespace NorvoVio.Controllers
{
    public class SupervisorController : Controller
    {
        /// <summary>
        /// Both helpers are instance fields, so each controller instance, normally one per request
        /// under the default MVC factory, gets its own SqlHelper and CommonUtils.
        /// </summary>
        SqlHelper sqlHelper = new SqlHelper();
        CommonUtils.CommonUtils commonUtils = new CommonUtils.CommonUtils();

        /// <summary>
        /// Approval redirects here with SuccessMessage as a route value, which model binding places
        /// on msg. Without a session the view still renders, but with an empty list. If the
        /// database call throws, the error is logged and the list stays empty. ViewBag.Path gives
        /// the view the folder prefix for attachment links.
        /// </summary>
        [HttpGet]
        /// <summary>
        /// To Supervisor Peding Approve View
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public ActionResult SupervisorApproval(JobDetailsModel msg)
        {
            List<JobDetailsModel> Listofproject = new List<JobDetailsModel>();
            try
            {

                if (Session["LogedUserID"] != null)
                {
                    // SuccessMessage is null on an ordinary visit and when Approval failed before
                    // setting it, so the banner only shows after a completed approval.
                    if (msg.SuccessMessage != null)
                    {
                        ViewData["successmessage"] = msg.SuccessMessage;
                    }
                    Listofproject = sqlHelper.GetJobDetailsToApprovewithtasklogs();
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SupervisorApproval" + ex.Message + ex.StackTrace, "E");

            }
            ViewBag.Path = "files/";
            return View(Listofproject);
        }

        /// <summary>
        /// The extra int parameter exists only so this overload's signature differs from the GET
        /// action's. The posted model is not read, and the request always goes to the notification
        /// list.
        /// </summary>
        [HttpPost]
        /// <summary>
        ///  On Supervisor Approval 
        /// </summary>
        /// <param name="objJobDetails"></param>
        /// <returns></returns>
        public ActionResult SupervisorApproval(JobDetailsModel objJobDetails, int a = 0)
        {
            return RedirectToAction("AdminNotification");

        }

        /// <summary>
        /// This is the deny path, reached by an AJAX GET. It returns JSON true only when the
        /// notification row was saved. Each lookup loop keeps the last matching row. When nothing
        /// matches, the default value remains; for example, an unknown JobDId leaves userId at 0,
        /// so the user lookup filters on UserID == 0.
        /// </summary>
        [HttpGet]
        /// <summary>
        /// On Click Deny Button
        /// </summary>
        /// <param name="Reason"></param>
        /// <param name="JobDId"></param>
        /// <returns></returns>
        public JsonResult ReasonSubmit(string Reason = "", string JobDId = "")
        {
            bool Isdeny = false;
            try
            {
                if (Session["LogedUserID"] == null)
                {
                    return Json(Isdeny, JsonRequestBehavior.AllowGet);
                }
                // A JobDId that is empty or not numeric makes Convert.ToInt32 throw, which is
                // caught below, so the caller receives false and nothing is written.
                int JobdIds = Convert.ToInt32(JobDId);
                string Email = "", FirstName = "", LastName = "", Latitude = "", Longitude = "";
                string JobName = "", JobTask = "", JobType = "";
                string attachment = "";
                DateTime startTime;
                DateTime endTime;
                int userId =0, jobID = 0;
                string jobnumber = "";
                // startTime and endTime keep the date parsed from this string when no task log
                // matches. The parse uses the current culture.
                string nullDate = "01-01-0001 00:00:00";
                startTime = Convert.ToDateTime(nullDate);
                endTime = Convert.ToDateTime(nullDate);

                var query = sqlHelper.GetJobDetailsToApprove().ToList().Where(s => s.JobDetailID == JobdIds).Select(s => new JobDetailsModel { JobName=s.JobName,JobTask=s.JobTask,JobType=s.JobType, CreatedBy = s.CreatedBy, AttachmentFilePath = s.AttachmentFilePath });
                foreach (var item in query)
                {
                    userId = item.CreatedBy;                   
                    JobName = item.JobName;
                    JobTask = item.JobTask;
                    JobType = item.JobType;
                    attachment = item.AttachmentFilePath;
                }
                var query1 = sqlHelper.GetAllUserDetails().ToList().Where(u => u.UserID == userId).Select(u => new UsersModel { FirstName = u.FirstName, Email = u.Email, LastName = u.LastName });
                foreach (var item in query1)
                {
                    FirstName = item.FirstName;
                    Email = item.Email;
                    LastName = item.LastName;
                }
                // Task logs are matched by comparing TaskLogID with the job detail id, both here
                // and in the location lookup below.
                var query2 = sqlHelper.JobTasksLogList().ToList().Where(s => s.TaskLogID == JobdIds).Select(s => new TaskLogsModel { StartDate = s.StartDate, EndDate = s.EndDate });
                foreach (var items in query2)
                {
                    startTime = items.StartDate;
                    endTime = items.EndDate;
                }
                var query3 = sqlHelper.JobTasksLogList().ToList().Where(T => T.TaskLogID == JobdIds).Select(T => new TaskLogsModel { Latitude = T.Latitude, Longitude = T.Longitude });
                foreach (var item in query3)
                {
                    Latitude = item.Latitude;
                    Longitude = item.Longitude;
                }
                // The same approval list is read again to get JobID, which is the key into the job
                // profile summary for the job number.
                var query4 = sqlHelper.GetJobDetailsToApprove().ToList().Where(j => j.JobDetailID == JobdIds).Select(j => new JobDetailsModel { JobID = j.JobID });
                foreach (var item in query4)
                {
                    jobID = item.JobID;
                }

                var query5 = sqlHelper.GetJobProfileSummary().ToList().Where(jn => jn.JobID == jobID).Select(jn => new JobsModel { JobNumber = jn.JobNumber });
                foreach (var item in query5)
                {
                    jobnumber = item.JobNumber;
                }
                var admin = new AdminNotificationsModel();
                admin.JobName = JobName;
                admin.JobTask = JobTask;
                admin.JobType = JobType;
                admin.EmployeeName = FirstName;
                admin.Latitude = Latitude;
                admin.Longitude = Longitude;
                admin.StartTime = startTime;
                admin.EndTime = endTime;
                admin.Reason = Reason;
                admin.JobDetailID = JobdIds;
                admin.AttachmentFilePath = attachment;
                // ReApprove starts at 0, and ReApproval later sets it to 1 through
                // UpdateApprovalAdminNotification.
                admin.ReApprove = 0;
                admin.JobNumber = jobnumber;
                bool isReasonSaved = sqlHelper.SaveAdminNotification(admin);
                if (!isReasonSaved)
                {
                    commonUtils.WriteEvent("Could not saved SaveAdminNotification in database (Post)", "I");
                }
               
                // Code 2 marks the job detail as denied. A failed write is only logged, and the
                // email is still sent.
                bool isDenied = sqlHelper.UpdateApprovalJobDetails(JobdIds, 2);
                if (!isDenied)
                {
                    commonUtils.WriteEvent("Could not saved UpdateApprovalJobDetails in database (Post)", "I");
                }
                // If no user matched, Email is still "". MailMessage rejects an empty recipient by
                // throwing, and the catch then leaves Isdeny false even though both database
                // writes have already run.
                SendEmail(Email, FirstName, LastName, "DENIED", jobnumber);



                // The result reflects only the notification save, not the status update.
                Isdeny = isReasonSaved;

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ReasonSubmit (JsonResult)" + ex.Message + ex.StackTrace, "E");

            }
            return Json(Isdeny, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Admin Notifications list
        /// </summary>
        [HttpGet]
        public ActionResult AdminNotification()
        {
            // Without a session the user is sent to the login page. If the query throws, the view
            // gets an empty list.
            List<AdminNotificationsModel> Listofadminnotify = new List<AdminNotificationsModel>();
            try
            {
                if (Session["LogedUserID"] != null)
                {

                    Listofadminnotify = sqlHelper.GetAdminNotifications();

                }
                else
                {
                    return RedirectToAction("Login","Login");
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in AdminNotification" + ex.Message + ex.StackTrace, "E");

            }
            return View(Listofadminnotify);

        }
        /// <summary>
        /// Approves the job detail with the given id (code 1), emails the creator and returns to
        /// the pending list. This runs on a GET link.
        /// </summary>
        [HttpGet]
        public ActionResult Approval(int id =0)
        {
            JobDetailsModel jdm = new JobDetailsModel();
            try
            {
                if (Session["LogedUserID"] == null)
                {
                    return RedirectToAction("Login", "Login");
                }
                int userId = 0, jobID = 0;
                string Email = "", FirstName = "", LastName = "";
                string jobnumber = "";
                var query = sqlHelper.GetJobDetailsToApprove().ToList().Where(j => j.JobDetailID == id).Select(j => new JobDetailsModel { CreatedBy = j.CreatedBy });
                foreach (var item in query)
                {
                    userId = item.CreatedBy;
                }
                var query1 = sqlHelper.GetAllUserDetails().ToList().Where(u => u.UserID == userId).Select(u => new UsersModel { Email = u.Email, FirstName = u.FirstName, LastName = u.LastName });
                foreach (var item in query1)
                {
                    Email = item.Email;
                    FirstName = item.FirstName;
                    LastName = item.LastName;
                }
                var query2 = sqlHelper.GetJobDetailsToApprove().ToList().Where(j => j.JobDetailID == id).Select(j => new JobDetailsModel { JobID = j.JobID });
                foreach (var item in query2)
                {
                    jobID = item.JobID;
                }
              
                var query3 = sqlHelper.GetJobProfileSummary().ToList().Where(jn => jn.JobID == jobID).Select(jn => new JobsModel { JobNumber = jn.JobNumber });
                foreach (var item in query3)
                {
                    jobnumber = item.JobNumber;
                }
                // The update's result is not checked, so the email is sent whether or not the row
                // changed.
                bool isApprove = sqlHelper.UpdateApprovalJobDetails(id, 1);                
                SendEmail(Email, FirstName, LastName, "APPROVED", jobnumber);
                // This line runs only when SendEmail returns without throwing. After an exception
                // the redirect carries a null message and no banner appears.
                jdm.SuccessMessage = "Approval mail has been sent to the user..!!";
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Approval" + ex.Message + ex.StackTrace, "E");

            }
            return RedirectToAction("SupervisorApproval",new { SuccessMessage = jdm.SuccessMessage });
        }

        /// <summary>
        /// Re-approves a previously denied detail. It writes code 3 to the job detail and 1 to the
        /// matching notification, emails the creator, and returns to the notification list. Both
        /// writes run before the email, so an email failure leaves them in place.
        /// </summary>
        [HttpGet]
        public ActionResult ReApproval(int id = 0)
        {
            try
            {
                if (Session["LogedUserID"] == null)
                {
                    return RedirectToAction("Login", "Login");
                }
                int UserId = 0,jobID =0;
                string Email = "", FirstName = "", LastName = "";
                string jobnumber = "";
                var query = sqlHelper.GetJobDetailsToApprove().ToList().Where(s => s.JobDetailID == id).Select(s => new JobDetailsModel { CreatedBy = s.CreatedBy });
                foreach (var item in query)
                {
                    UserId = item.CreatedBy;
                }
                var query1 = sqlHelper.GetAllUserDetails().ToList().Where(u => u.UserID == UserId).Select(u => new UsersModel { FirstName = u.FirstName, Email = u.Email, LastName = u.LastName });
                foreach (var item in query1)
                {
                    FirstName = item.FirstName;
                    Email = item.Email;
                    LastName = item.LastName;
                }
             
                var query2 = sqlHelper.GetJobDetailsToApprove().ToList().Where(j => j.JobDetailID == id).Select(j => new JobDetailsModel { JobID = j.JobID  });
                foreach (var item in query2)
                {
                    jobID = item.JobID;
                }

                var query3 = sqlHelper.GetJobProfileSummary().ToList().Where(jn => jn.JobID == jobID).Select(jn => new JobsModel { JobNumber = jn.JobNumber });
                foreach (var item in query3)
                {
                    jobnumber = item.JobNumber;
                }
                bool isApprove = sqlHelper.UpdateApprovalJobDetails(id, 3);
                if (!isApprove)
                {
                    commonUtils.WriteEvent("Could not saved UpdateApprovalJobDetails in database (Post)", "I");
                }
               
                // The notification is addressed by the same job detail id that ReasonSubmit stored
                // in admin.JobDetailID.
                bool isReApproved = sqlHelper.UpdateApprovalAdminNotification(id, 1);
                if (!isReApproved)
                {
                    commonUtils.WriteEvent("Could not saved UpdateApprovalAdminNotification in database (Post)", "I");
                }
                SendEmail(Email, FirstName, LastName, "RE-APPROVED", jobnumber);

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ReApproval" + ex.Message + ex.StackTrace, "E");

            }
            return RedirectToAction("AdminNotification");
        }

        /// <summary>
        /// Builds an HTML email that states the job number and the status word, such as "APPROVED",
        /// "DENIED" or "RE-APPROVED". It sends the message over SMTP using host, port, SSL flag and
        /// credentials from application settings. Exceptions are not caught here, so they reach the
        /// calling action's catch block.
        /// </summary>
        private void SendEmail(string email, string firstName, string lastName, string status, string jobNumber)
        {
            string logoImage = "www.jobsite-portal.example";

            // The using block disposes the message after sending. The sender address comes from
            // the FromEmail setting.
            using (MailMessage mm = new MailMessage(Properties.Settings.Default.FromEmail, email))
            {
                mm.Subject                  = "Account Information";            
                string body                 = "Hello " + firstName + " " + lastName + ",";
                // Names and the job number are concatenated into HTML as they are. For example,
                // status "DENIED" with job number "J-7" reads "YOUR JOB HAS BEEN DENIED WITH JOB
                // NUMBER J-7.".
                body                        = body + "<br /><br />Login credentials for NorvoVio.  <br /><br /> YOUR JOB HAS BEEN " + status  + " WITH JOB NUMBER " + jobNumber + ".";

                body                        = body + "<br /><a href=\"" + logoImage + "\">Click here to Login</a>";
                body                       += "<br /><br />Thanks";
                body                       += "<br /><br />NorvoVio";
                mm.Body                     = body;
                mm.IsBodyHtml               = true;
                SmtpClient smtp             = new SmtpClient();
                smtp.Host                   = Properties.Settings.Default.SmtpHost;
                smtp.EnableSsl              = Properties.Settings.Default.SmtpSSL;
                NetworkCredential networkCredential = new NetworkCredential(Properties.Settings.Default.SmptUsername, Properties.Settings.Default.SmtpPassword);
                // Default credentials are turned off before the explicit credentials are assigned,
                // so the configured username and password are used.
                smtp.UseDefaultCredentials  = false;
                smtp.Credentials            = networkCredential;
                smtp.Port                   = Properties.Settings.Default.SmtpPort;
                smtp.Send(mm);
            }
        }
        /// <summary>
        /// Copies query-string values into ViewData for the image detail view without touching the
        /// database. All parameters except adminId default to empty strings.
        /// </summary>
        [HttpGet]
        public ActionResult ShowImage(int adminId, string endDate = "", string reason = "", string jobNumber = "", string startDate = "", string jobName = "", string jobType = "", string jobTask = "", string path = "", string id = "", string userName = "")
        {
            ViewData["UserId"] = adminId;
            ViewData["EndDate"] = endDate;
            ViewData["userName"] = userName;
            ViewData["Image"] = path;
            ViewData["Id"] = id;
            ViewData["StartDate"] = startDate;
            ViewData["JobNumber"] = jobNumber;
            ViewData["JobName"] = jobName;
            ViewData["JobType"] = jobType;
            ViewData["JobTask"] = jobTask;
            ViewData["Reason"] = reason;

            return View();
        }

        #region Update Supervisor Profile
        /// <summary>
        ///  Update supervisor Profile
        /// </summary>
        /// <param name="id"></param>
        /// <param name="IsEdit"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult UpdatesupervisorProfile(int id = 0, bool IsEdit = false)
        {
            JobDetailsModel objJobDetails = new JobDetailsModel();
            try
            {
                if (Session["LogedUserID"] != null)
                {
                    // The non-short-circuit & evaluates both operands, and the record loads only
                    // when id is non-zero and IsEdit is true. Otherwise objJobDetails keeps
                    // default values, so the lookups below run with CreatedBy 0 and JobDetailID 0.
                    if ((id != 0 & IsEdit))
                    {
                        var result = sqlHelper.GetJobDetailsToApprove().ToList().Where(o => o.JobDetailID == id);
                        foreach (var item in result)
                        {
                            objJobDetails.JobDetailID = item.JobDetailID;
                            objJobDetails.JobID = item.JobID;
                            objJobDetails.MaterialName = item.MaterialName;
                            objJobDetails.MaterialDescription = item.MaterialDescription;
                            objJobDetails.MaterialAmount = item.MaterialAmount;
                            objJobDetails.AttachmentFilePath = item.AttachmentFilePath;
                            objJobDetails.CreatedBy = item.CreatedBy;
                            objJobDetails.CreatedOn = item.CreatedOn;
                            objJobDetails.ModifiedBy = item.ModifiedBy;
                            objJobDetails.ModifiedOn = item.ModifiedOn;
                            objJobDetails.JobTask = item.JobTask;
                            objJobDetails.JobType = item.JobType;
                            objJobDetails.JobName = item.JobName;
                            objJobDetails.Approval = item.Approval;
                            objJobDetails.TaskID = item.TaskID;
                        }
                    }
              
                    // Only the creator's first name is copied, into UserName. If several users
                    // match, the last one wins.
                    var query1 = sqlHelper.GetAllUserDetails().ToList().Where(u => u.UserID == objJobDetails.CreatedBy).Select(u => new UsersModel { FirstName = u.FirstName });
                    foreach (var item in query1)
                    {
                        objJobDetails.UserName = item.FirstName;
                    }
                    // When several task logs match, the start and end times from the last one
                    // remain on the model.
                    var query2 = sqlHelper.JobTasksLogList().ToList().Where(s => s.TaskLogID == objJobDetails.JobDetailID).Select(s => new TaskLogsModel { StartDate = s.StartDate, EndDate = s.EndDate });
                    foreach (var items in query2)
                    {
                        objJobDetails.StartTime = items.StartDate;
                        objJobDetails.EndTime = items.EndDate;
                    }
                }
                else
                {
                    return RedirectToAction("Login","Login");
                }
            }
        
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SupervisorApproval" + ex.Message + ex.StackTrace, "E");
             
            }
            return View(objJobDetails);
        }

        /// <summary>
        /// Saves the edited job detail posted from the profile form and returns to the pending list
        /// without a success message. A failed update is only logged.
        /// </summary>
        [HttpPost]
        /// <summary>
        ///  Edit and Save Supervisor Profile
        /// </summary>
        /// <param name="objsuper"></param>
        public ActionResult updatedsupervisor(JobDetailsModel objsuper)
        {            {
                if (Session["LogedUserID"] == null)
                {
                    return RedirectToAction("Login", "Login");
                }
                var isUpdated = sqlHelper.updatedsupervisordetails(objsuper);
                if (!isUpdated)
                {
                    commonUtils.WriteEvent("Could not update pretasks Details in database (Post)", "I");
                }
            }
            return RedirectToAction("SupervisorApproval");
        }
        #endregion
    }
}
