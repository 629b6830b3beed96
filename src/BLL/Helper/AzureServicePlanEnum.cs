/*
 * One plan, whose ToString name is used as a connection-string key.
 */
namespace BLL.Helper
{
    public enum AzureServicePlanEnum
    {
        Plan1 = 1
    }
}
