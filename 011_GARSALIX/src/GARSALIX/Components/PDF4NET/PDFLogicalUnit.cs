#region Using directives

using System.Drawing;

#endregion

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Defines the base class for the logical unit system inside the PDF document.
	/// </summary>
	/// <remarks>
	/// 	<para>You can use the pre-defined classes@ <see cref="PDFPointLogicalUnit"/>, <see cref="PDFInchLogicalUnit"/>, <see cref="PDFMMLogicalUnit"/>,
	/// <see cref="PDFCMLogicalUnit"/> to define the logical units inside the <see cref="PDFPage"/> object.</para>
	/// </remarks>
	/// <example>
	/// 	<para>This example draws a black line in the center of the page.</para>
	/// 	<code>//create the appropriate system of measurements to aid us with our drawing
	///PDFLogicalUnitBase unit = new PDFInchLogicalUnit();
	///myPDFDocument.Pages[0].LogicalUnitSystem = unit;
	///
	/////create a canvas to draw on
	///PDFCanvas myCanvas = new PDFCanvas(myPDFDocument.Pages[0]);
	///
	/////create a new line that will be black and 1/8 of an inch width
	///PDFLine line1 = new PDFLine(new PDFPen (Color.Black, 0.125f), 
	///new PointF (0,1/4), new PointF (1,1/4));
	///
	/////draw the line
	///myCanvas.Draw(line1);
	///
	/////save all changes
	///myCanvas.Save();</code>
	/// 
	/// </example>
	public abstract class PDFLogicalUnitBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFLogicalUnitBase"/> class
		/// </summary>
		public PDFLogicalUnitBase()
		{
		}

		/// <summary>
		/// Transform a unit distance on the X scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public virtual float ToPDFUnitX(float unit)
		{
			// The base class maps every value to 0, so a page using it directly would draw
			// everything at the origin; subclasses must override both methods.
			return 0;
		}

		/// <summary>
		/// Transform a unit distance on the Y scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>points</returns>
		public virtual float ToPDFUnitY(float unit)
		{
			return 0;
		}
	}

	#region Point Unit

	/// <summary>
	/// Provides a logical unit of measurment that expresses units in points. A point is a graphic element.
	/// </summary>
	/// <example>
	/// <code>//create the appropriate system of measurements to aid us with our drawing
	///PDFLogicalUnitBase unit = new PDFPointLogicalUnit();
	///myPDFDocument.Pages[0].LogicalUnitSystem = unit;</code>
	/// </example>
	public class PDFPointLogicalUnit : PDFLogicalUnitBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFPointLogicalUnit"/> class
		/// </summary>
		public PDFPointLogicalUnit()
		{
		}
		/// <summary>
		/// Transform a unit distance on the X scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitX(float unit)
		{
			// PDF user space is already in points, so this unit passes values through unchanged.
			return unit;
		}
		/// <summary>
		/// Transform a unit distance on the Y scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitY(float unit)
		{
			return unit;
		}

	}
	#endregion Point Unit

	#region Inch Unit

	/// <summary>
	/// Provides a logical unit of measurment that repesents an inch as a unit.
	/// </summary>
	/// <example>
	/// <code>//create the appropriate system of measurements to aid us with our drawing
	///PDFLogicalUnitBase unit = new PDFInchLogicalUnit();
	///myPDFDocument.Pages[0].LogicalUnitSystem = unit;</code>
	/// </example>
	public class PDFInchLogicalUnit : PDFLogicalUnitBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFInchLogicalUnit"/> class
		/// </summary>
		public PDFInchLogicalUnit()
		{
		}
		/// <summary>
		/// Transform a unit distance on the X scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitX(float unit)
		{
			// One inch is 72 PDF points, so 0.5 inch becomes 36.
			return unit * 72f;
		}
		/// <summary>
		/// Transform a unit distance on the Y scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitY(float unit)
		{
			return unit * 72f;
		}

	}

	#endregion Inch Unit
	#region Millimeter Unit

	/// <summary>
	/// Provides a logical unit of measurment that repesents a millimeter as a unit.
	/// </summary>
	/// <example>
	/// <code>//create the appropriate system of measurements to aid us with our drawing
	///PDFLogicalUnitBase unit = new PDFMMLogicalUnit();
	///myPDFDocument.Pages[0].LogicalUnitSystem = unit;</code>
	/// </example>
	public class PDFMMLogicalUnit : PDFLogicalUnitBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFMMLogicalUnit"/> class
		/// </summary>
		public PDFMMLogicalUnit()
		{
		}
		/// <summary>
		/// Transform a unit distance on the X scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitX(float unit)
		{
			// Multiplies by 72/25.4, so 10 mm becomes about 28.35 points.
			return unit * 2.834646f;//approximates 72(dots per inch)/25.4(mm per inch)
		}
		/// <summary>
		/// Transform a unit distance on the Y scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitY(float unit)
		{
			return unit * 2.834646f;//approximates 72(dots per inch)/25.4(mm per inch)
		}

	}

	#endregion Millimeter Unit

	#region Centimeter Unit
	/// <summary>
	/// Provides a logical unit of measurment that repesents a centimeter as a unit.
	/// </summary>
	/// <example>
	/// <code>//create the appropriate system of measurements to aid us with our drawing
	///PDFLogicalUnitBase unit = new PDFCMLogicalUnit();
	///myPDFDocument.Pages[0].LogicalUnitSystem = unit;</code>
	/// </example>
	public class PDFCMLogicalUnit : PDFLogicalUnitBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFCMLogicalUnit"/> class
		/// </summary>
		public PDFCMLogicalUnit()
		{
		}
		/// <summary>
		/// Transform a unit distance on the X scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitX(float unit)
		{
			// Ten times the millimetre factor, so 2.54 cm becomes about 72 points, one inch.
			return unit * 28.34646f;//approximates 72(dots per inch)/2.54(cm per inch)
		}
		/// <summary>
		/// Transform a unit distance on the Y scale
		/// </summary>
		/// <param name="unit">Unit distance to transofrm</param>
		/// <returns>Points</returns>
		public override float ToPDFUnitY(float unit)
		{
			// Uses the same factor as the X axis so shapes keep their proportions.
			return unit * 28.34646f;
		}
	}
	#endregion Centimeter Unit
}
