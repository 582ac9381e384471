namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
	/// <summary>
	/// Reuses the RM4SCC symbol table but sets the start and stop symbols to the null character and
	/// produces no check character.
	/// </summary>
	public class PDFKixBarcode : PDFRM4SCCBarcode
	{
		public PDFKixBarcode() : base()
		{
		}

		public PDFKixBarcode(string data, double left, double top) : base(data, left, top)
		{
		}

		public PDFKixBarcode(string data) : this(data, 0, 0)
		{
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			this.startSymbol = '\0';
			this.stopSymbol = '\0';
		}

		/// <summary>
		/// Returns null even though the RM4SCC Initialize sets enableCheckSum to true, so that flag
		/// has no effect here.
		/// </summary>
		protected internal override char[] GetCheckSumSymbols()
		{
			return null;
		}
	}
}
