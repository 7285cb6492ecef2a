#pragma warning disable 1591

using System;

namespace Hub.Core {
	/// <summary>
	///  A base resource class for managing static references of device resources like Fonts.
	/// </summary>
	/// <remarks>
	///  The Resource class provides static reference to these resources.
	/// </remarks>
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class ConnectionTypeExtentions
    {
        public static Hub.Clients.EntryType ToEntryType(this ConnectionType connectionType)
        {
            return connectionType switch
            {
                ConnectionType.FileTransferClient => Hub.Clients.EntryType.FileTransferProtocol,
                ConnectionType.WebBrowser => Hub.Clients.EntryType.WebBrowser,
                ConnectionType.NetworkRemoteDesktop => Hub.Clients.EntryType.RemoteDesktopProtocol,
                ConnectionType.Pam => Hub.Clients.EntryType.PAM,
                ConnectionType.SSHShell => Hub.Clients.EntryType.Shell,
                _ => Hub.Clients.EntryType.Unknown
            };
        }

        public static Hub.Clients.PAMEntryMetadata? ToPAMEntryMetada(this Connection connection)
        {
            if (connection.ConnectionType != ConnectionType.Pam)
                return null;

            return new Hub.Clients.PAMEntryMetadata
            {
                LastHeartbeatDateTime = connection.PAM.LastHeartbeatDateTime,
                LastHeartbeatSuccessful = connection.PAM.LastHeartbeatSuccessful,
                PasswordRotationSchedule = connection.PAM.ResetPasswordScheduleMode == Server.Managers.Pam.Enums.ResetPasswordScheduleMode.ResetPasswordPeriodically ? connection.PAM.PasswordRotationScheduleToTimeSpan() : null,
            };
        }

        public static TimeSpan PasswordRotationScheduleToTimeSpan(this PamConnection pamConnection)
        {
            return pamConnection.ScheduleFrequencyUnit switch
            {
                PamResetPasswordFrequencyUnit.Days => TimeSpan.FromDays(pamConnection.ScheduleFrequency),
                PamResetPasswordFrequencyUnit.Hours => TimeSpan.FromHours(pamConnection.ScheduleFrequency),
                PamResetPasswordFrequencyUnit.Minutes => TimeSpan.FromMinutes(pamConnection.ScheduleFrequency),
            };
        }
    }
}
