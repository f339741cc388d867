using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Platform.VDevices;
using Xunit;

namespace Tests
{
    /// <summary>The choice between analysers, the multi-sweep and the virtual analysers, with the tasks run as
    /// FormBase.StartTask runs them and their reports handed to FormMain.OnTaskExecuted as the program does.</summary>
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// Reports of the latest Run, in the order the task sent them, so an index such as
        /// reports[0] always means that task's first report.
        /// </summary>
        private readonly List<TaskExecRes> reports = new List<TaskExecRes>();
        private readonly List<Protocol.CmdExecRes> commands = new List<Protocol.CmdExecRes>();

        /// <summary>
        /// The setup starts with no analyser here; a test that needs analysers calls
        /// TestSetup.Start again with them.
        /// </summary>
        public DeviceTests() => TestSetup.Start();

        public void Dispose()
        {
            // Undoes what the tests change: the pool of found devices, the multiple-ports flag
            // that the device-button test sets, and every configuration value.
            DevicePool.Clear();
            TestConfig.Sm.AppCfg.IsMultiplePorts = false;
            TestConfig.Defaults();
        }

        /// <summary>
        /// Read again on each use, so it follows whatever configuration TestSetup.Start or
        /// TestConfig.Defaults has most recently put in place.
        /// </summary>
        private static SetupManager.DevConfig Cfg => TestConfig.Sm.DevCfg;

        /// <summary>Runs the task as TestSetup.Run does, keeping its reports and commands; answer sees each report on the
        /// task's thread, as FormMain's handler does.</summary>
        private TaskExecRes Run(Task task, Action<TaskExecRes> answer = null)
        {
            reports.Clear();
            commands.Clear();
            // A report is added to reports before answer sees it, so answer can already find it in
            // the list; the command handler ignores its second argument.
            return TestSetup.Run(task, r => { reports.Add(r); answer?.Invoke(r); }, (c, t) => commands.Add(c));
        }

        [Fact]
        public void Analyser_Chosen_With_The_Device_Button_Is_Initialised_And_Shows_Its_RF_Ports()
        {
            using (var first = new Analyser())
            using (var second = new Analyser("--rf-ports 4"))
            {
                // Both analysers are started, the second with four RF ports; the scan lists each
                // as address, colon and model, joined by commas in start order.
                TestSetup.Start(first, second);
                TestConfig.Sm.AppCfg.IsMultiplePorts = true; // started with "mports"
                var frm = new FormMain(IntPtr.Zero);
                TaskExecRes scan = Run(new ScanDevice());
                Assert.Equal(first.Address + ":IM-1822," + second.Address + ":IM-1822", scan.Result);
                // Only the scan's first report reaches the window, as the program's handler would
                // get it.
                frm.OnTaskExecuted(reports[0]);
                // several found: the first is bound and every one initialised, none chosen yet
                frm.BindActivePIMDev(first.Address + ":IM-1822");
                // While several are found and none is chosen, Initialize on the user's port still
                // reports success.
                Assert.Equal("Initialize complete.", Run(new Initialize(Cfg.ComPortFromUserInit)).Message);

                // FormDevList2: the second one
                string chosen = second.Address + ":IM-1822";
                frm.BindActivePIMDev(chosen);
                // The address is everything before the last colon, so colons inside the address
                // survive: a chosen text "a:b:M" gives "a:b".
                Cfg.ComPortFromUserInit = chosen.Substring(0, chosen.LastIndexOf(':'));
                // The Initialize report is handed to the window, which updates the device button
                // from it.
                frm.OnTaskExecuted(Run(new Initialize(Cfg.ComPortFromUserInit)));

                // Initialising the second analyser gives its four ports; the first analyser keeps
                // the single port its scan recorded.
                Assert.Equal(new[] { "1", "2", "3", "4" }, Cfg.GetDeviceInfo(second.Address).RFPorts);
                Assert.Equal(new[] { "1" }, Cfg.GetDeviceInfo(first.Address).RFPorts); // scanned at start
                var button = (Button)frm.Controls.Find("btnPIMdevs", true).Single();
                Assert.Equal(chosen, button.Text);
                Assert.Equal(40, button.Padding.Bottom); // room for the port buttons under the name

                // a port button: PORT goes to the chosen analyser, whose echo lists the port again
                TestConfig.Sm.SetingDevCfg.RFPortID = 3;
                // Emptying the list first shows that the "3" that follows comes from the
                // analyser's echo of PORT and not from the earlier initialise.
                Cfg.GetDeviceInfo(second.Address).RFPorts.Clear();
                Run(new SetupDevice(TaskType.SetRFPort));
                Assert.Equal(new[] { "3" }, Cfg.GetDeviceInfo(second.Address).RFPorts);
            }
        }

