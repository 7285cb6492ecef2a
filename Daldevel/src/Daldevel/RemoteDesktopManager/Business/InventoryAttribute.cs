using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an inventory property is shown in the inventory report: hidden, with a unit suffix,
    /// as the name of an enum value, or formatted (e.g. as a file size).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class InventoryAttribute : Attribute
    {
        public InventoryAttribute()
        {
        }

        public InventoryAttribute(InventoryAttributeFormat format)
        {
            Format = format;
        }

        public bool Hide { get; set; }

        /// <summary>
        /// Text written after the value, e.g. " MHz".
        /// </summary>
        public string Sufix { get; set; }

        /// <summary>
        /// The enum whose member names the (integer) value.
        /// </summary>
        public Type EnumType { get; set; }

        /// <summary>
        /// Null when the value is written as it is.
        /// </summary>
        public InventoryAttributeFormat? Format { get; }
    }
}
