/*
 * Builds and mails a job report as an Excel file. CronJobPayroll gathers jobs awaiting approval
 * from SqlHelper, turns each of their matching task logs into a ReportsModel row, and passes the
 * list to Generate, which lays the rows out in a ClosedXML workbook, writes it under ~/files with
 * a random name and puts that name in the response's Content-Disposition. CronJobPayroll reads the
 * name back, loads the saved file, wraps its bytes in MemoryPostedFile and hands it to SendEmail,
 * which sends it over SMTP to the configured admin address. Export builds the same sheet but
 * returns the saved file as a FileResult.
 */
using NorvoVio.CommonUtils;
using NorvoVio.DBhelper;
using NorvoVio.Models;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;

namespace NorvoVio.Controllers
{
    public class ServicesController : ApiController
    {
        SqlHelper sqlHelper = new SqlHelper();
        CommonUtils.CommonUtils commonUtils = new CommonUtils.CommonUtils();


        [System.Web.Http.HttpPost]
        public BaseResponse CronJobPayroll()
        {
            BaseResponse _BaseResponse = new BaseResponse();
            HttpPostedFileBase objFile;
            try
            {
                List<ReportsModel> lstReportModel = new List<ReportsModel>();
                try
                {
                    // One report row is added per task log, not per job; a job with no matching
                    // logs adds nothing, and an empty list still goes on to Generate and is
                    // mailed.
                    List<JobDetailsModel> objJobDetailsList = sqlHelper.GetJobDetailsToApprove();
                    foreach (JobDetailsModel item in objJobDetailsList)
                    {
                        // The whole task log list is fetched again for every job and filtered to
                        // logs whose TaskLogID equals the job's JobDetailID; only their start and
                        // end dates are kept.
                        var tasklogslist = (from t in sqlHelper.JobTasksLogList().ToList() where t.TaskLogID == item.JobDetailID select new TaskLogsModel() { StartDate = t.StartDate, EndDate = t.EndDate });
                        foreach (TaskLogsModel dt in tasklogslist)
                        {
                            ReportsModel objReportModel = new ReportsModel();

                            objReportModel.JobName = item.JobName;
                            objReportModel.JobType = item.JobType;
                            objReportModel.CreatedBy = item.CreatedBy;
                            objReportModel.StartDate = dt.StartDate;
                            objReportModel.EndDate = dt.EndDate;
                            objReportModel.UserName = sqlHelper.GetUserName(item.CreatedBy);

                            // Approval codes map to text as 0 Pending, 1 Approved, 2 Denied, 3
                            // Re-Approved; any other code leaves StatusString unset, and the
                            // sheet's Status column is filled from StatusString, not from the
                            // numeric Status.
                            if (item.Approval == 1)
                            {
                                objReportModel.StatusString = "Approved";
                            }
                            if (item.Approval == 2)
                            {
                                objReportModel.StatusString = "Denied";
                            }
                            if (item.Approval == 3)
                            {
                                objReportModel.StatusString = "Re-Approved";
                            }
                            if (item.Approval == 0)
                            {
                                objReportModel.StatusString = "Pending";
                            }
                            objReportModel.Status = item.Approval;
                            objReportModel.JobNumber = sqlHelper.GetJobNumberByJobID(item.JobID);
                            lstReportModel.Add(objReportModel);

                        }
                        
                    }
                    // Generate saves the workbook to disk as it runs; its response is used here
                    // only for the file name in its header.
                    HttpResponseMessage httpResponseMessage = Generate(lstReportModel);
                    // The header value may be quoted, so quotes are trimmed and CleanFileName
                    // strips characters invalid in file names; "NorvoVioReport- 1a2b3c4d.xlsx"
                    // comes out unchanged because space, hyphen and dot are allowed.
                    string excelFileName = httpResponseMessage.Content.Headers.ContentDisposition.FileName.Trim().Trim('"');
                    string fileName = CleanFileName(excelFileName);
                    string filePath = HttpContext.Current.Server.MapPath(Path.Combine("~/files/", fileName));                    
                    // The attachment bytes come from the copy Generate saved on disk, not from the
                    // response content.
                    byte[] fileBytes = System.IO.File.ReadAllBytes(filePath);
                    objFile = new MemoryPostedFile(fileBytes, fileName);
                    // SendEmail runs on a thread-pool task and Wait blocks this request until the
                    // mail is sent; a send failure surfaces from Wait as an AggregateException,
                    // which the inner catch logs and rethrows.
                    var test =Task.Run(async () =>
                    {
                        await SendEmail(Properties.Settings.Default.AdminEmail, objFile);
                        return;
                      
                    });
                    test.Wait();

                    if (test != null)
                    {
                        {
                           

                            _BaseResponse.IsSuccess = true;
                            _BaseResponse.Message = "Mail Send Successfully";
                            _BaseResponse.Exception_message = null;
                        }
                    }
                                     
                }
                catch (Exception ex)
                {
                    commonUtils.WriteEvent("Error occured in Reports " + ex.Message + ex.StackTrace, "E");
                    throw;
                }
                
            }
            catch (Exception e)
            {
                // Any failure ends here: the caller gets IsSuccess false with the exception's
                // message instead of an HTTP error.
                _BaseResponse.Exception_message = e.Message;
                _BaseResponse.IsSuccess = false;
                commonUtils.WriteEvent("Error occured in CronJobPayroll " + e.Message + e.StackTrace, "E");
            }
            
            return _BaseResponse;
        }

