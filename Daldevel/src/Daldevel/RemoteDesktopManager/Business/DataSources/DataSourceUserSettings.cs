/*
 * Settings travel as XML. ToXml writes the values through one shared serializer and marks the
 * written copy as offline or not. FromXml reads them back and answers empty input with empty
 * settings.
 */
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>The personal settings a user keeps in a data source, as name/value pairs.</summary>
    [Serializable]
    public class DataSourceUserSettings
    {
        /// <summary>
        /// Built once and shared by every instance, for both writing and reading.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DataSourceUserSettings));

        public DataSourceUserSetting[] Values { get; set; } = Array.Empty<DataSourceUserSetting>();

        /// <summary>Set on a copy written for the offline cache.</summary>
        public bool IsOfflineCopy { get; set; }

        public string ToXml(bool forOffline)
        {
            // The copy shares this instance's Values array but carries its own flag, so writing an
            // offline copy leaves this object's IsOfflineCopy unchanged.
            var copy = new DataSourceUserSettings { Values = Values, IsOfflineCopy = forOffline };
            using var writer = new StringWriter();
            serializer.Serialize(writer, copy);
            return writer.ToString();
        }

        public static DataSourceUserSettings FromXml(string xml)
        {
            // Null, empty or whitespace-only XML gives settings with no values, where parsing
            // would otherwise fail.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new DataSourceUserSettings();
            }

            using var reader = new StringReader(xml);
            return (DataSourceUserSettings)serializer.Deserialize(reader);
        }
    }

    [Serializable]
    public class DataSourceUserSetting
    {
        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
