using System;
using System.Security.Permissions;

namespace Microsoft.Win32
{
    /// <summary>
    /// Provides data for the <see cref="SystemEvents.PowerModeChanged"/> event.
    /// </summary>
    public class PowerModeChangedEventArgs
    {

        /// <summary>
        /// Gets the system power mode to which the system is changing.
        /// </summary>
        /// <value>
        /// A <see cref="PowerModes"/> value.
        /// </value>
        public PowerModes Mode { get; set; }
    }

    /// <summary>Provides access to system event notifications.</summary>
    public static class SystemEvents
    {
        /// <summary>
        /// Occurs when the user suspends or resumes the system.
        /// </summary>
        public static event EventHandler<PowerModeChangedEventArgs> PowerModeChanged;

    }
}
