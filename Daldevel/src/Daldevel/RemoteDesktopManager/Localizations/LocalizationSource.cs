using System.Globalization;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Localizations
{
    /// <summary>
    /// Looks texts up by key in the resource sets registered, the override set first, in the
    /// culture asked for (the current UI culture by default).
    /// </summary>
    public class LocalizationSource
    {
        private readonly List<ResourceManager> resourceManagers = new List<ResourceManager>();

        /// <summary>The source the process translates with.</summary>
        public static LocalizationSource Default { get; set; }

        /// <summary>Set on developer machines, where missing translations are reported.</summary>
        public static bool IsDevelopmentComputer { get; set; }

        /// <summary>A resource set whose texts win over the registered ones; null for none.</summary>
        public ResourceManager ForceOverride { get; set; }

        /// <summary>Adds a resource set to the look-ups; one already registered is not added again.</summary>
        public void RegisterResourceManager(ResourceManager resourceManager)
        {
            ArgumentNullException.ThrowIfNull(resourceManager);
            lock (resourceManagers)
            {
                if (!resourceManagers.Contains(resourceManager))
                {
                    resourceManagers.Add(resourceManager);
                }
            }
        }

        /// <summary>The text of the key; null when no resource set has it.</summary>
        public virtual string GetTranslationWithNull([NotNull] string code, CultureInfo cultureInfo = null)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            cultureInfo ??= CultureInfo.CurrentUICulture;
            string text = ForceOverride?.GetString(code, cultureInfo);
            if (text != null)
            {
                return text;
            }

            lock (resourceManagers)
            {
                foreach (var resourceManager in resourceManagers)
                {
                    text = resourceManager.GetString(code, cultureInfo);
                    if (text != null)
                    {
                        return text;
                    }
                }
            }

            return null;
        }

        /// <summary>The text of the key, or the key itself when no resource set has it.</summary>
        public string GetTranslation(string code, CultureInfo cultureInfo = null)
        {
            return GetTranslationWithNull(code, cultureInfo) ?? code;
        }

        /// <summary>A control is translated when a text exists under its name.</summary>
        protected virtual bool CanTranslateControl(IControlWrapper control)
        {
            return control != null && !string.IsNullOrEmpty(control.Name) && GetTranslationWithNull(control.Name) != null;
        }
    }

    /// <summary>A user-interface control seen by the translation: its name, tag and text.</summary>
    public interface IControlWrapper
    {
        object Control { get; }

        string Name { get; }

        string Tag { get; }

        string Text { get; }
    }

    /// <summary>A control whose text could not be translated, as the Android views report it.</summary>
    public class AndroidTranslationErrorItem : IEquatable<AndroidTranslationErrorItem>
    {
        public string ControlName { get; set; }

        public string ControlType { get; set; }

        public string DefaultText { get; set; }

        public string Parent { get; set; }

        public bool Equals(AndroidTranslationErrorItem other)
        {
            return other != null && ControlName == other.ControlName && ControlType == other.ControlType && DefaultText == other.DefaultText && Parent == other.Parent;
        }

        public override bool Equals(object obj) => Equals(obj as AndroidTranslationErrorItem);

        public override int GetHashCode() => HashCode.Combine(ControlName, ControlType, DefaultText, Parent);
    }

    /// <summary>Marks a parameter that must not be null.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
