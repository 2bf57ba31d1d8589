/*
 * Provides MySQL data access for users, roles, clients, jobs, tasks, pre-task templates, job
 * details, task logs, tools and admin notifications. Most methods put a new connection into the
 * shared conn field, run one parameterised statement and map rows to models by column position, so
 * the indexes must follow the table or SELECT list being read. Database methods catch every
 * exception, log it through CommonUtils and return the value held at that moment, so false, 0,
 * null or a short list can mean either no match or a failure. Joins and updates pair each
 * JobDetails row with the TaskLogs row of equal number.
 */
#pragma warning disable 1591

namespace NorvoVio.DBhelper
{
    using System;
    using System.Security.Cryptography;
    using System.Collections.Generic;
    using System.Linq;
    using MySql.Data.MySqlClient;
    using NorvoVio.Models;
    using NorvoVio.CommonUtils;
    using NorvoVio.Controllers;
    using System.Xml.Linq;
    using ClosedXML.Excel;
    using Microsoft.Ajax.Utilities;

    /// <summary>
    /// Sql Helper : For Sql Quieres
    /// </summary>
    public class SqlHelper
    {
        /// <summary>
        /// Shared by every database method of the instance, each of which assigns a fresh
        /// connection here just before opening it. GetPreTasksById, GetGaragdtls and Getusers call
        /// another method of this class that overwrites the field while their own command is still
        /// in use. That is why closing goes through cmd.Connection, the connection the command was
        /// built with, rather than through this field.
        /// </summary>
        MySqlConnection conn;
        /// <summary>
        /// Event-log writer. Catch blocks pass it the exception message and stack trace with the
        /// category "E", and the no-match notes use "I".
        /// </summary>
        NorvoVio.CommonUtils.CommonUtils commonUtils = new NorvoVio.CommonUtils.CommonUtils();

        //Getting Days Between
        public int DaysBetween(DateTime d1, DateTime d2)
        {
            // Whole days from d1 to d2. TotalDays is a double, and the int cast drops its fraction
            // toward zero: 47 hours gives 1, 23 hours gives 0, and a d2 lying 30 hours before d1
            // gives -1. GetReports, GenerateReports and HourReport compare this count with 1 to
            // choose how a duration is shown.
            return (int)(d2.Subtract(d1).TotalDays);
        }

