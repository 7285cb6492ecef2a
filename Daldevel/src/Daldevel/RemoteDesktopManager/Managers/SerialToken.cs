namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;

    /// <summary>
    /// The serial kept in the options (obfuscated in Option.Token), with its signed licence and
    /// the data source it came from.
    /// </summary>
    [Serializable]
    public class SerialToken
    {
        public Guid DataSourceID { get; set; }

        public string Serial { get; set; }

        public string SerialJwt { get; set; }
    }
}
