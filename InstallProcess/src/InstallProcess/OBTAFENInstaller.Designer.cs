namespace InstallProcess
{
    partial class OBTAFENInstaller
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // 
            // OBTAFENInstaller
            // 
            this.Committed += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_Committed);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_AfterInstall);
            this.AfterRollback += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_AfterRollback);
            this.AfterUninstall += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_AfterUninstall);
            this.Committing += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_Committing);
            this.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_BeforeInstall);
            this.BeforeRollback += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_BeforeRollback);
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.OBTAFENInstaller_BeforeUninstall);
        }
    }
}
