using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace pdf4net_symbol06
{
    class UnicodeNormalizer {
        private const int HangulBase = 0xAC00;
        private const int LeadBase = 0x1100;
        private const int VowelBase = 0x1161;
        private const int TrailBase = 0x11A7;
        private const int LeadCount = 19;
        private const int VowelCount = 21;
        private const int TrailCount = 28;
        ///<summary> Computes a Unicode-normalized form of the given string. This
        ///decomposes it and recombines it into precomposed characters.</summary>
        internal static string Normalize(string b) {
            StringBuilder c = new StringBuilder();

            // Replace Korean Hangeul and decomposable characters with
            // combining sequences.
            int d;
            char e;
            int f;
            for (d = 0; d < b.Length; d++) {
                e = b[d];
                // This range runs past the last syllable. DecomposeHangul returns characters above
                // that unchanged.
                if (e >= HangulBase && e <= 0xD7AF) {
                    c.Append(DecomposeHangul(e));
                } else {
                    f = FindDecomposition(e);
                    if (f == -1) {
                        c.Append(e);
                    } else {
                        c.Append(global::pdf4net_symbol031.pdf4net_symbol09.pdf4net_symbol00[f]);
                    }
                }
            }
            // Put sequences in logical order.
            SortByCombiningClass(c);
            // Combine composable sequences, including Hangeul.
            int g = 0;
            int h = 0;
            for (int i = 0; i < c.Length; i++) {
                int j = GetCombiningClass(c[i]);
                if (i > 0) {
                    // A combining mark with the same nonzero class as the previous character is
                    // blocked from the starter. A class 0 previous character never blocks the
                    // attempt.
                    if (g == 0 || g != j) {
                        char k = c[h];
                        char l = c[i];
                        // Try to compose the starter with this character.
                        int m = Compose(k, l);
                        if (m != -1) {
                            c[h] = (char) m;
                            // Remove the unused character.
                            c.Remove(i, 1);
                            // Roll back to analyze the combined character, too.
                            i--;
                            // Blocking is judged against the character before
                            // the next one examined.
                            if (i == h) {
                                g = 0;
                                continue;
                            }
                            g = GetCombiningClass(c[i - 1]);
                            continue;
                        }
                    }
                }
                // No composition found.
                if (j == 0) {
                    // Only class 0 characters become the new starter. Marks keep composing against
                    // the earlier starter.
                    h = i;
                }
                g = j;
            }
            return c.ToString();
        }

        /// <summary>
        /// Given a character, returns the index of its decomposition, or <c>-1</c> if it
        /// is not decomposable.
        /// </summary>
        private static int FindDecomposition(char b) {
            int c = 0;
            int d = global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00.Length / 2;
            while (true) {
                int e = (c + d) / 2;
                // The table holds pairs: an even slot with a character code in ascending order,
                // and the next slot with its decomposition index.
                int f = global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00[e * 2];
                if (b == f) {
                    return global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00[e * 2 + 1];
                }
                // Upper bound d is exclusive. The search stops when the range can no longer
                // shrink, because e equals c, which also covers an empty table.
                if (e == c) {
                    return -1;
                }
                if (b > f) {
                    c = e;
                } else {
                    d = e;
                }
            }
        }

        private static int GetCombiningClass(char b) {
            int c = b >> 8;
            int d = b & 0xFF;
            // The high byte selects a page. A page entry of -1 means every character in that page
            // has class 0.
            int e = global::pdf4net_symbol03.pdf4net_symbol00.bwe[c];
            if (e>-1) {
                return global::pdf4net_symbol03.pdf4net_symbol00.bwd[e, d];
            }
            return 0;
        }
        
        /// <summary>
        /// Perform a bubble sort on the input StringBuilder using the combining
        /// classes of each character.
        /// </summary>
        private static void SortByCombiningClass(StringBuilder b) {
            bool c = false;
            while (!c) {
                c = true;
                int d = 0;
                if (b.Length > 0) {
                    d = GetCombiningClass(b[0]);
                }
                for (int e = 0; e < b.Length - 1; e++) {
                    int f = GetCombiningClass(b[e + 1]);
                    // Class 0 characters are never moved, so marks are only reordered within a run
                    // between starters.
                    if (f != 0 && d > f) {
                        // Need to swap.
                        for (int g = e + 1; g > 0; g--) {
                            // Moves the character leftward until the preceding class is not
                            // greater. Equal classes keep their relative order.
                            if (GetCombiningClass(b[g - 1]) <= f) {
                                break;
                            }
                            char h = b[g];
                            b[g] = b[g - 1];
                            b[g - 1] = h;
                            c = false;
                        }
                        // The previous class used for the next comparison is taken from before the
                        // swap. The outer loop repeats until a full pass makes no swap.
                        f = d;
                    }
                    d = f;
                }
            }
        }

            private static int GetCompositionIndex(char b) {
                if (b >> 8 >= global::pdf4net_symbol09.pdf4net_symbol031.bwi.Length) {
                    return -1;
                }
                int c = global::pdf4net_symbol09.pdf4net_symbol031.bwi[b >> 8];
                if (c == -1) {
                    return -1;
                }
                return global::pdf4net_symbol09.pdf4net_symbol031.bwj[c, b & 0xFF];
            }

            /// <summary>
            /// Given two sequential characters, return a single composed character,
            /// or <c>-1</c> if the sequence does not compose.
            /// </summary>
            private static int Compose(char b, char c) {
                int d = ComposeHangul(b, c);
                if (d != -1) {
                    return d;
                }
                // Try recursive composition, assuming it's in NFD form.
                int e = GetCompositionIndex(b);
                // Indices in this range are single-pair compositions where the first character
                // fixes the only possible second one.
                if (e >= global::pdf4net_symbol09.pdf4net_symbol031.bwh && e < global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02) {
                    if (c == global::pdf4net_symbol09.pdf4net_symbol031.bwf[e - global::pdf4net_symbol09.pdf4net_symbol031.bwh, 0]) {
                        return global::pdf4net_symbol09.pdf4net_symbol031.bwf[e - global::pdf4net_symbol09.pdf4net_symbol031.bwh, 1];
                    } else {
                        return -1;
                    }
                }
                int f = GetCompositionIndex(c);
                // Indices from this value on are pairs where the second character fixes the only
                // possible first one.
                if (f >= global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02) {
                    if (b == global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol01[f - global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02, 0]) {
                        return global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol01[f - global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02, 1];
                    } else {
                        return -1;
                    }
                }
                if (e >= 0 && e < global::pdf4net_symbol09.pdf4net_symbol031.bwg && f >= global::pdf4net_symbol09.pdf4net_symbol031.bwg && f < global::pdf4net_symbol09.pdf4net_symbol031.bwh) {
                    char[] g = global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol00[e];
                    // A zero entry or an index past the row means the pair has no composite.
                    if (f - global::pdf4net_symbol09.pdf4net_symbol031.bwg < g.Length) {
                        char h = g[f - global::pdf4net_symbol09.pdf4net_symbol031.bwg];
                        if (h == 0) {
                            return -1;
                        }
                        return h;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Decompose a Korean Hangeul into the sequence of equivalent Hangeul
            /// Jamo, possibly including a trailing consonant.
            /// </summary>
            private static string DecomposeHangul(char b) {
                int c = b - HangulBase;
                if (c < 0 || c >= SyllableCount) {
                    return b.ToString();
                }
                StringBuilder d = new StringBuilder();
                // Example: for 0xAC01, c is 1, so the lead is 0x1100, the vowel is 0x1161 and the
                // trail is 0x11A8. A trail equal to TrailBase means none and is omitted.
                int e = LeadBase + c / VowelTrailCount;
                int f = VowelBase + (c % VowelTrailCount) / TrailCount;
                int g = TrailBase + c % TrailCount;
                d.Append((char) e);
                d.Append((char) f);
                if (g != TrailBase) {
                d.Append((char) g);
                }
                return d.ToString();
            }

            /// <summary>
            /// Given two characters, attempts to form an equivalent Hangeul
            /// character, if possible.
            ///
            /// <para>These may be two Jamo characters, or a Hangeul and a trailing
            /// consonant. Leading consonants and vowels cannot be combined, nor final
            /// consonants and vowels.</para>
            ///
            /// <para>This requires that the given characters be in NFD form.</para>
            /// </summary>
            private static int ComposeHangul(char b, char c) {
                int d = b - LeadBase;
                if (0 <= d && d < LeadCount) {
                    int e = c - VowelBase;
                    if (0 <= e && e < VowelCount) {
                        // Example: lead 0x1100 and vowel 0x1161 give index 0 and yield 0xAC00. The
                        // trailing part is left at zero so a later trailing consonant can still be
                        // added.
                        return HangulBase + (d * VowelCount + e) * TrailCount;
                    }
                }
                int f = b - HangulBase;
                // Only a syllable with no trailing consonant (index divisible by 28) can take one.
                // Otherwise two trailing consonants could stack.
                if (0 <= f && f < SyllableCount && f % TrailCount == 0) {
                    int g = c - TrailBase;
                    // Accepts 0 through TrailCount inclusive. A trail index of 0 adds nothing, so
                    // the result is the unchanged syllable.
                    if (0 <= g && g <= TrailCount) {
                        return b + g;
                    }
                }
                return -1;
            }

            public UnicodeNormalizer() {
            }
            private static readonly int VowelTrailCount = VowelCount * TrailCount;
            private static readonly int SyllableCount = LeadCount * VowelTrailCount;
    }
}
