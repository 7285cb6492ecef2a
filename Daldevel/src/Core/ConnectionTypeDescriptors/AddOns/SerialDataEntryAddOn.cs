/*
 * Declares one fixed GUID used as an add-on identifier.
 */
using System;

namespace Core.ConnectionTypeDescriptors.AddOns
{
    public class SerialDataEntryAddOn
    {
        public static readonly Guid ADDON_ID = new Guid("{A067CAF6-848A-4f33-9926-D03F9702AAF5}");
    }
}
