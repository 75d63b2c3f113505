/*
 * Locates appsettings.json in a Service folder beside the app's own folder and throws when the
 * file is absent.
 */
using System;
using System.IO;

namespace IxnoTec.UI.Helpers
{
    /// <summary>
    /// Resolves the service configuration path for the installed app layout.
    /// </summary>
    public static class ConfigPathResolver
    {
        private const string ServiceProjectFolderName = "IxnoTec.Service";

        public static string GetServiceConfigPath()
        {
            // GetFullPath collapses the "..", so a base directory of C:\App\UI\ yields
            // C:\App\Service\appsettings.json.
            var path = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "Service", "appsettings.json"));

            if (File.Exists(path))
            {
                return path;
            }

            throw new FileNotFoundException("Could not locate the service's appsettings.json.");
        }
    }
}
