/*
 * Role record holding an id, a name and a deleted flag, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace NorvoVio.Models
{
    public class RolesModel
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
        public bool Deleted { get; set; }
    }
}
