using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One labelled value of an entry overview (HTML export). The class name tags the row for
    /// the style sheet; rows with a blank value are left out by the exporter. Subclasses pick
    /// another row template.
    /// </summary>
    public class OverviewRow
    {
        public string ClassName { get; set; } = string.Empty;

        public string Label { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// A button copying a value to the clipboard through the protocol handler; null (no
        /// button) when copying is not allowed.
        /// </summary>
        public static ActionButton CreateCopyButton(bool allowed, ProtocolHandlerExecuteAction action)
        {
            return allowed ? new ActionButton(ActionButtonKind.Copy, action.ToString()) : null;
        }

        /// <summary>
        /// A button revealing a hidden value; null when the user may not see it.
        /// </summary>
        public static ActionButton CreateRevealItemButton(bool allowed, ProtocolHandlerExecuteAction action, string propertyName)
        {
            return allowed ? new ActionButton(ActionButtonKind.Reveal, action.ToString()) { PropertyName = propertyName ?? string.Empty } : null;
        }

        /// <summary>
        /// A button sending a value of the entry through the secure send service; null when
        /// sending is not allowed.
        /// </summary>
        public static ActionButton CreateSendButton(bool allowed, Connection connection, string propertyName, string title, string description)
        {
            if (!allowed || connection == null)
            {
                return null;
            }

            return new ActionButton(ActionButtonKind.Send, "Send")
            {
                ConnectionID = connection.ID,
                PropertyName = propertyName ?? string.Empty,
                Title = title ?? string.Empty,
                Description = description ?? string.Empty
            };
        }
    }

    /// <summary>
    /// A row whose value is a link, opened by the button beside it.
    /// </summary>
    public class OverviewRowHref : OverviewRow
    {
        public string Href { get; set; } = string.Empty;

        /// <summary>
        /// The button's picture as SVG markup.
        /// </summary>
        public string ButtonSvg { get; set; } = string.Empty;
    }

    /// <summary>
    /// A row whose value is a list of keywords, shown as tags.
    /// </summary>
    public class OverviewRowKeyword : OverviewRow
    {
    }

    /// <summary>
    /// A row whose value is a secret, shown masked.
    /// </summary>
    public class OverviewRowPassword : OverviewRow
    {
    }

    /// <summary>
    /// An empty row separating groups of rows.
    /// </summary>
    public class OverviewRowSpace : OverviewRow
    {
    }

    public enum ActionButtonKind
    {
        Copy,
        Reveal,
        Send
    }

    /// <summary>
    /// A button beside an overview value; <see cref="Action"/> names what the protocol handler
    /// does when it is pressed.
    /// </summary>
    public class ActionButton
    {
        public ActionButton(ActionButtonKind kind, string action)
        {
            Kind = kind;
            Action = action ?? string.Empty;
        }

        public ActionButtonKind Kind { get; }

        public string Action { get; }

        public Guid ConnectionID { get; set; }

        public string PropertyName { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;
    }
}
