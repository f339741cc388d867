/*
 * Holds the settings for one outgoing mail: recipients, subject, body, display name and timeout,
 * plus a nested account with host, port, protocol, SSL flag and sender credentials.
 */
using OBTAFEN.Platform.Classes;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    public class EmailPara
    {
        /// <summary>
        /// Starts with an empty account object, a 10000 timeout and an empty body; To, CC and
        /// Subject stay null until set.
        /// </summary>
        public EmailPara()
        {
            this.Account = new MailAccount();
            this.Timeout = 10000;
            this.Display = "tormevelap-WELTEZO";
            this.Body = string.Empty;
        }

        public MailAccount Account { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Display { get; set; }
        public int Timeout { get; set; }

        public class MailAccount
        {
            public bool EnableSSL { get; set; }
            public string Host { get; set; }
            public string From { get; set; }
            public string Password { get; set; }
            public string Protocol { get; set; }
            public int Port { get; set; }
        }
    }


}
