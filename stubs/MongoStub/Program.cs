// Stand-in for a MongoDB server, used to run and test the service on a machine where MongoDB cannot be installed.
using System.Runtime.InteropServices;

namespace MongoStub;

internal static class Program
{
    private const string Usage = "Usage: MongoStub [--port 27017] [--data file.json]";

    private static int Main(string[] args)
    {
        int port = 27017;
        string dataFile = null;
        for (int i = 0; i < args.Length; i++)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--port" when int.TryParse(value, out port): i++; break;
                case "--data" when value != null: dataFile = value; i++; break;
                default:
                    Console.Error.WriteLine($"Bad argument '{args[i]}'. {Usage}");
                    return 2;
            }
        }

        using var server = new MongoServerStub(port, "<mongo-username>", "<mongo-password>", dataFile);
        server.Start();
        Console.WriteLine($"MongoDB stand-in listening on 127.0.0.1:{server.Port}" + (dataFile != null ? $", data file {dataFile}" : ", in memory"));

        using var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (_, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
        {
            context.Cancel = true;
            stop.Set();
        });
        stop.Wait();
        server.Stop();
        Console.WriteLine("MongoDB stand-in stopped, data saved");
        return 0;
    }
}
