namespace System.Windows.Forms
{
    /// <summary>
    /// The icon that a message shows beside its text.
    /// </summary>
    public enum MessageBoxIcon
    {
        None = 0,
        Question = 32,
    }
}
