/*
 * Task template record with no logic, carrying its job type id and a list of job types to choose
 * from.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class PreTasksModel
    {
        public int PreTaskID { get; set; }
        public string PreTaskNumber { get; set; }
        public string PreTaskName { get; set; }
        public string PreTaskDescription { get; set; }
        public DateTime CreatedDate { get; set; }
        public int JobTypeID { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// JobTypes starts as null.
        /// </summary>
        public List<JobTypesModel> JobTypes { get; set; }
    }
}
