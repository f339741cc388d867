/*
 * Drives the main window's head-row panels without showing anything. Each test builds the form it
 * needs on the never-shown Program.MainForm, sets private controls by reflection and clicks
 * buttons, then checks the shared SetupManager.sm config and the control texts. The constructor
 * points the main window at the freshly reset config before each test. Dispose closes every other
 * open form and restores English and the shipped defaults, so language or open panels don't carry
 * into the next test. The barcode tests feed hand-made window messages straight into a BarCodeHook
 * wired to the main window's private handler.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;
using Xunit;

namespace Tests
{
    /// <summary>The head row's Setup, Tools and Help panels on the main window (Program.MainForm, never shown).</summary>
    public class SetupMenuTests : IDisposable
    {
        private readonly FormMain main;

        public SetupMenuTests()
        {
            TestConfig.Defaults();
            TestConfig.MainForm();
            main = Program.MainForm;
            // the settings it shows, as after a reset (FormMain.ReInitialize)
            main.devConfig = TestConfig.Sm.DevCfg;
            main.appConfig = TestConfig.Sm.AppCfg;
            // Fixed to en-US so texts looked up by the UI culture match the English strings
            // asserted below, whatever the machine's culture.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            // ToList copies the forms first, because closing one changes Application.OpenForms
            // while it is being walked.
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != main).ToList())
                f.Close();
            main.UpdateLanguae("en-US");
            TestConfig.Defaults();
        }

        private static T Field<T>(object form, string name)
        {
            // Walks from the form's own type up through its base types, because GetField with
            // NonPublic does not return private fields declared on a base class; a name found
            // nowhere ends with t null at the next GetField call.
            for (Type t = form.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(form);
            }
        }

        /// <summary>
        /// Clicks a private button, found by its field name through Field, by raising its Click
        /// with PerformClick.
        /// </summary>
        private static void Click(object form, string button) => Field<Button>(form, button).PerformClick();

        [Fact]
        public void Settings_Switch_The_Language_And_The_Panels_Show_Chinese()
        {
            var config = new FormConfig(main);
            config.Show();
            Field<ComboBox>(config, "cbxLanguage").SelectedItem = "Chinese";
            Click(config, "btnOK");

            Assert.Equal(Language.Chinese, TestConfig.Sm.AppCfg.Language);
            // The main window's own button changes at once; the panels below are created after the
            // switch, so their texts show what a newly opened panel reads.
            Assert.Equal("设置", Field<Button>(main, "btnSetup").Text);
            Assert.Equal("系统设置", Field<TableLayoutPanel>(new FormSetup(90, main), "tlpWork").Controls["lblConfig"].Text);
            Assert.Equal("配置另存", Field<Label>(new FormTools(90, main), "lblSaveAs").Text);
            Assert.Equal("确定", Field<Button>(new FormDUT(default(BarCodeHook.BarCodes), main), "btnOK").Text);
        }

        [Fact]
        public void Setup_Menu_Item_Opens_Its_Panel()
        {
            var menu = new FormSetup(90, main);
            menu.Show(); // showing activates the first item; a click chooses
            Label dut = (Label)Field<TableLayoutPanel>(menu, "tlpWork").Controls["lblDUT"];
            // Label has no PerformClick, so the protected Control.OnClick is invoked by reflection
            // to raise the label's Click.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dut, new object[] { EventArgs.Empty });

            // Choosing an item disposes the menu and opens the chosen panel as a separate form.
            Assert.True(menu.IsDisposed);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is FormDUT);
        }

        [Fact]
        public void Login_Refuses_A_Wrong_Password_And_Greets_The_Right_One()
        {
            var login = new FormLogin(main);
            login.Show();
            Field<TextBox>(login, "tbxUser").Text = "Admin";
            Field<TextBox>(login, "tbxPassword").Text = "wrong";
            Click(login, "btnLogin");
            // After the failed attempt the operator is still the shipped default user and the tip
            // label carries the failure text.
            Assert.Equal("OBTAFEN", TestConfig.Sm.AppCfg.Users.Oper.UserName);
            Assert.Equal("Login failed: wrong user name or password.", Field<Label>(login, "lblTips").Text);

            // Same user, now with the matching password; success makes the operator an
            // administrator and greets the user on the main window's login button.
            Field<TextBox>(login, "tbxPassword").Text = "admin";
            Click(login, "btnLogin");
            Assert.True(TestConfig.Sm.AppCfg.Users.Oper.IsAdmin);
            Assert.Equal("Hello, Admin", Field<Button>(main, "btnUserLogin").Text);
        }

        [Fact]
        public void Analyser_Panel_Keeps_The_Stored_Attenuation_And_Bandwidths()
        {
            var sa = TestConfig.Sm.DevCfg.CurrentSA;
            // The three values are copied before the panel opens, so the final assert shows that
            // opening the panel and pressing OK writes back exactly what it read.
            string[] stored = { sa.InputAttenuation, sa.ResolutionBandWidth, sa.VideoBandWidth };
            var panel = new FormSASetup();
            panel.Show(); // Shown fills the panel from the config
            // Shown is raised through the message queue, so DoEvents lets it run and fill the
            // controls before OK is clicked.
            Application.DoEvents();
            Click(panel, "btnOK");

            Assert.Equal(stored, new[] { sa.InputAttenuation, sa.ResolutionBandWidth, sa.VideoBandWidth });
        }

        /// <summary>The main window's handler joined to a hook as FormMain_Load does; characters come as the message loop hands them on.</summary>
        private static BarCodeHook HookOf(FormMain main)
        {
            var hook = new BarCodeHook();
            // The handler is private, so the delegate is bound to the main window by method name.
            hook.BarCodeEvent += (BarCodeHook.BarCodeDelegate)Delegate.CreateDelegate(typeof(BarCodeHook.BarCodeDelegate), main, "BarCode_BarCodeEvent");
            return hook;
        }

        private static void Type(BarCodeHook hook, string text, int pauseMs)
        {
            // Each string gets a trailing carriage return, the Enter that closes a scan.
            foreach (char c in text + "\r")
            {
                // WM_CHAR, the Enter only WM_KEYDOWN: a focused button (Start) takes it and no WM_CHAR follows
                Message m = Message.Create(IntPtr.Zero, c == '\r' ? 0x0100 : 0x0102, new IntPtr(c), IntPtr.Zero);
                Assert.False(hook.PreFilterMessage(ref m)); // every key still reaches its control
                // The pause sets the gap between keys, and the hook tells a scanner burst from
                // typing by that gap.
                Thread.Sleep(pauseMs);
            }
        }

        [Fact]
        public void Barcode_Burst_Becomes_The_DUT_Number_And_Slow_Typing_Does_Not()
        {
            BarCodeHook hook = HookOf(main);
            // With no pause the whole string arrives as a burst and becomes the serial in both the
            // config and the SN box.
            Type(hook, "SN-0815", 0);
            Assert.Equal("SN-0815", TestConfig.Sm.AppCfg.DUTSerail);
            Assert.Equal("SN-0815", Field<TextBox>(main, "tbxSN").Text);

            // 80 ms between keys counts as typing, so the serial from the scan before stays.
            Type(hook, "TYPED", 80);
            Assert.Equal("SN-0815", TestConfig.Sm.AppCfg.DUTSerail);
        }

        [Fact]
        public void Barcode_After_Ctrl_A_Is_The_DUT_Number_And_The_Config_Saves()
        {
            // The leading U+0001 must not end up in the serial, as the next two asserts show.
            Type(HookOf(main), "\u0001BC77889", 0); // Ctrl+A just before the scan
            Assert.Equal("BC77889", Field<TextBox>(main, "tbxSN").Text);
            Assert.Equal("BC77889", TestConfig.Sm.AppCfg.DUTSerail);
            TestConfig.Sm.Save(); // a control character in DUTSerial stops the XML writer
        }
    }
}
