/*
 * Keeps a static, ordered registry of connection data source instances, filled once by the static
 * constructor through Initialize and exposed as a fresh array copy. FindType walks that array in
 * registration order and returns the runtime type of the first instance whose class name matches.
 * RegisterDataSource can append more entries, but a later call to Initialize clears the list and
 * rebuilds only the built-in set.
 */
using System;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    ///     Manage new DataSource types <br />
    ///     In order to add new DataSource type, just create a new entry in the Initialize() method
    /// </summary>
    public static class DataSourceTypeManager
    {
        #region Fields

        /// <summary>
        /// One instance per registration, kept in insertion order; FindType's first match depends
        /// on this order.
        /// </summary>
        private static readonly List<BaseConnectionDataSource> dataSourceTypes;

        #endregion

        #region Constructor

        static DataSourceTypeManager()
        {
            dataSourceTypes = new List<BaseConnectionDataSource>();

            // Runs once, before the first use of any member, so the registry is already filled
            // when a lookup happens.
            Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each read copies the list into a new array, so changes to the returned array do not
        /// reach the registry; FindType pays for this copy on every call.
        /// </summary>
        public static BaseConnectionDataSource[] DataSourceTypes => dataSourceTypes.ToArray();

        #endregion

        #region Methods

        /// <summary>
        /// Exact, case-sensitive match on the simple class name without namespace, e.g.
        /// "FtpConnectionDataSource" returns that type; an unknown name returns null.
        /// </summary>
        public static Type FindType(string name)
        {
            foreach (BaseConnectionDataSource type in DataSourceTypes)
            {
                Type dataSourceType = type.GetType();
                if (dataSourceType.Name == name)
                {
                    return dataSourceType;
                }
            }

            return null;
        }

        /// <summary>
        ///     Initializes all the DataSources types
        /// </summary>
        public static void Initialize()
        {
            // Clearing first makes repeated calls reset the registry rather than add duplicates,
            // and also drops anything registered from elsewhere.
            dataSourceTypes.Clear();

            RegisterDataSource(new S3ConnectionDataSource());
            RegisterDataSource(new RDMOConnectionDataSource());
            RegisterDataSource(new DaldevelOnlineDriveConnectionDataSource());
            RegisterDataSource(new RDMSConnectionDataSource());
            RegisterDataSource(new DropBoxConnectionDataSource());
            RegisterDataSource(new FtpConnectionDataSource());
            RegisterDataSource(new GoogleDriveConnectionDataSource());
            RegisterDataSource(new HubPersonalConnectionDataSource());

            // With legacy migration enabled, a second HubConnectionDataSource built with true is
            // added ahead of the default one; both have the same runtime type, so FindType
            // resolves either to the same Type.
            if (DaldevelHubPersonalLegacyManager.SupportMigrationToNewHubPersonal)
            {
                RegisterDataSource(new HubConnectionDataSource(true));
            }

            RegisterDataSource(new HubConnectionDataSource());
            RegisterDataSource(new MariaDBConnectionDataSource());
            RegisterDataSource(new SQLServerConnectionDataSource());
            RegisterDataSource(new MySQLConnectionDataSource());
            RegisterDataSource(new SFTPConnectionDataSource());
            RegisterDataSource(new WebDavConnectionDataSource());
            RegisterDataSource(new XmlConnectionDataSource());
        }

        /// <summary>
        /// Appends with no duplicate or null check.
        /// </summary>
        public static void RegisterDataSource(BaseConnectionDataSource dataSource)
        {
            dataSourceTypes.Add(dataSource);
        }

        /// <summary>
        /// Only forwards to the instance, so a null argument throws NullReferenceException.
        /// </summary>
        public static void SetDefaultSettings(BaseConnectionDataSource connectionDataSource)
        {
            connectionDataSource.SetDefaultSettings();
        }

        #endregion
    }
}
