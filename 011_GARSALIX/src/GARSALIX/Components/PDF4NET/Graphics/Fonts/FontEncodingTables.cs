/*
 * Turns PDF encoding names into FontEncoding values, builds 256-entry glyph-name tables from
 * PdfPig's base encodings, overlays /Differences on them, maps glyph names to Unicode text through
 * the Adobe Glyph List, and parses the /W width arrays of CID fonts. A simple font's data
 * typically flows EncodingFromName → GetGlyphNames → ApplyDifferences → GetDisplayCharset, each
 * step returning a new array. GlyphNames and GlyphUnicodes share two static parallel arrays that
 * BuildGlyphList fills on first access and reuses afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UglyToad.PdfPig.Fonts;
using PdfPigEncoding = UglyToad.PdfPig.Fonts.Encodings.Encoding;

namespace GARSALIX.Components.PDF4NET.Graphics.Fonts
{
    /// <summary>
    /// Encoding tables of the simple fonts: the glyph names of the base encodings (from the PdfPig
    /// package), /Differences, glyph names to Unicode (Adobe Glyph List) and the /W widths of CID
    /// fonts.
    /// </summary>
    internal static class FontEncodingTables
    {
        /// <summary>
        /// Parallel arrays: glyphNames[i] has the Unicode value glyphUnicodes[i]; both stay null
        /// until BuildGlyphList runs.
        /// </summary>
        private static string[] glyphNames;
        private static ushort[] glyphUnicodes;

        /// <summary>The encoding named by a font's /Encoding or /BaseEncoding value.</summary>
        internal static FontEncoding EncodingFromName(string encodingName)
        {
            // Names must carry the leading slash and match case exactly; any other value,
            // including "/StandardEncoding", "/SymbolEncoding" and null, falls to
            // StandardEncoding.
            switch (encodingName)
            {
                case "/WinAnsiEncoding": return FontEncoding.WinAnsiEncoding;
                case "/MacRomanEncoding": return FontEncoding.MacRomanEncoding;
                case "/MacExpertEncoding": return FontEncoding.MacExpertEncoding;
                case "/PDFDocEncoding": return FontEncoding.PDFDocEncoding;
                case "/Identity-H": return FontEncoding.IdentityHEncoding;
                case "/UniCNS-UCS2-H": return FontEncoding.UniCNSUCS2HEncoding;
                case "/UniGB-UCS2-H": return FontEncoding.UniGBUCS2HEncoding;
                case "/UniJIS-UCS2-H": return FontEncoding.UniJISUCS2HEncoding;
                case "/UniKS-UCS2-H": return FontEncoding.UniKSUCS2HEncoding;
                default: return FontEncoding.StandardEncoding;
            }
        }

        /// <summary>
        /// Returns null for Identity-H, the UCS2 CMaps and None, so GetGlyphNames yields an
        /// all-empty table for them.
        /// </summary>
        private static PdfPigEncoding BaseEncoding(FontEncoding encoding)
        {
            switch (encoding)
            {
                case FontEncoding.WinAnsiEncoding: return UglyToad.PdfPig.Fonts.Encodings.WinAnsiEncoding.Instance;
                case FontEncoding.MacRomanEncoding: return UglyToad.PdfPig.Fonts.Encodings.MacRomanEncoding.Instance;
                case FontEncoding.MacExpertEncoding:
                    PdfPigEncoding expert;
                    // MacExpert is looked up by name instead of a singleton; if the lookup fails
                    // the result is null and every code gets "".
                    return PdfPigEncoding.TryGetNamedEncoding(UglyToad.PdfPig.Tokens.NameToken.Create("MacExpertEncoding"), out expert) ? expert : null;
                case FontEncoding.PDFDocEncoding: return UglyToad.PdfPig.Fonts.Encodings.PdfDocEncoding.Instance;
                case FontEncoding.SymbolEncoding: return UglyToad.PdfPig.Fonts.Encodings.SymbolEncoding.Instance;
                case FontEncoding.ZapfDingbatsEncoding: return UglyToad.PdfPig.Fonts.Encodings.ZapfDingbatsEncoding.Instance;
                case FontEncoding.StandardEncoding: return UglyToad.PdfPig.Fonts.Encodings.StandardEncoding.Instance;
                default: return null;
            }
        }

        /// <summary>The 256 glyph names of an encoding ("" for codes it leaves undefined).</summary>
        internal static string[] GetGlyphNames(FontEncoding encoding)
        {
            string[] table = new string[256];
            PdfPigEncoding source = BaseEncoding(encoding);
            for (int code = 0; code < 256; code++)
            {
                // Codes the encoding does not define get "" instead of a name.
                string name = source != null && source.ContainsCode(code) ? source.GetName(code) : "";
                // ".notdef" is folded into "", so callers only need to test for empty.
                table[code] = name == ".notdef" ? "" : name;
            }
            return table;
        }

        /// <summary>
        /// Applies /Differences (a number is the next code, each name after it takes that code and
        /// moves on by one) to a copy of the table.
        /// </summary>
        internal static string[] ApplyDifferences(string[] table, ArrayList differences)
        {
            // The caller's table is cloned, so a shared base table can be reused for several
            // fonts.
            string[] result = (string[])table.Clone();
            int code = 0;
            foreach (object item in differences)
            {
                // Each item must be a byte[] holding one token; e.g. tokens 32 /space /exclam 128
                // /Euro set code 32 to space, 33 to exclam and 128 to Euro.
                string token = Encoding.ASCII.GetString((byte[])item).Trim();
                if (token.StartsWith("/"))
                {
                    // Names before any number start at code 0; a code outside 0–255 is skipped but
                    // still advances the counter.
                    if (code >= 0 && code < 256)
                        result[code] = token.Substring(1);
                    code++;
                }
                else
                {
                    int number;
                    // Tokens that are neither names nor integers leave the current code unchanged.
                    if (int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                        code = number;
                }
            }
            return result;
        }

        /// <summary>The text each code of the table stands for ("" when its glyph has no Unicode value).</summary>
        internal static string[] GetDisplayCharset(string[] table)
        {
            string[] charset = new string[256];
            // If the table has fewer than 256 entries, the remaining charset entries stay null
            // rather than "".
            for (int code = 0; code < 256 && code < table.Length; code++)
            {
                string name = table[code];
                // A name the glyph list cannot map becomes ""; a mapped name may give more than
                // one character.
                charset[code] = string.IsNullOrEmpty(name) ? "" : (GlyphList.AdobeGlyphList.NameToUnicode(name) ?? "");
            }
            return charset;
        }

        /// <summary>
        /// The widths of a CID font's /W array ("[c [w1 w2 ...] cfirst clast w ...]") keyed
        /// "CID:n"; CIDs the array leaves out are not in the map.
        /// </summary>
        internal static Dictionary<string, double> ParseCIDWidths(string widths, double defaultWidth)
        {
            Dictionary<string, double> map = new Dictionary<string, double>();
            List<string> tokens = new List<string>();
            StringBuilder current = new StringBuilder();
            foreach (char c in widths)
            {
                // Brackets become tokens of their own and any whitespace ends the current token,
                // so "[1[500]]" splits the same way as "[ 1 [ 500 ] ]".
                if (c == '[' || c == ']' || char.IsWhiteSpace(c))
                {
                    if (current.Length > 0) { tokens.Add(current.ToString()); current.Length = 0; }
                    if (c != ' ' && !char.IsWhiteSpace(c)) tokens.Add(c.ToString());
                }
                else
                {
                    current.Append(c);
                }
            }
            if (current.Length > 0)
                tokens.Add(current.ToString());
            // The outer brackets of the /W array itself are dropped.
            int i = (tokens.Count > 0 && tokens[0] == "[") ? 1 : 0;
            int end = (tokens.Count > 0 && tokens[tokens.Count - 1] == "]") ? tokens.Count - 1 : tokens.Count;
            // Each entry starts with a first CID; e.g. "[1 [500 600] 10 12 250]" gives CID:1=500,
            // CID:2=600 and CID:10 through CID:12=250.
            while (i < end)
            {
                double first;
                // A token that is not a number cannot start an entry and is skipped.
                if (!double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out first)) { i++; continue; }
                i++;
                if (i < end && tokens[i] == "[")
                {
                    i++;
                    // Fractional CIDs are truncated toward zero.
                    int cid = (int)first;
                    while (i < end && tokens[i] != "]")
                    {
                        double w;
                        if (double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out w))
                            map["CID:" + (cid++).ToString(CultureInfo.InvariantCulture)] = w;
                        i++;
                    }
                    // Steps past the list's closing "]".
                    i++;
                }
                else if (i + 1 < end)
                {
                    double last, w;
                    // If the last CID fails to parse it is 0, so the range loop below sets nothing
                    // unless the first CID is 0 or less.
                    double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out last);
                    if (!double.TryParse(tokens[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out w))
                        w = defaultWidth;
                    for (int cid = (int)first; cid <= (int)last; cid++)
                        map["CID:" + cid.ToString(CultureInfo.InvariantCulture)] = w;
                    i += 2;
                }
                else
                {
                    // A first CID with nothing usable after it ends the parse.
                    break;
                }
            }
            return map;
        }

        private static void BuildGlyphList()
        {
            if (glyphNames != null)
                return;
            List<string> names = new List<string>();
            List<ushort> unicodes = new List<ushort>();
            // Encodings are scanned in this order, and a name keeps the code point found the first
            // time it is met.
            foreach (FontEncoding encoding in new FontEncoding[] { FontEncoding.StandardEncoding, FontEncoding.WinAnsiEncoding,
                FontEncoding.MacRomanEncoding, FontEncoding.PDFDocEncoding, FontEncoding.MacExpertEncoding, FontEncoding.SymbolEncoding })
            {
                foreach (string name in GetGlyphNames(encoding))
                {
                    if (string.IsNullOrEmpty(name) || names.Contains(name))
                        continue;
                    string text = GlyphList.AdobeGlyphList.NameToUnicode(name);
                    if (string.IsNullOrEmpty(text))
                        continue;
                    names.Add(name);
                    // Only the first UTF-16 unit of the mapped text is kept, so multi-character or
                    // surrogate-pair mappings are cut short.
                    unicodes.Add((ushort)text[0]);
                }
            }
            // glyphUnicodes is assigned before glyphNames because the early-return test checks
            // glyphNames.
            glyphUnicodes = unicodes.ToArray();
            glyphNames = names.ToArray();
        }

        /// <summary>Glyph names of the Adobe Glyph List met in the base encodings.</summary>
        internal static string[] GlyphNames
        {
            get
            {
                // Either property can be read first, since both getters build the shared arrays on
                // demand.
                BuildGlyphList();
                return glyphNames;
            }
        }

        /// <summary>The Unicode values of the names in GlyphNames, index for index.</summary>
        internal static ushort[] GlyphUnicodes
        {
            get
            {
                BuildGlyphList();
                return glyphUnicodes;
            }
        }
    }
}
