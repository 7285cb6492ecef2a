namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The VNC settings of an entry (<see cref="Connection.VNC"/>).</summary>
    [Serializable]
    public class VNCConnection
    {
        /// <summary>The .vnc file of an entry imported as a link to it.</summary>
        public string ConfigFileName { get; set; } = string.Empty;

        public string PreConnectionBlob { get; set; } = string.Empty;
    }
}
