namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>The earlier personal hosted vault, kept so its settings load; it is always personal.</summary>
    [Serializable]
    public class HubPersonalConnectionDataSource : HubConnectionDataSource
    {
        public HubPersonalConnectionDataSource()
            : base(true)
        {
        }
    }
}
