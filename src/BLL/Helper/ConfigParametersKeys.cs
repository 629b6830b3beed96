/*
 * Key strings for config parameters; each constant's value equals its own name.
 */
namespace BLL.Helper
{
    public static class ConfigParametersKeys
    {
        public const string ShowEmployeesSubContracts = "ShowEmployeesSubContracts";
        public const string IsAzure = "IsAzure";
        public const string ForgotPasswordValidMinutes = "ForgotPasswordValidMinutes";
    }
}
