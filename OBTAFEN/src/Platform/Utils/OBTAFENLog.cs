/*
 * Sets up log4net once per process, in code, and hands out named loggers that write through it.
 * Each constructor runs Configure before it gets its logger, so the rolling file appender is on
 * the root of this assembly's repository before any message is logged. The static flag is read and
 * set under the lock, so later or concurrent constructors do not add a second appender that would
 * write every line twice.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace OBTAFEN.Platform.Utils
{
    /// <summary>
    /// Named logger over log4net. The first instance configures log4net in code: one rolling file
    /// per day under the "log" folder beside the exe, named after the program.
    /// </summary>
    public class OBTAFENLog
    {
        private static readonly object configLock = new object();
        private static bool configured;
        private readonly ILog log;

        public OBTAFENLog(string name)
        {
            Configure();
            log = LogManager.GetLogger(typeof(OBTAFENLog).Assembly, name);
        }

        private static void Configure()
        {
            lock (configLock)
            {
                if (configured)
                    return;
                Assembly entry = Assembly.GetEntryAssembly();
                string program = entry != null ? entry.GetName().Name : "OBTAFEN";
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                Directory.CreateDirectory(folder);

                PatternLayout layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline");
                layout.ActivateOptions();
                RollingFileAppender appender = new RollingFileAppender();
                appender.File = Path.Combine(folder, program);
                appender.AppendToFile = true;
                // With a date-rolled file whose name is not static, log4net adds DatePattern to
                // File: for a program named App, today's file is log\App_yyyy-MM-dd.log, with the
                // current date filled in.
                appender.StaticLogFileName = false;
                appender.RollingStyle = RollingFileAppender.RollingMode.Date;
                appender.DatePattern = "'_'yyyy-MM-dd'.log'";
                // MinimalLock opens the file only for each write, so other processes can open the
                // same file between writes, at the cost of slower logging.
                appender.LockingModel = new FileAppender.MinimalLock();
                appender.Layout = layout;
                appender.ActivateOptions();

                Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(OBTAFENLog).Assembly);
                hierarchy.Root.AddAppender(appender);
                hierarchy.Root.Level = Level.Debug;
                hierarchy.Configured = true;
                configured = true;
            }
        }

        public void Error(string message)
        {
            log.Error(message);
        }

        public void Error(Exception ex)
        {
            log.Error(ex.Message, ex);
        }

        public void Debug(string message)
        {
            log.Debug(message);
        }

        public void Info(string message)
        {
            log.Info(message);
        }
    }
}
