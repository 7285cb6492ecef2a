using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Android.App;
using Android.Content;
using Android.Widget;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Everything the program shows or asks goes through the host's alert dialogs: a message with
    /// up to three buttons, a list to pick from, or a text field. The calling thread waits for the
    /// answer; a dialog closed without a button counts as its negative (cancel) answer.
    /// </summary>
    public static class UIService
    {
        private enum Answer
        {
            Dismissed,
            Positive,
            Negative,
            Neutral,
        }

        /// <summary>
        /// Set by the host once its user interface is up; until then nothing UI-bound is saved or
        /// refreshed.
        /// </summary>
        public static bool Initialized { get; set; }

        /// <summary>
        /// The desktop main window; null on Android.
        /// </summary>
        public static IMainForm FrmMain { get; set; }

        /// <summary>
        /// When set, a lost data-source connection is not followed by the go-offline prompt.
        /// </summary>
        public static bool DisablePromptGoOffline { get; set; }

        /// <summary>
        /// When set, a CSV import uses a blank entry as template instead of asking for one.
        /// </summary>
        public static bool HckHideCsvImportTemplateDialog { get; set; }

        #region Messages

        public static void ShowErrorMessage(string message, bool modal = true) => ShowErrorMessage(null, message, modal);

        public static void ShowErrorMessage(string title, string message, bool modal = true) => Show(title, message, modal);

        public static void ShowWarningMessage(string message, bool modal = true) => Show(MsgResources.Warning, message, modal);

        public static void ShowValidationMessage(string message) => Show(MsgResources.Warning, message, true);

        public static void ShowMessage(string message) => Show(null, message, true);

        public static void ShowSyncResult(string message) => Show(null, message, true);

        public static void ShowSupportedDataSourcesErrorMessage() => ShowErrorMessage(MsgResources.ThisFeatureIsNotSupportedByTheCurrentDataSource);

        public static void ShowRequiredInstall(string message, string url) => Show(null, $"{message}\n\n{url}", true);

        /// <summary>
        /// The notice stays on screen while the caller waits; only a toast is shown.
        /// </summary>
        public static void ShowWaitingForVPN(int seconds, string customMessage)
        {
            var message = string.IsNullOrEmpty(customMessage) ? $"{MsgResources.OpeningVPNConnection} ({seconds} s)" : customMessage;
            Toast(message);
        }

        /// <summary>
        /// Shows the message while the action runs on the calling thread, then runs completed.
        /// </summary>
        public static void ShowWaitProgress(string message, Action action, Action completed = null)
        {
            Toast(message);
            action();
            completed?.Invoke();
        }

        public static void Sleep(int milliseconds) => Thread.Sleep(milliseconds);

        #endregion

        #region Questions

        public static DialogResult ShowYesNoQuestionMessage(string message)
        {
            return Ask(null, message, UIResources.lblYes, UIResources.lblNo) == Answer.Positive ? DialogResult.Yes : DialogResult.No;
        }

        /// <summary>
        /// OK for the first button, Cancel otherwise.
        /// </summary>
        public static DialogResult ShowQuestionMessage(string message, string okText, string cancelText)
        {
            return Ask(null, message, okText, cancelText) == Answer.Positive ? DialogResult.OK : DialogResult.Cancel;
        }

        public static bool ShowConfirmationMessage(string message, bool defaultYes = true, MessageBoxIcon icon = MessageBoxIcon.Question)
        {
            return Ask(null, message, UIResources.lblYes, UIResources.lblNo) == Answer.Positive;
        }

        /// <summary>
        /// Yes for the first choice, No for the second, Cancel otherwise.
        /// </summary>
        public static DialogResult ShowYesNoCancelMessage(Image image, string message, string yesText, string noText, string cancelText = null)
        {
            return Ask(null, message, yesText, cancelText ?? UIResources.lblCancel, noText) switch
            {
                Answer.Positive => DialogResult.Yes,
                Answer.Neutral => DialogResult.No,
                _ => DialogResult.Cancel,
            };
        }

        /// <summary>
        /// Why the user may not do what was asked: the right and the folder (the root when none).
        /// With addQuestion the message goes on to ask what to do about it.
        /// </summary>
        public static string GetAccessDeniedMessage(AccessCheckResult result, bool addQuestion)
        {
            var right = LocalizationManager.GetEnumText(result.Right);
            var folder = string.IsNullOrEmpty(result.GroupName) ? "\\" : result.GroupName;
            var message = string.Format(MsgResources.YouDoNotHaveTheRightXOnTheFolderY, right, folder);
            return addQuestion ? message + Environment.NewLine + MsgResources.WhatDoYouWantToDo : message;
        }

        public static DialogResult ShowSchemaError(Exception e)
        {
            return Ask(MsgResources.AnErrorOccured, e?.Message, UIResources.lblRetry, UIResources.lblCancel) == Answer.Positive ? DialogResult.Retry : DialogResult.Cancel;
        }

        /// <summary>
        /// With offerOffline: Yes goes offline anyway, OK retries, Cancel gives up; otherwise the
        /// message is only acknowledged (OK).
        /// </summary>
        public static DialogResult ShowUnableToConnectToDataSource(BaseConnectionDataSource dataSource, Exception e, string message, bool offerOffline = false)
        {
            var text = string.IsNullOrEmpty(message) ? e?.Message : message;
            if (!offerOffline)
            {
                Show(dataSource?.Name, text, true);
                return DialogResult.OK;
            }

            return Ask(dataSource?.Name, text, UIResources.lblYes, UIResources.lblCancel, UIResources.lblRetry) switch
            {
                Answer.Positive => DialogResult.Yes,
                Answer.Neutral => DialogResult.OK,
                _ => DialogResult.Cancel,
            };
        }

        /// <summary>
        /// Yes trusts the certificate for good, No for this run only, Abort refuses it.
        /// </summary>
        public static DialogResult ShowCertificatePrompt(X509Certificate2 certificate)
        {
            var message = CertificateManager.GenerateSSLCertificateCannotBeVerifiedString(certificate, true);
            return Ask(certificate.GetNameInfo(X509NameType.SimpleName, false), message, UIResources.lblYes, UIResources.lblCancel, UIResources.lblNo) switch
            {
                Answer.Positive => DialogResult.Yes,
                Answer.Neutral => DialogResult.No,
                _ => DialogResult.Abort,
            };
        }

        public static bool PromptBeforeConnectionMessage(ConnectionEvents events)
        {
            return Ask(null, events.BeforeConnectionPromptMessage, UIResources.butOk, UIResources.lblCancel) == Answer.Positive;
        }

        /// <summary>
        /// OK closes the VPN now, Cancel keeps it open; None (dismissed) asks again later.
        /// </summary>
        public static DialogResult ShowVPNAutocloseConfirmation(Connection vpnConnection)
        {
            return Ask(null, string.Format(MsgResources.ConfirmCloseVPN, vpnConnection?.Name), UIResources.butOk, UIResources.lblCancel) switch
            {
                Answer.Positive => DialogResult.OK,
                Answer.Negative => DialogResult.Cancel,
                _ => DialogResult.None,
            };
        }

        /// <summary>
        /// Adds an entry read from a CSV file to the current vault, as the add-entry action does;
        /// false when no vault is open.
        /// </summary>
        public static bool AddConnection(Connection connection)
        {
            if (ConnectionManager.DataSource == null)
                return false;

            ConnectionManager.AddConnection(ConnectionManager.DataSource, connection);
            return true;
        }

        public static SystemMessageResult ShowSystemMessage(string systemMessage)
        {
            return new SystemMessageResult { DontShowMessageAgain = Ask(null, systemMessage, UIResources.butOk, null, UIResources.lblDontShowAgain) == Answer.Neutral };
        }

        public static DuplicateAction ShowDuplicateActionMessage(string message, bool multiple)
        {
            var actions = multiple
                ? new[] { DuplicateAction.Overwrite, DuplicateAction.OverwriteAll, DuplicateAction.Duplicate, DuplicateAction.DuplicateAll, DuplicateAction.Skip, DuplicateAction.SkipAll }
                : new[] { DuplicateAction.Overwrite, DuplicateAction.Duplicate, DuplicateAction.Skip };
            var index = Pick(message, actions.Select(a => LocalizationManager.GetEnumText(a)).ToArray());
            return index < 0 ? DuplicateAction.Cancel : actions[index];
        }

        #endregion

        #region Text prompts

        /// <summary>
        /// Asks until the text passes validate; null when cancelled.
        /// </summary>
        public static string ShowTextFieldSheetAlert(string title, string initialText, Func<string, bool> validate)
        {
            while (true)
            {
                var text = AskText(title, null, initialText);
                if (text == null || validate == null || validate(text))
                    return text;

                initialText = text;
            }
        }

        public static XmlMasterKeyResult ShowXmlMasteyKeyLogin()
        {
            var key = AskText(UIResources.lblPassword, null, string.Empty);
            return new XmlMasterKeyResult { Canceled = key == null, MasterKey = key };
        }

        public static IPasscodeResult ShowPasswordManagerAccessOOB2FA(string method)
        {
            var code = AskText(method, null, string.Empty);
            return new PasscodeResult { Canceled = code == null, Result = code };
        }

        /// <summary>
        /// The code typed, or null when cancelled.
        /// </summary>
        public static string ShowZohoVaultTwoFactorAuthentification() => AskText("Zoho Vault", null, string.Empty);

        public static (string comment, string ticketNumber) ShowConnectionLogCloseConnectionCommentView(string name, DateTime startDate, string ticketNumber, bool commentRequired, bool ticketNumberRequired)
        {
            var title = $"{name} ({startDate:g})";
            string comment;
            do
            {
                comment = AskText(title, UIResources.lblComment, string.Empty);
            }
            while (commentRequired && string.IsNullOrEmpty(comment) && comment != null);

            if (ticketNumberRequired || !string.IsNullOrEmpty(ticketNumber))
                ticketNumber = AskText(title, UIResources.lblTicketNumber, ticketNumber) ?? ticketNumber;

            return (comment, ticketNumber);
        }

        public static bool ConfigureGoogleAuthenticator(TwoFactorInfo info)
        {
            var key = AskText("Google Authenticator", UIResources.lblKey, info.Key);
            if (string.IsNullOrEmpty(key))
                return false;

            info.Key = key;
            return true;
        }

        public static bool ConfigureDuo(TwoFactorInfo info, bool editMode)
        {
            var account = AskText(StaticResources.Duo, null, info.AccountName);
            if (string.IsNullOrEmpty(account))
                return false;

            info.AccountName = account;
            return true;
        }

        /// <summary>
        /// The host has no file browser: the path is typed. The filter lists the allowed
        /// extensions (such as "cfg").
        /// </summary>
        public static void ShowOpenPanel(string[] filter, bool multiSelect, Action<string[]> onSelected)
        {
            var path = AskText(null, string.Join(";", (filter ?? Array.Empty<string>()).Select(f => "*." + f)), string.Empty);
            onSelected(string.IsNullOrEmpty(path) ? null : new[] { path });
        }

        /// <summary>
        /// Offline use needs the offline cache protected by a password: the password is asked and,
        /// once given, set with the prompt before each offline access.
        /// </summary>
        public static void ShowOfflineSecuritySettings()
        {
            var password = AskText(UIResources.lblPassword, MsgResources.EnterTheOfflinePassword, string.Empty);
            if (string.IsNullOrEmpty(password))
                return;

            OptionManager.OptionSensitive.OfflineSecurity = OfflineSecurity.ApplicationPassword;
            OptionManager.OptionSensitive.OfflinePassword = password.ToSecureString();
            OptionManager.Options.PromptForOfflineAccess = true;
            OptionManager.SaveOptions();
        }

        /// <summary>
        /// The locked application asks for its password and unlocks through the program's unlock
        /// sequence (password, sensitive settings, then the configured second factor); a failure
        /// leaves it locked.
        /// </summary>
        public static void LockUI()
        {
            var password = AskText(ApplicationManager.Descriptor?.ApplicationName, MsgResources.TheApplicationIsLockedEnterTheApplicationPassword, string.Empty);
            if (password != null && LockService.EnsureApplicationUnlocked(password))
            {
                RefreshView();
            }
        }

        /// <summary>
        /// Packs the files of the current data source into the zip file whose path is typed, to
        /// take them to another device.
        /// </summary>
        public static void ShowPackDataSource()
        {
            var fileName = AskText(ConnectionManager.DataSource?.Name, "*.zip", string.Empty);
            if (string.IsNullOrEmpty(fileName))
                return;

            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
                System.IO.Compression.ZipFile.CreateFromDirectory(FileManager.CurrentDataSourceDirectory, fileName);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                LogManager.LogSilentError(ex);
                ShowErrorMessage(ex.Message, false);
            }
        }

        #endregion

        #region Pickers

        public static Connection ShowSelectEntry(IEnumerable<Connection> entries, bool allowMultiple, string title)
        {
            var list = entries?.ToArray() ?? Array.Empty<Connection>();
            var index = Pick(title, list.Select(c => c.Name).ToArray());
            return index < 0 ? null : list[index];
        }

        /// <summary>
        /// Asks each prompted field in turn; null when one is cancelled.
        /// </summary>
        public static WebCustomAutoFillHtmlItem[] ShowWebCustomAutoFillPrompt(WebCustomAutoFillHtmlItem[] items)
        {
            foreach (var item in items)
            {
                var value = AskText(item.Name, null, item.Value);
                if (value == null)
                    return null;

                item.Value = value;
            }

            return items;
        }

        /// <summary>
        /// Templates default to all known ones; with multiSelect each pick adds one until cancelled.
        /// </summary>
        public static SelectTemplateResult ShowSelectTemplate(Connection[] templates, bool allowLocalTemplates, bool multiSelect, bool isOpenWithParameters)
        {
            templates ??= TemplateService.Templates.ToArray();
            var names = templates.Select(t => t.Name).ToArray();
            var result = new SelectTemplateResult();
            var picked = new List<Guid>();

            int index;
            while ((index = Pick(null, names)) >= 0)
            {
                result.Result = DialogResult.OK;
                result.TemplateId = templates[index].ID.ToString();
                result.UseCredentialsFromTemplate = true;
                picked.Add(templates[index].ID);
                if (!multiSelect)
                    break;
            }

            result.TemplateIds = picked.ToArray();
            return result;
        }

        public static CredentialTypeResult SelectCredentialType()
        {
            var descriptors = CredentialTypeManager.Descriptors.OfType<CredentialResolverConnectionTypeDescriptor>().ToArray();
            var index = Pick(null, descriptors.Select(d => d.Name).ToArray());
            return index < 0
                ? new CredentialTypeResult { Canceled = true }
                : new CredentialTypeResult { CredentialType = descriptors[index].ConnectionType, ConnectionSubType = descriptors[index].ConnectionSubType };
        }

        public static BaseConnectionDataSource SelectDataSource()
        {
            var dataSources = DataSourceManager.DataSources;
            var index = Pick(null, dataSources.Select(d => d.Name).ToArray());
            return index < 0 ? null : dataSources[index];
        }

        /// <summary>
        /// The full editor is a screen of the host; here the entry is confirmed as it stands.
        /// </summary>
        public static IConnectionEditorResult ShowConnectionEditor(IConnectionEditorParameters parameters)
        {
            return new ConnectionEditorResult { Edited = Ask(null, parameters.Connection?.Name, UIResources.butOk, UIResources.lblCancel) == Answer.Positive };
        }

        #endregion

        #region Application

        public static void RefreshView(bool reload = false) => FrmMain?.RefreshView(reload);

        public static void RestoreApplication(IMainForm form, bool maximize)
        {
            form?.SetControlStates();
        }

        public static void ExitApplication() => Application.Shutdown();

        /// <summary>
        /// Runs the licence check again for the current session; its outcome stays in force.
        /// </summary>
        public static RegistrationStatus CheckRegistration() => ServiceContainer.Resolve<IRegistrationService>().CheckRegistration();

        #endregion

        #region Host dialogs

        private static void Show(string title, string message, bool modal)
        {
            if (modal)
                Ask(title, message, UIResources.butOk, null);
            else
                Toast(message);
        }

        private static void Toast(string message)
        {
            global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, message, ToastLength.Long).Show();
        }

        /// <summary>
        /// Index of the item picked, or -1 when the list is dismissed.
        /// </summary>
        private static int Pick(string title, string[] items)
        {
            var picked = -1;
            Ask(title, null, null, UIResources.lblCancel, null, builder => builder.SetItems(items, (s, e) => picked = e.Which));
            return picked;
        }

        /// <summary>
        /// The text typed, or null when cancelled.
        /// </summary>
        private static string AskText(string title, string message, string initialText)
        {
            EditText field = null;
            var answer = Ask(title, message, UIResources.butOk, UIResources.lblCancel, null, builder =>
            {
                field = new EditText(builder.Context) { Text = initialText ?? string.Empty };
                builder.SetView(field);
            });
            return answer == Answer.Positive ? field.Text : null;
        }

        private static Answer Ask(string title, string message, string positive, string negative, string neutral = null, Action<AlertDialog.Builder> configure = null)
        {
            var answer = Answer.Dismissed;
            using var closed = new ManualResetEventSlim();

            var posted = ApplicationUtils.RunOnUIThreadNoActivity(() =>
            {
                var context = (Context)ApplicationUtils.CurrentActivity ?? global::Android.App.Application.Context;
                var builder = new AlertDialog.Builder(context);
                if (!string.IsNullOrEmpty(title))
                    builder.SetTitle(title);
                if (!string.IsNullOrEmpty(message))
                    builder.SetMessage(message);
                if (positive != null)
                    builder.SetPositiveButton(positive, (s, e) => answer = Answer.Positive);
                if (negative != null)
                    builder.SetNegativeButton(negative, (s, e) => answer = Answer.Negative);
                if (neutral != null)
                    builder.SetNeutralButton(neutral, (s, e) => answer = Answer.Neutral);
                configure?.Invoke(builder);

                var dialog = builder.Create();
                dialog.DismissEvent += (s, e) => closed.Set();
                dialog.Show();
            });

            // On the UI thread the dialog must be answered before Show returns: waiting there
            // would block the very thread that delivers the answer.
            if (posted && (closed.IsSet || global::Android.OS.Looper.MainLooper?.Thread != Java.Lang.Thread.CurrentThread()))
                closed.Wait();

            return answer;
        }

        #endregion
    }
}
