/*
 * Writes a movie activation dictionary as an indirect object with no stream, skipping the write
 * when it is already saved to the same stream. String values are written verbatim and must already
 * be in PDF syntax. Empty strings and -1 floats mark unset keys, which are left out.
 */
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// Movie activation dictionary
/// </summary>
internal class PdfMovieActivation : PDFImportedObject
{
    private string start = "";
    private string duration = "";
    /// <summary>
    /// A value of exactly -1 is the unset marker, so -1 itself can never be written for /Rate or
    /// /Volume.
    /// </summary>
    private float rate = -1;
    private float volume = -1;
    private string showControls = "";
    private string mode = "";
    private string synchronous = "";
    private string fwScale = "";
    private string fwPosition = "";

    public PdfMovieActivation()
	{
	}
    public string Start { get { return start; } set { start = value; } }
    public string Duration { get { return duration; } set { duration = value; } }
    public float Rate { get { return rate; } set { rate = value; } }
    public float Volume { get { return volume; } set { volume = value; } }
    public string ShowControls { get { return showControls; } set { showControls = value; } }
    public string Mode { get { return mode; } set { mode = value; } }
    public string Synchronous { get { return synchronous; } set { synchronous = value; } }
    public string FwScale { get { return fwScale; } set { fwScale = value; } }
    public string FwPosition { get { return fwPosition; } set { fwPosition = value; } }

	/// <summary>
	/// Writes PDFObject to given stream
	/// </summary>
	/// <param name="outputStream">Stream to write to</param>
	/// <param name="objID">Number of virtual objects created</param>
	internal override void SaveObject(Stream outputStream, ref int objID)
	{
		if (isObjectSaved && lastSaveObjectStream == outputStream)
			return;

		base.SaveObject(outputStream, ref objID);

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("{0} 0 obj\n<<\n", objectID);
        if (start != "") sb.AppendFormat("/Start {0}\n", start);
        if (duration != "") sb.AppendFormat("/Duration {0}\n", duration);
        // Invariant culture and the 0.000 format fix three decimals with a period: Rate 1.5 gives
        // "/Rate 1.500", Volume 0.25 gives "/Volume 0.250", and 0.12345 rounds to "0.123".
        if (rate != -1) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/Rate {0:0.000}\n", rate);
        if (volume != -1) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/Volume {0:0.000}\n", volume);
        if (showControls != "") sb.AppendFormat("/ShowControls {0}\n", showControls);
        if (mode != "") sb.AppendFormat("/Mode {0}\n", mode);
        if (synchronous != "") sb.AppendFormat("/Synchronous {0}\n", synchronous);
        // The property FwScale is written under the key /FWScale, and FwPosition under
        // /FWPosition.
        if (fwScale != "") sb.AppendFormat("/FWScale {0}\n", fwScale);
        if (fwPosition != "") sb.AppendFormat("/FWPosition {0}\n", fwPosition);
		sb.Append(">>\nendobj\n");

		writeStringToStream(outputStream, sb.ToString());
	}
}