        /// <summary>Two lines, as FormMSweepSetup makes them: each a pair of virtual bands inside one band of the IM-1822.</summary>
        internal static MSweep TwoLines()
        {
            // The multi-sweep flag and band setup come first, before the virtual bands are added
            // to the current bands.
            Cfg.IsMSweep = true;
            TestConfig.Sm.BandSetup(true);
            var lines = new MSweep { MSweepName = "MS" };
            foreach (var pair in new[] { new[] { "P1", "1805", "1830", "1850", "1880" }, new[] { "P2", "1930", "1950", "1970", "1990" } })
            {
                // Each pair gives two bands, with i picking entries 1,2 then 3,4: P1 makes P1F1
                // 1805–1830 and P1F2 1850–1880, and P2 makes P2F1 1930–1950 and P2F2 1970–1990.
                for (int i = 0; i < 2; i++)
                    Cfg.CurrentBands.Add(new Band { Name = pair[0] + "F" + (i + 1), Description = pair[0], BandType = BandType.VBand, TxMin = double.Parse(pair[1 + 2 * i]), TxMax = double.Parse(pair[2 + 2 * i]) });
                // Six orders are allowed in the list, but IMsStr limits this pair to IM3L, which
                // matches the line item below.
                Cfg.CurrentBandSweepParas.Add(new BandSweepPara(pair[0] + "F1", pair[0] + "F2", true, "IM3L,IM3R,IM5L,IM5R,IM2,HD2") { Band = pair[0], IMsStr = "IM3L" });
                lines.MSweepItems.Add(new MSweepItem { BandPairName = pair[0], PIMOrder = PIMOrder.IM3L, MeasureSolution = MeasureSolution.REFLECT });
            }
            Cfg.MSweeps.Add(lines);
            // The active multi-sweep is chosen by its name, so it must match the MSweepName of the
            // sweep added just before.
            Cfg.ActiveMSweep = lines.MSweepName;
            return lines;
        }

        [Fact]
        public void MultiSweep_Runs_Each_Line_After_Its_Check()
        {
            using (var analyser = new Analyser())
            {
                TestSetup.Start(analyser);
                MSweep lines = TwoLines();
                Run(new ScanDevice());
                Run(new Initialize(Cfg.ComPortFromUserInit));
                Assert.True(TestConfig.Sm.CheckMSweepDevices(lines)); // FormMSweepCheck is not needed
                List<ParamOfPIM> paras = new TaskParameter().GenerateMSweepParamOfPIM(lines);
                var asked = new List<string>();
                Task task = new PIMFreqSweep(paras);
                // FormMSweepLineCheck answered Yes: FormMain takes the line's devices, then lets the task go on
                TaskExecRes done = Run(task, r =>
                {
                    // Only Wait reports are line checks; every other report passes through
                    // untouched.
                    if (r.TaskState != TaskState.Wait) return;
                    asked.Add(r.Para.Band);
                    // As FormMain does on Yes: take the line's order and devices first, then
                    // Continute so the paused task goes on to that line.
                    Cfg.MPIMOrder = r.Para.OrderOfPIM;
                    TestConfig.Sm.UpdateMSweepDevice(r.Para.Band);
                    task.Continute();
                });
                Assert.Equal(new[] { "P1", "P2" }, asked);
                // The result is "2" here, where both lines were measured, and "0" in the next
                // test, where none was.
                Assert.Equal("2", done.Result);
                // The captures read, in order, must be exactly the FCapture of every node of both
                // lines' parameters.
                Assert.Equal(paras.SelectMany(p => p.PimNodes).Select(n => n.FCapture), commands.OfType<Protocol.IMPCmdExecRes>().Select(x => x.Capture));
                // After the run, the configuration holds the last line's bands and the one
                // analyser's address.
                Assert.Equal("P2F1 P2F2 " + analyser.Address, Cfg.F1Band + " " + Cfg.F2Band + " " + Cfg.F1ComPortId);
            }
        }

