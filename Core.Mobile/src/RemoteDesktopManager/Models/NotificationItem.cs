/*
 * A mutable notification record whose constructor sets every property, with nested enums giving
 * its kind and its read state. Only the Yes/No callback is optional. It stays null unless one
 * taking a bool is passed in or set later.
 */
using System;

namespace RemoteDesktopManager.Models
{
    public class NotificationItem
    {
        public string Content { get; set; }
        public DateTime NotificationDate { get; set; }
        public bool Pinned { get; set; }
        public string Tag { get; set; }
        public string Title { get; set; }
        public NotificationType Type { get; set; }
        public NotificationStatus Status { get; set; }
        public string SubTitle { get; set; }
        /// <summary>
        /// Null unless it is given to the constructor or assigned afterwards.
        /// </summary>
        public Action<bool> YesNoAction { get; set; }
        
        /// <summary>
        /// All values are stored exactly as passed; nothing is checked or defaulted except the
        /// optional callback.
        /// </summary>
        public NotificationItem(string tag, NotificationType type, string title, string subTitle, string content,
            NotificationStatus status, bool pinned, DateTime notificationDate, Action<bool> yesNoAction = null)
        {
            Tag = tag;
            Type = type;
            Title = title;
            SubTitle = subTitle;
            Content = content;
            Status = status;
            Pinned = pinned;
            NotificationDate = notificationDate;
            YesNoAction = yesNoAction;
        }
        
        public enum NotificationType
        {
            URL,
            Message,
            YesNoMessage,
            PamApprovral
        }

        public enum NotificationStatus
        {
            UnRead,
            IsRead,
            Deleted
        }   
    }
}
