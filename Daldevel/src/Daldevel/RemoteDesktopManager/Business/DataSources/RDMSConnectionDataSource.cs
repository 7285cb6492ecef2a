using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept by the product's server, reached over HTTP(S) at <see cref="RemoteConnectionDataSource.Host"/>.
    /// It signs in with its user name and password the first time it is needed, then reads and
    /// writes entries through the server client: each entry travels as its XML in a
    /// <see cref="ConnectionInfoEntity"/>, each custom image likewise in a <see cref="CustomImage"/>.
    /// </summary>
    [Serializable]
    public class RDMSConnectionDataSource : RemoteConnectionDataSource, IConnectionLogDataSource
    {
        private static readonly XmlSerializer connectionSerializer = new XmlSerializer(typeof(Connection));

        private string signInError;

        private DataSourceSecurity security;

        private DataSourceAttachment attachment;

        private DataSourceHandbook handbook;

        private DataSourcePam pam;

        /// <summary>The signed-in server client; null before sign-in, after a refused one and after sign-out.</summary>
        [XmlIgnore]
        public RDMSWebClient Client { get; private set; }

        /// <summary>The server's API address: <see cref="RemoteConnectionDataSource.Host"/> (https when it names no scheme, <see cref="RemoteConnectionDataSource.Port"/> when it names no port) with /api.</summary>
        [XmlIgnore]
        public string ApiAddress
        {
            get
            {
                var uri = new UriBuilder(Host.Contains("://") ? Host : "https://" + Host);
                string authority = Host.Split("://")[^1].Split('/')[0];
                if (Port > 0 && !authority.Contains(':'))
                {
                    uri.Port = Port;
                }

                return uri.Uri.AbsoluteUri.TrimEnd('/') + "/api";
            }
        }

        /// <summary>Signed in, signing in on first use; a refused sign-in is not tried again before <see cref="Logoff"/>.</summary>
        [XmlIgnore]
        public override bool IsReady => Client != null || (signInError == null && Connect() == SaveResult.Success);

        /// <summary>The server keeps users: the signed-in user's own settings are saved to it.</summary>
        [XmlIgnore]
        public override DataSourceSecurity Security => security ??= new ServerSecurity(this);

        /// <summary>The server keeps the entries' attachments and their data.</summary>
        [XmlIgnore]
        public override DataSourceAttachment Attachment => attachment ??= new ServerAttachment(this);

        /// <summary>The server keeps the entries' handbook pages.</summary>
        [XmlIgnore]
        public override DataSourceHandbook Handbook => handbook ??= new ServerHandbook(this);

        /// <summary>The server keeps the checkouts of its privileged accounts (PAM).</summary>
        [XmlIgnore]
        public override DataSourcePam Pam => pam ??= new ServerPam(this);

        /// <summary>What the server said about itself when signed in; empty before.</summary>
        [XmlIgnore]
        public RDMSServerInfo ServerInfo { get; set; } = new RDMSServerInfo();

        /// <summary>Whether this program's server client handles privileged access (PAM) on this server.</summary>
        [XmlIgnore]
        public bool SupportPAM { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.DVLS;

        [XmlIgnore]
        public override bool IsAdvancedDataSource => true;

        [XmlIgnore]
        public override bool IsEnterpriseDataSource => true;

        [XmlIgnore]
        public override bool IsSecuritySupported => true;

        /// <summary>Whether the server lists licences for the signed-in user and all of them have expired.</summary>
        [XmlIgnore]
        public override bool IsExpired => Engine.Licenses is { Length: > 0 } licenses && licenses.All(l => l.IsExpired);

        [XmlIgnore]
        public override bool IsDataSourceSettingsSupported => true;

        [XmlIgnore]
        public override bool IsSharedTemplateSupported => true;

        [XmlIgnore]
        public override bool IsSealedEntriesSupported => true;

        [XmlIgnore]
        public override bool IsGlobalVaultSupported => true;

        [XmlIgnore]
        public override bool SupportTemplatePermissions => true;

        [XmlIgnore]
        public override bool SupportPingOnline => true;

        [XmlIgnore]
        protected override int DefaultPort => 443;

        /// <summary>
        /// Creates the server client and signs in with the source's user name and password; on
        /// success the client is kept for this source with the user's record, rights and licences
        /// read from the server, otherwise the reason is kept for
        /// <see cref="GetErrorMessageInformation"/>.
        /// </summary>
        public SaveResult Connect()
        {
            var client = new RDMSWebClient(ApiAddress, (message, level) => LogManager.LogDebug(message, level), product: "RDM", version: ApplicationManager.Version, platform: "Android");
            try
            {
                var login = client.LoginWithPartial(UserName, new LoginParameters { Password = Password });
                if (login?.Result == SaveResult.Success && client.TokenId != Guid.Empty)
                {
                    var user = Check(client.GetCurrentUser(new LoginParameters())).Data;
                    Context.User.UserEntity = user;
                    Context.CustomSecurity = SerializationManager.LoadObjectFromString<CustomSecurity>(user?.UserSecurity?.CustomSecurity, false);
                    Context.CustomSecurity?.SetUserSettings(Context.CustomSecurity.UserSettingsXml);
                    Engine.Licenses = Check(client.GetDataSourceLicenses()).Data ?? Array.Empty<DataSourceLicense>();
                    signInError = null;
                    Client = client;
                    return SaveResult.Success;
                }

                signInError = login?.ErrorMessage ?? string.Empty;
                client.Dispose();
                return login?.Result ?? SaveResult.Error;
            }
            catch (Exception e)
            {
                signInError = e.Message;
                client.Dispose();
                throw new TryGoOfflineException(e);
            }
        }

        public override void Logoff(bool resetCredentials, bool applicationClosing)
        {
            var client = Client;
            Client = null;
            signInError = null;
            if (client != null)
            {
                try
                {
                    client.LogOut();
                }
                finally
                {
                    client.Dispose();
                }
            }

            base.Logoff(resetCredentials, applicationClosing);
        }

        /// <summary>Asks the server whether the session is still open.</summary>
        public override bool PingOnline()
        {
            var result = Client?.IsLogged();
            return result?.Result == SaveResult.Success && result.Data;
        }

        public override string GetErrorMessageInformation()
        {
            return string.IsNullOrEmpty(signInError) ? base.GetErrorMessageInformation() : signInError;
        }

        public override AccessRequestEntity[] GetAccessRequests()
        {
            return Check(SignedIn().GetAllAccessRequests()).Data;
        }

        public override DataSourceSettings LoadDataSourceSettings() => Check(SignedIn().GetDataSourceSettings(false)).Data;

        public override void SaveDataSourceSettings(DataSourceSettings settings)
        {
            Check(SignedIn().SaveDataSourceSettings(new DataSourceSettingsEntity { Settings = settings }));
        }

        /// <summary>The entries' activity goes to the server's log, under the signed-in user.</summary>
        public void AddConnectionLog(ConnectionLogRecord record)
        {
            Guid.TryParse(record.ConnectionID, out Guid connectionID);
            Check(SignedIn().AddLogEntry(new ConnectionLogEntity { ConnectionID = connectionID, Action = record.Action, Message = record.Message, Comment = record.Comment, TicketNumber = record.TicketNumber }, null, null));
        }

        /// <summary>The close-comment rules of the server's data-source settings; null while the server has none.</summary>
        public CloseLogOptions GetCloseLogOptions(Connection connection)
        {
            var settings = LoadDataSourceSettings();
            return settings == null ? null : new CloseLogOptions
            {
                PromptComment = settings.ConnectionLogPromptCommentOnClose,
                CommentRequired = settings.ConnectionLogCommentRequiredOnClose,
                TicketNumberRequiered = settings.ConnectionLogTicketNumberRequiredOnClose,
            };
        }

        protected internal override Connection[] ReadAll(string collection)
        {
            var xmls = collection == DataSourceCollections.Images
                ? Check(SignedIn().GetCustomImages()).Data?.Select(i => i.Data)
                : Check(SignedIn().GetConnectionsWithMultiVaultFilter(new[] { Guid.Empty }, new MultiVaultSearchItemParameters())).Data?.Select(c => c.Data);
            return (xmls ?? Array.Empty<string>()).Select(Deserialize).ToArray();
        }

        protected internal override void Write(string collection, Connection connection)
        {
            using var writer = new StringWriter();
            connectionSerializer.Serialize(writer, connection);
            if (collection == DataSourceCollections.Images)
            {
                Check(SignedIn().UpdateCustomImage(new CustomImage { ID = connection.ID, Data = writer.ToString() }));
            }
            else
            {
                Check(SignedIn().SaveConnection(new ConnectionInfoEntity { ID = connection.ID, RepositoryID = Guid.TryParse(connection.RepositoryID, out Guid repositoryID) ? repositoryID : Guid.Empty, Name = connection.Name, Group = connection.Group, ConnectionType = connection.ConnectionType, Data = writer.ToString() }));
            }
        }

        protected internal override void Remove(string collection, Guid id)
        {
            if (collection == DataSourceCollections.Images)
            {
                Check(SignedIn().DeleteCustomImage(id));
            }
            else
            {
                Check(SignedIn().DeleteConnection(id.ToString()));
            }
        }

        private RDMSWebClient SignedIn()
        {
            return IsReady ? Client : throw NotConnected();
        }

        /// <summary>Passes a success on; any other outcome (the server's reason or a refusal) becomes an exception.</summary>
        private T Check<T>(T result)
            where T : BaseResultEntity
        {
            if (result == null || result.Result != SaveResult.Success)
            {
                throw new InvalidOperationException(string.Format("The server of the data source {0} answered {1}: {2}", Name, result?.Result.ToString() ?? "nothing", result?.ErrorMessage));
            }

            return result;
        }

        private static Connection Deserialize(string xml)
        {
            using var reader = new StringReader(xml);
            return (Connection)connectionSerializer.Deserialize(reader);
        }

        private sealed class ServerSecurity : DataSourceSecurity
        {
            private readonly RDMSConnectionDataSource dataSource;

            public ServerSecurity(RDMSConnectionDataSource dataSource)
            {
                this.dataSource = dataSource;
            }

            public override bool IsSupported => true;

            public override void SaveUserSettings()
            {
                dataSource.Check(dataSource.SignedIn().SaveUserSettings(dataSource.Context.CustomSecurity?.UserSettingsXml));
            }
        }

        /// <summary>The server lists all the attachments of an entry; public and private ones are told apart here.</summary>
        private sealed class ServerAttachment : DataSourceAttachment
        {
            private readonly RDMSConnectionDataSource dataSource;

            public ServerAttachment(RDMSConnectionDataSource dataSource)
            {
                this.dataSource = dataSource;
            }

            public override bool IsSupported => true;

            public override byte[] GetDocument(AttachmentItem attachment, bool throwOnError)
            {
                try
                {
                    return dataSource.Check(dataSource.SignedIn().DownloadAttachmentDocument(attachment.ID)).Data;
                }
                catch (Exception ex) when (!throwOnError)
                {
                    LogManager.LogSilentError(ex);
                    return null;
                }
            }

            public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
            {
                return Read(connection).Where(a => !a.IsPrivate).ToSortableBindingList();
            }

            public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType type)
            {
                return Read(connection).Where(a => a.IsPrivate && TypeOf(a) == type).ToSortableBindingList();
            }

            public override void SaveAttachment(AttachmentItem attachment, byte[] data)
            {
                dataSource.Check(dataSource.SignedIn().SaveAttachment(attachment));
                dataSource.Check(dataSource.SignedIn().UploadAttachmentDocument(attachment.ID, data ?? Array.Empty<byte>()));
            }

            private AttachmentItem[] Read(Connection connection)
            {
                return dataSource.Check(dataSource.SignedIn().GetAttachments(connection.IDString)).Data ?? Array.Empty<AttachmentItem>();
            }
        }

        /// <summary>An account entry's checkouts are those of the server's credential with its ID; the active ones are current.</summary>
        private sealed class ServerPam : DataSourcePam
        {
            private readonly RDMSConnectionDataSource dataSource;

            public ServerPam(RDMSConnectionDataSource dataSource)
            {
                this.dataSource = dataSource;
            }

            /// <summary>A checkout of the signed-in user is shown with their name, another user's with their ID.</summary>
            public override PamCheckout[] GetCheckouts(Connection account)
            {
                var user = dataSource.Context.User;
                return (dataSource.Check(dataSource.SignedIn().GetPamCheckoutForCredential(account.ID)).Data ?? Array.Empty<Daldevel.Server.Pam.Dto.BrarovanPamCheckout>())
                    .Where(c => c.Status == Daldevel.Server.Pam.Dto.CheckoutStatus.Active)
                    .Select(c => new PamCheckout { UserName = c.UserID == user.UserEntity?.ID ? user.CurrentLoggedUserName : c.UserID?.ToString(), Status = PamCheckoutStatus.CheckedOut, IsAutomatic = c.IsAutomatic, ServerCheckout = c })
                    .ToArray();
            }

            /// <summary>Checks the server's checkout in for the user who holds it.</summary>
            public override void CheckIn(PamCheckout checkout)
            {
                dataSource.Check(new SaveInfoEntity(dataSource.SignedIn().PamCheckin(checkout.ServerCheckout.UserID.Value, checkout.ServerCheckout.CredentialID)));
            }
        }

        private sealed class ServerHandbook : DataSourceHandbook
        {
            private readonly RDMSConnectionDataSource dataSource;

            public ServerHandbook(RDMSConnectionDataSource dataSource)
            {
                this.dataSource = dataSource;
            }

            public override bool IsSupported => true;

            /// <summary>A page the entry already has is updated, a new one created.</summary>
            public override void SaveHandbookPages(Connection connection, ConnectionHandbookPage[] pages)
            {
                var stored = Read(connection.ID).Select(p => p.ID).ToHashSet();
                foreach (var page in pages)
                {
                    dataSource.Check(stored.Contains(page.ID) ? dataSource.SignedIn().UpdateConnectionHandbookPage(page) : dataSource.SignedIn().CreateConnectionHandbookPage(page));
                }
            }

            protected override ConnectionHandbookPage[] Read(Guid connectionId)
            {
                return dataSource.Check(dataSource.SignedIn().GetConnectionHandbookPages(connectionId)).Data ?? Array.Empty<ConnectionHandbookPage>();
            }
        }
    }

    /// <summary>The facts a server reports about itself at sign-in.</summary>
    public class RDMSServerInfo
    {
        public string Version { get; set; } = string.Empty;

        public bool PamEnabled { get; set; }
    }
}
