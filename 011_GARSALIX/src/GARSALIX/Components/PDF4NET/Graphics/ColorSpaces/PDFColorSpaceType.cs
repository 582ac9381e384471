namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Family of a colour space. The device families have the same values as in
	/// PDFDeviceColorSpaceType, so a device type converts to this type by a cast.
	/// </summary>
	public enum PDFColorSpaceType
	{
		Unknown = 0,
		DeviceGray = 1,
		DeviceRGB = 2,
		DeviceCMYK = 3,
		CalGray = 4,
		CalRGB = 5,
		Lab = 6,
		ICCBased = 7,
		Indexed = 8,
		Separation = 9,
		DeviceN = 10,
		Pattern = 11,
	}

	/// <summary>
	/// The three device colour spaces.
	/// </summary>
	public enum PDFDeviceColorSpaceType
	{
		DeviceGray = 1,
		DeviceRGB = 2,
		DeviceCMYK = 3,
	}
}