        [Fact]
        public void MultiSweep_Line_Check_Ignore_Skips_The_Line_And_No_Stops_The_Run()
        {
            using (var analyser = new Analyser())
            {
                TestSetup.Start(analyser);
                MSweep lines = TwoLines();
                Run(new ScanDevice());
                Run(new Initialize(Cfg.ComPortFromUserInit));
                TestConfig.Sm.CheckMSweepDevices(lines);
                Task task = new PIMFreqSweep(new TaskParameter().GenerateMSweepParamOfPIM(lines));
                TaskExecRes done = Run(task, r =>
                {
                    if (r.TaskState != TaskState.Wait) return;
                    // P1 is skipped by clearing CanDo and P2 is refused through Stop; Continute is
                    // called in both cases so the task leaves its Wait.
                    if (r.Para.Band == "P1")
                        r.Para.CurrentMSweepItem.CanDo = false; // Skip (Ignore)
                    else
                        task.Stop(); // No
                    task.Continute();
                });
                // Both lines were still asked, even though the first one was skipped.
                Assert.Equal(2, reports.Count(r => r.TaskState == TaskState.Wait));
                Assert.Equal("0", done.Result);
                // No IMP readings: neither line measured anything.
                Assert.Empty(commands.OfType<Protocol.IMPCmdExecRes>());
            }
        }

        [Fact]
        public void Start_In_MultiSweep_Mode_Shows_The_First_Line()
        {
            using (var analyser = new Analyser())
            {
                TestSetup.Start(analyser);
                TwoLines();
                var frm = new FormMain(IntPtr.Zero);
                // The private IsLoading flag is set by reflection, so the window handles the scan
                // and initialise reports as it does at program start.
                typeof(FormMain).GetField("IsLoading", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frm, true); // ScaningDeviceWhenLoad
                Run(new ScanDevice());
                frm.OnTaskExecuted(reports[0]);
                frm.OnTaskExecuted(Run(new Initialize(Cfg.ComPortFromUserInit)));
                // At start the window takes the first line of the active multi-sweep.
                Assert.Equal("P1", Cfg.BandPairName);
                Assert.Equal("F1 Band: P1", frm.Controls.Find("lblBand", true).Single().Text);
            }
        }

