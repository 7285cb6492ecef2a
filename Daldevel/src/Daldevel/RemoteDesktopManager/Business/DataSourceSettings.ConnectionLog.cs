namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        /// <summary>Which name of the user is written in the entries' created-by / updated-by fields.</summary>
        public ConnectionLogUserType ConnectionLogUserType { get; set; }

        /// <summary>Closing an entry's session asks the user for a comment for the activity log.</summary>
        public bool ConnectionLogPromptCommentOnClose { get; set; }

        /// <summary>The close comment may not be left empty.</summary>
        public bool ConnectionLogCommentRequiredOnClose { get; set; }

        /// <summary>The close asks for a ticket number too.</summary>
        public bool ConnectionLogTicketNumberRequiredOnClose { get; set; }
    }
}
