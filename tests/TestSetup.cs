using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Platform.VDevices;
using Xunit;

// Mono's Windows Forms (one X11 connection) is not safe for controls created on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The start the analyser tests share, and tasks run as the program runs them.</summary>
    internal static class TestSetup
    {
        /// <summary>As Program.Main does, started in its own folder: the virtual devices, then the shipped config with
        /// the analysers in PPLDevices.</summary>
        internal static void Start(params Analyser[] analysers)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            VDeviceController.LoadVDeviceCfg();
            TestConfig.Defaults();
            TestConfig.Load(dev => dev.Element("PPLDevices").Add(analysers.Select(a => new XElement("Device", a.Address))));
        }

        /// <summary>Runs a task on a worker thread, as FormBase.StartTask does, to its end; the handlers see each report
        /// and command on the task's thread. Returns the Finished report.</summary>
        internal static TaskExecRes Run(Task task, TaskEventHandler onTask = null, CommandEventHandler onCommand = null)
        {
            TaskExecRes last = null;
            task.RegisterTaskEvent(r => { last = r; onTask?.Invoke(r); }, (c, t) => onCommand?.Invoke(c, t));
            var worker = new Thread(task.Process) { CurrentCulture = CultureInfo.InvariantCulture };
            worker.Start();
            Assert.True(worker.Join(60000));
            Assert.Equal(TaskState.Finished, last.TaskState);
            return last;
        }
    }
}
