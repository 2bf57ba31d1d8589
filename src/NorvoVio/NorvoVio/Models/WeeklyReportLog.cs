/*
 * Log row made of plain properties, with no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class WeeklyReportLog
    {
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Hours and Minutes are separate ints and Duration is separate text, and none of them is
        /// derived from the dates here.
        /// </summary>
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public string Duration { get; set; }
    }
}
