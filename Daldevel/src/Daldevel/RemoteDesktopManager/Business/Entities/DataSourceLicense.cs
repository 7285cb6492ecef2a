namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>A licence assigned to a data source, with its signed (JWT) form once fetched.</summary>
    [Serializable]
    public class DataSourceLicense
    {
        public string Serial { get; set; } = string.Empty;

        public string SerialJwt { get; set; } = string.Empty;

        public DateTime? ExpirationDate { get; set; }

        public bool IsExpired => ExpirationDate.HasValue && ExpirationDate.Value < DateTime.UtcNow;
    }
}
