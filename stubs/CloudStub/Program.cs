// Stands in for the company's cloud API so the service can run and be tested on this machine.
// Usage: CloudStub [--urls http://localhost:80] [--data cloud-data.json]
namespace CloudStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = "http://localhost:80";
            string file = CloudData.DefaultFile;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    url = args[++i];
                }
                else if (args[i] == "--data" && i + 1 < args.Length)
                {
                    file = Path.GetFullPath(args[++i]);
                }
                else
                {
                    Console.Error.WriteLine("Usage: CloudStub [--urls http://localhost:80] [--data cloud-data.json]");
                    return 2;
                }
            }

            var data = File.Exists(file) ? CloudData.Load(file) : new CloudData { FilePath = file };
            var app = CloudStubServer.Create(url, data);
            Console.WriteLine($"Cloud API stand-in on {url}, data in {file}");
            app.Run();
            return 0;
        }
    }
}
