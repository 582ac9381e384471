/*
 * Declares the managed view of a WIA type library: a numeric property-id enum, a dispatch-only
 * event interface and one delegate per event method. The enum adds no behavior; callers pass its
 * members wherever a numeric property id is expected. Events arrive through _IWiaEvents by
 * dispatch id, and each delegate has the same parameter list as the interface method whose name
 * ends its own, so a handler can be written per event. These declarations share no state and
 * impose no call order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WIALib
{
    /// <summary>
    /// The Guid attribute gives the enum the identity it carries in the type library; the member
    /// values themselves are fixed numbers that must match the ones the native side uses.
    /// </summary>
    [Guid("A0115E47-C46A-4C1D-A3B5-5ADB9F2FCD04")]
    public enum WiaItemPropertyId
    {
        /// <summary>
        /// Values are grouped by name prefix into separate numeric blocks: 1026 to 1028 for device,
        /// 2050 upward for camera device, 3074 upward for scanner device and so on.
        /// </summary>
        DeviceFirmwareVersion = 1026,
        DeviceConnectStatus = 1027,
        DeviceDeviceTime = 1028,
        /// <summary>
        /// The blocks have gaps, for example 2058, 2059, 2070 and 2072 have no member; casting such
        /// a number to this enum still compiles, but Enum.IsDefined returns false for it.
        /// </summary>
        CameraDevicePicturesTaken = 2050,
        CameraDevicePicturesRemaining = 2051,
        CameraDeviceExposureMode = 2052,
        CameraDeviceExposureComp = 2053,
        CameraDeviceExposureTime = 2054,
        CameraDeviceFNumber = 2055,
        CameraDeviceFlashMode = 2056,
        CameraDeviceFocusMode = 2057,
        CameraDevicePanPosition = 2060,
        CameraDeviceTiltPosition = 2061,
        CameraDeviceTimerMode = 2062,
        CameraDeviceTimerValue = 2063,
        CameraDevicePowerMode = 2064,
        CameraDeviceBatteryStatus = 2065,
        CameraDeviceThumbWidth = 2066,
        CameraDeviceThumbHeight = 2067,
        CameraDevicePictWidth = 2068,
        CameraDevicePictHeight = 2069,
        CameraDeviceCompressionSetting = 2071,
        CameraDeviceTimelapseInterval = 2073,
        CameraDeviceTimelapseNumber = 2074,
        CameraDeviceBurstInterval = 2075,
        CameraDeviceBurstNumber = 2076,
        CameraDeviceEffectMode = 2077,
        CameraDeviceDigitalZoom = 2078,
        CameraDeviceSharpness = 2079,
        CameraDeviceContrast = 2080,
        CameraDeviceCaptureMode = 2081,
        CameraDeviceCaptureDelay = 2082,
        CameraDeviceExposureIndex = 2083,
        CameraDeviceExposureMeteringMode = 2084,
        CameraDeviceFocusMeteringMode = 2085,
        CameraDeviceFocusDistance = 2086,
        CameraDeviceFocalLength = 2087,
        CameraDeviceRGBGain = 2088,
        CameraDeviceWhiteBalance = 2089,
        CameraDeviceUploadURL = 2090,
        CameraDeviceArtist = 2091,
        CameraDeviceCopyrightInfo = 2092,
        ScannerDeviceHorizontalBedSize = 3074,
        ScannerDeviceVerticalBedSize = 3075,
        ScannerDeviceHorizontalSheetFeedSize = 3076,
        ScannerDeviceVerticalSheetFeedSize = 3077,
        ScannerDeviceSheetFeederRegistration = 3078,
        ScannerDeviceHorizontalBedRegistration = 3079,
        ScannerDeviceVerticalBedRegistration = 3080,
        ScannerDevicePlatenColor = 3081,
        ScannerDevicePadColor = 3082,
        ScannerDeviceDocumentHandlingCapabilities = 3086,
        ScannerDeviceDocumentHandlingStatus = 3087,
        ScannerDeviceDocumentHandlingSelect = 3088,
        ScannerDeviceDocumentHandlingCapacity = 3089,
        ScannerDeviceOpticalXres = 3090,
        ScannerDeviceOpticalYres = 3091,
        ScannerDeviceEndorserCharacters = 3092,
        ScannerDeviceEndorserString = 3093,
        ScannerDeviceScanAheadPages = 3094,
        ScannerDeviceMaxScanTime = 3095,
        ScannerDevicePages = 3096,
        ScannerDevicePageSize = 3097,
        ScannerDevicePageWidth = 3098,
        ScannerDevicePageHeight = 3099,
        ScannerDevicePreview = 3100,
        ScannerDeviceTransparency = 3101,
        ScannerDeviceTransparencySelect = 3102,
        ScannerDeviceShowPreviewControl = 3103,
        ScannerDeviceMinHorizontalSheetFeedSize = 3104,
        ScannerDeviceMinVerticalSheetFeedSize = 3105,
        /// <summary>
        /// This block and the next hold one or three members each, still following the per-prefix
        /// numbering.
        /// </summary>
        FileDeviceMountPoint = 3330,
        VideoDeviceLastPictureTaken = 3586,
        VideoDeviceImagesDirectory = 3587,
        VideoDeviceDShowDevicePath = 3588,
        /// <summary>
        /// Members from 4098 on carry the Picture prefix rather than a Device one.
        /// </summary>
        PictureItemName = 4098,
        PictureFullItemName = 4099,
        PictureItemTime = 4100,
        PictureItemFlags = 4101,
        PictureAccessRights = 4102,
        PictureDatatype = 4103,
        PictureDepth = 4104,
        PicturePreferredFormat = 4105,
        PictureFormat = 4106,
        PictureCompression = 4107,
        PictureTymed = 4108,
        PictureChannelsPerPixel = 4109,
        PictureBitsPerChannel = 4110,
        PicturePlanar = 4111,
        PicturePixelsPerLine = 4112,
        PictureBytesPerLine = 4113,
        PictureNumberOfLines = 4114,
        PictureGammaCurves = 4115,
        PictureItemSize = 4116,
        PictureColorProfile = 4117,
        PictureMinBufferSize = 4118,
        /// <summary>
        /// This member shares 4118 with PictureMinBufferSize, so both names compare equal, and
        /// Enum.ToString or Enum.GetName on 4118 can return either name, not a predictable one.
        /// </summary>
        PictureBufferSize = 4118,
        PictureRegionType = 4119,
        PictureIcmProfileName = 4120,
        PictureAppColorMapping = 4121,
        PicturePropStreamCompatId = 4122,
        PictureFilenameExtension = 4123,
        PictureSuppressPropertyPage = 4124,
        CameraPictureThumbnail = 5122,
        CameraPictureThumbWidth = 5123,
        CameraPictureThumbHeight = 5124,
        CameraPictureAudioAvailable = 5125,
        CameraPictureAudioDataFormat = 5126,
        CameraPictureAudioData = 5127,
        CameraPictureNumPictPerRow = 5128,
        CameraPictureSequence = 5129,
        CameraPictureTimedelay = 5130,
        ScannerPictureCurIntent = 6146,
        ScannerPictureXres = 6147,
        ScannerPictureYres = 6148,
        ScannerPictureXpos = 6149,
        ScannerPictureYpos = 6150,
        ScannerPictureXextent = 6151,
        ScannerPictureYextent = 6152,
        ScannerPicturePhotometricInterp = 6153,
        ScannerPictureBrightness = 6154,
        ScannerPictureContrast = 6155,
        ScannerPictureOrientation = 6156,
        ScannerPictureRotation = 6157,
        ScannerPictureMirror = 6158,
        ScannerPictureThreshold = 6159,
        ScannerPictureInvert = 6160,
        /// <summary>
        /// This is the highest value; the scanner picture block runs contiguously from 6146 to
        /// here.
        /// </summary>
        ScannerPictureWarmUpTime = 6161
    }

    /// <summary>
    /// InterfaceIsIDispatch means calls are routed through IDispatch by the DispId numbers below,
    /// not by method order, so reordering members is harmless but changing a DispId breaks the
    /// binding.
    /// </summary>
    [ComImport]
    [Guid("E5F04D72-6C16-42E2-BCCA-F8D0DB4ADE06")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IWiaEvents
    {
        /// <summary>
        /// InternalCall marks the body as supplied by the runtime; strings cross as BStr in both
        /// event methods that take an id.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        void OnDeviceConnected([MarshalAs(UnmanagedType.BStr)] string Id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        void OnDeviceDisconnected([MarshalAs(UnmanagedType.BStr)] string Id);

        /// <summary>
        /// The Item argument is marshaled as a COM interface pointer and the path as a BStr,
        /// matching dispatch id 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void OnTransferComplete(
            [MarshalAs(UnmanagedType.Interface)] Item Item,
            [MarshalAs(UnmanagedType.BStr)] string Path);
    }

    /// <summary>
    /// ComVisible(false) and FHidden keep these delegates out of the COM-facing surface; they exist
    /// only for managed handlers.
    /// </summary>
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public delegate void _IWiaEvents_OnDeviceConnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string Id);

    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public delegate void _IWiaEvents_OnDeviceDisconnectedEventHandler([MarshalAs(UnmanagedType.BStr)] string Id);

    /// <summary>
    /// The parameter list and marshaling here repeat OnTransferComplete exactly, so a handler
    /// receives the same Item and path the dispatch call delivered.
    /// </summary>
    [ComVisible(false)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public delegate void _IWiaEvents_OnTransferCompleteEventHandler(
        [MarshalAs(UnmanagedType.Interface)] Item Item,
        [MarshalAs(UnmanagedType.BStr)] string Path);
}
