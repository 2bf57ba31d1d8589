/*
 * Home pages for the site: each action renders its default view, and About and Contact also pass a
 * short page text through ViewBag.
 */
using NorvoVio.CommonUtils;
using NorvoVio.DBhelper;
using NorvoVio.Models;
using System;
using System.Web.Mvc;

namespace NorvoVio.Controllers
{

public class HomeController : Controller
    { 
        public ActionResult Index() 
        {
               return View();
            }
        

        public ActionResult About()
        {
            // Index passes nothing to its view; only About and Contact set ViewBag.Message.
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
    }
}
