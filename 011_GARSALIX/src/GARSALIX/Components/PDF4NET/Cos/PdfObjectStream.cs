/*
 * Splits the content of a PDF object stream into one byte slice per object. The caller sets
 * Stream, N and First, then calls ReadObjects, which parses N integer pairs from the first First
 * bytes. After that, GetObject returns the bytes of one object by index. Filter is only stored
 * here.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Cos
{
    internal class PdfObjectStream
    {
        private byte[] _Stream;
        private int[] objs;
        private int _N = -1;
        private int _First = -1;
        private string _Filter = "";

        public PdfObjectStream()
        {
            _Stream = null;
        }

        /// <summary>
        /// stream content
        /// </summary>
        public byte[] Stream
        {
            get { return _Stream; }
            set { _Stream = value; }
        }

        /// <summary>
        /// number of objects or N of the stream object
        /// </summary>
        public int N
        {
            get { return _N; }
            set { _N = value; }
        }

        /// <summary>
        /// First of the stream object
        /// </summary>
        public int First
        {
            get { return _First; }
            set { _First = value; }
        }

        /// <summary>
        /// Filter of the stream object
        /// </summary>
        public string Filter
        {
            get { return _Filter; }
            set { _Filter = value; }
        }

        public void ReadObjects()
        {
            // Rejects negative values, a header longer than the content and a count larger than
            // the header's byte length. Stream must already be set.
            if (_N < 0 || _First < 0 || _First > _Stream.Length || _N > _First)
                throw new FormatException("Invalid object stream header.");

            // Pairs are stored flat: objs[2i] holds the object number of pair i and objs[2i+1] its
            // offset, counted from First.
            objs = new int[_N * 2];
            byte[] offsetBytes = new byte[_First];
            Array.Copy(_Stream, 0, offsetBytes, 0, offsetBytes.Length);
            int j = 0;
            for (int i = 0; i < _N; i++)
            {
                // ParseInt returns the number and, through j, the position after it, so each call
                // continues where the previous one stopped.
                objs[2 * i] = CosParserHelper.ParseInt(offsetBytes, j, out j);
                objs[2 * i + 1] = CosParserHelper.ParseInt(offsetBytes, j, out j);
            }
        }

        public byte[] GetObject(int nInd)
        {
            byte[] byMy = null;
            // ReadObjects must have run, and the index must fall within both N and the parsed
            // pairs.
            if (objs == null || nInd < 0 || nInd >= _N || nInd >= objs.Length / 2)
                throw new ArgumentOutOfRangeException("nInd");

            long nS = (long)objs[nInd * 2 + 1] + _First;
            // The last object runs to the end of the content, and long arithmetic keeps offset
            // plus First from overflowing. Example: First 20, offsets 0 and 15 and length 40 give
            // slices 20..35 and 35..40.
            long nE = (nInd == _N - 1) ? _Stream.Length : ((long)objs[(nInd + 1) * 2 + 1] + _First);

            // An offset beyond the content, or one smaller than the offset before it, raises
            // FormatException.
            if (nS < _First || nS > _Stream.Length || nE > _Stream.Length || nE < nS)
                throw new FormatException("Invalid object offset in object stream.");

            byMy = new byte[(int)(nE - nS)];
            Array.Copy(_Stream, (int)nS, byMy, 0, byMy.Length);
            return byMy;
        }
    }
}
