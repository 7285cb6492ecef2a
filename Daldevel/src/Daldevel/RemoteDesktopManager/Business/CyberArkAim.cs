namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>What to ask a CyberArk Central Credential Provider for: its address, the application ID and the account's query fields.</summary>
    public class CyberArkAimParameter
    {
        /// <summary>The provider's base address, for example "https://ccp.example".</summary>
        public string Server { get; set; }

        public string AppID { get; set; }

        public string Safe { get; set; }

        public string Folder { get; set; }

        public string Object { get; set; }

        public string UserName { get; set; }

        public string Address { get; set; }

        public string Database { get; set; }

        public string PolicyID { get; set; }

        /// <summary>A free query ("Safe=A;Object=B") used instead of the fields above.</summary>
        public string Query { get; set; }

        public string Reason { get; set; }
    }

    /// <summary>The account a CyberArk Central Credential Provider returned, or the error it gave.</summary>
    public class CyberArkAimPassword
    {
        public bool IsSuccess => string.IsNullOrEmpty(ErrorCode) && string.IsNullOrEmpty(ErrorMessage) && Password != null;

        public string Password { get; set; }

        public string UserName { get; set; }

        public string Address { get; set; }

        public string Safe { get; set; }

        public string Folder { get; set; }

        public string Name { get; set; }

        public string ErrorCode { get; set; }

        public string ErrorMessage { get; set; }
    }
}
