/*
 * Tests the installer's config upgrade and a full install-then-uninstall cycle in a temporary
 * folder that also serves as the desktop. The constructor creates the folder tree and the log
 * folder, deletes an old log and points XDG_DESKTOP_DIR at the folder; Dispose restores the
 * variable and deletes the log and the folder. The upgrade test writes a user config with changes
 * next to a newer default, runs UpdateConfigFile and checks which values win. The install test
 * answers the ports dialog with a timer, checks the shortcut and log, and after uninstalling
 * recreates the virtual pairs it recorded first. Run calls the protected OnBefore and OnAfter
 * steps by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using InstallProcess;
using Xunit;
using Installer = System.Configuration.Install.Installer;
using InstallContext = System.Configuration.Install.InstallContext;

namespace Tests
{
    /// <summary>Uninstall deletes every virtual COM pair of the machine: these tests run alone, after the others.</summary>
    [CollectionDefinition("Installer", DisableParallelization = true)]
    public class InstallerCollection { }

    /// <summary>The installer (002): the config upgrade of the install step, and install then uninstall on an install
    /// folder in a temporary folder that is also the desktop.</summary>
    [Collection("Installer")]
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// One pair per line, as two tab-separated names; read before uninstall so the pairs it
        /// removes can be made again.
        /// </summary>
        private const string PairsFile = "/var/tmp/vspdctl.pairs";
        /// <summary>
        /// A GUID in "N" form makes the folder unique for each test instance.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "InstallerTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The default config that ships beside the test binaries; it is the base for both the
        /// user's file and the newer default.
        /// </summary>
        private readonly string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", "Default", "Config.xml");
        // The installer logs to c:\WELTEZO_Log.txt, which MONO_IOMAP opens as c:/WELTEZO_Log.txt below the current folder.
        private readonly string log = Path.Combine(Environment.CurrentDirectory, "c:", "WELTEZO_Log.txt");
        /// <summary>
        /// The caller's desktop setting, put back by Dispose; if it was unset, setting it to null
        /// removes the variable again.
        /// </summary>
        private readonly string desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");

        public InstallerTests()
        {
            // The install expects a default config under Configs/Default of the target folder.
            Directory.CreateDirectory(Path.Combine(root, "Configs", "Default"));
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            // Clears an old log so assertions read only this test's lines; File.Delete does
            // nothing when the file is absent.
            File.Delete(log);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", root); // Mono's Desktop folder
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            File.Delete(log);
            Directory.Delete(root, true);
        }

        [Fact]
        public void Upgrade_Keeps_The_Users_Settings_And_Takes_The_Defaults_New_Ones()
        {
            // work plays the user's existing config and newer the new default it is upgraded
            // against.
            string work = Path.Combine(root, "Config.xml"), newer = Path.Combine(root, "Default.xml");
            XDocument doc = XDocument.Load(shipped);
            XElement dev = doc.Root.Element("DevConfig");
            dev.SetElementValue("F1Band", "PCS1900");
            dev.SetElementValue("Timeout", "3000");
            dev.Element("PPLDevices").Add(new XElement("Device", "127.0.0.1:5100"));
            dev.Element("FirstNodeWaitTime").Remove(); // written by a version that had none
            dev.Element("Bands").Add(new XElement("Band", new XAttribute("Type", "VBand"), new XAttribute("Name", "MyBand")));
            // Single fails the test if DCS1800 is missing or appears twice.
            XElement dcs = dev.Element("PIM").Descendants("Band").Single(b => (string)b.Attribute("Name") == "DCS1800");
            dcs.SetAttributeValue("RxLoss", "0.7");
            dcs.Element("IM3").SetAttributeValue("P1", "40");
            doc.Root.Element("AppConfig").SetElementValue("Alarm", "-95");
            doc.Save(work);
            // Reloaded from the shipped file so the default has none of the user's changes, only
            // its own Timeout and FirstNodeWaitTime.
            doc = XDocument.Load(shipped);
            doc.Root.Element("DevConfig").SetElementValue("Timeout", "6000");
            doc.Root.Element("DevConfig").SetElementValue("FirstNodeWaitTime", "800");
            doc.Save(newer);

            // Rewrites work in place, merging in the default named by DefaultFileName.
            new UpdateConfigFile(work) { DefaultFileName = newer }.DoUpdateWorkConfigFile();

            XElement up = XDocument.Load(work).Root, upDev = up.Element("DevConfig");
            // The user's band, device, alarm, band losses and custom band all survive the upgrade.
            Assert.Equal("PCS1900", (string)upDev.Element("F1Band"));
            Assert.Equal("127.0.0.1:5100", (string)upDev.Element("PPLDevices").Element("Device"));
            Assert.Equal("-95", (string)up.Element("AppConfig").Element("Alarm"));
            dcs = upDev.Element("PIM").Descendants("Band").Single(b => (string)b.Attribute("Name") == "DCS1800");
            Assert.Equal("0.7 40", dcs.Attribute("RxLoss").Value + " " + dcs.Element("IM3").Attribute("P1").Value);
            Assert.Contains(upDev.Element("Bands").Elements(), b => (string)b.Attribute("Name") == "MyBand");
            // An element missing from the user's file is taken from the default.
            Assert.Equal("800", (string)upDev.Element("FirstNodeWaitTime"));
            Assert.Equal("6000", (string)upDev.Element("Timeout")); // the default decides this one
        }

        [Fact]
        public void Install_With_Several_Ports_Then_Uninstall_Leaves_No_Shortcut()
        {
            string[] others = File.Exists(PairsFile) ? File.ReadAllLines(PairsFile) : new string[0];
            File.Copy(shipped, Path.Combine(root, "Configs", "Default", "Config.xml"));
            // Gives uninstall a pair of this test's own, whose removal the end of the test checks.
            Assert.True(VCOM.CreatePair("CNCAInstallerTest1", "CNCAInstallerTest2"));
            // A Forms timer ticks only while messages are pumped, as during the dialog's modal
            // loop; it stops once the dialog is found, so it clicks only once.
            Timer answer = new Timer { Interval = 200, Enabled = true };
            answer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.OfType<FormMPorts>().FirstOrDefault();
                if (form == null)
                    return;
                answer.Stop();
                ((RadioButton)form.Controls.Find("rtnMultipleTxPorts", true)[0]).Checked = true;
                ((Button)form.Controls.Find("bntOK", true)[0]).PerformClick();
            };

            Run("Install");
            answer.Dispose();
            string lnk = Path.Combine(root, "WELTEZO.lnk");
            string text = Encoding.Unicode.GetString(File.ReadAllBytes(lnk)); // a .lnk keeps its texts in UTF-16
            Assert.Contains(root + "\\WELTEZO.exe", text);
            // The multiple TX ports choice adds this argument to the shortcut.
            Assert.Contains("mports", text);
            Assert.True(File.Exists(Path.Combine(root, "Configs", "Config.xml"))); // the first install takes the default
            Assert.Contains("Update Config File.", File.ReadAllText(log));
            // Deleted so the last log line checked later comes from uninstall.
            File.Delete(log);
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            // A copy in a subfolder checks that uninstall removes shortcuts below the top folder
            // too.
            File.Copy(lnk, Path.Combine(root, "sub", "Copy.lnk"));

            try
            {
                Run("Uninstall");
            }
            finally
            {
                // Runs even if uninstall throws; only lines with exactly two fields are recreated.
                foreach (string[] pair in others.Select(l => l.Split('\t')).Where(p => p.Length == 2))
                    VCOM.CreatePair(pair[0], pair[1]);
            }
            Assert.Empty(Directory.GetFiles(root, "*.lnk", SearchOption.AllDirectories));
            Assert.DoesNotContain("CNCAInstallerTest1", File.ReadAllText(PairsFile));
            Assert.EndsWith(" After Uninstall", File.ReadAllLines(log).Last());
        }

        /// <summary>One custom action as the installer host runs it: a new installer with targetdir as the setup passes
        /// it (the folder and two backslashes) and the Before and After events, which Mono's Installer does not raise.</summary>
        private void Run(string action)
        {
            var installer = new OBTAFENInstaller { Context = new InstallContext() };
            // The C# literal adds two backslashes after the folder, as the setup passes targetdir.
            installer.Context.Parameters["targetdir"] = root + "\\\\";
            // For "Install" this calls OnBeforeInstall then OnAfterInstall, each with an empty
            // state table; invoking through the base method still runs the installer's override.
            foreach (string step in new[] { "OnBefore", "OnAfter" })
                typeof(Installer).GetMethod(step + action, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(installer, new object[] { new System.Collections.Hashtable() });
        }
    }
}
