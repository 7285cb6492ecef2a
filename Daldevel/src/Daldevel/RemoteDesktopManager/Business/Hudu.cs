namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A company of a Hudu server.</summary>
    public class HuduCompany
    {
        public string ID { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A password kept by a Hudu server, with the company it belongs to.</summary>
    public class HuduCredential
    {
        public string ID { get; set; }

        public string CompanyID { get; set; }

        public string Name { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }

        public string Description { get; set; }
    }
}
