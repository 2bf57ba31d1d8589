/*
 * Registers one Web API route, api/{controller}/{action}/{id}, which picks the action from the URL
 * and lets id be omitted.
 */
using System.Web.Http;

namespace NorvoVio
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
