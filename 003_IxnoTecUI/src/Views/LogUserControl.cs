using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using IxnoTec.Core.Services;
using IxnoTec.UI.Services;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

namespace IxnoTec.UI.Views
{
    /// <summary>
    /// One line received from the service's ServiceHub, with the local time it arrived.
    /// </summary>
    public class LogLine
    {
        public LogLine(string message)
        {
            Time = DateTime.Now;
            Message = message ?? string.Empty;
        }

        public DateTime Time { get; }
        public string Message { get; }
    }

    /// <summary>
    /// Base of the views that list the lines one ServiceHub method sends (ReceiveSyncLog,
    /// ReceiveReaderLog, ReceiveAlarmLog). The service only broadcasts; nothing is stored, so a view
    /// shows the lines that arrived while the app was connected.
    /// </summary>
    public class LogUserControl : UserControl
    {
        private ListBox _logList;

        /// <summary>
        /// Lines shown by the view, newest last; changed only on the UI thread.
        /// </summary>
        public ObservableCollection<LogLine> Lines { get; } = new ObservableCollection<LogLine>();

        /// <summary>
        /// Fills logList from the hub method's messages. The handler is registered on the shared
        /// hub connection, which keeps it across its automatic reconnects.
        /// </summary>
        protected void Listen(string hubMethod, ListBox logList)
        {
            _logList = logList;
            _logList.ItemsSource = Lines;

            SignalRClientService signalRClientService = App.Services.GetRequiredService<SignalRClientService>();
            if (signalRClientService.Connection == null)
            {
                App.Services.GetRequiredService<LogService>().LogUI(hubMethod, "No hub connection; the view shows no lines.");
                return;
            }

            // Hub messages arrive on a thread-pool thread; the list is changed on the UI thread.
            signalRClientService.Connection.On<string>(hubMethod, message =>
            {
                Dispatcher.InvokeAsync(() => AddLine(message));
            });
        }

        private void AddLine(string message)
        {
            LogLine line = new LogLine(message);
            Lines.Add(line);
            _logList.ScrollIntoView(line);
        }
    }
}
