using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	/// <summary>
	/// Provides methods for filling shapes with a horizontal gradient.
	/// </summary>
	public class PDFHorizontalGradientBrush : PDFLinearGradientBrush
	{
		/// <summary>
		/// Initializes a new horizontal PDF brush.
		/// </summary>
		public PDFHorizontalGradientBrush()
		{
			// The base constructor has already installed the pattern, so it can be set here.
			LinearGradientPattern.IsHorizontal = true;
		}
	}
}
