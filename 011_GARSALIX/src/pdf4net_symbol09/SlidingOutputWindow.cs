/*
 * Keeps decompressed bytes in a 32 KiB ring so back-references can copy earlier output. Write,
 * Repeat, CopyStored and CopyDictionary add bytes at windowEnd. CopyOutput drains the oldest
 * pending bytes. windowFilled counts bytes written but not yet drained, and every add refuses or
 * clamps input that would exceed the window.
 */
using System;

namespace pdf4net_symbol09
{
    /// <summary>
    /// Circular buffer that holds the most recently decompressed bytes.
    /// </summary>
    internal class SlidingOutputWindow
    {
        /// <summary>
        /// A power of two, so masking with WindowMask wraps any index into the buffer.
        /// </summary>
        private const int WindowSize = 32768;
        private const int WindowMask = WindowSize - 1;

        private byte[] window = new byte[WindowSize];
        private int windowEnd;
        /// <summary>
        /// Number of pending bytes, that is, bytes written but not yet drained by CopyOutput.
        /// </summary>
        private int windowFilled;

        public SlidingOutputWindow()
        {
        }

        public void Write(int value)
        {
            if (windowFilled++ == WindowSize)
                throw new InvalidOperationException("Window full");

            window[windowEnd++] = (byte)value;
            windowEnd &= WindowMask;
        }

        private void SlowRepeat(int repStart, int length, int distance)
        {
            while (length-- > 0)
            {
                window[windowEnd++] = window[repStart++];
                windowEnd &= WindowMask;
                repStart &= WindowMask;
            }
        }

        public void Repeat(int length, int distance)
        {
            // The pending count is raised before copying, so the full-window check covers the
            // whole run.
            if ((windowFilled += length) > WindowSize)
                throw new InvalidOperationException("Window full");

            // Source start is distance bytes behind the write position, wrapped. For example,
            // windowEnd 100 and distance 1 give 99.
            int repStart = (windowEnd - distance) & WindowMask;
            int border = WindowSize - length;
            // Fast path only when neither the source range nor the destination range can run past
            // the buffer's end.
            if (repStart <= border && windowEnd < border)
            {
                // Array.Copy is used only when the ranges cannot overlap. If length exceeds
                // distance, the byte loop must re-read bytes it has just written. With distance 1
                // and length 4, byte 99 fills 100 to 103.
                if (length <= distance)
                {
                    Array.Copy(window, repStart, window, windowEnd, length);
                    windowEnd += length;
                }
                else
                {
                    while (length-- > 0)
                        window[windowEnd++] = window[repStart++];
                }
            }
            else
            {
                SlowRepeat(repStart, length, distance);
            }
        }

        public int CopyStored(pdf4net_symbol03 input, int length)
        {
            // Clamps the request to the free space and to the bytes the input has available.
            length = Math.Min(Math.Min(length, WindowSize - windowFilled), input.AvailableBytes);
            int tailLength = WindowSize - windowEnd;
            int copied;
            if (length > tailLength)
            {
                copied = input.pdf4net_symbol00(window, windowEnd, tailLength);
                // The wrapped second read runs only if the first filled the tail completely.
                if (copied == tailLength)
                    copied += input.pdf4net_symbol00(window, 0, length - tailLength);
            }
            else
            {
                copied = input.pdf4net_symbol00(window, windowEnd, length);
            }
            windowEnd = (windowEnd + copied) & WindowMask;
            windowFilled += copied;
            return copied;
        }

        public void CopyDictionary(byte[] dictionary, int offset, int length)
        {
            // A preset dictionary is allowed only before any output is pending.
            if (windowFilled > 0)
                throw new InvalidOperationException();

            if (length > WindowSize)
            {
                // A dictionary longer than the window keeps only its last 32768 bytes.
                offset += length - WindowSize;
                length = WindowSize;
            }
            Array.Copy(dictionary, offset, window, 0, length);
            // windowFilled stays 0, so these bytes can be referenced by Repeat but are never
            // returned by CopyOutput.
            windowEnd = length & WindowMask;
        }

        public int GetFreeSpace()
        {
            return WindowSize - windowFilled;
        }

        public int GetAvailable()
        {
            return windowFilled;
        }

        public int CopyOutput(byte[] output, int offset, int length)
        {
            // copyEnd marks the end of the oldest `length` pending bytes, or windowEnd when all of
            // them are taken.
            int copyEnd = windowEnd;
            if (length > windowFilled)
                length = windowFilled;
            else
                copyEnd = (windowEnd - windowFilled + length) & WindowMask;

            int copied = length;
            // A positive tailLength means the block wraps. With windowEnd 10 and 30 pending, bytes
            // 32748 to 32767 are copied first, then 0 to 9.
            int tailLength = length - copyEnd;
            if (tailLength > 0)
            {
                Array.Copy(window, WindowSize - tailLength, output, offset, tailLength);
                offset += tailLength;
                length = copyEnd;
            }
            Array.Copy(window, copyEnd - length, output, offset, length);
            windowFilled -= copied;
            if (windowFilled < 0)
                throw new InvalidOperationException();
            return copied;
        }

        public void Reset()
        {
            // Positions reset, but the buffer's bytes are not cleared.
            windowFilled = windowEnd = 0;
        }
    }
}
