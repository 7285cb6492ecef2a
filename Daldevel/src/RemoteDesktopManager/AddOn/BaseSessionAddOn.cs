using System;
using System.Diagnostics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Base of the session add-ons: a kind of entry (ConnectionType.AddOn, sub type = the add-on's
    /// ID) whose settings the add-on keeps in one parameter string of its own format. The base
    /// reads no value out of that string and starts no external application.
    /// </summary>
    public abstract class BaseSessionAddOn
    {
        public abstract string AddOnDescription { get; }

        public abstract Guid AddOnID { get; }

        /// <summary>
        /// The version of the assembly that holds the add-on.
        /// </summary>
        public virtual string AddOnVersion => GetType().Assembly.GetName().Version?.ToString() ?? string.Empty;

        public abstract string Name { get; }

        public virtual ConnectionCategory ConnectionCategory => ConnectionCategory.None;

        public virtual string SvgName => SvgNames.AddOn;

        public virtual Image SmallImage => ImageResources.GetSvgSmallImage(SvgName, ImagePaletteType.IconColor);

        public virtual Image LargeImage => ImageResources.GetSvgLargeImage(SvgName, ImagePaletteType.IconColor);

        public virtual bool SupportCredentials => false;

        public virtual bool SupportCredentialRepository => false;

        public virtual bool SupportEmbedded => false;

        public virtual bool SupportPreConnect => false;

        public abstract ISessionEditorUserControl CreateEditor();

        public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters) => null;

        public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters, Connection session) => CreateEmbeddedFrame(parameters);

        /// <summary>
        /// Starts the external application for the entry; null when none was started.
        /// </summary>
        public virtual Process ConnectExternal(string parameters) => null;

        /// <summary>
        /// The add-on's processes among <paramref name="processesCached"/>.
        /// </summary>
        public virtual Process[] GetOpenedConnections(Process[] processesCached) => Array.Empty<Process>();

        public virtual string GetHost(string parameters, Connection connection) => string.Empty;

        public virtual string SetHost(string parameters, string host, Connection connection) => parameters;

        public virtual string GetUserName(string parameters, Connection connection) => string.Empty;

        public virtual string SetUserName(string parameters, string userName, Connection connection) => parameters;

        public virtual string GetPassword(string parameters, Connection connection) => string.Empty;

        public virtual string SetPassword(string parameters, string password, Connection connection) => parameters;
    }
}
