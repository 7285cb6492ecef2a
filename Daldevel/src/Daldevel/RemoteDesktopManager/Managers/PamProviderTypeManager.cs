using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>The kinds of PAM providers (the systems that manage privileged accounts), by type name and sub type.</summary>
    public static class PamProviderTypeManager
    {
        private static readonly List<PamProviderTypeDescriptor> descriptors = new List<PamProviderTypeDescriptor>();

        public static void Register(PamProviderTypeDescriptor descriptor)
        {
            ArgumentNullException.ThrowIfNull(descriptor);
            lock (descriptors)
            {
                descriptors.Add(descriptor);
            }
        }

        /// <summary>A registered descriptor matching the provider first, else a general one for any named type; null for no type.</summary>
        public static PamProviderTypeDescriptor Find(string pamType, string connectionSubType, string anyIdentityTemplateID)
        {
            if (string.IsNullOrEmpty(pamType))
            {
                return null;
            }

            lock (descriptors)
            {
                return descriptors.FirstOrDefault(d => d.Matches(pamType, connectionSubType, anyIdentityTemplateID)) ?? new PamProviderTypeDescriptor(pamType);
            }
        }
    }

    /// <summary>A kind of PAM provider, and what the overview export shows of such an entry.</summary>
    public class PamProviderTypeDescriptor : PamTypeDescriptor
    {
        public PamProviderTypeDescriptor(string pamType, string connectionSubType = null, string anyIdentityTemplateID = null)
            : base(pamType, connectionSubType, anyIdentityTemplateID)
        {
        }

        public override OverviewRow[] ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var provider = connection.PAMProvider;
            return new[]
            {
                new OverviewRow { ClassName = "PamProviderType", Label = "Type", Value = provider.PamType },
                new OverviewRow { ClassName = "PamProviderSubType", Label = "Sub type", Value = provider.ConnectionSubType }
            }.Where(r => !string.IsNullOrEmpty(r.Value)).ToArray();
        }
    }
}
