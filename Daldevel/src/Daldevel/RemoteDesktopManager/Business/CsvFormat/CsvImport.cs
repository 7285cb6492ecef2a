using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.CsvFormat
{
    /// <summary>
    /// Reads entries from a CSV file whose first line names the columns, as the CSV export writes
    /// them (ConnectionType, ConnectionSubType, SubMode, Name, Group, Description, Keywords,
    /// Expiration, Host, Port, UserName, Domain, Password; other columns are ignored). Column
    /// names are matched without regard to case.
    /// </summary>
    public static class CsvImport
    {
        /// <summary>
        /// Adds one entry per data line to <paramref name="connections"/>, each a copy of
        /// <paramref name="defaultValue"/> when given, placed under <paramref name="destGroup"/>.
        /// Returns false with <paramref name="errorMessage"/> set when the file is missing, empty
        /// or has no usable column.
        /// </summary>
        public static bool ImportFromCsv(string fileName, string destGroup, Connection defaultValue, ref string errorMessage, List<Connection> connections)
        {
            var invalidFileMessage = string.Format(MsgResources.TheFileXisEmptyOrInvalid, Path.GetFileName(fileName ?? string.Empty));
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName) || connections == null)
            {
                errorMessage = invalidFileMessage;
                return false;
            }

            var records = Csv.Parse(File.ReadAllText(fileName));
            if (records.Count < 2)
            {
                errorMessage = invalidFileMessage;
                return false;
            }

            var columns = records[0].Select(c => c.Trim()).ToArray();
            int Column(string name) => Array.FindIndex(columns, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));

            int type = Column("ConnectionType"), subType = Column("ConnectionSubType"), subMode = Column("SubMode");
            int name = Column("Name"), group = Column("Group"), description = Column("Description");
            int keywords = Column("Keywords"), expiration = Column("Expiration"), host = Column("Host");
            int port = Column("Port"), userName = Column("UserName"), domain = Column("Domain"), password = Column("Password");

            if (name < 0 && host < 0)
            {
                errorMessage = invalidFileMessage;
                return false;
            }

            var added = 0;
            foreach (var record in records.Skip(1))
            {
                string Value(int index) => index >= 0 && index < record.Length ? record[index].Trim() : string.Empty;

                if (string.IsNullOrEmpty(Value(name)) && string.IsNullOrEmpty(Value(host)))
                {
                    continue;
                }

                var connection = defaultValue != null ? defaultValue.Clone() : new Connection();
                connection.ID = Guid.NewGuid();

                if (TryGetConnectionType(Value(type), out var connectionType, out var descriptorSubType))
                {
                    connection.ConnectionType = connectionType;
                    connection.ConnectionSubType = descriptorSubType ?? connection.ConnectionSubType;
                }
                if (subType >= 0)
                {
                    connection.ConnectionSubType = Value(subType);
                }
                if (int.TryParse(Value(subMode), NumberStyles.Integer, CultureInfo.InvariantCulture, out var mode))
                {
                    connection.SubMode = mode;
                }

                if (host >= 0)
                {
                    connection.Host = Value(host);
                }
                if (int.TryParse(Value(port), NumberStyles.Integer, CultureInfo.InvariantCulture, out var hostPort))
                {
                    connection.HostPort = hostPort;
                }
                if (userName >= 0)
                {
                    connection.HostUserName = Value(userName);
                }
                if (domain >= 0)
                {
                    connection.HostDomain = Value(domain);
                }
                if (!string.IsNullOrEmpty(Value(password)))
                {
                    connection.HostPassword = Value(password);
                }

                connection.Name = string.IsNullOrEmpty(Value(name)) ? connection.Host : Value(name);
                connection.Group = CombineGroup(destGroup, Value(group));

                if (description >= 0)
                {
                    connection.Description = Value(description);
                }
                if (keywords >= 0)
                {
                    connection.MetaInformation.Keywords = Value(keywords);
                }
                if (DateTime.TryParse(Value(expiration), CultureInfo.CurrentCulture, DateTimeStyles.None, out var expirationDate))
                {
                    connection.MetaInformation.Expiration = expirationDate;
                }

                connections.Add(connection);
                added++;
            }

            if (added == 0)
            {
                errorMessage = invalidFileMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The destination folder with the line's folder below it, joined with a backslash.
        /// </summary>
        private static string CombineGroup(string destGroup, string group)
        {
            if (string.IsNullOrEmpty(destGroup))
            {
                return group ?? string.Empty;
            }

            return string.IsNullOrEmpty(group) ? destGroup : destGroup.TrimEnd('\\') + "\\" + group.TrimStart('\\');
        }

        /// <summary>
        /// The kind named in the ConnectionType column: an entry type name (as in "RDPConfigured")
        /// or the display name of a registered kind (as the export writes it).
        /// </summary>
        private static bool TryGetConnectionType(string value, out ConnectionType connectionType, out string connectionSubType)
        {
            connectionSubType = null;
            if (string.IsNullOrEmpty(value))
            {
                connectionType = default;
                return false;
            }

            if (Enum.TryParse(value, true, out connectionType) && !int.TryParse(value, out _))
            {
                return true;
            }

            var descriptor = ConnectionTypeManager.Descriptors.FirstOrDefault(d => string.Equals(d.Name, value, StringComparison.OrdinalIgnoreCase));
            if (descriptor == null)
            {
                return false;
            }

            connectionType = descriptor.ConnectionType;
            connectionSubType = descriptor.SubType;
            return true;
        }
    }
}
