// Stand-in for the AutoUpdater.NET library (AutoUpdaterDotNET): only the members the desktop app
// calls, a plain download of the update that is then started.
using System.Diagnostics;

namespace AutoUpdaterDotNET
{
    /// <summary>
    /// What is known about an available update; the desktop app fills in only the download address.
    /// </summary>
    public class UpdateInfoEventArgs : EventArgs
    {
        public string DownloadURL { get; set; }
    }

    public static class AutoUpdater
    {
        private const string DefaultFileName = "IxnoTecUpdate.exe";

        /// <summary>
        /// An installer can be large, so the whole download gets this long.
        /// </summary>
        private static readonly TimeSpan DownloadTimeout = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Downloads the file at args.DownloadURL into the temp folder and starts it through the
        /// shell. Answers true only when the file was saved and started; any failure (no address,
        /// a non-success HTTP status, a file or start error) gives false.
        /// </summary>
        public static bool DownloadUpdate(UpdateInfoEventArgs args)
        {
            try
            {
                if (args == null || string.IsNullOrWhiteSpace(args.DownloadURL))
                {
                    return false;
                }

                Uri uri = new Uri(args.DownloadURL, UriKind.Absolute);
                string filePath;

                using (HttpClient client = new HttpClient { Timeout = DownloadTimeout })
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
                // The synchronous Send keeps the caller's thread from waiting on a task, so a call
                // from a UI thread cannot deadlock.
                using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();

                    filePath = Path.Combine(Path.GetTempPath(), GetFileName(response, uri));
                    using (Stream source = response.Content.ReadAsStream())
                    using (FileStream target = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        source.CopyTo(target);
                    }
                }

                // Process.Start can return null when the shell hands the file to a process that is
                // already running; the file was still started, so that counts as done.
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true })?.Dispose();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The name the server gives (Content-Disposition), else the last segment of the address,
        /// else a fixed name. Only the file name part is kept, so the file always lands in the temp
        /// folder.
        /// </summary>
        private static string GetFileName(HttpResponseMessage response, Uri uri)
        {
            string fileName = response.Content.Headers.ContentDisposition?.FileNameStar
                ?? response.Content.Headers.ContentDisposition?.FileName;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = Path.GetFileName(uri.LocalPath);
            }

            fileName = Path.GetFileName((fileName ?? string.Empty).Trim('"', ' '));
            return string.IsNullOrWhiteSpace(fileName) ? DefaultFileName : fileName;
        }
    }
}
