/// <summary>
/// Plain data record with only public fields: a version, a checksum, raw bytes and a fixed series
/// of numbered word, byte and long fields. It has no methods and no constructor logic, so every
/// field starts at zero or null until it is assigned directly.
/// </summary>
internal class FontTable {
    public ushort version;

    public ulong checksum;

    public byte[] rawData;

    public ushort Word1;

    public ushort Word2;

    public ushort Word3;

    public ushort Word4;

    public ushort Word5;

    public ushort Word6;

    public ushort Word7;

    public byte Byte1;

    public byte Byte2;

    public byte Byte3;

    public ushort Word8;

    public byte Byte4;

    public ushort Word9;

    public ushort Word10;

    public byte Byte5;

    public ushort Word11;

    public ushort Word12;

    public byte Byte6;

    public byte Byte7;

    public byte Byte8;

    public byte Byte9;

    public ushort Word13;

    public ulong Long1;

    public ulong Long2;

    public ulong Long3;

    public ulong Long4;

    public ushort Word14;

    public ulong Long5;

    public ulong Long6;

    public ulong Long7;

    public ulong Long8;

    public ulong Long9;

    public ulong Long10;
}
