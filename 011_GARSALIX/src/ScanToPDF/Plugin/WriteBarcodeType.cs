using Vallator.Parsers;

// ============================================================
// CLASS - WriteBarcodeType 
// Enumeration for the types of barcode that can be defined
// ============================================================

namespace ScanToPDF.Plugin
{
	/// <summary>
	/// Types of barcode that can be written
	/// </summary>
	public enum WriteBarcodeType
	{
		/// <summary>
		/// The barcode symbologies a stamp can write, including one- and two-dimensional codes.
		/// </summary>
		Code11, Codabar, Code128, Code128a, Code128b, Code128c, Code25,
		Code25interleaved, Code39, Code39Extended, Code93, Code93Extended,
		Coop25, Ean13, Ean8, Iata25, Isbn, Ismn, Issn, Jan13, MsiPlessey,
		Planet, Postnet, Rm4scc, Scc14, Scc18, Upca, Upce, SingaporePost,
		Kix, Pzn, Identcode, Leitcode, Uspsfim, Uspshorizontal, Uspspi,
		FedexGround96, Pharmacode, Code32, Ean128, DataMatrix, PDF417, MicroPDF417, 
        CodablockF, Code16K
	}
}
