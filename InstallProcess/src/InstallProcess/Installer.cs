/*
 * Installer class whose handlers run during install, commit, rollback and uninstall, each writing
 * timestamped lines to one log file opened in the constructor. After install it runs a serial port
 * driver setup from a folder picked by OS version and bitness, updates the config file, asks the
 * user via FormMPorts and creates a desktop shortcut. Before uninstall it calls the native
 * DeleteAll, and after uninstall it deletes matching desktop shortcuts. The writer and stream are
 * shared by all handlers and are closed in AfterInstall, AfterUninstall, Committed and
 * AfterRollback, so within one instance logging has to happen before one of those runs.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Configuration.Install;
using IWshRuntimeLibrary;

using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

using File = System.IO.File;

namespace InstallProcess
{
    [RunInstaller(true)]
    public partial class OBTAFENInstaller : Installer
    {
        private FileStream stream;
        private StreamWriter writer;
        /// <summary>
        /// Fixed log path at the root of drive C:, shared by every run of the installer.
        /// </summary>
        private String filePath = "c:\\WELTEZO_Log.txt";


        public OBTAFENInstaller()
        {
            // InitializeComponent wires the lifecycle handlers; the log stream opened below then
            // stays open for the life of this instance.
            InitializeComponent();

            // Append keeps entries from earlier runs; CreateNew is used only when the file is
            // absent and throws if it appears in between, leaving the constructor to fail.
            if (File.Exists(filePath) == true)
            {
                stream = new FileStream(filePath, FileMode.Append, FileAccess.Write);

            }
            else
            {

                stream = new FileStream(filePath, FileMode.CreateNew, FileAccess.ReadWrite);
            }
            // StreamWriter buffers its output, so entries reach the file only when the writer is
            // flushed or closed.
            writer = new StreamWriter(stream);

        }

        private void OBTAFENInstaller_BeforeInstall(object sender, InstallEventArgs e)
        {
            try
            {
                
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " Before Install Exception : " + exp.Message);
            }
            // Only a marker line is written; the writer stays open for the handlers that follow.
            writer.WriteLine(DateTime.Now.ToString() + " Before Install");
        }

        private void OBTAFENInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
            try
            {
                #region Install Driver
                // Drops the last two characters of targetdir, so a value such as C:\Apps\W\\
                // yields C:\Apps\W; a value shorter than two characters throws, and the catch
                // below logs it.
                string rootPath = this.Context.Parameters["targetdir"].Substring(0, this.Context.Parameters["targetdir"].Length - 2);
                string drvPath = rootPath + "\\" + "SerialPortDriver\\";

                // Check the operation system version: 5.x for XP and 6.x for VISTA
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // Is64BitOperatingSystem describes the OS, not this process, so a 32-bit
                    // installer on 64-bit Windows still picks an x64 folder. Any major version of
                    // 6 or more uses the NT6 folders.
                    if (Environment.Is64BitOperatingSystem == true)
                    {
                        drvPath += "NT6x64";
                    }
                    else
                    {
                        drvPath += "NT6";
                    }
                }
                else
                {
                    if (Environment.Is64BitOperatingSystem == true)
                    {
                        drvPath += "NT5x64";
                    }
                    else
                    {
                        drvPath += "NT5";
                    }
                }

                // The bool result is ignored: a failed driver setup is only logged inside RunCmd,
                // and the config update and shortcut steps still run.
                RunCmd(drvPath);
                #endregion

                // The user's work config keeps its settings and takes the new default's additions.
                new UpdateConfigFile(rootPath + "\\Configs\\Config.xml") { DefaultFileName = rootPath + "\\Configs\\Default\\Config.xml" }.DoUpdateWorkConfigFile();
                writer.WriteLine(DateTime.Now.ToString() + " Update Config File.");

                #region Create Shortcut on Desktop
                FormMPorts fmPorts = new FormMPorts();

                // ShowDialog blocks the install until the dialog closes, so IsMPorts is read only
                // after the user has answered.
                fmPorts.ShowDialog();

                bool isMPorts =  fmPorts.IsMPorts;

                // The Windows Script Host shell object writes .lnk files; CreateShortcut only
                // builds the object in memory until Save is called.
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();

                    // Both branches write the same WELTEZO.lnk path, so a reinstall overwrites the
                    // earlier shortcut with the new choice.
                    if (isMPorts)
                    {
                        // DesktopDirectory resolves for the account the installer runs under, not
                        // necessarily the signed-in user.
                        IWshRuntimeLibrary.IWshShortcut myShortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\WELTEZO.lnk");
                        myShortcut.WorkingDirectory = rootPath;
                        myShortcut.TargetPath = rootPath + "\\WELTEZO.exe";
                        // WSH window style 1 starts the application in a normal window.
                        myShortcut.WindowStyle = 1;
                        myShortcut.Description = "WELTEZO Application";
                        // The only difference between the two shortcuts is this argument, which
                        // tells WELTEZO to use multiple transmit ports.
                        myShortcut.Arguments = "mports";
                        myShortcut.IconLocation = rootPath + "\\WELTEZO_32.ico";// Using the multiple serial port to control the light source(s)

                        myShortcut.Save();
                    }
                    else
                    {
                        IWshRuntimeLibrary.IWshShortcut myShortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\WELTEZO.lnk");
                        myShortcut.WorkingDirectory = rootPath;
                        myShortcut.TargetPath = rootPath + "\\WELTEZO.exe";
                        myShortcut.WindowStyle = 1;
                        myShortcut.Description = "WELTEZO Application";
                        myShortcut.IconLocation = rootPath + "\\WELTEZO_32.ico";

                        myShortcut.Save();
                    }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so a failing step does not abort the install; only
                // the log records the message and stack trace.
                writer.WriteLine(DateTime.Now.ToString() + " After Install Exception : " + ex.Message);
                writer.WriteLine(DateTime.Now.ToString() + " After Install Exception : " + ex.StackTrace);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " After Install");

                // Closing the writer flushes it and also closes the underlying stream, so the
                // following stream Close has nothing left to release.
                writer.Close();
                stream.Close();
            }
        }

        private void OBTAFENInstaller_AfterUninstall(object sender, InstallEventArgs e)
        {
            try
            {
                #region Remove the shortcut from the desktop
                string deskTopDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                // AllDirectories makes subfolders of the desktop searchable too; an unreadable
                // subfolder throws, which ends the whole loop in the catch below.
                string[] files = System.IO.Directory.GetFiles(deskTopDir, "*.lnk", System.IO.SearchOption.AllDirectories);

                foreach (string f in files)
                {

                    IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                    // For an existing path CreateShortcut loads the shortcut so its Description
                    // can be read; nothing is written back because Save is never called.
                    IWshRuntimeLibrary.IWshShortcut mySC = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(f);

                    // Every shortcut with this description is deleted, not just WELTEZO.lnk, so
                    // copies or renamed ones are removed as well.
                    if (mySC.Description == "WELTEZO Application")
                    {
                        File.Delete(f);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                writer.WriteLine(DateTime.Now.ToString() + " After Uninstall Exception : " + ex.Message);
                writer.WriteLine(DateTime.Now.ToString() + " After Uninstall Exception : " + ex.StackTrace);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " After Uninstall");

                writer.Close();
                stream.Close();
            }
        }


        /// <summary>
        /// Committed follows Committing, so this is where the log is closed after a successful
        /// commit.
        /// </summary>
        private void OBTAFENInstaller_Committed(object sender, InstallEventArgs e)
        {
            try
            {                
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " Committed Exception : " + exp.StackTrace + "\r\n" + exp.Message);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " Installer Committed.");
                writer.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// Starts a hidden cmd.exe, sends one command line through its standard input and waits for
        /// it to exit. It returns true once cmd has exited, whatever vsbsetup.exe did, and false
        /// only if starting or talking to cmd throws.
        /// </summary>
        private bool RunCmd(string driverPath)
        {
            bool result = false;
            try
            {
                using (Process proc = new Process())
                {
                    proc.StartInfo.FileName = "cmd.exe";
                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.RedirectStandardInput = true;
                    proc.StartInfo.RedirectStandardOutput = true;  //Redirect the standard output
                    proc.StartInfo.RedirectStandardError = true;   //Redirect the standard error
                    proc.StartInfo.CreateNoWindow = true;
                    proc.Start();
                    //calling the application
                    string str1 = "CD \"" + driverPath + "\" & " + Directory.GetDirectoryRoot(driverPath).Substring(0, Directory.GetDirectoryRoot(driverPath).Length - 1) + " & vsbsetup.exe & exit";
                    proc.StandardInput.WriteLine(str1);
                    // No timeout is given, so the install waits here until cmd runs the final
                    // exit.
                    proc.WaitForExit();

                    writer.WriteLine(DateTime.Now.ToString() + " Install Serial Port Device.");
                    result = true;
                }
            }
            catch (Exception exception)
            {
                writer.WriteLine(DateTime.Now.ToString() + " Install Serial Port Device Exception, " + exception.Message);
            }
            return result;
        }

        ~OBTAFENInstaller()
        {
            // Fallback at garbage collection for instances whose handlers never closed the log;
            // closing an already closed writer or stream does nothing.
            if (writer != null)
            {
                writer.Close();
            }
            if (stream != null)
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Logs without closing, because Committed runs next and closes the writer.
        /// </summary>
        private void OBTAFENInstaller_Committing(object sender, InstallEventArgs e)
        {
            try
            {
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " Committing Exception : " + exp.Message);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " Installer Committing.");
            }
        }

        /// <summary>
        /// Logs without closing; AfterRollback closes the writer.
        /// </summary>
        private void OBTAFENInstaller_BeforeRollback(object sender, InstallEventArgs e)
        {
            try
            {
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " BeforeRollback Exception : " + exp.Message);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " BeforeRollback.");
            }
        }

        private void OBTAFENInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            try
            {
                // Runs while the installed files are still present. If vspdctl.dll cannot be
                // loaded, DllNotFoundException is caught and logged and the uninstall carries on;
                // the bool result is ignored.
                VCOM.DeleteAll();
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " BeforeUninstall Exception : " + exp.Message);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " BeforeUninstall Committing.");
            }
        }

        /// <summary>
        /// Last rollback step, so the log is closed here.
        /// </summary>
        private void OBTAFENInstaller_AfterRollback(object sender, InstallEventArgs e)
        {
            try
            {
            }
            catch (Exception exp)
            {
                writer.WriteLine(DateTime.Now.ToString() + " AfterRollback Exception : " + exp.Message);
            }
            finally
            {
                writer.WriteLine(DateTime.Now.ToString() + " AfterRollback.");
                writer.Close();
                stream.Close();
            }
        }

    }

    #region External Invocation
    /// <summary>
    /// P/Invoke entry points in vspdctl.dll, of which only DeleteAll is called in this code. With
    /// the default marshaling, strings go as ANSI, bool as a 4-byte Win32 BOOL and the long sizes
    /// as 64-bit integers, so the native signatures have to take those types.
    /// </summary>
    public class VCOM
    {
        [DllImport("vspdctl.dll")]
        public static extern bool CreatePair(String comName1, String comName2);

        [DllImport("vspdctl.dll")]
        public static extern bool DeletePair(String comName);

        [DllImport("vspdctl.dll")]
        public static extern bool DeleteAll();

        [DllImport("vspdctl.dll")]
        public static extern bool SetStrictBaudrateName(String comName, bool isStrictBaudrate);

        [DllImport("vspdctl.dll")]
        public static extern bool SetStrictBaudrateHandle(IntPtr handle, bool isStrictBaudrate);

        [DllImport("vspdctl.dll")]
        public static extern bool SetStrictBaudrate(String comName, bool isStrictBaudrate);

        [DllImport("vspdctl.dll")]
        public static extern bool SetBreak(String comName, bool isBreak);

        [DllImport("vspdctl.dll")]
        public static extern bool QueryBus(IntPtr inBufferPtr, long inBufferSize, IntPtr outBufferPtr, long outBufferSize);

        [DllImport("vspdctl.dll")]
        public static extern bool SetWiring(String comName, IntPtr bufferPtr, long bufferSize);

        [DllImport("vspdctl.dll")]
        public static extern bool SetAccessList(String comName, IntPtr bufferPtr, long bufferSize);
    }

    #endregion
}
