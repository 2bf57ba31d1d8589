/*
 * One timed log entry with location and audit fields, and no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class TaskLogsModel
    {
        public int TaskLogID { get; set; }
        public int TaskID { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// StartDate and EndDate are not nullable, so an unset EndDate reads DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsManualEntry { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int ModifiedBy { get; set; }
        /// <summary>
        /// Duration is stored text and is not computed from the two dates.
        /// </summary>
        public string Duration { get; set; }
    }
}
