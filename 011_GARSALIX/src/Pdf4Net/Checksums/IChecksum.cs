namespace Pdf4Net.Checksums
{
    /// <summary>
    /// A running checksum (Adler32 implements it): Value, reset, and update with one byte, a
    /// buffer or part of a buffer.
    /// </summary>
    internal interface IChecksum
    {
        long Value { get; }

        void Reset();

        void Update(int value);

        void Update(byte[] buffer);

        void Update(byte[] buffer, int offset, int count);
    }
}
