/*
 * Reads the request language and a numeric storage-tier setting.
 */
using System.Configuration;
using System.Web;

namespace BLL.Helper
{
    public enum Language
    {
        Arabic = 1,
        English = 2
    }

    public static class CommonConfiguration
    {
        // the request's lang header, "ar" = Arabic
        public static Language CurrentLanguage =>
            HttpContext.Current?.Request.Headers["lang"] == "ar" ? Language.Arabic : Language.English;

        /// <summary>
        /// Parsed on every access, so a missing or non-numeric setting throws here rather than at
        /// startup.
        /// </summary>
        public static int EmployeeImagesStorageTier => int.Parse(ConfigurationManager.AppSettings["EmployeeImagesStorageTier"]);
    }
}
