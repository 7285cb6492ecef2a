/*
 * A tree of plain data classes, with no behavior of their own, that describes one computer's
 * inventory. InventorySystemInformation is the root. Parts a computer has once (system, BIOS,
 * operating system, time zone, device group) are single objects, and parts that can repeat are
 * arrays. RemoteDevice adds a second level that groups keyboards, pointing devices and other
 * devices as nested classes. A few properties carry [Inventory] to add a unit suffix or a size
 * format. Every other property is written as it is, and no property here uses Hide or EnumType.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The hardware and software inventory of a computer, as read from it (WMI classes of the
    /// same names). InventoryManager writes every public property of each part into its report,
    /// labelled by the "lbl" + property name resource, as the [Inventory] attribute says.
    /// Parts that were not read stay null.
    /// </summary>
    public class InventorySystemInformation
    {
        public RemoteSystem System { get; set; }

        public RemoteBios Bios { get; set; }

        public RemoteOperatingSystem OperatingSystem { get; set; }

        public RemoteTimeZone TimeZone { get; set; }

        public RemoteMotherboard[] Motherboards { get; set; }

        /// <summary>
        /// One array item per processor read, each shaped as RemoteProcessor below.
        /// </summary>
        public RemoteProcessor[] Processors { get; set; }

        public RemoteMemory[] Memory { get; set; }

        public RemoteCDRom[] CDRoms { get; set; }

        public RemoteSoundDevice[] SoundDevice { get; set; }

        public RemoteVideo[] Videos { get; set; }

        public RemoteMonitor[] Monitors { get; set; }

        /// <summary>
        /// Unlike its neighbours this is one object, not an array; the repeating items sit in its
        /// three arrays.
        /// </summary>
        public RemoteDevice Devices { get; set; }

        public RemoteLogicalDrive[] LogicalDrives { get; set; }

        public RemoteNetworkAdapter[] NetworkAdapters { get; set; }

        public RemoteShare[] Shares { get; set; }

        public RemotePrinter[] Printers { get; set; }

        public RemoteLocalAccount[] LocalAccounts { get; set; }

        /// <summary>
        /// Installed programs, each in the RemoteProgram shape below.
        /// </summary>
        public RemoteProgram[] Products { get; set; }

        public RemoteQuickFixEngineering[] QuickFixEngineerings { get; set; }
    }

    public class RemoteSystem
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// A long, not an int, so values above 2,147,483,647 fit; every property in this file with
        /// the FileSize format is likewise a long.
        /// </summary>
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long TotalPhysicalMemory { get; set; }
    }

    public class RemoteBios
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public string SerialNumber { get; set; }
        public string Version { get; set; }
    }

    /// <summary>
    /// Memory sizes are in kilobytes as read; the report turns them into bytes.
    /// </summary>
    public class RemoteOperatingSystem
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Version { get; set; }
        public string ServicePack { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Not nullable, so a date that was never set holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime InstallDate { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long FreePhysicalMemory { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long FreeVirtualMemory { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long SizeStoredInPagingFiles { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long TotalVirtualMemorySize { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long TotalVisibleMemorySize { get; set; }
    }

    public class RemoteTimeZone
    {
        public string Description { get; set; }
    }

    public class RemoteMotherboard
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        public string Product { get; set; }
        public string SerialNumber { get; set; }
    }

    public class RemoteProcessor
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        /// <summary>
        /// No attribute, so core and logical processor counts are written as plain numbers, such as
        /// 8.
        /// </summary>
        public int NumberOfCores { get; set; }
        public int NumberOfLogicalProcessors { get; set; }
        /// <summary>
        /// The suffix goes after the plain value, so 2400 is written "2400 MHz". Format stays null
        /// because the parameterless constructor is used and only Sufix is set.
        /// </summary>
        [Inventory(Sufix = " MHz")]
        public int MaxClockSpeed { get; set; }
    }

    public class RemoteMemory
    {
        public string Name { get; set; }
        public string BankLabel { get; set; }
        public string DeviceLocator { get; set; }
        /// <summary>
        /// Formatted as a file size and kept as a long, like the other FileSize properties.
        /// </summary>
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long Capacity { get; set; }
        /// <summary>
        /// Same " MHz" suffix as MaxClockSpeed, added after the plain number.
        /// </summary>
        [Inventory(Sufix = " MHz")]
        public int Speed { get; set; }
    }

    public class RemoteCDRom
    {
        public string Name { get; set; }
        public string Drive { get; set; }
        public string Manufacturer { get; set; }
    }

    public class RemoteSoundDevice
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
    }

    public class RemoteVideo
    {
        public string Name { get; set; }
        public string VideoProcessor { get; set; }
        /// <summary>
        /// Video memory, formatted as a file size like Capacity.
        /// </summary>
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long AdapterRAM { get; set; }
        public string DriverVersion { get; set; }
    }

    public class RemoteMonitor
    {
        public string Name { get; set; }
        public string Manufacturer { get; set; }
        /// <summary>
        /// Width and height are separate plain ints with no suffix, so a 1920x1080 screen gives two
        /// values, 1920 and 1080.
        /// </summary>
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
    }

    /// <summary>
    /// The input and other plain devices.
    /// </summary>
    public class RemoteDevice
    {
        public RemoteKeyboard[] Keyboards { get; set; }

        public RemotePointingDevice[] PointingDevices { get; set; }

        public RemoteSimpleDevice[] SimpleDevice { get; set; }

        /// <summary>
        /// Nested in RemoteDevice, so code outside names it RemoteDevice.RemoteKeyboard; the same
        /// holds for the two classes below.
        /// </summary>
        public class RemoteKeyboard
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string Layout { get; set; }
        }

        public class RemotePointingDevice
        {
            public string Name { get; set; }
            public string Manufacturer { get; set; }
            /// <summary>
            /// A plain count, such as 3, with no suffix.
            /// </summary>
            public int NumberOfButtons { get; set; }
        }

        public class RemoteSimpleDevice
        {
            public string Name { get; set; }
            public string Description { get; set; }
        }
    }

    public class RemoteLogicalDrive
    {
        public string Name { get; set; }
        public string VolumeName { get; set; }
        public string FileSystem { get; set; }
        /// <summary>
        /// Size and FreeSpace are formatted alike. The space in use is not stored; it would be Size
        /// minus FreeSpace.
        /// </summary>
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long Size { get; set; }
        [Inventory(InventoryAttributeFormat.FileSize)]
        public long FreeSpace { get; set; }
    }

    public class RemoteNetworkAdapter
    {
        public string Description { get; set; }
        public string MACAddress { get; set; }
        /// <summary>
        /// Address, gateway and DNS server are each a single string rather than an array.
        /// </summary>
        public string IPAddress { get; set; }
        public string DefaultIPGateway { get; set; }
        public string DNSServer { get; set; }
        /// <summary>
        /// The booleans here and in RemotePrinter and RemoteLocalAccount carry no attribute and are
        /// written as they are.
        /// </summary>
        public bool DHCPEnabled { get; set; }
    }

    public class RemoteShare
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
    }

    public class RemotePrinter
    {
        public string Name { get; set; }
        public string DriverName { get; set; }
        public string PortName { get; set; }
        public bool Default { get; set; }
        public bool Shared { get; set; }
    }

    public class RemoteLocalAccount
    {
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Description { get; set; }
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// An installed program.
    /// </summary>
    public class RemoteProgram
    {
        public string Name { get; set; }
        public string Vendor { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// The same non-nullable DateTime as the operating system's InstallDate, so an unset date
        /// is DateTime.MinValue.
        /// </summary>
        public DateTime InstallDate { get; set; }
        public string InstallLocation { get; set; }
        public string LocalPackage { get; set; }
        public string HelpLink { get; set; }
        public string HelpTelephone { get; set; }
        public string RegCompany { get; set; }
        public string RegOwner { get; set; }
        public string SKUNumber { get; set; }
        public string URLInfoAbout { get; set; }
        public string URLUpdateInfo { get; set; }
    }

    /// <summary>
    /// An installed update (hotfix).
    /// </summary>
    public class RemoteQuickFixEngineering
    {
        public string HotFixID { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public DateTime InstallDate { get; set; }
        /// <summary>
        /// A string kept beside the DateTime InstallDate; the two are separate values, and neither
        /// is derived from the other.
        /// </summary>
        public string InstalledOn { get; set; }
        public string FixComments { get; set; }
        public string FixStatus { get; set; }
        public string ServicePackInEffect { get; set; }
    }
}
