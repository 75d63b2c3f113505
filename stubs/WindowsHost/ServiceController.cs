// Stand-in for System.ServiceProcess.ServiceController on a machine without the Windows service
// manager: a service is Running while the process that runs it (ServiceTable) runs.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController : IDisposable
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status
        {
            get
            {
                if (!ServiceTable.Services.ContainsKey(ServiceName ?? ""))
                    throw new InvalidOperationException($"Service {ServiceName} was not found on computer '.'.");
                // Read live on each call and only ever Stopped or Running. The real class caches
                // the status until Refresh and can also report pending and paused states.
                return ServiceTable.FindProcess(ServiceName) == null ? ServiceControllerStatus.Stopped : ServiceControllerStatus.Running;
            }
        }

        public static ServiceController[] GetServices()
        {
            return ServiceTable.Services.Keys.Select(name => new ServiceController(name)).ToArray();
        }

        public void Stop()
        {
            ServiceTable.FindProcess(ServiceName)?.Kill();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var until = DateTime.UtcNow + timeout;
            while (Status != desiredStatus)
            {
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
            }
        }

        public void Dispose()
        {
        }
    }
}
