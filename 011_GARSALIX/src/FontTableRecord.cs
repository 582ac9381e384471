/// <summary>
/// Plain holder of record fields such as identifiers, format, offset and checksum.
/// </summary>
internal class FontTableRecord
{
   internal short PlatformId;
   internal short EncodingId;
   internal short Format;
   internal int TableOffset;
   internal short Language;
   internal short Version;
   internal short SegmentCount;
   internal short Reserved;
   internal short EntryCount;
   internal int Checksum;
}
