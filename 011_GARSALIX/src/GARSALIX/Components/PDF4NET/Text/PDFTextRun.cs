/*
 * Describes one shown piece of text: its string, font, text matrix, bounds and glyphs, where glyph
 * i belongs to character i of Text. ComputeInfo takes orientation and scale from the text matrix,
 * repositions and rescales each glyph's bounds from the run's lower-left corner, then rebuilds the
 * run bounds and matrix. BreakAt copies a substring into a new run, taking the matching glyphs as
 * they stand and deriving new bounds and a new matrix from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GARSALIX.Components.PDF4NET.Text
{
	/// <summary>
	/// Provides information about shown text in a content stream.
	/// </summary>
	public class PDFTextRun
	{
		#region Members
		internal PDFTextRun()
		{
		}

        private string _fontName;
        private double _fontSize;
        /// <summary>
        /// Set only by ComputeInfo as the vertical scale times _fontSize, e.g. size 10 with scale.Y
        /// 1.5 gives 15; BreakAt does not copy it to the new run.
        /// </summary>
        private double _scaledFontSize;
        
        /// <summary>
        /// After ComputeInfo or BreakAt this holds a pure rotation by the orientation, translated
        /// to the lower-left corner of the bounds.
        /// </summary>
        private Matrix _textMatrix;
        private double _orientation;
        private PDFRectangle _pdfBounds;
        private DisplayRectangle _displayBounds;
        private PDFGlyphCollection _glyphs;
        private string _text;
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the text of the text run.
		/// </summary>
		public string Text 
		{
            get { return _text; }
            internal set { _text = value; }
		}	

		/// <summary>
		/// Gets the name of font used to draw the text run.
		/// </summary>
		public string FontName 
		{
            get { return _fontName; }
            internal set { _fontName = value; }
		}	

		/// <summary>
		/// Gets the nominal font size in text space units.
		/// </summary>
		public double FontSize 
		{
            get { return _fontSize; }
            internal set { _fontSize = value; }
		}	

		/// <summary>
		/// Gets the actual font size in text space units.
		/// </summary>
		public double ScaledFontSize 
		{
            get { return _scaledFontSize; }
            internal set { _scaledFontSize = value; }
		}	

		/// <summary>
		/// Gets the text matrix of the text run.
		/// </summary>
		public Matrix TextMatrix 
		{
            get { return _textMatrix; }
            internal set { _textMatrix = value; }
		}	

		/// <summary>
		/// Gets the orientation of text. 
		/// </summary>
		public double Orientation 
		{
            get { return _orientation; }
            internal set { _orientation = value; }
		}	

		/// <summary>
		/// Gets the bounding rectangle of the text run.
		/// </summary>
		public PDFRectangle PDFBounds
		{
            get { return _pdfBounds; }
            internal set { _pdfBounds = value; }
		}
        
        /// <summary>
		/// Gets the bounding rectangle of the text run in display coordinates.
		/// </summary>
		public DisplayRectangle DisplayBounds
        {
            get { return _displayBounds; }
            internal set { _displayBounds = value; }
        }
		
		/// <summary>
		/// Gets the glyphs collection of the text run.
		/// </summary>
        public PDFGlyphCollection Glyphs
        {
            get { return _glyphs; }
            internal set { _glyphs = value; }
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Returns the <i>Text</i> of the text run.
		/// </summary>
		public override string ToString ()
		{
			return _text;
		}
		#endregion

		#region Internal methods
		internal PDFTextRun BreakAt (int startIndex) 
		{
			// Takes the tail from startIndex to the end; "Hello" with startIndex 5 gives length 0
			// and so null.
			return BreakAt (startIndex, _text.Length - startIndex);
		}

		internal PDFTextRun BreakAt (int startIndex, int length) 
		{
			// Clamps an overlong length to the text's end: "Hello" from 3 with length 10 becomes
			// length 2, giving "lo".
			if (startIndex + length > _text.Length) 
			{
				length = _text.Length - startIndex;
			}
			
			if (length <= 0)
				return null;

			PDFTextRun result = new PDFTextRun();
			
			result.Text = _text.Substring (startIndex, length);
			result.FontName = _fontName;
			result.FontSize = FontSize;

			double[] elements = new double[]{TextMatrix.Elements[0],
											TextMatrix.Elements[1],
											TextMatrix.Elements[2],
											TextMatrix.Elements[3],
											TextMatrix.Elements[4],
											TextMatrix.Elements[5]};

			double orientation = PDFMath.SpaceOrientation (elements);
			PDFMath.RemoveMatrixRotation (elements);

			System.Collections.Generic.List<PDFGlyph> subGlyphs = new System.Collections.Generic.List<PDFGlyph>();


			// Glyph i pairs with character i, so startIndex must be non-negative and Glyphs must
			// hold every index up to startIndex + length - 1.
			for (int i = startIndex; i < (startIndex + length); i++)
			{
				subGlyphs.Add(this.Glyphs[i]);
            }
			result.Glyphs = new PDFGlyphCollection (subGlyphs);	
			// Left, bottom and top come from the first glyph; only the right edge is derived
			// below.
			result.PDFBounds = new PDFRectangle(0, 0, 0, 0);
			result.PDFBounds.LLX = result.Glyphs[0].PDFBounds.LLX;
			result.PDFBounds.LLY = result.Glyphs[0].PDFBounds.LLY;
			result.PDFBounds.URY = result.Glyphs[0].PDFBounds.URY;

            double rbWidth = 0;
            // Exact comparison picks the two vertical orientations, where the cosine is zero; the
            // width is then the last glyph's width plus the vertical gap between first and last
            // glyph.
            if (orientation == Math.PI / 2 ||
                orientation == Math.PI * 3 / 2)
            {
                rbWidth = result.Glyphs[length - 1].PDFBounds.Width + Math.Abs(
                    result.Glyphs[length - 1].PDFBounds.LLY - result.Glyphs[0].PDFBounds.LLY);
            }
            else
            {
                // Horizontal gap divided by the cosine gives the distance along the baseline: at
                // orientation 0, first LLX 100, last LLX 130 and last width 6 give 36, so URX is
                // 136.
                rbWidth = result.Glyphs[length-1].PDFBounds.Width + Math.Abs(
                    (result.Glyphs[length-1].PDFBounds.LLX - result.Glyphs[0].PDFBounds.LLX) /
                    Math.Cos(orientation));
            }
            result.PDFBounds.URX = result.PDFBounds.LLX + rbWidth;
			result.TextMatrix = new Matrix ((float)Math.Cos (orientation), (float)Math.Sin (orientation),
				(float)(-Math.Sin (orientation)), (float)Math.Cos (orientation),
				(float)result.PDFBounds.LLX, (float)result.PDFBounds.LLY);
			
			return result;
		}

		/// <summary>
		/// Needs _pdfBounds set beforehand, since its LLX is the origin for every glyph, and at
		/// least one glyph; glyph bounds are overwritten in place.
		/// </summary>
		internal void ComputeInfo() 
		{
			double[] elements = new double[]{                TextMatrix.Elements[0],
												TextMatrix.Elements[1],
												TextMatrix.Elements[2],
												TextMatrix.Elements[3],
												TextMatrix.Elements[4],
												TextMatrix.Elements[5]};

			double orientation = PDFMath.SpaceOrientation (elements);		
			PointF scale = PDFMath.RemoveMatrixRotation (elements);	
			_scaledFontSize = scale.Y * _fontSize;			
		
			double pWidth = 0;
			int i;
			for (i = 0; i < _glyphs.Count; i++) 
			{
				PDFRectangle rect = new PDFRectangle (_glyphs[i].PDFBounds.ToArray ());
				double rw = rect.Width;
				double rh = rect.Height;
				double rx = rect.LLX;
				
				// Each glyph is placed by its x offset from the run start, rotated and scaled, and
				// takes the run's LLY instead of its own: run LLX 100, glyph LLX 110, orientation
				// 0, scale.X 2 gives LLX 120.
				rect.LLX = this._pdfBounds.LLX + (rx - this._pdfBounds.LLX) * Math.Cos (orientation) * scale.X;
				rect.LLY = this._pdfBounds.LLY + (rx - this._pdfBounds.LLX) * Math.Sin (orientation) * scale.Y;
                
				rect.URX = rect.LLX + rw * scale.X;
				rect.URY = rect.LLY + rh * scale.Y;

				this._glyphs[i].PDFBounds = rect;

				// Only the glyph of the last character sets pWidth: glyph LLX 130 on a run at 100,
				// width 5, scale.X 2 gives 60 + 10 = 70.
				if (i == _text.Length - 1) 
				{
                    
					pWidth = (rx - this._pdfBounds.LLX) * scale.X + rect.Width;
				}		
			}
			
			PDFRectangle totalrect = new PDFRectangle(0, 0, 0, 0);
			totalrect.LLX = this._glyphs[0].PDFBounds.LLX;			
			totalrect.LLY = this._glyphs[0].PDFBounds.LLY;						
			totalrect.URY = this._glyphs[0].PDFBounds.URY;
			totalrect.URX = totalrect.LLX + pWidth;			
			this._pdfBounds = totalrect;

			this._textMatrix = new Matrix ((float)Math.Cos (orientation), (float)Math.Sin (orientation), 
				(float)(-Math.Sin (orientation)), (float)Math.Cos (orientation), (float)totalrect.LLX, 
				(float)totalrect.LLY);
		}
		#endregion
	}
}