        /// <summary>
        /// Presents an in-memory byte array as an HttpPostedFileBase so SendEmail can accept a
        /// generated report the same way as an uploaded file. ContentLength is the array length,
        /// and the stream starts at position 0, so the attachment reads the file from its first
        /// byte.
        /// </summary>
        public class MemoryPostedFile : HttpPostedFileBase
        {
            private readonly byte[] fileBytes;

            public MemoryPostedFile(byte[] fileBytes, string fileName = null)
            {
                this.fileBytes = fileBytes;
                this.FileName = fileName;
                this.InputStream = new MemoryStream(fileBytes);
            }

            public override int ContentLength => fileBytes.Length;
            public override string FileName { get; }
            public override Stream InputStream { get; }
        }

        /// <summary>
        /// Builds the same seven-column sheet as Generate and saves it under ~/files; the returned
        /// FilePathResult serves that saved file with the xlsx content type, while the copy written
        /// to the memory stream is not used.
        /// </summary>
        public FileResult Export(List<ReportsModel> lst)
        {
            DataTable dt = new DataTable("Grid");


            dt.Columns.AddRange(new DataColumn[7] { new DataColumn("UserName"),
                                            new DataColumn("JobName"),
                                            new DataColumn("JobType"),
                                            new DataColumn("JobNumber"),
                                            new DataColumn("StartDate"),
                                            new DataColumn("EndDate"),
                                           new DataColumn("Status")});
            var customers = from customer in lst
                            select customer;

            foreach (var customer in customers)
            {
                dt.Rows.Add(customer.UserName, customer.JobName, customer.JobType, customer.JobNumber, customer.StartDate, customer.EndDate, customer.StatusString);
            }
            using (XLWorkbook wb = new XLWorkbook())
            {
                wb.Worksheets.Add(dt);
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    // The name is "NorvoVioReport- " plus the first 8 hex digits of a new GUID
                    // plus ".xlsx", e.g. "NorvoVioReport- 1a2b3c4d.xlsx", so repeated runs write
                    // separate files instead of overwriting one.
                    string excelName = "NorvoVioReport- " + Guid.NewGuid().ToString("N").Substring(0, 8) + Path.GetExtension("NorvoVioReport.xlsx"); ;
                    wb.SaveAs(Path.Combine(HttpContext.Current.Server.MapPath("~/files"), excelName));
                    string url = Url.Content(Path.Combine("~/files", excelName));
                    return new FilePathResult(Path.Combine(HttpContext.Current.Server.MapPath("~/files"), excelName), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");

                }
            }
        }

