namespace Core
{
    /// <summary>
    /// A table of named columns and rows, as the keyboard-layout lists hand it to the views.
    /// </summary>
    public class DataTable : System.Data.DataTable
    {
    }
}
