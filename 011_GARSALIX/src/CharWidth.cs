/// <summary>
/// Pairs an integer character code with an integer width, without checks.
/// </summary>
internal class CharWidth
{
   internal int Code;
   internal int Width;
}