        [Fact]
        public void Leaving_MultiSweep_In_Settings_Saves_The_Analysers_Band()
        {
            using (var analyser = new Analyser())
            {
                TestSetup.Start(analyser);
                MSweep lines = TwoLines();
                TestConfig.MainForm(); // the settings' checks read their texts through it
                var frm = new FormMain(IntPtr.Zero);
                Run(new ScanDevice());
                Run(new Initialize(Cfg.ComPortFromUserInit));
                TestConfig.Sm.CheckMSweepDevices(lines);
                Task task = new PIMFreqSweep(new TaskParameter().GenerateMSweepParamOfPIM(lines));
                // Every line check is accepted, so the analyser ends on the last line's band
                // before multi-sweep is turned off.
                Run(task, r => { if (r.TaskState != TaskState.Wait) return; Cfg.MPIMOrder = r.Para.OrderOfPIM; TestConfig.Sm.UpdateMSweepDevice(r.Para.Band); task.Continute(); });

                // Setup > Settings: Multi-sweep unticked, OK
                var config = new OBTAFEN.Apps.Winforms.Inputpanels.FormConfig(frm);
                config.Show();
                // Reads a private control of the settings form by its field name.
                object Field(string name) => config.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config);
                ((CheckBox)Field("chkMSweep")).Checked = false;
                ((Button)Field("btnOK")).PerformClick();
                Assert.False(Cfg.IsMSweep);
                Assert.Equal("PCS1900 PCS1900", Cfg.F1Band + " " + Cfg.F2Band); // where the last line left the analyser
                // The band is also written to the saved configuration file, not only kept in
                // memory.
                Assert.Equal("PCS1900", XDocument.Load(TestConfig.File).Root.Element("DevConfig").Element("F1Band").Value);
                // Waits for the rescan that leaving multi-sweep starts; each pass checks the
                // 60-second deadline, so a rescan that never ends fails the test.
                for (var end = DateTime.Now.AddSeconds(60); frm.task.Type != TaskType.Initialize || frm.task.IsBusy; Thread.Sleep(10)) // the rescan
                    Assert.True(DateTime.Now < end);
            }
        }

        /// <summary>FormMSweepSetup matches its IM boxes to the orders by their Text; FormSimulator splits the IM
        /// levels at the comma and spreads the bands over tlpBands' rows: so in Chinese too.</summary>
        [Fact]
        public void Panels_Keep_The_Texts_And_Rows_Their_Code_Reads()
        {
            // Only the UI culture changes, and it is restored in finally; CurrentCulture stays as
            // it was, so double.Parse below reads numbers as before.
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("zh-CN");
            try
            {
                using (var setup = new OBTAFEN.Apps.Winforms.Inputpanels.FormMSweepSetup())
                {
                    Assert.Equal("多频扫描设置", setup.Text);
                    var boxes = setup.Controls.Find("pnlIMs", true).Single().Controls.OfType<CheckBox>().Select(c => c.Text);
                    // An ordinal sort keeps the order independent of culture; the box texts must
                    // stay the order codes even under zh-CN.
                    Assert.Equal("HD2,IM2,IM3L,IM3R,IM5L,IM5R", string.Join(",", boxes.OrderBy(t => t, StringComparer.Ordinal)));
                }
                using (var simulator = new OBTAFEN.Apps.Winforms.Inputpanels.FormSimulator())
                {
                    var levels = ((ComboBox)simulator.Controls.Find("cbxPIMValue", true).Single()).Items.Cast<string>().ToList();
                    Assert.NotEmpty(levels);
                    // Each level is a "low,high" pair whose first number is below its second.
                    Assert.All(levels, v => Assert.True(double.Parse(v.Split(',')[0]) < double.Parse(v.Split(',')[1]), v));
                    Assert.True(((TableLayoutPanel)simulator.Controls.Find("tlpBands", true).Single()).RowCount > 0);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = ui;
            }
        }

        [Fact]
        public void Deleting_An_Item_Leaves_A_Prefixed_Sweep_That_Has_None()
        {
            using (var setup = new OBTAFEN.Apps.Winforms.Inputpanels.FormMSweepSetup())
            {
                setup.Show();
                // A '|' in the name makes the tree show a "Lab" node with "S1" beneath it, as the
                // selection below expects.
                setup.Controls.Find("tbxMSweepName", true).Single().Text = "Lab|S1";
                ((Button)setup.Controls.Find("btnAddMSweep", true).Single()).PerformClick();
                var tree = (TreeView)setup.Controls.Find("tvwMSweeps", true).Single();
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Lab").Nodes[0];
                ((Button)setup.Controls.Find("btnDelMSweepItem", true).Single()).PerformClick();
                // After the item is deleted, the sweep's node is still selected and the sweep
                // itself is still stored.
                Assert.Equal("S1", tree.SelectedNode.Text);
                Assert.Contains(Cfg.MSweeps, m => m.MSweepName == "Lab|S1");
            }
        }

        [Fact]
        public void Virtual_Analyser_Is_Created_On_A_Free_Port_Pair_And_Deleted()
        {
            // ports of this test run only: the pairs belong to the whole machine
            string a = "COM" + (100000 + Analyser.FreePort()), b = a + "B";
            // The name's number is 100000 plus a free port, so it belongs to this run only; other
            // takes b as its first port and must be refused.
            var dev = new VDevice { Name = "V1", SerialNo = "VS1", EquipmentName = "VSIM", PIMDevice = "IM-0710", VPort1 = a, VPort2 = b, FIM = new Range(-1125, -1075) };
            dev.ActiveBands.Add("GSM900");
            var other = new VDevice { Name = "V2", SerialNo = "VS2", EquipmentName = "VSIM", PIMDevice = "IM-0710", VPort1 = b, VPort2 = a + "C" };
            other.ActiveBands.Add("GSM900");
            try
            {
                Assert.True(dev.Create());
                // Creating dev registers the partner port b among the machine's pair devices.
                Assert.Contains(b, VDeviceController.ListPairDevices());
                Assert.False(other.Create()); // its first port is taken by the pair
                // Read back from the saved virtual device settings and matched by its first port.
                VDevice saved = VDeviceController.GetVDeviceController().LoadVDevicesCfg().Single(x => x.VPort1 == a);
                Assert.Equal("V1, IM-0710, " + a + "<->" + b + ", -1125, -1075", saved.Name + ", " + saved.PIMDevice + ", " + saved.VPort1 + "<->" + saved.VPort2 + ", " + saved.FIM.Min + ", " + saved.FIM.Max);
            }
            finally
            {
                // Removal is in finally so the pair is freed even when an assertion fails, and it
                // must succeed.
                Assert.True(dev.Remove());
            }
            Assert.DoesNotContain(a, VDeviceController.ListAllVCOM());
            // Creating again succeeds only because removal freed both ports; the second Remove
            // cleans up.
            Assert.True(dev.Create()); // the pair is free again
            dev.Remove();
        }
    }
}
