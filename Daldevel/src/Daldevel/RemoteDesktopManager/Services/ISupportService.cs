/*
 * Declares capability checks per connection or per connection-type descriptor: which descriptors
 * apply to a connection, and whether a sub-type, add, open, edit, view or password view is
 * supported.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="global::Services.Android.SupportService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ISupportService : IService
    {
        IConnectionTypeDescriptor[] GetDescriptors(Connection connection);
        /// <summary>
        /// SupportEdit has three overloads: one taking a Connection, one a single descriptor and
        /// one an array. GetDescriptors produces that array form from a Connection.
        /// </summary>
        bool SupportEdit(Connection connection);
        bool IsAddSupport(IConnectionTypeDescriptor descriptor);
        bool IsSubTypeSupported(string subType);
        bool IsSupported(IConnectionTypeDescriptor descriptor);
        bool SupportEdit(IConnectionTypeDescriptor descriptor);
        bool SupportEdit(IConnectionTypeDescriptor[] descriptors);
        bool SupportOpen(Connection connection);
        /// <summary>
        /// SupportView and SupportViewPassword accept only the descriptor array form.
        /// </summary>
        bool SupportView(IConnectionTypeDescriptor[] descriptors);
        bool SupportViewPassword(IConnectionTypeDescriptor[] descriptors);
    }
}
