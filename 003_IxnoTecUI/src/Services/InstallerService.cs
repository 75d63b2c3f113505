/*
 * Installer that install tools pick up through RunInstaller; once the install commits, it launches
 * the UI executable from the target directory.
 */
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace IxnoTec.UI.Services
{
    [RunInstaller(true)]
    public class InstallerService : Installer
    {
        private System.ComponentModel.IContainer components = null;
        public InstallerService()
        {
            InitializeComponent();
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            // TARGETDIR is joined by plain concatenation, so it must end with a separator: C:\App\
            // gives C:\App\IxnoTec.UI.exe.
            System.Diagnostics.Process.Start(Context.Parameters["TARGETDIR"].ToString() + "IxnoTec.UI.exe");
            base.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
