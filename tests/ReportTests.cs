/*
 * Tests report export, import, auto-save and merge for sweeps run by a FormMain that is never
 * shown. Open adds the Analyser's address to the config file, reloads the config, scans, points
 * all three port ids at that address and initialises. It then starts a Windows Forms timer that
 * closes message boxes and records their titles, and builds the window, puts it into Program's
 * private frmMain and calls its private initForm. The timer and the window's callbacks run only
 * while Pump calls Application.DoEvents on this thread. Private members are reached by reflection,
 * and Dispose restores the previous main window and the config defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.TaskEngine;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Tests
{
    /// <summary>Reports of sweeps run by the main window (never shown) against the stand-in: export as the Report
    /// panel calls it, import with its MD5 check, auto-save and merge. The window's own thread is this one: it is
    /// pumped while the sweep and the report threads call back.</summary>
    public class ReportTests : IClassFixture<Analyser>, IDisposable
    {
        /// <summary>
        /// This is the comma-terminated format list that SaveReport and GenReportInfo take; every
        /// format is followed by a comma.
        /// </summary>
        private const string Formats = "TXT,PDF,GIF,JPG,XLS,";
        /// <summary>
        /// Program's private static main window field; it is read into oldMain at construction and
        /// written back in Dispose.
        /// </summary>
        private static readonly FieldInfo mainField = typeof(Program).GetField("frmMain", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly FormMain oldMain = Program.MainForm;
        /// <summary>
        /// The constructor deletes this folder, so files() counts only the files written by the
        /// current test.
        /// </summary>
        private readonly string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportTests");
        private readonly Analyser analyser;
        private readonly List<string> boxes = new List<string>(); // titles of the message boxes shown
        /// <summary>
        /// A Windows Forms timer ticks on this thread only while messages are pumped.
        /// </summary>
        private System.Windows.Forms.Timer closer;
        private FormMain main;

        public ReportTests(Analyser analyser)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            this.analyser = analyser;
            TestSetup.Start();
        }

        public void Dispose()
        {
            closer?.Dispose();
            main?.Dispose();
            // This runs for every test, including those that never call Open.
            File.Delete(Path.Combine(Application.StartupPath, "PIMChart.JPG")); // the chart picture beside the test host
            mainField.SetValue(null, oldMain);
            DevicePool.Clear();
            TestConfig.Defaults();
        }

        /// <summary>The stand-in found and initialised on the configuration loaded last, then the main window set up as
        /// the program does once it is; message boxes are closed as they come.</summary>
        private void Open(Action<XDocument> edit = null)
        {
            XDocument doc = XDocument.Load(TestConfig.File);
            doc.Root.Element("DevConfig").Element("PPLDevices").Add(new XElement("Device", analyser.Address));
            edit?.Invoke(doc);
            doc.Save(TestConfig.File);
            TestConfig.Sm.LoadCfg();
            var cfg = TestConfig.Sm.DevCfg;
            TestSetup.Run(new ScanDevice());
            // All three port ids are set to the Analyser's address before Initialize reads the
            // init port.
            cfg.F1ComPortId = cfg.F2ComPortId = cfg.RXComPortId = analyser.Address;
            TestSetup.Run(new Initialize(cfg.ComPortFromUserInit));

            closer = new System.Windows.Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                // ToList copies the open forms first, because closing a box changes
                // Application.OpenForms during the loop.
                foreach (var box in Application.OpenForms.OfType<FormMsgBox>().ToList())
                {
                    boxes.Add(box.Text);
                    box.Close();
                }
            };
            closer.Start();
            main = new FormMain(IntPtr.Zero);
            mainField.SetValue(null, main);
            // initForm is private, so it is invoked through reflection.
            Call("initForm");
        }

        private object Call(string method, params object[] args) =>
            typeof(FormMain).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, args);

        private static void Pump(Func<bool> until, int seconds = 60, bool expected = true)
        {
            // Pumps messages every 20 ms until the condition holds or the given number of seconds
            // has passed, then asserts that the condition equals expected. With () => false and
            // expected false, this is a plain wait for the given time.
            for (var end = DateTime.Now.AddSeconds(seconds); !until() && DateTime.Now < end;)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Equal(expected, until());
        }

        /// <summary>The Start button, then the window's handling of the sweep's reports until the task has finished.</summary>
        private void Sweep()
        {
            bool finished = false;
            // Invokes the window's private Run method with the arguments null and true.
            Call("Run", null, true);
            // The handler is registered after Run has been called. Using |= means that once
            // Finished has been seen, the flag stays true even if later reports carry another
            // state.
            main.task.RegisterTaskEvent(r => finished |= r.TaskState == TaskState.Finished, (c, t) => { });
            Pump(() => finished);
            Pump(() => false, 1, false); // a second for what the sweep queued on this thread last
        }

        /// <summary>
        /// Gets the up-sweep points that the window would put in a report, using empty texts and
        /// every format.
        /// </summary>
        private List<PointF> UpPoints() => main.GenReportInfo("", Formats, "", "").upPIMPoints;

        [Fact]
        public void Report_Button_Exports_The_Sweep_In_Every_Format()
        {
            Open();
            Sweep();
            Directory.CreateDirectory(dir); // FormReportSetup does that before it saves
            string name = Path.Combine(dir, "rpt");
            // The chart picture is deleted first, so its presence at the end shows that this save
            // wrote it.
            File.Delete(Path.Combine(Application.StartupPath, "PIMChart.JPG"));
            main.SaveReport(name, Formats, "memo 1", "SN7");

            string txt = File.ReadAllText(name + ".txt");
            Assert.Contains("Sweep Type:Freq Sweep", txt);
            Assert.Contains("F1:1805.0MHz, START:1805.0MHz, STOP:1830.0MHz, POWER:43.0dBm", txt);
            Assert.Contains("UP Sweep Points:26", txt);
            Assert.Contains("Down Sweep Points:31", txt);
            // Every data line starts with a frequency in the 1700s, and 26 up points plus 31 down
            // points make 57 such lines.
            Assert.Equal(57, txt.Split('\n').Count(l => l.StartsWith("17")));
            Assert.Matches(@"Comments:\r?\nmemo 1\r?\n<MD5:[0-9A-F]{32}>", txt);
            using (var pdf = PdfReader.Open(name + ".pdf", PdfDocumentOpenMode.Import))
                Assert.True(pdf.PageCount > 0);
            using (var s = File.OpenRead(name + ".xls"))
            {
                var sheet = new HSSFWorkbook(s).GetSheetAt(0);
                var cells = Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r)?.GetCell(0)?.ToString() ?? "").ToList();
                // In the first sheet, the third row of column A holds the serial number passed to
                // SaveReport.
                Assert.Equal("DUT Serial NO.:SN7", cells[2]);
                Assert.Equal(57, cells.Count(c => c.StartsWith("17")));
                // The MD5 mark is the last non-empty cell of the column.
                Assert.Matches("^<MD5:[0-9A-F]{32}>$", cells.Last(c => c != ""));
            }
            // Each exported picture must actually be encoded in the format its extension names.
            foreach (var f in new[] { (".jpg", ImageFormat.Jpeg), (".gif", ImageFormat.Gif) })
                using (var img = Image.FromFile(name + f.Item1))
                    Assert.Equal(f.Item2, img.RawFormat);
            Assert.True(File.Exists(Path.Combine(Application.StartupPath, "PIMChart.JPG")));
        }

        [Fact]
        public void Report_Panel_Refuses_A_Name_Whose_Report_Exists()
        {
            Directory.CreateDirectory(dir);
            // An existing report of the name about to be entered; its content must survive the
            // click.
            File.WriteAllText(Path.Combine(dir, "rpt.txt"), "kept");
            TestConfig.Sm.AppCfg.MeasDataPath = dir;
            TestConfig.Sm.AppCfg.ReportFormat = "TXT,";
            using (var panel = new FormReportSetup(100, false))
            {
                panel.Show(); // opens in export mode
                Control Find(string name) => (Control)typeof(FormReportSetup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                Find("cbxFileName").Text = "rpt";
                ((Button)Find("btnFunc")).PerformClick();
                // A red name box and no processing indicator mean the click was refused before
                // anything was written.
                Assert.Equal(Color.Red, Find("cbxFileName").BackColor);
                Assert.False(Find("picProcessing").Visible); // no save started
            }
            Assert.Equal("kept", File.ReadAllText(Path.Combine(dir, "rpt.txt")));
        }

        [Fact]
        public void Report_Panel_Is_Ready_Again_After_A_Save_That_Failed()
        {
            Open();
            Directory.CreateDirectory(dir);
            // A file named "file" means "file/sub" cannot be created as a folder, so the save
            // fails.
            File.WriteAllText(Path.Combine(dir, "file"), "");
            FieldInfo mainHandle = typeof(Program).GetField("hwndMain", BindingFlags.NonPublic | BindingFlags.Static);
            // Reading Handle also creates the window handle that the failure message is sent to.
            mainHandle.SetValue(null, main.Handle); // as Program.Main does: the failure is told to the main window
            using (var panel = new FormReportSetup(100, false))
            {
                panel.Show();
                object Find(string name) => typeof(FormReportSetup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                typeof(FormReportSetup).GetField("locDataPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(panel, Path.Combine(dir, "file", "sub")); // a folder that cannot be made
                ((Control)Find("cbxFileName")).Text = "rpt";
                ((Button)Find("btnFunc")).PerformClick();
                // The processing indicator must go away again after the failed save.
                Pump(() => !((Control)Find("picProcessing")).Visible, 20);
            }
            // The error box then has to reach the main window; the timer records its title when it
            // closes it.
            Pump(() => boxes.Contains(main.ResStr("Msg_Error")), 20);
            mainHandle.SetValue(null, IntPtr.Zero);
        }

        [Fact]
        public void Imported_Report_Is_Drawn_Again_And_An_Edited_One_Is_Refused()
        {
            Open();
            Sweep();
            List<PointF> first = UpPoints();
            Directory.CreateDirectory(dir);
            string name = Path.Combine(dir, "rpt");
            main.SaveReport(name, "TXT,", "memo 1", "");
            string[] lines = File.ReadAllLines(name + ".txt");
            // The line for 1730.0 MHz is replaced by a different level, so the report's MD5 mark
            // no longer matches its content.
            int at = Array.FindIndex(lines, l => l.StartsWith("1730.0, "));
            lines[at] = "1730.0, -60.0";
            File.WriteAllLines(Path.Combine(dir, "edited.txt"), lines);

            Sweep();
            List<PointF> second = UpPoints();
            main.LoadReport(Path.Combine(dir, "edited.txt"));
            // Loading the edited copy shows only a warning and leaves the second sweep's points in
            // place.
            Assert.Equal(new[] { main.ResStr("Msg_Warning") }, boxes);
            Assert.Equal(second, UpPoints());

            main.LoadReport(name + ".txt");
            // The reloaded points are compared with the first sweep's points rounded to one
            // decimal, the precision the TXT report is written with.
            Assert.Equal(first.Select(p => (p.X, Math.Round(p.Y, 1, MidpointRounding.AwayFromZero))), UpPoints().Select(p => (p.X, Math.Round(p.Y, 1, MidpointRounding.AwayFromZero))));
            var chart = (MChart.MChart)typeof(FormMain).GetField("mchSweep", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
            // The chart's last memo names the imported file.
            Assert.EndsWith("rpt.txt", chart.getMemos().Last());
        }

        /// <summary>Runs of two sweeps, each saved by itself in TXT, XLS and PDF and the run merged into one report per
        /// format.</summary>
        private static void AutoSaveAndMerge(XDocument doc)
        {
            doc.Root.Element("DevConfig").Element("MeasureModePara").SetElementValue("SweepTimes", 2);
            XElement report = doc.Root.Element("AppConfig").Element("Report");
            report.SetAttributeValue("AutoSave", "True");
            report.SetAttributeValue("Merge", "True");
            // NtmsOneRpt is set to "1" together with Merge.
            report.SetAttributeValue("NtmsOneRpt", "1");
            report.SetAttributeValue("Format", "TXT,XLS,PDF,");
            report.SetAttributeValue("DataPath", "ReportTests"); // relative to the start folder; not there yet
        }

        /// <summary>
        /// Returns an empty array while auto-save has not yet created the folder.
        /// </summary>
        private string[] files() => Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];

        /// <summary>
        /// Counts the "Time Stamp:" lines, one for each sweep merged into the file.
        /// </summary>
        private static int stamps(string file) => File.ReadAllText(file).Split('\n').Count(l => l.StartsWith("Time Stamp:"));

        [Fact]
        public void Each_Sweep_Is_Saved_And_The_Run_Merged_Into_One_Report_Per_Format()
        {
            Open(AutoSaveAndMerge);
            Sweep();
            // the merged three are left (the saved ones are deleted); the TXT is merged first
            Pump(() => files().Length == 3 && files().Any(f => f.EndsWith(".txt") && stamps(f) == 2), 120);

            string txt = File.ReadAllText(files().Single(f => f.EndsWith(".txt")));
            // Each merged sweep keeps its own MD5 line, so there are two.
            Assert.Equal(2, txt.Split('\n').Count(l => l.StartsWith("<MD5:")));
            using (var s = File.OpenRead(files().Single(f => f.EndsWith(".xls"))))
            {
                var book = new HSSFWorkbook(s);
                // In the merged XLS each sweep has its own sheet, and each sheet begins with its
                // time stamp.
                Assert.Equal(2, book.NumberOfSheets);
                for (int i = 0; i < 2; i++)
                    Assert.StartsWith("Time Stamp:", book.GetSheetAt(i).GetRow(0).GetCell(0).ToString());
            }
            using (var pdf = PdfReader.Open(files().Single(f => f.EndsWith(".pdf")), PdfDocumentOpenMode.Import))
                Assert.True(pdf.PageCount >= 2);
        }

        [Fact]
        public void Remote_Runs_In_A_Row_Each_Merge_Their_Own_Reports()
        {
            Open(AutoSaveAndMerge);
            // each run's two reports merged into one per format
            Func<int, bool> merged = runs => files().Length == 3 * runs && files().Where(f => f.EndsWith(".txt")).All(f => stamps(f) == 2);
            Sweep(); // first a run of the window's Start (which also readies the chart of the never-shown window)
            Pump(() => merged(1));
            RemoteTests.Serve(c =>
            {
                RemoteTests.Ask(c[0], "port " + analyser.Address, "]");
                for (int run = 1; run <= 2; run++)
                {
                    // The sweep request is made on a pool thread, so this thread stays free to
                    // pump the window's callbacks.
                    var sweep = System.Threading.Tasks.Task.Run(() => RemoteTests.Ask(c[0], "sweep:freq", "\"run\"")); // the window's thread goes on
                    // Runs 1 and 2 have to reach 6 and then 9 merged files, which shows that each
                    // remote run merges only its own reports.
                    Pump(() => sweep.IsCompleted && merged(1 + run)); // then the runs of a client, one after the other
                }
            }, 1, main.OnTaskExecuted, main.OnCommandExecuted); // as the window's load builds the server
        }

        [Fact]
        public void Formats_And_Folder_Of_The_Report_Panel_Are_What_Auto_Save_Writes_After_A_Restart()
        {
            Open(doc =>
            {
                XElement report = doc.Root.Element("AppConfig").Element("Report");
                report.SetAttributeValue("AutoSave", "True");
                report.SetAttributeValue("DataPath", "ReportTests");
            });
            string folder = Path.Combine(dir, "chosen");
            using (var panel = new FormReportSetup(100, false))
            {
                panel.Show();
                object Find(string name) => typeof(FormReportSetup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                ((CheckBox)Find("chkTXT")).Checked = false;
                ((CheckBox)Find("chkXLS")).Checked = true;
                typeof(FormReportSetup).GetField("locDataPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(panel, folder); // the folder button's choice
                ((Control)Find("cbxFileName")).Text = "rpt";
                ((Button)Find("btnFunc")).PerformClick();
                // The panel's save has to finish before the panel is disposed.
                Pump(() => !((Control)Find("picProcessing")).Visible);
            }
            closer.Dispose();
            main.Dispose();
            // The config is saved before Open, which reloads it and builds a new timer and window.
            TestConfig.Sm.Save(); // at quit; then the program is started again
            Open();
            Sweep();
            // Auto-save has to write into the folder chosen on the panel, and only in the format
            // chosen there.
            Pump(() => Directory.Exists(folder) && Directory.GetFiles(folder).Length == 1, 20);
            Assert.EndsWith(".xls", Directory.GetFiles(folder).Single());
        }
    }
}
