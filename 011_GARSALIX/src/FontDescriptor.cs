/*
 * Describes one font as a PDF /FontDescriptor dictionary and, when a font file type is set, embeds
 * the font program as a second object right after it. WriteObject takes the next object number for
 * the descriptor and writes the dictionary that ToString builds. It then calls WriteFontFile,
 * which takes the following number; ToString relies on this by referencing objID + 1 as the font
 * file. Characters passed to AddChars decide which glyphs go into the embedded subset and the
 * subset name. WriteXRefEntry mirrors the same fontFileType test so it writes one entry per object
 * written.
 */
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET;
using System.Collections;
using System.IO;

internal sealed class FontDescriptor : PDFObject {
    private string name;

    private int flags;

    private string bBox;

    private float italicAngle;

    private float ascent;

    private float descent;

    private float leading;

    private float capHeight;

    private float xHeight;

    private float stemV;

    private float stemH;

    private float avgWidth;

    private float maxWidth;

    private float missingWidth;

    /// <summary>
    /// 0 embeds nothing; 1, 2 and 3 select the /FontFile, /FontFile2 or /FontFile3 key in ToString
    /// and the stream layout in WriteFontFile.
    /// </summary>
    private int fontFileType;

    private int fontFileObjID;

    private int fontFileOffset;

    private string fontFilePath;

    /// <summary>
    /// Keys are character codes stored as ints, and the values are unused markers. Stays null until
    /// the first AddChars call.
    /// </summary>
    private Hashtable usedChars;

    private TrueTypeFont trueTypeFont;

    private string subsetName;

    private PDFDocument document;

    private MemoryStream fontStream;

    /// <summary>
    /// Segment lengths of the font program: index 0 feeds /Length1, and for type 1 indexes 1 and 2
    /// feed /Length2 and /Length3.
    /// </summary>
    private int[] lengths;

    private CjkSupplement cjkSupplemental;

    internal FontDescriptor(string name, int flags, string bBox, float italicAngle, float ascent, float descent, float leading, float capHeight, float xHeight, float stemV, float stemH, float avgWidth, float maxWidth, float missingWidth) {
        this.name = name;
        this.flags = flags;
        this.bBox = bBox;
        this.italicAngle = italicAngle;
        this.ascent = ascent;
        this.descent = descent;
        this.leading = leading;
        this.capHeight = capHeight;
        this.xHeight = xHeight;
        this.stemV = stemV;
        this.stemH = stemH;
        this.avgWidth = avgWidth;
        this.maxWidth = maxWidth;
        this.missingWidth = missingWidth;
        fontFileType = 0;
        fontFilePath = "";
        usedChars = null;
        document = null;
    }

    internal FontDescriptor(string name, int flags, string bBox, float italicAngle, float ascent, float descent, float leading, float capHeight, float xHeight, float stemV, float stemH, float avgWidth, float maxWidth, float missingWidth, CjkSupplement cjkSuplemental) : this(name, flags, bBox, italicAngle, ascent, descent, leading, capHeight, xHeight, stemV, stemH, avgWidth, maxWidth, missingWidth) {
        cjkSupplemental = cjkSuplemental;
    }

    internal PDFDocument Document {
        get {
            return document;
        }
        set {
            document = value;
        }
    }

    internal TrueTypeFont Font {
        get {
            return trueTypeFont;
        }
        set {
            trueTypeFont = value;
        }
    }

    internal string SubsetName {
        get {
            return subsetName;
        }
    }

    internal string FontFilePath {
        get {
            return fontFilePath;
        }
        set {
            fontFilePath = value;
        }
    }

    public float Ascent {
        get {
            return ascent;
        }
        set {
            ascent = value;
        }
    }

    public float Descent {
        get {
            return descent;
        }
        set {
            descent = value;
        }
    }

    public float Leading {
        get {
            return leading;
        }
    }

    public string FontName {
        get {
            return name;
        }
        set {
            name = value;
        }
    }

    public int FontFileType {
        get {
            return fontFileType;
        }
        set {
            fontFileType = value;
        }
    }

    public float AvgWidth {
        get {
            return avgWidth;
        }
    }

    public float MaxWidth {
        get {
            return maxWidth;
        }
    }

    public float CapHeight {
        get {
            return capHeight;
        }
    }

    public float XHeight {
        get {
            return xHeight;
        }
    }

    public float StemV {
        get {
            return stemV;
        }
    }

    public float StemH {
        get {
            return stemH;
        }
    }

    public MemoryStream FontStream {
        get {
            return fontStream;
        }
        set {
            fontStream = value;
        }
    }

    public int[] Lengths {
        get {
            return lengths;
        }
        set {
            lengths = value;
        }
    }

    /// <summary>
    /// Duplicate characters overwrite the same key, so each code is held once; an empty string
    /// still creates the table.
    /// </summary>
    internal void AddChars(string chars) {
        if (usedChars == null) {
            usedChars = new Hashtable();
        }
        for (int i = 0; i < chars.Length; i++) {
            usedChars[(int)chars[i]] = 1;
        }
    }

    internal Hashtable GetUsedGlyphs() {
        return trueTypeFont.GetGlyphs(usedChars);
    }

    public CjkSupplement CjkSupplemental {
        get {
            return cjkSupplemental;
        }
        set {
            cjkSupplemental = value;
        }
    }

