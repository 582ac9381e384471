namespace Pdf4Net.Checksums
{
    /// <summary>
    /// A running checksum (Adler32 implements it): Value, reset, and update with one byte, a
    /// buffer or part of a buffer.
    /// </summary>
    internal interface IChecksum
    {
        long Value { get; }

        void pdf4net_symbol01();

        void pdf4net_symbol02(int value);

        void pdf4net_symbol03(byte[] buffer);

        void pdf4net_symbol04(byte[] buffer, int offset, int count);
    }
}
