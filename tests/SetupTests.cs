/*
 * Tests for the shared sweep configuration, built around TestConfig. SetupManager.sm is one
 * process-wide instance and Config.xml in the output folder is its file on disk, so each test
 * class here resets both to the shipped defaults in its constructor, and SetupManagerTests resets
 * again in Dispose. SweepParameterTests checks the nodes TaskParameter generates from the current
 * band and sweep parameters. ParasCheckTests edits the IM3 parameter set and checks the single
 * message ParasCheck returns. SetupManagerTests covers load, save, profiles and reset by reading
 * the saved XML back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;
using Xunit;

namespace Tests
{
    /// <summary>The shared configuration: SetupManager.sm and Configs\Config.xml in the test output folder.</summary>
    internal static class TestConfig
    {
        /// <summary>
        /// Every test uses this same instance, so state left by one test is seen by the next unless
        /// reset.
        /// </summary>
        internal static SetupManager Sm => SetupManager.sm;
        /// <summary>
        /// Built from the output folder rather than the working directory, so it names the same
        /// file whatever folder the tests run in.
        /// </summary>
        internal static string File => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", "Config.xml");

        /// <summary>The shipped defaults, in memory and on disk.</summary>
        internal static void Defaults() => Sm.ResetConfig();

        /// <summary>Edits Config.xml on disk, then loads it as the program does at start.</summary>
        internal static void Load(Action<XElement> editDevConfig)
        {
            // The edit goes to disk first and LoadCfg runs last, because the settings are read
            // from the file; editing the XML without the reload would leave Sm unchanged.
            XDocument doc = XDocument.Load(File);
            editDevConfig(doc.Root.Element("DevConfig"));
            doc.Save(File);
            Sm.LoadCfg();
        }

        /// <summary>ParasCheck reads its texts through Program.MainForm (set by Program.Main): a main window, never shown.</summary>
        internal static void MainForm()
        {
            // The main window is created once per process and stored in Program's private static
            // field, so later calls reuse the same never-shown form.
            if (Program.MainForm == null)
                typeof(Program).GetField("frmMain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new FormMain(IntPtr.Zero));
        }
    }

    /// <summary>Sweep parameters and nodes from the shipped Config.xml (DCS1800, IM3, frequency sweep).</summary>
    public class SweepParameterTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from the shipped
        /// defaults.
        /// </summary>
        public SweepParameterTests() => TestConfig.Defaults();

        /// <summary>
        /// Feeds the current sweep and band sweep parameters to a new TaskParameter for the given
        /// task type.
        /// </summary>
        private static List<ParamOfPIM> Generate(TaskType type) =>
            new TaskParameter().GenerateParamOfPIM(TestConfig.Sm.GetCurrentSweepPara(), type, TestConfig.Sm.GetCurrentBandSweepPara());

        [Fact]
        public void Frequency_Sweep_Moves_F1_Up_Then_F2_Down()
        {
            ParamOfPIM p = Assert.Single(Generate(TaskType.PIM_FREQ));
            Assert.Equal("DCS1800 0 IM3 43 1", string.Join(" ", p.Band, p.BandID, p.OrderOfPIM, p.P1, p.SweepCount));
            // Shipped DCS1800 IM3 sweep: 26 UP nodes step F1 from 1805 to 1830 with F2 at 1880,
            // then 31 DOWN nodes hold F1 at 1805 and bring F2 from 1880 down to 1850, 57 nodes in
            // all.
            var expected = Enumerable.Range(1805, 26).Select(f => "UP " + f + "/1880")
                .Concat(Enumerable.Range(1850, 31).Reverse().Select(f => "DOWN 1805/" + f));
            Assert.Equal(expected, p.PimNodes.Select(n => n.UpOrDown + " " + n.F1 + "/" + n.F2));
            // Each capture frequency is the IM3 product 2·F1−F2; for example, F1 1830 and F2 1880
            // give 1780.
            Assert.All(p.PimNodes, n => Assert.Equal(2 * n.F1 - n.F2, n.FCapture));
        }

        [Fact]
        public void Nodes_Follow_The_Configured_Sweep_Type()
        {
            // The sweep type is set in the config as well as passed as the task type.
            TestConfig.Sm.DevCfg.SweepType = SweepType.PIM_TIME;
            PIMNode n = Assert.Single(Assert.Single(Generate(TaskType.PIM_TIME)).PimNodes);
            // The time sweep has one node at the band edges: 2·1805−1880 = 1730.
            Assert.Equal(new[] { 1805.0, 1880, 1730 }, new[] { n.F1, n.F2, n.FCapture });

            TestConfig.Sm.DevCfg.SweepType = SweepType.PIM_NOISE;
            ParamOfPIM noise = Assert.Single(Generate(TaskType.PIM_NOISE));
            // A noise sweep has a sweep count of 0 and 26 nodes, all UP.
            Assert.Equal(0, noise.SweepCount);
            Assert.Equal(Enumerable.Repeat("UP", 26), noise.PimNodes.Select(x => x.UpOrDown));
        }

        [Fact]
        public void No_Band_Or_No_Step_Gives_No_Sweep()
        {
            // A clone, so setting Step to 0 leaves the shipped sweep parameters as they were.
            SweepParameter para = (SweepParameter)TestConfig.Sm.GetCurrentSweepPara().Clone();
            para.Step = 0;
            Assert.Empty(new TaskParameter().CalPimFreqNodes(para, "DCS1800"));
            // With F1Band empty, Generate returns an empty list rather than a parameter set.
            TestConfig.Sm.DevCfg.F1Band = string.Empty;
            Assert.Empty(Generate(TaskType.PIM_FREQ));
        }
    }

    /// <summary>The checks of edited sweep parameters (FormBandSetting) and of single values.</summary>
    public class ParasCheckTests
    {
        /// <summary>
        /// The editable DCS1800 parameters; tests change them and Check compares them against the
        /// band's defaults.
        /// </summary>
        private readonly BandSweepPara para;

        public ParasCheckTests()
        {
            TestConfig.Defaults();
            TestConfig.MainForm();
            para = TestConfig.Sm.GetCurrentBandParas("DCS1800", true);
        }

        /// <summary>
        /// Single throws unless exactly one IM3 set exists, so each test edits that one.
        /// </summary>
        private SweepParameter IM3 => para.SweepParas.Single(x => x.PimOrder == PIMOrder.IM3);

        private CheckMessage Check() => ParasCheck.IsGoodSweepParas(para, TestConfig.Sm.GetDefaultBandPara("DCS1800"),
            "DCS1800", false, TestConfig.Sm.GetF1F2Band("DCS1800"));

        /// <summary>
        /// Requires a failed check with exactly one IM3 message and returns that message.
        /// </summary>
        private static string Failure(CheckMessage m)
        {
            Assert.False(m.Success);
            return Assert.Single(m.Messages["IM3"]);
        }

        [Fact]
        public void Shipped_Parameters_Pass() => Assert.True(Check().Success);

        [Fact]
        public void Transmit_Frequency_Outside_The_Band_Fails()
        {
            // 1800 MHz lies 5 MHz below the TX band's lower edge of 1805.
            IM3.F1Start = 1800;
            Assert.Equal("F1 Start 1800 MHz is outside the TX band [1805, 1880] MHz.", Failure(Check()));
        }

        [Fact]
        public void F1_Above_F2_Is_Reported_Before_The_Ranges()
        {
            // 1890 MHz is also above the TX band's upper edge of 1880, yet Single in Failure shows
            // that only the F1/F2 order message is reported.
            IM3.TimeF1Fixed = 1890;
            Assert.Equal("F1 (1890 MHz) must not be above F2 (1880 MHz).", Failure(Check()));
        }

        [Fact]
        public void Power_Is_Checked_With_Its_Offset()
        {
            // The cable loss is added to the 43 dBm power: 43.0 + 3.5 = 46.5 dBm, past the 46 dBm
            // limit.
            para.Port1CableLoss = 3.5;
            Assert.Equal("F1&Offset 43.0+3.5=46.5 dBm, out of range [20, 46] dBm.", Failure(Check()));
        }

        [Fact]
        public void Product_Outside_The_Receive_Band_Is_A_Warning()
        {
            // Lowering the F1 stop to 1850 puts an IM3 product outside the RX band; the check
            // fails and its message type is Warning.
            IM3.F1Stop = 1850;
            CheckMessage m = Check();
            Assert.StartsWith("fIM 1786 MHz is outside the RX band", Failure(m));
            Assert.Equal(MessageType.Warning, m.MessageType);
        }

        [Fact]
        public void Single_Values_Are_Checked_Against_The_Config_Ranges()
        {
            // -10 passes, so the lower bound is inclusive; 11 is past the upper bound of 10.
            Assert.True(ParasCheck.InRange("-10", CheckItem.RXLoss).Success);
            Assert.Equal("RX Offset 11 dB is out of range [-10, 10] dB.", ParasCheck.InRange("11", CheckItem.RXLoss).Message);
            Assert.Equal("Invalid number format.", ParasCheck.InRange("x", CheckItem.P1Offset).Message);
            // ScreenTimeSpan takes only whole numbers, so 1.5 is a format error rather than a
            // range error; 3601 fails on range.
            Assert.Equal("Invalid number format.", ParasCheck.InRange("1.5", CheckItem.ScreenTimeSpan).Message);
            Assert.False(ParasCheck.InRange("3601", CheckItem.ScreenTimeSpan).Success);
        }

        [Fact]
        public void Inputs_Allow_One_Decimal_Or_Whole_Numbers()
        {
            // Freq takes at most one decimal place, so 12.3 passes but 12.34 does not; SweepTimes
            // takes none.
            Assert.True(ParasCheck.IsGoodFormat("12.3", CheckItem.Freq).Success);
            Assert.False(ParasCheck.IsGoodFormat("12.34", CheckItem.Freq).Success);
            Assert.False(ParasCheck.IsGoodFormat("1.5", CheckItem.SweepTimes).Success);
        }
    }

    /// <summary>Config.xml load and save, profiles saved as and recalled, reset to the shipped defaults.</summary>
    public class SetupManagerTests : IDisposable
    {
        private const string Profile = "testprofile.xml";
        private readonly SetupManager sm = TestConfig.Sm;

        public SetupManagerTests() => TestConfig.Defaults();

        public void Dispose()
        {
            // File.Delete does not throw when the profile was never written, so tests that save no
            // profile still clean up.
            File.Delete(Path.Combine(sm.PROFILESROOT, Profile));
            sm.AppCfg.IsMultiplePorts = false; // the installer's choice outlives resets
            TestConfig.Defaults();
        }

        /// <summary>
        /// Reads one element's text from Config.xml on disk, so asserts see what Save wrote rather
        /// than the in-memory config; a missing element gives null.
        /// </summary>
        private static string Saved(string section, string item) => (string)XDocument.Load(TestConfig.File).Root.Element(section).Element(item);

        [Fact]
        public void Load_Reads_Config_Xml()
        {
            // PCS1900 is written into the file, LoadCfg picks it up, and the band ID follows from
            // the band.
            TestConfig.Load(dev => dev.SetElementValue("F1Band", "PCS1900"));
            Assert.Equal("PCS1900", sm.DevCfg.F1Band);
            Assert.Equal("1", sm.GetCurrentBandID());
        }

        [Fact]
        public void Save_Writes_The_Changes_And_Keeps_What_No_Class_Reads()
        {
            // AlarmLevel is saved under the element Alarm, and the Email element, which nothing
            // here sets, keeps its shipped content through the save.
            sm.DevCfg.F1Band = "GSM900";
            sm.AppCfg.AlarmLevel = -100;
            sm.Save();
            Assert.Equal("GSM900", Saved("DevConfig", "F1Band"));
            Assert.Equal("-100", Saved("AppConfig", "Alarm"));
            Assert.Contains("127.0.0.1", Saved("AppConfig", "Email"));
        }

        [Fact]
        public void Save_With_The_Average_Power_Turns_A_dBc_Alarm_Into_dBm()
        {
            // Save(43) with the dBc unit converts the alarm level to dBm, -150 + 43 = -107, and
            // writes the unit as dBm.
            sm.DevCfg.PowerUnit = PowerUnits.dBc;
            sm.AppCfg.AlarmLevel = -150;
            sm.Save(43);
            Assert.Equal("dBm", Saved("DevConfig", "Unit"));
            Assert.Equal("-107", Saved("AppConfig", "Alarm"));
        }

        [Fact]
        public void Profile_Saved_As_Is_Recalled_Into_The_Working_Config()
        {
            sm.DevCfg.F1Band = "PCS1900";
            sm.SaveAs(Profile);
            // The reset in between means the later PCS1900 can only come from the profile.
            TestConfig.Defaults();
            // The editing copy is captured before the recall, to show that the recall updates that
            // same object rather than replacing it.
            var editing = sm.SetingDevCfg;
            // Set after the reset and before the recall; the last assert shows the recall keeps
            // it.
            sm.AppCfg.IsMultiplePorts = true;

            sm.RecallConfig(Profile);
            Assert.Equal("PCS1900", sm.DevCfg.F1Band);
            Assert.Equal("PCS1900", Saved("DevConfig", "F1Band"));
            Assert.Same(editing, sm.SetingDevCfg);
            Assert.Equal("PCS1900", editing.F1Band);
            Assert.True(sm.AppCfg.IsMultiplePorts);
        }

        [Fact]
        public void Unreadable_Profile_Leaves_The_Working_Config()
        {
            var dev = sm.DevCfg;
            // A missing profile throws an IOException, and DevCfg stays the same object.
            Assert.ThrowsAny<IOException>(() => sm.RecallConfig("missing.xml"));
            Assert.Same(dev, sm.DevCfg);
        }

        [Fact]
        public void Reset_Returns_To_The_Shipped_Config()
        {
            sm.DevCfg.F1Band = "GSM900";
            sm.Save();
            // ResetConfig restores the shipped band in memory and in the file, undoing the saved
            // GSM900.
            sm.ResetConfig();
            Assert.Equal("DCS1800", sm.DevCfg.F1Band);
            Assert.Equal("DCS1800", Saved("DevConfig", "F1Band"));
        }
    }
}
