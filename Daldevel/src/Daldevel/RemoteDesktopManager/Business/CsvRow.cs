namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One line of a <see cref="Csv"/> table, sized to the header; unset fields are empty.
    /// </summary>
    public class CsvRow
    {
        public CsvRow(int columnCount)
        {
            Values = new string[columnCount];
            for (int i = 0; i < columnCount; i++)
            {
                Values[i] = string.Empty;
            }
        }

        public string[] Values { get; }

        /// <summary>
        /// Sets a field; an index outside the row is ignored.
        /// </summary>
        public void SetValue(int index, string value)
        {
            if (index >= 0 && index < Values.Length)
            {
                Values[index] = value ?? string.Empty;
            }
        }
    }
}
