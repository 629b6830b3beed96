using System.Web.Http;

namespace Api.Authorization_Net
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes: the controllers' attributes
            config.MapHttpAttributeRoutes();
        }
    }
}
