/*
 * Plain data holder made only of auto-properties, with no logic of its own.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class AdminNotificationsModel
    {
        public int AdminNotificationsID { get; set; }
        public string EmployeeName { get; set; }
        public string JobName { get; set; }
        public string JobTask { get; set; }
        public string JobType { get; set; }
        /// <summary>
        /// StartTime and EndTime are not nullable, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so no numeric format or range is enforced here.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Reason { get; set; }
        public int JobDetailID { get; set; }
        public string AttachmentFilePath { get; set; }
        public int ReApprove { get; set; }
        public string JobNumber { get; set; }
    }
}
