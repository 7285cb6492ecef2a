namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a privileged account entry (<see cref="Connection.PAM"/>): its kind, provider, heartbeat and password rotation.</summary>
    [Serializable]
    public class PamConnection
    {
        public string PamType { get; set; } = string.Empty;

        public string ConnectionSubType { get; set; } = string.Empty;

        public string AnyIdentityTemplateID { get; set; } = string.Empty;

        public Guid? ProviderId { get; set; }

        public string ProviderName { get; set; } = string.Empty;

        public DateTime? LastHeartbeatDateTime { get; set; }

        public bool LastHeartbeatSuccessful { get; set; }

        /// <summary>Whether the password is reset every <see cref="ScheduleFrequency"/> <see cref="ScheduleFrequencyUnit"/>s.</summary>
        public Daldevel.Server.Managers.Pam.Enums.ResetPasswordScheduleMode ResetPasswordScheduleMode { get; set; }

        /// <summary>How many <see cref="ScheduleFrequencyUnit"/>s pass between two password resets.</summary>
        public int ScheduleFrequency { get; set; }

        public PamResetPasswordFrequencyUnit ScheduleFrequencyUnit { get; set; }
    }
}
