/*
 * Configures Web API routing and formatting: attribute routes for the Route-marked actions, a
 * conventional api/{controller}/{id} fallback, and JSON for browser requests.
 */
using System.Web;
using System.Web.Http;
using System.Net.Http.Headers;


namespace MyWebApi
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API configuration and services
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
              name: "PhoneController",
              routeTemplate: "api/{controller}/{id}",
              defaults: new { id = RouteParameter.Optional }
          );

            var jsonFormatter = config.Formatters.JsonFormatter;
            // Requests that accept text/html, as browsers send, now get JSON because the JSON
            // formatter claims that type.
            jsonFormatter.SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/html"));
        }
    }
}
