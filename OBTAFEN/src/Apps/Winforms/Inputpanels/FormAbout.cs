/*
 * Shows an About dialog. On Load it fills three labels with the device name, serial number and
 * firmware from devConfig. It also builds a read-only version text from the assembly's file
 * version and the link time read from the running executable's PE header. The dialog closes when
 * it loses focus or when Escape or Enter is pressed. InitializeComponent wires the Load,
 * Deactivate and KeyDown handlers and sets KeyPreview so the form sees keys before its child
 * controls, which is why the constructor runs it first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using OBTAFEN.Apps.Winforms.Main;

namespace OBTAFEN.Apps.Winforms.Inputpanels
{
    /// <summary>
    /// 主程序About界面
    /// </summary>
    public class FormAbout : FormBase
    {
        private System.ComponentModel.IContainer components;
        private Label lblFireware;
        private Label lblSN;
        private Label lblDeviceType;
        private Panel pnlWork;
        private TextBox tbxVersion;
        private PictureBox pictureBox2;

        public FormAbout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormAbout_Load(object sender, EventArgs e)
        {
            // Each label joins a ResFromStr lookup, a colon and a devConfig value, for example the
            // DeviceName text followed by F1DeviceName.
            lblDeviceType.Text = ResFromStr("DeviceName") + ": " + devConfig.F1DeviceName;
            lblSN.Text = ResFromStr("SN") + ": " + devConfig.F1SerialNo;
            lblFireware.Text = ResFromStr("FirmwareVersion") +": " + devConfig.F1Firmware;
            
            Module module = Assembly.GetExecutingAssembly().ManifestModule;
            Object[] objs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            // The first element is taken unchecked, so the assembly must carry an
            // AssemblyFileVersionAttribute; an empty array throws here.
            AssemblyFileVersionAttribute attVersion = (AssemblyFileVersionAttribute)objs[0];
            tbxVersion.Text = GetVersionStr(attVersion.Version);
        }

        /// <summary>
        /// 失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormAbout_Deactivate(object sender, EventArgs e)
        {
            // Closing on Deactivate dismisses the dialog as soon as another window takes focus.
            Close();
        }

        /// <summary>
        /// 获取PE32生成时间
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private DateTime GetPe32Time(string fileName)
        {
            // Offset 60 is where the DOS header stores the position of the PE header.
            const int c_PeHeaderOffset = 60;

            int headerOffset;
            int linkTimeStamp;

            using (BinaryReader br = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
            {
                br.ReadBytes(2);
                br.BaseStream.Seek(c_PeHeaderOffset, SeekOrigin.Begin);
                byte b = br.ReadByte();
                // Only one byte is read, so headerOffset falls between 0 and 255.
                headerOffset = b;

                br.BaseStream.Seek(headerOffset, SeekOrigin.Begin);
                // Skips the 4-byte PE signature, the 2-byte machine field and the 2-byte section
                // count, leaving the reader on the 32-bit link timestamp.
                br.ReadBytes(4);
                br.ReadBytes(2);
                br.ReadBytes(2);
                linkTimeStamp = br.ReadInt32();
            }

            // The timestamp counts seconds since the Unix epoch in UTC; 86400 gives 1970-01-02
            // 00:00:00 UTC, then ToLocalTime shifts it to the local zone.
            DateTime linkTime = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);
            linkTime = linkTime.AddSeconds(linkTimeStamp);

            return (linkTime.ToLocalTime());
        }

        /// <summary>
        /// 按键监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormAbout_KeyDown(object sender, KeyEventArgs e)
        {
            // 判断该按键为ESC,RETURN
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Return)
            {
                Close();
            }
        }

        /// <summary>
        /// 获取关于字符串
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private string GetVersionStr(string version)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(ResFromStr("WELTEZO") + Environment.NewLine);
            sb.Append(ResFromStr("Version") + " " + version + Environment.NewLine);
            // The executable file is opened and read on every call, so each load of the dialog
            // rereads it.
            sb.Append(ResFromStr("Building") + " [" + GetPe32Time(Application.ExecutablePath).ToString("yyyy-MM-dd HH:mm:ss") + "]" + Environment.NewLine);
            sb.Append(ResFromStr("Copyright") + " 2015-2020");

            return sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not from a finalizer, and
            // only when it was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended while resources and properties are applied, and resumes only
        /// after every control is added to pnlWork.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.tbxVersion = new TextBox();
            this.pictureBox2 = new PictureBox();
            this.lblFireware = new Label();
            this.lblSN = new Label();
            this.lblDeviceType = new Label();
            this.pnlWork = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pnlWork.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxVersion
            // 
            resources.ApplyResources(this.tbxVersion, "tbxVersion");
            this.tbxVersion.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.tbxVersion.BorderStyle = BorderStyle.None;
            this.tbxVersion.Name = "tbxVersion";
            this.tbxVersion.ReadOnly = true;
            this.tbxVersion.TabStop = false;
            // 
            // pictureBox2
            // 
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // lblFireware
            // 
            resources.ApplyResources(this.lblFireware, "lblFireware");
            this.lblFireware.Name = "lblFireware";
            // 
            // lblSN
            // 
            resources.ApplyResources(this.lblSN, "lblSN");
            this.lblSN.Name = "lblSN";
            // 
            // lblDeviceType
            // 
            resources.ApplyResources(this.lblDeviceType, "lblDeviceType");
            this.lblDeviceType.Name = "lblDeviceType";
            // 
            // pnlWork
            // 
            resources.ApplyResources(this.pnlWork, "pnlWork");
            this.pnlWork.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.pnlWork.Controls.Add(this.lblDeviceType);
            this.pnlWork.Controls.Add(this.lblSN);
            this.pnlWork.Controls.Add(this.lblFireware);
            this.pnlWork.Controls.Add(this.pictureBox2);
            this.pnlWork.Controls.Add(this.tbxVersion);
            this.pnlWork.Name = "pnlWork";
            // 
            // FormAbout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.Controls.Add(this.pnlWork);
            this.KeyPreview = true;
            this.Name = "FormAbout";
            this.Deactivate += new EventHandler(this.FormAbout_Deactivate);
            this.Load += new EventHandler(this.FormAbout_Load);
            this.KeyDown += new KeyEventHandler(this.FormAbout_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.pnlWork.ResumeLayout(false);
            this.pnlWork.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
