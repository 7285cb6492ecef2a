namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Credentials given for a data source when the application runs from PowerShell.</summary>
    public class DataSourcePowerShellCredentials
    {
        public string DataSourceId { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
