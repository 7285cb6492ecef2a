namespace Core
{
    /// <summary>
    /// The RDP client a session is opened with, as the protocol layer names it.
    /// </summary>
    public enum ClientSpec
    {
        NotSet
    }
}
