/*
 * A hub context that services can be given wherever they expect IHubContext<ServiceHub>. Every way
 * of picking clients returns the same proxy, so every send, whatever its target, is added to one
 * queue as its method name and arguments. Groups throws NotSupportedException, so code under test
 * must not manage groups. Nothing is sent anywhere.
 */
using IxnoTec.Core.Hubs;
using Microsoft.AspNetCore.SignalR;
using System.Collections.Concurrent;

namespace IxnoTec.Tests
{
    /// <summary>
    /// A hub context that records what the services send instead of sending it.
    /// </summary>
    public class RecordingHub : IHubContext<ServiceHub>
    {
        /// <summary>
        /// One shared proxy, so Sent and Clients show the same queue.
        /// </summary>
        private readonly RecordingProxy _proxy = new RecordingProxy();

        public ConcurrentQueue<(string Method, object[] Args)> Sent => _proxy.Sent;
        public IHubClients Clients => _proxy;
        public IGroupManager Groups => throw new NotSupportedException();
    }

    public class RecordingProxy : IHubClients, IClientProxy
    {
        public ConcurrentQueue<(string Method, object[] Args)> Sent { get; } = new ConcurrentQueue<(string, object[])>();

        /// <summary>
        /// Targets are ignored; all of them return this proxy.
        /// </summary>
        public IClientProxy All => this;
        public IClientProxy AllExcept(IReadOnlyList<string> excludedConnectionIds) => this;
        public IClientProxy Client(string connectionId) => this;
        public IClientProxy Clients(IReadOnlyList<string> connectionIds) => this;
        public IClientProxy Group(string groupName) => this;
        public IClientProxy GroupExcept(string groupName, IReadOnlyList<string> excludedConnectionIds) => this;
        public IClientProxy Groups(IReadOnlyList<string> groupNames) => this;
        public IClientProxy User(string userId) => this;
        public IClientProxy Users(IReadOnlyList<string> userIds) => this;

        public Task SendCoreAsync(string method, object[] args, CancellationToken cancellationToken = default)
        {
            // Completes at once. Sends are recorded in order and never fail.
            Sent.Enqueue((method, args));
            return Task.CompletedTask;
        }
    }
}
