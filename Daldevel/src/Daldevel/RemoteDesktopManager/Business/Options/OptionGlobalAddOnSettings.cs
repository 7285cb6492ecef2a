namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The settings an add-on keeps for the whole application, as the add-on's own text.
    /// </summary>
    [Serializable]
    public class OptionGlobalAddOnSettings
    {
        public OptionGlobalAddOnSettings()
        {
        }

        public OptionGlobalAddOnSettings(Guid addOnId, string data)
        {
            AddOnId = addOnId;
            Data = data;
        }

        public Guid AddOnId { get; set; }

        public string Data { get; set; }
    }
}
