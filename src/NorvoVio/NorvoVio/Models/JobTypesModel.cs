using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class JobTypesModel
    {
        public int JobTypeID { get; set; }
        public string JobType { get; set; }
    }
}
