using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Api.Authorization_Net.Helper;
using BLL.Authorization_Net;
using SharedKernel.Global_Net;

namespace BLL.Helper
{
    public static class CommonFunctions
    {
        public static bool CheckConnectionStringValid()
        {
            return ConnectionStringData.CheckConnectionStringValid(ConnectionManager.BranchConnectionString);
        }

        // base64 of the employee's image file (.png when the name has none), empty when missing
        public static string GetImagesUserNotAzure(string file)
        {
            var path = Path.Combine(ConfigurationManager.AppSettings["EmployeeImagesPhysicalPath"], WithExtension(file));
            return System.IO.File.Exists(path) ? Convert.ToBase64String(System.IO.File.ReadAllBytes(path)) : string.Empty;
        }

        public static Task<string> GetImagesUserAzure(string name)
        {
            try
            {
                return Task.FromResult(Convert.ToBase64String(ReadBlob(WithExtension(name))));
            }
            catch (Azure.RequestFailedException ex) when (ex.Status == 404)
            {
                return Task.FromResult(string.Empty);
            }
        }

        private static string WithExtension(string name) => string.IsNullOrEmpty(Path.GetExtension(name)) ? name + ".png" : name;

        // read before the request goes on: Mono's System.Web loses HttpContext.Current, which the callers
        // and ConnectionManager read, after an await that completes on another thread
        private static byte[] ReadBlob(string name) =>
            Task.Run(() => new AzureStorageManagement(AzureServicePlanEnum.Plan1).ReadFile(name)).GetAwaiter().GetResult();

        // the branch's logo, read as the client logo is read: from blob storage or the ERP folder
        public static string GetBranchLogo()
        {
            var logo = ConnectionManager.Branch?.Logo;
            if (string.IsNullOrEmpty(logo))
                return string.Empty;
            var isAzure = new HomeRepository(ConnectionManager.BranchConnectionString, (int)CommonConfiguration.CurrentLanguage).IsAzure();
            try
            {
                var bytes = isAzure
                    ? ReadBlob(logo)
                    : new LocalStorageManagement().ReadFile(Path.Combine(ConfigurationManager.AppSettings["ErpPhysicalPath"] + "Images\\", logo));
                return Convert.ToBase64String(bytes);
            }
            catch (Exception ex) when (ex is IOException || (ex as Azure.RequestFailedException)?.Status == 404)
            {
                return string.Empty;
            }
        }
    }
}
