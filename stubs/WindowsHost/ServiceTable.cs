// Stand-in for the Windows service manager: which process runs which service on this machine.
using System.Diagnostics;

namespace System.ServiceProcess
{
    internal static class ServiceTable
    {
        // Service name to the name of the program that runs it.
        public static readonly Dictionary<string, string> Services = new(StringComparer.OrdinalIgnoreCase)
        {
            ["CyrivelService"] = "IxnoTec.Service"
        };

        // The running process of a service: its own program, or dotnet running its dll.
        public static Process FindProcess(string serviceName)
        {
            if (!Services.TryGetValue(serviceName ?? "", out var program))
                return null;
            foreach (var process in Process.GetProcesses())
            {
                if (process.ProcessName == program || (process.ProcessName == "dotnet" && CommandLine(process.Id).Contains(program + ".dll")))
                    return process;
            }
            return null;
        }

        private static string CommandLine(int pid)
        {
            try
            {
                return File.ReadAllText($"/proc/{pid}/cmdline");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
