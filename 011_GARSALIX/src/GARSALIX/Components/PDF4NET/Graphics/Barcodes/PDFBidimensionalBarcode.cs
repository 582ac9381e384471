/*
 * Base for two-dimensional barcodes: it sets the default height to 9, accepts any text, and lets
 * raw bytes replace the text as GetData's source.
 */
using System.Text;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	public abstract class PDFBidimensionalBarcode : GARSALIX.Components.PDF4NET.Graphics.Barcodes.PDFBarcode
	{

		protected byte[] alternateData;

		public byte[] AlternateData
		{
			get
			{
				return this.alternateData;
			}
			set
			{
				this.alternateData = value;
			}
		}

		public PDFBidimensionalBarcode()
		{
			this.data = null;
			this.xDimension = 0.8640000224113464;
			this.yDimension = (double)9;
		}

		/// <summary>
		/// AlternateData wins when non-null; otherwise the text is encoded as windows-1252, and
		/// null results when neither is set.
		/// </summary>
		protected byte[] GetData()
		{
			byte[] bytes;
			if (this.alternateData == null)
			{
				bytes = (this.data != null ? System.Text.Encoding.GetEncoding("windows-1252").GetBytes(this.data) : null);
			}
			else
			{
				bytes = this.alternateData;
			}
			return bytes;
		}

		protected internal override bool ValidateData(string rawData)
		{
			return true;
		}
	}
}
