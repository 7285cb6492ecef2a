using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the macro/script tool kinds run against an entry.
    /// </summary>
    public abstract class SessionToolConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract SessionToolConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        public override string TypeID => SessionToolTypeManager.GetTypeID(ConnectionType, SubType);

        public string NameID => SessionToolTypeManager.GetNameID(ConnectionType, SubType);

        public override string SvgName => SvgNames.SessionTool;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.SessionTool;

        /// <summary>
        /// Runs on its own, without a target entry.
        /// </summary>
        public virtual bool CanExecuteStandalone => false;

        /// <summary>
        /// Takes a one-off script typed by the user.
        /// </summary>
        public virtual bool IsQuickScriptSupported => false;

        public virtual MacroScriptToolVisibility DefaultVisibility => MacroScriptToolVisibility.Always;

        /// <summary>
        /// Only the command line and the typing macro run on the mobile host; the other kinds need
        /// a local program or script engine (PowerShell, WSH, AutoIt...) it does not have, so they
        /// have no runner and running one gives no result.
        /// </summary>
        public virtual BaseSessionToolRunner CreateRunner() => null;

        /// <summary>
        /// The notice shown before a quick script runs; kinds without quick script have none.
        /// </summary>
        public virtual QuickScriptMessage GetQuickScriptMessage(Connection connection) => null;

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
