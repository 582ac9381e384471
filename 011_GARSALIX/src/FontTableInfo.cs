/// <summary>
/// Groups many table-related values as public fields: short counts and classes, int offsets and
/// lengths, two byte arrays, and start, end, step and limit indices. Nothing here fills or reads
/// them, so callers decide which fields apply.
/// </summary>
internal class FontTableInfo
{
   internal short Flags;
   internal int Length;
   internal int Offset;
   internal short Id;
   internal short Version;
   internal short WeightClass;
   internal short WidthClass;
   internal short TypeFlags;
   internal short SubscriptSize;
   internal short SuperscriptSize;
   internal short StrikeoutSize;
   internal short StrikeoutPosition;
   internal short FamilyClass;
   internal short Selection;
   internal short Pitch;
   internal byte[] Data;
   internal byte[] Table;
   internal int Count;
   internal int Size;
   internal int Base;
   internal short Ascent;
   internal short Descent;
   internal short LineGap;
   internal short CapHeight;
   internal int Start;
   internal int End;
   internal int Step;
   internal int Limit;
   internal int Index;
   internal int Total;
}
