using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Text;

namespace IxnoTec.UI.Helpers
{
    /// <summary>
    /// The Windows service the desktop app manages, for views that change what it reads at start.
    /// </summary>
    public static class ServiceHelper
    {
        public const string ServiceName = "CyrivelService";

        /// <summary>
        /// Names are compared case-insensitively, the same way Windows matches service names.
        /// </summary>
        public static bool ServiceExists()
        {
            return ServiceController.GetServices().Any(s => s.ServiceName.Equals(ServiceName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Restarting a service needs administrator rights, so PowerShell is started elevated and
        /// does it. Returns false when the elevation prompt is refused; true means the command was
        /// started, not that the restart has finished.
        /// </summary>
        public static bool RestartService()
        {
            // Single quotes are doubled so the name stays inside the PowerShell single-quoted
            // literal.
            string command = "Restart-Service -Name '" + ServiceName.Replace("'", "''") + "' -Force";
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = "powershell.exe",
                Arguments = "-NoProfile -EncodedCommand " + Convert.ToBase64String(Encoding.Unicode.GetBytes(command)),
                UseShellExecute = true,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden
            };

            try
            {
                Process.Start(startInfo)?.Dispose();
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
