using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the document kinds. Filter holds the file extensions of the kind, without dot.
    /// </summary>
    public abstract class DocumentTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract DocumentConnectionType ConnectionType { get; }

        public abstract string[] Filter { get; }

        public override object TypeValue => ConnectionType;

        public override string TypeID => DocumentTypeManager.GetTypeID(ConnectionType, SubType);

        public override string SvgName => SvgNames.Document;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Document;

        /// <summary>
        /// The first extension of the filter, with its dot; empty when the kind has none.
        /// </summary>
        public string DefaultExtension => Filter.Length == 0 ? string.Empty : "." + Filter[0];

        /// <summary>
        /// Shown inside the application (editors and viewers).
        /// </summary>
        public virtual bool SupportEmbedded => false;

        /// <summary>
        /// Handed to an outside application.
        /// </summary>
        public virtual bool SupportExternal => true;

        public virtual DocumentConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode) => new DocumentConnector();

        public bool IsDocumentFile(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? string.Empty).TrimStart('.');
            return extension.Length > 0 && Filter.Any(f => string.Equals(f, extension, StringComparison.OrdinalIgnoreCase));
        }

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
