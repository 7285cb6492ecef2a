using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>What an entry runs around its session (<see cref="Connection.Events"/>): one event per moment, Wake-on-LAN, port knocks and the typing macro.</summary>
    [Serializable]
    public class ConnectionEvents
    {
        public ConnectionEventInfo BeforeConnection { get; set; } = new ConnectionEventInfo();

        public ConnectionEventInfo AfterConnection { get; set; } = new ConnectionEventInfo();

        public ConnectionEventInfo BeforeDisconnection { get; set; } = new ConnectionEventInfo();

        public ConnectionEventInfo AfterDisconnection { get; set; } = new ConnectionEventInfo();

        [XmlIgnore]
        public ConnectionEventType BeforeConnectionEvent
        {
            get => BeforeConnection.EventType;
            set => BeforeConnection.EventType = value;
        }

        [XmlIgnore]
        public ConnectionEventType AfterConnectionEvent
        {
            get => AfterConnection.EventType;
            set => AfterConnection.EventType = value;
        }

        [XmlIgnore]
        public ConnectionEventType BeforeDisconnectionEvent
        {
            get => BeforeDisconnection.EventType;
            set => BeforeDisconnection.EventType = value;
        }

        [XmlIgnore]
        public ConnectionEventType AfterDisconnectionEvent
        {
            get => AfterDisconnection.EventType;
            set => AfterDisconnection.EventType = value;
        }

        /// <summary>The message shown before the session opens; empty for none.</summary>
        public string BeforeConnectionPromptMessage { get; set; } = string.Empty;

        /// <summary>True when the message is shown just before connecting rather than when the entry is opened.</summary>
        public bool BeforeConnectionPromptMessageLate { get; set; }

        public BeforeConnectionPowerOnMode BeforeConnectionPowerOnMode { get; set; }

        /// <summary>How many more times the port is probed after a Wake-on-LAN.</summary>
        public int BeforeConnectionWOLRetryCount { get; set; } = 3;

        /// <summary>The time out of one probe, in milliseconds.</summary>
        public int BeforeConnectionWOLPortScanTimeout { get; set; } = 5000;

        public PortKnockInfo[] BeforeConnectionPortKnocks { get; set; }

        public PortKnockInfo[] AfterDisconnectionPortKnocks { get; set; }

        public bool AfterConnectionTypingMacroEnabled { get; set; }

        public AfterConnectionMacroMode AfterConnectionMode { get; set; }

        public string AfterConnectionTypingMacro { get; set; } = string.Empty;

        public string AfterConnectionTypingMacroID { get; set; } = string.Empty;

        /// <summary>Seconds before the typing macro starts.</summary>
        public int AfterConnectionTypingMacroInitialDelay { get; set; }

        /// <summary>
        /// The event run before connecting. A late prompt message with no event of its own is
        /// returned as a prompt event unless <paramref name="ignoreLatePrompt"/> is set.
        /// </summary>
        public ConnectionEventInfo GetBeforeConnectEvent(bool ignoreLatePrompt)
        {
            if (!ignoreLatePrompt && BeforeConnectionPromptMessageLate && !string.IsNullOrEmpty(BeforeConnectionPromptMessage)
                && BeforeConnection.EventType == ConnectionEventType.None)
            {
                return new ConnectionEventInfo { EventType = ConnectionEventType.Prompt, PromptMessage = BeforeConnectionPromptMessage };
            }

            return BeforeConnection;
        }

        public ConnectionEventInfo GetAfterConnectEvent() => AfterConnection;

        public ConnectionEventInfo GetBeforeDisconnectEvent() => BeforeDisconnection;

        public ConnectionEventInfo GetAfterDisconnectEvent() => AfterDisconnection;
    }
}
