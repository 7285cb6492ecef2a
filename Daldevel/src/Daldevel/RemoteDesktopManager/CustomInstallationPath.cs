/*
 * Stores a named installation path for XML serialization. XmlAnyElement keeps elements the class
 * does not recognize, so reading and writing the XML back does not drop them.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager
{
    [Serializable]
    [XmlSerializerAssembly("Core.XmlSerializers")]
    public class CustomInstallationPath
    {
        public CustomInstallationPath()
        {
            Name = string.Empty;
            Path = string.Empty;
        }

        [DefaultValue("")]
        public string Name { get; set; }

        [DefaultValue("")]
        public string Path { get; set; }

        [XmlAnyElement()]
        public XmlElement[] UnknownProperties { get; set; }
    }
}
