using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;
using OBTAFEN.Platform.TaskEngine;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using OBTAFEN.Platform.ForwardAdapter.SetupTask;

namespace OBTAFEN.Apps.Winforms.Main
{
    /// <summary>
    /// Base of every window of the program: it hands the forms the configuration, a log, the
    /// localized texts and the task starter.
    /// </summary>
    public class FormBase : Form
    {
        /// <summary>
        /// The task started last, from whichever window or by the remote control (a sweep); a new
        /// one starts only when it is idle.
        /// </summary>
        internal static Task runningTask;
        /// <summary>
        /// The thread running that task; it ends once the task has handed its last report to the
        /// handlers.
        /// </summary>
        private protected static Thread runningWorker;

        internal SetupManager sm;
        internal SetupManager.DevConfig devConfig;
        internal SetupManager.AppConfig appConfig;
        internal OBTAFENLog log;

        public FormBase()
        {
            this.sm = SetupManager.sm;
            this.devConfig = this.sm.DevCfg;
            this.appConfig = this.sm.AppCfg;
            this.log = new OBTAFENLog(this.GetType().Name);
        }

        /// <summary>
        /// The settings being edited; read through the manager so a recalled profile is seen.
        /// </summary>
        internal SetupManager.DevConfig setingDevConfig
        {
            get { return this.sm.SetingDevCfg; }
        }

        /// <summary>
        /// Text of a resource item in the configured language: "Msg_Error" reads "Msg_Error_cn"
        /// or "Msg_Error_en".
        /// </summary>
        internal string ResStr(string itemName)
        {
            if (this.appConfig.Language == Language.Chinese)
                itemName = itemName + "_cn";
            else
                itemName = itemName + "_en";
            return Program.res.GetString(itemName);
        }

        /// <summary>
        /// Text of an item of this form: the key is the class name less "Form", "_" and the item,
        /// so "Building" on FormAbout reads "About_Building_en".
        /// </summary>
        internal string ResFromStr(string itemName)
        {
            string prefix = this.GetType().Name;
            if (prefix.StartsWith("Form"))
                prefix = prefix.Substring(4);
            return this.ResStr(prefix + "_" + itemName);
        }

        /// <summary>
        /// Clears CausesValidation on the control and all its children, so closing the form runs
        /// no validator.
        /// </summary>
        internal void RemoveCausesValidation(Control ctrl)
        {
            ctrl.CausesValidation = false;
            foreach (Control child in ctrl.Controls)
                this.RemoveCausesValidation(child);
        }

        /// <summary>
        /// Builds the task of the given type, registers the handlers and runs it on a worker
        /// thread (a background thread when isBackground is set). Returns false, starting
        /// nothing, while the task started before is still busy.
        /// </summary>
        internal bool StartTask(TaskType taskType, TaskEventHandler taskEventHandler, CommandEventHandler commandEventHandler, bool isBackground)
        {
            if (runningTask != null && runningTask.IsBusy)
                return false;

            List<ParamOfPIM> sweepParas = null;
            Task task;
            switch (taskType)
            {
                case TaskType.ScanDevice:
                    task = new ScanDevice();
                    break;
                case TaskType.Initialize:
                    task = new Initialize(this.devConfig.ComPortFromUserInit);
                    break;
                case TaskType.PIM_FREQ:
                    sweepParas = this.SweepParas(taskType);
                    task = new PIMFreqSweep(sweepParas);
                    break;
                case TaskType.PIM_TIME:
                    sweepParas = this.SweepParas(taskType);
                    task = new PIM2ToneSweep(sweepParas);
                    break;
                case TaskType.PIM_NOISE:
                    sweepParas = this.SweepParas(taskType);
                    task = new PIMNoiseSweep(sweepParas);
                    break;
                default:
                    // SetBand, SetOrder, SetSweepType, SetMeasureSolution, SetRFPort: one setting
                    // sent to the active device.
                    task = new SetupDevice(taskType);
                    break;
            }
            // The main window shows the parameters of the sweep it runs.
            FormModule module = this as FormModule;
            if (module != null && sweepParas != null && sweepParas.Count > 0)
                module.pim = sweepParas[0];

            task.RegisterTaskEvent(taskEventHandler, commandEventHandler);
            runningTask = task;

            Thread worker = new Thread(new ThreadStart(task.Process));
            worker.IsBackground = isBackground;
            worker.CurrentCulture = CultureInfo.InvariantCulture;
            runningWorker = worker;
            worker.Start();
            return true;
        }

        /// <summary>
        /// Sweep parameters of the current settings: one per active multi-sweep item, or the one
        /// of the current band.
        /// </summary>
        private List<ParamOfPIM> SweepParas(TaskType taskType)
        {
            TaskParameter tp = new TaskParameter();
            if (this.devConfig.IsMSweep)
                return tp.GenerateMSweepParamOfPIM(this.devConfig.MSweeps.Single(x => x.MSweepName == this.devConfig.ActiveMSweep));
            return tp.GenerateParamOfPIM(this.sm.GetCurrentSweepPara(), taskType, this.sm.GetCurrentBandSweepPara());
        }
    }
}