        /// <summary>
        /// Check User (Already Existed or Not)
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
       public bool isUserExist(string email)
        {
            // Also the value returned from the catch, so a connection or query failure looks the
            // same as "no such user" to the caller.
            var value = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    // Counts matches instead of fetching rows. The email is bound as a parameter,
                    // so its text never becomes part of the SQL.
                    var query = "Select count(*) from Users where Email = @Email";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@Email", email);
                    // ExecuteScalar returns the single COUNT(*) value, which MySQL gives as a
                    // 64-bit integer, and Convert.ToInt32 narrows it. Any count above zero,
                    // duplicates such as 2 included, means the address exists.
                    int result = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        value = true;
                    }
                    else
                    {
                        value = false;
                    }
                    return value;
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in isUserExist " + ex.Message + ex.StackTrace, "E");
                return value;
            }
        }

        /// <summary>
        /// Getting user details
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public UsersModel GetUserDetails(String username, String password, string email)
        {
            // Stays null unless a row matches, so the caller gets null alike for an unknown user,
            // a wrong password or a failed connection.
            UsersModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                string query = "";
                // An empty email switches the lookup to FirstName plus password. A null email is
                // not equal to "", so it takes the Email branch with a null parameter value.
                if(email != "")
                {
                    query = string.Format("Select * from Users where Email = @Email and Password = @Password");
                }
                else
                {
                    query = string.Format("Select * from Users where FirstName = @FirstName and Password = @Password");
                }
                
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                // Must pick the same branch as the query text above, because each query names only
                // its own placeholders: @Email with @Password, or @FirstName with @Password.
                if (email != "")
                {
                    MySqlParameter parameter = new MySqlParameter("@Email", email);
                    MySqlParameter param = new MySqlParameter("@Password", password);
                    cmd.Parameters.AddRange(new MySqlParameter[] { parameter, param });
                }
                else
                {
                    MySqlParameter parameter = new MySqlParameter("@FirstName", username);
                    MySqlParameter param = new MySqlParameter("@Password", password);
                    cmd.Parameters.AddRange(new MySqlParameter[] { parameter, param });
                }
                // Columns are read by position from SELECT *. The Users table must therefore keep
                // UserID, FirstName, LastName, RoleID, Email, Password, Rate, SocialInsuranceNo,
                // CreatedBy, CreatedOn, ModifiedBy, ModifiedOn and ImagePath as its first thirteen
                // columns. When several rows match, for instance two users with the same first
                // name and password, each row replaces the model and the last row read is
                // returned.
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    model = new UsersModel();
                    // A NULL in any column passed to Convert.ToInt32, ToDecimal or ToDateTime
                    // throws. The catch then returns the model created just above, not null, with
                    // only the fields read before that column filled in.
                    model.UserID = Convert.ToInt32(reader[0]);
                    model.FirstName = reader[1].ToString();
                    model.LastName = reader[2].ToString();
                    model.RoleID = Convert.ToInt32(reader[3]);
                    model.Email = reader[4].ToString();
                    model.Password = reader[5].ToString();
                    model.Rate = Convert.ToDecimal(reader[6]);
                    model.SocialInsuranceNo = reader[7].ToString() != null ? reader[7].ToString() : "";
                    model.CreatedBy = Convert.ToInt32(reader[8]);
                    model.CreatedOn = Convert.ToDateTime(reader[9]);
                    model.ModifiedBy = Convert.ToInt32(reader[10]);
                    model.ModifiedOn = Convert.ToDateTime(reader[11]);
                    model.ImagePath = reader[12].ToString();
                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("GetUserDetails is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetUserDetails " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Check Is user Assigned to Any Task
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool CheckIsUserAssignedTask(int userId)
        {
            // True when at least one Tasks row names this user in AssignedUserID. False when none
            // does, and also after a failure, which is only logged. SaveTasks inserts every task
            // with AssignedUserID 0, so tasks created there count only for a user ID of 0.
            var value = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                // Counts rather than fetching; a single task is enough to make the result true.
                string query = string.Format("select count(*) from Tasks where AssignedUserID = @AssignedUserID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@AssignedUserID", userId);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                int result = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.Connection.Close();
                if (result > 0)
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CheckIsUserAssignedTask " + ex.Message + ex.StackTrace, "E");
                return value;
            }
            return value;
        }

        /// <summary>
        /// Get All Roles
        /// </summary>
        /// <returns></returns>
        public List<RolesModel> RolesList()
        {
            // Filled row by row, so a failure part-way returns the roles read before it.
            List<RolesModel> list = new List<RolesModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM Roles");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        RolesModel model = new RolesModel();
                        model.RoleID = Convert.ToInt32(reader[0]);
                        model.RoleName = reader[1].ToString();
                        // Deleted is not read from the table; every role comes back marked as not
                        // deleted.
                        model.Deleted = false;
                        // The role whose RoleID is 4 is left out, so callers of this method never
                        // receive it. Every other role is returned in the order the database
                        // gives.
                        if(model.RoleID != 4)
                        {
                            list.Add(model);
                        }

                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in RolesList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in RolesList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Gettign All JobTypes
        /// </summary>
        /// <returns></returns>
        public List<JobTypesModel> JobTypesList()
        {
            // Maps the first two columns of every JobTypes row to ID and name. There is no ORDER
            // BY, so the order is whatever the database returns. JobTypesListid and Getjobtype
            // read the same two columns for a single ID.
            List<JobTypesModel> list = new List<JobTypesModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM JobTypes");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobTypesModel model = new JobTypesModel();
                        model.JobTypeID = Convert.ToInt32(reader[0]);
                        model.JobType = reader[1].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in JobTypesList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobTypesList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Getting All Jobs List
        /// </summary>
        /// <returns></returns>
        public List<JobsModel> JobsList()
        {
            // Only JobID, JobName and JobNumber, the first three columns, are filled.
            // GetJobProfileSummary reads the whole row from the same table.
            List<JobsModel> list = new List<JobsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM Jobs");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobsModel model = new JobsModel();
                        model.JobID = Convert.ToInt32(reader[0]);
                        model.JobName = reader[1].ToString();
                        model.JobNumber = reader[2].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in JobsList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobsList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Getting Job Id
        /// </summary>
        /// <returns></returns>
        public int GetMaxJobIdFromJobs()
        {
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            // The caller gets 0 both for an empty table and for a failure. On an empty Jobs table
            // MAX returns one row holding NULL, Convert.ToInt32 throws on the DBNull, and the
            // catch logs it and returns 0.
            int JobId = 0;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // MAX always yields exactly one row, so the loop below runs once and reads a
                    // single value.
                    string query = string.Format("Select MAX(JobID) AS JobID FROM Jobs");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobId = Convert.ToInt32(reader[0]);
                    }
                    cmd.Connection.Close();
                    if (JobId == 0)
                    {
                        commonUtils.WriteEvent("No data in GetMaxJobIdFromJobs ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetMaxJobIdFromJobs " + ex.Message + ex.StackTrace, "E");
                return JobId;
            }
            return JobId;
        }
        /// <summary>
        /// Getting Job Tasks List
        /// </summary>
        /// <returns></returns>
        public List<TasksModel> JobTasksList()
        {
            // Reads TaskID and TaskName from every Tasks row of every job. GetTasksByJobId and
            // GetTasksInJob return the tasks of one job.
            List<TasksModel> list = new List<TasksModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM Tasks");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        TasksModel model = new TasksModel();
                        model.TaskID = Convert.ToInt32(reader[0]);
                        model.TaskName = reader[1].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in JobTasksList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobTasksList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Getting Client List
        /// </summary>
        /// <returns></returns>
        public List<ClientModel> ClientsList()
        {
            // Only ClientID and ClientName are filled. GetAllClientDetails also reads the
            // description and audit columns, newest first.
            List<ClientModel> list = new List<ClientModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM Clients");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        ClientModel model = new ClientModel();
                        model.ClientID = Convert.ToInt32(reader[0]);
                        model.ClientName = reader[1].ToString();
                        list.Add(model);
                        model = null;
                    }

                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in ClientsList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in ClientsList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Getting Pre Tasks List
        /// </summary>
        /// <returns></returns>
        public List<PreTasksModel> PreTasksList()
        {
            // Returns ID and name only; PreTaskNumber, description, date and JobTypeID stay at
            // their model defaults.
            List<PreTasksModel> list = new List<PreTasksModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM PreTasks");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        PreTasksModel model = new PreTasksModel();
                        model.PreTaskID = Convert.ToInt32(reader[0]);
                        // Column 1 of PreTasks is PreTaskNumber, as GetAllPreTaskDetails reads it,
                        // so the name comes from column 2.
                        model.PreTaskName = reader[2].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in PreTasksList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in PreTasksList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Save Employee
        /// </summary>
        /// <param name="objUser"></param>
        /// <returns></returns>
        public bool SaveEmployeeDetails(UsersModel objUser)
        {
            // True when the insert adds a row; false when it adds none or throws. Nothing here
            // checks for an existing email; isUserExist performs that count separately.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("INSERT INTO Users (FirstName,LastName,RoleID,Email,Password,Rate,SocialInsuranceNo,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,ImagePath,Status,ToolIds,RetunDate) values (@FirstName,@LastName,@RoleID,@Email,@Password,@Rate,@SocialInsuranceNo,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn,@ImagePath,@Status,@ToolIds,@RetunDate)");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@FirstName", objUser.FirstName);
                    MySqlParameter par2 = new MySqlParameter("@LastName", objUser.LastName);
                    MySqlParameter par3 = new MySqlParameter("@RoleID", objUser.RoleID);
                    MySqlParameter par4 = new MySqlParameter("@Email", objUser.Email);
                    MySqlParameter par5 = new MySqlParameter("@Password", objUser.Password);
                    MySqlParameter par6 = new MySqlParameter("@Rate", objUser.Rate);
                    // SocialInsuranceNo, CreatedBy and ModifiedBy get fixed values rather than
                    // values from objUser, so whatever the model holds for those three is not
                    // stored.
                    MySqlParameter par7 = new MySqlParameter("@SocialInsuranceNo", "00000");
                    MySqlParameter par8 = new MySqlParameter("@CreatedBy", 4);
                    // CreatedOn and ModifiedOn come from DateTime.Now, the local clock of the
                    // machine running this code at the time of the insert.
                    MySqlParameter par9 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    MySqlParameter par10 = new MySqlParameter("@ModifiedBy", 1);
                    MySqlParameter par11 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    MySqlParameter par12 = new MySqlParameter("@ImagePath", objUser.ImagePath);
                    MySqlParameter par13 = new MySqlParameter("@Status", objUser.Status);
                    MySqlParameter par14 = new MySqlParameter("@ToolIds", objUser.ToolIds);
                    // RetunDate starts at the date parsed from this literal, which the report
                    // methods also use as their "not given" marker for end dates.
                    // UpdateToolIdsAndReturnDate later stamps it with the current time.
                    MySqlParameter par15 = new MySqlParameter("@RetunDate", Convert.ToDateTime("01-01-0001 00:00:00"));

                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13, par14, par15 });
                    // ExecuteNonQuery returns the number of rows written, 1 for this single-row
                    // insert, so a result above 0 means the user was stored.
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in RolesList " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }

        /// <summary>
        /// Save Job Details
        /// </summary>
        /// <param name="objJobDetails"></param>
        /// <returns></returns>
        public bool SaveJobDetails(JobDetailsModel objJobDetails)
        {
            var status = false;
            // approval and modify are fixed starting values. Every new JobDetails row gets
            // Approval 0, which GetReports and GenerateReports show as "Pending", and ModifiedBy
            // 0.
            int approval = 0;
            int modify = 0;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // SaveManualEntryJobDetails writes the same fourteen columns; only the
                    // attachment path and ModifiedOn differ between the two.
                    string query = string.Format("INSERT INTO JobDetails (JobID,MaterialName,MaterialDescription,MaterialAmount,AttachmentFilePath,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,JobTask,JobType,JobName,Approval,TaskID) values (@JobID,@MaterialName,@MaterialDescription,@MaterialAmount,@AttachmentFilePath,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn,@JobTask,@JobType,@JobName,@Approval,@TaskID)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@JobID", objJobDetails.JobID);
                    MySqlParameter par2 = new MySqlParameter("@MaterialName", "Change It later");
                    MySqlParameter par3 = new MySqlParameter("@MaterialDescription", "Change It later");
                    MySqlParameter par4 = new MySqlParameter("@MaterialAmount", objJobDetails.MaterialAmount);
                    // This variant stores an empty attachment path. UpdateJobDetails can fill it
                    // in later by updating the newest JobDetails row of the same creator.
                    MySqlParameter par5 = new MySqlParameter("@AttachmentFilePath", "");
                    MySqlParameter par6 = new MySqlParameter("@CreatedBy", objJobDetails.CreatedBy);
                    MySqlParameter par7 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    MySqlParameter par8 = new MySqlParameter("@ModifiedBy", modify);
                    // ModifiedOn is taken from the model here, whereas SaveManualEntryJobDetails
                    // stamps the current time.
                    MySqlParameter par9 = new MySqlParameter("@ModifiedOn", objJobDetails.ModifiedOn);
                    MySqlParameter par10 = new MySqlParameter("@JobTask", objJobDetails.JobTask);
                    MySqlParameter par11 = new MySqlParameter("@JobType", objJobDetails.JobType);
                    MySqlParameter par12 = new MySqlParameter("@JobName", objJobDetails.JobName);
                    MySqlParameter par13 = new MySqlParameter("@Approval", approval);
                    // JobTask, JobType and JobName are stored as copies of the text given at save
                    // time. They do not follow later renames of the job or the task.
                    MySqlParameter par14 = new MySqlParameter("@TaskID", objJobDetails.TaskID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13, par14 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save Manual Task Entry
        /// </summary>
        /// <param name="objJobDetails"></param>
        /// <returns></returns>
        public bool SaveManualEntryJobDetails(JobDetailsModel objJobDetails)
        {
            // Inserts the same JobDetails row as SaveJobDetails, but with the model's
            // AttachmentFilePath and the current time as ModifiedOn. Approval and ModifiedBy again
            // start at 0, and the result is true when one row is written.
            var status = false;
            int approval = 0;
            int modify = 0;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("INSERT INTO JobDetails (JobID,MaterialName,MaterialDescription,MaterialAmount,AttachmentFilePath,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,JobTask,JobType,JobName,Approval,TaskID) values (@JobID,@MaterialName,@MaterialDescription,@MaterialAmount,@AttachmentFilePath,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn,@JobTask,@JobType,@JobName,@Approval,@TaskID)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@JobID", objJobDetails.JobID);
                    MySqlParameter par2 = new MySqlParameter("@MaterialName", "Change It later");
                    MySqlParameter par3 = new MySqlParameter("@MaterialDescription", "Change It later");
                    MySqlParameter par4 = new MySqlParameter("@MaterialAmount", objJobDetails.MaterialAmount);
                    MySqlParameter par5 = new MySqlParameter("@AttachmentFilePath", objJobDetails.AttachmentFilePath);
                    MySqlParameter par6 = new MySqlParameter("@CreatedBy", objJobDetails.CreatedBy);
                    MySqlParameter par7 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    MySqlParameter par8 = new MySqlParameter("@ModifiedBy", modify);
                    MySqlParameter par9 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    MySqlParameter par10 = new MySqlParameter("@JobTask", objJobDetails.JobTask);
                    MySqlParameter par11 = new MySqlParameter("@JobType", objJobDetails.JobType);
                    MySqlParameter par12 = new MySqlParameter("@JobName", objJobDetails.JobName);
                    MySqlParameter par13 = new MySqlParameter("@Approval", approval);
                    MySqlParameter par14 = new MySqlParameter("@TaskID", objJobDetails.TaskID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13, par14 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Job Details 
        /// </summary>
        /// <param name="objJobDet"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool UpdateJobDetails(JobDetailsModel objJobDet, int userid)
        {
            // True only when a row changed. A user with no JobDetails rows yields false without
            // any error.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    // In MySQL an UPDATE with ORDER BY and LIMIT 1 changes just one row: the one
                    // with the highest JobDetailID created by this user. The JobDetails insert
                    // must therefore come first. If the same user saves another job detail before
                    // this runs, the path lands on that newer row instead.
                    string query = string.Format("UPDATE JobDetails SET AttachmentFilePath = @AttachmentFilePath , ModifiedOn = @ModifiedOn where CreatedBy = @CreatedBy order by JobDetailID desc limit 1");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    // ModifiedOn is refreshed to the current time along with the path; no other
                    // field of objJobDet is used.
                    MySqlParameter param1 = new MySqlParameter("@AttachmentFilePath", objJobDet.AttachmentFilePath);
                    MySqlParameter param4 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    MySqlParameter param7 = new MySqlParameter("@CreatedBy", userid);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param4, param7 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Job Details by Job DId
        /// </summary>
        /// <param name="path"></param>
        /// <param name="jobDid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool UpdateJobDetailsByJobDID(string path, int jobDid, int userid)
        {
            // Sets the attachment path on one named JobDetails row. Because of the extra CreatedBy
            // test, a jobDid that belongs to another user changes nothing and gives false.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    // Unlike UpdateJobDetails, this leaves ModifiedOn untouched.
                    string query = string.Format("UPDATE JobDetails SET AttachmentFilePath = @AttachmentFilePath where CreatedBy = @CreatedBy and JobDetailID = @JobDetailID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@AttachmentFilePath", path);
                    MySqlParameter param7 = new MySqlParameter("@CreatedBy", userid);
                    MySqlParameter param8 = new MySqlParameter("@JobDetailID", jobDid);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param7, param8 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobDetailsByJobDID " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update User Details
        /// </summary>
        /// <param name="objUser"></param>
        /// <returns></returns>
        public bool UpdateUserDetails(UsersModel objUser)
        {
            // Changes FirstName, LastName, Rate and Status only; email, password, role, image and
            // tool columns keep their stored values. An unknown UserID gives false.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("UPDATE Users SET FirstName = @FirstName , LastName = @LastName , Rate = @Rate , Status = @Status where UserID = @UserID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@FirstName", objUser.FirstName);
                    MySqlParameter param2 = new MySqlParameter("@LastName", objUser.LastName);
                    MySqlParameter param3 = new MySqlParameter("@Rate", objUser.Rate);
                    MySqlParameter param4 = new MySqlParameter("@Status", objUser.Status);
                    MySqlParameter param6 = new MySqlParameter("@UserID", objUser.UserID);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param2, param3, param4, param6 });

                    // Unless the connection string turns on UseAffectedRows, Connector/NET counts
                    // rows matched rather than rows changed. Saving unchanged values therefore
                    // still returns 1, and the method returns true.
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateUserDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Job Details By ID
        /// </summary>
        /// <param name="id"></param>
        /// <param name="approval"></param>
        /// <returns></returns>
        public bool UpdateApprovalJobDetails(int id=0, int approval=0)
        {
            // Both parameters default to 0, so a call with no arguments targets JobDetailID 0 and
            // sets Approval to 0. The report methods show Approval 1 as "Approved", 2 as "Denied",
            // 3 as "Re-Approved" and 0 as "Pending"; any other value leaves the status text unset.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    // JobDetailID picks one row, so result is 1 when that row exists and 0 when it
                    // does not.
                    string query = string.Format("UPDATE JobDetails SET Approval = @Approval where JobDetailID = @JobDetailID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@JobDetailID", id);
                    MySqlParameter param7 = new MySqlParameter("@Approval", approval);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param7});
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateApprovalJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Admin Notification Approval
        /// </summary>
        /// <param name="id"></param>
        /// <param name="approval"></param>
        /// <returns></returns>
        public bool UpdateApprovalAdminNotification(int id = 0, int approval = 0)
        {
            // Defaults mirror UpdateApprovalJobDetails: called without arguments, it targets
            // JobDetailID 0 with ReApprove 0.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    // Matches on JobDetailID rather than on the notification's own ID, so every
                    // notification raised for that job detail gets the same ReApprove value. True
                    // when at least one row matched.
                    string query = string.Format("UPDATE AdminNotifications SET ReApprove = @ReApprove where JobDetailID = @JobDetailID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@JobDetailID", id);
                    MySqlParameter param7 = new MySqlParameter("@ReApprove", approval);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param7 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateApprovalJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save Task Log
        /// </summary>
        /// <param name="objTaskLogs"></param>
        /// <returns></returns>
        public bool SaveTaskLogDetails(TaskLogsModel objTaskLogs)
        {
            // True when the log row is written. The stored EndDate is whatever the model carries;
            // UpdateTaskLogs and UpdateTaskLogsByJobDId can set it later.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // TaskLogID is not supplied, so the database assigns it. The joins in this
                    // class pair a log with the JobDetails row whose JobDetailID equals that
                    // TaskLogID. Those joins find a log only when its number matches a job
                    // detail's number.
                    string query = string.Format("INSERT INTO TaskLogs (TaskID,Latitude,Longitude,StartDate,EndDate,IsManualEntry,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn) values (@TaskID,@Latitude,@Longitude,@StartDate,@EndDate,@IsManualEntry,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@TaskID", objTaskLogs.TaskID);
                    MySqlParameter par2 = new MySqlParameter("@Latitude", objTaskLogs.Latitude);
                    MySqlParameter par3 = new MySqlParameter("@Longitude", objTaskLogs.Longitude);
                    MySqlParameter par4 = new MySqlParameter("@StartDate", objTaskLogs.StartDate);
                    MySqlParameter par5 = new MySqlParameter("@EndDate", objTaskLogs.EndDate);
                    MySqlParameter par6 = new MySqlParameter("@IsManualEntry", objTaskLogs.IsManualEntry);
                    MySqlParameter par7 = new MySqlParameter("@CreatedBy", objTaskLogs.CreatedBy);
                    MySqlParameter par8 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    // ModifiedBy is filled from CreatedBy, so a new log names its creator as its
                    // last modifier.
                    MySqlParameter par9 = new MySqlParameter("@ModifiedBy", objTaskLogs.CreatedBy);
                    // ModifiedOn comes from the model, while CreatedOn is the current time.
                    MySqlParameter par10 = new MySqlParameter("@ModifiedOn", objTaskLogs.ModifiedOn);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveTaskLogDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Task Log
        /// </summary>
        /// <param name="objJobDet"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool UpdateTaskLogs(JobDetailsModel objJobDet, int userid)
        {
            // True when this user's newest log was changed; false when the user has no logs.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    // As in UpdateJobDetails, ORDER BY TaskLogID DESC LIMIT 1 limits the change to
                    // this user's highest TaskLogID. The end time therefore lands on the log the
                    // user wrote most recently, whichever task it belongs to.
                    string query = string.Format("UPDATE TaskLogs SET EndDate = @EndDate , ModifiedOn = @ModifiedOn where CreatedBy = @CreatedBy order by TaskLogID desc limit 1");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    // EndDate comes from the model's EndTime rather than from the clock;
                    // ModifiedOn is the current time.
                    MySqlParameter param1 = new MySqlParameter("@EndDate", objJobDet.EndTime);
                    MySqlParameter param4 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    MySqlParameter param7 = new MySqlParameter("@CreatedBy", userid);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param4, param7 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateTaskLogs " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Task Log
        /// </summary>
        /// <param name="jobDetailsId"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public bool UpdateTaskLogsByJobDId(int jobDetailsId, int userid)
        {
            // Names one log directly. The argument called jobDetailsId is compared with TaskLogID,
            // following the equal-number pairing of JobDetails and TaskLogs used throughout this
            // class. The CreatedBy test leaves other users' logs untouched.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {

                using (conn)
                {
                    conn = new MySqlConnection(connString);

                    string query = string.Format("UPDATE TaskLogs SET EndDate = @EndDate where CreatedBy = @CreatedBy and TaskLogID = @TaskLogID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    // The end time is the moment of the call, not a value from the caller, and
                    // ModifiedOn is left as it was.
                    MySqlParameter param1 = new MySqlParameter("@EndDate", DateTime.Now);
                    MySqlParameter param7 = new MySqlParameter("@CreatedBy", userid);
                    MySqlParameter param8 = new MySqlParameter("@TaskLogID", jobDetailsId);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param7, param8 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateTaskLogs " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save Job Profile
        /// </summary>
        /// <param name="objJobs"></param>
        /// <returns></returns>
        public bool SaveJobProfile(JobsModel objJobs)
        {
            // Defaults are written into objJobs itself before binding, so the caller's model comes
            // back with them filled in.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // All eighteen columns are written, including both the Client text and
                    // ClientID. The job number is stored as given; CheckExistedJobNumber counts
                    // existing rows with the same number.
                    string query = string.Format("INSERT INTO Jobs (JobName,JobNumber,Client,JobDescription,ContractCost,TimeSummaryCost,MaterialSummaryCost,OtherDescription,StartDate,EndDate,JobTypeID,Deleted,CreatedOn,CreatedBy,ModifiedOn,ModifiedBy,ClientID,JobType) VALUES (@JobName,@JobNumber,@Client,@JobDescription,@ContractCost,@TimeSummaryCost,@MaterialSummaryCost,@OtherDescription,@StartDate,@EndDate,@JobTypeID,@Deleted,@CreatedOn,@CreatedBy,@ModifiedOn,@ModifiedBy,@ClientID,@JobType)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@JobName", objJobs.JobName);
                    MySqlParameter par2 = new MySqlParameter("@JobNumber", objJobs.JobNumber);
                    MySqlParameter par3 = new MySqlParameter("@Client", objJobs.Client);
                    MySqlParameter par4 = new MySqlParameter("@JobDescription", objJobs.JobDescription);

                    // Convert.ToString turns a null value into an empty string, so a missing cost
                    // becomes 0 here. A cost that is set, 0 included, passes through. The same
                    // test guards the other two costs and ModifiedBy.
                    if(string.IsNullOrEmpty(Convert.ToString(objJobs.ContractCost)))
                    {
                        objJobs.ContractCost = 0;
                    }
                    MySqlParameter par5 = new MySqlParameter("@ContractCost", objJobs.ContractCost);

                    if (string.IsNullOrEmpty(Convert.ToString(objJobs.TimeSummaryCost)))
                    {
                        objJobs.TimeSummaryCost = 0;
                    }
                    MySqlParameter par6 = new MySqlParameter("@TimeSummaryCost", objJobs.TimeSummaryCost);

                    if (string.IsNullOrEmpty(Convert.ToString(objJobs.MaterialSummaryCost)))
                    {
                        objJobs.MaterialSummaryCost = 0;
                    }
                    MySqlParameter par7 = new MySqlParameter("@MaterialSummaryCost", objJobs.MaterialSummaryCost);
                    // A null or empty OtherDescription is stored as the text "NullData".
                    // UpdateJobProfile writes the same text for some job types.
                    if (string.IsNullOrEmpty(Convert.ToString(objJobs.OtherDescription)))
                    {
                        objJobs.OtherDescription = "NullData";
                    }
                    MySqlParameter par8 = new MySqlParameter("@OtherDescription", objJobs.OtherDescription);

                    MySqlParameter par9 = new MySqlParameter("@StartDate", objJobs.StartDate);
                    MySqlParameter par10 = new MySqlParameter("@EndDate", objJobs.EndDate);
                    MySqlParameter par11 = new MySqlParameter("@JobTypeID", objJobs.JobTypeID);
                    MySqlParameter par12 = new MySqlParameter("@Deleted", objJobs.Deleted);
                    // A new job gets the current time for both CreatedOn and ModifiedOn.
                    MySqlParameter par13 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    MySqlParameter par14 = new MySqlParameter("@CreatedBy", objJobs.CreatedBy);
                    MySqlParameter par15 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    if(string.IsNullOrEmpty(Convert.ToString(objJobs.ModifiedBy)))
                    {
                        objJobs.ModifiedBy = 0;
                    }
                    MySqlParameter par16 = new MySqlParameter("@ModifiedBy", objJobs.ModifiedBy);
                    MySqlParameter par17 = new MySqlParameter("@ClientID", objJobs.ClientID);
                    MySqlParameter par18 = new MySqlParameter("@JobType", objJobs.JobType);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13, par14, par15, par16, par17, par18 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveJobProfile " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Asiign tasks to job
        /// </summary>
        /// <param name="objJobs"></param>
        /// <param name="lstoftasks"></param>
        /// <returns></returns>
        public bool SaveTasks(JobsModel objJobs,List<PreTasksModel> lstoftasks)
        {
            // Inserts one Tasks row per pre-task, each on its own connection. Every insert
            // overwrites status, so the result reflects the last pre-task in the list. An empty
            // list returns false without touching the database.
            var status = false;
            var cnt = 0;
            // Every task is inserted with AssignedUserID 0.
            var usrid = 0;
            foreach (var listoftasks in lstoftasks)
            {
                string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                try
                {
                    using (conn)
                    {
                        conn = new MySqlConnection(connString);
                        MySqlCommand cmd = new MySqlCommand();
                        cmd.Connection = conn;
                        cmd.Connection.Open();
                        string query = string.Format("INSERT INTO Tasks (TaskName,TaskDescription,JobID,Deleted,TaskTypeID,AssignedUserID,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn,TaskStatusID,TaskStatusReason) VALUES (@TaskName,@TaskDescription,@JobID,@Deleted,@TaskTypeID,@AssignedUserID,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn,@TaskStatusID,@TaskStatusReason)");

                        cmd.CommandText = query;
                        MySqlParameter par1 = new MySqlParameter("@TaskName", listoftasks.PreTaskName);
                        MySqlParameter par2 = new MySqlParameter("@TaskDescription", listoftasks.PreTaskDescription);
                        // objJobs.JobID must already hold the job's ID before this runs;
                        // GetMaxJobIdFromJobs reads the highest JobID in the table.
                        MySqlParameter par3 = new MySqlParameter("@JobID", objJobs.JobID);
                        MySqlParameter par4 = new MySqlParameter("@Deleted", false);
                        // TaskTypeID takes the job's JobTypeID, so every task of a job shares the
                        // job's type. Name and description are copied from the template, not
                        // linked to it.
                        MySqlParameter par5 = new MySqlParameter("@TaskTypeID", objJobs.JobTypeID);
                        MySqlParameter par6 = new MySqlParameter("@AssignedUserID", usrid);
                        // CreatedBy and ModifiedBy are both the job's creator, and both timestamps
                        // are the current time.
                        MySqlParameter par7 = new MySqlParameter("@CreatedBy", objJobs.CreatedBy);
                        MySqlParameter par8 = new MySqlParameter("@CreatedOn", DateTime.Now);
                        MySqlParameter par9 = new MySqlParameter("@ModifiedBy", objJobs.CreatedBy);
                        MySqlParameter par10 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                        MySqlParameter par11 = new MySqlParameter("@TaskStatusID", MySqlDbType.Decimal);
                        MySqlParameter par12 = new MySqlParameter("@TaskStatusReason", "Blah");

                        cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12 });
                        // cnt is the number of rows this one insert wrote, 1 on success.
                        cnt = cmd.ExecuteNonQuery();
                        cmd.Connection.Close();
                        if (cnt > 0)
                        {
                            status = true;
                        }
                        else
                        {
                            status = false;
                        }



                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the loop. Tasks already inserted stay, the remaining
                    // pre-tasks are skipped, and status still holds the result of the last insert
                    // that completed.
                    commonUtils.WriteEvent("Error occured in SaveTasks " + ex.Message + ex.StackTrace, "E");
                    return status;
                }

            }

            return status;

        }
        /// <summary>
        /// Save Admin Notificatins
        /// </summary>
        /// <param name="objNotifications"></param>
        /// <returns></returns>
        public bool SaveAdminNotification(AdminNotificationsModel objNotifications)
        {
            // Copies each notification field one to one into AdminNotifications, with nothing
            // defaulted here. True when the row is written.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // The column order of this insert matches the positions GetAdminNotifications
                    // reads back, with the generated AdminNotificationsID in front.
                    string query = string.Format("INSERT INTO AdminNotifications (EmployeeName,JobName,JobTask,JobType,StartTime,EndTime,Latitude,Longitude,Reason,JobDetailID,AttachmentFilePath,ReApprove,JobNumber) VALUES (@EmployeeName,@JobName,@JobTask,@JobType,@StartTime,@EndTime,@Latitude,@Longitude,@Reason,@JobDetailID,@AttachmentFilePath,@ReApprove,@JobNumber)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@EmployeeName", objNotifications.EmployeeName);
                    MySqlParameter par2 = new MySqlParameter("@JobName", objNotifications.JobName);
                    MySqlParameter par3 = new MySqlParameter("@JobTask", objNotifications.JobTask);
                    MySqlParameter par4 = new MySqlParameter("@JobType", objNotifications.JobType);
                    MySqlParameter par5 = new MySqlParameter("@StartTime", objNotifications.StartTime);
                    MySqlParameter par6 = new MySqlParameter("@EndTime", objNotifications.EndTime);
                    MySqlParameter par7 = new MySqlParameter("@Latitude", objNotifications.Latitude);
                    MySqlParameter par8 = new MySqlParameter("@Longitude", objNotifications.Longitude);
                    MySqlParameter par9 = new MySqlParameter("@Reason", objNotifications.Reason);
                    MySqlParameter par10 = new MySqlParameter("@JobDetailID", objNotifications.JobDetailID);
                    MySqlParameter par11 = new MySqlParameter("@AttachmentFilePath", objNotifications.AttachmentFilePath);
                    MySqlParameter par12 = new MySqlParameter("@ReApprove", objNotifications.ReApprove);
                    MySqlParameter par13 = new MySqlParameter("@JobNumber", objNotifications.JobNumber);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveAdminNotification " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Gettng All User Details
        /// </summary>
        /// <returns></returns>
        public List<UsersModel> GetAllUserDetails()
        {
            // Users newest first by UserID. A failure part-way returns the users read so far, and
            // nothing in the result tells the caller it is incomplete.
            var employees = new List<UsersModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT * FROM Users order by UserID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        UsersModel model = new UsersModel();
                        // Reads fifteen columns by position: the thirteen that GetUserDetails
                        // reads, then Status and ToolIds at 13 and 14. This matches the column
                        // order of the insert in SaveEmployeeDetails.
                        model.UserID = Convert.ToInt32(reader[0]);
                        model.FirstName = reader[1].ToString();
                        model.LastName = reader[2].ToString();
                        model.RoleID = Convert.ToInt32(reader[3]);
                        model.Email = reader[4].ToString();
                        model.Password = reader[5].ToString(); 
                        model.Rate = Convert.ToDecimal(reader[6]);
                        model.SocialInsuranceNo = reader[7].ToString();
                        model.CreatedBy = Convert.ToInt32(reader[8]);
                        model.CreatedOn = Convert.ToDateTime(reader[9]);
                        model.ModifiedBy = Convert.ToInt32(reader[10]);
                        model.ModifiedOn = Convert.ToDateTime(reader[11]);
                        model.ImagePath = reader[12].ToString();
                        // A NULL column reads as DBNull, whose ToString is an empty string, so
                        // Status and ToolIds are never null here.
                        model.Status = reader[13].ToString() != null ?  reader[13].ToString() : "";
                        model.ToolIds = reader[14].ToString() != null ? reader[14].ToString() : "";
                        // count is the number of comma-separated pieces. "3,5,7" gives 3, a "0"
                        // piece is counted like any other, and an empty ToolIds still splits into
                        // one empty piece and gives 1. GetGaragedetails and GetGaragepdf skip "0"
                        // pieces when counting.
                        IEnumerable<string> toolscount = model.ToolIds.Split(',').AsEnumerable<string>();
                        model.count = toolscount.Count();
                        employees.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (employees == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in users table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetAllUserDetails " + ex.Message + ex.StackTrace, "E");
            }
            return employees;
        }
        /// <summary>
        /// Getting All Admin Notifications
        /// </summary>
        /// <returns></returns>
        public List<AdminNotificationsModel> GetAdminNotifications()
        {
            // Notifications newest first by AdminNotificationsID; a failure part-way returns those
            // read so far.
            var list = new List<AdminNotificationsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select * from AdminNotifications order by AdminNotificationsID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        AdminNotificationsModel model = new AdminNotificationsModel();
                        model.AdminNotificationsID = Convert.ToInt32(reader[0]);
                        model.EmployeeName = reader[1].ToString();
                        model.JobName = reader[2].ToString();
                        model.JobTask = reader[3].ToString();
                        model.JobType = reader[4].ToString();
                        // StartTime and EndTime must hold dates; a NULL throws and ends the read
                        // at that row.
                        model.StartTime = Convert.ToDateTime(reader[5]);
                        model.EndTime = Convert.ToDateTime(reader[6]);
                        model.Latitude = reader[7].ToString();
                        model.Longitude = reader[8].ToString();
                        model.Reason = reader[9].ToString();
                        model.JobDetailID = Convert.ToInt32(reader[10]);
                        model.AttachmentFilePath = reader[11].ToString();
                        model.ReApprove = Convert.ToInt32(reader[12]);
                        model.JobNumber = reader[13].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Admin Notifications table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetAdminNotifications " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting All Jobs
        /// </summary>
        /// <returns></returns>
        public List<JobsModel> GetJobProfileSummary()
        {
            // Every job, newest first by JobID, with all nineteen columns mapped by position. A
            // row that fails to convert ends the read, and the jobs before it are returned.
            var list = new List<JobsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select * from Jobs order by JobID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobsModel model = new JobsModel();
                        model.JobID = Convert.ToInt32(reader[0]);
                        model.JobName = reader[1].ToString();
                        model.JobNumber = reader[2].ToString();
                        model.Client = reader[3].ToString();
                        model.JobDescription = reader[4].ToString();
                        model.ContractCost = Convert.ToDecimal(reader[5]);
                        model.TimeSummaryCost = Convert.ToDecimal(reader[6]);
                        model.MaterialSummaryCost = Convert.ToDecimal(reader[7]);
                        model.OtherDescription = reader[8].ToString();
                        model.StartDate = Convert.ToDateTime(reader[9]);
                        // A NULL EndDate comes back as DBNull, whose ToString is empty, so the job
                        // gets a null EndDate instead of throwing. Every other date and number
                        // column must hold a value.
                        var endDate = reader[10].ToString();
                        if(string.IsNullOrEmpty(endDate))
                        {
                            model.EndDate = null;
                        }
                        else
                        {
                            model.EndDate = Convert.ToDateTime(reader[10]);
                        }
                       
                        model.JobTypeID = Convert.ToInt32(reader[11]);
                        model.Deleted = Convert.ToBoolean(reader[12]);
                        model.CreatedOn = Convert.ToDateTime(reader[13]);
                        model.CreatedBy = Convert.ToInt32(reader[14]);
                        model.ModifiedBy = Convert.ToInt32(reader[15]);
                        model.ModifiedOn = Convert.ToDateTime(reader[16]);
                        model.ClientID = Convert.ToInt32(reader[17]);
                        model.JobType = reader[18].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Jobs table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobProfileSummary " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Delete Job By ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteJobByJobID(int id)
        {
            // True when a job with this ID was deleted; false when none existed or the delete
            // threw.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // This statement removes only the Jobs row; Tasks, JobDetails and notification
                    // rows that carry the JobID are not deleted here.
                    string query = string.Format("DELETE FROM Jobs where JobID = @JobID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@JobID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobByJobID " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Delete Tools By ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteToolsByToolsid(int id)
        {
            // True when the tool existed and was deleted.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // Users.ToolIds is not edited, so users can keep listing the removed ID.
                    // toolnames then finds no row for it, and GetAllUnassignedToolsDetails has
                    // nothing left to remove for it.
                    string query = string.Format("DELETE FROM Tools where ToolID = @ToolID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@ToolID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteToolsByToolid " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Delete Task BY ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteTaskbyId(int id)
        {
            // Deletes one Tasks row by TaskID; this statement does not change TaskLogs rows that
            // refer to that TaskID.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("DELETE FROM Tasks where TaskID = @TaskID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@TaskID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteJobByJobID " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save Client
        /// </summary>
        /// <param name="objClient"></param>
        /// <returns></returns>
        public bool SaveClient(ClientModel objClient)
        {
            // Stores name and description with the model's CreatedBy and ModifiedBy; both
            // timestamps are the current time.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("INSERT INTO Clients (ClientName,ClientDescription,CreatedBy,CreatedOn,ModifiedBy,ModifiedOn) VALUES (@ClientName,@ClientDescription,@CreatedBy,@CreatedOn,@ModifiedBy,@ModifiedOn)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@ClientName", objClient.ClientName);
                    MySqlParameter par2 = new MySqlParameter("@ClientDescription", objClient.ClientDescription);
                    MySqlParameter par3 = new MySqlParameter("@CreatedBy", objClient.CreatedBy);
                    MySqlParameter par4 = new MySqlParameter("@CreatedOn", DateTime.Now);
                    MySqlParameter par5 = new MySqlParameter("@ModifiedBy", objClient.ModifiedBy);
                    MySqlParameter par6 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveClient " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save Tools
        /// </summary>
        /// <param name="objModel"></param>
        /// <returns></returns>
        public bool SaveTools(ToolsModel objModel)
        {
            // Inserts one Tools row with both timestamps set to now. InventryNumber is not checked
            // here; CheckExistedInventryNumber counts tools that already use the number.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("INSERT INTO Tools (ToolName,ToolSerialNumber,CreatedDate,ModifiedDate,CreatedBy,Name,InventryNumber,ToolType) VALUES(@ToolName,@ToolSerialNumber,@CreatedDate,@ModifiedDate,@CreatedBy,@Name,@InventryNumber,@ToolType)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@ToolName", objModel.ToolName);
                    MySqlParameter par2 = new MySqlParameter("@ToolSerialNumber", objModel.ToolSerialNumber);
                    MySqlParameter par3 = new MySqlParameter("@CreatedDate", DateTime.Now);
                    MySqlParameter par4 = new MySqlParameter("@ModifiedDate", DateTime.Now);
                    MySqlParameter par5 = new MySqlParameter("@CreatedBy", objModel.CreatedBy);
                    MySqlParameter par6 = new MySqlParameter("@Name", objModel.Name);
                    MySqlParameter par7 = new MySqlParameter("@InventryNumber", objModel.InventryNumber);
                    MySqlParameter par8 = new MySqlParameter("@ToolType", objModel.ToolType);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SaveTools " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Save PreTasks
        /// </summary>
        /// <param name="objPreTasks"></param>
        /// <returns></returns>
        public bool SavePreTasks(PreTasksModel objPreTasks)
        {
            // Inserts one PreTasks template. The number is stored as given; CheckExistedTaskNumber
            // counts templates that already use it.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("INSERT INTO PreTasks (PreTaskNumber,PreTaskName,PreTaskDescription,CreatedDate,JobTypeID) VALUES (@PreTaskNumber,@PreTaskName,@PreTaskDescription,@CreatedDate,@JobTypeID)");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@PreTaskNumber", objPreTasks.PreTaskNumber);
                    MySqlParameter par2 = new MySqlParameter("@PreTaskName", objPreTasks.PreTaskName);
                    MySqlParameter par3 = new MySqlParameter("@PreTaskDescription", objPreTasks.PreTaskDescription);
                    MySqlParameter par4 = new MySqlParameter("@CreatedDate", DateTime.Now);
                    MySqlParameter par5 = new MySqlParameter("@JobTypeID", objPreTasks.JobTypeID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in SavePreTasks" + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Pagination Clients
        /// </summary>
        /// <returns></returns>
        public List<ClientModel> GetAllClientDetails()
        {
            // Every client newest first, with all seven columns. CreatedBy, ModifiedBy and both
            // dates must hold values, or the read stops at that row.
            var list = new List<ClientModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select * from Clients order by ClientID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        ClientModel model = new ClientModel();
                        model.ClientID = Convert.ToInt32(reader[0]);
                        model.ClientName = reader[1].ToString();
                        model.ClientDescription = reader[2].ToString();
                        model.CreatedBy = Convert.ToInt32(reader[3]);
                        model.CreatedOn = Convert.ToDateTime(reader[4]);
                        model.ModifiedBy = Convert.ToInt32(reader[5]);
                        model.ModifiedOn = Convert.ToDateTime(reader[6]);
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Client table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetAllClientDetails " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// All Tools
        /// </summary>
        /// <returns></returns>
        public List<ToolsModel> GetAllToolsDetails()
        {
            // All tools, in the order the database returns them, with five of their columns.
            var list = new List<ToolsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                conn = new MySqlConnection(connString);
                // The column list is explicit, so the indexes below follow it. ToolSerialNumber is
                // column 2 and InventryNumber column 3, the reverse of the order used by
                // GetToolsDetailsById and toolnames.
                var query = "SELECT ToolID,ToolName,ToolSerialNumber,InventryNumber,ToolType FROM Tools";
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;

                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    ToolsModel model = new ToolsModel();
                    model.ToolID = Convert.ToInt32(reader[0]);
                    model.ToolName = reader[1].ToString();
                    model.ToolSerialNumber = reader[2].ToString();
                    // InventryNumber must be numeric and not NULL. One bad row stops the read, and
                    // the tools before it are returned.
                    model.InventryNumber = Convert.ToInt32(reader[3]);
                    model.ToolType = reader[4].ToString();
                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("Data not Exist in tools table", "I");
                }


            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetAllToolsDetails " + ex.Message + ex.StackTrace, "E");
            }

            return list;
        }

        
        /// <summary>
        /// All Tools Which Are not Assigned to User
        /// </summary>
        /// <param name="allTools"></param>
        /// <param name="userTools"></param>
        /// <returns></returns>
        public List<ToolsModel> GetAllUnassignedToolsDetails(List<ToolsModel> allTools = null, List<UsersModel> userTools = null)
        {
            // Either list can be passed in to save a query. When omitted, each is loaded from
            // GetAllToolsDetails or GetUserTools on its own connection.
            if (allTools == null)
                allTools = GetAllToolsDetails();

            if (userTools == null)
                userTools = GetUserTools();

            // Removes from allTools, in place, each tool whose ID appears in any user's
            // TooldsArray, so a list passed in by the caller is changed too. Example: tools 1, 2
            // and 3 with users holding "2" and "3,9" leave only tool 1, and the unknown ID 9 is
            // ignored. If GetUserTools stopped early on a bad ToolIds value, tools held by the
            // users it never reached stay in the result.
            foreach (var user in userTools)
            {
                foreach (var toolId in user.TooldsArray)
                {
                    // FirstOrDefault picks the first tool with that ID. Once it has been removed,
                    // a repeated ID finds nothing and the null check skips it.
                    var result = allTools.FirstOrDefault(aut => aut.ToolID == toolId);
                    if (result != null)
                        allTools.Remove(result);
                }
            }

            return allTools;
        }
        /// <summary>
        /// Getting Job Profile By ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public JobsModel GetJobProfileById(int id)
        {
            // Stays null when no job has this ID or when the query fails before a row is read.
            JobsModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select * from Jobs where JobID = @JobID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@JobID", id);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                // JobID picks at most one row, so the model holds that job's full record in the
                // same nineteen-column layout as GetJobProfileSummary.
                while (reader.Read())
                {
                    model = new JobsModel();
                    model.JobID = Convert.ToInt32(reader[0]);
                    model.JobName = reader[1].ToString();
                    model.JobNumber = reader[2].ToString();
                    model.Client = reader[3].ToString();
                    model.JobDescription = reader[4].ToString();
                    model.ContractCost = Convert.ToDecimal(reader[5]);
                    model.TimeSummaryCost = Convert.ToDecimal(reader[6]);
                    model.MaterialSummaryCost = Convert.ToDecimal(reader[7]);
                    model.OtherDescription = reader[8].ToString();
                    model.StartDate = Convert.ToDateTime(reader[9]);
                    // The explicit DBNull test gives an open-ended job a null EndDate; the other
                    // columns must hold values.
                    model.EndDate = reader[10] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader[10]);
                    model.JobTypeID = Convert.ToInt32(reader[11]);
                    model.Deleted = Convert.ToBoolean(reader[12]);
                    model.CreatedOn = Convert.ToDateTime(reader[13]);
                    model.CreatedBy = Convert.ToInt32(reader[14]);
                    model.ModifiedBy = Convert.ToInt32(reader[15]);
                    model.ModifiedOn = Convert.ToDateTime(reader[16]);
                    model.ClientID = Convert.ToInt32(reader[17]);
                    model.JobType = reader[18].ToString();
                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("GetJobProfileById is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetJobProfileById " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Getting Tools By ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ToolsModel GetToolsDetailsById(int id)
        {
            // Stays null when the tool does not exist or the query fails.
            ToolsModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                // This column order puts InventryNumber at 2 and ToolSerialNumber at 3, and the
                // reads below follow it.
                string query = string.Format("Select ToolID,ToolName,InventryNumber,ToolSerialNumber,ToolType from Tools where ToolID = @ToolID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@ToolID", id);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    model = new ToolsModel();
                    model.ToolID = Convert.ToInt32(reader[0]);
                    model.ToolName = reader[1].ToString();
                    model.InventryNumber = Convert.ToInt32(reader[2]);
                    model.ToolSerialNumber = reader[3].ToString();
                    model.ToolType = reader[4].ToString();

                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("GetToolsDetailsById is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetToolsDetailsById " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Update Job Profile
        /// </summary>
        /// <param name="objJobs"></param>
        /// <returns></returns>
        public bool UpdateJobProfile(JobsModel objJobs)
        {
            // Normalises objJobs in place according to job type before binding, so the caller's
            // model carries the zeroed fields afterwards.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // JobNumber, Deleted, CreatedBy and CreatedOn are not in the SET list and keep
                    // their stored values.
                    string query = string.Format("UPDATE Jobs SET JobName = @JobName, Client = @Client ,JobDescription = @JobDescription,ContractCost = @ContractCost,TimeSummaryCost = @TimeSummaryCost,MaterialSummaryCost = @MaterialSummaryCost,OtherDescription=@OtherDescription,StartDate = @StartDate,EndDate = @EndDate,JobTypeID = @JobTypeID,ModifiedOn = @ModifiedOn,ModifiedBy = @ModifiedBy,ClientID = @ClientID,JobType=@JobType WHERE JobID = @JobID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@JobName", objJobs.JobName);
                    MySqlParameter par2 = new MySqlParameter("@Client", objJobs.Client);
                    MySqlParameter par3 = new MySqlParameter("@JobDescription", objJobs.JobDescription);
                    // Which figures survive depends on JobTypeID. Traced through the four tests:
                    // type 1 zeroes ContractCost and sets OtherDescription to "NullData". Type 2
                    // zeroes TimeSummaryCost and MaterialSummaryCost and sets "NullData". Type 3
                    // zeroes all three costs and keeps OtherDescription. Any other type keeps
                    // everything as given.
                    if (objJobs.JobTypeID == 1 || objJobs.JobTypeID == 3)
                    {
                        objJobs.ContractCost = 0;
                    }
                    MySqlParameter par4 = new MySqlParameter("@ContractCost", objJobs.ContractCost);
                    if (objJobs.JobTypeID == 2 || objJobs.JobTypeID == 3)
                    {
                        objJobs.TimeSummaryCost = 0;
                    }
                    MySqlParameter par5 = new MySqlParameter("@TimeSummaryCost", objJobs.TimeSummaryCost);
                    if (objJobs.JobTypeID == 2 || objJobs.JobTypeID == 3)
                    {
                        objJobs.MaterialSummaryCost = 0;
                    }
                    MySqlParameter par6 = new MySqlParameter("@MaterialSummaryCost", objJobs.MaterialSummaryCost);
                    if (objJobs.JobTypeID == 1 || objJobs.JobTypeID == 2)
                    {
                        objJobs.OtherDescription = "NullData";
                    }
                    MySqlParameter par7 = new MySqlParameter("@OtherDescription", objJobs.OtherDescription);
                    MySqlParameter par8 = new MySqlParameter("@StartDate", objJobs.StartDate);
                    MySqlParameter par9 = new MySqlParameter("@EndDate", objJobs.EndDate);
                    MySqlParameter par10 = new MySqlParameter("@JobTypeID", objJobs.JobTypeID);
                    MySqlParameter par11 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    // Convert.ToString yields an empty string for a null ModifiedBy, which is then
                    // stored as 0.
                    if (string.IsNullOrEmpty(Convert.ToString(objJobs.ModifiedBy)))
                    {
                        objJobs.ModifiedBy = 0;
                    }
                    MySqlParameter par12 = new MySqlParameter("@ModifiedBy", objJobs.ModifiedBy);
                    MySqlParameter par13 = new MySqlParameter("@ClientID", objJobs.ClientID);
                    MySqlParameter par14 = new MySqlParameter("@JobType", objJobs.JobType);
                    MySqlParameter par15 = new MySqlParameter("@JobID", objJobs.JobID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9, par10, par11, par12, par13, par14, par15 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobProfile " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update Tasks
        /// </summary>
        /// <param name="objJobs"></param>
        /// <returns></returns>
        public bool UpdateTasks(JobsModel objJobs)
        {
            // True when the job has at least one task.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // The WHERE clause matches JobID, not TaskID, so every task of the job
                    // receives the same name, description and type. updatetask changes a single
                    // task instead.
                    string query = string.Format("UPDATE Tasks SET TaskName = @TaskName, TaskDescription = @TaskDescription ,TaskTypeID = @TaskTypeID,AssignedUserID = @AssignedUserID,ModifiedBy = @ModifiedBy,ModifiedOn = @ModifiedOn,TaskStatusID = @TaskStatusID,TaskStatusReason = @TaskStatusReason WHERE JobID = @JobID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    // TaskName and TaskDescription come from the job model's JobTask and
                    // TaskDescription fields, and TaskTypeID from its JobTypeID.
                    MySqlParameter par1 = new MySqlParameter("@TaskName", objJobs.JobTask);
                    MySqlParameter par2 = new MySqlParameter("@TaskDescription", objJobs.TaskDescription);
                    MySqlParameter par3 = new MySqlParameter("@TaskTypeID", objJobs.JobTypeID);
                    MySqlParameter par4 = new MySqlParameter("@AssignedUserID", MySqlDbType.Decimal);
                    MySqlParameter par5 = new MySqlParameter("@ModifiedBy", objJobs.ModifiedBy);
                    MySqlParameter par6 = new MySqlParameter("@ModifiedOn", DateTime.Now);
                    MySqlParameter par7 = new MySqlParameter("@TaskStatusID", MySqlDbType.Decimal);
                    MySqlParameter par8 = new MySqlParameter("@TaskStatusReason", "Blah");
                    MySqlParameter par9 = new MySqlParameter("@JobID", objJobs.JobID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5, par6, par7, par8, par9 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateTasks " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting Client Name
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ClientModel GetClientNameById(int id)
        {
            // Only ClientName is filled; ClientID and the other fields of the returned model keep
            // their defaults. Null means no client has this ID.
            ClientModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select ClientName from Clients where ClientID = @ClientID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@ClientID", id);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    model = new ClientModel();
                    model.ClientName = reader[0].ToString();
                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("GetClientNameById is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetClientNameById " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Getting Tasks In Jobs
        /// </summary>
        /// <param name="Jobid"></param>
        /// <returns></returns>
        public List<TasksModel> GetTasksByJobId(int Jobid)
        {
            // Because of the inner join, an unknown JobID and a job without tasks both give an
            // empty list. Each task also carries the job's name.
            var tasks = new List<TasksModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                var query = "SELECT Tasks.TaskID,Tasks.TaskName,Tasks.TaskTypeID,Jobs.JobName,Tasks.TaskDescription FROM Jobs INNER JOIN Tasks ON Jobs.JobID = Tasks.JobID  WHERE Jobs.JobID = @JobID";
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                cmd.Parameters.AddWithValue("@JobID", Jobid);

                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    TasksModel model = new TasksModel();
                    model.TaskID = Convert.ToInt32(reader[0]);
                    model.TaskName = reader[1].ToString();
                    model.TaskTypeID = Convert.ToInt32(reader[2]);
                    model.JobName = reader[3].ToString();
                    model.TaskDescription = reader[4].ToString();
                    tasks.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (tasks == null)
                {
                    commonUtils.WriteEvent("GetTasksByJobId is null ", "I");
                    return tasks;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetTasksByJobId " + ex.Message + ex.StackTrace, "E");
                return tasks;
            }
            return tasks;
        }
        /// <summary>
        /// Update Tools Profile
        /// </summary>
        /// <param name="objTools"></param>
        /// <returns></returns>
        public bool UpdateToolsProfile(ToolsModel objTools)
        {
            // Name, CreatedBy and both dates are not in the SET list and stay as stored.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("UPDATE Tools SET ToolName = @ToolName, InventryNumber = @InventryNumber ,ToolSerialNumber = @ToolSerialNumber,ToolType = @ToolType WHERE ToolID = @ToolID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@ToolName", objTools.ToolName);
                    MySqlParameter par2 = new MySqlParameter("@InventryNumber", objTools.InventryNumber);
                    MySqlParameter par3 = new MySqlParameter("@ToolSerialNumber", objTools.ToolSerialNumber);
                    MySqlParameter par4 = new MySqlParameter("@ToolType", objTools.ToolType);
                    MySqlParameter par5 = new MySqlParameter("@ToolID", objTools.ToolID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2, par3, par4, par5 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobProfile " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting preTasks By ID
        /// </summary>
        /// <param name="PreTaskID"></param>
        /// <returns></returns>
        public PreTasksModel GetPreTasksById(int PreTaskID)
        {
            // Stays null when no template has this ID. The query selects neither PreTaskID nor
            // PreTaskNumber, so the returned model keeps its defaults for those fields.
            PreTasksModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select PreTaskName,PreTaskDescription,JobTypeID from PreTasks where PreTaskID = @PreTaskID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@PreTaskID", PreTaskID);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    model = new PreTasksModel();
                    model.PreTaskName = reader[0].ToString();
                    model.PreTaskDescription = reader[1].ToString();
                    model.JobTypeID = Convert.ToInt32(reader[2]);
                    // Only a positive JobTypeID triggers the lookup; 0 or less leaves JobTypes
                    // unset.
                    if (model.JobTypeID > 0)
                    {
                        // JobTypesListid runs while this reader is still open, on a connection of
                        // its own that it stores in the shared conn field. This method therefore
                        // closes through cmd.Connection, which still holds its own connection.
                        // JobTypesListid catches its own errors and returns an empty list on
                        // failure.
                        model.JobTypes = JobTypesListid(model.JobTypeID);
                    }
                }
                cmd.Connection.Close();

            }
            catch (Exception ex)
            {

                commonUtils.WriteEvent("Error occured in GetPreTasksById " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Getting Job Details to Aprrove
        /// </summary>
        /// <returns></returns>
        public List<JobDetailsModel> GetJobDetailsToApprove()
        {
            // Every JobDetails row, newest first, with no filter on Approval. The fifteen columns
            // are read by position, in the insert order of SaveJobDetails after JobDetailID.
            var list = new List<JobDetailsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select * from JobDetails order by JobDetailID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobDetailsModel model = new JobDetailsModel();
                        model.JobDetailID = Convert.ToInt32(reader[0]);
                        model.JobID = Convert.ToInt32(reader[1]);
                        model.MaterialName = reader[2].ToString();
                        model.MaterialDescription = reader[3].ToString();
                        model.MaterialAmount = Convert.ToDecimal(reader[4]);
                        model.AttachmentFilePath = reader[5].ToString();
                        model.CreatedBy = Convert.ToInt32(reader[6]);
                        model.CreatedOn = Convert.ToDateTime(reader[7]);
                        model.ModifiedBy = Convert.ToInt32(reader[8]);
                        model.ModifiedOn = Convert.ToDateTime(reader[9]);
                        model.JobTask = reader[10].ToString();
                        model.JobType = reader[11].ToString();
                        model.JobName = reader[12].ToString();
                        model.Approval = Convert.ToInt32(reader[13]);
                        model.TaskID = Convert.ToInt32(reader[14]);
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetailsToApprove " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting JobDetails By User ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<JobDetailsModel> GetJobDetailsByUserId(int id)
        {
            // All job details created by one user, in the order the database returns them. Only
            // the seven selected columns are filled; the rest keep their defaults.
            var list = new List<JobDetailsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select JobDetailID,JobID,JobTask,JobType,JobName,AttachmentFilePath,TaskID from JobDetails where CreatedBy = @CreatedBy";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@CreatedBy", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobDetailsModel model = new JobDetailsModel();
                        model.JobDetailID = Convert.ToInt32(reader[0]);
                        model.JobID = Convert.ToInt32(reader[1]);
                        model.JobTask = reader[2].ToString();
                        model.JobType = reader[3].ToString();
                        model.JobName = reader[4].ToString();
                        model.AttachmentFilePath = reader[5].ToString();
                        model.TaskID = Convert.ToInt32(reader[6]);
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetailsByUserId " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting Logs
        /// </summary>
        /// <returns></returns>
        public List<TaskLogsModel> JobTasksLogList()
        {
            // Every task log. A NULL in any date column throws and returns the logs read before
            // that row.
            List<TaskLogsModel> list = new List<TaskLogsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM TaskLogs");
                    MySqlCommand cmd = new MySqlCommand(query, conn);
                    cmd.Connection.Open();
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        TaskLogsModel model = new TaskLogsModel();
                        model.TaskLogID = Convert.ToInt32(reader[0]);
                        model.TaskID = Convert.ToInt32(reader[1]);
                        model.Latitude = reader[2].ToString();
                        model.Longitude = reader[3].ToString();
                        model.StartDate = Convert.ToDateTime(reader[4]);
                        model.EndDate = Convert.ToDateTime(reader[5]);
                        model.IsManualEntry = Convert.ToBoolean(reader[6]);
                        model.CreatedBy = Convert.ToInt32(reader[7]);
                        model.CreatedOn = Convert.ToDateTime(reader[8]);
                        model.ModifiedOn = Convert.ToDateTime(reader[9]);
                        model.ModifiedBy = Convert.ToInt32(reader[10]);
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in JobTasksLogList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobTasksLogList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Check exist of Job Num
        /// </summary>
        /// <param name="jobNumber"></param>
        /// <returns></returns>
        public int CheckExistedJobNumber(string jobNumber)
        {
            // Returns the number of jobs already using jobNumber, so 0 means the number is free. A
            // failed query also returns 0, which looks the same as free.
            int value = 0;
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "Select count(*) from Jobs where JobNumber = @JobNumber";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@JobNumber", jobNumber);
                    int result = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        value = result;
                    }
                    else
                    {
                        commonUtils.WriteEvent("count 0 in jobNumber (Job)", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CheckExistedJobNumber " + ex.Message + ex.StackTrace, "E");
            }
            return value;
        }
        /// <summary>
        ///  Check exist of Task Num
        /// </summary>
        /// <param name="TaskNumber"></param>
        /// <returns></returns>
        public int CheckExistedTaskNumber(string TaskNumber)
        {
            // Same count as CheckExistedJobNumber, against PreTasks.PreTaskNumber; 0 means free or
            // failed.
            int value = 0;
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "Select count(*) from PreTasks where PreTaskNumber = @PreTaskNumber";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@PreTaskNumber", TaskNumber);
                    int result = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        value = result;
                    }
                    else
                    {
                        commonUtils.WriteEvent("count 0 in TaskNumber (PreTasks)", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CheckExistedTaskNumber " + ex.Message + ex.StackTrace, "E");
            }
            return value;
        }
        /// <summary>
        /// GetUser Name
        /// </summary>
        /// <param name="createdBy"></param>
        /// <returns></returns>
        public string GetUserName(int createdBy)
        {
            // Returns first and last name joined by one space. An unknown UserID gives a single
            // space, and a failure gives an empty string.
            string FirstName = "";
            string LastName = "";
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select FirstName,LastName from Users where UserID = @UserID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@UserID", createdBy);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    FirstName = reader[0].ToString();
                    LastName = reader[1].ToString();
                }
                cmd.Connection.Close();
                if (FirstName == null)
                {
                    commonUtils.WriteEvent("GetUserName is null ", "I");
                    return FirstName + " " + LastName;
                }

            }
            catch (Exception ex)
            {

                commonUtils.WriteEvent("Error occured in GetUserName " + ex.Message + ex.StackTrace, "E");
                return "";
            }
            return FirstName + " " + LastName;
        }
        /// <summary>
        /// Getting JobNumber By JOb ID
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public string GetJobNumberByJobID(int jobId)
        {
            // Empty when no job has this ID or when the query fails.
            string JobNumber = "";
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select * from Jobs where JobID = @JobID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@JobID", jobId);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // In the Jobs layout that GetJobProfileById reads, column 2 of SELECT * is
                    // JobNumber.
                    JobNumber = reader[2].ToString();
                }
                cmd.Connection.Close();
                if (JobNumber == null)
                {
                    commonUtils.WriteEvent("GetJobNumberByJobID is null ", "I");
                    return JobNumber;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetJobNumberByJobID " + ex.Message + ex.StackTrace, "E");
                return "";
            }
            return JobNumber;
        }
        /// <summary>
        /// Delete Task By preTask ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteTaskProfileID(int id = 0)
        {
            // Removes one PreTasks template. Tasks made from it by SaveTasks copied its name and
            // description rather than its ID, so they keep them. The default id of 0 targets
            // PreTaskID 0.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("DELETE FROM PreTasks where PreTaskID= @PreTaskID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@PreTaskID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Delete PretaskByPreTaskProfileID " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Delete User By ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool DeleteEmployeeProfileID(int id = 0)
        {
            // Deletes only the Users row; Tasks, JobDetails and TaskLogs rows that refer to the
            // user are not changed here. CheckIsUserAssignedTask can report assigned tasks
            // beforehand.
            var status = false;

            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("DELETE FROM Users where UserID= @EmployeeID");

                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter par1 = new MySqlParameter("@EmployeeID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { par1 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in DeleteEmployeeByEmployeeID " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting all Pretasks
        /// </summary>
        /// <returns></returns>
        public List<PreTasksModel> GetAllPreTaskDetails()
        {
            int count = 0;
            var list = new List<PreTasksModel>();
            // taskslist is what the method returns; list only holds the rows read while the first
            // reader is open.
            var taskslist = new List<PreTasksModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT * FROM PreTasks order by PreTaskID DESC";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        PreTasksModel model = new PreTasksModel();
                        model.PreTaskID = Convert.ToInt32(reader[0]);
                        model.PreTaskNumber = reader[1].ToString();
                        model.PreTaskName = reader[2].ToString();
                        model.PreTaskDescription = reader[3].ToString();
                        model.CreatedDate = Convert.ToDateTime(reader[4]);
                        model.JobTypeID = Convert.ToInt32(reader[5]);
                        list.Add(model);
                        model = null;
                        count++;
                    }
                    cmd.Connection.Close();
                    // Runs after the first reader is closed. newpre is immediately replaced by
                    // pre, so both lists hold the same objects. Each pre-task receives its
                    // JobTypes from one further JobTypesListid query, so n templates cost n + 1
                    // queries. JobTypesListid catches its own errors, so a failed lookup leaves
                    // JobTypes empty and the loop goes on.
                    foreach(PreTasksModel pre in list)
                    {
                        PreTasksModel newpre = new PreTasksModel();
                        newpre = pre;
                        newpre.JobTypes = JobTypesListid(pre.JobTypeID);
                        taskslist.Add(newpre);
                    }
                   
                    if (list == null && taskslist == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Task table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetAllTaskrDetails " + ex.Message + ex.StackTrace, "E");
            }
            // If the first query fails, taskslist is still empty even when list already holds some
            // rows.
            return taskslist;
        }
        /// <summary>
        /// Update Task
        /// </summary>
        /// <param name="objpretask"></param>
        /// <returns></returns>
        public bool UpdatetaskDetails(PreTasksModel objpretask)
        {
            // Changes number, name, description and job type of one template. The new number is
            // not compared with CheckExistedTaskNumber here.
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("UPDATE PreTasks SET PreTaskNumber = @PreTaskNumber , PreTaskName = @PreTaskName , PreTaskDescription = @PreTaskDescription ,JobTypeID=@JobTypeID  where PreTaskID = @PreTaskID");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter param1 = new MySqlParameter("@PreTaskNumber", objpretask.PreTaskNumber);
                    MySqlParameter param2 = new MySqlParameter("@PreTaskName", objpretask.PreTaskName);
                    MySqlParameter param3 = new MySqlParameter("@PreTaskDescription", objpretask.PreTaskDescription);
                    MySqlParameter param4 = new MySqlParameter("@JobTypeID", objpretask.JobTypeID);
                    MySqlParameter param6 = new MySqlParameter("@PreTaskID", objpretask.PreTaskID);
                  cmd.Parameters.AddRange(new MySqlParameter[] { param1, param2, param3,param4, param6 });
                    int result = cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateUserDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Update JObdetails
        /// </summary>
        /// <param name="objJobDet"></param>
        /// <returns></returns>
        public bool updatedsupervisordetails(JobDetailsModel objJobDet)
        {
            // Runs two updates on one command and connection: first the JobDetails row, then the
            // TaskLogs row with the same number. True only when both match a row.
            var id = objJobDet.JobDetailID;
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("UPDATE JobDetails SET JobName = @JobName, JobTask =@JobTask , JobType = @JobType,Approval=@Approval,TaskID=@TaskID where JobDetailID = @JobDetailID ");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@JobName", objJobDet.JobName);
                    MySqlParameter param2 = new MySqlParameter("@JobTask", objJobDet.JobTask);
                    MySqlParameter param3 = new MySqlParameter("@JobType", objJobDet.JobType);
                    MySqlParameter param4 = new MySqlParameter("@Approval", objJobDet.Approval);
                    MySqlParameter param5 = new MySqlParameter("@TaskID", objJobDet.TaskID);
                    MySqlParameter param8 = new MySqlParameter("@JobDetailID", id);

                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param2, param3, param4, param5, param8 });
                    int result = cmd.ExecuteNonQuery();

                    // The TaskLogs update runs only after the JobDetails update matched, so an
                    // unknown JobDetailID changes neither table.
                    if (result > 0)
                    {
                        // TaskLogID is matched with the JobDetailID, relying on the equal-number
                        // pairing of the two tables that the joins in this class use.
                        string query1 = string.Format("UPDATE TaskLogs SET StartDate = @StartDate, EndDate =@EndDate  where TaskLogID = @JobsDetailID ");
                        cmd.CommandText = query1;
                        MySqlParameter param7 = new MySqlParameter("@StartDate", objJobDet.StartTime);
                        MySqlParameter param12 = new MySqlParameter("@EndDate", objJobDet.EndTime);
                        MySqlParameter param13 = new MySqlParameter("@JobsDetailID", id);
                        // The first statement's parameters are still in the collection. The new
                        // names differ from them, so both sets sit side by side, and the second
                        // statement refers only to its own three.
                        cmd.Parameters.AddRange(new MySqlParameter[] { param7, param12, param13 });
                        int res1 = cmd.ExecuteNonQuery();

                        // If no log has this number, false is returned even though the JobDetails
                        // change has already been written and stays in place.
                        if (res1 > 0)
                        {
                            status = true;
                            cmd.Connection.Close();
                        }
                        else
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in UpdateJobDetails " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting All tasks with Tasklogs and users
        /// </summary>
        /// <returns></returns>
        public List<JobDetailsModel> GetJobDetailsToApprovewithtasklogs()
        {
            // Joins each job detail to its log and its creator. A job detail with no log of the
            // same number, or whose creator no longer exists, is left out.
            var list = new List<JobDetailsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    // TaskLogs is joined on TaskLogID = JobDetailID, not on TaskID, so the pairing
                    // depends on the two rows sharing a number.
                    var query = "SELECT JobDetails.JobDetailID,JobDetails.AttachmentFilePath,JobDetails.JobTask,JobDetails.JobName,JobDetails.JobType,JobDetails.Approval,JobDetails.TaskID,TaskLogs.StartDate,TaskLogs.EndDate,Users.FirstName,Users.LastName FROM ((JobDetails INNER JOIN TaskLogs ON JobDetails.JobDetailID= TaskLogs.TaskLogID) INNER JOIN Users On JobDetails.CreatedBy= Users.UserID)";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobDetailsModel model = new JobDetailsModel();
                        model.JobDetailID = Convert.ToInt32(reader[0]);
                        model.AttachmentFilePath = reader[1].ToString();
                        model.JobTask = reader[2].ToString();
                        model.JobName = reader[3].ToString();
                        model.JobType = reader[4].ToString();
                        model.Approval = Convert.ToInt32(reader[5]);
                        model.TaskID = Convert.ToInt32(reader[6]);
                        model.StartTime = Convert.ToDateTime(reader[7]);
                        model.EndTime = Convert.ToDateTime(reader[8]);
                        model.UserName = reader[9].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails/Tasklogs/Users table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetailsToApprovewithtasklogs " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting Job type ids
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<JobTypesModel> JobTypesListid(int id)
        {
            // Normally zero or one entry, since JobTypeID filters the table. GetPreTasksById calls
            // it while that method's reader is open, and it replaces the shared conn field with
            // its own connection.
            List<JobTypesModel> list = new List<JobTypesModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    string query = string.Format("Select * FROM JobTypes where JobTypeID=@jobtypeID ");
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter parameter = new MySqlParameter("@jobtypeID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        JobTypesModel model = new JobTypesModel();
                        model.JobTypeID = Convert.ToInt32(reader[0]);
                        model.JobType = reader[1].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("No data in JobTypesList ", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in JobTypesList " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// String to Int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static IEnumerable<int> StringToIntList(string str)
        {
            // Lazily turns a comma-separated list into integers, skipping pieces that do not
            // parse. For example, "4,a,,7" yields 4 and 7, and null or "" yields nothing.
            // int.TryParse accepts surrounding spaces, so "4, 7" also yields 4 and 7.
            if (string.IsNullOrEmpty(str)) yield break;
            foreach (var s in str.Split(','))
            {
                int num;
                if (int.TryParse(s, out num)) yield return num;
            }
        }
        /// <summary>
        /// Lists every user with combined name, creation date, tool IDs and return date, with count
        /// holding the number of tools held. A failure part-way returns the users read so far.
        /// </summary>
        public List<UsersModel> GetGaragedetails()
        {
            var employees = new List<UsersModel>();            
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT Users.UserID,Users.FirstName,Users.LastName,Users.CreatedOn,Users.ToolIds,Users.RetunDate FROM Users";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        UsersModel model = new UsersModel();
                        model.UserID = Convert.ToInt32(reader[0]);
                        var FirstName = reader[1].ToString();
                        var LastName = reader[2].ToString();
                        // First and last names are joined without a space, as in GetGaragdtls,
                        // Getusers, the reports and GetGaragepdf; GetUserTools and GetUserName put
                        // a space between them.
                        model.Username = FirstName + LastName;                       
                        model.CreatedOn = Convert.ToDateTime(reader[3]);
                        model.ToolIds = reader[4].ToString();                        
                        // RetunDate must hold a date; a NULL throws and ends the read at this row.
                        model.RetunDate = Convert.ToDateTime(reader[5]);
                        IEnumerable<string> toolscount = model.ToolIds.Split(',').AsEnumerable<string>();
                        // Pieces equal to "0" are not counted: "3,0,5" gives 2 and "0" gives 0. An
                        // empty ToolIds still splits into one empty piece and gives 1.
                        model.count = toolscount.Count(s => s != "0");
                        employees.Add(model);
                    }
                    cmd.Connection.Close();
                    if (employees == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails/Tasklogs/Users table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetailsToApprovewithtasklogs " + ex.Message + ex.StackTrace, "E");
            }
            return employees;
        }
        /// <summary>
        /// Gett Tool Names
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public List<ToolsModel> toolnames(string str)
        {
            // Looks up the tools whose IDs are listed in str, in the order the database returns
            // them. Unknown IDs and non-numeric pieces are skipped.
            var list = new List<ToolsModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var toolIds = StringToIntList(str).ToList();
                    // One numbered placeholder per ID: "2,9" produces @ToolID0 and @ToolID1, and
                    // each is bound below to its value. The IN list is therefore built from
                    // placeholder names only.
                    var paramNames = toolIds.Select((toolId, index) => "@ToolID" + index).ToList();
                    // With no IDs the list becomes IN (NULL), which matches no row. An empty or
                    // null str therefore gives an empty list without a syntax error.
                    var query = "SELECT ToolID,ToolName,InventryNumber,ToolSerialNumber,ToolType FROM Tools WHERE ToolID IN (" + (paramNames.Count > 0 ? string.Join(",", paramNames) : "NULL") + ")";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    // Binds each placeholder to the ID at the same index, so paramNames and
                    // toolIds must keep the same length and order.
                    for (int i = 0; i < toolIds.Count; i++)
                    {
                        cmd.Parameters.AddWithValue(paramNames[i], toolIds[i]);
                    }
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        ToolsModel model = new ToolsModel();
                        model.ToolID = Convert.ToInt32(reader[0]);
                        model.ToolName = reader[1].ToString();
                        model.InventryNumber = Convert.ToInt32(reader[2]);
                        model.ToolSerialNumber = reader[3].ToString();
                        model.ToolType = reader[4].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Tools table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetTools Names" + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting all PreTasks
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public List<PreTasksModel> alltasks(string str)
        {
            // Same placeholder scheme as toolnames, applied to PreTasks. Each parsed ID gets
            // @PreTaskID0, @PreTaskID1 and so on, and an empty list becomes IN (NULL) and returns
            // nothing.
            var list = new List<PreTasksModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var preTaskIds = StringToIntList(str).ToList();
                    var paramNames = preTaskIds.Select((preTaskId, index) => "@PreTaskID" + index).ToList();
                    // The selected column order is ID, name, description, number, and the reads
                    // below follow it.
                    var query = "SELECT PreTaskID,PreTaskName,PreTaskDescription,PreTaskNumber FROM PreTasks WHERE PreTaskID IN (" + (paramNames.Count > 0 ? string.Join(",", paramNames) : "NULL") + ")";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    for (int i = 0; i < preTaskIds.Count; i++)
                    {
                        cmd.Parameters.AddWithValue(paramNames[i], preTaskIds[i]);
                    }
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        PreTasksModel model = new PreTasksModel();
                        model.PreTaskID = Convert.ToInt32(reader[0]);
                        model.PreTaskName = reader[1].ToString();
                        model.PreTaskDescription = reader[2].ToString();
                        model.PreTaskNumber = reader[3].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in pretasks table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetTools Names" + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting JobTypes b ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public JobTypesModel Getjobtype(int id)
        {
            // A single job type by ID, or null when none matches or the query fails.
            // JobTypesListid returns the same data as a list.
            JobTypesModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select * from JobTypes where JobTypeID = @JobTypeID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@JobTypeID", id);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    model = new JobTypesModel();
                    model.JobTypeID = Convert.ToInt32(reader[0]);
                    model.JobType = reader[1].ToString();
                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("Getjobtype is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Getjobtype " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Loads one user's ID, combined name and tool IDs, then resolves those IDs into tool
        /// records through toolnames.
        /// </summary>
        public UsersModel GetGaragdtls(int UserID)
        {
            // Created before the query, so an unknown UserID still returns a model rather than
            // null, with UserID left at its default and an empty Tools list.
            var employee = new UsersModel();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT UserID,FirstName,LastName,ToolIds FROM Users  WHERE UserID=@UserID";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter parameter = new MySqlParameter("@UserID", UserID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        
                        employee.UserID = Convert.ToInt32(reader[0]);
                        var FirstName = reader[1].ToString();
                        var LastName = reader[2].ToString();
                        employee.Username = FirstName + LastName;
                        employee.ToolIds = reader[3].ToString();
                        // Unlike GetGaragedetails, count includes "0" pieces, and an empty ToolIds
                        // gives 1.
                        IEnumerable<string> toolscount = employee.ToolIds.Split(',').AsEnumerable<string>();
                        employee.count = toolscount.Count();
                        
                    }
                    // toolnames runs before this method's connection is closed and stores its own
                    // connection in the shared conn field. Closing through cmd.Connection still
                    // reaches this method's connection.
                    employee.Tools = toolnames(employee.ToolIds);
                    cmd.Connection.Close();
                    if (employee == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails/Tasklogs/Users table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetails/Tasklogs/Users tablelogs " + ex.Message + ex.StackTrace, "E");
            }
            return employee;
        }
        /// <summary>
        /// Getting Tasks in job number
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<TasksModel> GetTasksInJob(int id)
        {
            // Reads Tasks directly, with no join; an unknown JobID simply matches no rows.
            var list = new List<TasksModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select TaskID,TaskName,TaskDescription FROM Tasks WHERE JobID = @JobID";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@JobID", id);
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        TasksModel model = new TasksModel();
                        model.TaskID = Convert.ToInt32(reader[0]);
                        model.TaskName = reader[1].ToString();
                        model.TaskDescription = reader[2].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in tasks table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetTasksInJob " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
        /// <summary>
        /// Getting JOb By id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public JobsModel getjobidtotools(int id)
        {
            JobsModel model = null;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;

            try
            {
                string query = string.Format("Select * from Jobs where JobID = @JobID");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter parameter = new MySqlParameter("@JobID", id);
                cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                MySqlDataReader reader = cmd.ExecuteReader();
                // JobID matches at most one row; the model stays null when none does.
                while (reader.Read())
                {
                    model = new JobsModel();
                    model.JobID = Convert.ToInt32(reader[0]);
                    model.JobName = reader[1].ToString();
                    model.JobNumber = reader[2].ToString();
                    model.Client = reader[3].ToString();
                    model.JobDescription = reader[4].ToString();
                    model.ContractCost = Convert.ToDecimal(reader[5]);
                    model.TimeSummaryCost = Convert.ToDecimal(reader[6]);
                    model.MaterialSummaryCost = Convert.ToDecimal(reader[7]);
                    model.StartDate = Convert.ToDateTime(reader[8]);
                    model.EndDate = Convert.ToDateTime(reader[9]);
                    model.JobTypeID = Convert.ToInt32(reader[10]);
                    model.Deleted = Convert.ToBoolean(reader[11]);
                    model.CreatedOn = Convert.ToDateTime(reader[12]);
                    model.CreatedBy = Convert.ToInt32(reader[13]);
                    model.ModifiedBy = Convert.ToInt32(reader[14]);
                    model.ModifiedOn = Convert.ToDateTime(reader[15]);
                    model.ClientID = Convert.ToInt32(reader[16]);
                    model.JobType = reader[17].ToString();
                }
                cmd.Connection.Close();
                if (model == null)
                {
                    commonUtils.WriteEvent("GetJobProfileById is null ", "I");
                    return model;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetJobProfileById " + ex.Message + ex.StackTrace, "E");
                return model;
            }
            return model;
        }
        /// <summary>
        /// Update Task
        /// </summary>
        /// <param name="taskid"></param>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public bool updatetask(int taskid, TasksModel tasks)
        {
            TasksModel model = new TasksModel();
            var status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // Changes the name and description of the one task picked by the taskid
                    // argument. Any TaskID inside the passed model is not used.
                    var query = "UPDATE Tasks SET  TaskName=@TaskName,TaskDescription=@TaskDescription where TaskID= @TaskID";
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    conn.Open();
                    cmd.CommandText = query;

                    MySqlParameter param1 = new MySqlParameter("@TaskName", tasks.TaskName);
                    MySqlParameter param2 = new MySqlParameter("@TaskDescription", tasks.TaskDescription);
                    MySqlParameter param3 = new MySqlParameter("@TaskID", taskid);
                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param2, param3 });
                    int result = cmd.ExecuteNonQuery();
                    conn.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in updatetaskid " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting users
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UsersModel Getusers(int id)
        {
            // Loads one user with combined name, creation and return dates and tool IDs, then
            // resolves the IDs into tool records through toolnames. An unknown UserID returns an
            // empty model rather than null.
            var employee = new UsersModel();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT Users.UserID,Users.FirstName,Users.LastName,Users.CreatedOn,Users.ToolIds,Users.RetunDate FROM Users WHERE UserID=@UserID";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@UserID", id);
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        
                        employee.UserID = Convert.ToInt32(reader[0]);
                        var FirstName = reader[1].ToString();
                        var LastName = reader[2].ToString();
                        employee.Username = FirstName + LastName;
                        employee.CreatedOn = Convert.ToDateTime(reader[3]);
                        employee.ToolIds = reader[4].ToString();
                        // RetunDate must hold a date. A NULL throws, toolnames is never reached,
                        // and the model comes back with the fields read so far and no Tools list.
                        employee.RetunDate = Convert.ToDateTime(reader[5]);
                        employee.ImagePath = employee.RetunDate.ToString();
                        IEnumerable<string> toolscount = employee.ToolIds.Split(',').AsEnumerable<string>();
                        employee.count = toolscount.Count();                        
                    }
                    employee.Tools = toolnames(employee.ToolIds);
                    cmd.Connection.Close();
                    if (employee == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in Users table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetails/Tasklogs/Users tablelogs " + ex.Message + ex.StackTrace, "E");
            }
            return employee;
        }
        /// <summary>
        /// Getting tool ids by User ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public UsersModel GetToolIdsByUserId(int UserID)
        {
            // Only UserID and ToolIds are read; an unknown UserID returns an empty model rather
            // than null.
            var employee = new UsersModel();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT UserID,ToolIds FROM Users  WHERE UserID=@UserID";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter parameter = new MySqlParameter("@UserID", UserID);
                    cmd.Parameters.AddRange(new MySqlParameter[] { parameter });
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        employee.UserID = Convert.ToInt32(reader[0]);                        
                        employee.ToolIds = reader[1].ToString();                        
                    }
                    cmd.Connection.Close();
                    if (employee == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in User table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : Users tablelogs " + ex.Message + ex.StackTrace, "E");
            }
            return employee;
        }
        /// <summary>
        /// Getting All Users With Tool
        /// </summary>
        /// <returns></returns>
        public List<UsersModel> GetUserTools()
        {
            // Every user, with a spaced full name, the raw ToolIds text and the parsed TooldsArray
            // that GetAllUnassignedToolsDetails uses.
            List<UsersModel> list = new List<UsersModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {

                string query = string.Format("Select FirstName,LastName,ToolIds from Users");
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    UsersModel model = new UsersModel();
                    var FirstName = reader[0].ToString();
                    var LastName = reader[1].ToString();
                    model.Username = FirstName + " " + LastName;
                    model.ToolIds = reader[2].ToString();
                    // IsNullOrWhiteSpace here is the string extension from
                    // Microsoft.Ajax.Utilities. An empty or blank ToolIds gives an empty array, so
                    // that user holds no tools.
                    if (!model.ToolIds.IsNullOrWhiteSpace()) 
                    {
                        // Every piece must be an integer: "4,7" gives {4, 7}. An empty piece, as
                        // in "4,,7", makes Convert.ToInt32 throw a FormatException, and the catch
                        // returns only the users read before this one.
                        int[] array = Array.ConvertAll(model.ToolIds.Split(','), Convert.ToInt32);
                        model.TooldsArray = array;
                    }
                    else model.TooldsArray = new int[] { };

                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("Getusertoolse is null ", "I");

                }

            }
            catch (Exception ex)
            {

                commonUtils.WriteEvent("Error occured in GetUserName " + ex.Message + ex.StackTrace, "E");
               
            }
            return list;
        }
        /// <summary>
        /// UPDATE USER TABLE
        /// </summary>
        /// <param name="toolids"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool UpdateToolIdsAndReturnDate(string toolids,int id)
        {
            // Stores the tool ID list as given and stamps RetunDate with the current time. True
            // when the user exists.
            bool status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    // ToolIds is written as given, so it must keep the comma-separated integer
                    // form that GetUserTools parses with Convert.ToInt32.
                    var query = "UPDATE Users SET ToolIds = @ToolIds,RetunDate=@RetunDate where  UserID= @UserID";
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter param1 = new MySqlParameter("@ToolIds", toolids);
                    // RetunDate gets the local time of the call, not a date from the caller.
                    MySqlParameter param2 = new MySqlParameter("@RetunDate", DateTime.Now);
                    MySqlParameter param4 = new MySqlParameter("@UserID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param2, param4 });
                    int result = cmd.ExecuteNonQuery();
                    conn.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Update User table " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting Daily Work HOurs
        /// </summary>
        /// <param name="jid"></param>
        /// <param name="Uid"></param>
        /// <param name="Sdate"></param>
        /// <param name="Edate"></param>
        /// <returns></returns>
        public List<DailyWorkExportModel> GetDailyworkreports(int jid,int Uid,DateTime Sdate,DateTime Edate)
        {
            // Work rows for one job detail by one user, where the job detail was created between
            // Sdate and Edate, both bounds included.
            List<DailyWorkExportModel> list = new List<DailyWorkExportModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                // jid is compared with JobDetails.JobDetailID, not JobID, and TaskLogs is joined
                // on TaskLogID. The result therefore covers one job detail and the log carrying
                // its number.
                string query = "SELECT JobDetails.JobTask,JobDetails.JobName,JobDetails.JobType,JobDetails.Approval,TaskLogs.StartDate,TaskLogs.EndDate FROM JobDetails INNER JOIN TaskLogs ON JobDetails.JobDetailID = TaskLogs.TaskLogID WHERE JobDetails.JobDetailID=@Jid AND JobDetails.CreatedBy=@Uid AND JobDetails.CreatedOn >= @Sdate AND JobDetails.CreatedOn <= @Edate";
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter par1 = new MySqlParameter("@Jid", jid);
                MySqlParameter par2 = new MySqlParameter("@Uid", Uid);
                MySqlParameter par3 = new MySqlParameter("@Sdate", Sdate);
                MySqlParameter par4 = new MySqlParameter("@Edate", Edate);
                cmd.Parameters.AddRange(new MySqlParameter[] { par1,par2,par3,par4 });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    DailyWorkExportModel model = new DailyWorkExportModel();
                    // The export model's fields are filled from differently named columns:
                    // TaskName from JobTask, Description from JobName and TMorMaterial from
                    // JobType.
                    model.TaskName = reader[0].ToString();
                    model.Description = reader[1].ToString();
                    model.TMorMaterial = reader[2].ToString();
                    model.Approve =Convert.ToInt32(reader[3]);
                    model.Startdatetime = Convert.ToDateTime(reader[4]);
                    model.Enddatetime = Convert.ToDateTime(reader[5]);
                    // Time is the span of the log: a start at 08:00 and an end at 16:30 give
                    // 08:30:00. An end before the start gives a negative span.
                    model.Time = model.Enddatetime.Subtract(model.Startdatetime);
                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("GetDailywork is null ", "I");
                    return list;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetDailywork " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        //Reports
        public List<ReportsModel> GetReports()
        {
            // The value parsed from this literal is the earliest time a DateTime can hold. An
            // EndDate equal to it counts as not given.
            var date = Convert.ToDateTime("01-01-0001 00:00:00");
            List<ReportsModel> list = new List<ReportsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                // One row per job detail that has a log with the same number, an existing creator
                // and an existing job; rows missing any of these are left out.
                string query = "SELECT JobDetails.JobName,JobDetails.JobType,JobDetails.JobTask,JobDetails.CreatedBy,JobDetails.Approval,TaskLogs.StartDate, TaskLogs.EndDate,Users.FirstName,Users.LastName ,Jobs.JobNumber FROM JobDetails INNER JOIN TaskLogs ON JobDetails.JobDetailID= TaskLogs.TaskLogID INNER JOIN Users On JobDetails.CreatedBy= Users.UserID INNER JOIN Jobs ON JobDetails.JobID=Jobs.JobID";
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    ReportsModel model = new ReportsModel();
                    model.JobName = reader[0].ToString();
                    model.JobType = reader[1].ToString();
                    model.TaskName = reader[2].ToString();
                    model.CreatedBy = Convert.ToInt32(reader[3]);
                    model.Status = Convert.ToInt32(reader[4]);
                    // Approval 1, 2, 3 and 0 map to "Approved", "Denied", "Re-Approved" and
                    // "Pending"; any other value leaves StatusString unset.
                    if (model.Status == 1)
                    {
                        model.StatusString = "Approved";
                    }
                    if (model.Status == 2)
                    {
                        model.StatusString = "Denied";
                    }
                    if (model.Status == 3)
                    {
                        model.StatusString = "Re-Approved";
                    }
                    if (model.Status == 0)
                    {
                        model.StatusString = "Pending";
                    }
                    model.StartDate = Convert.ToDateTime(reader[5]);
                    model.EndDate = Convert.ToDateTime(reader[6]);
                    // A log whose end was never given still holds the marker, so no duration is
                    // computed for it and Hours stays at its default.
                    if (model.EndDate == date)
                    {
                        model.Duration = "EndDate Not Given";
                    }
                    else
                    {
                        model.Hours = model.EndDate.Subtract(model.StartDate);
                        // Spans of more than one whole day get a unit note. An end 50 hours after
                        // the start gives Hours 2.02:00:00 and Duration "2.02:00:00
                        // days/hr/mm/ss". An end 30 hours after gives 1 day and just "1.06:00:00".
                        var days = DaysBetween(model.StartDate, model.EndDate);
                        if (days > 1)
                        {
                            model.Duration = model.Hours.ToString() + " days/hr/mm/ss";
                        }
                        else
                        {
                            model.Duration = model.Hours.ToString();
                        }
                    }
                    var FirstName = reader[7].ToString();
                    var LastName = reader[8].ToString();
                    // UserName joins first and last name without a space.
                    model.UserName = FirstName + LastName;
                    model.JobNumber = reader[9].ToString();
                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("GetDailywork is null ", "I");
                    return list;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetDailywork " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// Generate Reports
        /// </summary>
        /// <param name="Startdate"></param>
        /// <param name="Enddate"></param>
        /// <returns></returns>
        public List<ReportsModel> GenerateReports(DateTime Startdate,DateTime Enddate)
        {
            // Same rows and formatting as GetReports, limited to logs that start at or after
            // Startdate and end at or before Enddate.
            var date = Convert.ToDateTime("01-01-0001 00:00:00");
            List<ReportsModel> list = new List<ReportsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                // A log still holding the not-given end date passes the EndDate bound, since that
                // date is earlier than any Enddate. Open logs that started in range therefore
                // appear with "EndDate Not Given".
                string query = "SELECT JobDetails.JobName,JobDetails.JobType,JobDetails.JobTask,JobDetails.CreatedBy,JobDetails.Approval,TaskLogs.StartDate, TaskLogs.EndDate,Users.FirstName,Users.LastName ,Jobs.JobNumber FROM JobDetails INNER JOIN TaskLogs ON JobDetails.JobDetailID= TaskLogs.TaskLogID INNER JOIN Users On JobDetails.CreatedBy= Users.UserID INNER JOIN Jobs ON JobDetails.JobID=Jobs.JobID WHERE TaskLogs.StartDate >= @Startdate AND TaskLogs.EndDate <= @Enddate";
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter par1 = new MySqlParameter("@Startdate", Startdate);
                MySqlParameter par2 = new MySqlParameter("@Enddate", Enddate);
                cmd.Parameters.AddRange(new MySqlParameter[] { par1, par2 });
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    ReportsModel model = new ReportsModel();
                    model.JobName = reader[0].ToString();
                    model.JobType = reader[1].ToString();
                    model.TaskName = reader[2].ToString();
                    model.CreatedBy = Convert.ToInt32(reader[3]);
                    model.Status = Convert.ToInt32(reader[4]);
                    if (model.Status == 1)
                    {
                        model.StatusString = "Approved";
                    }
                    if (model.Status == 2)
                    {
                        model.StatusString = "Denied";
                    }
                    if (model.Status == 3)
                    {
                        model.StatusString = "Re-Approved";
                    }
                    if (model.Status == 0)
                    {
                        model.StatusString = "Pending";
                    }
                    model.StartDate = Convert.ToDateTime(reader[5]);
                    model.EndDate = Convert.ToDateTime(reader[6]);
                    if (model.EndDate == date)
                    {
                        model.Duration = "EndDate Not Given";
                    }
                    else
                    {
                        model.Hours = model.EndDate.Subtract(model.StartDate);
                        var days = DaysBetween(model.StartDate, model.EndDate);
                        if (days > 1)
                        {
                            model.Duration = model.Hours.ToString() + " days/hr/mm/ss";
                        }
                        else
                        {
                            model.Duration = model.Hours.ToString();
                        }
                    }
                    var FirstName = reader[7].ToString();
                    var LastName = reader[8].ToString();
                    model.UserName = FirstName + LastName;
                    model.JobNumber = reader[9].ToString();
                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("GetDailywork is null ", "I");
                    return list;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetDailywork " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        //Garage Reports Pdf
        public List<GarageDetails> GetGaragepdf()
        {
            // One entry per user with combined name, tool count, taken date and return date. A
            // failure part-way returns the entries read so far.
            var employees = new List<GarageDetails>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "SELECT Users.FirstName,Users.LastName,Users.ToolIds,Users.CreatedOn,Users.RetunDate FROM Users";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        GarageDetails model = new GarageDetails();
                        var FirstName = reader[0].ToString();
                        var LastName = reader[1].ToString();
                        model.UserName = FirstName + LastName;
                        var ToolIds = reader[2].ToString();
                        IEnumerable<string> toolscount = ToolIds.Split(',').AsEnumerable<string>();
                        // Same count rule as GetGaragedetails: "0" pieces are skipped, so "3,0,5"
                        // gives 2, and an empty ToolIds gives 1.
                        model.NumberOfTools = toolscount.Count(s => s != "0");
                        // ToolTakenDate is the user's CreatedOn, the time the Users row was
                        // inserted, and ToolReturnDate is the stored RetunDate.
                        model.ToolTakenDate = Convert.ToDateTime(reader[3]);
                        model.ToolReturnDate = Convert.ToDateTime(reader[4]);
                        employees.Add(model);

                    }
                    cmd.Connection.Close();
                    if (employees == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in JobDetails/Tasklogs/Users table", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetJobDetailsToApprovewithtasklogs " + ex.Message + ex.StackTrace, "E");
            }
            return employees;
        }
        //Hourly report
        public List<HourlyReportsModel> HourReport(int jid)
        {
            // Every log of every task in one job, each with its span as text.
            var date = Convert.ToDateTime("01-01-0001 00:00:00");
            List<HourlyReportsModel> list = new List<HourlyReportsModel>();
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                // Unlike the report queries above, TaskLogs is joined on Tasks.TaskID here. Every
                // log of a task in the job appears, and a task without logs is left out.
                string query = "SELECT Tasks.TaskID,Tasks.TaskName,TaskLogs.StartDate,TaskLogs.EndDate,Jobs.JobName,Jobs.JobType FROM Tasks INNER JOIN TaskLogs ON Tasks.TaskID= TaskLogs.TaskID INNER JOIN Jobs ON Tasks.JobID=Jobs.JobID WHERE Jobs.JobID =@Jid";
                conn = new MySqlConnection(connString);
                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = conn;
                cmd.Connection.Open();
                cmd.CommandText = query;
                MySqlParameter par1 = new MySqlParameter("@Jid", jid);
                cmd.Parameters.AddRange(new MySqlParameter[] {par1});
                MySqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    HourlyReportsModel model = new HourlyReportsModel();
                    model.TaskID = Convert.ToInt32(reader[0]);
                    model.TaskName = reader[1].ToString();
                    model.StartDate = Convert.ToDateTime(reader[2]);
                    model.EndDate = Convert.ToDateTime(reader[3]);
                    model.JobName = reader[4].ToString();
                    model.JobType = reader[5].ToString();
                    if (model.EndDate == date)
                    {
                        model.Duration = "EndDate Not Given";
                    }                    
                    else
                    {
                        model.Hours = model.EndDate.Subtract(model.StartDate);
                        var days = DaysBetween(model.StartDate, model.EndDate);
                        // Only spans under one whole day keep their length: 9 hours gives
                        // "09:00:00". At 30 hours DaysBetween gives 1, so Hours is reset to zero
                        // and Duration becomes "00:00:00". A negative span of any length also
                        // passes this test and is shown as it is.
                        if (days < 1)
                        {
                            model.Duration = model.Hours.ToString();
                        }
                        else
                        {
                            model.Hours = TimeSpan.Zero;
                            model.Duration = model.Hours.ToString();
                        }
                    }
                    list.Add(model);
                    model = null;
                }
                cmd.Connection.Close();
                if (list == null)
                {
                    commonUtils.WriteEvent("GetDailywork is null ", "I");
                    return list;
                }

            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in GetDailywork " + ex.Message + ex.StackTrace, "E");
                return list;
            }
            return list;
        }
        /// <summary>
        /// //Check inventory number
        /// </summary>
        /// <param name="InventryNumber"></param>
        /// <returns></returns>
        public int CheckExistedInventryNumber(int InventryNumber)
        {
            // Number of tools already using this inventory number. 0 means the number is free, and
            // a failed query also returns 0.
            int value = 0;
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "Select count(*) from Tools where InventryNumber = @InventryNumber";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@InventryNumber", InventryNumber);
                    int result = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.Connection.Close();
                    if (result > 0)
                    {
                        value = result;
                    }
                    else
                    {
                        commonUtils.WriteEvent("count 0 in jobNumber (Job)", "I");
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in CheckExistedJobNumber " + ex.Message + ex.StackTrace, "E");
            }
            return value;
        }

        /// <summary>
        /// Replaces a user's ToolIds and, unlike UpdateToolIdsAndReturnDate, leaves RetunDate
        /// alone. The text must keep the comma-separated integer form that GetUserTools parses.
        /// True when the user exists.
        /// </summary>
        public bool UpdatetoolsToUser(string toolids, int id)
        {
            bool status = false;
            string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
            try
            {
                using (conn)
                {
                    conn = new MySqlConnection(connString);
                    var query = "UPDATE Users SET ToolIds = @ToolIds  where  UserID= @UserID";
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    MySqlParameter param1 = new MySqlParameter("@ToolIds", toolids);
                    MySqlParameter param4 = new MySqlParameter("@UserID", id);
                    cmd.Parameters.AddRange(new MySqlParameter[] { param1, param4 });
                    int result = cmd.ExecuteNonQuery();
                    conn.Close();
                    if (result > 0)
                    {
                        status = true;
                    }
                    else
                    {
                        status = false;
                    }
                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Update User table " + ex.Message + ex.StackTrace, "E");
                return status;
            }
            return status;
        }
        /// <summary>
        /// Getting Tasks by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<TasksModel> JobIdBasedTasks(int id)
        {
            // Reads JobDetails, not Tasks: each job detail of the job gives one entry, with its
            // TaskID and with its JobTask text as TaskName. A task recorded several times appears
            // several times, and a task never recorded does not appear.
            var list = new List<TasksModel>();
            try
            {
                using (conn)
                {
                    string connString = NorvoVio.Properties.Settings.Default.ConnectionString;
                    var query = "select TaskID,JobTask FROM JobDetails WHERE JobID = @JobID";
                    conn = new MySqlConnection(connString);
                    MySqlCommand cmd = new MySqlCommand();
                    cmd.Connection = conn;
                    cmd.Connection.Open();
                    cmd.CommandText = query;
                    cmd.Parameters.AddWithValue("@JobID", id);
                    MySqlDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        TasksModel model = new TasksModel();
                        model.TaskID = Convert.ToInt32(reader[0]);
                        model.TaskName = reader[1].ToString();
                        list.Add(model);
                        model = null;
                    }
                    cmd.Connection.Close();
                    if (list == null)
                    {
                        commonUtils.WriteEvent("Data not Exist in tasks table", "I");
                    }

                }
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Exception occured in : GetTasksInJob " + ex.Message + ex.StackTrace, "E");
            }
            return list;
        }
    }
}
