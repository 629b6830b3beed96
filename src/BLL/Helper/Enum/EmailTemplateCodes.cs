/*
 * Email template codes, and mail sources sized to fit the byte logged in MailLog.
 */
namespace BLL.Helper.Enum
{
    public enum EmailTemplateCodes
    {
        ForGotPassword = 1
    }

    public enum MailSourceEnum : byte
    {
        Workflow = 1
    }
}
