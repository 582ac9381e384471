/*
 * Declares read-only views of a text token, with its position, angle and a box test, and of a list
 * holding such tokens.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Collections;

namespace ScanToPDF.Plugin
{
	/// <summary>
	/// Text token
	/// </summary>
	public interface IToken
	{
          string Text { get; }
          float Angle { get; }
          bool AbsoluteCoordinates { get; }
          RectangleF Coordinates { get; }
          bool ContainedIn(RectangleF coordinates);
	}

	/// <summary>
	/// HasTokens stands beside TokenList, so callers can test it before reading the list.
	/// </summary>
	public interface ITokenList
    {
        #region Public properties

        bool HasTokens { get; }

        IList<IToken> TokenList { get; }
        #endregion
    }
}
