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
        internal static string Normalize(string text) {
            StringBuilder result = new StringBuilder();

            // Replace Korean Hangeul and decomposable characters with
            // combining sequences.
            int index;
            char ch;
            int decompositionIndex;
            for (index = 0; index < text.Length; index++) {
                ch = text[index];
                // This range runs past the last syllable. DecomposeHangul returns characters above
                // that unchanged.
                if (ch >= HangulBase && ch <= 0xD7AF) {
                    result.Append(DecomposeHangul(ch));
                } else {
                    decompositionIndex = FindDecomposition(ch);
                    if (decompositionIndex == -1) {
                        result.Append(ch);
                    } else {
                        result.Append(global::pdf4net_symbol031.pdf4net_symbol09.pdf4net_symbol00[decompositionIndex]);
                    }
                }
            }
            // Put sequences in logical order.
            SortByCombiningClass(result);
            // Combine composable sequences, including Hangeul.
            int lastClass = 0;
            int starterIndex = 0;
            for (int i = 0; i < result.Length; i++) {
                int combiningClass = GetCombiningClass(result[i]);
                if (i > 0) {
                    // A combining mark with the same nonzero class as the previous character is
                    // blocked from the starter. A class 0 previous character never blocks the
                    // attempt.
                    if (lastClass == 0 || lastClass != combiningClass) {
                        char starter = result[starterIndex];
                        char current = result[i];
                        // Try to compose the starter with this character.
                        int composed = Compose(starter, current);
                        if (composed != -1) {
                            result[starterIndex] = (char) composed;
                            // Remove the unused character.
                            result.Remove(i, 1);
                            // Roll back to analyze the combined character, too.
                            i--;
                            // Blocking is judged against the character before
                            // the next one examined.
                            if (i == starterIndex) {
                                lastClass = 0;
                                continue;
                            }
                            lastClass = GetCombiningClass(result[i - 1]);
                            continue;
                        }
                    }
                }
                // No composition found.
                if (combiningClass == 0) {
                    // Only class 0 characters become the new starter. Marks keep composing against
                    // the earlier starter.
                    starterIndex = i;
                }
                lastClass = combiningClass;
            }
            return result.ToString();
        }

        /// <summary>
        /// Given a character, returns the index of its decomposition, or <c>-1</c> if it
        /// is not decomposable.
        /// </summary>
        private static int FindDecomposition(char ch) {
            int low = 0;
            int high = global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00.Length / 2;
            while (true) {
                int middle = (low + high) / 2;
                // The table holds pairs: an even slot with a character code in ascending order,
                // and the next slot with its decomposition index.
                int code = global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00[middle * 2];
                if (ch == code) {
                    return global::pdf4net_symbol07.pdf4net_symbol05.pdf4net_symbol00[middle * 2 + 1];
                }
                // Upper bound high is exclusive. The search stops when the range can no longer
                // shrink, because middle equals low, which also covers an empty table.
                if (middle == low) {
                    return -1;
                }
                if (ch > code) {
                    low = middle;
                } else {
                    high = middle;
                }
            }
        }

        private static int GetCombiningClass(char ch) {
            int page = ch >> 8;
            int offset = ch & 0xFF;
            // The high byte selects a page. A page entry of -1 means every character in that page
            // has class 0.
            int pageIndex = global::pdf4net_symbol03.pdf4net_symbol00.bwe[page];
            if (pageIndex>-1) {
                return global::pdf4net_symbol03.pdf4net_symbol00.bwd[pageIndex, offset];
            }
            return 0;
        }
        
        /// <summary>
        /// Perform a bubble sort on the input StringBuilder using the combining
        /// classes of each character.
        /// </summary>
        private static void SortByCombiningClass(StringBuilder text) {
            bool sorted = false;
            while (!sorted) {
                sorted = true;
                int previousClass = 0;
                if (text.Length > 0) {
                    previousClass = GetCombiningClass(text[0]);
                }
                for (int index = 0; index < text.Length - 1; index++) {
                    int currentClass = GetCombiningClass(text[index + 1]);
                    // Class 0 characters are never moved, so marks are only reordered within a run
                    // between starters.
                    if (currentClass != 0 && previousClass > currentClass) {
                        // Need to swap.
                        for (int position = index + 1; position > 0; position--) {
                            // Moves the character leftward until the preceding class is not
                            // greater. Equal classes keep their relative order.
                            if (GetCombiningClass(text[position - 1]) <= currentClass) {
                                break;
                            }
                            char moved = text[position];
                            text[position] = text[position - 1];
                            text[position - 1] = moved;
                            sorted = false;
                        }
                        // The previous class used for the next comparison is taken from before the
                        // swap. The outer loop repeats until a full pass makes no swap.
                        currentClass = previousClass;
                    }
                    previousClass = currentClass;
                }
            }
        }

            private static int GetCompositionIndex(char ch) {
                if (ch >> 8 >= global::pdf4net_symbol09.pdf4net_symbol031.bwi.Length) {
                    return -1;
                }
                int pageIndex = global::pdf4net_symbol09.pdf4net_symbol031.bwi[ch >> 8];
                if (pageIndex == -1) {
                    return -1;
                }
                return global::pdf4net_symbol09.pdf4net_symbol031.bwj[pageIndex, ch & 0xFF];
            }

            /// <summary>
            /// Given two sequential characters, return a single composed character,
            /// or <c>-1</c> if the sequence does not compose.
            /// </summary>
            private static int Compose(char first, char second) {
                int hangul = ComposeHangul(first, second);
                if (hangul != -1) {
                    return hangul;
                }
                // Try recursive composition, assuming it's in NFD form.
                int firstIndex = GetCompositionIndex(first);
                // Indices in this range are single-pair compositions where the first character
                // fixes the only possible second one.
                if (firstIndex >= global::pdf4net_symbol09.pdf4net_symbol031.bwh && firstIndex < global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02) {
                    if (second == global::pdf4net_symbol09.pdf4net_symbol031.bwf[firstIndex - global::pdf4net_symbol09.pdf4net_symbol031.bwh, 0]) {
                        return global::pdf4net_symbol09.pdf4net_symbol031.bwf[firstIndex - global::pdf4net_symbol09.pdf4net_symbol031.bwh, 1];
                    } else {
                        return -1;
                    }
                }
                int secondIndex = GetCompositionIndex(second);
                // Indices from this value on are pairs where the second character fixes the only
                // possible first one.
                if (secondIndex >= global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02) {
                    if (first == global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol01[secondIndex - global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02, 0]) {
                        return global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol01[secondIndex - global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol02, 1];
                    } else {
                        return -1;
                    }
                }
                if (firstIndex >= 0 && firstIndex < global::pdf4net_symbol09.pdf4net_symbol031.bwg && secondIndex >= global::pdf4net_symbol09.pdf4net_symbol031.bwg && secondIndex < global::pdf4net_symbol09.pdf4net_symbol031.bwh) {
                    char[] row = global::pdf4net_symbol09.pdf4net_symbol031.pdf4net_symbol00[firstIndex];
                    // A zero entry or an index past the row means the pair has no composite.
                    if (secondIndex - global::pdf4net_symbol09.pdf4net_symbol031.bwg < row.Length) {
                        char composed = row[secondIndex - global::pdf4net_symbol09.pdf4net_symbol031.bwg];
                        if (composed == 0) {
                            return -1;
                        }
                        return composed;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Decompose a Korean Hangeul into the sequence of equivalent Hangeul
            /// Jamo, possibly including a trailing consonant.
            /// </summary>
            private static string DecomposeHangul(char syllable) {
                int syllableIndex = syllable - HangulBase;
                if (syllableIndex < 0 || syllableIndex >= SyllableCount) {
                    return syllable.ToString();
                }
                StringBuilder result = new StringBuilder();
                // Example: for 0xAC01, syllableIndex is 1, so the lead is 0x1100, the vowel is 0x1161 and the
                // trail is 0x11A8. A trail equal to TrailBase means none and is omitted.
                int lead = LeadBase + syllableIndex / VowelTrailCount;
                int vowel = VowelBase + (syllableIndex % VowelTrailCount) / TrailCount;
                int trail = TrailBase + syllableIndex % TrailCount;
                result.Append((char) lead);
                result.Append((char) vowel);
                if (trail != TrailBase) {
                result.Append((char) trail);
                }
                return result.ToString();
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
            private static int ComposeHangul(char first, char second) {
                int leadIndex = first - LeadBase;
                if (0 <= leadIndex && leadIndex < LeadCount) {
                    int vowelIndex = second - VowelBase;
                    if (0 <= vowelIndex && vowelIndex < VowelCount) {
                        // Example: lead 0x1100 and vowel 0x1161 give index 0 and yield 0xAC00. The
                        // trailing part is left at zero so a later trailing consonant can still be
                        // added.
                        return HangulBase + (leadIndex * VowelCount + vowelIndex) * TrailCount;
                    }
                }
                int syllableIndex = first - HangulBase;
                // Only a syllable with no trailing consonant (index divisible by 28) can take one.
                // Otherwise two trailing consonants could stack.
                if (0 <= syllableIndex && syllableIndex < SyllableCount && syllableIndex % TrailCount == 0) {
                    int trailIndex = second - TrailBase;
                    // Accepts 0 through TrailCount inclusive. A trail index of 0 adds nothing, so
                    // the result is the unchanged syllable.
                    if (0 <= trailIndex && trailIndex <= TrailCount) {
                        return first + trailIndex;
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
