/*
 * Tests of the daemon's FormLTPS window, driven in-process. For the e-mail tests, a helper loads a
 * fresh copy of the test config and points its Email section at a local netDumbster SMTP server.
 * It preloads the window's log through the private Msg2UI, then invokes the private FillEmail and
 * SendFailureEmail by reflection and pumps Windows messages until the log changes. It returns only
 * the log text added after the preloaded lines, which the tests compare alongside what the server
 * received. The last test shows the window, posts it a process id, then clicks Run and Stop,
 * waiting on log text and button state.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using netDumbster.smtp;
using OBTAFEN.Apps.Winforms.utils;
using PIMDaemon;
using Xunit;

namespace Tests
{
    /// <summary>PIMDaemon's failure e-mail: the account, To and CC of the config's Email section (FillEmail), sent by EmailProcess.</summary>
    public class DaemonTests
    {
        /// <summary>
        /// Lets reflection reach the form's non-public instance members: Msg2UI, docConfig,
        /// FillEmail and SendFailureEmail.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Sends as the daemon does after repeated failures, its log holding the lines given, to a fake SMTP server on a
        /// free port; returns what the daemon's log shows then.</summary>
        private static string SendFailureEmail(int port, string to, string cc, string logged = "")
        {
            // The config is loaded anew on each call, so the edits to Port, To and CC exist only
            // in this in-memory copy, which is handed to the form below.
            XElement config = XElement.Load(TestConfig.File);
            XElement email = config.Element("AppConfig").Element("Email");
            email.Element("Account").SetElementValue("Port", port);
            email.SetElementValue("To", to);
            email.SetElementValue("CC", cc);
            // The third test expects the part of this argument before its final language part to
            // appear in the mail subject.
            using (var form = new FormLTPS("Deamon2026-12-14_000001_English"))
            {
                Control log = form.Controls["tbxLog"];
                // Splitting on CR LF with RemoveEmptyEntries drops the empty piece after the last
                // line ending, so "a\r\nb\r\n" gives two lines, each logged as the daemon logs.
                foreach (string line in logged.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    typeof(FormLTPS).GetMethod("Msg2UI", Private).Invoke(form, new object[] { form.Handle, line });
                // Pumps messages for up to ten seconds until the log box equals the preloaded text
                // exactly, so the Substring at the end cuts off just that prefix.
                for (var until = DateTime.Now.AddSeconds(10); log.Text != logged && DateTime.Now < until;)
                    Application.DoEvents();
                typeof(FormLTPS).GetField("docConfig", Private).SetValue(form, config);
                // FillEmail runs only after docConfig has been replaced, so it reads the edited
                // port and recipients.
                typeof(FormLTPS).GetMethod("FillEmail", Private).Invoke(form, null);
                typeof(FormLTPS).GetMethod("SendFailureEmail", Private).Invoke(form, null);
                // Waits up to ten seconds for any new log text; on timeout the result is empty and
                // the caller's assertion fails.
                for (var until = DateTime.Now.AddSeconds(10); log.Text == logged && DateTime.Now < until;)
                    Application.DoEvents();
                return log.Text.Substring(logged.Length).Trim();
            }
        }

        [Fact]
        public void Failure_Email_Reaches_The_Server_With_To_And_CC()
        {
            int port = Analyser.FreePort();
            using (var server = SimpleSmtpServer.Start(port))
            {
                // Two recipients joined by ';' in the config's To arrive as one comma-separated To
                // header.
                Assert.Equal("send email successfully", SendFailureEmail(port, "ops@example.com;lab@example.com", "qa@example.com"));
                SmtpMessage mail = Assert.Single(server.ReceivedEmail);
                Assert.Contains("<pimdaemon@localhost>", mail.Headers["From"]);
                Assert.Equal("ops@example.com, lab@example.com", mail.Headers["To"]);
                Assert.Equal("qa@example.com", mail.Headers["Cc"]);
            }
        }

        [Fact]
        public void A_Doubled_Separator_In_The_Recipients_Is_Reported_As_Failed()
        {
            int port = Analyser.FreePort();
            using (var server = SimpleSmtpServer.Start(port))
            {
                // The empty entry between the doubled separators makes the send fail before
                // anything reaches the server.
                Assert.Equal("send email failed", SendFailureEmail(port, "ops@example.com;;lab@example.com", ""));
                Assert.Empty(server.ReceivedEmail);
            }
        }

        [Fact]
        public void Failure_Email_Tells_The_Run_And_What_The_Daemon_Logged()
        {
            int port = Analyser.FreePort();
            using (var server = SimpleSmtpServer.Start(port))
            {
                Assert.Equal("send email successfully", SendFailureEmail(port, "ops@example.com", "", "detect WELTEZO exceptions\r\nkill WELTEZO 4242\r\n"));
                SmtpMessage mail = Assert.Single(server.ReceivedEmail);
                Assert.Contains("Deamon2026-12-14_000001", mail.Subject);
                Assert.Contains("kill WELTEZO 4242", mail.MessageParts[0].BodyData);
            }
        }

        [Fact]
        public void Run_Is_Offered_Again_Once_A_Stopped_Run_Has_Ended()
        {
            TestSetup.Start(); // as WELTEZO, which starts the daemon, has loaded its config (and made Configs/Profiles)
            using (var form = new FormLTPS("Daemon_English"))
            {
                form.Show();
                Control run = form.Controls["btnRun"], log = form.Controls["tbxLog"];
                App_Msg.PostMessage(form.Handle, 1119, 1285, 4242); // WELTEZO tells the daemon its process id
                // Run is clicked only after the daemon has logged the pid it was sent.
                WaitFor(() => log.Text.Contains("WELTEZO pid is 4242"));
                ((Button)run).PerformClick();
                Assert.False(run.Enabled);
                // Waiting for this log line makes Stop interrupt a run already in progress.
                WaitFor(() => log.Text.Contains("estimate cycle time"));
                ((Button)form.Controls["btnStop"]).PerformClick();
                // Waits for both the stop line and the re-enabled button, since the button may
                // turn back on later than the line is logged.
                WaitFor(() => log.Text.Contains("user stop PIM sweep") && run.Enabled);
                Assert.True(run.Enabled);
            }
        }

        /// <summary>
        /// Pumps messages for up to ten seconds and returns quietly on timeout; the caller's next
        /// assertion is what reports the failure.
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            for (var until = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < until;)
                Application.DoEvents();
        }
    }
}
