/*
 * User record with no logic that also carries tool fields, a role list and error text in one
 * object.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class UsersModel
    {
        public int UserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int RoleID { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Rate is a nullable decimal, so a missing rate stays null instead of becoming 0.
        /// </summary>
        public decimal? Rate { get; set; }
        public string SocialInsuranceNo { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public string ImagePath { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// ToolIds is text while TooldsArray holds ints, and nothing here keeps the two in step.
        /// </summary>
        public string ToolIds { get; set; }
        /// <summary>
        /// RetunDate is not nullable and reads DateTime.MinValue when unset.
        /// </summary>
        public DateTime RetunDate { get; set; }
        public string ToolName { get; set; }
        public string ToolSerialNumber { get; set; }
        public string Username { get; set; }
        public string ErrorMessage { get; set; }
        public int count { get; set; }
        public int[] TooldsArray { get; set; }
        /// <summary>
        /// Tools and Roles start as null until assigned.
        /// </summary>
        public List<ToolsModel> Tools { get; set; }
        public List<RolesModel> Roles { get; set; }
    }
}
