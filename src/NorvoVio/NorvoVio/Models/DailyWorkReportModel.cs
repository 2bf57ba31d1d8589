/*
 * Pairs two lists, and both are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class DailyWorkReportModel
    {
        public List<UsersModel> lstUsers { get; set; }
        public List<JobDetailsModel> lstJobDetails { get; set; }
    }
}
