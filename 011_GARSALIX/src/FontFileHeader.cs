/// <summary>
/// Plain holder for header values; nothing here reads, validates or writes them.
/// </summary>
internal class FontFileHeader
{
   internal int Version;
   internal int Checksum;
   internal short NumTables;
   internal short SearchRange;
   internal short EntrySelector;
   internal short RangeShift;
   internal int DataOffset;
}
