namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A table exported to HTML: its title, column headers and rows of cell texts.
    /// </summary>
    public class DataGridViewTemplateModel
    {
        public string Title { get; set; } = string.Empty;

        public string[] Columns { get; set; } = Array.Empty<string>();

        public string[][] Rows { get; set; } = Array.Empty<string[]>();
    }
}
