/*
 * Data holder with no logic that puts stored row fields, display names, status text, messages and
 * option lists in one object.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class JobDetailsModel
    {
        public int JobDetailID { get; set; }
        public int JobID { get; set; }
        public string MaterialName { get; set; }
        public string MaterialDescription { get; set; }
        /// <summary>
        /// MaterialAmount is decimal, so sums avoid binary floating-point rounding.
        /// </summary>
        public decimal MaterialAmount { get; set; }
        public string AttachmentFilePath { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string JobTask { get; set; }
        public string JobType { get; set; }
        public string JobName { get; set; }
        public int Approval { get; set; }
        public int TaskID { get; set; }
        public int JobTypeID { get; set; }
        public string JobNumber { get; set; }
        public string UserName { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// StartTime and EndTime are nullable, so an unset time stays null, unlike EndDate, which
        /// falls back to DateTime.MinValue.
        /// </summary>
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public DateTime EndDate { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Pending is a string and Post is a bool, and neither is tied to Status here.
        /// </summary>
        public string Pending { get; set; }
        public bool Post { get; set; }
        public string ErrorMessage { get; set; }
        public string SuccessMessage { get; set; }
        /// <summary>
        /// The four lists start as null, so code that reads them must assign or check them first.
        /// </summary>
        public List<JobTypesModel> lstJobTypes { get; set; }
        public List<JobsModel> lstJobs { get; set; }
        public List<TasksModel> lstTasks { get; set; }
        public List<UsersModel> lstUsers { get; set; }
    }
}
