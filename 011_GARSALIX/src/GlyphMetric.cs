/// <summary>
/// Pairs a glyph index with a width as two mutable integers.
/// </summary>
internal class GlyphMetric
{
   internal int GlyphIndex;
   internal int Width;
}
