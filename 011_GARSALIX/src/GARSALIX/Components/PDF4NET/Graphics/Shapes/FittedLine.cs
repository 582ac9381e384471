namespace GARSALIX.Components.PDF4NET.Graphics.Shapes
{
	/// <summary>
	/// One line of a text box after the text has been fitted to the box width.
	/// </summary>
	internal class FittedLine
	{
		/// <summary>
		/// Text of the line, including the carriage return that ended it, if any.
		/// </summary>
		internal string text = "";

		/// <summary>
		/// True when the line was ended by a carriage return rather than by the box width.
		/// </summary>
		internal bool crBreak;

		/// <summary>
		/// Number of space characters in the line; justified lines spread the spare width over
		/// them.
		/// </summary>
		internal int SpaceNumber()
		{
			int count = 0;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == ' ')
				{
					count++;
				}
			}
			return count;
		}
	}
}
