/*
 * Holds one client record with audit fields and an error text slot, with no logic.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class ClientModel
    {
        public int ClientID { get; set; }
        public string ClientName { get; set; }
        public string ClientDescription { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// CreatedOn and ModifiedOn read as DateTime.MinValue when never set.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ErrorMessage { get; set; }
    }
}
