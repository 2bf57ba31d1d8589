/*
 * Flat export row of plain properties with no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class DailyWorkExportModel
    {
        public string TaskName { get; set; }
        public string Description { get; set; }
        public DateTime Startdatetime { get; set; }
        public DateTime Enddatetime { get; set; }
        /// <summary>
        /// Time is a TimeSpan kept apart from the two date-times, and nothing here derives it from
        /// them.
        /// </summary>
        public TimeSpan Time { get; set; }
        public string TMorMaterial { get; set; }
        public int Approve { get; set; }
    }
}
