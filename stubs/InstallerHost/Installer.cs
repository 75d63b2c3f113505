// Stand-in for the installer host (System.Configuration.Install): the installer base class and its
// context, with only the members the desktop app's installer class uses.
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace System.Configuration.Install
{
    /// <summary>
    /// What the installation was started with. Parameters holds the command line's name=value
    /// pairs (for example TARGETDIR=C:\App\), which the host fills; names are looked up
    /// case-insensitively.
    /// </summary>
    public class InstallContext
    {
        public StringDictionary Parameters { get; } = new StringDictionary();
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
