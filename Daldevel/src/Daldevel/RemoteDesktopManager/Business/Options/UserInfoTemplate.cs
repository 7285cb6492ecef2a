namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A user name (with its domain) the user keeps to fill credentials quickly.
    /// </summary>
    [Serializable]
    public class UserInfoTemplate
    {
        public string Domain { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }
    }
}
