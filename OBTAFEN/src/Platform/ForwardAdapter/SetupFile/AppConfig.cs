using OBTAFEN.Platform.Classes;
using OBTAFEN.Platform.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace OBTAFEN.Platform.ForwardAdapter.SetupFile
{
    internal partial class SetupManager
    {
        /// <summary>
        /// The program side of the configuration, the AppConfig element of Config.xml: users,
        /// language, alarm, chart, report options and the parameter ranges. Report options are
        /// attributes of the Report element, whose Sequence keeps the file name rule and the eight
        /// counters and whose History keeps the last report names.
        /// </summary>
        internal class AppConfig
        {
            private const int HISTORY = 100;

            public AppConfig(XElement xml)
            {
                Users = new UserAccounts(ReadUsers(xml.Element("PrivilageControl")));
                Language = ParseEnum(Value(xml, "Language"), Language.English);
                XElement alarm = xml.Element("Alarm");
                AlarmLevel = ParseDouble(Value(xml, "Alarm"), 0);
                AlarmStampStatus = ParseEnum(alarm == null ? null : (string)alarm.Attribute("Stamp"), RFSwitch.OFF);
                IsAlarmSoundEnable = ParseBool(Value(xml, "AlarmSound"), false);
                XElement yAxis = xml.Element("YAxisRange");
                YAxisRangeMin = ParseDouble(yAxis == null ? null : (string)yAxis.Attribute("Min"), -140);
                YAxisRangeMax = ParseDouble(yAxis == null ? null : (string)yAxis.Attribute("Max"), -60);
                ScreenTimeSpan = ParseInt(Value(xml, "ScreenTimeSpan"), 60);
                CurveFittingCount = ParseInt(Value(xml, "CurveFittingCount"), 500);
                XElement report = xml.Element("Report") ?? new XElement("Report");
                IsAutoSaveReport = ParseBool((string)report.Attribute("AutoSave"), false);
                IsMergeReports = ParseBool((string)report.Attribute("Merge"), false);
                NtmsOneRpt = ParseInt((string)report.Attribute("NtmsOneRpt"), 1);
                ReportFormat = (string)report.Attribute("Format") ?? string.Empty;
                MeasDataPath = (string)report.Attribute("DataPath") ?? string.Empty;
                LogoUrl = (string)report.Attribute("Logo") ?? string.Empty;
                ReportComment = (string)report.Attribute("Comment") ?? string.Empty;
                DUTSerail = (string)report.Attribute("DUTSerial") ?? string.Empty;
                SweepByPortNo = ParseBool((string)report.Attribute("SweepByPortNo"), false);
                IsDaemon = ParseBool((string)report.Attribute("Daemon"), false);
                XElement sequence = report.Element("Sequence");
                ReportRules = sequence == null ? null : (string)sequence.Attribute("Rules");
                ReportSeeds = (sequence == null ? null : (string)sequence.Attribute("Seeds")) ?? "0,0,0,0,0,0,0,0";
                FileName100 = new Queue<string>(report.Elements("History").Elements().Select(x => x.Value).Reverse().Take(HISTORY).Reverse());
                IsOnlyPassData = ParseBool(Value(xml, "IsOnlyPassData"), false);
                XElement range = xml.Element("Range");
                Ranges = range == null ? new List<Range>() : range.Elements().Select(x => new Range(ParseInt((string)x.Attribute("Min"), 0), ParseInt((string)x.Attribute("Max"), 0))
                {
                    Name = (string)x.Attribute("Name")
                }).ToList();
                ColorForPrinter = ParseBool(Value(xml, "ColorForPrinter"), false);
                PortNo = string.Empty;
            }

            #region Users and language
            public UserAccounts Users { get; private set; }
            public Language Language { get; set; }
            #endregion

            #region Alarm and chart
            /// <summary>
            /// The limit line, in the unit the chart shows (dBm or dBc).
            /// </summary>
            public double AlarmLevel { get; set; }

            /// <summary>
            /// Pass/fail stamp on the chart and in reports.
            /// </summary>
            public RFSwitch AlarmStampStatus { get; set; }
            public bool IsAlarmSoundEnable { get; set; }

            /// <summary>
            /// Chart Y range in dBm.
            /// </summary>
            public double YAxisRangeMin { get; set; }
            public double YAxisRangeMax { get; set; }

            /// <summary>
            /// Seconds of a time sweep the chart shows at once.
            /// </summary>
            public int ScreenTimeSpan { get; set; }
            public int CurveFittingCount { get; set; }

            /// <summary>
            /// Chart colours for printing instead of for the screen.
            /// </summary>
            public bool ColorForPrinter { get; set; }
            #endregion

            #region Reports
            public bool IsAutoSaveReport { get; set; }
            public bool IsMergeReports { get; set; }

            /// <summary>
            /// Sweeps that make one report.
            /// </summary>
            public int NtmsOneRpt { get; set; }

            /// <summary>
            /// Sweep under the daemon (PIMDaemon.exe) for long-time tests.
            /// </summary>
            public bool IsDaemon { get; set; }
            public bool IsOnlyPassData { get; set; }

            /// <summary>
            /// Ask for the port number before each sweep and use it in report names.
            /// </summary>
            public bool SweepByPortNo { get; set; }

            /// <summary>
            /// The port number of the sweep being run; not kept in the file.
            /// </summary>
            public string PortNo { get; set; }
            public string DUTSerail { get; set; }
            public string LogoUrl { get; set; }
            public string MeasDataPath { get; set; }

            /// <summary>
            /// The report folder for file work, a relative one taken from the current (start) folder:
            /// Mono's MONO_IOMAP maps a relative path joined with "\\" for opening files, but not for
            /// File.Exists, File.Delete, Directory.Exists and Directory.CreateDirectory.
            /// </summary>
            public string MeasDataFullPath
            {
                get { return string.IsNullOrEmpty(MeasDataPath) ? string.Empty : System.IO.Path.GetFullPath(MeasDataPath); }
            }

            /// <summary>
            /// Report file types, each followed by a comma ("TXT,PDF,").
            /// </summary>
            public string ReportFormat { get; set; }

            /// <summary>
            /// Report file name rule (RptFNGenerator).
            /// </summary>
            public string ReportRules { get; set; }

            /// <summary>
            /// The eight counters of the file name rule, comma-separated.
            /// </summary>
            public string ReportSeeds { get; set; }
            public string ReportComment { get; set; }

            /// <summary>
            /// The last report names, at most 100 (FormReportSetup keeps the limit when it adds one).
            /// </summary>
            public Queue<string> FileName100 { get; private set; }
            #endregion

            #region Run options
            /// <summary>
            /// Switch the PAs off and on again when a sweep changes direction; not kept in the file.
            /// </summary>
            public bool IsPaReopen { get; set; }

            /// <summary>
            /// Installed for several transmit ports (the "mports" start argument); not kept in the
            /// file.
            /// </summary>
            public bool IsMultiplePorts { get; set; }

            /// <summary>
            /// Limits of the checked parameters by name: PA, TXLoss, RXLoss, SweepTimeDuration.
            /// </summary>
            public List<Range> Ranges { get; private set; }
            #endregion

            #region Read and write
            /// <summary>
            /// PrivilageControl holds each account as a User element with the account's frame in
            /// hex; a frame whose checksum fails is left out.
            /// </summary>
            private static List<User> ReadUsers(XElement section)
            {
                List<User> users = new List<User>();
                if (section == null)
                {
                    return users;
                }
                foreach (XElement x in section.Elements("User"))
                {
                    User user = new User();
                    try
                    {
                        user.Fill(x.Value.Trim());
                    }
                    catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
                    {
                        continue;
                    }
                    if (user.Check())
                    {
                        users.Add(user);
                    }
                }
                return users;
            }

            /// <summary>
            /// Writes every value kept in the file into an AppConfig element; Range and Email stay
            /// as they are.
            /// </summary>
            internal void WriteTo(XElement xml)
            {
                Replace(xml, new XElement("PrivilageControl", Users.All.Select(x => new XElement("User", x.ToString()))));
                Set(xml, "Language", Language);
                Set(xml, "Alarm", AlarmLevel);
                Child(xml, "Alarm").SetAttributeValue("Stamp", Text(AlarmStampStatus));
                Set(xml, "AlarmSound", IsAlarmSoundEnable);
                XElement yAxis = Child(xml, "YAxisRange");
                yAxis.SetAttributeValue("Min", Text(YAxisRangeMin));
                yAxis.SetAttributeValue("Max", Text(YAxisRangeMax));
                Set(xml, "ScreenTimeSpan", ScreenTimeSpan);
                Set(xml, "CurveFittingCount", CurveFittingCount);
                XElement report = Child(xml, "Report");
                report.SetAttributeValue("AutoSave", Text(IsAutoSaveReport));
                report.SetAttributeValue("Merge", Text(IsMergeReports));
                report.SetAttributeValue("NtmsOneRpt", Text(NtmsOneRpt));
                report.SetAttributeValue("Format", Text(ReportFormat));
                report.SetAttributeValue("DataPath", Text(MeasDataPath));
                report.SetAttributeValue("Logo", Text(LogoUrl));
                report.SetAttributeValue("Comment", Text(ReportComment));
                report.SetAttributeValue("DUTSerial", Text(DUTSerail));
                report.SetAttributeValue("SweepByPortNo", Text(SweepByPortNo));
                report.SetAttributeValue("Daemon", Text(IsDaemon));
                XElement sequence = Child(report, "Sequence");
                sequence.SetAttributeValue("Rules", Text(ReportRules));
                sequence.SetAttributeValue("Seeds", Text(ReportSeeds));
                Replace(report, new XElement("History", FileName100.Select(x => new XElement("FileName", x))));
                Set(xml, "IsOnlyPassData", IsOnlyPassData);
                Set(xml, "ColorForPrinter", ColorForPrinter);
            }
            #endregion
        }

        /// <summary>
        /// The accounts of PrivilageControl. The first is the program's own account (OBTAFEN), the
        /// operator after start and after logging out.
        /// </summary>
        internal class UserAccounts
        {
            public UserAccounts(List<User> users)
            {
                All = users;
                if (All.Count == 0)
                {
                    // Without a readable account the program's own one has no rights.
                    User own = new User();
                    own.UserName = "OBTAFEN";
                    All.Add(own);
                }
                OBTAFEN = All[0];
                Oper = OBTAFEN;
            }

            /// <summary>
            /// The logged-in operator, whose rights enable the panels.
            /// </summary>
            public User Oper { get; set; }

            /// <summary>
            /// The program's own account.
            /// </summary>
            public User OBTAFEN { get; private set; }

            /// <summary>
            /// Every account, the program's own first; the login panel adds and removes accounts
            /// here and Save writes them.
            /// </summary>
            public List<User> All { get; private set; }
        }
    }
}
