// Stand-in for a Nedap reader: runs NedapStubServer from the command line.
// Usage: NedapStub [--urls http://127.0.0.1:8090] [--token <value>]
namespace NedapStub
{
    internal static class Program
    {
        private static async Task Main(string[] args)
        {
            string url = "http://127.0.0.1:8090";
            string token = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--urls")
                {
                    url = args[i + 1];
                }
                else if (args[i] == "--token")
                {
                    token = args[i + 1];
                }
                else
                {
                    Console.Error.WriteLine("Usage: NedapStub [--urls http://127.0.0.1:8090] [--token <value>]");
                    return;
                }
            }

            var app = NedapStubServer.Create(url, token);
            await app.StartAsync();
            Console.WriteLine($"Nedap stand-in listening on {string.Join(", ", app.Urls)}" + (token == null ? " (any token)" : " (token required)"));
            await app.WaitForShutdownAsync();
        }
    }
}
