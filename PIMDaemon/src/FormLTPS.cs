/*
 * Supervises a long PIM sweep run by an external WELTEZO.exe process. A background thread running
 * Execute samples the cycle counter that WELTEZO reports. When that count stalls or a break
 * interval passes, it posts a stop message, kills the process, restores the config and starts it
 * again. On the UI thread, WndProc receives WELTEZO's handshake messages, cycle reports and log
 * text, and stores them in the shared LTPS object; Execute reads stopped, pid, execs and
 * cycleSeconds from it under lock(sweep). Execute reaches the form only by posting messages: 1129
 * carries log lines and 1229 saves the log. Stop and closing set stopped and signal the sync
 * event, which cuts any pending wait short.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml.Linq;
using System.Linq;
using System.Security.Cryptography;
using OBTAFEN.Apps.Winforms.Inputpanels;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace PIMDaemon
{
    public partial class FormLTPS : Form
    {
        #region LTPS
        /// <summary>
        /// Holds one run's settings and the state shared between the UI thread and the Execute
        /// thread.
        /// </summary>
        private class LTPS
        {
            /// <summary>
            /// Main window of the current WELTEZO instance. It is cleared before each restart so
            /// the handshake can set it again.
            /// </summary>
            internal IntPtr hwnd = IntPtr.Zero;
            /// <summary>
            /// This form's window. Execute posts all its log and save messages here, and it is the
            /// handle passed to WELTEZO.
            /// </summary>
            internal IntPtr handle = IntPtr.Zero;
            /// <summary>
            /// The form handle as an int, so it can travel as a message lParam.
            /// </summary>
            internal int i4h => handle.ToInt32();

            /// <summary>
            /// These come from CheckAndGetInputs. Each is clamped there to its range, or replaced
            /// by a default.
            /// </summary>
            internal int totalHours;
            internal int breakHours;
            internal int saveHours;
            /// <summary>
            /// Counts every WM_COPYDATA cycle report received while a run is active.
            /// </summary>
            internal int totalCycles;
            internal int NCycles;

            /// <summary>
            /// Length of the pause for a timed break, and the wait between sending stop and killing
            /// WELTEZO, both in minutes.
            /// </summary>
            internal int brokenMinutes;
            internal int bbMinutes;

            /// <summary>
            /// execs0 and dtimeExecs0 are the counter value and time of the first report. They are
            /// the baseline for estimating cycleSeconds.
            /// </summary>
            internal int execs0;
            /// <summary>
            /// Latest cycle counter parsed from WELTEZO's WM_COPYDATA text.
            /// </summary>
            internal int execs;

            /// <summary>
            /// Set by Stop or by closing the form; Execute polls it under the lock after each wait.
            /// </summary>
            internal bool stopped;

            /// <summary>
            /// Estimated seconds per cycle. It stays 0 until a second report arrives, and Execute
            /// waits for it before sampling.
            /// </summary>
            internal int cycleSeconds;
            internal DateTime dtimeExecs0;

            /// <summary>
            /// Number of samples taken per round. The stall test needs all of them.
            /// </summary>
            internal const int TRYCOUNT = 4;
            /// <summary>
            /// The working config is copied here when a run starts, and copied back over the
            /// working file before each restart.
            /// </summary>
            internal const string profile = ".\\Configs\\Profiles\\Config_LTPS.xml";
            internal const string work = ".\\Configs\\Config.xml";
            internal const string logfile = ".\\log\\PIM-Daemon.log.txt";
            /// <summary>
            /// Passed to WELTEZO as its command-line argument.
            /// </summary>
            internal const string DAEMONNAME = "__LTPS_DAEMON_ISME__";
            /// <summary>
            /// Log files larger than this are renamed with a timestamp before new text is appended.
            /// </summary>
            internal const int SZ10MB = 10485760; //10*1024*1024;

            /// <summary>
            /// WELTEZO's process id, stored by WndProc during the handshake. 0 means unknown, and
            /// the Run button refuses to start then.
            /// </summary>
            internal int pid;
            /// <summary>
            /// The text after the first comma of the last WM_COPYDATA report. It is written into
            /// the Seeds attribute before a restart.
            /// </summary>
            internal string seedsText;

            public LTPS() { }
        }
        #endregion

        #region Execute
        /// <summary>
        /// Runs on the background thread. Each round samples progress, then either continues or
        /// restarts WELTEZO. The loop ends when time runs out, the user stops, or a third
        /// consecutive round needs a restart.
        /// </summary>
        private void Execute()
        {
            // i holds WELTEZO's pid for the kill and restart steps.
            int i, remainder;
            Process proc = null;

            sync = new ManualResetEvent(false);
            DateTime now;
            DateTime stime = DateTime.Now;
            // The whole run lasts totalHours from now. The break interval, by contrast, is
            // measured from stime, which is reset after each successful restart.
            DateTime end = stime.AddHours(sweep.totalHours);
            DateTime saveTime = DateTime.Now;

            // Sent to WELTEZO with message 20560 so it knows which window to report to.
            int daemonHandle = sweep.i4h;

            #region preparation
            double breakHours = sweep.breakHours;
            Math.Round(breakHours * 100);

            int cycleNumber, times = 0, resetTime;
            // T is totalCycles. J is the sample index within a round, L the sum of the counters
            // sampled, M the cycle length in seconds and N the counter at the first sample.
            int T = 0, J = 0, L = 0, M = 0;
            uint daemon = 0;
            int N = 0;
            int sleepMilliseconds = 0;

            bool stopped = false;
            bool brokenTime = false;
            bool cyclesStalled = false;
            bool processing = end > stime;

            #endregion
            // Each pass is one round. It has up to four samples and may end in a restart.
            while (processing)
            {
                L = 0;
                J = 0;
                sleepMilliseconds = 0;
                N = 0;
                cyclesStalled = false;

                // Round number, shown in the header line of each round.
                daemon += 1;

                // Allows up to 60 polls of 5 s, about five minutes, for the cycle time estimate. M
                // is never reset to 0 here, so later rounds skip the wait.
                resetTime = 60;

                while (M == 0)
                {
                    lock (sweep) { stopped = sweep.stopped; M = sweep.cycleSeconds; }
                    resetTime -= 1;
                    Msg2UI(sweep.handle, "estimate cycle time...");
                    sync.WaitOne(5000);
                    // Reset re-arms the event after each wait. Without it, a Set from Stop would
                    // make every later wait return at once.
                    sync.Reset();
                    if (stopped || resetTime <= 0) break;
                }
                if (stopped) {
                    break; 
                }
                // With no estimate yet, a new round starts and the 60-poll countdown begins again.
                if (M == 0) { processing = end > DateTime.Now; continue; }
                IntPtr handle0 = sweep.handle;
                string text = "----";
                Msg2UI(handle0, text + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + string.Format("----daemon: {0}----", daemon));

                #region collecting samples
                // Each sample waits one estimated cycle. For example, with M = 60, four samples
                // take about four minutes.
                do
                {
                    lock (sweep) { stopped = sweep.stopped; }
                    if (stopped) { 
                        break; 
                    }

                    sync.WaitOne(1000 * M);
                    sync.Reset();

                    lock (sweep) { cycleNumber = sweep.execs; T = sweep.totalCycles; }
                    L += cycleNumber;

                    remainder = J % 4;
                    // On the first sample N records the counter. On the fourth, the average of the
                    // four samples, after integer division, is compared with N. Samples
                    // 10,10,10,10 give 40/4 = 10, which equals N, so the round is stalled. Samples
                    // 10,11,12,13 give 46/4 = 11, so it is not.
                    if (remainder == 0) { N = cycleNumber; }
                    else if (remainder == 3) { cyclesStalled = (L / 4) == N; }

                    now = DateTime.Now;
                    processing = end > now;
                    // True once breakHours have passed since the run started or since the last
                    // successful restart.
                    brokenTime = now > stime.AddHours(sweep.breakHours);

                    // Files are counted as whole groups of NCycles cycles. For example, 25 cycles
                    // with NCycles 10 shows 2 files.
                    Msg2UI(sweep.handle, string.Format("cycles: {0},  files: {1}", T, T / sweep.NCycles));
                    // Leaving before the fourth sample leaves cyclesStalled false for this round.
                    if (brokenTime || !processing) { break; }
                    J++;
                } while (J < LTPS.TRYCOUNT);
                #endregion

                lock (sweep) { stopped = sweep.stopped; }
                if (stopped || !processing) break;

                // A stall wins over a due break. A stall pauses 500 ms before the restart; a break
                // pauses brokenMinutes minutes, so 5 gives 300000 ms.
                if (cyclesStalled || brokenTime)
                {
                    if (cyclesStalled)
                    {
                        sleepMilliseconds = 500;
                        Msg2UI(sweep.handle, "detect WELTEZO exceptions");
                    }
                    else if (brokenTime)
                    {
                        Msg2UI(sweep.handle, string.Format("take a break every {0} hours", sweep.breakHours));
                        sleepMilliseconds = 60000 * sweep.brokenMinutes;
                    }
                }

                // The pid is read now because the kill step needs it after the waits below.
                lock (sweep) { i = sweep.pid; stopped = sweep.stopped; }
                if (stopped) { break; }

                // No pause is needed, so the round is healthy: the failure count restarts at 0.
                // Every saveHours the form is asked to save and clear its log.
                if (sleepMilliseconds == 0)
                {
                    times = 0;
                    DateTime now2 = DateTime.Now;
                    if (now2 > saveTime.AddHours(sweep.saveHours)){
                        saveTime = now2;
                        // lParam 0 makes the form's 1229 handler save the log and then clear it.
                        App_Msg.SendMessage(sweep.handle, 1229, 0, 0);
                    }
                }
                else
                {
                    #region send "STOP" to WELTEZO to step next sub cycle
                    // times counts consecutive rounds that needed a restart. The third one ends
                    // the run instead of restarting again.
                    if (++times == 3) {break;}
                    // wParam 204 is the stop request, matching the log line that follows.
                    App_Msg.PostMessage(sweep.hwnd, 1119, 204, 0);
                    Msg2UI(sweep.handle, "send STOP to WELTEZO");

                    Msg2UI(sweep.handle, string.Format("waiting for {0} minutes before break", sweep.bbMinutes) );
                    // Gives WELTEZO bbMinutes to act on the stop request. Stop cuts this wait
                    // short through sync.
                    sync.WaitOne(60000 * sweep.bbMinutes);
                    sync.Reset();
                    #endregion
                    
                    #region kill WELTEZO
                    if (i != 0)
                    {
                        try
                        {
                            // Throws ArgumentException when no process has that id. That path logs
                            // "crashed" and skips the seed save below.
                            proc = Process.GetProcessById(i);
                            if (proc != null)
                            {
                                Msg2UI(sweep.handle, "kill WELTEZO " + i);
                                if (!proc.HasExited)
                                {
                                    proc.Kill();
                                    // Waits at most one minute for the killed process to exit.
                                    proc.WaitForExit(60000);
                                }
                                proc.Close(); proc = null;
                            }

                            // Stores the latest seeds in the profile copy. The restore step below
                            // then carries them into the working config.
                            XElement m = docConfig.Element("AppConfig").Element("Report").Element("Sequence"); 
                            m.SetAttributeValue("Seeds", sweep.seedsText);
                            docConfig.Save(@".\Configs\Profiles\Config_LTPS.xml");
                        }
                        catch (System.ArgumentException)
                        {
                            Msg2UI(sweep.handle, "WELTEZO " + i + " crashed");
                        }
                        catch (IOException ex)
                        {
                            Msg2UI(sweep.handle, ex.Message);
                        }
                    }
                    // Only a timed break logs a message; the 500 ms pause after a stall is silent.
                    if (sleepMilliseconds > 500){
                        Msg2UI(sweep.handle, string.Format("broken off {0} minutes", sweep.brokenMinutes));
                    }
                    sync.WaitOne(sleepMilliseconds);
                    sync.Reset();
                    #endregion
                    #region (re)start new WELTEZO process
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.UseShellExecute = true;
                    psi.WorkingDirectory = Environment.CurrentDirectory;
                    psi.FileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "WELTEZO.exe");
                    psi.Arguments = LTPS.DAEMONNAME;

                    // WndProc stores a handle only while hwnd is zero and a pid only while pid is
                    // 0. Clearing both lets the new instance's handshake be accepted.
                    lock (sweep) { sweep.pid = 0; sweep.hwnd = IntPtr.Zero; }
                    i = 0;
                    try {
                        Msg2UI(sweep.handle, "restore config file");
                        // Overwrites the working config with the profile copy. The copy taken at
                        // Run, plus any saved seeds, becomes the config again.
                        File.Copy(LTPS.profile, LTPS.work, true);
                    }
                    catch (IOException ex) {
                        Msg2UI(sweep.handle, ex.Message + "\r\n");
                    }
                    catch (UnauthorizedAccessException ex) {
                        Msg2UI(sweep.handle, ex.Message + "\r\n");
                    }

                    Msg2UI(sweep.handle, "restart WELTEZO");
                    proc = Process.Start(psi);

                    // Polls the new process for a main window up to 100 times, 3 s apart, which is
                    // about five minutes.
                    resetTime = 100;
                    while ((int)proc.MainWindowHandle <= 0)
                    {
                        Msg2UI(sweep.handle, "getting WELTEZO's handle");
                        sync.WaitOne(3000);
                        sync.Reset();
                        --resetTime;

                        lock (sweep) { stopped = sweep.stopped; }
                        if (stopped || resetTime <= 0) {
                            break;
                        }
                    }
                    if (proc.MainWindowHandle.ToInt32() > 0)
                    {
                        #region pass handle to WELTEZO
                        lock (sweep) {
                            sweep.hwnd = proc.MainWindowHandle;
                            Msg2UI(sweep.handle, string.Format("WELTEZO handle is {0}", ( (IntPtr)sweep.hwnd ).ToInt32()) );
                        }
                        // wParam 20560 sends this form's handle in lParam, so the new instance can
                        // answer.
                        App_Msg.PostMessage(proc.MainWindowHandle, 1119, 20560, daemonHandle);
                        #endregion
                        #region wait for WELTEZO's pid

                        // Waits up to 60 s for WndProc to store the pid from a 1119/1285 message.
                        resetTime = 60;
                        while (i == 0)
                        {
                            sync.WaitOne(1000);
                            sync.Reset();
                            --resetTime;

                            lock (sweep) { stopped = sweep.stopped; i = sweep.pid; }
                            if (stopped || resetTime <= 0) {
                                break;
                            }

                            Msg2UI(sweep.handle, "getting WELTEZO's pid");
                        }
                        #endregion
                    }
                    // Only a confirmed pid starts the sweep. Resetting stime restarts the break
                    // interval from this moment.
                    if (i > 0){
                        sync.WaitOne(500);
                        sync.Reset();
                        Msg2UI(sweep.handle, "start PIM sweep on the new WELTEZO instance");
                        stime = DateTime.Now;
                        // wParam 187 carries NCycles as lParam.
                        App_Msg.PostMessage(sweep.hwnd, 1119, 187, sweep.NCycles); 
                    }
                    #endregion
                }
            }
            // Whatever the reason for leaving the loop, WELTEZO is sent the stop request.
            App_Msg.PostMessage(sweep.hwnd, 1119, 204, 0);
            if (!processing){
                Msg2UI(sweep.handle, "sweep is outof time");
            }
            if (stopped){
                Msg2UI(sweep.handle, "user stop PIM sweep");
            }
            // times is 3 only when the loop was left by the third consecutive restart round.
            if (times == 3)
            {
                SendFailureEmail();
            }

            // lParam 1 makes the form save the log without clearing it, and enables Run again.
            App_Msg.PostMessage(sweep.handle, 1229, 0, 1);
        }
        #endregion

        #region members

        /// <summary>
        /// Encrypts with DES, using the UTF-16 bytes of encryptKey as both key and IV. Ciphertext
        /// travels as Base64. Failures return the input unchanged.
        /// </summary>
        private class DESCrypto
        {
            //default密钥
            private static string encryptKey = "XXXX";

            /// <summary>
            /// 加密数据
            /// </summary>
            /// <param name="str">要加密的字符串</param>
            /// <returns></returns>
            public static string Encrypt(string str)
            {
                // Null or empty input gives an empty string without touching DES.
                if (string.IsNullOrEmpty(str))
                {
                    return string.Empty;
                }

                try
                {
                    //实例化加/解密类对象    
                    DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

                    //定义字节数组，用来存储密钥    
                    byte[] key = Encoding.Unicode.GetBytes(encryptKey);
                    //定义字节数组，用来存储要加密的字符串  
                    byte[] data = Encoding.Unicode.GetBytes(str);
                    //实例化内存流对象      
                    MemoryStream MStream = new MemoryStream();

                    //使用内存流实例化加密流对象       
                    CryptoStream CStream = new CryptoStream(MStream, DES.CreateEncryptor(key, key), CryptoStreamMode.Write);
                    //向加密流中写入数据      
                    CStream.Write(data, 0, data.Length);
                    //释放加密流      
                    CStream.FlushFinalBlock();
                    //返回加密后的字符串
                    return Convert.ToBase64String(MStream.ToArray());
                }
                catch
                {
                    // Any failure hands back the input text as it was.
                    return str;
                }
            }

            /// <summary>
            /// 解密数据
            /// </summary>
            /// <param name="str">要解密的字符串</param>
            /// <returns></returns>
            public static string Decrypt(string str)
            {
                if (string.IsNullOrEmpty(str))
                {
                    return string.Empty;
                }

                try
                {
                    //实例化加/解密类对象  
                    DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

                    //定义字节数组，用来存储密钥
                    byte[] key = Encoding.Unicode.GetBytes(encryptKey);
                    //定义字节数组，用来存储要解密的字符串
                    byte[] data = Convert.FromBase64String(str);
                    //实例化内存流对象  
                    MemoryStream MStream = new MemoryStream();

                    //使用内存流实例化解密流对象  
                    CryptoStream CStream = new CryptoStream(MStream, DES.CreateDecryptor(key, key), CryptoStreamMode.Write);
                    //向解密流中写入数据
                    CStream.Write(data, 0, data.Length);
                    //释放解密流
                    CStream.FlushFinalBlock();
                    //返回解密后的字符串
                    return Encoding.Unicode.GetString(MStream.ToArray());
                }
                catch
                {
                    // A value that is not valid Base64, such as a password stored as plain text,
                    // comes back unchanged.
                    return str;
                }
            }
        }

        /// <summary>
        /// Created by each Execute run. Stop and close Set it to cut Execute's waits short.
        /// </summary>
        private ManualResetEvent sync;
        /// <summary>
        /// Both keys are seven characters long, which the constructor relies on when it reads the
        /// suffix.
        /// </summary>
        Dictionary<string, string> uiLangs = new Dictionary<string, string> { { "Chinese", "zh-CN" }, { "English", "en-US" } };
        private Thread th;
        private XElement docConfig;
        private LTPS sweep;
        private EmailPara para;
        internal string langTag;
        private string runName;
        private readonly StringBuilder logged = new StringBuilder(); // what Msg2UI has logged, for the failure e-mail

        /// <summary>
        /// langTag is a run name followed by a seven-character language key. For example,
        /// "Run1_English" gives the culture "en-US" and the run name "Run1".
        /// </summary>
        public FormLTPS(string langTag)
        {
            InitializeComponent();
            this.langTag = uiLangs[langTag.Substring(langTag.Length - 7, 7)];
            this.runName = langTag.Substring(0, langTag.Length - 7).TrimEnd('_');

            // initialization
            sweep = new LTPS();
            // Reading Handle creates the window now, so Execute and WELTEZO have a target for
            // their messages before the form is shown.
            sweep.handle = this.Handle;
            para = new EmailPara();
        }
        #endregion

        #region event procedures
        /// <summary>
        /// Created in Shown. ApplyRes needs it, so UpdateLanguae called before Shown would find it
        /// null.
        /// </summary>
        private ComponentResourceManager resources;

        private void FormLTPS_Shown(object sender, EventArgs e)
        {
            resources = new ComponentResourceManager(this.GetType());
            UpdateLanguae();
        }
        /// <summary>
        /// Tells WELTEZO, with wParam 1799, that the form has closed, if a WELTEZO window is known.
        /// </summary>
        private void FormLTPS_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (sweep.hwnd != IntPtr.Zero)
            {
                App_Msg.PostMessage(sweep.hwnd, 1119, 1799, 0);
            }
        }
        /// <summary>
        /// An enabled Run button means no sweep is active, so the form closes at once after sending
        /// WELTEZO the stop request.
        /// </summary>
        private void FormLTPS_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (btnRun.Enabled)
            {
                if (sweep.hwnd != IntPtr.Zero)
                {
                    App_Msg.PostMessage(sweep.hwnd, 1119, 204, 0);
                }
                return;
            }

            FormCheckStop ffcs = new FormCheckStop();
            ffcs.StartPosition = FormStartPosition.Manual;
            System.Drawing.Point ffcsLocation = ffcs.PointToScreen(this.Location);
            // Centres the dialog over this form by offsetting half the size difference. For
            // example, a 600-wide form and a 300-wide dialog give an offset of 150.
            ffcs.Location = new System.Drawing.Point(ffcsLocation.X + (this.Width - ffcs.Width) / 2
                                                    , ffcsLocation.Y + (this.Height - ffcs.Height) / 2);

            // Yes stops the sweep and lets the form close. Any other answer also stops the sweep
            // but keeps the form open.
            if (ffcs.ShowDialog() == DialogResult.Yes)
            {
                lock (sweep)
                {
                    sweep.stopped = true;
                    if (sync != null) { sync.Set(); }
                }
                e.Cancel = false;
            }
            else
            {
                btnStop.PerformClick();
                e.Cancel = true;
            }
        }
        /// <summary>
        /// KeyPreview is set, so Ctrl+A and Ctrl+C act on the log box from anywhere in the form.
        /// Returning true marks the key as handled.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.A))
            {
                tbxLog.SelectAll();
                return true;
            }
            if (keyData == (Keys.C | Keys.Control))
            {
                Clipboard.SetDataObject(tbxLog.SelectedText);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }
        protected override void WndProc(ref Message msg)
        {
            IntPtr wParam = msg.WParam;
            // Both parameters are read for every message; what they mean depends on the case
            // below.
            int execs = wParam.ToInt32();
            int pid = msg.LParam.ToInt32();

            switch (msg.Msg)
            {
                case 0x4A: //WM_COPYDATA
                    // The report text is ANSI, in the form "counter,seeds". Only the first comma
                    // splits it.
                    tagCOPYDATASTRUCT cD = (tagCOPYDATASTRUCT)msg.GetLParam(typeof(tagCOPYDATASTRUCT));
                    string v = Marshal.PtrToStringAnsi(cD.lpData);
                    int separator = v.IndexOf(',');

                    execs = int.Parse(v.Substring(0, separator));

                    sweep.seedsText = v.Substring(separator + 1);
                    lock (sweep)
                    {
                        // Reports arriving while Run is enabled, that is with no active sweep, are
                        // ignored except for the seeds.
                        if (!btnRun.Enabled)
                        {
                            // A zero counter marks the first report. It records the baseline and
                            // sends wParam 5911 with NCycles.
                            if (sweep.execs == 0)
                            {
                                sweep.execs0 = execs;
                                sweep.dtimeExecs0 = DateTime.Now;
                                App_Msg.PostMessage(sweep.hwnd, 1119, 5911, sweep.NCycles);
                            }
                            sweep.execs = execs; 
                            sweep.totalCycles += 1;
                            // The first report one cycle past the baseline fixes the cycle time at
                            // 1.5 times the measured gap. For example, a gap of 40 s gives
                            // cycleSeconds 60.
                            if (sweep.cycleSeconds == 0 && execs - sweep.execs0 == 1){
                                sweep.cycleSeconds = (int)Math.Round( (DateTime.Now - sweep.dtimeExecs0).TotalSeconds * 1.5);
                            }
                        }
                    }
                    break;
                case 0x45F: //1119
                    lock (sweep)
                    {
                        // wParam 20560 offers a window handle in lParam. It is adopted only when
                        // none is known, and answered with this process's id under wParam 1285.
                        if (execs == 20560)
                        {
                            if (sweep.hwnd == IntPtr.Zero) {
                                sweep.hwnd = (IntPtr)pid;
                                tbxLog.AppendText("WELTEZO handle is " + pid + "\r\n");
                                App_Msg.PostMessage(sweep.hwnd, 1119, 1285, Process.GetCurrentProcess().Id );
                            }
                        }
                        else if (execs == 1285 && sweep.pid == 0)
                        {
                            // Stores the pid from the first 1285 message, then answers with this
                            // process's id.
                            sweep.pid = pid;
                            tbxLog.AppendText("WELTEZO pid is " + pid + "\r\n");
                            // Run is enabled here only when no sweep is active and no cycle has
                            // been reported yet.
                            if (sweep.execs == 0 && !btnRun.Enabled) {
                                btnRun.Enabled = true;
                            }
                            App_Msg.PostMessage(sweep.hwnd, 1119, 1285, Process.GetCurrentProcess().Id );
                        }
                    }
                    break;
                case 0x469: //1129 WM_USER+0x69
                    string dv = Marshal.PtrToStringUni(msg.LParam);
                    // Frees the text that Msg2UI allocated. Each 1129 message owns exactly one
                    // allocation.
                    Marshal.FreeHGlobal(msg.LParam);
                    tbxLog.AppendText(dv + "\r\n");
                    // Returns without calling base.WndProc, because the message was fully handled
                    // here.
                    return;
                case 0x4CD: //1229
                    // lParam 0 saves and clears the log. A nonzero value saves only and also
                    // re-enables Run.
                    SaveLog2File(pid);
                    if (pid != 0) { btnRun.Enabled = true; }
                    return;
                default:
                    // Messages not handled here go to the default form handling.
                    base.WndProc(ref msg);
                    break;
            }
        }
        /// <summary>
        /// Starts a sweep only once a WELTEZO pid is known and every input parses.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            if (sweep.pid == 0)
            {
                tbxLog.AppendText("WELTEZO unavailable" + "\r\n");
                return;
            }

            if (CheckAndGetInputs())
            {
                btnStop.Enabled = true;
                // A disabled Run button is what WndProc and FormClosing treat as "sweep active".
                btnRun.Enabled = false;
                sweep.stopped = false;

                try
                {
                    // Backs up the working config as the profile that each restart restores.
                    File.Copy(@".\Configs\Config.xml", @".\Configs\Profiles\Config_LTPS.xml", true);
                    // The config document and the e-mail settings are loaded only for the first
                    // run of this form.
                    if (docConfig == null)
                    {
                        docConfig = XElement.Load(@".\Configs\Config.xml");
                        FillEmail();
                    }
                    th = new Thread(Execute);
                    // A background thread does not keep the process alive once the form has
                    // closed.
                    th.IsBackground = true;
                    th.Start();
                }
                catch (IOException ex)
                {
                    tbxLog.AppendText(ex.Message + "\r\n");
                }
                catch (UnauthorizedAccessException ex)
                {
                    tbxLog.AppendText(ex.Message + "\r\n");
                }
            }
        }
        private void btnStop_Click(object sender, EventArgs e)
        {
            // Both steps run under the same lock that Execute takes after waking, so Execute sees
            // stopped as true.
            lock (sweep){
                sync.Set();
                sweep.stopped = true;
            }
        }
        private void btnClear_Click(object sender, EventArgs e)
        {
            // Saves the log box to the log file, then clears it.
            SaveLog2File(0);
        }
        #endregion

        #region function procedures
        private void SaveLog2File(int lparam) //lparam は、0：保存とクリア；非0：保存のみ
        {
            StreamWriter writerLog = null;
            try
            {
                // Before appending, a log file over 10 MB is copied to a name built from its last
                // write time and then deleted, so appending starts a new file.
                Directory.CreateDirectory(@".\log");
                if (File.Exists(LTPS.logfile)){
                    FileInfo log = new FileInfo(LTPS.logfile);
                    if (log.Length > LTPS.SZ10MB){
                        log.CopyTo(@".\log\" + log.LastWriteTime.ToString("yyyy-MM-dd hh mm ss") + " PIM-Daemon.log.txt");
                        log.Delete();
                    }
                }

                writerLog = new StreamWriter(LTPS.logfile, true);
                foreach (string itmText in tbxLog.Lines){
                    writerLog.WriteLine(itmText);
                }
                writerLog.Flush();

                // Negative values also clear the box, since the test is <= 0.
                if (lparam <= 0) //lparam は、0：保存とクリア；非0：保存のみ
                {
                    tbxLog.Clear();
                }
            }
            catch (IOException ex)
            {
                tbxLog.AppendText(ex.Message + "\r\n");
            }
            finally
            {
                if (writerLog != null){
                    writerLog.Close();
                }
            }
        }
        /// <summary>
        /// Called from the Execute thread. The text is also kept in logged for the failure e-mail.
        /// The unmanaged copy is freed by WndProc when it handles message 1129.
        /// </summary>
        private void Msg2UI(IntPtr hwnd, string text)
        {
            logged.AppendLine(text);
            IntPtr hglobal = Marshal.StringToHGlobalUni(text);
            App_Msg.PostMessage(hwnd, 1129, 0, hglobal);
        }
        /// <summary>
        /// Returns false, after showing the parse error, if any box is not an integer. Boxes parsed
        /// before the failing one keep their new values. Values out of range are replaced by
        /// defaults without any message; for example, 0 in tbxHours gives breakHours 1.
        /// </summary>
        private bool CheckAndGetInputs()
        {
            bool check = false;
            try
            {
                sweep.totalHours = int.Parse(tbxDays.Text);
                if (sweep.totalHours < 1 || sweep.totalHours > 120)
                {// 120 hours = 5 days
                    sweep.totalHours = 12;
                }
                sweep.breakHours = int.Parse(tbxHours.Text);
                if (sweep.breakHours < 1 || sweep.breakHours > 6)
                {
                    sweep.breakHours = 1;
                }
                sweep.NCycles = int.Parse(tbxCycleNumber.Text);
                if (sweep.NCycles < 1 || sweep.NCycles > 100)
                {
                    sweep.NCycles = 10;
                }
                sweep.brokenMinutes = int.Parse(tbxBrokenTime.Text);
                if (sweep.brokenMinutes < 5 || sweep.brokenMinutes > 30)
                {
                    sweep.brokenMinutes = 5;
                }
                sweep.bbMinutes= int.Parse(tbxTimeBeforeBreak.Text);
                if (sweep.bbMinutes < 1 || sweep.bbMinutes > 5)
                {
                    sweep.bbMinutes = 1;
                }

                sweep.saveHours = int.Parse(tbxSaveHours.Text);
                if (sweep.saveHours < 1 || sweep.saveHours > 24){
                    sweep.saveHours = 8;
                }

                check = true;
            }
            catch (FormatException ex) {
                MessageBox.Show(ex.Message);
            }
            catch (OverflowException ex) {
                MessageBox.Show(ex.Message);
            }
            return check;
        }
        /// <summary>
        /// Reads the Email/Account settings from the loaded config. Each named element and the SSL
        /// attribute must exist, and Port and SSL must parse, or the call throws.
        /// </summary>
        private void FillEmail()
        {
            XElement elemt = docConfig.Element("AppConfig").Element("Email").Element("Account");

            para.Account.Host = elemt.Element("Host").Value;
            para.Account.From = elemt.Element("From").Value;
            // The stored password goes through DESCrypto.Decrypt, which returns text it cannot
            // decrypt unchanged.
            para.Account.Password = DESCrypto.Decrypt(elemt.Element("Password").Value);
            para.Account.Protocol = elemt.Element("Protocol").Value;
            para.Account.Port = int.Parse(elemt.Element("Port").Value);
            para.Account.EnableSSL = bool.Parse(elemt.Attribute("SSL").Value);

            // To and CC are siblings of Account under the Email element.
            para.To = elemt.Parent.Element("To").Value;
            para.CC = elemt.Parent.Element("CC").Value;
        }
        /// <summary>After the third failed round: the run's name and the lines the daemon has logged.</summary>
        private void SendFailureEmail()
        {
            // logged is never cleared, so the body holds every Msg2UI line since the form was
            // created.
            para.Subject = runName + ": PIM Daemon stopped after 3 failed rounds";
            para.Body = logged.ToString();
            EmailProcess.Send(sweep.handle, para);
        }

        internal void UpdateLanguae()
        {
            // Sets the UI culture of the calling thread, which is the UI thread when called from
            // Shown, before the resources are applied again.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langTag);
            ApplyRes(this);
        }
        /// <summary>
        /// Walks the control tree. Only controls without children get their resources applied; a
        /// container is descended into but not itself reapplied.
        /// </summary>
        private void ApplyRes(Control ctrl)
        {
            for (int i = 0; i < ctrl.Controls.Count; i++)
            {
                if (ctrl.Controls[i].Controls.Count > 0)
                {
                    ApplyRes(ctrl.Controls[i]);
                }
                else
                {
                    resources.ApplyResources(ctrl.Controls[i], ctrl.Controls[i].Name);
                }
            }
        }
        #endregion
    }
}
