/*
 * Report row made of plain properties, with no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class ReportsModel
    {
        public string UserName { get; set; }
        public string JobName { get; set; }
        public string JobType { get; set; }
        public string JobNumber { get; set; }
        public string TaskName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Status is an int and StatusString is separate text, and nothing here maps one to the
        /// other.
        /// </summary>
        public int Status { get; set; }
        public string StatusString { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// Hours and Duration are likewise independent fields.
        /// </summary>
        public TimeSpan Hours { get; set; }
        public string Duration { get; set; }
    }
}
