/*
 * Declares the HTML export contract that is resolved from the service container. It exports a list
 * of connections with a title and parameters, and formats table rows and dates. It turns images
 * and connections into HTML image strings and writes item content into a caller's StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Core.Messages;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="HtmlExportService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IHtmlExportService : IService
    {
        Daldevel.Drawing.Color ActionButtonColor { get; }
        string Export(List<Connection> connections, string title, HtmlExportParameters parameters);
        string GetImageFromConnection(Connection connection);
        string GetRowTable(string[] cols, string[][] rows, bool showWhenNoData = false);
        /// <summary>
        /// The date is nullable. longDateFormat defaults to false.
        /// </summary>
        string GetRowValueDate(System.DateTime? dateTime, bool longDateFormat = false);
        /// <summary>
        /// Unlike GetRowValueDate, this overload has no defaults: the caller must state whether the
        /// value is UTC and whether to add a suffix.
        /// </summary>
        string GetRowValueDateAgo(System.DateTime? dateTime, bool isUtc, bool addSuffix);
        string ImageToBase64WithHtmlTag(Daldevel.Drawing.Image image);
        string ToDateString(System.DateTime? dateTime);
        /// <summary>
        /// These two members return nothing and work on the caller's StringBuilder instead of
        /// returning a string.
        /// </summary>
        void WriteItemContentEnd(StringBuilder div);
        void WriteItemContentStart(string htmlStyleName, StringBuilder div);
    }
}
