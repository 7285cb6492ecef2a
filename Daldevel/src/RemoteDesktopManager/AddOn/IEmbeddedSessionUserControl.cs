namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The view showing an add-on's session inside the application; the mobile host gives none,
    /// so add-ons return null when asked for one.
    /// </summary>
    public interface IEmbeddedSessionUserControl
    {
    }
}
