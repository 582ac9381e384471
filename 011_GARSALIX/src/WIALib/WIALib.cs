/*
 * Declares COM interop types for the Windows Image Acquisition automation library: creatable
 * classes, the dual dispatch interfaces they implement, and enums for device-info property ids, UI
 * flags and acquisition intents. Every method is extern with InternalCall, so the runtime forwards
 * each call to the underlying COM object. The DispId on each member must match the dispatch ID in
 * the type library, and the Guid on each type identifies the COM class or interface. Each class
 * repeats its interface's members with the same DispIds, so a call binds alike through the class
 * or the interface.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WIALib
{
    /// <summary>
    /// DispId -4 marks GetEnumerator as the COM enumeration member, which lets foreach walk the
    /// collection's items.
    /// </summary>
    [ComImport]
    [Guid("6E27C0E7-1D45-4CA7-9BF7-BD6CDDAA1ADC")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CollectionClass : ICollection, Collection, System.Collections.IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-4)]
        public virtual extern System.Collections.IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Create and GetPropById carry the same DispIds (1 and 1000) as IWiaDeviceInfo, which this
    /// class implements.
    /// </summary>
    [ComImport]
    [Guid("34E1C006-99D2-4335-B0B1-CE7B9FE5396C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DeviceInfoClass : IWiaDeviceInfo, DeviceInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern Item Create();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1000)]
        public virtual extern object GetPropById([In] WiaDeviceInfoPropertyId Id);
    }

    [ComImport]
    [Guid("C34C8CE7-B253-4F89-AA25-8A24AD71D0C0")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// The new modifier hides IEnumerable.GetEnumerator, so this declaration with DispId -4 is
        /// the one bound through COM.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(-4)]
        new System.Collections.IEnumerator GetEnumerator();
    }

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("B10BA1BC-3713-4EC0-8EEA-690EBD2CED8A")]
    public interface IWia
    {
        /// <summary>
        /// The device argument is a ref object marshalled as UnmanagedType.Struct, that is, a
        /// VARIANT passed in and out.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        Item Create([In] [MarshalAs(UnmanagedType.Struct)] ref object Device);

        /// <summary>
        /// FHidden marks this member as hidden in the type library.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(10010)]
        void _DebugDialog(int fWait);
    }

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("5267FF5E-7CAF-4769-865D-17A25968525E")]
    public interface IWiaDeviceInfo
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        Item Create();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1000)]
        object GetPropById([In] WiaDeviceInfoPropertyId Id);
    }

    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("D06D503F-4B71-40F3-94A7-66478F732BC9")]
    public interface IWiaDispatchItem
    {
        /// <summary>
        /// Both arguments default to 0 through default(...), and 0 is not a named WiaFlag or
        /// WiaIntent member, so a call without arguments passes no flag bits and no intent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        Collection GetItemsFromUI([In] WiaFlag Flags = default(WiaFlag), [In] WiaIntent Intent = default(WiaIntent));

        /// <summary>
        /// The file name is marshalled as a BSTR; AsyncTransfer defaults to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Transfer([In] [MarshalAs(UnmanagedType.BStr)] string Filename, [In] bool AsyncTransfer = false);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        Item TakePicture();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1000)]
        object GetPropById([In] WiaItemPropertyId Id);
    }

    /// <summary>
    /// Repeats IWiaDispatchItem's four members with identical DispIds and default arguments.
    /// </summary>
    [ComImport]
    [Guid("E6C45109-442C-4585-BE44-F5D2884E544A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ItemClass : IWiaDispatchItem, Item
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern Collection GetItemsFromUI([In] WiaFlag Flags = default(WiaFlag), [In] WiaIntent Intent = default(WiaIntent));

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Transfer([In] [MarshalAs(UnmanagedType.BStr)] string Filename, [In] bool AsyncTransfer = false);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern Item TakePicture();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1000)]
        public virtual extern object GetPropById([In] WiaItemPropertyId Id);
    }

    /// <summary>
    /// SafeWiaClass and WiaClass both implement IWia with the same DispIds and are marked
    /// creatable, but only WiaClass declares ComSourceInterfaces for _IWiaEvents, so only it
    /// exposes COM events to .NET handlers.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("0DAD5531-BF31-43AC-A513-1F8926BBF5EC")]
    public class SafeWiaClass : IWia, SafeWia
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern Item Create([In] [MarshalAs(UnmanagedType.Struct)] ref object Device);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [DispId(10010)]
        public virtual extern void _DebugDialog(int fWait);
    }

    [ComImport]
    [Guid("4EC4272E-2E6F-4EEB-91D0-EBC4D58E8DEE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("WIALib._IWiaEvents\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class WiaClass : IWia, Wia, _IWiaEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern Item Create([In] [MarshalAs(UnmanagedType.Struct)] ref object Device);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(10010)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void _DebugDialog(int fWait);
    }

    /// <summary>
    /// Ids run contiguously from 2 to 15; GetPropById takes one of them and returns the property
    /// value as object.
    /// </summary>
    [Guid("9EED984D-AAC3-43CB-A993-98403F5ADC55")]
    public enum WiaDeviceInfoPropertyId
    {
        DeviceInfoDevId = 2,
        DeviceInfoVendDesc = 3,
        DeviceInfoDevDesc = 4,
        DeviceInfoDevType = 5,
        DeviceInfoPortName = 6,
        DeviceInfoDevName = 7,
        DeviceInfoServerName = 8,
        DeviceInfoRemoteDevId = 9,
        DeviceInfoUIClsid = 10,
        DeviceInfoHwConfig = 11,
        DeviceInfoBaudRate = 12,
        DeviceInfoStiGenCapabilities = 13,
        DeviceInfoWiaVersion = 14,
        DeviceInfoDriverVersion = 15,
    }

    /// <summary>
    /// Both values are single bits (2 and 4), so they can be ORed to 6, although the enum is not
    /// marked [Flags].
    /// </summary>
    [Guid("56385E6A-12C5-419D-8516-062B9613E042")]
    public enum WiaFlag
    {
        SingleImage = 2,
        UseCommonUI = 4,
    }

    /// <summary>
    /// Image types use the low bits 1, 2 and 4, and the size or quality choices use bits 16 to 18
    /// (65536 = 0x10000, 131072, 262144), so one of each can be ORed without overlap, e.g.
    /// ImageTypeText | MinimizeSize = 65540.
    /// </summary>
    [Guid("E9F173A4-EF5C-4553-9F80-87ECFB636D9B")]
    public enum WiaIntent
    {
        ImageTypeColor = 1,
        ImageTypeGrayscale = 2,
        ImageTypeText = 4,
        MinimizeSize = 65536,
        MaximizeQuality = 131072,
        BestPreview = 262144,
    }
}
