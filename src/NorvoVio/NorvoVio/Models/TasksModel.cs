using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class TasksModel
    {
        public int TaskID { get; set; }
        public string TaskName { get; set; }
        public string TaskDescription { get; set; }
        public int TaskTypeID { get; set; }
        public string JobName { get; set; }
    }
}
