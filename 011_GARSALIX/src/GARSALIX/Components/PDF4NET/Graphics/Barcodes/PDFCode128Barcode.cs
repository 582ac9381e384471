/*
 * Encodes a string as a Code 128 barcode, picking set A, B or C for each run of input and
 * switching or shifting between sets as it goes. GetDataToEncode walks the input and fills the
 * shared barcodeSymbols table with entries copied from the tables of the A, B and C barcode
 * classes, one key per output position. Along the way it sets startSymbol and stopSymbol, and it
 * computes a weighted modulo-103 checksum whose key it also stores. GetCheckSumSymbols calls
 * GetDataToEncode again, recomputes the weighted sum from the stored keys, and adds
 * checksumSymbolOffset to reach that stored checksum key. GetUniqueSymbol keeps data keys distinct
 * by stepping in 256s, so one character code can hold set C bars at one position and set B bars at
 * another.
 */
using BarcodeSymbol = BarcodeSymbols.BarcodeSymbolElement;
using System;
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Graphics.Barcodes
{
    /// <summary>
    /// <para>
    /// Represents the Code-128 barcode symbology.
    /// </para>
    /// <para>
    /// The Code 128 family is a high-density bar code symbology. There are three different code sets.
    /// </para>
    /// <para>
    /// It borrows from Code 39 the concepts of symbol construction, but instead of using
    /// binary bar widths, it uses characters that are two bars and two spaces. Each character has
    /// a width of 11 modules.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    ///     <listheader>Barcode characters</listheader>
    ///     <item>
    ///		    <description>Code set A 
    ///		    <para>
    ///		    ' ', '0' to 'Z', '[', '\', ']', '^', '_', '!', '"', '#', '$', '%', '&amp;', ''(', ')', '*', '+', ','
    ///		    , '-', '.', '/', ':', ';', '&lt;', '=', '&gt;', '?', '@', '[', '\', ']', '^', '_', the 32 non-
    ///		    printable characters ('NUL', 'SOH', 'STX', 'ETX', 'EOT', 'ENQ', 'ACK', 'BEL', 'BS',
    ///		    'HT', 'LF', 'VT', 'FF', 'CR', 'SO', 'SI', 'DLE', 'DC1', 'DC2', 'DC3', 'DC4', 'NAK', 'SYN',
    ///		    'ETB', 'CAN', 'EM', 'SUB', 'ESC', 'FS', 'GS', 'RS', ’US’, DEL), FNC 1-4, SHIFT, CODE B, 
    ///		    CODE C, STARTA, STOP
    ///		    </para>
    ///		    </description>
    ///     </item>
    ///     <item>
    ///		    <description>Code set B 
    ///		    <para>
    ///		    ' ', '0' to 'Z', '[', '\', ']', '^', '_', '!', '&quot;', '#', '$', '%', '&amp;', '(', ')', '*', '+'
    ///		    , ',', '-', '.', '/', ':', ';', '&lt;', '=','&gt;', '?', '@', '[', '\', ']', '^', '_', 'a' to 'z', 'NUL', 'SOH',
    ///		    'STX', 'ETX', 'EOT', 'ENQ', 'ACK', 'BEL', 'BS', 'HT','LF', 'VT', 'FF', 'CR', 'SO', 'SI', 
    ///		    'DLE', 'DC1', 'DC2', 'DC3', 'DC4', 'NAK', 'SYN'
    ///		    ,'ETB', 'CAN', 'EM', 'SUB', 'ESC', 'FS', 'GS', 'RS', 'US', DEL, FNC 1-4, SHIFT, CODE A, CODE C, STARTB, STOP
    ///		    </para>
    ///		    </description>
    ///     </item>
    ///     <item>
    ///		    <description>Code set C
    ///		    <para>
    ///		    Number Pairs ('0'-'99'), FNC1, CODE A, CODE B, STARTC, STOP
    ///		  </para>
    ///		  </description>
    ///     </item>
    ///     <item>
    ///		    <description>Characters '~' (tilde) and 'FNC3' are not supported.</description>
    ///     </item>
    /// </list>
    /// </remarks>
    public class PDFCode128Barcode : PDFUnidimensionalBarcode
    {
        #region Fields
        /// <summary>
        /// Indicates whether the data passed as parameter contains numbers and letters.
        /// </summary>
        protected bool isMixedBarcode = true;

        /// <summary>
        /// Offset between the checksum value and the key under which its symbol is stored.
        /// </summary>
        private int checksumSymbolOffset;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCode128Barcode"/> class.
        /// </summary>
        public PDFCode128Barcode()
        {
            this.leftQuietZone = this.rightQuietZone = 10;
            this.isMixedBarcode = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCode128Barcode"/> class.
        /// </summary>
        /// <param name="data">Contains the data.</param>
        /// <param name="left">The x-coordinate of the upper-left corner of the barcode, measured in points.</param>
        /// <param name="top">The y-coordinate of the upper-left corner of the barcode, measured in points.</param>
        public PDFCode128Barcode(string data, double left, double top)
            : this()
        {
            this.Data = data;
            this.left = left;
            this.top = top;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFCode128Barcode"/> class.
        /// </summary>
        /// <param name="data">Contains the data.</param>
        public PDFCode128Barcode(string data)
            : this(data, 0, 0)
        {
        }
        #endregion

        /// <summary>
        /// Obtains the barcode symbols.
        /// </summary>
        protected override void Initialize()
        {
            // The stop key '\xff' set here is later replaced in GetDataToEncode by the stop key of
            // set A or set B, depending on the branch taken.
            this.stopSymbol = '\xff';
            // The first keys cover codes 0 to 127 (control characters, printable ASCII and DEL),
            // followed by five more single-byte keys; of these, GetDataToEncode uses 'ô' as the
            // shift key.
            this.allowedSymbols = "\0\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008" +
                "\t\n\u000B\u000C\r\u000E\u000F\u0010\u0011\u0012\u0013\u0014" +
                "\u0015\u0016\u0017\u0018\u0019\u001A\u001B\u001C\u001D\u001E\u001F" +
                " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdef" +
                "ghijklmnopqrstuvwxyz{|}~\u007Fðñòóô";
            // Code 128 characters sit directly next to each other, so no gap is inserted between
            // them.
            this.intercharacterGapSize = 0;
            // Turns on the modulo-103 check character that GetCheckSumSymbols produces, while
            // leaving its display off.
            this.enableCheckSum = true;
            this.displayCheckSum = false;
        }

        #region Public Methods
        /// <summary>
        /// Gets the checksum symbol
        /// </summary>
        /// <returns>Array of characters that represent the checksum symbol</returns>
        protected internal override char[] GetCheckSumSymbols()
        {
            // Returns null when the checksum is off; otherwise it returns one character whose key
            // is expected to exist in barcodeSymbols.
            if (enableCheckSum)
            {
                // GetDataToEncode clears and refills barcodeSymbols and sets startSymbol and
                // checksumSymbolOffset, so every lookup below depends on this call coming first.
                string dataToEncode = GetDataToEncode(this.data);
                // The sum starts with the start symbol's check value, which carries no weight.
                BarcodeSymbol barcodeSymbol = (BarcodeSymbol)barcodeSymbols[startSymbol];
                int checksum = barcodeSymbol.CheckValue;

                // Each encoded key adds its check value times its 1-based position, matching the
                // mulCount weights in GetDataToEncode; a key with no entry adds nothing but still
                // uses up a position.
                for (int i = 0; i < dataToEncode.Length; i++)
                {
                    barcodeSymbol = (BarcodeSymbol)barcodeSymbols[dataToEncode[i]];
                    if (barcodeSymbol != null)
                    {
                        checksum += barcodeSymbol.CheckValue * (i + 1);
                    }
                }
                // Example with Code 128 values: start C (105) followed by pairs 12 and 34 gives
                // 105 + 12·1 + 34·2 = 185, and 185 mod 103 = 82.
                checksum %= 103;
                char symbol = '\0';
                if (isMixedBarcode)//it has numbers and letters
                {
                    // Adding the offset turns the value back into the key that GetDataToEncode
                    // stored, e.g. 82 + 256 = 338 when key 82 was already taken; this lands on
                    // that key only when this sum equals the one computed there.
                    symbol = (char)(checksum + checksumSymbolOffset);
                }
                else
                {
                    // When the field is false, the key is taken directly from the value through
                    // GetSymbolByValue.
                    symbol = GetSymbolByValue(checksum);
                }

                return new char[1] { symbol };
            }
            return null;
        }

        /// <summary>
        /// Gets the representation for the actual data.
        /// </summary>
        /// <param name="originalData">Contains the data.</param>
        /// <returns>Representation for the actual data</returns>
        protected override string GetDataToEncode(string originalData)
        {
            /// The original value based on the current barcode, this is the value that allow us
            /// to calculate the checksum
            int checksumValue = 0;
            // Returns one key per data character, excluding start, stop and checksum; as side
            // effects it rebuilds barcodeSymbols and sets startSymbol, stopSymbol and
            // checksumSymbolOffset, and checksumValue keeps a running copy of the weighted sum.
            BarcodeSymbol barSym = null;

            // These instances are used only as lookup sources: their tables, allowed characters,
            // start and stop keys and GetSymbolByValue supply what is copied into this barcode's
            // table.
            PDFCode128ABarcode barcodeA = new PDFCode128ABarcode();
            PDFCode128BBarcode barcodeB = new PDFCode128BBarcode();
            PDFCode128CBarcode barcodeC = new PDFCode128CBarcode();

            // The table is rebuilt on every call; leftover keys would push GetUniqueSymbol to
            // higher keys and change the checksum offset.
            barcodeSymbols.Clear();
            // When the helper reports only special symbols, nothing is encoded: the table holds
            // set A's start and stop plus a '\0' entry, and an offset of 0 makes the checksum
            // value itself the key.
            if (BarcodeHelper.IsOnlySpecialSymbols(originalData))
            {
                startSymbol = barcodeA.StartSymbol;
                barcodeSymbols[barcodeA.StartSymbol] = barcodeA.BarcodeSymbols[barcodeA.StartSymbol];

                stopSymbol = barcodeA.StopSymbol;
                barcodeSymbols[barcodeA.StopSymbol] = barcodeA.BarcodeSymbols[barcodeA.StopSymbol];

                barcodeSymbols['\0'] = barcodeA.BarcodeSymbols['\0'];
                checksumSymbolOffset = 0;
                return "";
            }

            // A single character is kept as its own key, since the cleared table holds only start
            // and stop; set A is used when it holds the character, otherwise set B.
            if (originalData.Length == 1)
            {
                if (barcodeA.AllowedSymbols.IndexOf(originalData[0]) != -1)
                {
                    // The local sum starts at 103 for a set A start.
                    checksumValue = 103;
                    startSymbol = barcodeA.StartSymbol;
                    barcodeSymbols[barcodeA.StartSymbol] = barcodeA.BarcodeSymbols[barcodeA.StartSymbol];

                    stopSymbol = barcodeA.StopSymbol;
                    barcodeSymbols[barcodeA.StopSymbol] = barcodeA.BarcodeSymbols[barcodeA.StopSymbol];

                    barcodeSymbols[originalData[0]] = barcodeA.BarcodeSymbols[originalData[0]];
                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[0]];
                    // With one character of weight 1, (103 + v) % 103 gives v for any v below 103,
                    // so in set A the checksum value equals the character's own value.
                    checksumValue = (checksumValue + barSym.CheckValue) % 103;
                    char c = barcodeA.GetSymbolByValue(checksumValue);
                    // The offset maps the checksum value onto set A's key for it, so
                    // GetCheckSumSymbols can add it back to its own sum.
                    checksumSymbolOffset = c - checksumValue;
                    barcodeSymbols[c] = barcodeA.BarcodeSymbols[c];
                    return originalData;
                }
                
                // A set B start sums from 104, so one character of value v gives (104 + v) % 103,
                // e.g. v = 5 gives 6.
                checksumValue = 104;
                startSymbol = barcodeB.StartSymbol;
                barcodeSymbols[barcodeB.StartSymbol] = barcodeB.BarcodeSymbols[barcodeB.StartSymbol];

                stopSymbol = barcodeB.StopSymbol;
                barcodeSymbols[barcodeB.StopSymbol] = barcodeB.BarcodeSymbols[barcodeB.StopSymbol];

                barcodeSymbols[originalData[0]] = barcodeB.BarcodeSymbols[originalData[0]];
                barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[0]];
                checksumValue = (checksumValue + barSym.CheckValue) % 103;
                char d = barcodeB.GetSymbolByValue(checksumValue);
                checksumSymbolOffset = d - checksumValue;
                barcodeSymbols[d] = barcodeB.BarcodeSymbols[d];
                return originalData;

            }
            else
            {
                // currentBarcode names the active set ("A", "B" or "C"), index is the next input
                // position, and mulCount is the weight for the next appended key, starting at 1.
                string currentBarcode = "";
                int index = 0;
                StringBuilder encodedData = new StringBuilder();
                int mulCount = 1;
                
                // The start set is chosen in this order: C when the first two characters are
                // digits, then B or A when both first characters belong to it, then B or A for the
                // first character alone; this branch reads originalData[1], so it needs at least
                // two characters.
                if (Char.IsDigit(originalData[0]) && Char.IsDigit(originalData[1]))
                {
                    currentBarcode = "C";
                    checksumValue = 105;
                    startSymbol = barcodeC.StartSymbol;
                    barcodeSymbols[barcodeC.StartSymbol] = barcodeC.BarcodeSymbols[barcodeC.StartSymbol];

                    // Two digits become one pair value, e.g. '4','2' gives (52 - 48)·10 + (50 -
                    // 48) = 42, which is then used as a key into set C's table.
                    char value = (char)((originalData[0] - 48) * 10 + originalData[1] - 48);
                    // The pair value may equal an existing key, so GetUniqueSymbol picks a free
                    // one; the entry holds set C bars whatever character that key matches.
                    char sym = GetUniqueSymbol(value);
                    barcodeSymbols[sym] = barcodeC.BarcodeSymbols[value];
                    encodedData.Append(sym);
                    index += 2;
                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols[value];
                    // Every appended key adds its check value times mulCount and then raises
                    // mulCount, keeping the weights in step with the positions that
                    // GetCheckSumSymbols counts.
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                }   
                else if (barcodeB.AllowedSymbols.IndexOf(originalData[0]) != -1 && barcodeB.AllowedSymbols.IndexOf(originalData[1]) != -1)
                {
                    currentBarcode = "B";
                    checksumValue = 104;
                    startSymbol = barcodeB.StartSymbol;
                    barcodeSymbols[barcodeB.StartSymbol] = barcodeB.BarcodeSymbols[barcodeB.StartSymbol];
                    // Each of the two characters gets its own key, so a repeat such as "aa" is
                    // stored as 'a' and 'a' + 256.
                    char sym = GetUniqueSymbol(originalData[0]);
                    barcodeSymbols[sym] = barcodeB.BarcodeSymbols[originalData[0]];
                    encodedData.Append(sym);
                    sym = GetUniqueSymbol(originalData[1]);
                    barcodeSymbols[sym] = barcodeB.BarcodeSymbols[originalData[1]];
                    encodedData.Append(sym);
                    index += 2;

                    barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[0]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                    barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[1]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                }
                else if (barcodeA.AllowedSymbols.IndexOf(originalData[0]) != -1 && barcodeA.AllowedSymbols.IndexOf(originalData[1]) != -1)
                {
                    currentBarcode = "A";
                    checksumValue = 103;
                    startSymbol = barcodeA.StartSymbol;
                    barcodeSymbols[barcodeA.StartSymbol] = barcodeA.BarcodeSymbols[barcodeA.StartSymbol];
                    char sym = GetUniqueSymbol(originalData[0]);
                    barcodeSymbols[sym] = barcodeA.BarcodeSymbols[originalData[0]];
                    encodedData.Append(sym);
                    sym = GetUniqueSymbol(originalData[1]);
                    barcodeSymbols[sym] = barcodeA.BarcodeSymbols[originalData[1]];
                    encodedData.Append(sym);
                    index += 2;

                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[0]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[1]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                }
                else if (barcodeB.AllowedSymbols.IndexOf(originalData[0]) != -1)
                {
                    // Only the first character fits set B, so one character is encoded here and
                    // the loop decides what follows.
                    currentBarcode = "B";
                    checksumValue = 104;
                    startSymbol = barcodeB.StartSymbol;
                    barcodeSymbols[barcodeB.StartSymbol] = barcodeB.BarcodeSymbols[barcodeB.StartSymbol];
                    char sym = GetUniqueSymbol(originalData[0]);
                    barcodeSymbols[sym] = barcodeB.BarcodeSymbols[originalData[0]];
                    encodedData.Append(sym);
                    index += 1;

                    barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[0]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                }
                else
                {
                    // In every remaining case, the first character is taken from set A.
                    currentBarcode = "A";
                    checksumValue = 103;
                    startSymbol = barcodeA.StartSymbol;
                    barcodeSymbols[barcodeA.StartSymbol] = barcodeA.BarcodeSymbols[barcodeA.StartSymbol];
                    char sym = GetUniqueSymbol(originalData[0]);
                    barcodeSymbols[sym] = barcodeA.BarcodeSymbols[originalData[0]];
                    encodedData.Append(sym);
                    index += 1;

                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[0]];
                    checksumValue += barSym.CheckValue * mulCount;
                    mulCount++;
                }

                // Each pass either encodes input and moves index forward, or appends a set change
                // and leaves index unchanged so the next pass encodes the same character in the
                // new set.
                while (index < originalData.Length)
                {
                    switch (currentBarcode)
                    {
                        case "A":
                            {
                                int digits = 0;
                                // Counts the run of consecutive digits starting at index, e.g. 5
                                // for "12345" in "AB12345".
                                for (; index + digits < originalData.Length; digits++)
                                {
                                    if (!char.IsDigit(originalData[index + digits]))
                                        break;
                                }

                                // A run of four or more digits switches to set C; shorter runs
                                // stay in the current set, one digit at a time.
                                if (digits >= 4)
                                {
                                    currentBarcode = "C";
                                    // 'ü' is the switch-to-C key; it is stored under that fixed
                                    // key without GetUniqueSymbol, so every switch in the data
                                    // shares one table entry and the last write decides its bars.
                                    encodedData.Append('ü');
                                    barcodeSymbols['ü'] = barcodeA.BarcodeSymbols['ü'];

                                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols['ü'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else if (barcodeA.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    // A character that set A holds is encoded in place under a
                                    // unique key.
                                    char sym = GetUniqueSymbol(originalData[index]);
                                    encodedData.Append(sym);
                                    barcodeSymbols[sym] = barcodeA.BarcodeSymbols[originalData[index]];

                                    barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[index]];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                    index++;
                                }
                                else if (barcodeB.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    // Two set B characters in a row switch the whole set to B via
                                    // 'û'; a lone one is sent with a shift.
                                    if (index + 1 < originalData.Length
                                        && barcodeB.AllowedSymbols.IndexOf(originalData[index + 1]) != -1)
                                    {
                                        currentBarcode = "B";
                                        encodedData.Append('û');
                                        barcodeSymbols['û'] = barcodeA.BarcodeSymbols['û'];

                                        barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols['û'];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;
                                    }
                                    else
                                    {
                                        // The shift 'ô' comes from set A's table while the
                                        // character's bars come from set B's table; both take a
                                        // weight, so one shifted character uses two positions.
                                        encodedData.Append('ô');// shift
                                        barcodeSymbols['ô'] = barcodeA.BarcodeSymbols['ô'];
                                        char sym = GetUniqueSymbol(originalData[index]);
                                        encodedData.Append(sym);
                                        barcodeSymbols[sym] = barcodeB.BarcodeSymbols[originalData[index]];

                                        barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols['ô'];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;

                                        barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[index]];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;
                                        index++;
                                    }
                                }
                                break;
                            }
                        case "B":
                            {
                                // This mirrors case A with the sets swapped: set B characters are
                                // encoded directly, 'ú' switches to A, and 'ô' shifts one
                                // character into A.
                                int digits = 0;

                                for (; index + digits < originalData.Length; digits++)
                                {
                                    if (!char.IsDigit(originalData[index + digits]))
                                        break;
                                }

                                if (digits >= 4)
                                {
                                    currentBarcode = "C";
                                    encodedData.Append('ü');
                                    // The switch-to-C entry is taken from set B's table here,
                                    // overwriting any earlier 'ü' entry.
                                    barcodeSymbols['ü'] = barcodeB.BarcodeSymbols['ü'];

                                    barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols['ü'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else if (barcodeB.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    char sym = GetUniqueSymbol(originalData[index]);
                                    encodedData.Append(sym);
                                    barcodeSymbols[sym] = barcodeB.BarcodeSymbols[originalData[index]];

                                    barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols[originalData[index]];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                    index++;
                                }
                                else if (barcodeA.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    if (index + 1 < originalData.Length
                                        && barcodeA.AllowedSymbols.IndexOf(originalData[index + 1]) != -1)
                                    {
                                        currentBarcode = "A";
                                        encodedData.Append('ú');
                                        barcodeSymbols['ú'] = barcodeB.BarcodeSymbols['ú'];
                                        barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols['ú'];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;
                                    }
                                    else
                                    {
                                        encodedData.Append('ô');// shift
                                        barcodeSymbols['ô'] = barcodeB.BarcodeSymbols['ô'];
                                        char sym = GetUniqueSymbol(originalData[index]);
                                        encodedData.Append(sym);
                                        barcodeSymbols[sym] = barcodeA.BarcodeSymbols[originalData[index]];

                                        barSym = (BarcodeSymbol)barcodeB.BarcodeSymbols['ô'];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;

                                        barSym = (BarcodeSymbol)barcodeA.BarcodeSymbols[originalData[index]];
                                        checksumValue += barSym.CheckValue * mulCount;
                                        mulCount++;
                                        index++;
                                    }
                                }
                                break;
                            }
                        case "C":
                            {
                                // Both characters must exist and be digits; a trailing single
                                // digit falls through to a set switch, e.g. in "AB12345" the lone
                                // '5' after pairs 12 and 34 switches to B and is then encoded in
                                // B.
                                if (index + 1 < originalData.Length && Char.IsDigit(originalData[index]) && Char.IsDigit(originalData[index + 1]))
                                {
                                    char value = (char)((originalData[index] - 48) * 10 + originalData[index + 1] - 48);
                                    char sym = GetUniqueSymbol(value);
                                    barcodeSymbols[sym] = barcodeC.BarcodeSymbols[value];
                                    encodedData.Append(sym);
                                    index += 2;

                                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols[value];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else if (index + 1 < originalData.Length && barcodeB.AllowedSymbols.IndexOf(originalData[index]) != -1
                                    && barcodeB.AllowedSymbols.IndexOf(originalData[index + 1]) != -1)
                                {

                                    // With two set B characters ahead, the code switches to B via
                                    // 'û', using set C's entry for that key.
                                    currentBarcode = "B";
                                    encodedData.Append('û');
                                    barcodeSymbols['û'] = barcodeC.BarcodeSymbols['û'];

                                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols['û'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else if (index + 1 < originalData.Length && barcodeA.AllowedSymbols.IndexOf(originalData[index]) != -1
                                    && barcodeA.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    // Reached when the current character is in set A and at least
                                    // one more character follows.
                                    currentBarcode = "A";
                                    encodedData.Append('ú');
                                    barcodeSymbols['ú'] = barcodeC.BarcodeSymbols['ú'];

                                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols['ú'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else if (barcodeB.AllowedSymbols.IndexOf(originalData[index]) != -1)
                                {
                                    // Otherwise the code switches to B when set B holds the
                                    // current character, and to A in every remaining case.
                                    currentBarcode = "B";
                                    encodedData.Append('û');
                                    barcodeSymbols['û'] = barcodeC.BarcodeSymbols['û'];

                                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols['û'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                else
                                {
                                    currentBarcode = "A";
                                    encodedData.Append('ú');
                                    barcodeSymbols['ú'] = barcodeC.BarcodeSymbols['ú'];

                                    barSym = (BarcodeSymbol)barcodeC.BarcodeSymbols['ú'];
                                    checksumValue += barSym.CheckValue * mulCount;
                                    mulCount++;
                                }
                                break;
                            }
                    }
                }

                // Reduces the weighted sum; replacingChar is set A's key for that value, and its
                // bars become the checksum's.
                checksumValue %= 103;
                char replacingChar = barcodeA.GetSymbolByValue(checksumValue);
                // The checksum gets a free key starting at its own numeric value, so the offset is
                // a multiple of 256, e.g. value 82 with key 82 already taken gives key 338 and
                // offset 256.
                char newCheckSum = GetUniqueSymbol((char)checksumValue);
                checksumSymbolOffset = newCheckSum - checksumValue;
                barcodeSymbols[newCheckSum] = barcodeA.BarcodeSymbols[replacingChar];

                // This branch always ends with set A's stop key, whatever set is active at the
                // end.
                stopSymbol = barcodeA.StopSymbol;
                barcodeSymbols[barcodeA.StopSymbol] = barcodeA.BarcodeSymbols[barcodeA.StopSymbol];

                return encodedData.ToString();
            }
        }
        #endregion Public Methods

        /// <summary>
        /// Gets a symbol key that is not yet used in the symbol table.
        /// </summary>
        /// <param name="symbol">The preferred symbol key.</param>
        /// <returns>The first free key, moving up in steps of 256.</returns>
        private char GetUniqueSymbol(char symbol)
        {
            // Steps by 256 until barcodeSymbols has no entry, e.g. 'A' (65) taken gives 321, and
            // 321 also taken gives 577; the low byte always stays that of the preferred key.
            while (barcodeSymbols[symbol] != null)
            {
                symbol = (char)(symbol + 256);
            }
            return symbol;
        }
    }
}
