/*
 * Base type for segments read from a shared stream decoder. The constructor caches that decoder's
 * Huffman, arithmetic and MMR decoders in fields, so subclasses such as CodeTableSegment can use
 * them directly. Each subclass overrides ReadSegment to parse its own content.
 */
namespace pdf4net_symbol09
{
    internal class Segment
    {
        internal const int SymbolDictionary = 0;
        /// <summary>
        /// In each region family the Immediate code is the Intermediate code plus 2, and the
        /// lossless code is the Intermediate code plus 3: for example 4, 6, 7 and 36, 38, 39.
        /// </summary>
        internal const int IntermediateTextRegion = 4;
        internal const int ImmediateTextRegion = 6;
        internal const int ImmediateLosslessTextRegion = 7;
        internal const int PatternDictionary = 16;
        internal const int IntermediateHalftoneRegion = 20;
        internal const int ImmediateHalftoneRegion = 22;
        internal const int ImmediateLosslessHalftoneRegion = 23;
        internal const int IntermediateGenericRegion = 36;
        internal const int ImmediateGenericRegion = 38;
        internal const int ImmediateLosslessGenericRegion = 39;
        internal const int IntermediateGenericRefinementRegion = 40;
        internal const int ImmediateGenericRefinementRegion = 42;
        internal const int ImmediateLosslessGenericRefinementRegion = 43;
        internal const int PageInformation = 48;
        internal const int EndOfPage = 49;
        internal const int EndOfStripe = 50;
        internal const int EndOfFile = 51;
        internal const int Profiles = 52;
        internal const int Tables = 53;
        internal const int Extension = 62;
        internal const int Bitmap = 70;
        protected global::pdf4net_symbol031.pdf4net_symbol03 segmentHeader;
        protected global::pdf4net_symbol02.pdf4net_symbol04 huffmanDecoder;
        protected global::pdf4net_symbol051.pdf4net_symbol00 arithmeticDecoder;
        
        protected global::pdf4net_symbol00.pdf4net_symbol05 mmrDecoder;
        protected global::pdf4net_symbol07.pdf4net_symbol04 decoder;
        internal global::pdf4net_symbol031.pdf4net_symbol03 SegmentHeader
        {
            get
            {
                return segmentHeader;
            }
            set
            {
                segmentHeader = value;
            }
        }
        /// <summary>
        /// This form leaves decoder and all three cached decoder fields null. Of the state here,
        /// only SegmentHeader can be assigned later.
        /// </summary>
        internal Segment()
        {
        }
        internal Segment(global::pdf4net_symbol07.pdf4net_symbol04 streamDecoder)
        {
            decoder = streamDecoder;
            huffmanDecoder = decoder.HuffmanDecoder;
            arithmeticDecoder = decoder.ArithmeticDecoder;
            
            mmrDecoder = decoder.MMRDecoder;
        }
        /// <summary>
        /// Sign-extends the value returned by esr as an 8-bit quantity. If bit 7 is set, the high
        /// byte is filled with ones, so 0xFE becomes -2, while 0x7F stays 127.
        /// </summary>
        protected short ReadSignedByte()
        {
            short ret;
            short bit03 = ret = decoder.esr();
            if ((bit03 & 128) != 0)
                ret |= unchecked((short)0xFFFFFF00);
            return ret;
        }
        internal virtual void ReadSegment()
        { }
    }
}
