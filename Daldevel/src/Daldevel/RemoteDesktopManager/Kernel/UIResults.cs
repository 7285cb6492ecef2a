using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// A code typed for a second factor, or the prompt cancelled.
    /// </summary>
    public interface IPasscodeResult
    {
        bool Canceled { get; }

        string Result { get; }
    }

    public class PasscodeResult : IPasscodeResult
    {
        public bool Canceled { get; set; }

        public string Result { get; set; }
    }

    /// <summary>
    /// The credential type picked for a new credential entry, or the choice cancelled.
    /// </summary>
    public class CredentialTypeResult
    {
        public bool Canceled { get; set; }

        public CredentialResolverConnectionType CredentialType { get; set; }

        public string ConnectionSubType { get; set; }
    }

    /// <summary>
    /// The template (or, with multiple selection, the templates) picked; Result is OK or Cancel.
    /// </summary>
    public class SelectTemplateResult
    {
        public DialogResult Result { get; set; } = DialogResult.Cancel;

        public string TemplateId { get; set; }

        public Guid[] TemplateIds { get; set; }

        public bool UseCredentialsFromTemplate { get; set; }
    }

    /// <summary>
    /// The master key typed to read a protected export, or the prompt cancelled.
    /// </summary>
    public class XmlMasterKeyResult
    {
        public bool Canceled { get; set; }

        public string MasterKey { get; set; }
    }

    /// <summary>
    /// Answer to a data source's system message.
    /// </summary>
    public class SystemMessageResult
    {
        public bool DontShowMessageAgain { get; set; }
    }

    /// <summary>
    /// The main window of a desktop client; an Android client has none, so
    /// <see cref="UIService.FrmMain"/> stays null there unless a host sets one.
    /// </summary>
    public interface IMainForm
    {
        void RefreshDataSources();

        void RefreshSelectedDataSource();

        void RefreshView(bool reload);

        void SetControlStates();

        void UpdateDisconnectedConnection(Guid connectionId, string groupMain, string remoteAppName);
    }
}
