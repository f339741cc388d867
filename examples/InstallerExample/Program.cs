using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using InstallProcess;

namespace InstallerExample
{
    /// <summary>
    /// The installer host's part, as Windows Installer does it for the setup's custom actions: each
    /// action gets a new OBTAFENInstaller whose Context holds the parameters of the custom action
    /// data /targetdir="[TARGETDIR]\": targetdir is the install folder followed by two backslashes
    /// (TARGETDIR ends in one, the data adds one). Runs install, then uninstall, on the folder given.
    /// Usage: InstallerExample.exe INSTALL_FOLDER
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string targetdir = args[0].TrimEnd('/', '\\') + "\\\\";
            IDictionary state = new Hashtable();

            Run("Install", targetdir, state);
            Console.WriteLine("Installed into " + args[0] + "; press Enter to uninstall.");
            Console.ReadLine();
            Run("Uninstall", targetdir, state);
            Console.WriteLine("Uninstalled.");
        }

        /// <summary>
        /// One custom action on a new installer. Mono's Installer.Install and Uninstall are empty, so
        /// there the host raises the Before and After events around them, as Mono's installutil does.
        /// </summary>
        static void Run(string action, string targetdir, IDictionary state)
        {
            OBTAFENInstaller installer = new OBTAFENInstaller();
            // Set, not parsed: Mono's InstallContext keeps the "/" in the names it parses and
            // lower-cases the values.
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetdir"] = targetdir;
            bool mono = Type.GetType("Mono.Runtime") != null;
            if (mono)
                Raise(installer, "OnBefore" + action, state);
            typeof(Installer).GetMethod(action).Invoke(installer, new object[] { state });
            if (mono)
                Raise(installer, "OnAfter" + action, state);
        }

        static void Raise(Installer installer, string method, IDictionary state)
        {
            typeof(Installer).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
        }
    }
}
