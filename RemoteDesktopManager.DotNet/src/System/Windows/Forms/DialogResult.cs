namespace System.Windows.Forms
{
    /// <summary>
    /// The answer that a dialog returns.
    /// </summary>
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Yes = 6,
        No = 7,
    }
}
