using System.Runtime.InteropServices;

namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// GDI stock objects selected by EMF records; the record index has the high bit set and this
	/// value in the low bits.
	/// </summary>
	internal enum EmfPlusStockObject
	{
		WhiteBrush = 0,
		LtGrayBrush = 1,
		GrayBrush = 2,
		DkGrayBrush = 3,
		BlackBrush = 4,
		NullBrush = 5,
		WhitePen = 6,
		BlackPen = 7,
		NullPen = 8,
		OemFixedFont = 10,
		AnsiFixedFont = 11,
		AnsiVarFont = 12,
		SystemFont = 13,
		DeviceDefaultFont = 14,
		DefaultPalette = 15,
		SystemFixedFont = 16,
		DefaultGuiFont = 17,
		DcBrush = 18,
		DcPen = 19,
	}

	/// <summary>
	/// Background mix mode of EMF SETBKMODE records.
	/// </summary>
	internal enum EmfPlusBackgroundMode
	{
		Transparent = 1,
		Opaque = 2,
	}

	/// <summary>
	/// Brush style of EMF logical brushes.
	/// </summary>
	internal enum EmfPlusBrushType
	{
		Solid = 0,
		Null = 1,
		Hatched = 2,
		Pattern = 3,
	}

	/// <summary>
	/// Mode of ModifyWorldTransform.
	/// </summary>
	internal enum MWT
	{
		Identity = 1,
		LeftMultiply = 2,
		RightMultiply = 3,
	}

	/// <summary>
	/// GDI world transformation matrix (XFORM).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class XFORM
	{
		public float eM11;
		public float eM12;
		public float eM21;
		public float eM22;
		public float eDx;
		public float eDy;

		public XFORM()
		{
			eM11 = 1;
			eM22 = 1;
		}

		/// <summary>
		/// From the six elements of a System.Drawing.Drawing2D.Matrix.
		/// </summary>
		public XFORM(float[] elements)
		{
			eM11 = elements[0];
			eM12 = elements[1];
			eM21 = elements[2];
			eM22 = elements[3];
			eDx = elements[4];
			eDy = elements[5];
		}
	}
}
