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

        // Tasks are the same task when their TaskID is (GetTasksByJobID leaves out logged ones with Except)
        public override bool Equals(object obj)
        {
            return obj is TasksModel other && other.TaskID == TaskID;
        }

        public override int GetHashCode()
        {
            return TaskID;
        }
    }
}
