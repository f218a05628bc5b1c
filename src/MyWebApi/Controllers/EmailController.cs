/*
 * Turns a JSON payload into localized HTML emails. SendMail reads the "email" array and processes
 * each entry in turn. It switches the thread culture to the entry's locale, deserializes the
 * entry's body as an error report and renders it through a Razor template found via
 * ResolveTemplatePath. It takes the subject from a resource expression and sends the message over
 * a default-configured SmtpClient. Any failure propagates, and messages already sent for earlier
 * entries stay sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Email.Models;
using RazorEngine;
using System.IO;
using System.Net.Sockets;

namespace MyWebAPI.Controllers
{
    public class EmailController : ApiController
    {
        [HttpPost]
        public void SendMail(JToken Payload)
        {
            try
            {
                // SelectToken returns null when "email" is absent, which then fails on ToObject.
                List<EmailModel> EmailSubscriptionsData = Payload.SelectToken("email").ToObject<List<EmailModel>>();
                foreach (EmailModel eachSubscription in EmailSubscriptionsData)
                {
                    // The culture is changed before rendering so the template and subject are
                    // produced under this entry's locale. It is not restored, so the thread keeps
                    // the last entry's culture.
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(eachSubscription.Locale);
                    System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;

                    var ErrorDetailsObject = JsonConvert.DeserializeObject<Errors>(eachSubscription.EmailBody);

                    // The template name from the payload gets ".cshtml" appended and must resolve
                    // inside the Templates folder.
                    string templateText = File.ReadAllText(ResolveTemplatePath(HttpContext.Current.Server.MapPath("~/Templates/"), eachSubscription.EmailTemplate + ".cshtml"));
                    eachSubscription.EmailBody = Razor.Parse(templateText, ErrorDetailsObject);
                    eachSubscription.EmailSubject = Razor.Parse("@MyWebAPI.Resources.Language.ErrorEmailTitle");
                    // With no arguments, SmtpClient takes host and credentials from application
                    // configuration.
                    SmtpClient smtp = new SmtpClient();
                   
                   
                    MailMessage message = new MailMessage
                    {
                        From = new MailAddress(eachSubscription.FromAddress),
                        Subject = eachSubscription.EmailSubject,
                        Body = eachSubscription.EmailBody,
                        IsBodyHtml = true
                    };
                    // Empty recipient fields are skipped; if all three are empty, Send throws for
                    // lack of recipients.
                    if (!string.IsNullOrEmpty(eachSubscription.EmailIds))
                        message.To.Add(eachSubscription.EmailIds);
                    if (!string.IsNullOrEmpty(eachSubscription.EmailIdsCC))
                        message.CC.Add(eachSubscription.EmailIdsCC);
                    if (!string.IsNullOrEmpty(eachSubscription.EmailIdsBCC))
                        message.Bcc.Add(eachSubscription.EmailIdsBCC);

                    smtp.Send(message);
                    
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Both paths are normalized before comparing. The trailing separator keeps a sibling such
        /// as "Templates2" from passing the prefix test. A name like "../x" resolves outside the
        /// base folder and throws.
        /// </summary>
        private static string ResolveTemplatePath(string templateFolder, string templateFile)
        {
            string basePath = Path.GetFullPath(templateFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(basePath, templateFile));
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Template not found.", "templateFile");
            return fullPath;
        }
    }

}
