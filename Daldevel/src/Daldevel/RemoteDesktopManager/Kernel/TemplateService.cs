/*
 * Exposes the template list and the template lookup of the ITemplateService that ServiceContainer
 * resolves on each access.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="ITemplateService"/>.
    /// </summary>
    public static class TemplateService
    {
        private static ITemplateService Service => ServiceContainer.Resolve<ITemplateService>();

        public static SortableBindingList<Connection> Templates => Service.Templates;

        /// <summary>
        /// id and includeTemplateGroupChildren, which defaults to false, are passed to the service
        /// unchanged.
        /// </summary>
        public static Connection FindTemplate(string id, bool includeTemplateGroupChildren = false) => Service.FindTemplate(id, includeTemplateGroupChildren);
    }
}
