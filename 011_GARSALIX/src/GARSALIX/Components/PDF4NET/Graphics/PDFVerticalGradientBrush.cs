using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Provides methods for filling shapes with a vertical gradient.
	/// </summary>
	public class PDFVerticalGradientBrush : PDFLinearGradientBrush
	{
		/// <summary>
		/// Initializes a new vertical PDF brush.
		/// </summary>
		public PDFVerticalGradientBrush() : base()
		{
			LinearGradientPattern.IsHorizontal = false;
		}
	}
}
