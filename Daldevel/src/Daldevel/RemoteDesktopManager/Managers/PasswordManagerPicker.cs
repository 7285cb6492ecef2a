using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Lets the user pick one item of an outside password manager in the application's entry picker.</summary>
    internal static class PasswordManagerPicker
    {
        /// <summary>The item picked; null when there is none or the choice is cancelled.</summary>
        public static T Pick<T>(IReadOnlyList<T> items, Func<T, string> name, Func<T, string> folder, string title)
            where T : class
        {
            if (items == null || items.Count == 0)
            {
                return null;
            }

            var entries = items.Select(item => new Connection { ID = Guid.NewGuid(), Name = name(item) ?? string.Empty, Group = folder(item) ?? string.Empty }).ToArray();
            var picked = UIService.ShowSelectEntry(entries, false, title);
            return picked == null ? null : items[Array.IndexOf(entries, picked)];
        }
    }
}
