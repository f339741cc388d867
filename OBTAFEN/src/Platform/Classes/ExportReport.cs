/*
 * Exports one ReportInfo as a sweep report file, picking the output path by the format text given
 * to SaveReportAs. PDF, GIF and JPG output render the RDLC layout that Prepare loads with three
 * point series, the ReportInfo object itself and axis text parameters. TXT output writes the text
 * from getTxtValue, then the memo label, comments and hash. XLS output builds tab-separated rows
 * in GenXLSlines and pastes them into a new Excel workbook. Every path reads the same _rInfo given
 * to the constructor, and each writes fileWithoutExt plus its own extension.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Reporting.WinForms;
using Microsoft.Office.Interop.Excel;
using OBTAFEN.Apps.Winforms;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace OBTAFEN.Platform.Classes
{
    /// <summary>
    /// Builds a sweep report from a ReportInfo and saves it as PDF, GIF, JPG, TXT or XLS. Prepare
    /// must run before PDF or image export, and before DisposeRDLC, because both use _reportView.
    /// </summary>
    class ExportReport
    {
        /// <summary>
        /// Created by Prepare and null until then. It holds the loaded layout, data sources and
        /// parameters that SaveAsPDFOrJPG renders.
        /// </summary>
        private ReportViewer _reportView;
        /// <summary>
        /// Set once in the constructor. Prepare, SaveAsTxt and GenXLSlines all read from it.
        /// </summary>
        private ReportInfo _rInfo;

        public ExportReport(ReportInfo reportInfo)
        {
            this._rInfo = reportInfo;
        }

        internal void DisposeRDLC()
        {
            // The LocalReport is disposed before the viewer that owns it.
            this._reportView.LocalReport.Dispose();
            this._reportView.Dispose();
        }

        internal void Prepare() // Prepare report view and data
        {
            // Up and down sweep lists. Either may be null; a null list just adds no rows below.
            List<PointF> pts1 = _rInfo.upPIMPoints;
            List<PointF> pts2 = _rInfo.dnPIMPoints;

            // ReportViewer
            this._reportView = new ReportViewer();

            // lr is the same LocalReport reached later through _reportView.LocalReport. Here it is
            // used only to pick the embedded layout.
            LocalReport lr = this._reportView.LocalReport;
            // The language comes from the global application setup, not from the ReportInfo.
            Language language = SetupManager.sm.AppCfg.Language;
            // The Chinese layout is chosen only when the language name is exactly "Chinese"; every
            // other language gets the English layout.
            lr.ReportEmbeddedResource = language.ToString() == "Chinese" ? "OBTAFEN.Apps.Report.SweepReport_cn.rdlc" : "OBTAFEN.Apps.Report.SweepReport_en.rdlc";

            this._reportView.Name = "OBTAFEN Report";
            // Lets the report load images from outside the assembly. Without it such images are
            // blocked at render time.
            this._reportView.LocalReport.EnableExternalImages = true;

            // Data source
            List<SweepItem> sweepItems = new List<SweepItem>();

            // Series indices: 0 is up sweep points, 1 is down sweep points, 2 is the limit line.
            // The report layout tells the series apart by this value.
            byte serisIndexUp = 0;
            byte serisIndexDn = 1;
            byte serisIndexLimit = 2;
            // Reused for every row. Each Add stores the object just created.
            SweepItem sweepItem;

            // With both lists null, the chart data holds only the two limit-line rows.
            if (pts1 != null) //data
            {
                foreach (PointF p in pts1)
                {
                    // Each point becomes one row holding X, Y and its series index.
                    sweepItem = new SweepItem(p.X, p.Y, serisIndexUp);
                    sweepItems.Add(sweepItem);
                }
            }

            if (pts2 != null) //data
            {
                foreach (PointF p in pts2)
                {
                    sweepItem = new SweepItem(p.X, p.Y, serisIndexDn);
                    sweepItems.Add(sweepItem);
                }
            }

            // The limit line is drawn as two points at the same Y spanning XBegin to XEnd, so it
            // shows even when there are no sweep points.
            sweepItems.Add(new SweepItem(_rInfo.XBegin, (float)_rInfo.limitValue, serisIndexLimit));
            // For example, XBegin 1700, XEnd 1800 and limitValue -150 add the rows (1700, -150, 2)
            // and (1800, -150, 2).
            sweepItems.Add(new SweepItem(_rInfo.XEnd, (float)_rInfo.limitValue, serisIndexLimit));

            // The list is wrapped in a BindingSource before it becomes the report data source
            // value.
            BindingSource _bsSweepItems = new BindingSource();
            _bsSweepItems.DataSource = sweepItems;
            ReportDataSource _reptingSweepDataSource = new ReportDataSource();
            // The data source names "SweepItem" and "ReportData" must match the dataset names
            // inside the .rdlc files.
            _reptingSweepDataSource.Name = "SweepItem";
            _reptingSweepDataSource.Value = _bsSweepItems;
            this._reportView.LocalReport.DataSources.Add(_reptingSweepDataSource);

            BindingSource _bsReportData = new BindingSource();
            // The whole ReportInfo is bound as a one-object data source, so layout fields read its
            // properties directly.
            _bsReportData.DataSource = _rInfo;
            ReportDataSource _reportDataSource = new ReportDataSource();
            _reportDataSource.Name = "ReportData";
            _reportDataSource.Value = _bsReportData;
            this._reportView.LocalReport.DataSources.Add(_reportDataSource);

            List<ReportParameter> reportParams = new List<ReportParameter>();
            // These parameter names must match the parameter names defined in both .rdlc layouts.
            reportParams.Add(new ReportParameter("logoURL", _rInfo.LogoUrl));
            reportParams.Add(new ReportParameter("chartURL", _rInfo.ChartUrl));
            // Axis bounds are passed as formatted text, not numbers, with the "###0.0" pattern and
            // no unit requested.
            reportParams.Add(new ReportParameter("Y_Min", DataPrecision2.power2str(_rInfo.YBegin, "###0.0", PowerUnits.none)));
            reportParams.Add(new ReportParameter("Y_Max", DataPrecision2.power2str(_rInfo.YEnd, "###0.0", PowerUnits.none)));
            reportParams.Add(new ReportParameter("X_Min", DataPrecision2.Freq2str(_rInfo.XBegin, "###0.0", FreqUnits.none)));
            reportParams.Add(new ReportParameter("X_Max", DataPrecision2.Freq2str(_rInfo.XEnd, "###0.0", FreqUnits.none)));
            // Axis step divides the X span into five parts. For example, XBegin 1700 and XEnd 1800
            // give a step of 20.
            reportParams.Add(new ReportParameter("X_Delta", DataPrecision2.Freq2str((_rInfo.XEnd - _rInfo.XBegin) / 5, "###0.0", FreqUnits.none)));
            // Y_Title takes YTitle, while the Excel export uses YTitleEN for its column header.
            reportParams.Add(new ReportParameter("Y_Title", _rInfo.YTitle));
            // All parameters are set in one call, after both data sources have been added.
            this._reportView.LocalReport.SetParameters(reportParams);
        }

        /// <summary>
        /// Matching is case-sensitive, so "PDF" or "XLS" in upper case writes nothing.
        /// </summary>
        public void SaveReportAs(string fileWithoutExt, string format)
        {
            // Formats are matched by substring and checked in this order, so a string containing
            // both "pdf" and "xls" goes to PDF. Unmatched formats write nothing.
            if (format.Contains("pdf") || format.Contains("gif") || format.Contains("jpg"))
            {
                // The full format text is passed on, because the image branch uses it as the file
                // extension.
                SaveAsPDFOrJPG(fileWithoutExt, format);
            }
            else if (format.Contains("txt"))
            { 
                SaveAsTxt(fileWithoutExt); 
            }
            else if (format.Contains("xls"))
            { 
                SaveAsExcel(fileWithoutExt);
            }
        }

        private void SaveAsTxt(string fileWithoutExt)
        {
            // FileMode.Create below replaces any existing file with this name.
            string outputPath = fileWithoutExt + ".txt";
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs);

                // First block: header fields and point lists, built by getTxtValue from _rInfo.
                sw.WriteLine(getTxtValue(_rInfo));

                // After a blank line come the resource string PDFReport_Memo_en, the comments text
                // and the MD5Hash text, each on its own line.
                sw.WriteLine(System.Environment.NewLine + OBTAFEN.Apps.Winforms.Program.res.GetString("PDFReport_Memo_en") + System.Environment.NewLine + _rInfo.CommentsValue + System.Environment.NewLine + _rInfo.MD5Hash);
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so the caller sees the failure after finally
                // has closed the streams.
                throw;
            }
            finally
            {
                // The writer is closed first so its buffered text is flushed into the stream
                // before the stream closes.
                if (sw != null) sw.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// Takes its ReportInfo as an argument instead of reading _rInfo, so it can format any
        /// report. Every line ends with Environment.NewLine.
        /// </summary>
        internal string getTxtValue(ReportInfo reportInfo)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Time Stamp:" + reportInfo.TestTimeValue + System.Environment.NewLine);
            if (reportInfo.IsMSweep)
            {
                sb.Append("BandPair:" + reportInfo.BandPairValue + System.Environment.NewLine);
                // For multi-band sweeps, DeviceInfoValue must hold at least two lines, each
                // "band/model/serial". With fewer parts the indexing throws.
                string[] devInfo = reportInfo.DeviceInfoValue.Split('\n');

                // The split is on '\n' only. For example, "B1/M1/S1\nB2/M2/S2" gives "Band:B1,
                // Model NO.:M1, SERIAL:S1", while a "\r\n" separator leaves a '\r' at the end of
                // the first serial.
                string[] dev1Info = devInfo[0].Split('/');
                string[] dev2Info = devInfo[1].Split('/');

                sb.Append("Band:" + dev1Info[0] + ", Model NO.:" + dev1Info[1] + ", SERIAL:" + dev1Info[2] + System.Environment.NewLine);
                sb.Append("Band:" + dev2Info[0] + ", Model NO.:" + dev2Info[1] + ", SERIAL:" + dev2Info[2] + System.Environment.NewLine);
            }
            else
            {
                // Single-band reports take band, model and serial from separate fields instead of
                // DeviceInfoValue.
                sb.Append("Band:" + reportInfo.Band + ", Model NO.:" + reportInfo.DeviceName + ", SERIAL:" + reportInfo.SerialNumber + System.Environment.NewLine);
            }
            sb.Append("DUT Serial NO.:" + reportInfo.DUTSerialValue + System.Environment.NewLine);
            sb.Append("SweepSolution:" + reportInfo.SweepSolutionValue + ", PIMOrder:" + reportInfo.PIMOrderValue + ", UNIT:" +
                reportInfo.PaUnit + ", Sweep Type:" + reportInfo.SweepTypeValue + System.Environment.NewLine);
            // fromstr must contain SweepTypeValue, or the lookup throws before anything is
            // written.
            if ((SweepType)SweepTypeMap.fromstr[reportInfo.SweepTypeValue] == SweepType.PIM_TIME)
            {
                // Time sweeps hold both tones at fixed frequencies, so only the fixed frequency
                // and power are written.
                sb.Append("F1:" + reportInfo.F1Fixed + ", POWER:" + reportInfo.PA1Value + System.Environment.NewLine);
                sb.Append("F2:" + reportInfo.F2Fixed + ", POWER:" + reportInfo.PA2Value + System.Environment.NewLine);
            }
            else
            {
                // Frequency sweeps also write the start and stop of each tone.
                sb.Append("F1:" + reportInfo.F1Fixed + ", START:" + reportInfo.F1Start + ", STOP:" + reportInfo.F1Stop + ", POWER:" + reportInfo.PA1Value + System.Environment.NewLine);
                sb.Append("F2:" + reportInfo.F2Fixed + ", START:" + reportInfo.F2Start + ", STOP:" + reportInfo.F2Stop + ", POWER:" + reportInfo.PA2Value + System.Environment.NewLine);
            }
            sb.Append("Limit:" + reportInfo.AlarmLevelValue + System.Environment.NewLine);
            // Two blank lines separate the setup block from the axis range line.
            sb.Append(System.Environment.NewLine + System.Environment.NewLine);

            // The axis range uses the fixed "0000.000" pattern through num2str, unlike the
            // "###0.0" patterns of the point rows.
            sb.Append("XBegin:" + DataPrecision2.num2str(reportInfo.XBegin, "0000.000") + ", XEnd:" + DataPrecision2.num2str(reportInfo.XEnd, "0000.000") +
                      ", YBegin:" + DataPrecision2.num2str(reportInfo.YBegin, "0000.000") + ", YEnd:" + DataPrecision2.num2str(reportInfo.YEnd, "0000.000") + System.Environment.NewLine);

            // The same fromstr lookup again, now to choose the point-list layout.
            if ((SweepType)SweepTypeMap.fromstr[reportInfo.SweepTypeValue] == SweepType.PIM_TIME)
            {
                // A time sweep with a null up list writes no point section at all.
                if (reportInfo.upPIMPoints != null)
                {
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    sb.Append("Sweep Points:" + reportInfo.upPIMPoints.Count.ToString() + System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    foreach (var p in reportInfo.upPIMPoints)
                    {
                        // A time (2-tone) sweep has one list, with X in "0000.000" format;
                        // frequency sweeps below list up and down points with "###0.0".
                        sb.Append(DataPrecision2.Freq2str(p.X, "0000.000", FreqUnits.none) + ", " + DataPrecision2.PIMLevel2str(p.Y, "###0.0", PowerUnits.none, false) + System.Environment.NewLine);
                    }
                }
            }
            else
            {
                // In a frequency sweep, a null up list skips its section with no count line.
                if (reportInfo.upPIMPoints != null)
                {
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    sb.Append("UP Sweep Points:" + reportInfo.upPIMPoints.Count.ToString() + System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    foreach (var p in reportInfo.upPIMPoints)
                    {
                        sb.Append(DataPrecision2.Freq2str(p.X, "###0.0", FreqUnits.none) + ", " + DataPrecision2.PIMLevel2str(p.Y, "###0.0", PowerUnits.none, false) + System.Environment.NewLine);
                    }
                }
                // A null down list still writes "Down Sweep Points:0". An empty, non-null list
                // writes the same count through Count.
                if (reportInfo.dnPIMPoints != null)
                {
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    sb.Append("Down Sweep Points:" + reportInfo.dnPIMPoints.Count.ToString() + System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    foreach (var p in reportInfo.dnPIMPoints)
                    {
                        sb.Append(DataPrecision2.Freq2str(p.X, "###0.0", FreqUnits.none) + ", " + DataPrecision2.PIMLevel2str(p.Y, "###0.0", PowerUnits.none, false) + System.Environment.NewLine);
                    }
                }
                else
                {
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                    sb.Append("Down Sweep Points:0" + System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine + System.Environment.NewLine);
                }
            }


            // The caller adds any trailing memo text after this string.
            return sb.ToString();
        }

        /// <summary>
        /// Any fmt without "gif" or "jpg" is rendered as PDF. SaveReportAs only calls this when fmt
        /// contains pdf, gif or jpg.
        /// </summary>
        private void SaveAsPDFOrJPG(string fileWithoutExt, string fmt)
        {
            string ext;
            string outFMT;
            string deviceInfo;
            if (fmt.Contains("gif") || fmt.Contains("jpg"))
            {
                // The format text becomes the file extension and sets the renderer's OutputFormat,
                // for example "jpg" gives ".jpg" and JPEG.
                ext = "." + fmt;
                outFMT = "Image";
                // Formats other than jpg are upper-cased, so "gif" gives GIF.
                deviceInfo = "<DeviceInfo><OutputFormat>" + (fmt.Contains("jpg") ? "JPEG" : fmt.ToUpper()) + "</OutputFormat></DeviceInfo>";
            }
            else
            {
                ext = ".pdf";
                outFMT = "PDF";
                deviceInfo = "<DeviceInfo><OutputFormat>PDF</OutputFormat></DeviceInfo>";
            }
            FileStream fs = null;
            try
            {
                // Render returns the whole file in memory before the file is created, so a render
                // failure leaves no file on disk.
                Byte[] bytes = this._reportView.LocalReport.Render(outFMT, deviceInfo);
                // Create truncates an existing file of the same name before writing.
                fs = File.Create(fileWithoutExt + ext);
                fs.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    // Closing the stream flushes the written bytes to disk.
                    fs.Close();
                }
            }
        }

        private void SaveAsExcel(string fileWithoutExt)
        {
            // All rows are built first. Excel starts only after that.
            GenXLSfrom(GenXLSlines(), fileWithoutExt);
        }

        private void GenXLSfrom(List<string> data, string fileWithoutExt)
        {
            // The .xls extension matches the xlExcel8 (Excel 97-2003) format used in SaveAs below.
            string p_XLS_path = fileWithoutExt+".xls";
            Microsoft.Office.Interop.Excel._Application excel = null;
            Microsoft.Office.Interop.Excel._Workbook workbook = null;
            Microsoft.Office.Interop.Excel._Worksheet worksheet = null;
            try
            {
                // Starts Excel through its interop class, so Excel must be installed on the
                // machine.
                excel = new Microsoft.Office.Interop.Excel.Application();
                workbook = excel.Workbooks.Add();
                // Interop collections are 1-based, so index 1 is the first sheet of the new
                // workbook.
                worksheet = (Microsoft.Office.Interop.Excel._Worksheet)workbook.Worksheets[1];//取得sheet1
                // Data reaches the sheet by clipboard paste. Tabs split columns and newlines split
                // rows, and the clipboard is cleared afterwards. This overwrites the user's
                // clipboard and needs an STA thread.
                Clipboard.SetDataObject("");
                Clipboard.SetDataObject(string.Join(Environment.NewLine, data));
                // Paste inserts at the current selection, so A1 is selected first to start the
                // data in the top-left cell.
                worksheet.Cells[1, 1].Select();
                worksheet.Paste();
                // Column widths are fitted to the pasted text before saving.
                worksheet.Cells.Columns.AutoFit();
                Clipboard.SetDataObject("");
                // Apart from path, format and access mode, every argument is Type.Missing, which
                // keeps Excel's defaults.
                workbook.SaveAs(p_XLS_path, XlFileFormat.xlExcel8, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                // Closes the workbook and quits Excel before releasing the COM references. Without
                // this, an Excel process can stay running after export.
                if (workbook != null) workbook.Close(Type.Missing,Type.Missing,Type.Missing);
                if (excel != null) excel.Quit();
                // COM references are released worksheet first, then workbook, then application,
                // the reverse of the order they were created.
                if (worksheet != null && Marshal.IsComObject(worksheet)) Marshal.ReleaseComObject(worksheet);
                if (workbook != null && Marshal.IsComObject(workbook)) Marshal.ReleaseComObject(workbook);
                if (excel != null && Marshal.IsComObject(excel)) Marshal.ReleaseComObject(excel);
                // Clearing the locals leaves no managed reference to the released COM objects.
                worksheet = null;
                workbook = null;
                excel = null;
            }
        }

        /// <summary>
        /// Each string becomes one sheet row after the Join and paste in GenXLSfrom. Commas stay
        /// inside a cell, and only tabs split columns.
        /// </summary>
        private List<string> GenXLSlines()
        {
            string line;
            List<string> excelLines = new List<string>();
            // Header lines end with a tab, so each one fills a single cell in column A.
            excelLines.Add("Time Stamp:" + _rInfo.TestTimeValue + "\t");
            if (_rInfo.IsMSweep)
            {
                excelLines.Add("BandPair:" + _rInfo.BandPairValue + "\t");
                // Same rule as in getTxtValue: DeviceInfoValue needs two '\n'-separated lines of
                // three '/'-separated parts each.
                string[] devInfo = _rInfo.DeviceInfoValue.Split('\n');

                string[] dev1Info = devInfo[0].Split('/');
                string[] dev2Info = devInfo[1].Split('/');

                line = "Band:" + dev1Info[0] + ", Model NO.:" + dev1Info[1] + ", SERIAL:" + dev1Info[2];
                excelLines.Add(line + "\t");
                line = "Band:" + dev2Info[0] + ", Model NO.:" + dev2Info[1] + ", SERIAL:" + dev2Info[2];
                excelLines.Add(line + "\t");

            }
            else
            {
                line = "Band:" + _rInfo.Band + ", Model NO.:" + _rInfo.DeviceName + ", SERIAL:" + _rInfo.SerialNumber;
                excelLines.Add(line + "\t");
            }
            excelLines.Add("DUT Serial NO.:" + _rInfo.DUTSerialValue + "\t");
            line = "SweepSolution:" + _rInfo.SweepSolutionValue + ", PIMOrder:" + _rInfo.PIMOrderValue + ", UNIT:" + _rInfo.PaUnit + ", Sweep Type:" + _rInfo.SweepTypeValue;
            excelLines.Add(line + "\t");
            // fromstr must contain SweepTypeValue here too, or the lookup throws before any row is
            // returned.
            if ((SweepType)SweepTypeMap.fromstr[_rInfo.SweepTypeValue] == SweepType.PIM_TIME)
            {
                line = "F1:" + _rInfo.F1Fixed + ", POWER:" + _rInfo.PA1Value;
                excelLines.Add(line + "\t");
                line = "F2:" + _rInfo.F2Fixed + ", POWER:" + _rInfo.PA2Value;
                excelLines.Add(line + "\t");
            }
            else
            {
                line = "F1:" + _rInfo.F1Fixed + ", START:" + _rInfo.F1Start + ", STOP:" + _rInfo.F1Stop + ", POWER:" + _rInfo.PA1Value;
                excelLines.Add(line + "\t");
                line = "F2:" + _rInfo.F2Fixed + ", START:" + _rInfo.F2Start + ", STOP:" + _rInfo.F2Stop + ", POWER:" + _rInfo.PA2Value;
                excelLines.Add(line + "\t");
            }
            excelLines.Add("Limit:" + _rInfo.AlarmLevelValue + "\t");
            line = "XBegin:" + DataPrecision2.num2str(_rInfo.XBegin, "0000.000") + ", XEnd:" + DataPrecision2.num2str(_rInfo.XEnd, "0000.000") +
                  ", YBegin:" + DataPrecision2.num2str(_rInfo.YBegin, "0000.000") + ", YEnd:" + DataPrecision2.num2str(_rInfo.YEnd, "0000.000");
            excelLines.Add(line + "\t");
            // A row holding only a tab pastes as an empty row between the setup block and the
            // point table.
            excelLines.Add("\t");
            // Column headers for the point table. Every point row below is "X<TAB>Y".
            excelLines.Add(_rInfo.XTitleEN + "\t" + _rInfo.YTitleEN);
            if (_rInfo.upPIMPoints != null && _rInfo.upPIMPoints.Count > 0)
            {
                for (int i = 0; i < _rInfo.upPIMPoints.Count; i++)
                {
                    // X uses "###0.0##", which allows more decimals than the "###0.0" used in the
                    // text export.
                    excelLines.Add(DataPrecision2.Freq2str(_rInfo.upPIMPoints[i].X, "###0.0##", FreqUnits.none) + "\t" + DataPrecision2.PIMLevel2str(_rInfo.upPIMPoints[i].Y, "###0.0", PowerUnits.none, false));
                }
            }
            // A single tab line separates the up and down point blocks. Both blocks are skipped
            // when empty or null.
            excelLines.Add("\t");
            if (_rInfo.dnPIMPoints != null && _rInfo.dnPIMPoints.Count > 0)
            {
                for (int i = 0; i < _rInfo.dnPIMPoints.Count; i++)
                {
                    excelLines.Add(DataPrecision2.Freq2str(_rInfo.dnPIMPoints[i].X, "###0.0##", FreqUnits.none) + "\t" + DataPrecision2.PIMLevel2str(_rInfo.dnPIMPoints[i].Y, "###0.0", PowerUnits.none, false));
                }
            }
            // An empty row between the point data and the memo block.
            excelLines.Add("\t");
            // This single entry contains NewLine characters, so after the Join the comments and
            // hash paste as rows of their own below the memo label.
            excelLines.Add(OBTAFEN.Apps.Winforms.Program.res.GetString("PDFReport_Memo_en") + "\t" + System.Environment.NewLine + _rInfo.CommentsValue + System.Environment.NewLine + _rInfo.MD5Hash);
            return excelLines;
        }
    }
}
