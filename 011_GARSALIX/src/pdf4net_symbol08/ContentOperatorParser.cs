namespace pdf4net_symbol08
{
    using pdf4net_symbol00;

    internal class ContentOperatorParser
    {
        /// <summary>
        /// Maps the raw bytes of one content-stream operator token to its operator kind by exact
        /// ASCII match on length and bytes. A null or empty token gives InvalidOp, and a token
        /// longer than three bytes gives UnknownOp.
        /// </summary>
        internal static pdf4net_symbol00.pdf4net_symbol061 ParseOperator(byte[] eSop)
        {
            if ((eSop == null) || (eSop.Length == 0))
            {
                return pdf4net_symbol00.pdf4net_symbol061.InvalidOp;
            }
            // Single-byte operators. Upper and lower case are distinct operators here (K against
            // k, S against s, G against g), so the comparisons must stay case-sensitive.
            if (eSop.Length == 1)
            {
                if (eSop[0] == 0x71)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.q;
                }
                if (eSop[0] == 0x51)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Q;
                }
                if (eSop[0] == 0x77)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.w;
                }
                if (eSop[0] == 0x4d)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.M;
                }
                if (eSop[0] == 0x4a)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.J;
                }
                if (eSop[0] == 0x6a)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.j;
                }
                if (eSop[0] == 100)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.d;
                }
                if (eSop[0] == 0x4b)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.K;
                }
                if (eSop[0] == 0x6b)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.k;
                }
                if (eSop[0] == 0x47)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.G;
                }
                if (eSop[0] == 0x67)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.g;
                }
                if (eSop[0] == 0x53)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.S;
                }
                if (eSop[0] == 0x73)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.s;
                }
                // Both 0x66 and 0x46 map to the same fill operator, so either byte fills the path
                // the same way.
                if ((eSop[0] == 0x66) || (eSop[0] == 0x46))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.f;
                }
                if (eSop[0] == 0x42)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.B;
                }
                if (eSop[0] == 0x62)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.b;
                }
                if (eSop[0] == 0x57)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.W;
                }
                if (eSop[0] == 110)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.n;
                }
                if (eSop[0] == 0x6d)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.m;
                }
                if (eSop[0] == 0x6c)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.l;
                }
                if (eSop[0] == 0x63)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.c;
                }
                if (eSop[0] == 0x76)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.v;
                }
                if (eSop[0] == 0x79)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.y;
                }
                if (eSop[0] == 0x68)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.h;
                }
                // The quote and double-quote bytes are text operators that move to the next line
                // before showing text. They get their own kinds, Tnl and Tnls.
                if (eSop[0] == 0x27)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tnl;
                }
                if (eSop[0] == 0x22)
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tnls;
                }
            }
            // Two-byte operators. Several share a first byte, for example the 0x54 text family, so
            // both bytes must be checked. Checking only the first byte would make them collide.
            if (eSop.Length == 2)
            {
                if ((eSop[0] == 0x67) && (eSop[1] == 0x73))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.gs;
                }
                // A trailing 0x2a byte marks the even-odd variant of the fill, fill-and-stroke and
                // clip operators. Each variant gets its own kind, separate from the one-byte form.
                if ((eSop[0] == 0x66) && (eSop[1] == 0x2a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.fStar;
                }
                if ((eSop[0] == 0x42) && (eSop[1] == 0x2a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.BStar;
                }
                if ((eSop[0] == 0x62) && (eSop[1] == 0x2a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.bStar;
                }
                if ((eSop[0] == 0x57) && (eSop[1] == 0x2a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.WStar;
                }
                if ((eSop[0] == 0x63) && (eSop[1] == 0x6d))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.cm;
                }
                if ((eSop[0] == 0x53) && (eSop[1] == 0x43))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.SC;
                }
                if ((eSop[0] == 0x73) && (eSop[1] == 0x63))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.sc;
                }
                if ((eSop[0] == 0x73) && (eSop[1] == 0x68))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.sh;
                }
                if ((eSop[0] == 0x43) && (eSop[1] == 0x53))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.CS;
                }
                if ((eSop[0] == 0x63) && (eSop[1] == 0x73))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.cs;
                }
                if ((eSop[0] == 0x52) && (eSop[1] == 0x47))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.RG;
                }
                if ((eSop[0] == 0x72) && (eSop[1] == 0x67))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.rg;
                }
                if ((eSop[0] == 0x72) && (eSop[1] == 0x65))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.re;
                }
                if ((eSop[0] == 0x44) && (eSop[1] == 0x6f))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Do;
                }
                if ((eSop[0] == 0x42) && (eSop[1] == 0x49))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.BI;
                }
                if ((eSop[0] == 0x49) && (eSop[1] == 0x44))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.ID;
                }
                if ((eSop[0] == 0x45) && (eSop[1] == 0x49))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.EI;
                }
                if ((eSop[0] == 0x42) && (eSop[1] == 0x54))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.BT;
                }
                if ((eSop[0] == 0x45) && (eSop[1] == 0x54))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.ET;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x6d))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tm;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x63))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tc;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x77))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tw;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x7a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tz;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x4c))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.TL;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x72))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tr;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x73))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Ts;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x66))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tf;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 100))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Td;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x44))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.TD;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x2a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.TStar;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x6a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.Tj;
                }
                if ((eSop[0] == 0x54) && (eSop[1] == 0x4a))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.TJ;
                }
                if ((eSop[0] == 0x44) && (eSop[1] == 80))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.DP;
                }
                // This two-byte token is matched on purpose but reported as UnknownOp. That keeps
                // it from falling through to the default at the end.
                if ((eSop[0] == 0x62) && (eSop[1] == 0x79))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.UnknownOp;
                }
            }
            // Three-byte operators. Only these three are recognised, and any other three-byte
            // token falls through to the default below.
            if (eSop.Length == 3)
            {
                if (((eSop[0] == 0x73) && (eSop[1] == 0x63)) && (eSop[2] == 0x6e))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.scn;
                }
                if (((eSop[0] == 0x53) && (eSop[1] == 0x43)) && (eSop[2] == 0x4e))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.SCN;
                }
                if (((eSop[0] == 0x42) && (eSop[1] == 0x44)) && (eSop[2] == 0x43))
                {
                    return pdf4net_symbol00.pdf4net_symbol061.BDC;
                }
            }
            // Four or more bytes are never a recognised operator here.
            if (eSop.Length > 3)
            {
                return pdf4net_symbol00.pdf4net_symbol061.UnknownOp;
            }
            // Tokens of one to three bytes that match nothing end up as n. Callers therefore see
            // an unrecognised short token as that operator, not as UnknownOp.
            return pdf4net_symbol00.pdf4net_symbol061.n;
        }
    }
}