    public override string ToString() {
        string fontFile = "";
        // Example: with objID 12 and fontFileType 2 the reference reads "/FontFile2 13 0 R"; a
        // type outside 1 to 3 leaves the reference out.
        switch (fontFileType) {
            case 1:
                fontFile = "/FontFile " + (base.objID + 1L) + " 0 R\n";
                break;
            case 2:
                fontFile = "/FontFile2 " + (base.objID + 1L) + " 0 R\n";
                break;
            case 3:
                fontFile = "/FontFile3 " + (base.objID + 1L) + " 0 R\n";
                break;
        }
        string style = "";
        // The /Style entry is added only for fonts that carry CJK supplement data.
        if (cjkSupplemental != null) {
            style = "/Style << " + cjkSupplemental.GetStyle() + " >>\n";
        }
        var stringBuilder = new System.Text.StringBuilder(128);
        // Numeric metrics print with four decimal places. Placeholders 15 and 16 are either empty
        // or end with their own newline, so the dictionary keeps one entry per line either way.
        string format = "{0} 0 obj\n<<\n/Type /FontDescriptor\n/FontName /{1}\n/Flags {2}\n/FontBBox {3}\n/ItalicAngle {4:0.0000}\n/Ascent {5:0.0000}\n/Descent {6:0.0000}\n/Leading {7:0.0000}\n/CapHeight {8:0.0000}\n/XHeight {9:0.0000}\n/StemV {10:0.0000}\n/StemH {11:0.0000}\n/AvgWidth {12:0.0000}\n/MaxWidth {13:0.0000}\n/MissingWidth {14:0.0000}\n{15}{16}>>\nendobj\n";
        object[] array = new object[17];
        array[0] = base.objID;
        array[1] = name;
        array[2] = flags;
        array[3] = bBox;
        array[4] = italicAngle;
        array[5] = ascent;
        array[6] = descent;
        array[7] = leading;
        array[8] = capHeight;
        array[9] = xHeight;
        array[10] = stemV;
        array[11] = stemH;
        array[12] = avgWidth;
        array[13] = maxWidth;
        array[14] = missingWidth;
        array[15] = fontFile;
        array[16] = style;
        stringBuilder.AppendFormat(format, array);
        return stringBuilder.ToString();
    }

    internal override void WriteObject(Stream outputStream, ref int objID) {
        // The descriptor's number and byte offset are fixed before ToString runs, because ToString
        // prints objID and WriteXRefEntry later writes Offset.
        base.objID = objID;
        objID++;
        base.Offset = outputStream.Position;
        writeStringToStream(outputStream, ToString());
        // Runs immediately after the descriptor so the font file receives objID + 1, the number
        // ToString has already referenced.
        if (fontFileType > 0) {
            WriteFontFile(outputStream, ref objID);
        }
        // The subset name comes from the same used characters and is computed only after writing,
        // so SubsetName stays null until WriteObject has run.
        if (trueTypeFont != null) {
            subsetName = trueTypeFont.GetSubsetName(usedChars);
        }
    }

    internal void WriteFontFile(Stream outputStream, ref int objID) {
        fontFileObjID = objID;
        objID++;
        fontFileOffset = (int)outputStream.Position;
        var stringBuilder = new System.Text.StringBuilder(256);
        // Types 2 and 3 rebuild the stream from the used glyphs. They read the font from
        // fontFilePath when the parser holds no bytes in memory, and from those bytes otherwise.
        // Type 1 uses whatever FontStream and Lengths were assigned beforehand.
        if (fontFileType >= 2) {
            bool isCompact = fontFileType == 3;
            Hashtable glyphs = trueTypeFont.GetGlyphs(usedChars);
            if (trueTypeFont.Parser.FontData == null) {
                fontStream = FontEmbedder.CreateFontStream(fontFilePath, glyphs, isCompact, out lengths);
            }
            else {
                fontStream = FontEmbedder.CreateFontStream(trueTypeFont.Parser.FontData, glyphs, isCompact, out lengths);
            }
        }
        // /Length is the stream's byte count and /Length1 is the first segment length; type 1 adds
        // the other two segments.
        stringBuilder.AppendFormat("{0} 0 obj\n<<\n/Length {1}\n/Filter /FlateDecode\n/Length1 {2}\n", fontFileObjID, fontStream.Length, lengths[0]);
        if (fontFileType == 1) {
            stringBuilder.AppendFormat("/Length2 {0}\n/Length3 {1}", lengths[1], lengths[2]);
        }
        if (fontFileType == 3) {
            stringBuilder.Append("/Subtype /Type1C\n");
        }
        stringBuilder.Append(">>\nstream\n");
        writeStringToStream(outputStream, stringBuilder.ToString());
        byte[] data = fontStream.ToArray();
        // With a security manager, the data is encrypted in place. The key is derived from this
        // font file's object number and generation 0, and it is initialized for this object before
        // Encrypt runs.
        if (document.SecurityManager != null) {
            byte[] objectKey = document.SecurityManager.GetObjectKey(fontFileObjID, 0);
            document.SecurityManager.InitializeKey(objectKey, 0, objectKey.Length);
            document.SecurityManager.Encrypt(data, 0, data.Length, data);
        }
        outputStream.Write(data, 0, data.Length);
        writeStringToStream(outputStream, "\nendstream\nendobj\n");
    }

    internal override void WriteXRefEntry(Stream OutputStream) {
        var stringBuilder = new System.Text.StringBuilder(20);
        // Each entry is a ten-digit zero-padded offset with generation 00000; the second line
        // covers the font file object and is written only when one was embedded.
        stringBuilder.AppendFormat("{0:0000000000} 00000 n \n", base.Offset);
        if (fontFileType > 0) {
            stringBuilder.AppendFormat("{0:0000000000} 00000 n \n", fontFileOffset);
        }
        writeStringToStream(OutputStream, stringBuilder.ToString());
    }
}
