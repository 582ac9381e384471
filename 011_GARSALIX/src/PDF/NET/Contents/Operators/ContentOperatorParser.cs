/*
 * Turns a raw content-stream operator token into a StreamOperator value by comparing its bytes
 * with fixed sequences, grouped by token length. Null or empty tokens give InvalidOp, and tokens
 * longer than three bytes give UnknownOp. A token of one to three bytes that matches no sequence
 * falls through to n. Of the values returned, DP, BDC, Do, CS, cs, SCN, scn, sh, Tf and gs are the
 * ones ResourceUsageCollector.OnOperator acts on; everything else is ignored there.
 */
namespace PDF.NET.Contents.Operators
{

    /// <summary>
    /// Has no fields, so ParseOperator depends only on its argument and needs no setup.
    /// </summary>
    internal class ContentOperatorParser
    {
        /// <summary>
        /// Works on the bytes directly instead of decoding them to a string, so no text encoding is
        /// involved. The array is only read, never changed or kept.
        /// </summary>
        internal static PDF.NET.Contents.Operators.StreamOperator ParseOperator(byte[] token)
        {
            // This is the only path to InvalidOp, which separates a missing token from an
            // unrecognized one.
            if ((token == null) || (token.Length == 0))
            {
                return PDF.NET.Contents.Operators.StreamOperator.InvalidOp;
            }
            // One-byte tokens. Each test looks at token[0] alone, and the first match returns at
            // once, so no later branch runs.
            if (token.Length == 1)
            {
                if (token[0] == 0x71)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.q;
                }
                if (token[0] == 0x51)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Q;
                }
                if (token[0] == 0x77)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.w;
                }
                if (token[0] == 0x4d)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.M;
                }
                if (token[0] == 0x4a)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.J;
                }
                if (token[0] == 0x6a)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.j;
                }
                if (token[0] == 100)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.d;
                }
                if (token[0] == 0x4b)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.K;
                }
                if (token[0] == 0x6b)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.k;
                }
                if (token[0] == 0x47)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.G;
                }
                if (token[0] == 0x67)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.g;
                }
                if (token[0] == 0x53)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.S;
                }
                if (token[0] == 0x73)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.s;
                }
                // Two different byte values both return f, so a caller cannot tell which of the
                // two appeared in the stream.
                if ((token[0] == 0x66) || (token[0] == 0x46))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.f;
                }
                if (token[0] == 0x42)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.B;
                }
                if (token[0] == 0x62)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.b;
                }
                if (token[0] == 0x57)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.W;
                }
                if (token[0] == 110)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.n;
                }
                if (token[0] == 0x6d)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.m;
                }
                if (token[0] == 0x6c)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.l;
                }
                if (token[0] == 0x63)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.c;
                }
                if (token[0] == 0x76)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.v;
                }
                if (token[0] == 0x79)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.y;
                }
                if (token[0] == 0x68)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.h;
                }
                // The last two single-byte cases return Tnl and Tnls. A single byte matching none
                // of these tests leaves the block, fails the later length checks and reaches the
                // final return of n.
                if (token[0] == 0x27)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tnl;
                }
                if (token[0] == 0x22)
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tnls;
                }
            }
            // Two-byte tokens. Both bytes must match. A token that shares only its first byte with
            // an entry moves on to the next test.
            if (token.Length == 2)
            {
                // gs is handled by AddExtGState in ResourceUsageCollector, which records the
                // popped name under /ExtGState.
                if ((token[0] == 0x67) && (token[1] == 0x73))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.gs;
                }
                if ((token[0] == 0x66) && (token[1] == 0x2a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.fStar;
                }
                if ((token[0] == 0x42) && (token[1] == 0x2a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.BStar;
                }
                if ((token[0] == 0x62) && (token[1] == 0x2a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.bStar;
                }
                if ((token[0] == 0x57) && (token[1] == 0x2a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.WStar;
                }
                if ((token[0] == 0x63) && (token[1] == 0x6d))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.cm;
                }
                if ((token[0] == 0x53) && (token[1] == 0x43))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.SC;
                }
                if ((token[0] == 0x73) && (token[1] == 0x63))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.sc;
                }
                // sh leads to AddShading, which records its single name operand under /Shading.
                if ((token[0] == 0x73) && (token[1] == 0x68))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.sh;
                }
                // CS and cs both lead to AddColorSpace, so stroking and non-stroking color spaces
                // land in the same /ColorSpace category.
                if ((token[0] == 0x43) && (token[1] == 0x53))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.CS;
                }
                if ((token[0] == 0x63) && (token[1] == 0x73))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.cs;
                }
                if ((token[0] == 0x52) && (token[1] == 0x47))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.RG;
                }
                if ((token[0] == 0x72) && (token[1] == 0x67))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.rg;
                }
                if ((token[0] == 0x72) && (token[1] == 0x65))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.re;
                }
                // Do leads to AddXObject, the one handler that can start a nested walk of a form's
                // own content.
                if ((token[0] == 0x44) && (token[1] == 0x6f))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Do;
                }
                // BI, ID and EI are reported as separate operators; nothing here groups the inline
                // image data between them.
                if ((token[0] == 0x42) && (token[1] == 0x49))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.BI;
                }
                if ((token[0] == 0x49) && (token[1] == 0x44))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.ID;
                }
                if ((token[0] == 0x45) && (token[1] == 0x49))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.EI;
                }
                if ((token[0] == 0x42) && (token[1] == 0x54))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.BT;
                }
                if ((token[0] == 0x45) && (token[1] == 0x54))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.ET;
                }
                // The run of tests from Tm to TJ all check the same first byte and are told apart
                // only by the second.
                if ((token[0] == 0x54) && (token[1] == 0x6d))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tm;
                }
                if ((token[0] == 0x54) && (token[1] == 0x63))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tc;
                }
                if ((token[0] == 0x54) && (token[1] == 0x77))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tw;
                }
                if ((token[0] == 0x54) && (token[1] == 0x7a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tz;
                }
                if ((token[0] == 0x54) && (token[1] == 0x4c))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.TL;
                }
                if ((token[0] == 0x54) && (token[1] == 0x72))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tr;
                }
                if ((token[0] == 0x54) && (token[1] == 0x73))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Ts;
                }
                // Tf leads to AddFont, which expects two operands on the stack: a size on top and
                // the font name beneath it.
                if ((token[0] == 0x54) && (token[1] == 0x66))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tf;
                }
                if ((token[0] == 0x54) && (token[1] == 100))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Td;
                }
                if ((token[0] == 0x54) && (token[1] == 0x44))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.TD;
                }
                if ((token[0] == 0x54) && (token[1] == 0x2a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.TStar;
                }
                if ((token[0] == 0x54) && (token[1] == 0x6a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.Tj;
                }
                if ((token[0] == 0x54) && (token[1] == 0x4a))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.TJ;
                }
                // DP shares its handler with the three-byte BDC below; both go to AddProperties.
                if ((token[0] == 0x44) && (token[1] == 80))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.DP;
                }
                // This one two-byte sequence is mapped explicitly to UnknownOp, the value
                // otherwise used only for tokens longer than three bytes, instead of falling
                // through to n.
                if ((token[0] == 0x62) && (token[1] == 0x79))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.UnknownOp;
                }
            }
            // Three-byte tokens. Only scn, SCN and BDC are recognized. scn and SCN go to
            // AddPattern, and BDC goes to AddProperties.
            if (token.Length == 3)
            {
                if (((token[0] == 0x73) && (token[1] == 0x63)) && (token[2] == 0x6e))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.scn;
                }
                if (((token[0] == 0x53) && (token[1] == 0x43)) && (token[2] == 0x4e))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.SCN;
                }
                if (((token[0] == 0x42) && (token[1] == 0x44)) && (token[2] == 0x43))
                {
                    return PDF.NET.Contents.Operators.StreamOperator.BDC;
                }
            }
            // Length alone decides here, without looking at the content. For example, a four-byte
            // token gets UnknownOp even if its first three bytes match scn.
            if (token.Length > 3)
            {
                return PDF.NET.Contents.Operators.StreamOperator.UnknownOp;
            }
            // Reached only by tokens of one to three bytes that matched nothing. They come back as
            // n, the same value as the explicit single-byte n match, so a caller cannot tell the
            // two apart.
            return PDF.NET.Contents.Operators.StreamOperator.n;
        }
    }
}
