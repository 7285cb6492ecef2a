using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A custom field of an entry; the value of a hidden field is kept protected.</summary>
    [Serializable]
    public class CustomFieldEntity
    {
        public string CustomFieldTitle { get; set; } = string.Empty;

        public bool CustomFieldHidden { get; set; }

        public CustomFieldType CustomFieldType { get; set; }

        public string CustomFieldValue { get; set; } = string.Empty;

        /// <summary>The protected value of a hidden field; this is what is stored.</summary>
        public string SafeCustomFieldValue { get; set; } = string.Empty;

        /// <summary>The value of a hidden field in clear.</summary>
        [XmlIgnore]
        public string CustomFieldValueSensitive
        {
            get => Connection.Unprotect(SafeCustomFieldValue);
            set => SafeCustomFieldValue = Connection.Protect(value);
        }

        /// <summary>A marker for the caller (e.g. the field's position); not stored.</summary>
        [XmlIgnore]
        public object Tag { get; set; }

        public string GetCustomFieldValueOrSensitive()
        {
            return CustomFieldHidden ? CustomFieldValueSensitive : CustomFieldValue;
        }

        /// <summary>Stores <paramref name="value"/> protected for a hidden field, in clear otherwise.</summary>
        public void SetCustomFieldValueOrSensitive(string value)
        {
            if (CustomFieldHidden)
            {
                CustomFieldValueSensitive = value;
                CustomFieldValue = string.Empty;
            }
            else
            {
                CustomFieldValue = value ?? string.Empty;
                SafeCustomFieldValue = string.Empty;
            }
        }
    }
}
