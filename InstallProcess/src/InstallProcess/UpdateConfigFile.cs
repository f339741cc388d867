/*
 * Merges a default configuration XML file into a working configuration XML file and writes a
 * rebuilt working file that keeps the user's values for most settings while taking its structure
 * and some settings from the default file. DoUpdateWorkConfigFile loads both files and points the
 * shared fields workSetupFile and defaultSetupFile at the DevConfig section, then reloads both
 * files and points the fields at AppConfig. Every helper reads those two fields, so a helper only
 * sees the section currently selected. GetElement picks a node from one file or the other,
 * UpdateNode, GetBandInfoXE and GetBandsPimXE merge lists of child nodes, and UpdateReportSeqXE
 * reshapes the Report Sequence node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using OBTAFEN.Platform.Utils;


namespace InstallProcess
{
    /// <summary>
    /// 執行應用程式工作目錄的組態檔升級
    /// </summary>
    class UpdateConfigFile
    {
        /// <summary>
        /// 工作設定檔名稱
        /// </summary>
        string _workFileName;

        /// <summary>
        /// 工作設定檔名稱
        /// </summary>
        public string WorkFileName
        {
            get { return _workFileName; }
            set { _workFileName = value; }
        }

        /// <summary>
        /// 預設設定檔名稱
        /// </summary>
        string _defaultFileName;

        /// <summary>
        /// 預設設定檔名稱
        /// </summary>
        public string DefaultFileName
        {
            get { return _defaultFileName; }
            set { _defaultFileName = value; }
        }

        /// <summary>
        /// 預設設定檔XML格式
        /// </summary>
        XElement defaultSetupFile;

        /// <summary>
        /// 工作設定檔XML格式
        /// </summary>
        XElement workSetupFile;

        /// <summary>
        /// 新的XMl格式
        /// </summary>
        XDocument newXmlDoc;

        /// <summary>
        /// 執行Log
        /// </summary>
        OBTAFENLog log;

        /// <summary>
        /// 建構子
        /// </summary>
        public UpdateConfigFile()
        {
        }


        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="workFileName">工作設定檔名稱</param>
        public UpdateConfigFile(string workFileName)
        {
            _workFileName = workFileName;
        }

        /// <summary>
        /// 執行應用程式工作目錄的組態檔升級
        /// </summary>
        public void DoUpdateWorkConfigFile()
        {
            // The log is created before the try block so the catch block can use it.
            log = new OBTAFENLog(this.GetType().Name);
            try
            {
                // With no default file there is nothing to merge, and the work file is left as it
                // is.
                if (!File.Exists(_defaultFileName))
                    return;

                // A first install has no work file, so the default file is copied unchanged and no
                // merge takes place.
                if (!File.Exists(_workFileName))
                {
                    File.Copy(_defaultFileName, _workFileName);
                    return;
                }
                defaultSetupFile = XElement.Load(_defaultFileName);
                workSetupFile = XElement.Load(_workFileName);

                // The output is built from scratch, so any node not added below is dropped even if
                // one of the files has it.
                XElement config = new XElement("Configuration");
                XElement devConfig = new XElement("DevConfig");

                XElement appConfig = new XElement("AppConfig");

                // From here on the helpers look up names relative to these two DevConfig elements.
                // If either file lacks DevConfig, the first helper call throws, and the whole
                // update is logged and abandoned.
                workSetupFile = workSetupFile.Element("DevConfig");
                defaultSetupFile = defaultSetupFile.Element("DevConfig");

                #region 處理 DevConfig
                // WorkFile keeps the user's node and falls back to the default node. If neither
                // file has it, null is added, which XContainer.Add ignores.
                devConfig.Add(GetElement("F1COM", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F2COM", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("ReceiveDevice", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("SN", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("FirmwareVer", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F1DeviceType", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F1DeviceName", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F2DeviceType", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F2DeviceName", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("OperationMode", DefaultValuePath.WorkFile));

                devConfig.Add(GetElement("PA1Actived", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("PA2Actived", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("SweepType", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("MeasureSolution", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("MeasureTaskType", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("IsMSweep", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("MSweepVisible", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F1Band", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("F2Band", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("PIMOrder", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("ReceivePort", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("CombinerType", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("Unit", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("CurrentSA", DefaultValuePath.WorkFile));
                // DefaultFile always takes the default file's node and discards the user's
                // version, as is also done for Timeout, EquipmentBand and Range.
                devConfig.Add(GetElement("RSAnalyzerSetup", DefaultValuePath.DefaultFile));
                
                devConfig.Add(GetElement("PPLDevices", DefaultValuePath.WorkFile));

                // This node is merged child by child rather than taken whole from one file.
                devConfig.Add(UpdateNode("MeasureModePara"));

                devConfig.Add(GetElement("Timeout", DefaultValuePath.DefaultFile));
                devConfig.Add(GetElement("ScanDeviceTimeout", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("FirstNodeWaitTime", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("EquipmentCatalog", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("RunInVDevice", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("DeviceSupportOrder", DefaultValuePath.WorkFile));
                // Band lists are merged by their Type attribute: standard bands come from the
                // default file, user-defined ones from the work file.
                devConfig.Add(GetBandInfoXE("Bands"));
                devConfig.Add(GetBandInfoXE("BandsFilterCombiner"));
                devConfig.Add(GetElement("EquipmentBand", DefaultValuePath.DefaultFile));
                // PIM band lists are merged by IsMBand, and user offsets are carried onto each
                // band.
                devConfig.Add(GetBandsPimXE("PIM"));
                devConfig.Add(GetBandsPimXE("PIMFilterCombiner"));
                devConfig.Add(GetElement("MSweeps", DefaultValuePath.WorkFile));
                devConfig.Add(GetElement("ActiveMSweep", DefaultValuePath.WorkFile));
                #endregion

                // The fields were narrowed to DevConfig and the default tree was changed in place
                // by UpdateNode, so both files are loaded again before switching to AppConfig.
                defaultSetupFile = XElement.Load(_defaultFileName);
                workSetupFile = XElement.Load(_workFileName);

                workSetupFile = workSetupFile.Element("AppConfig");
                defaultSetupFile = defaultSetupFile.Element("AppConfig");


                #region 處理 AppConfig
                appConfig.Add(GetElement("PrivilageControl", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("Language", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("Alarm", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("AlarmSound", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("YAxisRange", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("ScreenTimeSpan", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("CurveFittingCount", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("Report", DefaultValuePath.WorkFile));
                // This must follow the Add above. An element that already has a parent is cloned
                // when added, so the copy inside appConfig is the one to edit. If Report is
                // missing, the call throws and the update is abandoned.
                UpdateReportSeqXE(appConfig.Element("Report"));
                appConfig.Add(GetElement("IsOnlyPassData", DefaultValuePath.WorkFile));
                appConfig.Add(GetElement("Range", DefaultValuePath.DefaultFile));
                appConfig.Add(GetElement("Email", DefaultValuePath.WorkFile));

                appConfig.Add(GetElement("ColorForPrinter", DefaultValuePath.WorkFile));
                #endregion


                // Sections and their children are written in the order they were added.
                config.Add(devConfig);
                config.Add(appConfig);

                newXmlDoc = new XDocument(config);
                // Overwrites the work file. An exception before this line leaves the old file
                // untouched.
                newXmlDoc.Save(_workFileName);
            }
            catch (Exception ex)
            {
                // Only a fixed text and the stack trace are logged, not the exception message.
                log.Error("Update config file error. " + ex.StackTrace);
            }
        }

        /// <summary>
        /// 更新節點
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private XElement UpdateNode(string nodeName)
        {
            // SingleOrDefault searches the whole section at any depth and throws if the name
            // occurs more than once.
            XElement workXE = workSetupFile.Descendants().Where(x => x.Name.LocalName == nodeName).SingleOrDefault();
            XElement defaultXE = defaultSetupFile.Descendants().Where(x => x.Name.LocalName == nodeName).SingleOrDefault();

            // Output follows the default's child list. A child missing from the work file keeps
            // its default value, and a child only the work file has is dropped. For example,
            // default A=1,B=2 and work A=5,C=9 give A=5,B=2. A missing node in either file makes
            // this loop throw.
            foreach (var xe in defaultXE.Elements())
            {
                var valueXe = workXE.Element(xe.Name.LocalName);

                if (valueXe != null)
                {
                    // Setting Value replaces the child's whole content with text.
                    xe.Value = valueXe.Value;
                }
            }

            // The default tree's element is returned after being edited in place.
            return defaultXE;
        }

        /// <summary>
        /// 取得Bands節點
        /// </summary>
        /// <param name="pimNodeName">節點名稱</param>
        /// <returns></returns>
        private XElement GetBandInfoXE(string pimNodeName)
        {
            // Each child must carry a Type attribute, otherwise the filters below throw.
            XElement sourceXE = workSetupFile.Descendants().Where(x => x.Name.LocalName == pimNodeName).SingleOrDefault();
            XElement targetXE = defaultSetupFile.Descendants().Where(x => x.Name.LocalName == pimNodeName).SingleOrDefault();
            // Only the name is carried over; any attributes on the container node itself are not
            // copied.
            XElement newXE = new XElement(pimNodeName);
            // With no such node in the work file, the default node is used whole.
            if (sourceXE == null)
            {
                newXE = targetXE;
                return newXE;
            }
            else
            {
                // Standard bands always come from the default file. For example, default N1,N2 and
                // work N1 (edited) plus V1 give N1,N2 from the default and V1 from the work file.
                // Children with other Type values are dropped.
                newXE.Add(targetXE.Elements().Where(x => x.Attribute("Type").Value == "Normal").ToList());

                var vbandXE = sourceXE.Elements().Where(x => x.Attribute("Type").Value == "VBand").ToList();

                foreach (var item in vbandXE)
                {
                    // A user-defined band lacking Description gets its Name as the description.
                    if (item.Attribute("Description") == null)
                    {
                        item.SetAttributeValue("Description", item.Attribute("Name").Value);
                    }
                }
                newXE.Add(vbandXE);
                return newXE;
            }
        }

        /// <summary>
        /// 取得含有PIM資訊的Bands節點(新增的節點已含有PIM資訊)
        /// </summary>
        /// <param name="pimNodeName">節點名稱</param>
        /// <returns></returns>
        private XElement GetBandsPimXE(string pimNodeName)
        {
            // Every child is expected to have an IsMBand attribute with the text False or True.
            XElement sourceXE = workSetupFile.Descendants().Where(x => x.Name.LocalName == pimNodeName).SingleOrDefault();
            XElement targetXE = defaultSetupFile.Descendants().Where(x => x.Name.LocalName == pimNodeName).SingleOrDefault();

            XElement newXE = new XElement(pimNodeName);

            if (sourceXE == null)
            {
                newXE = targetXE;
                return newXE;
            }
            else
            {
                // Non-M bands take their structure from the default file, and M bands come wholly
                // from the work file.
                List<XElement> xlis = targetXE.Elements().Where(x => x.Attribute("IsMBand").Value == "False").ToList();
                newXE.Add(xlis);

                xlis = new List<XElement>();
                xlis = sourceXE.Elements().Where(x => x.Attribute("IsMBand").Value == "True").ToList();
                newXE.Add(xlis);
                // Both groups are scanned, so M bands from the work file are also matched and
                // rewritten from their own source.
                List<XElement> bandItems = newXE.Descendants().Where(x => x.Name.LocalName == "Band").ToList();
                foreach (var item in bandItems)
                {
                    XElement sourceItem = null;

                    try
                    {
                        // The match is by Name anywhere under the work node. Single throws on zero
                        // or several matches, and a band with no Name attribute also fails. Any
                        // such failure leaves that band with its current values.
                        sourceItem = (sourceXE.Descendants().Where(x => x.Name.LocalName == "Band")).Where(x => x.Attribute("Name").Value == item.Attribute("Name").Value).Single();

                    }
                    catch (InvalidOperationException)
                    {
                        continue;
                    }
                    catch (ArgumentNullException)
                    {
                        continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    UpdateBandAttribute(sourceItem, item);
                }
                return newXE;
            }
        }

        /// <summary>
        /// 更新Band Attribute
        /// </summary>
        /// <param name="sourceBandXE"></param>
        /// <param name="targeBandXE"></param>
        private void UpdateBandAttribute(XElement sourceBandXE, XElement targeBandXE)
        {
            // The offsets and RxLoss are reset to "0" when the work band lacks them. The target
            // band must already have all three attributes.
            targeBandXE.Attribute("F1Offset").Value = sourceBandXE.Attribute("F1Offset") != null ? sourceBandXE.Attribute("F1Offset").Value : "0";

            targeBandXE.Attribute("F2Offset").Value = sourceBandXE.Attribute("F2Offset") != null ? sourceBandXE.Attribute("F2Offset").Value : "0";

            targeBandXE.Attribute("RxLoss").Value = sourceBandXE.Attribute("RxLoss") != null ? sourceBandXE.Attribute("RxLoss").Value : "0";

            // Child elements are paired by local name. For a pair, each of the eleven attributes
            // is taken from the work element if present and otherwise kept. For example, a work
            // child with F1Start set and no Step gives the user's F1Start and the default Step.
            // The target child must already have all eleven attributes.
            foreach (var item in targeBandXE.Elements())
            {
                var workBandXE = sourceBandXE.Element(item.Name.LocalName);
                if (workBandXE != null)
                {
                    item.Attribute("F1Start").Value = workBandXE.Attribute("F1Start") != null ? workBandXE.Attribute("F1Start").Value : item.Attribute("F1Start").Value;
                    item.Attribute("F1Stop").Value = workBandXE.Attribute("F1Stop") != null ? workBandXE.Attribute("F1Stop").Value : item.Attribute("F1Stop").Value;
                    item.Attribute("F2Fixed").Value = workBandXE.Attribute("F2Fixed") != null ? workBandXE.Attribute("F2Fixed").Value : item.Attribute("F2Fixed").Value;
                    item.Attribute("F2Start").Value = workBandXE.Attribute("F2Start") != null ? workBandXE.Attribute("F2Start").Value : item.Attribute("F2Start").Value;
                    item.Attribute("F2Stop").Value = workBandXE.Attribute("F2Stop") != null ? workBandXE.Attribute("F2Stop").Value : item.Attribute("F2Stop").Value;
                    item.Attribute("F1Fixed").Value = workBandXE.Attribute("F1Fixed") != null ? workBandXE.Attribute("F1Fixed").Value : item.Attribute("F1Fixed").Value;
                    item.Attribute("Step").Value = workBandXE.Attribute("Step") != null ? workBandXE.Attribute("Step").Value : item.Attribute("Step").Value;
                    item.Attribute("TimeF1Fixed").Value = workBandXE.Attribute("TimeF1Fixed") != null ? workBandXE.Attribute("TimeF1Fixed").Value : item.Attribute("TimeF1Fixed").Value;
                    item.Attribute("TimeF2Fixed").Value = workBandXE.Attribute("TimeF2Fixed") != null ? workBandXE.Attribute("TimeF2Fixed").Value : item.Attribute("TimeF2Fixed").Value;
                    item.Attribute("P1").Value = workBandXE.Attribute("P1") != null ? workBandXE.Attribute("P1").Value : item.Attribute("P1").Value;
                    item.Attribute("P2").Value = workBandXE.Attribute("P2") != null ? workBandXE.Attribute("P2").Value : item.Attribute("P2").Value;
                }
            }
        }

        /// <summary>
        /// 取得設定檔節點的值,當工作目錄設定檔中不存在該節點時,自動找預設設定檔節點內容
        /// </summary>
        /// <param name="xName">節點名稱</param>
        /// <param name="path">工作目錄設定檔或程式目錄設定檔</param>
        /// <returns></returns>
        private XElement GetElement(string xName, DefaultValuePath path)
        {
            // The node comes from whichever section the fields currently point at. Any path other
            // than WorkFile, including None, reads the default file.
            if (path == DefaultValuePath.WorkFile)
            {
                if (workSetupFile.Element(xName) == null)
                {
                    return defaultSetupFile.Element(xName);
                }
                else
                    return workSetupFile.Element(xName);
            }
            else
                return defaultSetupFile.Element(xName);

        }

        /// <summary>
        /// 要取得節點的路徑
        /// </summary>
        private enum DefaultValuePath 
        {
            /// <summary>
            /// 不設定
            /// </summary>
            None = 0,

            /// <summary>
            /// 設定檔工作目錄
            /// </summary>
            WorkFile = 1,

            /// <summary>
            /// 預設設定檔
            /// </summary>
            DefaultFile = 2
        } 

        /// <summary>
        /// Converts a Sequence node that keeps a value as text into attribute form. It reads
        /// defaultSetupFile, so it must run while that field points at AppConfig.
        /// </summary>
        private void UpdateReportSeqXE(XElement reportXE)
        {
            XElement sourceReportXE = defaultSetupFile.Element("Report").Element("Sequence");
            XElement targetReportXE = reportXE.Element("Sequence");

            // A Sequence that already has Seeds is left unchanged.
            if (targetReportXE.Attribute("Seeds") == null)
            {
                XAttribute rulesXA = new XAttribute("Rules", sourceReportXE.Attribute("Rules").Value);
                XAttribute seedsXA = new XAttribute("Seeds", sourceReportXE.Attribute("Seeds").Value);

                // The target must not already have a Rules attribute, since adding a second one
                // throws.
                targetReportXE.Add(rulesXA);
                targetReportXE.Add(seedsXA);

                // The default Seeds value needs at least six comma-separated parts, or the index
                // below throws. For example, default seeds 1,2,3,4,5,6 and old text 42 give Seeds
                // 1,2,3,4,5,42.
                string[] arys = sourceReportXE.Attribute("Seeds").Value.ToString().Split(',');
                arys[5] = targetReportXE.Value.ToString();
                targetReportXE.Attribute("Seeds").Value = string.Join(",", arys);
                // The old text is cleared so the value lives only in Seeds.
                targetReportXE.Value = "";
            }
            

        }
    }
}
