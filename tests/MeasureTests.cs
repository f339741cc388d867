using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.BackwardAdapter.Protocols;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Comm;
using OBTAFEN.Platform.TaskEngine;
using PIMDaemon;
using Xunit;

namespace Tests
{
    /// <summary>Measuring from the main window against the analyser stand-in: a FormMain, never shown, scans and
    /// initialises the analyser as at the program's start, then runs its jobs through FormBase.StartTask with its own
    /// handlers (and the test's, which see every report and command as they are sent).</summary>
    public class MeasureTests : IClassFixture<Analyser>, IDisposable
    {
        private readonly Analyser analyser;
        private readonly List<TaskExecRes> reports = new List<TaskExecRes>();
        private readonly List<Protocol.CmdExecRes> commands = new List<Protocol.CmdExecRes>();
        private FormMain main;

        public MeasureTests(Analyser analyser)
        {
            this.analyser = analyser;
            TestSetup.Start(analyser);
            TestConfig.MainForm();
        }

        public void Dispose()
        {
            main?.Dispose();
            DevicePool.Clear();
            TestConfig.Defaults();
        }

        /// <summary>Runs the window's messages (the task reports it takes by Invoke/BeginInvoke) until the condition holds.</summary>
        private static void Pump(Func<bool> until)
        {
            for (var end = DateTime.Now.AddSeconds(60); !until(); Thread.Sleep(10))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
            }
        }

        /// <summary>The start: FormStartup has the main window scan, which initialises the one analyser found.</summary>
        private void Start()
        {
            main = new FormMain(IntPtr.Zero);
            main.ScaningDeviceWhenLoad();
            Pump(() => main.DeviceConnected && main.task.Type == TaskType.Initialize && !main.task.IsBusy);
        }

        /// <summary>Starts a task as the main window does, and waits until the window has handled its Finished report.</summary>
        private void Run(TaskType type, Action<TaskExecRes> onReport = null)
        {
            reports.Clear();
            commands.Clear();
            bool handled = false;
            TaskEventHandler onTask = r => { reports.Add(r); onReport?.Invoke(r); };
            onTask += main.OnTaskExecuted;
            onTask += r => { if (r.TaskState == TaskState.Finished) main.BeginInvoke(new Action(() => handled = true)); };
            CommandEventHandler onCommand = (c, t) => commands.Add(c);
            onCommand += main.OnCommandExecuted;
            Assert.True(main.StartTask(type, onTask, onCommand, true), "refused: " + main.task.Type + " is busy");
            Pump(() => handled);
        }

        /// <summary>The states of the reports, read after the task as the window reads them, later than they were sent.</summary>
        private string States => string.Join(",", reports.Select(r => r.TaskState));

        private List<Protocol.IMPCmdExecRes> Readings => commands.OfType<Protocol.IMPCmdExecRes>().ToList();

        [Fact]
        public void Finished_Sweep_Leaves_The_Window_Ready_To_Sweep_Again()
        {
            Start();
            bool busyAtFinish = true;
            for (int sweep = 0; sweep < 2; sweep++)
            {
                Run(TaskType.PIM_FREQ, r => { if (r.TaskState == TaskState.Finished) busyAtFinish = main.task.IsBusy; });
                Assert.Equal("Starting,Once,Finished", States);
                Assert.True(reports.Last().Status);
                Assert.False(busyAtFinish); // a handler may start the next task (as FormMain does after Initialize)
                Assert.False(main.task.IsBusy);
            }
        }

        [Fact]
        public void Every_Run_Of_A_Repeated_Sweep_Is_Drawn()
        {
            Start();
            TestConfig.Sm.DevCfg.MeasureModePara.SweepTimes = 2;
            TestConfig.Sm.DevCfg.MeasureModePara.SweepIntervalTime = 0;
            Run(TaskType.PIM_FREQ);
            Assert.Equal("Starting,Once,Starting,Once,Finished", States);
            // the chart is cleared as the second run starts: that run's trace must be drawn anew
            Assert.Equal(main.pim.PimNodes.Count(n => n.UpOrDown == "UP"), main.dataset[0].points.Count);
            Assert.Equal(main.pim.PimNodes.Count(n => n.UpOrDown == "DOWN"), main.dataset[1].points.Count);
        }

