/*
 * Compares a given version string with the running assembly's version and, if they differ and the
 * user agrees, downloads the update from updateurl. After a successful download it stops the
 * Windows service named in StopService, then shuts the WPF application down.
 */
using IxnoTec.UI.CustomMessageBox;
using AutoUpdaterDotNET;
using System;
using System.Linq;
using System.ServiceProcess;

namespace IxnoTec.UI.Helpers
{
    public class UpdateHelper
    {
        public void CheckUpdate(string version, string updateurl)
        {
            if (!version.Equals(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Replace(".", "")))
            {
                var result = MaterialMessageBox.ShowWithCancel("Update", "Update is available. Press OK to download the update");

                if (result == System.Windows.MessageBoxResult.OK)
                {
                    var args = new UpdateInfoEventArgs
                    {
                        DownloadURL = updateurl,
                    };
                    bool isDownloaded = AutoUpdater.DownloadUpdate(args);

                    if (isDownloaded)
                    {
                        StopService();
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
        }
        private void StopService()
        {
            string serviceName = "CyrivelService";

            // The service list is checked first so a missing service is skipped quietly;
            // WaitForStatus then waits at most 30 seconds for the stop.
            if (ServiceController.GetServices().Any(s => s.ServiceName.Equals(serviceName, System.StringComparison.OrdinalIgnoreCase)))
            {
                using (ServiceController sc = new ServiceController(serviceName))
                {
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        sc.Stop();
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    }
                }
            }
        }
    }
}
