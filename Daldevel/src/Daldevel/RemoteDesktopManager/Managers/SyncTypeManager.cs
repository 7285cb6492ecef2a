/*
 * Registers synchronizer descriptors, picks the descriptor that matches a sync connection, runs
 * synchronizations automatically in the background or on demand, and applies their results to the
 * data source. Automatic runs start in SynchronizeAll, which Tick calls once its counter passes 30
 * and which the one-second timer handler calls after the configured number of minutes. Each
 * connection goes through DoSynchronize, which records the last sync date and calls the
 * descriptor's Sync; ProcessResult then writes the added, deleted, moved, expired, updated and new
 * entries inside one batch through ThreadManager.Invoke. All state is static and shared:
 * descriptors, last-sync dates, tick counters, Running and RunningSynchronizerCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Core;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SyncTypeManager
    {
        /// <summary>
        /// Runs before any member is first used, so the descriptor list is filled before Find or
        /// Descriptors can read it; the timer is created and wired to TimerForceRefresh_Tick here.
        /// </summary>
        static SyncTypeManager()
        {
            SyncTypeManager.Load();
            // The 1000 ms interval lets each Elapsed count as one second, which
            // TimerForceRefresh_Tick relies on when it multiplies the minute option by 60.
            TimerForceRefresh = new System.Timers.Timer(1000);
            TimerForceRefresh.Elapsed += TimerForceRefresh_Tick;
        }


        /// <summary>
        /// Kept in registration order; both Find overloads return the first match, so when two
        /// descriptors match, the earlier one wins.
        /// </summary>
        private static readonly List<SyncTypeDescriptor> descriptors = new List<SyncTypeDescriptor>();

        public static SyncTypeDescriptor[] Descriptors
        {
            // Returns a copy, so callers cannot add to or remove from the registry through this
            // property.
            get { return SyncTypeManager.descriptors.ToArray(); }
        }

        /// <summary>
        /// When true, SynchronizeAll returns at once, and a background pass already running stops
        /// before its next connection.
        /// </summary>
        public static bool Disabled { get; set; }

        /// <summary>
        /// Holds at most one pair per connection ID, because SetLastSychronizationDate removes the
        /// old pair before adding the new one.
        /// </summary>
        private static readonly List<KeyValuePair<Guid, DateTime>> lastSynchronizationDates = new List<KeyValuePair<Guid, DateTime>>();   // contains all connections with their last synchronization date

        /// <summary>
        /// Set and cleared by the background task in SynchronizeAll; the finally block clears it
        /// even when the pass returns early or throws.
        /// </summary>
        public static bool Running { get; private set; }

        /// <summary>
        /// Incremented before and decremented after each descriptor Sync call in DoSynchronize,
        /// including when Sync throws.
        /// </summary>
        public static int RunningSynchronizerCount { get; set; }

        /// <summary>
        /// Rebuilt on every read by calling GetSynchronizersList, so each access queries all three
        /// engines again.
        /// </summary>
        public static Connection[] SyncConnections
        {
            get { return SyncTypeManager.GetSynchronizersList(); }
        }

        private static int forceRefreshTickCount; //value to know when the last timer force refresh was called
        /// <summary>
        /// Set by Tick the first time it reaches its threshold, so the tick path triggers
        /// SynchronizeAll only once until Reset clears it.
        /// </summary>
        private static bool synched = false;
        /// <summary>
        /// Counts Tick calls and returns to zero on the 31st call.
        /// </summary>
        private static int tickCount = 0;
        public static System.Timers.Timer TimerForceRefresh { get; set; }


        /// <summary>
        /// Matches on sync type, and on the descriptor's sub type containing the connection
        /// document's sub type, compared ordinally and case-sensitively. Null values become empty,
        /// and every string contains the empty string, so a connection with no sub type matches the
        /// first descriptor of its sync type. For example, descriptor sub type "AB" matches
        /// connection sub type "B" but not "b". A null connection or one that is not of type Sync
        /// gives null.
        /// </summary>
        public static SyncTypeDescriptor Find(Connection connection)
        {
            if (connection == null || connection.ConnectionType != ConnectionType.Sync)
            {
                return null;
            }

            foreach (var descriptor in SyncTypeManager.descriptors)
            {
                if (descriptor.ConnectionType == connection.Sync.SyncType  && 
                    StringUtils.NullToEmpty(descriptor.SubType).Contains(StringUtils.NullToEmpty(connection.Document.ConnectionSubType), StringComparison.Ordinal))
                {
                    return descriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the other overload, this one needs an exact sub type match, ignoring case under
        /// the current culture. Null is treated as empty, so a null sub type matches only a
        /// descriptor whose sub type is null or empty. DoSynchronize uses this overload.
        /// </summary>
        public static SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType)
        {
            foreach (var descriptor in SyncTypeManager.descriptors)
            {
                if (descriptor.ConnectionType == connectionType && 
                    StringUtils.NullToEmpty(descriptor.SubType).Equals(StringUtils.NullToEmpty(connectionSubType), StringComparison.CurrentCultureIgnoreCase))
                {
                    return descriptor;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps the global default-synchronizer option to an open mode; the connection is only
        /// tested for null. A null connection or any option value not listed gives Edit.
        /// </summary>
        public static OpenConnectionMode GetDefaultAction(Connection connection)
        {
            if (connection == null)
            {
                return OpenConnectionMode.Edit;
            }

            switch (OptionManager.Options.DefaultSynchronizerAction)
            {
                case DefaultEntryAction.Open:
                    {
                        return OpenConnectionMode.Edit;
                    }

                case DefaultEntryAction.Synchronize:
                    {
                        return OpenConnectionMode.Sync;
                    }

                case DefaultEntryAction.Connect:
                    {
                        return OpenConnectionMode.Connect;
                    }

                case DefaultEntryAction.OpenInTab:
                    {
                        return OpenConnectionMode.OpenInTab;
                    }
                default:
                    return OpenConnectionMode.Edit;
            }
        }

        /// <summary>
        /// Scans a ToArray snapshot rather than the live list and returns the first date stored for
        /// the ID, or null when the ID has no entry.
        /// </summary>
        public static DateTime? GetLastSynchronizationDate(Guid connectionId)
        {
            var items = SyncTypeManager.lastSynchronizationDates.ToArray();
            foreach (var item in items)
            {
                if (item.Key != connectionId)
                {
                    continue;
                }
                return item.Value;
            }

            return null;
        }

        /// <summary>
        /// Concatenates "Sync", the enum name and the sub type when it is non-empty;
        /// CredentialVault with sub type "Az" gives "SyncCredentialVaultAz", and with an empty sub
        /// type gives "SyncCredentialVault".
        /// </summary>
        public static string GetTypeID(SyncConnectionType connectionType, string connectionSubType)
        {
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return "Sync" + connectionType;
            }
            return "Sync" + connectionType + connectionSubType;
        }

        /// <summary>
        /// Returns null without touching the data source when not every task completed, when there
        /// are no actions, or when the current repository differs from the one recorded in the
        /// result. Otherwise all writes run inside the delegate passed to ThreadManager.Invoke,
        /// which also fills the returned log with one message per applied change.
        /// </summary>
        public static SyncConnectionLog ProcessResult(ConnectionEngine engine, SyncConnectionResult result)
        {
            // attempt to fix a bug with repository changing before the sync end.
            if (result.TaskCount != result.CompletedTaskCount || result.Actions.Length == 0 || !RepositoryManager.IsCurrentRepository(result.DataSourceId, result.RepositoryId))
            {
                return null;
            }

            var dataSource = engine.DataSource;
            var log = new SyncConnectionLog();

            // Every change sits between BeginBatch and EndBatch. EndBatch is in finally, so the
            // batch closes even when a save throws; the exception is only logged, and every change
            // after the failing one is skipped.
            ThreadManager.Invoke(() =>
            {
                dataSource.BeginBatch();
                try
                {
                    foreach (var item in result.Actions)
                    {
                        // Each added-ID connection is saved, then logged both to the connection
                        // log under the action's source and to the returned log.
                        foreach (var id in item.AddedItemIDConnections)
                        {
                            ConnectionManager.SaveConnection(dataSource, id, null, true, true);

                            var message = String.Format(BusinessResources.LogMessage_SyncAddedItemIDConnectionX, id.GetNameExpanded());

                            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                            log.AddMessage(message);
                        }


                        foreach (var item1 in item.DeletedConnections)
                        {
                            // A top-level deleted entry has its sub connections collected first,
                            // then the entry and each sub connection are deleted. A deleted
                            // child-legacy entry is instead removed from its parent, and the
                            // parent is saved.
                            if (item1.ParentLegacy == null)
                            {
                                var childs = dataSource.Engine.FindSubConnections(item1);
                                ConnectionManager.DeleteConnection(dataSource, item1);
                                childs.ForEach(c =>
                                {
                                    ConnectionManager.DeleteConnection(dataSource, c);
                                });
                            }
                            else
                            {

                                var parent = item1.ParentLegacy;
                                parent.RemoveChildLegacy(item1);
                                ConnectionManager.SaveConnection(dataSource, parent, null, true, true);
                            }

                            var message = String.Format(BusinessResources.LogMessage_SyncDeletedConnectionX, item1.GetNameExpanded());

                            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                            log.AddMessage(message);

                        }

                        foreach (var item1 in item.MovedConnections)
                        {
                            // A moved entry is detached first: a sub connection is unparented; a
                            // child-legacy entry is unparented, removed from its parent, and the
                            // parent is saved.
                            if (item1.IsSubConnection)
                            {
                                ActionManager.UnParentSubConnections(engine, item1.ToSingleArray());
                            }
                            else if (item1.IsChildLegacy)
                            {
                                var parent = item1.ParentLegacy;
                                ActionManager.UnParentSubConnections(engine, item1.ToSingleArray());
                                parent.RemoveChildLegacy(item1);
                                ConnectionManager.SaveConnection(dataSource, parent, null, true, true);
                            }

                            // The new Group prefixes each existing group with the mismatch
                            // destination group and joins the results with ";". With destination
                            // "Old" and groups "A" and "B\C", Group becomes "Old\A;Old\B\C". A
                            // group entry uses its single Group, and an entry with no groups ends
                            // with an empty Group.
                            var destination = String.Empty;

                            if (item1.ConnectionType == ConnectionType.Group)
                            {
                                destination = item.Source.Sync.EntryMismatchDestinationGroup + "\\" + item1.Group;
                            }
                            else
                            {
                                foreach (var group in item1.Groups)
                                {
                                    if (String.IsNullOrEmpty(destination))
                                    {
                                        destination = item.Source.Sync.EntryMismatchDestinationGroup + "\\" + group;
                                    }
                                    else
                                    {
                                        destination += ";" + item.Source.Sync.EntryMismatchDestinationGroup + "\\" + group;
                                    }
                                }
                            }

                            item1.Group = destination;

                            item1.CreationSource = String.Empty;
                            ConnectionManager.SaveConnection(dataSource, item1, null, true, true);

                            var message = String.Format(String.Format(BusinessResources.LogMessage_SyncMovedConnectionXToY, item1.GetNameExpanded(), item.Source.Sync.EntryMismatchDestinationGroup), item1.GetNameExpanded());

                            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                            log.AddMessage(message);
                        }

                        foreach (var item1 in item.ExpiredConnections)
                        {
                            // An expired entry keeps its place but gets a fixed status value and a
                            // message: the source's expiration message, or the default text when
                            // that message is empty.
                            item1.CreationSource = String.Empty;
                            item1.Status = "{7B926104-9C7E-4c91-BDAC-DFCCC36B8D70}";

                            if (String.IsNullOrEmpty(item.Source.Sync.EntryMismatchExpirationMessage))
                            {
                                item1.StatusMessage = MsgResources.ThisEntryIsExpired;
                            }
                            else
                            {
                                item1.StatusMessage = item.Source.Sync.EntryMismatchExpirationMessage;
                            }

                            ConnectionManager.SaveConnection(dataSource, item1, null, true, true);

                            var message = String.Format(BusinessResources.LogMessage_SyncExpiredConnectionX, item1.GetNameExpanded());

                            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                            log.AddMessage(message);

                        }

                        // An updated entry is saved as the synchronizer left it.
                        foreach (var item1 in item.UpdatedConnections)
                        {
                            ConnectionManager.SaveConnection(dataSource, item1, null, true, true);

                            var message = String.Format(BusinessResources.LogMessage_SyncUpdatedConnectionX, item1.GetNameExpanded());

                            LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                            log.AddMessage(message);
                        }

                        // add group connection first, cause children will get them added or add group before the children itself causing importation of dupilcations
                        var firstAddConnections = item.NewConnections
                            .OrderByDescending(c => { return c.ConnectionType == ConnectionType.Group; }).ThenBy(c => c.ConnectionType);

                        // The ordering above is lazy: OrderByDescending on a bool puts groups
                        // (true) before every other type, then ThenBy sorts by enum value; the
                        // sort runs at ToArray or foreach. On a hub data source the ordered
                        // entries are saved in one call, with no duplicate check, no OfflineAction
                        // change and no log messages.
                        if (DataSourceManager.IsHub)
                        {
                            dataSource.SaveConnections(firstAddConnections.ToArray());
                        }
                        else
                        {
                            foreach (var connection in firstAddConnections)
                            {
                                // A group that IsDuplicate reports is skipped without a log
                                // message; a non-group entry is never skipped here.
                                if (connection.ConnectionType == ConnectionType.Group && GroupConnectionTypeManager.IsDuplicate(connection, false))
                                {
                                    continue; // only save the first group and nested being sub connection
                                }

                                connection.OfflineAction = OfflineAction.NonApplicable;
                                ConnectionManager.SaveConnection(dataSource, connection, null, true, true);

                                var message = String.Format(BusinessResources.LogMessage_SyncAddedConnectionX, connection.GetNameExpanded());

                                LogManager.LogConnectionInformation(new LogConnectionInformationInfo(item.Source, ConnectionManager.DataSourceID, item.Source.RepositoryID, message));
                                log.AddMessage(message);
                            }
                        }

                    };
                }
                catch (Exception ex)
                {
                    // The error is only logged, so the caller still receives the log with the
                    // messages gathered before the failure.
                    LogManager.LogSilentError(ex);
                }
                finally
                {
                    dataSource.EndBatch();

                    // close vpn if needed
                    if (result.Actions.Length > 0 && result.Actions[0].Source != null)
                    {
                        // Only the first action's source decides VPN closing. AfterSynchronization
                        // closes the VPN when its mode is not None. AfterSynchronizationConfirm
                        // asks the user, and a yes also sets forceClose.
                        var vpn = result.Actions[0].Source.VPN;
                        var closeVPN = vpn != null && vpn.CloseMode == VPNCloseMode.AfterSynchronization && vpn.Mode != VPNMode.None;

                        var forceClose = false;

                        // VPN confirm before disabled hack
                        if (vpn != null && vpn.CloseMode == VPNCloseMode.AfterSynchronizationConfirm && vpn.Mode != VPNMode.None)
                        {
                            closeVPN = UIService.ShowConfirmationMessage(string.Format(MsgResources.ConfirmCloseVPN, result.Actions[0].Source.VPN.VPNName), false, System.Windows.Forms.MessageBoxIcon.Question);

                            if (closeVPN)
                            {
                                // do not check option forceclosevpn
                                forceClose = true;
                            }
                        }

                        if (closeVPN)
                        {
                            VPNManager.CloseVPN(result.Actions[0].Source, forceClose);
                        }
                    }
                }
                // Runs after the finally block, so the view refreshes whether the writes succeeded
                // or an error was swallowed.
                UIService.RefreshView();
            }, false);

            return log;
        }

        /// <summary>
        /// Clears synched and both counters, so Tick can trigger SynchronizeAll again after 31 more
        /// calls, and the force-refresh count restarts from zero.
        /// </summary>
        public static void Reset()
        {
            synched = false;
            tickCount = 0;
            forceRefreshTickCount = 0;
        }
        /// <summary>
        /// Gathers sync connections from the data source, private vault and global engines, in that
        /// order. Any exception is logged at debug level and gives an empty array, dropping entries
        /// already gathered.
        /// </summary>
        public static Connection[] GetSynchronizersList()
        {
            try
            {
                var connections = new List<Connection>();
                // Without a data source the engine is null; the null access then lands in the
                // catch, and an empty list is returned instead of throwing.
                connections.AddRange(EngineCurrencyManager.DataSourceEngine.Sync);
                connections.AddRange(EngineCurrencyManager.PrivateVaultEngine.Sync);
                connections.AddRange(EngineCurrencyManager.GlobalEngine.Sync);

                return connections.ToArray();
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

            return new Connection[0];
        }

        /// <summary>
        /// The checks run on the caller's thread: Disabled, the engine, user rights, and the online
        /// and login state. The sources are cloned with Clone(true) before one task processes them
        /// one after another. The engine argument is used only for these checks.
        /// </summary>
        public static void SynchronizeAll(ConnectionEngine engine = null)
        {
            if (SyncTypeManager.Disabled)
            {
                return;
            }

            if (engine == null)
            {
                engine = EngineCurrencyManager.DataSourceEngine;
            }

            // only synchronize when the user is allowed to and the data source is online and logged in
            if (engine == null || (!engine.IsAdminOrVaultOwner && !engine.DataSourceSettings.EnableSynchronizationByNonAdministrators) || (engine.DataSource.IsOffline || (!engine.DataSource.IsLogged && engine.DataSource.IsSecuritySupported)))
            {
                return;
            }

            // SyncConnections reads all three engines, not only the engine that was checked.
            var sources = SyncTypeManager.SyncConnections.ToArray();

            if (sources.Length == 0)
            {
                return;
            }

            var sourcesClone = new Connection[sources.Length];
            for (int i = 0; i < sourcesClone.Length; i++)
            {
                sourcesClone[i] = sources[i].Clone(true);
            }

            // Captured by the task so TemporaryAccessManager.RefreshCache runs at most once per
            // pass, on the first connection the role cannot execute.
            var checkedRole = false;

            Task.Factory.StartNew(() =>
            {
                SyncTypeManager.Running = true;
                try
                {
                    foreach (var connection in sourcesClone)
                    {
                        // Checked before each connection, so setting Disabled ends the pass
                        // between connections; the return still runs the finally block that clears
                        // Running.
                        if (SyncTypeManager.Disabled)
                        {
                            return;
                        }

                        // When the role denies the connection, temporary access is checked
                        // instead; any result other than CanAccess skips the connection without a
                        // message.
                        if (!EngineCurrencyManager.EngineOrDefault(connection).Role.CanExecute(connection))
                        {
                            if (!checkedRole)
                            {
                                TemporaryAccessManager.RefreshCache();
                                checkedRole = true;
                            }

                            if (TemporaryAccessManager.ValidateTemporaryAccess(connection, SecurityRoleRight.SynchronizeConnection) != TemporaryAccessResult.CanAccess)
                            {
                                continue;
                            }
                        }

                        var sourceEngine = EngineCurrencyManager.FromConnection(connection);
                        var dataSourceId = sourceEngine.DataSource.ID.ToString();
                        var repositoryId = sourceEngine.RepositoryID;

                        // The VPN is opened only for automatic-sync connections whose VPN mode is
                        // not None; non-automatic ones return early in DoSynchronize anyway,
                        // because force is false.
                        if (connection.Sync.AutomaticSync && connection.VPN.Mode != VPNMode.None)
                        {
                            ThreadManager.Invoke(() =>
                            {
                                VPNManager.OpenVPN(connection, null);
                            }, false);
                        }

                        // Expects one task and records the source engine's data source and
                        // repository IDs, which ProcessResult compares against the current
                        // repository.
                        var r = new SyncConnectionResult(1, dataSourceId, repositoryId);
                        SyncTypeManager.DoSynchronize(r, connection, false);
                        // The returned log is not used here; changes are applied and logged inside
                        // ProcessResult itself.
                        SyncTypeManager.ProcessResult(EngineCurrencyManager.FromConnection(connection), r);

                    }
                }
                finally
                {
                    SyncTypeManager.Running = false;
                }
            });
        }//end SynchronizeAll()

        /// <summary>
        /// Calls 1 to 30 do nothing. Call 31 resets the counter and, on the first such occasion
        /// only, sets synched and runs SynchronizeAll; later rounds do nothing until Reset.
        /// </summary>
        public static void Tick()
        {
            tickCount++;
            if (tickCount > 30) // after 30 ticks
            {
                tickCount = 0;
                if (!synched)
                {
                    synched = true;
                    SyncTypeManager.SynchronizeAll();
                }
            }
        }

        /// <summary>
        /// Returns without calling Sync when the connection is null, when the execution option is
        /// off, when an unforced connection is not automatic, or when no descriptor matches; in
        /// those cases result is left as it was created.
        /// </summary>
        private static void DoSynchronize(SyncConnectionResult result, Connection connection, bool force)
        {
            if (connection == null)
            {
                return;
            }

            if (!OptionManager.Options.SynchronizerEnableExecution)
            {
                return;
            }

            if (!force)
            {
                if (!connection.Sync.AutomaticSync)
                {
                    return;
                }

                // Only the automatic path prepares credentials into the local credential
                // repository; the forced path from Synchronize skips this step.
                CredentialTypeManager.PrepareCredentials(connection, connection.CredentialConnectionID, CredentialRepositoryDestination.LocalCredentialRepository, null);
            }

            var syncType = SyncTypeManager.Find(connection.Sync.SyncType, connection.Sync.ConnectionSubType);

            if (syncType == null)
            {
                return;
            }

            RunningSynchronizerCount++;
            try
            {
                // FailOnTemplateGroup is a static TemplateManager flag. It is set only for
                // descriptors without template-group support and cleared in finally, so it holds
                // only while Sync runs.
                if (!syncType.SupportTemplateGroup)
                {
                    TemplateManager.FailOnTemplateGroup = true;
                }

                // Recorded before Sync runs, so the date marks the start of the attempt and is
                // stored even when Sync throws.
                SetLastSychronizationDate(connection);
                syncType.Sync(result, connection);
            }
            finally
            {
                if (!syncType.SupportTemplateGroup)
                {
                    TemplateManager.FailOnTemplateGroup = false;
                }

                RunningSynchronizerCount--;
            }
        }

        /// <summary>
        /// Stores DateTime.Now only when the ID appears among the current SyncConnections; an
        /// unknown ID leaves the list unchanged. An existing pair is removed first, so a duplicate
        /// ID in the connections still leaves one pair.
        /// </summary>
        private static void SetLastSychronizationDate(Connection connection)
        {
            foreach (var con in SyncConnections)
            {
                if (con.ID != connection.ID)
                {
                    continue;
                }
                else
                {
                    if (SyncTypeManager.lastSynchronizationDates.Any(c => c.Key == connection.ID))
                    {
                        SyncTypeManager.lastSynchronizationDates.Remove(SyncTypeManager.lastSynchronizationDates.FirstOrDefault(c => c.Key == connection.ID));
                    }
                    SyncTypeManager.lastSynchronizationDates.Add(new KeyValuePair<Guid, DateTime>(connection.ID, DateTime.Now));
                }
            }
        }//end func

        /// <summary>
        /// Runs on each one-second Elapsed; turning the option off resets the count. With
        /// SynchronizerAutomaticRefreshTimer set to 5, the threshold is 300, so SynchronizeAll
        /// fires on the 300th tick. A value of zero or less makes every tick fire.
        /// </summary>
        private static void TimerForceRefresh_Tick(object sender, EventArgs e)
        {
            if (!OptionManager.Options.SynchronizerForceAutomaticRefresh)
            {
                forceRefreshTickCount = 0;
                return;
            }
            forceRefreshTickCount++;

            if (forceRefreshTickCount >= OptionManager.Options.SynchronizerAutomaticRefreshTimer * 60)
            {
                forceRefreshTickCount = 0;
                SyncTypeManager.SynchronizeAll();
            }
        }//end func

        /// <summary>
        /// Adds one descriptor, EC2SyncDescriptor, which is the only registration in this class, so
        /// Find resolves only that synchronizer.
        /// </summary>
        private static void Load()
        {
            SyncTypeManager.descriptors.Add(new EC2SyncDescriptor());


        }

        /// <summary>
        /// Shows nothing for a null log or when isSilent is true. An empty message shows the
        /// no-new-credentials text for CredentialVault and the no-new-computer text otherwise; a
        /// non-empty message is shown as the sync result.
        /// </summary>
        public static void ShowSyncResult(SyncConnectionLog syncConnectionLog, bool isSilent, SyncConnectionType syncConnectionType)
        {
            if (syncConnectionLog == null) return;
            if (string.IsNullOrEmpty(syncConnectionLog.Message))
            {
                if (!isSilent)
                {
                    switch (syncConnectionType)
                    {
                        case SyncConnectionType.CredentialVault:
                            UIManager.ShowMessage(MsgResources.NoNewCredentialsFound);
                            break;
                        default:
                            UIManager.ShowMessage(MsgResources.NoNewComputerFound);
                            break;
                    }
                }
            }
            else if (!isSilent)
            {
                UIService.ShowSyncResult(syncConnectionLog.Message);
            }
        }

        /// <summary>
        /// The manual path requires an enterprise data source, an administrator or vault owner
        /// unless non-administrators are allowed, and the role right or a temporary access that may
        /// prompt the user. The sync then runs forced inside a wait dialog on a task, and a
        /// continuation processes and shows the result.
        /// </summary>
        public static void Synchronize(Connection connection)
        {
            if (!DataSourceManager.IsEnterpriseDataSource())
            {
                RegistrationManager.ShowFeatureNotSupported();
                return;
            }

            // The non-administrator setting is read from ConnectionManager here, whereas
            // SynchronizeAll reads it from the engine being checked.
            if (!EngineCurrencyManager.EngineOrDefault(connection).IsAdminOrVaultOwner && !ConnectionManager.DataSourceSettings.EnableSynchronizationByNonAdministrators)
            {
                UIService.ShowErrorMessage(MsgResources.SynchronizationCanOnlyBeStartedByAnAdministrator);
                return;
            }

            if (!EngineCurrencyManager.EngineOrDefault(connection).Role.CanExecute(connection))
            {
                // Only Error and Cancelled stop here; any other result goes on to the sync.
                switch (TemporaryAccessManager.ValidateTemporaryAccess(connection, SecurityRoleRight.SynchronizeConnection, true, true))
                {
                    case TemporaryAccessResult.CanAccess:
                        break;
                    case TemporaryAccessResult.Error:
                        UIService.ShowErrorMessage(MsgResources.UnableToExecuteAction);
                        return;
                    case TemporaryAccessResult.Cancelled:
                        return;
                }
            }

            // Uses the current data source and repository IDs, which ProcessResult later compares
            // against the current repository.
            var result = new SyncConnectionResult(1, ConnectionManager.DataSourceID, RepositoryManager.RepositoryID);

            var syncTask = new Task(() =>
            {
                UIService.ShowWaitProgress(MsgResources.Synchronizing, () =>
                    SyncTypeManager.DoSynchronize(result, connection, true));
            });

            // ContinueWith without options runs however the task ended. It applies the result,
            // exits the application when auto-open closes on disconnect and no embedded views
            // remain, then shows the outcome; the empty-message text here is always the
            // no-new-computer text, whatever the sync type.
            syncTask.ContinueWith(_ =>
            {
                var syncConnectionLog = SyncTypeManager.ProcessResult(EngineCurrencyManager.FromConnection(connection), result);

                if (AutoOpenManager.CloseOnDisconnnect && EmbeddedViewService.ConnectionCount == 0)
                {
                    UIService.ExitApplication();
                }

                if (syncConnectionLog == null) return;
                if (string.IsNullOrEmpty(syncConnectionLog.Message))
                {
                    if (!connection.Sync.IsSilent)
                        UIService.ShowMessage(MsgResources.NoNewComputerFound);
                }
                else if (!connection.Sync.IsSilent)
                {
                    UIService.ShowSyncResult(syncConnectionLog.Message);
                }
            });
            // The task is created unstarted and started only after the continuation is attached.
            syncTask.Start();
        }

    }
}
