using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class Connection
    {
        /// <summary>
        /// The name of the SVG icon of the entry's kind (of its first data kind for a data entry).
        /// </summary>
        public string GetSvgName()
        {
            return ConnectionType == ConnectionType.DataEntry
                ? ImageManager.GetDefaultSvgName(DataEntry)
                : ImageManager.GetDefaultSvgName(ConnectionType, ConnectionSubType);
        }
    }
}
