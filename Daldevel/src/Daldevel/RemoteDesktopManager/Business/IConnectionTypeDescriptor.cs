using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What every entry type registry (sessions, documents, data entries, groups, credentials,
    /// contacts, session tools, synchronizers, VPNs) tells about one of its kinds.
    /// </summary>
    public interface IConnectionTypeDescriptor
    {
        string Name { get; }

        /// <summary>
        /// The stable text id of the kind, used for default type templates and excluded types.
        /// </summary>
        string TypeID { get; }

        /// <summary>
        /// The enum value of the kind, boxed; the support tables are keyed on it.
        /// </summary>
        object TypeValue { get; }

        string SubType { get; }

        string SvgName { get; }

        Managers.ImagePaletteType ImagePaletteType { get; }

        Image DefaultLargeImage { get; }

        Image DefaultSmallImage { get; }

        InstallationPathInfo[] InstallationPathInfos { get; }

        Image GetLargeImage(string connectionSubType);

        Image GetSmallImage(string connectionSubType);
    }
}
