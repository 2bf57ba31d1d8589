/*
 * Renders the JobDone view with a JobDetailsModel that MVC model binding fills from the request.
 */
using System.Web;
using System.Web.Mvc;
using NorvoVio.Models;


namespace NorvoVio.Controllers
{
    public class JobDoneController : Controller
    {
        // GET: JobDone
        public ActionResult JobDone(JobDetailsModel objJobDetails)
        {
          
            return View(objJobDetails);
        }
    }
}
