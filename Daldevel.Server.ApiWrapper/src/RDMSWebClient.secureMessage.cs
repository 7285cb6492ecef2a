/*
 * Gives blocking forms of the secure-message calls: delete one or all, fetch an attachment, list
 * messages, send, and mark read or unread. Each method passes the matching Async method's task to
 * RunSynchronous and returns what that yields. The routes and HTTP verbs are set in those Async
 * methods.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Entities.Notification;
using Daldevel.RemoteDesktopManager.Notification;
using Daldevel.Server.Models.Shared.Models.SecureMessage;
using Daldevel.Server.Models.Shared.Models.SecureMessage.Attachment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public BaseResultEntity DeleteSecureMessage(string id)
		{
			return this.RunSynchronous(this.DeleteSecureMessageAsync(id));
		}

		/// <summary>
		/// Takes no ID, so it acts on whatever set of messages its Async counterpart targets.
		/// </summary>
		public BaseResultEntity DeleteSecureMessages()
		{
			return this.RunSynchronous(this.DeleteSecureMessagesAsync());
		}

		/// <summary>
		/// An attachment is addressed by both the message ID and the attachment ID, each passed as
		/// a string.
		/// </summary>
		public InfoDataEntity<BaseSecureMessageAttachment> GetSecureAttachment(string messageId, string attachmentId)
		{
			return this.RunSynchronous(this.GetSecureAttachmentAsync(messageId, attachmentId));
		}

		public InfoMultipleDataEntity<SecureMessage> GetSecureMessages()
		{
			return this.RunSynchronous(this.GetSecureMessagesAsync());
		}

		public SaveInfoEntity SendSecureMessage(SecureMessageSaveModel message)
		{
			return this.RunSynchronous(this.SendSecureMessageAsync(message));
		}

		public SaveInfoEntity SetSecureMessageRead(string id)
		{
			return this.RunSynchronous(this.SetSecureMessageReadAsync(id));
		}

		public SaveInfoEntity SetSecureMessageUnread(string id)
		{
			return this.RunSynchronous(this.SetSecureMessageUnreadAsync(id));
		}
	}
}
