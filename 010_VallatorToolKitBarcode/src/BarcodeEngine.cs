using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Vallator.ToolKit.Barcode
{
	/// <summary>
	/// Exposes functionality the barcode encoding/decoding provided in AxBar32.dll
	/// </summary>
	public partial class BarcodeEngine
	{	
		/// <summary>
		/// These sizes must equal the Size values declared on the matching structures below, since
		/// they are what gets passed to the engine and used for unmanaged allocation.
		/// </summary>
		private const int sizeOfAxImage32 = 48;
		private const int sizeOfAxBar32 = 144;
		private const int sizeOfAxBarMulti32 = 128;
		private const int sizeOfBITMAPINFOHEADER = 40;
		private const int sizeOfRGBQUAD = 4;
		/// <summary>
		/// Byte value 255 is used as the not-set marker, matching BarCodeWriteType.UNKNOWN.
		/// </summary>
		private const byte UNKNOWN = 255;

		#region Structures

		// BITMAPINFOHEADER
		[StructLayout(LayoutKind.Explicit, Size=40)]
			private struct BITMAPINFOHEADER
		{
			[FieldOffset( 0)]	public int biSize;
			[FieldOffset( 4)]	public int biWidth;
			[FieldOffset( 8)]	public int biHeight;
			[FieldOffset(12)]	public short biPlanes;
			[FieldOffset(14)]	public short biBitCount;
			[FieldOffset(16)]	public int biCompression;
			[FieldOffset(20)]	public int biSizeImage;
			[FieldOffset(24)]	public int biXPelsPerMeter;
			[FieldOffset(28)]	public int biYPelsPerMeter;
			[FieldOffset(32)]	public int biClrUsed;
			[FieldOffset(36)]	public int biClrImportant;
		};
		
		// RGBQUAD
		[StructLayout(LayoutKind.Explicit, Size=4)]
			private struct RGBQUAD
		{
			[FieldOffset(0)]	public byte rgbBlue;
			[FieldOffset(1)]	public byte rgbGreen;
			[FieldOffset(2)]	public byte rgbRed;
			[FieldOffset(3)]	public byte rgbReserved;
		};
		// AXIMAGE32
		[StructLayout(LayoutKind.Sequential, Size=48)]
			private struct AXIMAGE32
		{
			public int dwType;
			public int dwLineLength;
			public int dwNumLines;
			public int dwBuffWidth;
			public ushort wPlanes;
			public ushort wBitsPerPixel;
			public int pBits;
			public int dwBuffNumLines;
			public uint dwDpiX;
			public uint dwDpiY;
			public int dwSize;
			public int hBits;
			public byte cFillOrder;
			public byte cWhiteDot;
			
			
			/// <summary>
			/// Only the resolutions and the pixel pointer are set; every other field is zeroed
			/// because the engine treats them as don't-care for this call.
			/// </summary>
			internal AXIMAGE32(ushort horizontalResolution, ushort verticalResolution, System.IntPtr intPtrToBits)
			{
				dwDpiX = horizontalResolution;			/* X dots per inch            1 dot is one black pixel or white pixel */
				dwDpiY = verticalResolution;			/* Y dots per inch            1 dot is one black pixel or white pixel */
				// ToInt32 throws OverflowException in a 64-bit process when the address exceeds
				// the 32-bit range, so this layout assumes a 32-bit process.
				pBits = intPtrToBits.ToInt32();			/* pointer to pixel bits      for don't care                          */
				dwType = 0;								/* image format type          for don't care                          */
				dwLineLength = 0;						/* number of bytes in line    for don't care                          */
				dwNumLines = 0;							/* number of lines            for don't care                          */
				dwBuffWidth = 0;						/* buffer width               for don't care                          */
				wPlanes = 0;							/* number of color planes     for don't care                          */
				wBitsPerPixel = 0;						/* number of bits per pixel   for don't care                          */
				dwBuffNumLines = 0;						/* buffer height              for don't care                          */
				dwSize = 0;								/* structure size             for don't care                          */
				hBits = 0;								/* Global memory handle       for don't care                          */
				cFillOrder = 0;							/* Set by routine             for don't care                          */
				cWhiteDot = 0;							/* Set by routine             for don't care                          */
			} // end - constructor
		};

		// AXBAR32
		[StructLayout(LayoutKind.Sequential, Size=144)]
			private struct AXBAR32
		{
			/// <summary>
			/// The explicit Size of 144 must match sizeOfAxBar32 and the engine's own layout;
			/// changing any field type here shifts every later offset the engine reads or writes.
			/// </summary>
			public int size;			/* structure size                <-> */

			public int dwStartX;		/* initial scan positions        <-> */
			public int dwStartY;
			public int dwSizeX;			/* scan lengths                  <-> */
			public int dwSizeY;

			public int dwOutStartX;		/* output scan positions          -> */
			public int dwOutStartY;
			public int dwOutSizeX;		/* output scan lengths            -> */
			public int dwOutSizeY;

			public uint dwReadType;		/* format flags returned        <-  */
			public byte cDirection;		/* scan directions of bar codes <->  */
			public byte cMode;			/* for future use                <->  */

			public byte cType;			/* bar code type                <->  */
			public byte cUnits;			/* output dimension unit         ->  */
			public byte cErrorCheck;	/* perform error check           ->  */
			public byte cTextOut;		/* output text                   ->  */
			public byte cOutType;		/* output type                   ->  */
			public byte cGranularity;	/* narrow bar granularity        ->  */
			public byte cMinLength;		/* minimum length                ->  */
			public byte cMaxLength;		/* maximum length reserved, do not set */
			public ushort Filler2;		/* for future use                ->  */

			/// <summary>
			/// Held as a 32-bit int rather than IntPtr, so a buffer address only fits when the
			/// process runs as 32-bit.
			/// </summary>
			public int pMultiple;		/* AXBARMULTIPLE32 list          ->  */
			public int MultipleMax;		/* maximum number of entries in pMultiple   */
			public int MultipleCount;	/* actual number of entries returned <-  */
			public int WhiteLines;		/* number of quite zone lines <->    */

			/// <summary>
			/// These 64 fields stand in for a fixed 64-byte barcode text buffer inside the 144-byte
			/// native layout; their count and order fix the offsets of dwFlags and the colour
			/// fields after them, so none may be added, removed or reordered.
			/// </summary>
			public byte strBarcode00; public byte strBarcode01;	public byte strBarcode02;	public byte strBarcode03;
			public byte strBarcode04;	public byte strBarcode05;	public byte strBarcode06;	public byte strBarcode07;
			public byte strBarcode08;	public byte strBarcode09;	public byte strBarcode10;	public byte strBarcode11;
			public byte strBarcode12;	public byte strBarcode13;	public byte strBarcode14;	public byte strBarcode15;
			public byte strBarcode16;	public byte strBarcode17;	public byte strBarcode18;	public byte strBarcode19;
			public byte strBarcode20;	public byte strBarcode21;	public byte strBarcode22;	public byte strBarcode23;
			public byte strBarcode24;	public byte strBarcode25;	public byte strBarcode26;	public byte strBarcode27;
			public byte strBarcode28;	public byte strBarcode29;	public byte strBarcode30;	public byte strBarcode31;
			public byte strBarcode32;	public byte strBarcode33;	public byte strBarcode34;	public byte strBarcode35;
			public byte strBarcode36;	public byte strBarcode37;	public byte strBarcode38;	public byte strBarcode39;
			public byte strBarcode40;	public byte strBarcode41;	public byte strBarcode42;	public byte strBarcode43;
			public byte strBarcode44;	public byte strBarcode45;	public byte strBarcode46;	public byte strBarcode47;
			public byte strBarcode48;	public byte strBarcode49;	public byte strBarcode50;	public byte strBarcode51;
			public byte strBarcode52;	public byte strBarcode53;	public byte strBarcode54;	public byte strBarcode55;
			public byte strBarcode56;	public byte strBarcode57;	public byte strBarcode58;	public byte strBarcode59;
			public byte strBarcode60;	public byte strBarcode61;	public byte strBarcode62;	public byte strBarcode63;
			
			public uint dwFlags;      /* special flag defines           */
			public uint crColorBar;   /* bar code read/write BGR color  */
			public uint crColorSpace; /* bar code read/write BGR color  */
		};

		// AXBARMULTIPLE32
		[StructLayout(LayoutKind.Sequential)]
		private struct AXBARMULTIPLE32  
			{
			// for not used readed area, zeros are returned at all fields   */
			public int Status;       /* reserved for future use            */
			public int OutType;      /* reserved for future use            */
			public int Duplicate;    /* reserved for future use            */
			public int OutStartX;    /* readed position X                <- */
			public int OutStartY;    /* readed position Y                <- */
			public int OutSizeX;     /* not used readed area X length    <- */
			public int OutSizeY;     /* not used readed area Y length    <- */
			public byte strBarcode00;
			} // end - struct definition - don't delete - not in use
		#endregion

		#region Enumerations
		// Enum: Barcode Codes
		public enum BarCodeType : uint
		{
			EAN_13   = 0x00000001, // EAN 13 bar code
			EAN_8    = 0x00000002, // EAN 8 bar code 
			UPCA     = 0x00000004, // UPC-A bar code 
			UPCE     = 0x00000008, // UPC-E bar code 
			CODE_39  = 0x00000010, // CODE-39 bar code 
			CODE_128 = 0x00000040, // CODE-128 bar code 
			CODE_I25 = 0x00000080, // CODE-I25 bar code
			CODA_BAR = 0x00000100, // CODABAR bar code 
			UCCEAN_128 = 0x00000200, // UCC & EAN-128 bar code (2 of 5 format use Codabar) 
			CODE_93 = 0x00000400, // CODE-93 bar code - revision 92/10/12 
			CODE_35 = 0x00000800, // CODE-35 bar code - this is for YCHMC bar code 
			All = 0xFFFFFFFF, // all bar code types are enabled 
		}
		/// <summary>
		/// Marked as flags so single directions can be combined; Horizontal (3) is LeftToRight |
		/// RightToLeft, Vertical (12) is TopToBottom | BottomToTop, and All (15) is all four.
		/// </summary>
		[System.FlagsAttribute]
		public enum BarCodeDirection : byte
		{
			LeftToRight = 1,		// scan left to right direction 
			RightToLeft = 2,		// scan right to left direction 
			TopToBottom = 4,		// scan top to bottom direction 
			BottomToTop = 8,		// scan bottom to top direction 
			/// <summary>
			/// Composite values must stay equal to the OR of their parts, or combined directions
			/// passed to the engine change meaning.
			/// </summary>
			Horizontal	= 3,		// scan horizontal direction 
			Vertical	= 12,		// scan vertical direction 
			All			= 15,		// scan all direction 
		}
		/// <summary>
		/// ReadMultiple selects the multiple-read path, which relies on pMultiple, MultipleMax and
		/// MultipleCount in AXBAR32.
		/// </summary>
		private enum BarCodeOperation : byte
		{
			Read	 = 0,			// read bar codes 
			Write	 = 1,			// write bar codes 
			ReadMultiple = 2,		// function: AxBarMultipleRead() 
		}
		private enum BarCodeUnits
		{
			Pixels		= 0,		// pixels 
			Inches		= 1,		// inches 
			Millimeters	= 2,		// millimeters 
		}
		/// <summary>
		/// Bits may be combined; All (7) equals the OR of the three named flags.
		/// </summary>
		[FlagsAttribute]
		public enum BarCodeFlags : uint
		{
			DestroyImageOK	= 0x00000001,	// Destroy of the image data is allowed 
			PartialsOK		= 0x00000002,	// recognize partial Barcodes 
			AvoidBlock		= 0x00000004,	// avoid block errors in the picture 
			All				= 0x00000007,	// all available flags checked
		}
		private enum BarcodeBoolean : byte {No, Yes}
		// GENERIC error codes matching ordinals for ERROR COMMAND FILE defined in cmderr.h
		private enum AxtelErrors : byte // user defined offset
		{
			// AXIMG32.DLL
			OPTIONS_POINTER   = 10,  // 40A - pointer of option data sructure is null
			OPTIONS_UNITS     = 11,  // 40B - unit's value of option data sructure is not correct    
			OPTIONS_SIZE      = 12,  // 40C - size of option data sructure is not correct     
			USAGE_LIMIT       = 13,  // 40D - trial version usage count limit
			NOTSUPPORTED      = 14,  // 40E - function not supported
		}
		// Axtel reorganized BGS error numbers which return STANDARD codes
		private enum BarcodeErrors : byte
		{
			MODE			= 40,			// requested mode is not supported 
			TYPE			= 41,			// type is not a leagal type 
			ERRORCHECK		= 42,			// errorcheck flag is not 0 or 1 
			TEXTOUT			= 43,			// textout flag is not 0 or 1 
			WIDTH			= 44,			// output line length is too small 
			HEIGHT			= 45,			// number of output lines is too small 
			TOSMALL			= 46,			// data in buffer was to small, some data is lost 
			STRING			= 47,			// not a vaild digit or character in barcode string 
			NOTFOUND		= 48,			// no barcode was found in bitmap 
			UNITS			= 49,			// units out of range (0 to 2) 
			MULTIPLE		= 50,			// multiple should be set to none zero to report multiples' structures 
			PMULTIPLE		= 51,			// pMultiple should be set to point to buffer for AXBARMULTIPLE32 
			MULTIPLEMAX		= 52,			// MultipleMax should be set to max buffer size for AXBARMULTIPLE32 */ 
			GROUP			= 53			// the barcode space is too small to have group rows and columns 
		}
		private enum AxtelReturnCode : byte
		{ 
			NORMAL = 0, 
			MOREOUTPUT, 
			MOREINPUT, 
			OUT_STRIP_DONE, 
			IN_STRIP_DONE 
		}
		// Enum: Barcode Write Codes
		public enum BarCodeWriteType : byte
		{
			EAN_13   = 0x00,
			EAN_8    = 0x01,
			UPCA     = 0x02,
			UPCE     = 0x03,
			CODE_39  = 0x04,
			CODE_128 = 0x06,
			CODE_I25 = 0x07,
			UNKNOWN  = 0xFF,
		}
		#endregion

		#region DLL Imports
		#region AXIM prototypes
		// AxBarGetVersion32() takes no parameters
		// Engine version 1
		[ DllImport("AxBar32.dll", CharSet = CharSet.Ansi, ExactSpelling = true) ]
			private static extern int AxBarGetVersion32();
		#endregion

		#region AXBAR prototypes
		// AxBarInit32( ipBar, SizeOfStructure ) takes BarStucture and size
		// Engine version 1
		[ DllImport("axbar32.dll", CharSet = CharSet.Ansi, ExactSpelling = true) ]
			private static extern short AxBarInit32(IntPtr ipBar, int dwSize);
		// AxBarDIB32( ipAxImage, ipBar, pbmi ) takes IMAGE32 structure, BAR structure and pointer to BITMAPINFOHEADER
		// Engine version 1
		[ DllImport("axbar32.dll", CharSet = CharSet.Ansi, ExactSpelling = true) ]
			private static extern short AxBarDIB32(IntPtr ipAxImage, /* AXIMAGE32 STRUCTURE AxImage.dll */ IntPtr ipBar, /* AXBAR32 STRUCTURE AxBarX.dll */ IntPtr pbmi /* pointer BITMAPINFOHEADER structure */);
		// AxBarBitmap32( ipAxImage, ipBar, hBitmap ) take IMAGE32 structure, BAR structure and bitmap handle
		// Engine version 1
		[ DllImport("axbar32.dll", CharSet = CharSet.Ansi, ExactSpelling = true) ]
			private static extern short AxBarBitmap32(IntPtr ipAxImage, /* AXIMAGE32 STRUCTURE AxImage.dll */ IntPtr ipBar, /* AXBAR32 STRUCTURE AxBarX.dll */ IntPtr hBitmap /* bitmap handle */);
		#endregion

		#endregion
		#region BITMAP STORAGE METHODS
		// examine the bitmap's color depth (bits per Pixel)
		// 1, 4, 8, 24, 32 supported
		private static short GetBitCount(PixelFormat pixelFormat)
		{
			// Any pixel format not matched below, including 16-bit and 48/64-bit formats, falls
			// through and is reported as 1 bit per pixel.
			short returnPixelFormat=1; // default to monochrome
			switch ( pixelFormat ) 
			{
	
				// All three 32-bit formats map to the same depth; alpha handling is not
				// distinguished here.
				case PixelFormat.Format32bppRgb:  // 32 Bits per pixel
				{
					returnPixelFormat = 32;
					break;
				}
				case PixelFormat.Format32bppArgb:  // 32 Bits per pixel
				{
					returnPixelFormat = 32;
					break;
				}
				case PixelFormat.Format32bppPArgb: // 32 Bits per pixel
				{
					returnPixelFormat = 32;
					break;
				}
				case PixelFormat.Format24bppRgb: // 24 Bits per pixel 
				{
					returnPixelFormat = 24;
					break;
				}
				case PixelFormat.Format4bppIndexed: // 4 Bits per pixel
				{
					returnPixelFormat = 4;
					break;
				}
				case PixelFormat.Format8bppIndexed: // 8 Bits per pixel 
				{
					returnPixelFormat = 8;
					break;
				}
				case PixelFormat.Format1bppIndexed: // 1 Bit per pixel
				{
					returnPixelFormat = 1;
					break;
				}
			}	
			return returnPixelFormat;
		}
		// MemoryHandle - Release all memory handles
		private static void FreeHandle(IntPtr hDIB)
		{	
				// Free allocated space 
			if ( hDIB != System.IntPtr.Zero )			// if non - Zero a block is allocated
				Marshal.FreeHGlobal(hDIB); // release the memory
	}
		#endregion
		#region BARCODE FUNTIONS
        /// <summary>
        /// Returns false instead of throwing when AxBar32.dll cannot be loaded or the entry point
        /// is missing, because any exception from the first native call is swallowed.
        /// </summary>
        public static bool IsEngineAvailable()
        {
            bool mbEngineAPIAvailable = false;
            try
            {
                // The return value is ignored; the call only proves the native library loads and
                // exports this entry point.
                AxBarGetVersion32();
                mbEngineAPIAvailable = true;
            }
            catch
            {
                mbEngineAPIAvailable = false;
            }
            return mbEngineAPIAvailable;
        }
		/// <summary>
		/// A thin public wrapper over DoRecognizeBarCode; numberRequested sets how many barcodes to
		/// return and delim is passed along with them for joining multiple results into rtnBarcode.
		/// </summary>
		public static long GetBarCode(Bitmap bmp, out string rtnBarcode, BarcodeEngine.BarCodeType barCodeType, BarcodeEngine.BarCodeDirection barCodeDirection, int granularity, int whiteLines, int minLength, bool errorCheck, BarcodeEngine.BarCodeFlags barCodeFlags, Rectangle recognitionRectangle, int numberRequested, string delim)
		{
			return DoRecognizeBarCode(bmp, out rtnBarcode, barCodeType, barCodeDirection, granularity, whiteLines, minLength, errorCheck, barCodeFlags, recognitionRectangle, numberRequested, delim);			
		}

		/// <summary>
		/// A thin public wrapper over DoWriteBarCode, which draws barCode into bmp within
		/// positionRectangle; includeText controls whether the human-readable text is drawn as
		/// well.
		/// </summary>
		public static long WriteBarCode(Bitmap bmp, string barCode, BarcodeEngine.BarCodeWriteType barCodeType, BarcodeEngine.BarCodeFlags barCodeFlags, Rectangle positionRectangle, bool includeText)
		{
			long ret;
			ret = DoWriteBarCode(bmp, barCode, barCodeType, barCodeFlags, positionRectangle, includeText);
			return ret;
		}
		#endregion
	}
}
