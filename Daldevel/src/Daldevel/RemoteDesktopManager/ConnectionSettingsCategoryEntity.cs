/*
 * Describes one category of connection settings, serialized to XML through a pregenerated
 * serializer assembly. Name and Category identify the category, and IsAdvancedUI and
 * IsCustomizable are flags stored with it. The DefaultValue attributes let the XML serializer
 * leave out properties that still hold those defaults. IsManagementToolsCategory is computed from
 * Category and marked XmlIgnore, so it is never written.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace Daldevel.RemoteDesktopManager
{
    [Serializable]
    [XmlSerializerAssembly("Services.XmlSerializers")]
    public class ConnectionSettingsCategoryEntity
    {
        public ConnectionSettingsCategoryEntity()
        {
            // Matches the DefaultValue attributes, so a freshly constructed entity serializes with
            // no property elements.
            Category = ConnectionSettingsCategory.None;
            Name = String.Empty;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one makes the category customizable unless
        /// told otherwise.
        /// </summary>
        public ConnectionSettingsCategoryEntity(ConnectionSettingsCategory category, string name, bool advanced, bool customizable = true)
        {
            Category = category;
            Name = name;
            IsAdvancedUI = advanced;
            IsCustomizable = customizable;
        }

        [XmlIgnore]
        public bool IsManagementToolsCategory
        {
            get
            {
                // True for exactly ten categories; every other value, including None, is false.
                return (Category == ConnectionSettingsCategory.RemoteDesktopManager || 
                    Category == ConnectionSettingsCategory.General || 
                    Category == ConnectionSettingsCategory.SessionHistory || 
                    Category == ConnectionSettingsCategory.SessionHistory2016 || 
                    Category == ConnectionSettingsCategory.ActiveSessions ||
                    Category == ConnectionSettingsCategory.RemoteManagement ||
                    Category == ConnectionSettingsCategory.ActiveDirectory ||
                    Category == ConnectionSettingsCategory.RemoteMonitoring ||
                    Category == ConnectionSettingsCategory.Vnc ||
                    Category == ConnectionSettingsCategory.WayDroid);
            }
        }

        [DefaultValue(false)]
        public bool IsAdvancedUI { get; set; }

        [DefaultValue(false)]
        public bool IsCustomizable { get; set; }

        [DefaultValue("")]
        public string Name { get; set; }

        [DefaultValue(ConnectionSettingsCategory.None)]
        public ConnectionSettingsCategory Category { get; set; }

        /// <summary>
        /// Only sets IsAdvancedUI; no node or type field is involved.
        /// </summary>
        public void SetNodeType(bool isAdvanced)
        {
            IsAdvancedUI = isAdvanced;
        }
    }
}
