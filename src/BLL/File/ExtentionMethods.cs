/*
 * Sends one HTML mail through SmtpClient and, only after the send completes, inserts a MailLog row
 * with the To addresses, subject, user code and source byte. The result is true when both steps
 * finish and false when an SmtpException or InvalidOperationException is thrown, so a failed send
 * leaves no log row. Other exceptions propagate to the caller, including a null `to` list and
 * database errors of any other type.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Threading.Tasks;
using DALTATO.Dapper;

namespace BLL.File
{
    public static class ExtentionMethods
    {
        // sends through SmtpClient as configured in system.net/mailSettings and records the mail in MailLog
        public static async Task<bool> SendMailWithEmbeddedImagesAsync(string connectionString, List<MailAddress> to, List<MailAddress> cc,
            List<MailAddress> bcc, string subject, string body, List<Attachment> attachments, int userCode, byte source)
        {
            try
            {
                // Disposing the message at the end of this using also disposes every attachment
                // added to it, so callers cannot reuse those Attachment objects afterwards.
                using (var message = new MailMessage { Subject = subject, Body = body, IsBodyHtml = true })
                using (var client = new SmtpClient())
                {
                    // Mono's SmtpClient reads only the network settings of the configuration
                    var settings = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                    client.DeliveryMethod = settings.DeliveryMethod;
                    // This location is used only when DeliveryMethod is SpecifiedPickupDirectory.
                    client.PickupDirectoryLocation = settings.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    // An empty `to` list leaves the message with no recipients, so SendMailAsync
                    // throws InvalidOperationException and the method returns false.
                    to.ForEach(message.To.Add);
                    // cc, bcc and attachments may be null and are then skipped.
                    cc?.ForEach(message.CC.Add);
                    bcc?.ForEach(message.Bcc.Add);
                    attachments?.ForEach(message.Attachments.Add);
                    await client.SendMailAsync(message);

                    // message.To.ToString() joins the To addresses with commas. CC and BCC are not
                    // logged, and CreationDate comes from the database server's clock.
                    DapperDataLayer.Query(connectionString,
                        "INSERT INTO MailLog (ToEmails, Subject, SecurityUserCode, MailSource, CreationDate) VALUES (@ToEmails, @Subject, @SecurityUserCode, @MailSource, GETDATE())",
                        new Dictionary<string, object>
                        {
                            { "ToEmails", message.To.ToString() }, { "Subject", subject },
                            { "SecurityUserCode", userCode }, { "MailSource", source }
                        });
                }
                return true;
            }
            catch (SmtpException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
