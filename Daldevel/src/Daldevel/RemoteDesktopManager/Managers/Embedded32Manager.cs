namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Whether this process is the helper that hosts 32-bit embedded sessions for the main one, which must leave the shared settings alone.</summary>
    public static class Embedded32Manager
    {
        /// <summary>Set by the helper process when it starts; the application itself leaves it false.</summary>
        public static bool IsEmbedded32 { get; set; }
    }
}
