/*
 * Job record with no logic that also carries one task's fields, an edit flag, error text and lists
 * for choosing types, clients and tasks.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class JobsModel
    {
        public int JobID { get; set; }
        public string JobName { get; set; }
        public string JobNumber { get; set; }
        public string Client { get; set; }
        public string JobDescription { get; set; }
        /// <summary>
        /// The three cost fields are nullable decimals, so a missing cost stays null instead of
        /// reading as zero.
        /// </summary>
        public decimal? ContractCost { get; set; }
        public decimal? TimeSummaryCost { get; set; }
        public decimal? MaterialSummaryCost { get; set; }
        public string OtherDescription { get; set; }
        /// <summary>
        /// StartDate and EndDate are nullable, unlike CreatedOn and ModifiedOn, which read
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int JobTypeID { get; set; }
        public bool Deleted { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int ClientID { get; set; }
        public string JobType { get; set; }
        public int PreTaskID { get; set; }
        public string JobTask { get; set; }
        public string TaskDescription { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsEdit { get; set; }
        /// <summary>
        /// All four lists start as null until assigned.
        /// </summary>
        public List<JobTypesModel> JobTypes { get; set; }
        public List<ClientModel> lstClients { get; set; }
        public List<PreTasksModel> lstPreTasks { get; set; }
        public List<PreTasksModel> lstExistingTasks { get; set; }
    }
}
