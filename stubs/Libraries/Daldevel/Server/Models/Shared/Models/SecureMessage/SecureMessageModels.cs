// Stands in for the server library's secure-message models.
namespace Daldevel.Server.Models.Shared.Models.SecureMessage
{
    public class SecureMessage
    {
        public Guid ID { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public bool IsRead { get; set; }
    }

    public class SecureMessageSaveModel
    {
        public string Subject { get; set; }

        public string Message { get; set; }

        public Guid[] Recipients { get; set; }
    }
}

namespace Daldevel.Server.Models.Shared.Models.SecureMessage.Attachment
{
    public class BaseSecureMessageAttachment
    {
        public Guid ID { get; set; }

        public string FileName { get; set; }
    }
}
