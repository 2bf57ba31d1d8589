/*
 * Flat record with no logic; unset dates read as DateTime.MinValue and NumberOfTools as 0.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class GarageDetails
    {
        public string UserName { get; set; }
        public int NumberOfTools { get; set; }
        public DateTime ToolTakenDate { get; set; }
        public DateTime ToolReturnDate { get; set; }
    }
}
