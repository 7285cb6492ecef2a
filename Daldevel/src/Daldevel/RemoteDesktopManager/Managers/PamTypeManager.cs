using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>The kinds of privileged (PAM) accounts, by type name and sub type.</summary>
    public static class PamTypeManager
    {
        private static readonly List<PamTypeDescriptor> descriptors = new List<PamTypeDescriptor>();

        public static PamTypeDescriptor[] Descriptors
        {
            get
            {
                lock (descriptors)
                {
                    return descriptors.ToArray();
                }
            }
        }

        public static void Register(PamTypeDescriptor descriptor)
        {
            ArgumentNullException.ThrowIfNull(descriptor);
            lock (descriptors)
            {
                descriptors.Add(descriptor);
            }
        }

        /// <summary>
        /// The descriptor of the kind: a registered one matching the type and sub type (an
        /// "any identity" account also its template ID) first, else a general one for any named
        /// type; null for an account with no type.
        /// </summary>
        public static PamTypeDescriptor Find(string pamType, string connectionSubType, string anyIdentityTemplateID)
        {
            if (string.IsNullOrEmpty(pamType))
            {
                return null;
            }

            return Descriptors.FirstOrDefault(d => d.Matches(pamType, connectionSubType, anyIdentityTemplateID)) ?? new PamTypeDescriptor(pamType);
        }
    }

    /// <summary>A kind of PAM account, and what the overview export shows of such an entry.</summary>
    public class PamTypeDescriptor
    {
        public PamTypeDescriptor(string pamType, string connectionSubType = null, string anyIdentityTemplateID = null)
        {
            PamType = pamType;
            ConnectionSubType = connectionSubType;
            AnyIdentityTemplateID = anyIdentityTemplateID;
        }

        public string PamType { get; }

        /// <summary>Null matches every sub type.</summary>
        public string ConnectionSubType { get; }

        /// <summary>Null matches every template.</summary>
        public string AnyIdentityTemplateID { get; }

        public bool Matches(string pamType, string connectionSubType, string anyIdentityTemplateID)
        {
            return string.Equals(PamType, pamType, StringComparison.OrdinalIgnoreCase)
                && (ConnectionSubType == null || string.Equals(ConnectionSubType, connectionSubType, StringComparison.OrdinalIgnoreCase))
                && (AnyIdentityTemplateID == null || string.Equals(AnyIdentityTemplateID, anyIdentityTemplateID, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The account's provider, last heartbeat and password rotation schedule.</summary>
        public virtual OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var pam = connection.PAM;
            var rows = new List<OverviewRow>
            {
                new OverviewRow { ClassName = "PamType", Label = "Type", Value = pam.PamType },
                new OverviewRow { ClassName = "PamProvider", Label = "Provider", Value = pam.ProviderName }
            };
            if (pam.LastHeartbeatDateTime.HasValue)
            {
                rows.Add(new OverviewRow { ClassName = "PamLastHeartbeat", Label = "Last heartbeat", Value = FormatManager.FormatDateTime(pam.LastHeartbeatDateTime.Value.ToLocalTime()) + (pam.LastHeartbeatSuccessful ? string.Empty : " (failed)") });
            }

            if (pam.ScheduleFrequency > 0)
            {
                rows.Add(new OverviewRow { ClassName = "PamPasswordRotation", Label = "Password rotation", Value = $"{pam.ScheduleFrequency} {pam.ScheduleFrequencyUnit}" });
            }

            return rows.Where(r => !string.IsNullOrEmpty(r.Value)).ToArray();
        }
    }
}
