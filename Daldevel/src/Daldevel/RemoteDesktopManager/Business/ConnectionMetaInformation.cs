namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The information fields of an entry (<see cref="Connection.MetaInformation"/>): asset, contact, tags and password history.</summary>
    [Serializable]
    public class ConnectionMetaInformation
    {
        public ContactConnectionType ContactType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        /// <summary>The tags, separated by spaces.</summary>
        public string Keywords { get; set; } = string.Empty;

        public DateTime? Expiration { get; set; }

        public string MAC { get; set; } = string.Empty;

        public string ServerHomePageUrl { get; set; } = string.Empty;

        public string ServerRemoteManagementUrl { get; set; } = string.Empty;

        public string OwnerText { get; set; } = string.Empty;

        public string ResourceText { get; set; } = string.Empty;

        public string Site { get; set; } = string.Empty;

        public string Room { get; set; } = string.Empty;

        public string Floor { get; set; } = string.Empty;

        public string Rack { get; set; } = string.Empty;

        public string RackUnit { get; set; } = string.Empty;

        public string Blade { get; set; } = string.Empty;

        public string BladeDetails { get; set; } = string.Empty;

        public string CustomField1Title { get; set; } = string.Empty;

        public bool CustomField1Hidden { get; set; }

        public string CustomField1Value { get; set; } = string.Empty;

        /// <summary>The protected value of custom field 1 when it is hidden.</summary>
        public string SafeCustomField1Value { get; set; } = string.Empty;

        public string GetCustomField1ValueOrSensitive() => CustomField1Hidden ? Connection.Unprotect(SafeCustomField1Value) : CustomField1Value;

        public string CustomField2Title { get; set; } = string.Empty;

        public bool CustomField2Hidden { get; set; }

        public string CustomField2Value { get; set; } = string.Empty;

        /// <summary>The protected value of custom field 2 when it is hidden.</summary>
        public string SafeCustomField2Value { get; set; } = string.Empty;

        public string GetCustomField2ValueOrSensitive() => CustomField2Hidden ? Connection.Unprotect(SafeCustomField2Value) : CustomField2Value;

        public string CustomField3Title { get; set; } = string.Empty;

        public bool CustomField3Hidden { get; set; }

        public string CustomField3Value { get; set; } = string.Empty;

        /// <summary>The protected value of custom field 3 when it is hidden.</summary>
        public string SafeCustomField3Value { get; set; } = string.Empty;

        public string GetCustomField3ValueOrSensitive() => CustomField3Hidden ? Connection.Unprotect(SafeCustomField3Value) : CustomField3Value;

        public string CustomField4Title { get; set; } = string.Empty;

        public bool CustomField4Hidden { get; set; }

        public string CustomField4Value { get; set; } = string.Empty;

        /// <summary>The protected value of custom field 4 when it is hidden.</summary>
        public string SafeCustomField4Value { get; set; } = string.Empty;

        public string GetCustomField4ValueOrSensitive() => CustomField4Hidden ? Connection.Unprotect(SafeCustomField4Value) : CustomField4Value;

        public string CustomField5Title { get; set; } = string.Empty;

        public bool CustomField5Hidden { get; set; }

        public string CustomField5Value { get; set; } = string.Empty;

        /// <summary>The protected value of custom field 5 when it is hidden.</summary>
        public string SafeCustomField5Value { get; set; } = string.Empty;

        public string GetCustomField5ValueOrSensitive() => CustomField5Hidden ? Connection.Unprotect(SafeCustomField5Value) : CustomField5Value;

        /// <summary>The custom fields after the first five.</summary>
        public CustomFieldEntity[] CustomFieldEntities { get; set; }

        public string OTPRecoveryCodes { get; set; } = string.Empty;

        /// <summary>True or False overrides the option that allows a session to be opened more than once.</summary>
        public DefaultBoolean AllowMultipleConnections { get; set; }

        public PasswordHistory[] PasswordHistory { get; set; }

        /// <summary>The protected form of the password history, as some data sources keep it.</summary>
        public string SafePasswordHistory { get; set; } = string.Empty;

        /// <summary>True when any information field is filled in.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool HasInformation =>
            !string.IsNullOrEmpty(Keywords) || Expiration != null || !string.IsNullOrEmpty(MAC)
            || !string.IsNullOrEmpty(ServerHomePageUrl) || !string.IsNullOrEmpty(ServerRemoteManagementUrl)
            || !string.IsNullOrEmpty(OwnerText) || !string.IsNullOrEmpty(ResourceText) || !string.IsNullOrEmpty(Site)
            || !string.IsNullOrEmpty(Room) || !string.IsNullOrEmpty(Rack);

        /// <summary>A copy of the password history, or null when there is none.</summary>
        public List<PasswordHistory> ClonePasswordHistoryList()
        {
            return PasswordHistory?.Select(XmlCopy.Of).ToList();
        }

        public ConnectionMetaInformation Clone() => XmlCopy.Of(this);
    }
}