        /// <summary>
        /// Fills a DataTable whose columns give the sheet's header row in display order and lets
        /// ClosedXML turn it into one worksheet. The workbook is saved twice: into a memory stream
        /// whose bytes become the response body, and to ~/files under a random name that
        /// CronJobPayroll later reads back from disk.
        /// </summary>
        public HttpResponseMessage Generate(List<ReportsModel> lst)
        {
            DataTable dt = new DataTable("Grid");
            dt.Columns.AddRange(new DataColumn[7] { new DataColumn("UserName"),
                                            new DataColumn("JobName"),
                                            new DataColumn("JobType"),
                                            new DataColumn("JobNumber"),
                                            new DataColumn("StartDate"),
                                            new DataColumn("EndDate"),
                                           new DataColumn("Status")});
            var customers = from customer in lst
                            select customer;

            foreach (var customer in customers)
            {
                dt.Rows.Add(customer.UserName, customer.JobName, customer.JobType, customer.JobNumber, customer.StartDate, customer.EndDate, customer.StatusString);
            }
            using (XLWorkbook wb = new XLWorkbook())
            {
                wb.Worksheets.Add(dt);
                using (MemoryStream stream = new MemoryStream())
                {
                    wb.SaveAs(stream);
                    string excelName = "NorvoVioReport- " + Guid.NewGuid().ToString("N").Substring(0, 8) + Path.GetExtension("NorvoVioReport.xlsx"); ;
                    wb.SaveAs(Path.Combine(HttpContext.Current.Server.MapPath("~/files"), excelName));
                    string url = Url.Content(Path.Combine("~/files", excelName));
                    HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK)
                    {
                        Content = new ByteArrayContent(stream.ToArray())
                    };

                    // The attachment disposition carries the generated file name; CronJobPayroll
                    // depends on this header to find the saved file.
                    result.Content.Headers.ContentDisposition =
                        new ContentDispositionHeaderValue("attachment")
                        {
                            FileName = excelName
                        };
                    result.Content.Headers.ContentType =
                        new MediaTypeHeaderValue("application/ms-excel");
                    return result;
                }
            }
        }

        /// <summary>
        /// Removes every character that Path.GetInvalidFileNameChars reports, replacing each in
        /// turn with an empty string.
        /// </summary>
        private static string CleanFileName(string fileName)
        {
            return Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), string.Empty));
        }

        public async Task SendEmail(string Email, HttpPostedFileBase fileUploader)
        {
            try
            {
                // The using block disposes the message only after the awaited send completes, so
                // the attachment stream stays open while sending.
                using (MailMessage mm = new MailMessage(Properties.Settings.Default.FromEmail, Email))
                {
                    mm.Subject = "Weekly Report";
                    string body = "Hello Admin";
                    body += "<br /><br /> Please find the attachment below.";
                    body += "<br /><br />Thanks";
                    mm.Body = body;
                    if (fileUploader != null)
                    {
                        // Path.GetFileName drops any directory part so the attachment is named by
                        // the file name alone.
                        string filename = Path.GetFileName(fileUploader.FileName);
                        mm.Attachments.Add(new Attachment(fileUploader.InputStream, filename));
                    }
                    mm.IsBodyHtml = true;
                    SmtpClient smtpClient = new SmtpClient();
                    smtpClient.Host = Properties.Settings.Default.SmtpHost;
                    smtpClient.EnableSsl = Properties.Settings.Default.SmtpSSL;
                    NetworkCredential NetworkCred = new NetworkCredential(Properties.Settings.Default.SmptUsername, Properties.Settings.Default.SmtpPassword);
                    // Default credentials are switched off so the configured user name and
                    // password from settings are the ones sent to the SMTP host.
                    smtpClient.UseDefaultCredentials = false;
                    smtpClient.Credentials = NetworkCred;
                    smtpClient.Port = Properties.Settings.Default.SmtpPort;
                    await smtpClient.SendMailAsync(mm);
                    
                }

            }
            catch (Exception e)
            {
                // The error is logged and rethrown so CronJobPayroll can report the failure to its
                // caller.
                commonUtils.WriteEvent("Error occured in SendEmail " + e.Message + e.StackTrace, "E");
                throw;
            }
        }

    }
}
