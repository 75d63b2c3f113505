/*
 * Checks whether a host can be reached in four ways: a raw TCP connect, an ICMP echo, an HTTP(S)
 * request through RestSharp, and a WebSocket handshake on the /posdatahub path. The TCP, HTTP and
 * WebSocket checks turn exceptions and timeouts into false. Ping does not catch anything, so
 * exceptions from Ping.Send reach the caller. The methods share no state, and each creates and
 * disposes its own client.
 */
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Net.Sockets;
using RestSharp;

namespace IxnoTec.Core.Helpers
{
    public static class PingHelper
    {
        private static readonly HttpClient _httpClient = new HttpClient();

        public static async Task<bool> PingHost(int timeoutMs = 10000, string? host = null, int port = 0)
        {
            bool tcpResult = false;

            try
            {
                using var tcpClient = new TcpClient();
                // Wait blocks the calling thread for up to timeoutMs and returns false if the
                // connect is still pending. A connect that fails within that time throws an
                // AggregateException, which the catch turns into false.
                if (tcpClient.ConnectAsync(host, port).Wait(timeoutMs))
                {
                    tcpResult = true;
                }
                return tcpResult;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool Ping(string hostUri)
        {
            var ping = new Ping();
            // The timeout is fixed at one second; any status other than Success, such as TimedOut,
            // gives false.
            var pingreply = ping.Send(hostUri, timeout: 1000);
            return pingreply.Status == IPStatus.Success;
        }

        public static async Task<bool> CheckForInternetConnection(int timeoutMs = 10000, string? host = null, string? scheme = null)
        {
            try
            {
                // The port follows the scheme: 443 only for exactly "https", otherwise 80, so
                // "HTTPS" or a null scheme gets 80.
                UriBuilder uri = new UriBuilder()
                {
                    Host = host,
                    Port = scheme == "https" ? 443 : 80,
                    Scheme = scheme
                };

                using RestClient client = new RestClient();

                // The token cancels the request after timeoutMs. Whether that shows up as an
                // unsuccessful response or as an exception caught below, the result is false.
                using var cts = new CancellationTokenSource(timeoutMs);
                var request = new RestRequest(uri.ToString());

                var response = await client.ExecuteAsync(request, cts.Token);

                if (response.IsSuccessful)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        public static async Task<bool> CheckForWebSocketConnection(int timeoutMs = 10000, string? host = null, int port = 0)
        {
            try
            {
                // Dispose() of clients & every response is automatically handled when the disposing client itself is disposed.
                using ClientWebSocket client = new ClientWebSocket();

                // Using a controlled cancellation token source to enforce the timeout
                using var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(timeoutMs));

                try
                {
                    // WebSocket signalR pos hubu için özelleştirme
                    string url = $"ws://{host}:{port}/posdatahub";
                    // The host counts as reachable only if the socket reaches Open. The token
                    // aborts the handshake after timeoutMs, which raises the
                    // OperationCanceledException handled below.
                    await client.ConnectAsync(new Uri(url), cts.Token);
                    bool connected = client.State == WebSocketState.Open;

                    if (connected)
                    {
                        // Connection was successful, close the WebSocket immediately
                        await client.CloseAsync(WebSocketCloseStatus.NormalClosure, "Test complete", CancellationToken.None);
                    }
                    return connected;
                }
                catch (WebSocketException)
                {
                    return false;
                }
                catch (OperationCanceledException)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }
    }
}
