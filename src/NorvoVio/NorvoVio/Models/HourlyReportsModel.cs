/*
 * Report row made of plain properties, with no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class HourlyReportsModel
    {
        public int TaskID { get; set; }
        public string TaskName { get; set; }
        public string JobName { get; set; }
        public string JobType { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Hours (TimeSpan) and Duration (string) are independent, and nothing here keeps the text
        /// in step with the TimeSpan.
        /// </summary>
        public TimeSpan Hours { get; set; }
        public string Duration { get; set; }
        /// <summary>
        /// lstJobs is null until assigned.
        /// </summary>
        public List<JobsModel> lstJobs { get; set; }
    }
}
