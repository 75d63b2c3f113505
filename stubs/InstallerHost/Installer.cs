// Stand-in for the installer host (System.Configuration.Install): the installer base class and its
// context, with only the members the desktop app's installer class uses.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Configuration.Install
{
    /// <summary>
    /// What the installation was started with. Parameters holds the command line's name=value
    /// pairs (for example /TARGETDIR=C:\App\); names are looked up case-insensitively.
    /// </summary>
    public class InstallContext
    {
        public InstallContext()
            : this(null, null)
        {
        }

        public InstallContext(string logFilePath, string[] commandLine)
        {
            Parameters = ParseCommandLine(commandLine);
            if (!string.IsNullOrEmpty(logFilePath) && !Parameters.ContainsKey("logfile"))
            {
                Parameters["logfile"] = logFilePath;
            }
        }

        public StringDictionary Parameters { get; }

        /// <summary>
        /// Each argument is name=value, with an optional leading / or -; an argument without "="
        /// is kept with an empty value.
        /// </summary>
        private static StringDictionary ParseCommandLine(string[] commandLine)
        {
            StringDictionary parameters = new StringDictionary();
            if (commandLine == null)
            {
                return parameters;
            }

            foreach (string argument in commandLine)
            {
                if (string.IsNullOrWhiteSpace(argument))
                {
                    continue;
                }

                string trimmed = argument.TrimStart('/', '-');
                int separator = trimmed.IndexOf('=');
                string name = separator >= 0 ? trimmed.Substring(0, separator) : trimmed;
                string value = separator >= 0 ? trimmed.Substring(separator + 1) : string.Empty;
                if (name.Length > 0)
                {
                    parameters[name] = value;
                }
            }
            return parameters;
        }
    }

    /// <summary>
    /// Base of an installer class. The host sets Context and then calls Commit once the
    /// installation has succeeded.
    /// </summary>
    public class Installer : Component
    {
        public InstallContext Context { get; set; }

        /// <summary>
        /// Completes the installation. savedState is the state the install step kept; null means
        /// that step did not run or its state was lost.
        /// </summary>
        public virtual void Commit(IDictionary savedState)
        {
            if (savedState == null)
            {
                throw new ArgumentException("The saved state dictionary is null.", nameof(savedState));
            }
        }
    }
}
