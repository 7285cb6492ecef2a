using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers.Migrate
{
    /// <summary>
    /// Moves an entry's legacy sub connections, kept inside the entry, to sub connections that
    /// name their parent, as the entries of a vault are kept now.
    /// </summary>
    public static class MigrateSubConnectionsAction
    {
        /// <summary>
        /// The template with its legacy children linked to it by ParentID, or null when it holds
        /// no child that needs it. With an engine, the children are also saved in its vault and
        /// leave the template.
        /// </summary>
        public static Connection MigrateTemplate(ConnectionEngine engine, Connection template)
        {
            var legacyChildren = template.Children.Where(child => child.ParentID != template.IDString).ToList();
            if (legacyChildren.Count == 0)
            {
                return null;
            }

            foreach (var child in legacyChildren)
            {
                child.ParentID = template.IDString;
                if (engine != null)
                {
                    engine.SaveConnection(child);
                    template.RemoveChildLegacy(child);
                }
            }

            return template;
        }
    }
}
