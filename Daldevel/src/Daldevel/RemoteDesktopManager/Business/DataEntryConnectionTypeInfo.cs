/*
 * Records one kind of a data entry together with its sub type. DataEntryConnection keeps a list of
 * these, so an entry can hold several kinds at once.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>One kind of a data entry, with its sub type.</summary>
    [Serializable]
    public class DataEntryConnectionTypeInfo
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the kind list.
        /// </summary>
        public DataEntryConnectionTypeInfo()
        {
        }

        public DataEntryConnectionTypeInfo(DataEntryConnectionType dataEntryConnectionType, string subConnectionType)
        {
            DataEntryConnectionType = dataEntryConnectionType;
            // A null sub type is stored as an empty string.
            SubConnectionType = subConnectionType ?? string.Empty;
        }

        public DataEntryConnectionType DataEntryConnectionType { get; set; }

        public string SubConnectionType { get; set; } = string.Empty;
    }
}
