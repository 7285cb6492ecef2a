/*
 * Exposes HTML export helpers through IHtmlExportService by forwarding nearly every member to the
 * static HtmlExportManager, so instances hold no state and all of them share the manager's
 * behaviour. ToDateString is the only member with logic of its own, and it formats dates through
 * FormatManager instead.
 */
using System.Collections.Generic;
using System.Text;
using Core.Messages;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class HtmlExportService : IHtmlExportService
    {
        public string ServiceName => "HtmlExportService";

        public Daldevel.Drawing.Color ActionButtonColor => RemoteDesktopManager.Managers.HtmlExportManager.ActionButtonColor;

        public string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.Export(connections, title, parameters);
        }

        public string GetImageFromConnection(Connection connection)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.GetImageFromConnection(connection);
        }

        /// <summary>
        /// The column headers and row arrays are passed through untouched, and showWhenNoData keeps
        /// its default of false unless the caller sets it.
        /// </summary>
        public string GetRowTable(string[] cols, string[][] rows, bool showWhenNoData = false)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.GetRowTable(cols, rows, showWhenNoData);
        }

        public string GetRowValueDate(System.DateTime? dateTime, bool longDateFormat = false)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.GetRowValueDate(dateTime, longDateFormat);
        }

        public string GetRowValueDateAgo(System.DateTime? dateTime, bool isUtc, bool addSuffix)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.GetRowValueDateAgo(dateTime, isUtc, addSuffix);
        }

        public string ImageToBase64WithHtmlTag(Daldevel.Drawing.Image image)
        {
            return RemoteDesktopManager.Managers.HtmlExportManager.ImageToBase64WithHtmlTag(image);
        }

        public string ToDateString(System.DateTime? dateTime)
        {
            // A null date yields an empty string instead of throwing on .Value. Any date that is
            // present is formatted with the pattern FormatManager returns for the false argument.
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            return dateTime.Value.ToString(RemoteDesktopManager.Managers.FormatManager.GetDateFormat(false));
        }

        /// <summary>
        /// Writes into the caller's StringBuilder instead of returning text, so the markup from
        /// this method and from WriteItemContentStart lands in whichever builder each call is
        /// given.
        /// </summary>
        public void WriteItemContentEnd(StringBuilder div)
        {
            RemoteDesktopManager.Managers.HtmlExportManager.WriteItemContentEnd(div);
        }

        public void WriteItemContentStart(string htmlStyleName, StringBuilder div)
        {
            RemoteDesktopManager.Managers.HtmlExportManager.WriteItemContentStart(htmlStyleName, div);
        }
    }
}
