namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The licensing scope of the product. The application descriptors import it statically; the
    /// product, application and platform kinds themselves are the ProductNames, ApplicationType,
    /// ApplicationSource and ApplicationPlatform enums.
    /// </summary>
    public static class ProductLicense
    {
    }
}
