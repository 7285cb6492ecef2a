using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A report: its ID, its name and the embedded Handlebars template that renders it.
    /// </summary>
    public class ReportDescriptor
    {
        public ReportDescriptor(Guid id, string name, string templateResourceName)
        {
            ID = id;
            Name = name;
            TemplateResourceName = templateResourceName;
        }

        public Guid ID { get; }

        public string Name { get; }

        public string TemplateResourceName { get; }

        /// <summary>
        /// The report's style sheet: the embedded theme CSS followed by the CSS the user added for
        /// this report, in a &lt;style&gt; element when asked.
        /// </summary>
        public static string GetCssText(string cssResourceName, Guid reportID, bool addStyleTag)
        {
            string css = ReportManager.GetResourceContent(cssResourceName);
            string optionCss = ReportManager.GetOptionReportCSS(reportID);
            if (!string.IsNullOrEmpty(optionCss))
            {
                css += Environment.NewLine + optionCss;
            }

            return addStyleTag ? $"<style type=\"text/css\">{css}</style>" : css;
        }
    }
}
