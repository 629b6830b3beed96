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

        // base64 of the employee's image file, empty when missing
        public static string GetImagesUserNotAzure(string file)
        {
            var path = Path.Combine(ConfigurationManager.AppSettings["EmployeeImagesPhysicalPath"], file);
            return System.IO.File.Exists(path) ? Convert.ToBase64String(System.IO.File.ReadAllBytes(path)) : string.Empty;
        }

        public static async Task<string> GetImagesUserAzure(string name)
        {
            if (string.IsNullOrEmpty(Path.GetExtension(name)))
                name += ".png";
            try
            {
                var bytes = await new AzureStorageManagement(AzureServicePlanEnum.Plan1).ReadFile(name);
                return Convert.ToBase64String(bytes);
            }
            catch (Azure.RequestFailedException ex) when (ex.Status == 404)
            {
                return string.Empty;
            }
        }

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
                    ? Task.Run(() => new AzureStorageManagement(AzureServicePlanEnum.Plan1).ReadFile(logo)).Result
                    : new LocalStorageManagement().ReadFile(Path.Combine(ConfigurationManager.AppSettings["ErpPhysicalPath"] + "Images\\", logo));
                return Convert.ToBase64String(bytes);
            }
            catch (Exception ex) when (ex is IOException || ex is AggregateException)
            {
                return string.Empty;
            }
        }
    }
}
