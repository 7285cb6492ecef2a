/*
 * Holds the catalog metadata of one add-on as an object that supports data binding and XML
 * serialization. Each property backed by a field raises PropertyChanged through
 * NotifyPropertyChanged when it is set. DefaultValue attributes let XmlSerializer omit values that
 * equal their defaults, and the constructor sets the fields to those same defaults, so an omitted
 * element deserializes to the same value. XmlIgnore marks state that exists only at run time, such
 * as the installed version, status, images, owner and SVG name, which is never written out.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{

    [Obfuscation]
    public class AddOnInfo : INotifyPropertyChanged, ISvgNameAndImagePaletteType
    {
        private Guid addOnID;
        private string applicationTag;
        private string author;
        private string authorEmail;
        private bool autoInstall;
        private string binairiesUrl;
        private string changeHistory;
        private string description;
        private string fileName;
        private bool isEnterpriseOnly;
        private string languageID;
        private string lastVersion;
        private DateTime lastVersionDate;
        private string lastVersionDescription;
        private string name;
        private Guid ownerID;
        private string sourcesUrl;
        private string supportUrl;
        private AddOnType type;
        private AddOnVersionStatus versionStatus;
        private string webSiteUrl;

        /// <summary>
        /// String fields start as empty strings rather than null, to match their DefaultValue("").
        /// Guid, DateTime and enum fields keep their zero values: Guid.Empty, DateTime.MinValue,
        /// Unknown and Default.
        /// </summary>
        public AddOnInfo()
        {
            binairiesUrl = string.Empty;
            author = string.Empty;

            // True to match DefaultValue(true) on AutoInstall, so a serialized entry with no
            // AutoInstall element reads back as true.
            autoInstall = true;
            isEnterpriseOnly = false;

            applicationTag = string.Empty;
            authorEmail = string.Empty;
          
            supportUrl = string.Empty;
            description = string.Empty;
            fileName = string.Empty;
          
            lastVersion = string.Empty;
         
            lastVersionDescription = string.Empty;
            changeHistory = string.Empty;
            // Matches the DefaultValue("EN") on LanguageID, so an omitted value reads back as EN.
            languageID = "EN";

            InstalledVersion = string.Empty;

            name = string.Empty;
            sourcesUrl = string.Empty;
            webSiteUrl = string.Empty;
        }


        public event PropertyChangedEventHandler PropertyChanged;


        public Guid AddOnID
        {
            get => addOnID;
            // Raises PropertyChanged on every assignment, even when the value has not changed; the
            // other setters that use backing fields work the same way.
            set
            {
                addOnID = value;
                NotifyPropertyChanged("AddOnID");
            }
        }

        [DefaultValue("")]
        public string ApplicationTag
        {
            get => applicationTag;
            set
            {
                applicationTag = value;
                NotifyPropertyChanged("ApplicationTag");
            }
        }

        [DefaultValue("")]
        public string Author
        {
            get => author;
            set
            {
                author = value;
                NotifyPropertyChanged("Author");
            }
        }

        [DefaultValue("")]
        public string AuthorEmail
        {
            get => authorEmail;
            set
            {
                authorEmail = value;
                NotifyPropertyChanged("AuthorEmail");
            }
        }

        [DefaultValue(true)]
        public bool AutoInstall
        {
            get => autoInstall;
            set
            {
                autoInstall = value;
                NotifyPropertyChanged("AutoInstall");
            }
        }

        [DefaultValue("")]
        public string BinairiesUrl
        {
            get => binairiesUrl;
            set
            {
                binairiesUrl = value;
                NotifyPropertyChanged("BinairiesUrl");
            }
        }


        [DefaultValue("")]
        public string ChangeHistory
        {
            get => changeHistory;
            set
            {
                changeHistory = value;
                NotifyPropertyChanged("ChangeHistory");
            }
        }

        [DefaultValue("")]
        public string Description
        {
            get => description;
            set
            {
                description = value;
                NotifyPropertyChanged("Description");
            }
        }


        [DefaultValue("")]
        public string FileName
        {
            get => fileName;
            set
            {
                fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }

        [XmlIgnore]
        public ImagePaletteType ImagePaletteType => Type == AddOnType.VpnAddOn ? ImagePaletteType.VpnApplication : ImagePaletteType.MacroOrTool;

        [XmlIgnore]
        public string InstalledVersion { get; set; }

        /// <summary>
        /// IsDeprecated and IsIntegrated are auto-properties: they raise no change notification,
        /// and having no DefaultValue, they are always serialized.
        /// </summary>
        public bool IsDeprecated { get; set; }

        [DefaultValue(false)]
        public bool IsEnterpriseOnly
        {
            get => isEnterpriseOnly;
            // The event here carries the name "EnterpriseOnly", so a listener must match that
            // string and not the property name.
            set
            {
                isEnterpriseOnly = value;
                NotifyPropertyChanged("EnterpriseOnly");
            }
        }

        [DefaultValue("EN")]
        public string LanguageID
        {
            get => languageID;
            set
            {
                languageID = value;
                NotifyPropertyChanged("LanguageID");
            }
        }

        [DefaultValue("")]
        public string LastVersion
        {
            get => lastVersion;
            set
            {
                lastVersion = value;
                NotifyPropertyChanged("LastVersion");
            }
        }

        public bool IsIntegrated { get; set; }

        /// <summary>
        /// Has no DefaultValue, so it is always written; an entry that never had it set serializes
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastVersionDate
        {
            get => lastVersionDate;
            set
            {
                lastVersionDate = value;
                NotifyPropertyChanged("LastVersionDate");
            }
        }

        [XmlIgnore]
        public string LastVersionDateStr => lastVersionDate.ToShortDateString();

        [DefaultValue("")]
        public string LastVersionDescription
        {
            get => lastVersionDescription;
            set
            {
                lastVersionDescription = value;
                NotifyPropertyChanged("LastVersionDescription");
            }
        }

        [DefaultValue("")]
        public string Name
        {
            get => name;
            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [XmlIgnore] public Image NewImage { get; set; }

        /// <summary>
        /// Is excluded from XML like the other run-time fields, but unlike the auto-properties it
        /// still raises a change notification.
        /// </summary>
        [XmlIgnore]
        public Guid OwnerID
        {
            get => ownerID;
            set
            {
                ownerID = value;
                NotifyPropertyChanged("OwnerID");
            }
        }


        [DefaultValue("")]
        public string SourcesUrl
        {
            get => sourcesUrl;
            set
            {
                sourcesUrl = value;
                NotifyPropertyChanged("SourcesUrl");
            }
        }

        [XmlIgnore]
        public AddOnStatus Status { get; set; }

        /// <summary>
        /// StatusDescription and TypeDescription always return an empty string; as properties with
        /// only a getter, XmlSerializer does not write them.
        /// </summary>
        public string StatusDescription => string.Empty;

        [XmlIgnore]
        public Image StatusImage { get; set; }


        [DefaultValue("")]
        public string SupportUrl
        {
            get => supportUrl;
            set
            {
                supportUrl = value;
                NotifyPropertyChanged("SupportUrl");
            }
        }

        [XmlIgnore]
        public string SvgName { get; set; }

        /// <summary>
        /// Trims the name, replaces each space with an underscore and appends ".zip", so " My Add
        /// On " gives "My_Add_On.zip" and an empty name gives ".zip". A null Name throws a
        /// NullReferenceException.
        /// </summary>
        public string TrackPageView => Name.Trim().Replace(" ", "_") + ".zip";

        public AddOnType Type
        {
            get => type;
            set
            {
                type = value;
                NotifyPropertyChanged("Type");
            }
        }

        public string TypeDescription => string.Empty;

        public AddOnVersionStatus VersionStatus
        {
            get => versionStatus;
            set
            {
                versionStatus = value;
                NotifyPropertyChanged("VersionStatus");
            }
        }

        [DefaultValue("")]
        public string WebSiteUrl
        {
            get => webSiteUrl;
            set
            {
                webSiteUrl = value;
                NotifyPropertyChanged("WebSiteUrl");
            }
        }

        /// <summary>
        /// Checks for subscribers before raising the event. It is protected so that subclasses can
        /// raise notifications for their own properties.
        /// </summary>
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        public enum AddOnStatus
        {
            Unknown = 0,
            Available = 1,
            Installed = 2,
            Outdated = 3,
            Uninstalled = 4
        }

        /// <summary>
        /// The values are implicit, 0 to 9 in declaration order, so inserting an entry shifts the
        /// numbers of the ones after it; XmlSerializer writes enum members by name.
        /// </summary>
        public enum AddOnType
        {
            Unknown,
            SessionAddOn,
            VpnAddOn,
            ImportAddOn,
            SessionToolAddOn,
            ApplicationToolAddOn,
            DatasourceAddOn,
            DataEntryAddOn,
            CustomAddOn,
            LanguageAddOn
        }

        public enum AddOnVersionStatus
        {
            Default = 0,
            New = 1,
            Updated = 2
        }
    }
}
