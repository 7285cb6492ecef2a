using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Shared part of every type descriptor: the localized name (kept until the culture changes)
    /// and the default images drawn from the kind's SVG and palette.
    /// </summary>
    public abstract class BaseConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        private string name;

        public string Name => name ??= GetName();

        public abstract string TypeID { get; }

        public abstract object TypeValue { get; }

        public virtual string SubType => null;

        public virtual string SvgName => SvgNames.Session;

        public virtual ImagePaletteType ImagePaletteType => ImagePaletteType.Connection;

        public Image DefaultLargeImage => ImageResources.GetSvgLargeImage(SvgName, ImagePaletteType);

        public Image DefaultSmallImage => ImageResources.GetSvgSmallImage(SvgName, ImagePaletteType);

        public virtual InstallationPathInfo[] InstallationPathInfos => Array.Empty<InstallationPathInfo>();

        /// <summary>
        /// Drops the cached name, so the next read is translated into the new culture.
        /// </summary>
        public void CultureChanged()
        {
            name = null;
        }

        /// <summary>
        /// The SVG of the kind for an entry of this sub type; by default the kind's own.
        /// </summary>
        public virtual string GetSvgName(string connectionSubType) => SvgName;

        public virtual Image GetLargeImage(string connectionSubType) => DefaultLargeImage;

        public virtual Image GetSmallImage(string connectionSubType) => DefaultSmallImage;

        public override string ToString() => Name;

        /// <summary>
        /// The kind's display name; by default the localized text of its enum value.
        /// </summary>
        protected abstract string GetName();

        /// <summary>
        /// Sub types compare without case, null counting as empty.
        /// </summary>
        protected static bool SameSubType(string left, string right) => string.Equals(left ?? string.Empty, right ?? string.Empty, StringComparison.OrdinalIgnoreCase);
    }
}
