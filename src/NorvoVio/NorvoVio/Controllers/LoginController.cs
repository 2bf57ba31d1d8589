/*
 * Handles sign-in and sign-out. The POST Login trims the entered name, encrypts the password with
 * EncryptionLibrary and asks SqlHelper.GetUserDetails for a matching user; the name also serves as
 * the email when it contains '@'. On a positive user id it clears the WebTime cookie, stores the
 * user id, role, name and image path in Session, and redirects to a start page chosen by role id 1
 * to 4. LogOut abandons the session, signs out of forms authentication and sends the browser to
 * the Login action.
 */
using NorvoVio.CommonUtils;
using NorvoVio.DBhelper;
using NorvoVio.Library;
using NorvoVio.Models;
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace NorvoVio.Controllers
{
    public class LoginController : Controller
    {
        /// <summary>
        /// Both helpers are created with each controller instance and shared by its actions.
        /// </summary>
        CommonUtils.CommonUtils commonUtils = new CommonUtils.CommonUtils();

        SqlHelper sqlHelper = new SqlHelper();

        [HttpGet]

        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]

        public ActionResult Login(UsersModel ObjUsers)
        {
            try
            {
                if (!string.IsNullOrEmpty(ObjUsers.FirstName) && !string.IsNullOrEmpty(ObjUsers.Password))
                {
                    string Username = ObjUsers.FirstName.Trim();

                    // GetUserDetails receives only the encrypted text, never the plain password,
                    // so the passphrase here decides the value every login sends for comparison.
                    string Password = EncryptionLibrary.EncryptText(ObjUsers.Password, "PASSPHRASE_PLACEHOLDER");

                    string Email = "";

                    // Only input containing '@' is sent as Email; for a plain name Email stays
                    // empty and the lookup goes by Username alone.
                    if (Username.Contains("@"))
                    {
                        Email = Username;
                    }
                    
                    // Set before the credentials are checked, so it holds the typed name even when
                    // the login then fails.
                    Session["LogedUserName"] = Username;

                    UsersModel objUsersmodel = sqlHelper.GetUserDetails(Username, Password, Email);
                    if(objUsersmodel != null)
                    {
                        Session["LogedUserID"] = objUsersmodel.UserID.ToString();
                        // A returned model with a zero or negative UserID counts as a failed
                        // login; LogedUserID already holds that value, and execution falls through
                        // to the final return View() without the posted model.
                        if (objUsersmodel.UserID == 0 || objUsersmodel.UserID < 0)
                        {
                            ViewBag.errormessage = "Entered Invalid Username and Password";
                        }
                        else
                        {
                            int RoleId = objUsersmodel.RoleID;
                            remove_Anonymous_Cookies();
                            Session["RoleID"] = objUsersmodel.RoleID.ToString();
                            Session["Username"] = objUsersmodel.FirstName;
                            Session["ImagePath"] = objUsersmodel.ImagePath;
                            // Role 1 goes to admin notifications, 2 to supervisor approval, 3 to
                            // the time card and 4 to employee details, each also storing the id
                            // under its own session key; any other role gets no redirect and no
                            // message and ends at return View().
                            if (RoleId == 1)
                            {
                                Session["Admin"] = Convert.ToString(objUsersmodel.UserID);
                                return RedirectToAction("AdminNotification", "Supervisor");
                            }
                            else if (RoleId == 2)
                            {
                                Session["Supervisor"] = Convert.ToString(objUsersmodel.UserID);
                                return RedirectToAction("SupervisorApproval", "Supervisor");
                            }

                            else if (RoleId == 3)
                            {
                                Session["UserID"] = Convert.ToString(objUsersmodel.UserID);
                                return RedirectToAction("TimeCard", "TimeCard");
                            }
                            else if (RoleId == 4)
                            {
                                Session["SuperAdmin"] = Convert.ToString(objUsersmodel.UserID);
                                return RedirectToAction("EmployeeDetails", "SuperAdmin");
                            }
                        }
                          
                    }
                    else
                    {
                        ViewBag.errormessage = "Entered Invalid Username and Password";
                        return View(ObjUsers);
                    }
       
                }
                else
                {
                    ViewBag.errormessage = "Please Enter Username and Password";
                    return View(ObjUsers);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its stack trace and the user sees only a generic
                // message in the view rendered below.
                commonUtils.WriteEvent("Error occured in Login " + ex.Message + ex.StackTrace, "E");
                ViewBag.errormessage = "Error occured.. Please try again..!!!";

            }

            return View();

        }

        [HttpGet]
        public ActionResult LogOut()
        {
            try
            {
                // A failure in any of these steps is only logged, and the returned result still
                // sends the user to the Login action.
                Session.Abandon();
                FormsAuthentication.SignOut();
                FormsAuthentication.RedirectToLoginPage();
            }
            catch (Exception ex)
            {
                commonUtils.WriteEvent("Error occured in Logout " + ex.Message + ex.StackTrace, "E");
            }

            return RedirectToAction("Login", "Login");
        }

        #region
        /// <summary>
        /// NonAction keeps MVC from routing requests to this public method. An existing WebTime
        /// cookie is removed by sending a new cookie of that name whose expiry is a day in the
        /// past, which makes the browser delete it; any error is rethrown unchanged to Login's
        /// catch.
        /// </summary>
        [NonAction]
        public void remove_Anonymous_Cookies()
        {

            //Removing Anonymous identification cookies

            try
            {
                if (Request.Cookies["WebTime"] != null)
                {
                    var c = new HttpCookie("WebTime");
                    c.Expires = DateTime.Now.AddDays(-1);
                    Response.Cookies.Add(c);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion //remove_Anonymous_Cookies
    }

}
