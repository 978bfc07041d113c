/*
 * Static helpers that show a byte count in kilobytes, replace certain punctuation in file names
 * with underscores, and send an HTML e-mail through SmtpClient.
 */
using System;
using System.Linq;
using System.Web;
using System.Net.Mail;

namespace MVCWeb.Helpers
{
    public class FileHelper
    {
        public static string GetFileSize(double? size)
        {
            try
            {
                if (size.HasValue)
                {
                    // The value is divided by 1024 and formatted with N2, which gives two decimals
                    // and group separators in the current culture. In en-US, 1536 gives 1.50 and
                    // 2048000 gives 2,000.00.
                    return (size.Value / 1024).ToString("N2");
                }
                // A null size shows as "0".
                return "0";
            }
            catch
            {
                return string.Empty;
            }
            
        }
        public static string ConvertToSafeFilename(string filename)
        {
            // Each listed character becomes an underscore, so a?b&c.pdf becomes a_b_c.pdf. Other
            // characters, such as backslash and colon, pass through unchanged.
            filename = filename.Replace('"','_');
            filename = filename.Replace('\'','_');
            filename = filename.Replace('/', '_');
            filename = filename.Replace('?', '_');
            filename = filename.Replace('!', '_');
            filename = filename.Replace('@', '_');
            filename = filename.Replace('#', '_');
            filename = filename.Replace('$', '_');
            filename = filename.Replace('%', '_');
            filename = filename.Replace('^', '_');
            filename = filename.Replace('&', '_');
            filename = filename.Replace('*', '_');

            return filename;
        }
    }


    public class MailHelper
    {
        /// <summary>
        /// cc and bcc hold addresses separated by semicolons, and each part must parse as a
        /// MailAddress. Any exception is caught and reported as false. That includes a null cc or
        /// bcc, a bad address or a failed send.
        /// </summary>
        public static bool SendMail(string from, string to, string cc, string bcc, string subject,string msg,MailPriority priority)
        {
            try {
                using (MailMessage message = new MailMessage())
                {
                    if (cc.Length>0)
                    {
                        string[] ccEMails = cc.Split(';');
                        foreach (string m in ccEMails)
                        {
                            message.CC.Add(new MailAddress(m));
                        }
                    }
                    if (bcc.Length > 0)
                    {
                        string[] bccEMails = bcc.Split(';');
                        foreach(string m in bccEMails)
                        {
                            message.Bcc.Add(new MailAddress(m));
                        }
                    }
                    message.From = new MailAddress(from);
                    message.To.Add(new MailAddress(to));
                    message.Subject = subject;
                    message.Body = msg;
                    message.IsBodyHtml = true;
                    message.Priority = priority;

                    // The parameterless SmtpClient takes its host and port from the mailSettings
                    // section of the application configuration.
                    using (SmtpClient client = new SmtpClient())
                    {
                        client.Send(message);
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }

        }
    }
}
