namespace Vallator.Twain
{
	// Values of the TWAIN specification's constants used by the capture code.

	/// <summary>
	/// Standard paper sizes (ICAP_SUPPORTEDSIZES, TWSS_*).
	/// </summary>
	public enum TwSS : short
	{
		None = 0,
		A4Letter = 1,
		B5Letter = 2,
		USLetter = 3,
		USLegal = 4,
		A5 = 5,
		B4 = 6,
		B6 = 7,
		USLedger = 9,
		USExecutive = 10,
		A3 = 11,
		B3 = 12,
		A6 = 13,
		C4 = 14,
		C5 = 15,
		C6 = 16
	}

	/// <summary>
	/// Pixel types (ICAP_PIXELTYPE, TWPT_*).
	/// </summary>
	public enum TwPT : short
	{
		Monochrome = 0,
		Gray = 1,
		RGB = 2,
		Palette = 3,
		CMY = 4,
		CMYK = 5
	}

	/// <summary>
	/// Orientations (ICAP_ORIENTATION, TWOR_*).
	/// </summary>
	public enum TwOR : short
	{
		Portrait = 0,
		Rot90 = 1,
		Rot180 = 2,
		Landscape = 3
	}

	/// <summary>
	/// Units (ICAP_UNITS, TWUN_*).
	/// </summary>
	public enum TwUN : short
	{
		Inches = 0,
		Centimeters = 1,
		Picas = 2,
		Points = 3,
		Twips = 4,
		Pixels = 5
	}

	/// <summary>
	/// Capability container types (TWON_*).
	/// </summary>
	public enum TwOn : short
	{
		DontCare = -1,
		Array = 3,
		Enum = 4,
		One = 5,
		Range = 6
	}

	/// <summary>
	/// Item types of capability containers (TWTY_*).
	/// </summary>
	public enum TwType : short
	{
		Int8 = 0,
		Int16 = 1,
		Int32 = 2,
		UInt8 = 3,
		UInt16 = 4,
		UInt32 = 5,
		Bool = 6,
		Fix32 = 7,
		Frame = 8,
		Str32 = 9,
		Str64 = 10,
		Str128 = 11,
		Str255 = 12
	}

	/// <summary>
	/// Capabilities (CAP_* and ICAP_*).
	/// </summary>
	public enum TwCap : short
	{
		XferCount = 0x0001,
		IPixelType = 0x0101,
		Brightness = 0x1101,
		Contrast = 0x1103,
		Orientation = 0x1110,
		ICapXResolution = 0x1118,
		ICapYResolution = 0x1119,
		SupportedSizes = 0x1122,
		Threshold = 0x1123
	}
}