        [Fact]
        public void History_Curves_Keep_The_Earlier_Runs_Of_A_Repeated_Sweep()
        {
            Start();
            TestConfig.Sm.DevCfg.MeasureModePara.SweepIntervalTime = 0;
            using (var config = new FormConfig(main))
            {
                config.Show(); // Setup > Settings: History curves ticked, 3 cycles, OK
                object Field(string name) => typeof(FormConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(config);
                ((CheckBox)Field("chkHistory")).Checked = true;
                ((TextBox)Field("tbxCycles")).Text = "3";
                ((Button)Field("btnOK")).PerformClick();
            }
            Run(TaskType.PIM_FREQ);
            Assert.Equal("Starting,Once,Starting,Once,Starting,Once,Finished", States);
            // each run's up trace is one of the channel's history traces
            int up = main.pim.PimNodes.Count(n => n.UpOrDown == "UP");
            Assert.Equal(3, main.dataset[0].hisCount);
            Assert.All(main.dataset[0].hisIndexs, i => Assert.Equal(up, main.dataset[0].historyPoints(i).Count));
        }

        /// <summary>WELTEZO restarted by the daemon (argument __LTPS_DAEMON_ISME__, Daemon="True"): the daemon's window
        /// announces itself, then Start measures for that daemon and starts no second one.</summary>
        [Fact]
        public void A_WELTEZO_The_Daemon_Restarted_Starts_No_Second_Daemon()
        {
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo daemonName = typeof(Program).GetField("daemonName", BindingFlags.NonPublic | BindingFlags.Static);
            using (var daemonWindow = new FormLTPS("Deamon_English"))
            {
                Start();
                TestConfig.Sm.AppCfg.IsDaemon = true;
                daemonName.SetValue(null, "__LTPS_DAEMON_ISME__");
                try
                {
                    App_Msg.PostMessage(main.Handle, 1119, 0x5050, daemonWindow.Handle.ToInt32()); // ANNOUNCE_PROCESS_HANDLE
                    Pump(() => daemonWindow.Controls["tbxLog"].Text.Contains("WELTEZO pid is"));

                    typeof(FormMain).GetMethod("ButtonClick", Private).Invoke(main, new object[] { main.Controls.Find("btnRun", true)[0], null });
                    Assert.Null(typeof(FormMain).GetField("daemon", Private).GetValue(main));
                    Assert.Equal(daemonWindow.Handle, typeof(FormMain).GetField("daemonHandle", Private).GetValue(main));
                }
                finally
                {
                    daemonName.SetValue(null, null);
                    main.task.NotifyTaskContinute();
                    main.task.Stop();
                    Pump(() => !main.task.IsBusy);
                }
            }
        }

        [Fact]
        public void Time_Sweep_Reads_The_Fixed_Tones_For_Its_Duration()
        {
            Start();
            TestConfig.Sm.DevCfg.SweepType = SweepType.PIM_TIME;
            TestConfig.Sm.DevCfg.MeasureModePara.DurationTime = 2;
            Run(SweepTypeMap.toTaskType[SweepType.PIM_TIME]);
            Assert.Equal("Starting,Once,Finished", States);
            var imps = Readings;
            var tones = TestConfig.Sm.GetCurrentSweepPara();
            Assert.All(imps, x => Assert.Equal(tones.TimeF1Fixed + "/" + tones.TimeF2Fixed, x.F1 + "/" + x.F2));
            // each reading stands at the seconds since the first one, until the duration is reached
            Assert.InRange(imps[0].Capture, 0, 0.5);
            Assert.Equal(imps.Select(x => x.Capture).OrderBy(s => s), imps.Select(x => x.Capture));
            Assert.InRange(imps.Last().Capture, 2, 10);
            Assert.NotEmpty(main.dataset[0].points);
            Assert.All(main.dataset[0].points, p => Assert.InRange(p.X, 0, 2));
            // the fIM shown is that of the tones, not a reading's seconds
            double fim = CalculateFim.Fim(tones.PimOrder, tones.TimeF1Fixed, tones.TimeF2Fixed, TestConfig.Sm.DevCfg.F1Band);
            Assert.Contains(fim.ToString("0.0", CultureInfo.InvariantCulture), main.Controls.Find("lblFIM", true).Single().Text);
        }

        [Fact]
        public void Noise_Sweep_Listens_With_The_Carriers_Off_Until_Stopped()
        {
            Start();
            TestConfig.Sm.DevCfg.SweepType = SweepType.PIM_NOISE;
            Run(SweepTypeMap.toTaskType[SweepType.PIM_NOISE], r =>
            {
                if (r.TaskState == TaskState.Once && r.ExecutedTimes == 2)
                {
                    // what the Stop button does
                    main.task.NotifyTaskContinute();
                    main.task.Stop();
                }
            });
            Assert.Equal("Starting,Once,Starting,Once,Finished", States);
            var sent = commands.Select(c => c.CmdText.Trim()).ToList();
            Assert.True(sent.IndexOf("#SPB0") < sent.IndexOf("#IMP?"));
            int nodes = main.pim.PimNodes.Count;
            Assert.Equal(2 * nodes, Readings.Count);
            Assert.Equal(nodes, main.dataset[0].points.Count);
            Assert.False(main.task.IsBusy);
        }

        [Fact]
        public void Order_Chosen_Reaches_The_Analyser_And_The_Next_Sweep()
        {
            Start();
            TestConfig.Sm.SetingDevCfg.PIMOrder = PIMOrder.IM5;
            Run(TaskType.SetOrder);
            Assert.Equal("USEID5", Assert.Single(commands).CmdRespText.Trim());
            Assert.Equal(PIMOrder.IM5, TestConfig.Sm.DevCfg.PIMOrder);

            Run(TaskType.PIM_FREQ);
            Assert.All(Readings, x => Assert.StartsWith("IMP5", x.CmdRespText));
            Assert.All(Readings, x => Assert.Equal(3 * x.F1 - 2 * x.F2, x.Capture, 3));
        }

        [Fact]
        public void Band_Setting_Is_Checked_And_The_Chosen_Band_Sent()
        {
            Start();
            var cfg = TestConfig.Sm.DevCfg;
            string to = cfg.F1Band == "DCS1800" ? "PCS1900" : "DCS1800";
            double f1Start = TestConfig.Sm.GetCurrentSweepPara().F1Start;
            using (var list = new FormBandSetup(100, main))
            {
                list.Show(); // the band list and, beside it, the settings of the band shown
                var setting = (FormBandSetting)list.Controls.Find("pnlSetting", true).Single().FindForm();
                var box = (BorderTextBox)setting.Controls.Find("btxF1Start", true).Single();
                var message = (RichTextBox)setting.Controls.Find("rbxMsg", true).Single();
                Assert.Equal(f1Start, double.Parse(box.ContentValue)); // as the form reads its boxes back

                // outside the band: refused with the check's message, nothing saved or sent
                box.ContentValue = "1700";
                Assert.False(setting.CheckThenSave(out string unsupported));
                Assert.Contains("1700", message.Text);
                Assert.Equal(f1Start, TestConfig.Sm.GetCurrentSweepPara().F1Start);
                Assert.Equal(TaskType.Initialize, main.task.Type);

                // another band picked in the list (its item grey) with its own settings: saved and sent
                foreach (Label item in list.tlpWork.Controls)
                    item.BackColor = item.Text == cfg.BandName2Desc(to) ? System.Drawing.Color.Gray : list.tlpWork.BackColor;
                setting.RefleshBandSetting(list.getActiveBandName());
                Assert.True(setting.CheckThenSave(out unsupported));
                Assert.Equal("", unsupported);
                Assert.Equal(TaskType.SetBand, main.task.Type);
                // IsBusy turns true only once the task's thread runs: wait for that thread's end
                var worker = (Thread)typeof(FormBase).GetField("runningWorker", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Pump(() => !worker.IsAlive);
            }
            Assert.Equal(to, cfg.GetDeviceInfo(analyser.Address).Band); // as the analyser confirmed it
            Assert.Equal(to, cfg.F1Band);
        }

        [Fact]
        public void Marker_Is_Set_Only_Within_The_Sweep_Range()
        {
            Start();
            Run(TaskType.PIM_FREQ);
            using (var markers = new FormMarkerSetup(100, main))
            {
                markers.Show(); // Marker1 is picked and its value panel opens beside the list
                var inputer = markers.Controls.Find("tbxValue", true).Single();
                var panel = (FormMarkerInputer)inputer.FindForm();

                float start = main.MeasChart.xmvmentStart(), stop = main.MeasChart.xmvmentStop();
                inputer.Text = (stop + 10).ToString(CultureInfo.InvariantCulture);
                panel.getValuesFromInputer();
                Assert.False(panel.isVerifyOK);
                Assert.False(main.MeasChart.getMarkSetupInfos(0).visible);

                inputer.Text = ((start + stop) / 2).ToString(CultureInfo.InvariantCulture);
                panel.getValuesFromInputer();
                Assert.True(panel.isVerifyOK);
                var mark = main.MeasChart.getMarkSetupInfos(0);
                Assert.True(mark.visible);
                Assert.Equal((start + stop) / 2, mark.value);
            }
        }
    }
}
