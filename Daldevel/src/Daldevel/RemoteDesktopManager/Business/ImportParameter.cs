namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Choices made ahead of an import. A null action means "ask for each entry".
    /// </summary>
    public class ImportParameter
    {
        /// <summary>
        /// What to do with an entry whose ID already exists; only the "All" actions apply
        /// silently, any other value (or null) prompts.
        /// </summary>
        public DuplicateAction? DuplicationAction { get; set; }

        /// <summary>
        /// What to do with an entry the user may not add to its folder; Skip skips them all
        /// without asking.
        /// </summary>
        public MissingRightsAction? MissingRightsAction { get; set; }

        /// <summary>
        /// The import brings back deleted entries; each refused entry is logged as a failed
        /// resurrection.
        /// </summary>
        public bool IsResurrection { get; set; }
    }
}
