/*
 * At startup, passes the global Web API configuration to WebApiConfig.Register once.
 */
using System.Web.Http;

namespace Api.Authorization_Net
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
