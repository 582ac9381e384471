namespace GARSALIX.Components.PDF4NET.Search
{
	/// <summary>
	/// Stores the result of a PDF text search.
	/// </summary>
	internal class PDFTextSearchMatch
	{
		#region  Private members
		/// <summary>
		/// Index into TextRuns of the run holding the first matched character.
		/// </summary>
		private int matchedTextRun;
		/// <summary>
		/// Character offset of the match start within that run.
		/// </summary>
		private int matchPosition;
		private System.Collections.Generic.List<GARSALIX.Components.PDF4NET.Text.PDFTextRun> textRuns;
		#endregion	 

		#region Instantiation
		internal PDFTextSearchMatch()
		{
			// Created empty so callers can add runs without a null check.
			textRuns = new System.Collections.Generic.List<GARSALIX.Components.PDF4NET.Text.PDFTextRun>();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The index of the text run where match starts on. The element can be found in the <i>TextRuns</i> list.
		/// </summary>
		internal int MatchedTextRun
		{
			get {return matchedTextRun;}
			set {matchedTextRun = value;}
		}

		/// <summary>
		/// The position within the text character where match starts. 
		/// </summary>
		internal int MatchPosition
		{
			get {return matchPosition;}
			set {matchPosition = value;}
		}

		/// <summary>
		/// The set of text runs where match occurred.
		/// </summary>
		internal System.Collections.Generic.List<GARSALIX.Components.PDF4NET.Text.PDFTextRun> TextRuns 
		{
			get 
			{
				return textRuns;				
			}
		}
		#endregion
	}
}
