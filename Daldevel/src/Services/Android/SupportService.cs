/*
 * Implements the support service by forwarding each call to static helpers. Connection checks and
 * the descriptor edit, view and password-view checks go to RemoteDesktopManager.SupportHelper. The
 * add, subtype and plain support checks go to SupportManager. The class holds no state, so its
 * answers depend only on those helpers.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Services.Android
{
    class SupportService : ISupportService, IService
    {
        public string ServiceName => "SupportService";

        public IConnectionTypeDescriptor[] GetDescriptors(Connection connection)
        {
            return RemoteDesktopManager.SupportHelper.GetDescriptors(connection);
        }

        public bool SupportEdit(Connection connection)
        {
            return RemoteDesktopManager.SupportHelper.SupportEdit(connection);
        }

        public bool IsAddSupport(IConnectionTypeDescriptor descriptor)
        {
            return SupportManager.IsAddSupport(descriptor);
        }

        public bool IsSubTypeSupported(string subType)
        {
            return SupportManager.IsSubTypeSupported(subType);
        }

        public bool IsSupported(IConnectionTypeDescriptor descriptor)
        {
            return SupportManager.IsSupported(descriptor);
        }

        /// <summary>
        /// The single-descriptor and array overloads are forwarded to the matching SupportHelper
        /// overloads without any conversion.
        /// </summary>
        public bool SupportEdit(IConnectionTypeDescriptor descriptor)
        {
            return RemoteDesktopManager.SupportHelper.SupportEdit(descriptor);
        }

        public bool SupportEdit(IConnectionTypeDescriptor[] descriptors)
        {
            return RemoteDesktopManager.SupportHelper.SupportEdit(descriptors);
        }

        public bool SupportOpen(Connection connection)
        {
            return RemoteDesktopManager.SupportHelper.SupportOpen(connection);
        }

        public bool SupportView(IConnectionTypeDescriptor[] descriptors)
        {
            return RemoteDesktopManager.SupportHelper.SupportView(descriptors);
        }

        public bool SupportViewPassword(IConnectionTypeDescriptor[] descriptors)
        {
            return RemoteDesktopManager.SupportHelper.SupportViewPassword(descriptors);
        }
    }
}
