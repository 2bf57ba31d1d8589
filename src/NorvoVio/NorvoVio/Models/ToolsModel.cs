/*
 * Tool record with no logic that also carries employee choices for a selection list and the ids
 * picked from it.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
namespace NorvoVio.Models
{
    public class ToolsModel
    {
        public int ToolID { get; set; }
        public string ToolName { get; set; }
        public string ToolSerialNumber { get; set; }
        public int InventryNumber { get; set; }
        public string ToolType { get; set; }
        public string Name { get; set; }
        public int CreatedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string ErrorMessage { get; set; }
        public string Erromsg { get; set; }
        public List<SelectListItem> EmployeeList { get; set; }
        /// <summary>
        /// SelectedEmployeeIds is an array and, like EmployeeList, starts as null.
        /// </summary>
        public int[] SelectedEmployeeIds { get; set; }
    }
}
