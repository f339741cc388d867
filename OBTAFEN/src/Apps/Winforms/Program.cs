/*
 * Starts the WinForms application and keeps the main form reachable for other code. It stores the
 * first launch argument, hooks handlers for unhandled exceptions on the UI thread and other
 * threads, loads setup and virtual-device configuration, and sets the thread cultures. It then
 * shows a startup dialog before running the main form's message loop. Both exception handlers pass
 * to one routine that logs the error and shows it in a message box, owned by the main form once
 * its handle exists.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OBTAFEN.Platform;
using IPIM;
using OBTAFEN.Platform.Utils;
using System.Resources;
using OBTAFEN.Apps.Winforms.Main;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.VDevices;
using System.Threading;
using System.Globalization;

namespace OBTAFEN.Apps.Winforms
{
    static class Program
    {
        private static OBTAFENLog log;
        private static FormMain frmMain;
        /// <summary>
        /// Stays IntPtr.Zero until Main reads the main form's handle; the error routine checks this
        /// to decide whether the message box can have an owner.
        /// </summary>
        private static IntPtr hwndMain = IntPtr.Zero;
        private static ResourceManager resManager;

        internal static FormMain MainForm
        {
            get { return frmMain; }
        }
        internal static IActiveModule Actm
        {
            get
            {
                return MainForm;
            }
        }
        internal static IntPtr MainHandle
        {
            get { return hwndMain; }
        }
        /// <summary>
        /// Created on first use and set to ignore case, so resource keys match whatever their
        /// letter case.
        /// </summary>
        internal static ResourceManager res
        {
            get
            {
                if (resManager == null)
                {
                    resManager = OBTAFEN.Properties.Resources.ResourceManager;
                    resManager.IgnoreCase = true;
                }
                return resManager;
            }
        }
        /// <summary>
        /// Appends "_cn" when the main form's configured language is Chinese and "_en" otherwise,
        /// so "Msg_Error" becomes "Msg_Error_en". Before the main form is assigned it returns an
        /// empty string, so early error boxes get an empty title.
        /// </summary>
        internal static string ResStr(string itemName)
        {
            if (MainForm == null)
                return "";
            if (MainForm.appConfig.Language.ToString() == "Chinese")
            {
                itemName = itemName + "_cn";
            }
            else
            {
                itemName = itemName + "_en";
            }
            return res.GetString(itemName);
        }

        private const string DAEMONNAME = "__LTPS_DAEMON_ISME__";
        private static string daemonName;
        /// <summary>
        /// Only an exact match of the first command-line argument with the fixed marker makes this
        /// true; with no arguments daemonName stays null.
        /// </summary>
        internal static bool IsStartedByDaemon
        {
            get { return (daemonName == DAEMONNAME); }
        }
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //#Arguments about your program pass from daemon manager
            if (args.Length > 0)
            {
                daemonName = args[0];
            }
            log = new OBTAFENLog("Program");

            /* #纯UI线程待处理的异常
             * Application类引发 ThreadException 事件来通知应用程序。
             * 
             * 请注意， ThreadException 事件只引发线程中未经处理的异常。 应该在可能的情况下加入结构化异常处理块，这样可防止应用程序进入不确定的状态。
             * */
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // CatchException mode, set before any form is created, sends UI-thread exceptions to
            // this handler instead of ending the process.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(UI_ThreadException);

            /* #非UI线程待处理的异常
             * AppDomain 的 UnhandledException 事件
             * 如果不先使用 try/catch 块捕获异常，则异常将向上传递到系统中，并停止您的应用程序的执行。
             * */
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(APP_UnhandledException);//非UI线程的事件异常

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SetupManager.sm.LoadCfg();
            // The installer starts the program with "mports" when several transmit ports are used.
            SetupManager.sm.AppCfg.IsMultiplePorts = args.Contains("mports");
            VDeviceController.LoadVDeviceCfg();
            // When the device config says not to run in virtual devices, every virtual device is
            // deleted; otherwise their config is loaded and they are started automatically.
            if (SetupManager.sm.DevCfg.IsRunInVDevice == false)
            {
                VDeviceController.GetVDeviceController().DeleteAllVDevice();
            }
            else
            {
                VDevice.LoadCfg();
                VDeviceController.GetVDeviceController().AutoStartVDevice();
            }
            // The UI culture chooses zh-CN or en-US resources, while the formatting culture is
            // invariant so numbers format and parse the same way in both languages.
            Thread.CurrentThread.CurrentUICulture = SetupManager.sm.AppCfg.Language == Platform.Classes.Language.Chinese ? new CultureInfo("zh-CN") : new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Reading frmMain.Handle forces the main window to be created, so hwndMain is set
            // before the startup dialog runs modally; the main message loop starts only after that
            // dialog closes.
            FormStartup fm = new FormStartup();
            frmMain = new FormMain(fm.Handle);
            hwndMain = frmMain.Handle;
            fm.ShowDialog();
            Application.Run(frmMain);
        }

        /// <summary>
        /// 界面线程异常处理程序。
        /// </summary>
        private static void UI_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ProcessUnhandledExecption(e.Exception);
        }
        /// <summary>
        /// 应用程序域线程异常处理程序。
        /// </summary>
        private static void APP_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, in which case the cast gives null and the
            // routine takes its fatal-error branch.
            ProcessUnhandledExecption(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// 实处理线程异常的方式。
        /// </summary>
        /// <param name="e">线程异常</param>
        private static void ProcessUnhandledExecption(Exception e)
        {
            string txt = "";
            if (e != null)
            {
                txt = string.Format("{0}\r\n{1}\r\n{2}\r\n", e, e.Message, e.StackTrace);
            }
            else
            {
                txt = string.Format("fatal error:{0}", e);
            }

            log.Error(txt);
            // Before the main window handle exists the box has no owner; afterwards it is owned by
            // the main form.
            if (MainHandle == IntPtr.Zero)
            {
                FormMsgBox.Show(txt, Program.ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                FormMsgBox.Show(txt, Program.ResStr("Msg_Error"), MessageBoxButtons.OK, MessageBoxIcon.Error, MainForm);
            }
        }  
    }
}
