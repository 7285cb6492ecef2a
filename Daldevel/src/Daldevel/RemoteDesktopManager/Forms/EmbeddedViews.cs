namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// A window of the desktop client; the Android build opens none.
    /// </summary>
    public interface IForm
    {
    }

    /// <summary>
    /// A view shown inside the main window (an embedded entry, a dashboard).
    /// </summary>
    public interface IBaseEmbeddedView
    {
    }

    /// <summary>
    /// An embedded view whose entry is connected.
    /// </summary>
    public interface IEmbeddedConnectionConnected : IBaseEmbeddedView
    {
    }
}
