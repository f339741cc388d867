/*
 * Sends one plain-text, high-priority UTF-8 email over SMTP and reports the outcome to a window by
 * posting a message. Send stores the window handle, has Prepare load recipients, sender, content
 * and server settings into one shared message and client, then sends synchronously. While the
 * pending flag is set, a call returns without sending or posting anything; that flag can also be
 * set from outside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Mail;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace PIMDaemon
{
    public static class EmailProcess
    {
        /// <summary>
        /// One message and one client are reused for every send, so Prepare must reset each field
        /// it relies on, as it does for To and CC.
        /// </summary>
        private static MailMessage msg = new MailMessage();
        private static SmtpClient client = new SmtpClient();
        private static bool prevEmailPendding = false;
        public static bool PrevEmailPendding { set => prevEmailPendding = value; }
        private static IntPtr hwnd;

        public static void Send(IntPtr hwnd, EmailPara para)
        {
            if (prevEmailPendding) return;
            string rsp = "send email successfully";

            EmailProcess.hwnd = hwnd;
            try
            {
                Prepare(para);
                // The flag is set only after Prepare succeeds and is cleared on both success and
                // failure, so a failed send does not block later calls.
                prevEmailPendding = true;
                client.Send(msg);
                prevEmailPendding = false;
            }
            catch (Exception)
            {
                prevEmailPendding = false;
                rsp = "send email failed";
            }

            // The reply text is copied to unmanaged memory, and its pointer travels as the
            // message's last argument; nothing here frees it.
            IntPtr rspIntpt = Marshal.StringToHGlobalUni(rsp);
            App_Msg.PostMessage(EmailProcess.hwnd, 1129u, 0u, rspIntpt);
        }

        private static Action<string> addToRecipient = x => msg.To.Add(x);
        private static Action<string> addCcRecipient = x => msg.CC.Add(x);

        private static void Prepare(EmailPara para)
        {
            msg.To.Clear();
            if (!string.IsNullOrEmpty(para.To))
            {
                // Each semicolon-separated piece is added as written, so "a@x;b@y" gives two
                // recipients; an add that throws is reported as a failed send.
                List<string> L = para.To.Split(';').ToList<string>();
                L.ForEach(addToRecipient);
            }

            msg.CC.Clear();
            if (!string.IsNullOrEmpty(para.CC))
            {
                List<string> L = para.CC.Split(';').ToList<string>();
                L.ForEach(addCcRecipient);
            }

            msg.From = new MailAddress(para.Account.From, para.Display, Encoding.UTF8);
            msg.Subject = para.Subject;
            msg.SubjectEncoding = Encoding.UTF8;
            msg.Body = para.Body;
            msg.BodyEncoding = Encoding.UTF8;
            msg.IsBodyHtml = false;
            msg.Priority = MailPriority.High;

            client.Host = para.Account.Host;
            client.Port = para.Account.Port;
            client.Timeout = para.Timeout;
            client.EnableSsl = para.Account.EnableSSL;
            client.DeliveryMethod = SmtpDeliveryMethod.Network;
            client.UseDefaultCredentials = false;
            client.Credentials = new System.Net.NetworkCredential(para.Account.From, para.Account.Password);
        }
    }
}
