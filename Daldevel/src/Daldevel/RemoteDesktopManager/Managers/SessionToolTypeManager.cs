/*
 * Keeps a fixed registry of session tool descriptors and answers questions about session tools by
 * finding the descriptor that matches a tool type and subtype. The static constructor fills the
 * registry once, and nothing adds or removes descriptors after that. The lookup methods all go
 * through Find, so a missing descriptor turns into null, false or Never rather than an error.
 * Prepare builds a variable-substituted copy of a session tool for a target connection. Run hands
 * a tool to the runner that its descriptor creates.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SessionToolTypeManager
    {
        /// <summary>
        /// Shared by every lookup and written only by Load, which runs from the static constructor,
        /// so it is complete before any public member runs.
        /// </summary>
        private static readonly List<SessionToolConnectionTypeDescriptor> descriptors = new List<SessionToolConnectionTypeDescriptor>();

        static SessionToolTypeManager()
        {
            Load();
        }

        public static SessionToolConnectionTypeDescriptor[] Descriptors
        {
            // Returns a copy, so callers cannot add or remove registered descriptors.
            get { return descriptors.ToArray(); }
        }

        public static bool CanExecute(SessionToolConnectionType sessionToolConnectionType)
        {
            // Looks up the descriptor with no subtype, and Find treats a null subtype and an empty
            // one alike.
            return Find(sessionToolConnectionType, string.Empty).CanExecuteStandalone;
        }

        public static SessionToolConnectionTypeDescriptor Find(SessionToolConnectionType sessionToolConnectionType, string connectionSubType)
        {
            // Linear scan in registration order, so if two descriptors share a type and subtype,
            // the one Load added first wins.
            foreach (SessionToolConnectionTypeDescriptor descriptor in descriptors)
            {
                // Subtypes match case-insensitively, with null treated as empty: a descriptor
                // whose SubType is null matches a request for "", and "abc" matches "ABC".
                if ((descriptor.ConnectionType == sessionToolConnectionType) && (string.Equals(StringUtils.NullToEmpty(descriptor.SubType), StringUtils.NullToEmpty(connectionSubType), StringComparison.OrdinalIgnoreCase) == true))
                {
                    return descriptor;
                }
            }
            return null;
        }

        public static MacroScriptToolVisibility GetDefaultVisibility(Connection sessionToolConnection)
        {
            // A missing connection and an unregistered tool type both hide the tool with Never.
            if (sessionToolConnection == null)
            {
                return MacroScriptToolVisibility.Never;
            }

            SessionToolConnectionTypeDescriptor descriptor = SessionToolTypeManager.Find(sessionToolConnection.Tools.ConnectionType, sessionToolConnection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return MacroScriptToolVisibility.Never;
            }

            return descriptor.DefaultVisibility;
        }

        public static string GetNameID(SessionToolConnectionType connectionType, string connectionSubType)
        {
            // No separator is used: a type named A with subtype "B" gives "MacroScriptAB". A null
            // subtype adds nothing, because String.Concat treats null as empty.
            return String.Concat("MacroScript", connectionType.ToString(), connectionSubType);
        }

        public static QuickScriptMessage GetQuickScriptMessage(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }
            // Only MacroScript connections carry a quick script message; any other type, or an
            // unregistered tool, yields null.
            if (connection.ConnectionType != ConnectionType.MacroScript)
            {
                return null;
            }

            SessionToolConnectionTypeDescriptor descriptor = SessionToolTypeManager.Find(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return null;
            }

            return descriptor.GetQuickScriptMessage(connection);
        }

        public static string GetTypeID(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }
            return GetTypeID(connection.Tools.ConnectionType, connection.ConnectionSubType);
        }

        public static string GetTypeID(SessionToolConnectionType connectionType, string connectionSubType)
        {
            // Null and empty subtypes both give the bare type name; otherwise the subtype is
            // appended directly, so type A with subtype "B" gives "AB".
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return connectionType.ToString();
            }
            else
            {
                return connectionType.ToString() + connectionSubType;
            }
        }

        public static bool IsQuickScriptSupported(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }
            // Same gate as GetQuickScriptMessage: a connection that is not MacroScript never
            // supports quick scripts.
            if (connection.ConnectionType != ConnectionType.MacroScript)
            {
                return false;
            }

            SessionToolConnectionTypeDescriptor descriptor = SessionToolTypeManager.Find(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);

            if (descriptor == null)
            {
                return false;
            }

            return descriptor.IsQuickScriptSupported;
        }

        public static bool IsSupported(ToolConnection connection)
        {
            SessionToolConnectionTypeDescriptor descriptor = SessionToolTypeManager.Find(connection.ConnectionType, connection.ConnectionSubType);
            // Here a registered descriptor is not enough, and SupportManager must also accept it;
            // the overload below checks registration only.
            return descriptor != null && SupportManager.IsSupported(descriptor);
        }

        public static bool IsSupported(SessionToolConnectionType type, string subType)
        {
            return Find(type, subType) != null;
        }

        public static Connection Prepare(Connection sessionTool, Connection connection)
        {
            if (sessionTool == null)
            {
                return null;
            }

            // Captured from the original before serialization and restored onto the copy after the
            // copy is rebuilt from the string.
            ConnectionSubData subData = new ConnectionSubData(sessionTool);
            // Working on a serialized string lets variable substitution reach every serialized
            // field, and deserializing it yields a new Connection rather than editing sessionTool.
            string serializedSessionTool = SerializationManager.SaveObjectToString(sessionTool);
            // A tool with a legacy parent, or one that is a sub connection, first resolves its own
            // variables, passing the send-key password permission from SecurityManager. Only then
            // are the target connection's variables applied, with that flag set to true.
            if (sessionTool.ParentLegacy != null || sessionTool.IsSubConnection)
            {
                serializedSessionTool = VariableManager.ReplaceVariables(serializedSessionTool, sessionTool, 0, SecurityManager.AllowSendKeyPassword);
            }
            serializedSessionTool = VariableManager.ReplaceVariables(serializedSessionTool, connection, 0, true);

            Connection preparedSessionTool = SerializationManager.LoadObjectFromString<Connection>(serializedSessionTool);
            // Null is returned when deserialization fails, just as it is for a null sessionTool.
            if (preparedSessionTool == null)
            {
                return null;
            }

            subData.Restore(preparedSessionTool);
            // Credentials always come from the target connection and overwrite whatever
            // substitution produced.
            preparedSessionTool.Tools.UserName = connection.Tools.UserName;
            preparedSessionTool.Tools.Domain = connection.Tools.Domain;
            preparedSessionTool.Tools.Password = connection.Tools.Password;

            //dont mix id
            if (sessionTool.ParentLegacy != null)
            {
                preparedSessionTool.ID = sessionTool.ID;
            }

            return preparedSessionTool;
        }

        public static global::RemoteDesktopManager.AddOn.ToolExecuteResult Run(Connection sessionTool, Connection currentConnection)
        {
            // Returns null when the tool type is unregistered or its descriptor creates no runner;
            // otherwise it returns the runner's result unchanged.
            SessionToolConnectionTypeDescriptor descriptor = SessionToolTypeManager.Find(sessionTool.Tools.ConnectionType, sessionTool.Tools.ConnectionSubType);
            if (descriptor == null)
            {
                return null;
            }

            BaseSessionToolRunner runner = descriptor.CreateRunner();
            if (runner == null)
            {
                return null;
            }
            return runner.Execute(sessionTool, currentConnection);
        }

        private static void Load()
        {
            // Registration order decides which descriptor Find returns for a repeated type and
            // subtype; sixteen descriptors are added.
            descriptors.Add(new CommandLineSessionToolConnectionTypeDescriptor());
            descriptors.Add(new TemplateSessionToolConnectionTypeDescriptor());
            descriptors.Add(new PSExecSessionToolConnectionTypeDescriptor());
            descriptors.Add(new PowerShellSessionToolConnectionTypeDescriptor());
            descriptors.Add(new PowerShellLocalSessionToolConnectionTypeDescriptor());
            descriptors.Add(new VBScriptSessionToolConnectionTypeDescriptor());
            descriptors.Add(new MacroSessionToolConnectionTypeDescriptor());
            descriptors.Add(new JitbitMarcoRecorderSessionToolConnectionTypeDescriptor());
            descriptors.Add(new AutoITSessionToolConnectionTypeDescriptor());
            descriptors.Add(new AutoHotKeySessionToolConnectionTypeDescriptor());
            descriptors.Add(new WaspSessionToolConnectionTypeDescriptor());
            descriptors.Add(new WMISessionToolConnectionTypeDescriptor());
            descriptors.Add(new DatabaseQuerySessionToolConnectionTypeDescriptor()); 
            descriptors.Add(new AppleScriptSessionToolConnectionTypeDescriptor());
            descriptors.Add(new SSHCommandLineSessionToolConnectionTypeDescriptor());
            descriptors.Add(new ReportSessionToolConnectionTypeDescriptor());
        }
    }
}
