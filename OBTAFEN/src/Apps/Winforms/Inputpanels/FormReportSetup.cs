/*
 * Shows a pop-up panel that exports a report to files in the chosen formats, or imports a report
 * file picked from a folder list. The constructor fills the name box and its auto-complete from
 * the queue of past names. setup then copies the saved formats, serial, comment and data folder
 * from appConfig and builds the file navigator. itemActiving switches between export and import by
 * rewriting btnFunc.Tag, which the list, button and OK handlers read to choose their behaviour. An
 * export checks the name and starts a worker thread on Save2File, which calls the main window's
 * SaveReport and toggles picProcessing through Invoke; that picture's visibility is the busy flag
 * the click and OK handlers test.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OBTAFEN.Apps.Winforms.utils;
using OBTAFEN.Platform.ForwardAdapter.SetupFile;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// The overrides below give FormListInputer the table of mode labels, the mode to show first,
    /// the reaction to picking a label, the close rule and the OK action.
    /// </summary>
    public class FormReportSetup : FormListInputer
    {
        /// <summary>
        /// Width of the control that opened the panel; it is read only in setup to place the panel.
        /// </summary>
        private int senderWidth;
        /// <summary>
        /// Decides only which mode label itemNameWhenShown names when the panel opens.
        /// </summary>
        private bool isImportMode;
        private bool isShowDialog = false;
        /// <summary>
        /// Folder shown in tbxDataPath; it is written back to appConfig.MeasDataPath only when an
        /// export is started.
        /// </summary>
        private string locDataPath;
        /// <summary>
        /// Fills lvwFiles and tracks the current folder and depth that the back button, saving and
        /// loading use.
        /// </summary>
        private SimpleFileNavigator fileNav;

        /// <summary>
        /// Signature that lets the worker thread pass a bool to SetProcessVisible through Invoke.
        /// </summary>
        private delegate void ProcessStatus(bool visible);
        /// <summary>
        /// Shared with cbxFileName as its auto-complete source, so btnFunc_Click can rebuild it in
        /// place after each export.
        /// </summary>
        private AutoCompleteStringCollection collection;

        public FormReportSetup(int w, bool isImportMode)
        {
            InitializeComponent();
            senderWidth = w;
            this.isImportMode = isImportMode;

            cbxFileName.Items.Clear();
            // The queue is read oldest first, so the newest name ends up as the last item, which
            // itemActiving offers as the default export name.
            var strs = appConfig.FileName100.ToArray();
            collection = new AutoCompleteStringCollection();
            cbxFileName.MaxDropDownItems = 12;  //列表高度可显示12行
            cbxFileName.IntegralHeight = false;
            cbxFileName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cbxFileName.AutoCompleteSource = AutoCompleteSource.CustomSource;
            cbxFileName.AutoCompleteCustomSource = collection;
            if (strs.Length != 0)
            {
                collection.AddRange(strs);
                cbxFileName.Items.AddRange(strs);
            }
        }

        protected override TableLayoutPanel itemContainer()
        {
            return tlpWork;
        }

        protected override void setup(TableLayoutControlCollection ctrls)
        {
            base.setup(ctrls);

            // ReportFormat is the comma-ended list that btnFunc_Click writes; for "TXT,PDF," only
            // the TXT and PDF boxes are checked, because each test is a substring match.
            chkTXT.Checked = appConfig.ReportFormat.Contains("TXT");
            chkPDF.Checked = appConfig.ReportFormat.Contains("PDF");
            chkGIF.Checked = appConfig.ReportFormat.Contains("GIF");
            chkJPG.Checked = appConfig.ReportFormat.Contains("JPG");
            chkXLS.Checked = appConfig.ReportFormat.Contains("XLS");
            tbxDUTSN.Text = appConfig.DUTSerail;

            // Places the panel above the sender and aligned to its right edge, using the width
            // passed to the constructor.
            Location = new Point(Location.X + senderWidth - this.Width, Location.Y - this.Height);

            locDataPath = appConfig.MeasDataPath;
            tbxDataPath.Text = locDataPath;
            // Built here with the configured data folder; later folder changes come from the
            // browse dialog.
            fileNav = new SimpleFileNavigator(lvwFiles, appConfig.MeasDataFullPath, 3);
            lvwFiles.View = View.Details;
            tbxMemo.Text = appConfig.ReportComment;

            // Export permission is applied first; itemActiving sets it again for whichever mode is
            // picked.
            btnFunc.Enabled = appConfig.Users.Oper.IsSaveReportEnable;
        }

        /// <summary>
        /// Any label whose Tag is not "Export" puts the panel in import mode.
        /// </summary>
        protected override void itemActiving(object sender)
        {
            (sender as Label).BackColor = Color.Gray;
            var lab = sender as Label;
            System.Collections.Generic.List<string> filterstr;
            if ((sender as Label).Tag.ToString() == "Export") //export
            {
                // Export lists every report type so existing files stay visible and name clashes
                // can be seen.
                filterstr = new System.Collections.Generic.List<string>() { ".txt", ".dat", ".xls", ".pdf", ".jpg", ".unk", ".gif", ".bmp", ".png" };

                // This Tag is the mode flag that lvwFiles_SelectedIndexChanged, btnFunc_Click and
                // OKMe compare against "Load" or "Save".
                btnFunc.Tag = "Save";
                btnFunc.Text = ResFromStr("ExportFunc");
                chkTXT.Enabled = true;
                chkPDF.Enabled = true;
                chkGIF.Enabled = true;
                chkJPG.Enabled = true;
                chkXLS.Enabled = true;
                if (cbxFileName.Items.Count > 0)
                {
                    // The last queued name is the most recent export, so it is offered again; with
                    // no history the date is used as the default name.
                    cbxFileName.Text = cbxFileName.Items[cbxFileName.Items.Count - 1].ToString();
                }
                else
                {
                    cbxFileName.Text = DateTime.Now.ToString("yyyy-MM-dd");
                }
                cbxFileName.Focus();
                cbxFileName.SelectAll();
            }
            else //import
            {
                // Import lists only .txt and .dat files, the types LoadReport is offered here.
                filterstr = new System.Collections.Generic.List<string>() { ".txt", ".dat" };

                btnFunc.Tag = "Load";
                btnFunc.Text = ResFromStr("ImportFunc");
                // Formats do not matter for import, so the boxes are locked but keep their checked
                // state for the next export.
                chkTXT.Enabled = false;
                chkPDF.Enabled = false;
                chkGIF.Enabled = false;
                chkJPG.Enabled = false;
                chkXLS.Enabled = false;
            }
            // The filter must be set before the reload, or the list would show the previous mode's
            // file types.
            SimpleFileManager.setExtetionsFilter(filterstr);
            fileNav.ReloadItems();

            if (lvwFiles.Items.Count > 0)
            {
                // Clearing first keeps exactly one row selected when the index is added below.
                lvwFiles.SelectedIndices.Clear();

                // Preselects the file whose key equals the current name, falling back to the first
                // item.
                var idx = lvwFiles.Items.IndexOfKey(cbxFileName.Text);
                if (idx >= 0)
                    lvwFiles.SelectedIndices.Add(idx);
                else lvwFiles.SelectedIndices.Add(0);
            }

            // Export and import each have their own user permission for the function button.
            if (lab.Tag.ToString() == "Export")
                btnFunc.Enabled = appConfig.Users.Oper.IsSaveReportEnable;
            else
                btnFunc.Enabled = appConfig.Users.Oper.IsLoadReportEnable;
        }

        /// <summary>
        /// The returned strings equal the Tag values of lblImport and lblExport.
        /// </summary>
        protected override string itemNameWhenShown()
        {
            return isImportMode ? "Import" : "Export";
        }

        private void lvwFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Image index 4 is the folder icon, so folders never fill the file name box, and only
            // import mode copies the selection.
            if (lvwFiles.SelectedItems != null && lvwFiles.SelectedItems.Count > 0 && lvwFiles.SelectedItems[0].ImageIndex != 4 && btnFunc.Tag.ToString() == "Load")
            {
                // Picking a file clears any red mark left by a rejected export name.
                cbxFileName.BackColor = Color.FromKnownColor(KnownColor.Window);
                cbxFileName.Text = lvwFiles.SelectedItems[0].Text;
            }
        }

        private void lvwFiles_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on a folder descends into it; the navigator decides what happens for
            // a file.
            fileNav.EnterIntoFocusedItem();
            // The back button is shown only when the navigator is below its starting level.
            btnBack.Visible = fileNav.Depth > 1;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Moves up one level; at depth 1 the button is already hidden, so it cannot be pressed
            // there.
            fileNav.BackFromLastItem();
            btnBack.Visible = fileNav.Depth > 1;
        }

        private void btnFunc_Click(object sender, EventArgs e)
        {
            if (btnFunc.Tag.ToString().Contains("Save")) //导出
            {
                // The processing picture doubles as the busy flag, so a second click while a save
                // thread is running is ignored.
                if (picProcessing.Visible)
                    return;

                // Comment, serial, formats and folder are stored before the name is checked, so
                // they are kept even when the export is then rejected.
                appConfig.ReportComment = tbxMemo.Text;
                appConfig.DUTSerail = tbxDUTSN.Text;

                StringBuilder selFmts = new StringBuilder();
                if (chkTXT.Checked) selFmts.Append("TXT,");
                if (chkPDF.Checked) selFmts.Append("PDF,");
                if (chkGIF.Checked) selFmts.Append("GIF,");
                if (chkJPG.Checked) selFmts.Append("JPG,");
                if (chkXLS.Checked) selFmts.Append("XLS,");
                appConfig.ReportFormat = selFmts.ToString(); // the formats and folder auto-save writes
                appConfig.MeasDataPath = locDataPath;

                // An empty or blank name ends the click silently, with no red mark.
                string s_fileName = cbxFileName.Text.Trim();
                if (string.IsNullOrEmpty(s_fileName))
                    return;

                // Saves go to the folder the navigator currently shows; folder "Data" and name
                // "run1" give "Data\run1".
                string fileNameWithoutExt = fileNav.CurrentDirection + "\\" + s_fileName;

                // The whole list, trailing comma included, is passed on to SaveReport; only the
                // loop below splits it.
                string ext = selFmts.ToString();
                var exts = ext.Split(',');
                string fileName;
                // The string always ends with a trailing comma, so the split leaves an empty last
                // element; stopping at Length - 1 skips it. With TXT and PDF checked, "TXT,PDF,"
                // gives three parts and two files are checked. With nothing checked the loop never
                // runs.
                for (int i = 0; i < exts.Length - 1; i++)
                {
                    fileName = fileNameWithoutExt + "." + exts[i].ToLower(); // the extension ExportReport writes
                    // Any one selected format that already exists on disk blocks the whole export,
                    // so no file is overwritten; the red background marks the name until the box
                    // is entered again.
                    if (!ParasCheck.IsFileName(s_fileName) || File.Exists(fileName))
                    {
                        // The box is rewritten with the trimmed name so the red mark shows exactly
                        // what was tested.
                        cbxFileName.Text = s_fileName;
                        cbxFileName.BackColor = Color.Red;
                        return;
                    }
                }

                // Set before the thread starts so the busy check above already holds for the next
                // click, even before the worker shows it through Invoke.
                picProcessing.Visible = true;
                cbxFileName.BackColor = SystemColors.Window;

                // The history keeps at most 100 names, oldest dropped first; the same name can
                // appear more than once because nothing removes duplicates.
                appConfig.FileName100.Enqueue(s_fileName);

                // Only one name is added per export, so a single Dequeue keeps the count at 100.
                if (appConfig.FileName100.Count > 100)
                    appConfig.FileName100.Dequeue();

                var strs = appConfig.FileName100.ToArray();

                // The auto-complete source and the drop-down list are rebuilt from the same array
                // so both show the same history.
                collection.Clear();
                collection.AddRange(strs);

                cbxFileName.Items.Clear();
                cbxFileName.Items.AddRange(strs);

                // Thread.Start takes one object, so the path and formats are packed here and read
                // on the UI thread, away from the worker.
                var save = new SavePara();
                save.ext = ext;
                save.fileNameWithoutExt = fileNameWithoutExt;
                // The export runs on its own thread so the UI stays responsive; it is STA and uses
                // the invariant culture so any number written during the save does not follow the
                // machine's regional format.
                Thread t = new Thread(Save2File);
                t.TrySetApartmentState(ApartmentState.STA);
                t.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                t.Start(save);
            }
            else //导入
            {
                // Import runs on the UI thread with no busy flag and no name check.
                Load4File();
            }
        }

        /// <summary>
        /// Showing the busy state keeps the panel on top; clearing it reloads the file list so
        /// newly written reports appear.
        /// </summary>
        private void SetProcessVisible(bool visible)
        {
            picProcessing.Visible = visible;
            if (visible)
            {
                // TopMost keeps the busy picture in view while the save runs and focus may move.
                TopMost = true;
            }
            else
            {
                // Reloading here runs on the UI thread after the save, so files just written
                // appear in the list.
                fileNav.ReloadItems();
                TopMost = false;
            }
        }

        /// <summary>
        /// Values taken on the UI thread so the worker never reads the form's controls.
        /// </summary>
        internal class SavePara
        {
            internal string fileNameWithoutExt;
            internal string ext;
        }

        /// <summary>
        /// 以多线程方式保存到文件，防止UI挂死
        /// </summary>
        /// <param name="obj">parameters</param>
        private void Save2File(object obj)
        {
            try
            {
                // Marshalled to the UI thread because the processing picture and TopMost belong to
                // it.
                this.Invoke(new ProcessStatus(SetProcessVisible), true);

                // The configured data folder is created if missing, which is not always the
                // navigator's current folder.
                if (!Directory.Exists(SetupManager.sm.AppCfg.MeasDataFullPath))
                {
                    Directory.CreateDirectory(SetupManager.sm.AppCfg.MeasDataFullPath);
                }

                SavePara para = (SavePara)obj;
                // In the virtual device, the resource text "Simu" is put in front of the comment
                // saved with the report.
                var strSimu = devConfig.IsRunInVDevice ? ResFromStr("Simu") : "";

                // Runs on this worker thread and blocks it until the main window finishes writing
                // all the formats.
                Program.MainForm.SaveReport(para.fileNameWithoutExt, para.ext, strSimu + appConfig.ReportComment, appConfig.DUTSerail);

                // The form may close while the save runs; invoking on a disposed form would throw,
                // so the reset is skipped.
                if (this.Disposing || this.IsDisposed) return;
                this.Invoke(new ProcessStatus(SetProcessVisible), false);
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                log.Error(ex.StackTrace);
                // Failures are only logged and reported to the main window by message, since this
                // thread has no caller to throw to.
                App_Msg.PostMessage(Program.MainHandle, 1069u, 0u, 0);
                // The reset gets its own try block because the form can be disposed between the
                // check and the Invoke.
                try
                {
                    if (!this.Disposing && !this.IsDisposed)
                        this.Invoke(new ProcessStatus(SetProcessVisible), false);
                }
                catch (Exception ex2)
                {
                    log.Error(ex2.StackTrace);
                }
            }
        }

        private void Load4File()
        {
            // Loads from the folder currently shown in the navigator, using the name box text as
            // is.
            Program.MainForm.LoadReport(fileNav.CurrentDirection + "\\" + cbxFileName.Text);
        }

        protected override void closeWhenDeactivate()
        {
            // While the folder dialog is open the panel loses focus, and this flag keeps that from
            // closing it.
            if (!isShowDialog)
            {
                base.closeWhenDeactivate();
                // Gives focus back to the main window once the panel closes.
                Program.MainForm.Activate();
                Program.MainForm.BringToFront();
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // Set before showing the dialog and cleared after so only deactivation caused by the
            // dialog is ignored.
            isShowDialog = true;
            FolderBrowserDialog dlg = new FolderBrowserDialog();

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                tbxDataPath.Text = dlg.SelectedPath;
                locDataPath = tbxDataPath.Text;
                // The navigator restarts from the picked folder, and the reload shows that
                // folder's files under the current filter.
                fileNav.resetDirection(locDataPath);
                fileNav.ReloadItems();
            }
            // Cleared on Cancel as well, so the next real deactivation closes the panel.
            isShowDialog = false;
        }

        /// <summary>
        /// Entering the box removes the red mark set by a rejected export.
        /// </summary>
        private void cbxFileName_Enter(object sender, EventArgs e)
        {
            cbxFileName.BackColor = Color.FromKnownColor(KnownColor.Window);
        }

        protected override void OKMe()
        {
            // Only import mode reacts to OK; the focus moves to the name box before the button is
            // pressed, and nothing happens while a save is running.
            if (btnFunc.Tag.ToString() == "Load")
            {
                // Moving focus first lets a pending edit in the name box finish before the click
                // reads its text.
                cbxFileName.Focus();
                if (!picProcessing.Visible)
                    btnFunc.PerformClick();
            }
        }

        /// <summary>
        /// Owns the two image lists, so Dispose releases them with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: lblExport and lblImport get the Tags "Export" and "Import" that
        /// itemActiving tests, and index 4 of both image lists is folder.ico, the index the list
        /// handler skips. chkTXT starts checked until setup applies the saved formats, and the
        /// serial and path boxes are read-only, so only setup and the browse dialog fill them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormReportSetup));
            this.pnlWork = new System.Windows.Forms.Panel();
            this.pnlFiles = new System.Windows.Forms.Panel();
            this.cbxFileName = new System.Windows.Forms.ComboBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.btnFunc = new System.Windows.Forms.Button();
            this.picProcessing = new System.Windows.Forms.PictureBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.lvwFiles = new System.Windows.Forms.ListView();
            this.clhName = new System.Windows.Forms.ColumnHeader();
            this.clhSize = new System.Windows.Forms.ColumnHeader();
            this.clhType = new System.Windows.Forms.ColumnHeader();
            this.clhDatetime = new System.Windows.Forms.ColumnHeader();
            this.imglstLarge = new System.Windows.Forms.ImageList(this.components);
            this.imglstSmall = new System.Windows.Forms.ImageList(this.components);
            this.tbxMemo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkGIF = new System.Windows.Forms.CheckBox();
            this.chkXLS = new System.Windows.Forms.CheckBox();
            this.chkPDF = new System.Windows.Forms.CheckBox();
            this.chkTXT = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlPad = new System.Windows.Forms.Panel();
            this.lblDUTSN = new System.Windows.Forms.Label();
            this.tbxDUTSN = new System.Windows.Forms.TextBox();
            this.tbxDataPath = new System.Windows.Forms.TextBox();
            this.chkJPG = new System.Windows.Forms.CheckBox();
            this.pnlPadLeft = new System.Windows.Forms.Panel();
            this.tlpWork = new System.Windows.Forms.TableLayoutPanel();
            this.lblExport = new System.Windows.Forms.Label();
            this.lblImport = new System.Windows.Forms.Label();
            this.pnlWork.SuspendLayout();
            this.pnlFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).BeginInit();
            this.tlpWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlWork
            // 
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.pnlWork.Controls.Add(this.pnlFiles);
            this.pnlWork.Controls.Add(this.pnlPadLeft);
            this.pnlWork.Controls.Add(this.tlpWork);
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.Name = "pnlWork";
            // 
            // pnlFiles
            // 
            this.pnlFiles.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pnlFiles.Controls.Add(this.cbxFileName);
            this.pnlFiles.Controls.Add(this.btnBrowse);
            this.pnlFiles.Controls.Add(this.label3);
            this.pnlFiles.Controls.Add(this.btnFunc);
            this.pnlFiles.Controls.Add(this.picProcessing);
            this.pnlFiles.Controls.Add(this.btnBack);
            this.pnlFiles.Controls.Add(this.lvwFiles);
            this.pnlFiles.Controls.Add(this.tbxMemo);
            this.pnlFiles.Controls.Add(this.label2);
            this.pnlFiles.Controls.Add(this.chkGIF);
            this.pnlFiles.Controls.Add(this.chkXLS);
            this.pnlFiles.Controls.Add(this.chkPDF);
            this.pnlFiles.Controls.Add(this.chkTXT);
            this.pnlFiles.Controls.Add(this.label1);
            this.pnlFiles.Controls.Add(this.pnlPad);
            this.pnlFiles.Controls.Add(this.lblDUTSN);
            this.pnlFiles.Controls.Add(this.tbxDUTSN);
            this.pnlFiles.Controls.Add(this.tbxDataPath);
            this.pnlFiles.Controls.Add(this.chkJPG);
            resources.ApplyResources(this.pnlFiles, "pnlFiles");
            this.pnlFiles.Name = "pnlFiles";
            // 
            // cbxFileName
            // 
            this.cbxFileName.FormattingEnabled = true;
            resources.ApplyResources(this.cbxFileName, "cbxFileName");
            this.cbxFileName.Name = "cbxFileName";
            this.cbxFileName.Enter += new System.EventHandler(this.cbxFileName_Enter);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnFunc
            // 
            resources.ApplyResources(this.btnFunc, "btnFunc");
            this.btnFunc.Name = "btnFunc";
            this.btnFunc.UseVisualStyleBackColor = true;
            this.btnFunc.Click += new System.EventHandler(this.btnFunc_Click);
            // 
            // picProcessing
            // 
            this.picProcessing.Image = global::OBTAFEN.Properties.Resources.processing;
            resources.ApplyResources(this.picProcessing, "picProcessing");
            this.picProcessing.Name = "picProcessing";
            this.picProcessing.TabStop = false;
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // lvwFiles
            // 
            this.lvwFiles.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.lvwFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhName,
            this.clhSize,
            this.clhType,
            this.clhDatetime});
            resources.ApplyResources(this.lvwFiles, "lvwFiles");
            this.lvwFiles.FullRowSelect = true;
            this.lvwFiles.HideSelection = false;
            this.lvwFiles.LargeImageList = this.imglstLarge;
            this.lvwFiles.MultiSelect = false;
            this.lvwFiles.Name = "lvwFiles";
            this.lvwFiles.SmallImageList = this.imglstSmall;
            this.lvwFiles.UseCompatibleStateImageBehavior = false;
            this.lvwFiles.SelectedIndexChanged += new System.EventHandler(this.lvwFiles_SelectedIndexChanged);
            this.lvwFiles.DoubleClick += new System.EventHandler(this.lvwFiles_DoubleClick);
            // 
            // clhName
            // 
            this.clhName.Tag = "name";
            resources.ApplyResources(this.clhName, "clhName");
            // 
            // clhSize
            // 
            this.clhSize.Tag = "size";
            resources.ApplyResources(this.clhSize, "clhSize");
            // 
            // clhType
            // 
            this.clhType.Tag = "type";
            resources.ApplyResources(this.clhType, "clhType");
            // 
            // clhDatetime
            // 
            this.clhDatetime.Tag = "datetime";
            resources.ApplyResources(this.clhDatetime, "clhDatetime");
            // 
            // imglstLarge
            // 
            this.imglstLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstLarge.ImageStream")));
            this.imglstLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstLarge.Images.SetKeyName(0, "data.ico");
            this.imglstLarge.Images.SetKeyName(1, "AcroPDF_103.ico");
            this.imglstLarge.Images.SetKeyName(2, "jpg.ico");
            this.imglstLarge.Images.SetKeyName(3, "SHELL32_1.ico");
            this.imglstLarge.Images.SetKeyName(4, "folder.ico");
            // 
            // imglstSmall
            // 
            this.imglstSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstSmall.ImageStream")));
            this.imglstSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstSmall.Images.SetKeyName(0, "data.ico");
            this.imglstSmall.Images.SetKeyName(1, "AcroPDF_103.ico");
            this.imglstSmall.Images.SetKeyName(2, "jpg.ico");
            this.imglstSmall.Images.SetKeyName(3, "SHELL32_1.ico");
            this.imglstSmall.Images.SetKeyName(4, "folder.ico");
            // 
            // tbxMemo
            // 
            resources.ApplyResources(this.tbxMemo, "tbxMemo");
            this.tbxMemo.Name = "tbxMemo";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // chkGIF
            // 
            resources.ApplyResources(this.chkGIF, "chkGIF");
            this.chkGIF.Name = "chkGIF";
            this.chkGIF.UseVisualStyleBackColor = true;
            // 
            // chkXLS
            // 
            resources.ApplyResources(this.chkXLS, "chkXLS");
            this.chkXLS.Name = "chkXLS";
            this.chkXLS.UseVisualStyleBackColor = true;
            // 
            // chkPDF
            // 
            resources.ApplyResources(this.chkPDF, "chkPDF");
            this.chkPDF.Name = "chkPDF";
            this.chkPDF.UseVisualStyleBackColor = true;
            // 
            // chkTXT
            // 
            resources.ApplyResources(this.chkTXT, "chkTXT");
            this.chkTXT.Checked = true;
            this.chkTXT.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTXT.Name = "chkTXT";
            this.chkTXT.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pnlPad
            // 
            this.pnlPad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this.pnlPad, "pnlPad");
            this.pnlPad.Name = "pnlPad";
            // 
            // lblDUTSN
            // 
            resources.ApplyResources(this.lblDUTSN, "lblDUTSN");
            this.lblDUTSN.Name = "lblDUTSN";
            // 
            // tbxDUTSN
            // 
            this.tbxDUTSN.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tbxDUTSN, "tbxDUTSN");
            this.tbxDUTSN.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbxDUTSN.Name = "tbxDUTSN";
            this.tbxDUTSN.ReadOnly = true;
            // 
            // tbxDataPath
            // 
            this.tbxDataPath.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tbxDataPath, "tbxDataPath");
            this.tbxDataPath.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbxDataPath.Name = "tbxDataPath";
            this.tbxDataPath.ReadOnly = true;
            // 
            // chkJPG
            // 
            resources.ApplyResources(this.chkJPG, "chkJPG");
            this.chkJPG.Name = "chkJPG";
            this.chkJPG.UseVisualStyleBackColor = true;
            // 
            // pnlPadLeft
            // 
            this.pnlPadLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            resources.ApplyResources(this.pnlPadLeft, "pnlPadLeft");
            this.pnlPadLeft.Name = "pnlPadLeft";
            // 
            // tlpWork
            // 
            this.tlpWork.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            resources.ApplyResources(this.tlpWork, "tlpWork");
            this.tlpWork.Controls.Add(this.lblExport, 0, 0);
            this.tlpWork.Controls.Add(this.lblImport, 0, 1);
            this.tlpWork.Name = "tlpWork";
            // 
            // lblExport
            // 
            resources.ApplyResources(this.lblExport, "lblExport");
            this.lblExport.BackColor = System.Drawing.Color.Transparent;
            this.tlpWork.SetColumnSpan(this.lblExport, 2);
            this.lblExport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblExport.Name = "lblExport";
            this.lblExport.Tag = "Export";
            // 
            // lblImport
            // 
            resources.ApplyResources(this.lblImport, "lblImport");
            this.lblImport.BackColor = System.Drawing.Color.Transparent;
            this.tlpWork.SetColumnSpan(this.lblImport, 2);
            this.lblImport.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
            this.lblImport.Name = "lblImport";
            this.lblImport.Tag = "Import";
            // 
            // FormReportSetup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Controls.Add(this.pnlWork);
            this.Name = "FormReportSetup";
            this.pnlWork.ResumeLayout(false);
            this.pnlFiles.ResumeLayout(false);
            this.pnlFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessing)).EndInit();
            this.tlpWork.ResumeLayout(false);
            this.tlpWork.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlWork;
        private System.Windows.Forms.ImageList imglstLarge;
        private System.Windows.Forms.ImageList imglstSmall;
        private System.Windows.Forms.Panel pnlFiles;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlPad;
        /// <summary>
        /// Filled and refreshed only through fileNav; its items use the image lists for file and
        /// folder icons.
        /// </summary>
        private System.Windows.Forms.ListView lvwFiles;
        private System.Windows.Forms.ColumnHeader clhName;
        private System.Windows.Forms.ColumnHeader clhSize;
        private System.Windows.Forms.ColumnHeader clhType;
        private System.Windows.Forms.ColumnHeader clhDatetime;
        /// <summary>
        /// Its Tag holds the current mode, "Save" or "Load", set by itemActiving.
        /// </summary>
        private System.Windows.Forms.Button btnFunc;
        private System.Windows.Forms.CheckBox chkGIF;
        private System.Windows.Forms.CheckBox chkXLS;
        private System.Windows.Forms.CheckBox chkPDF;
        private System.Windows.Forms.CheckBox chkTXT;
        private System.Windows.Forms.TableLayoutPanel tlpWork;
        private System.Windows.Forms.Label lblExport;
        private System.Windows.Forms.Label lblImport;
        private System.Windows.Forms.Panel pnlPadLeft;
        private System.Windows.Forms.TextBox tbxMemo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBack;
        /// <summary>
        /// Visible while an export runs; btnFunc_Click and OKMe treat it as the busy flag.
        /// </summary>
        private System.Windows.Forms.PictureBox picProcessing;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblDUTSN;
        private System.Windows.Forms.TextBox tbxDUTSN;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbxDataPath;
        private System.Windows.Forms.CheckBox chkJPG;
        /// <summary>
        /// Holds the name used for export and import and shows the saved history in its drop-down.
        /// </summary>
        private System.Windows.Forms.ComboBox cbxFileName;
    }
}
