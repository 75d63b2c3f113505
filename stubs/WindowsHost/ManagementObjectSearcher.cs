// Stand-in for the WMI query the service sends (System.Management), answered from the running
// processes: SELECT ProcessId FROM Win32_Service WHERE Name = '...'.
using System.Collections;
using System.ServiceProcess;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// An unknown property name throws KeyNotFoundException in this stub, while
        /// System.Management throws ManagementException.
        /// </summary>
        public object this[string propertyName] => _properties[propertyName];
    }

    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        private readonly List<ManagementBaseObject> _rows;

        internal ManagementObjectCollection(List<ManagementBaseObject> rows)
        {
            _rows = rows;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator() => _rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private static readonly Regex ServiceQuery = new Regex(@"^\s*SELECT\s+ProcessId\s+FROM\s+Win32_Service\s+WHERE\s+Name\s*=\s*'((?:[^'\\]|\\.)*)'\s*$", RegexOptions.IgnoreCase);
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        // A known service gives one row with the id of its running process, 0 when it is not
        // running; an unknown one gives no row.
        public ManagementObjectCollection Get()
        {
            // Only this one WQL shape is understood here, and any other query throws
            // ManagementException, where System.Management runs any valid WQL query.
            var match = ServiceQuery.Match(_query ?? "");
            if (!match.Success)
                throw new ManagementException("Invalid query");
            var name = Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1");
            var rows = new List<ManagementBaseObject>();
            if (ServiceTable.Services.ContainsKey(name))
            {
                var process = ServiceTable.FindProcess(name);
                rows.Add(new ManagementBaseObject(new Dictionary<string, object> { ["ProcessId"] = (uint)(process?.Id ?? 0) }));
            }
            return new ManagementObjectCollection(rows);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
