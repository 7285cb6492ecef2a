namespace Daldevel.Server.ApiWrapper.Consts
{
    /// <summary>
    /// The OpenID client ids the server knows, by the product that signs in with them.
    /// </summary>
    public class OpenIdClientId
    {
        public static readonly OpenIdClientId RDM = new OpenIdClientId("rdm", "RDM");

        private OpenIdClientId(string name, object applicationSource)
        {
            Name = name;
            ApplicationSource = applicationSource;
        }

        public string Name { get; }

        public object ApplicationSource { get; }

        public static IEnumerable<OpenIdClientId> GetEnumerator()
        {
            yield return RDM;
        }
    }
}
