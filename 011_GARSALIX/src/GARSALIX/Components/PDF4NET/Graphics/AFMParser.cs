using System;
using System.IO; 
using System.Text;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using Token = GARSALIX.Components.PDF4NET.Graphics.Fonts.StringTokenizer;

namespace GARSALIX.Components.PDF4NET.Graphics
{
	// parser for AFM files delivered with PDF4NET

	internal class AFMParser
	{
		/// <summary>
		/// The extension is checked case-insensitively before the file is opened, so a wrong name
		/// fails without touching the disk.
		/// </summary>
		public static Type1FontMetrics LoadAFM(string fileName)
		{
			// is it an AFM file
			if (!fileName.ToLower().EndsWith(".afm"))
			{
				throw new Exception("The '" + fileName + "' file does not have .afm extension.");
			}

			FileStream fs;			
			StreamReader sr;

			try
			{
				fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				sr = new StreamReader(fs, Encoding.ASCII);
			}
			catch (Exception exc)
			{
				throw new Exception("Can not open file '" + fileName + "' for reading. Error: " 
					+ exc.Message);
			}

			// read if first line is StartFontMetrics
			string line = sr.ReadLine();
			if (line==null)
				throw new Exception("The '" + fileName + "' file is empty.");
			if (!line.StartsWith("StartFontMetrics"))
				throw new Exception("The '" + fileName + "' file is not a valid afm file because it " +
					"does not starts with StartFontMetrics tag.");

			
			Type1FontMetrics afm = new Type1FontMetrics();

			bool exit = false; // stops the loop when StartCharMetrics

			// first loop for section zero
			do
			{
				line = sr.ReadLine();
				if (line==null)
					break;
				Token token = new Token(line);
				string currentToken = token.nextToken();
				switch(currentToken)
				{
					case "FontName":
						afm.FontName = token.nextToken();
						break;
					case "FullName":
						afm.FullName = token.nextToken();
						break;
					case "FamilyName":
						afm.FamilyName = token.nextToken();
						break;
					case "Weight":
						afm.Weight = token.nextToken();
						break;
					case "FontBBox":
						afm.FontBBox[0] = float.Parse(token.nextToken());
						afm.FontBBox[1] = float.Parse(token.nextToken());
						afm.FontBBox[2] = float.Parse(token.nextToken());
						afm.FontBBox[3] = float.Parse(token.nextToken());
						break;
					case "EncodingScheme":
						afm.EncodingScheme = token.nextToken();
						break;
					case "CharacterSet":
						afm.CharacterSet = token.nextToken();
						break;
					case "CapHeight":
						afm.CapHeight = float.Parse(token.nextToken());
						break;
					case "XHeight":
						afm.XHeight = float.Parse(token.nextToken());
						break;
					case "Ascender":
						afm.Ascender = float.Parse(token.nextToken());
						break;
					case "Descender":
						afm.Descender = float.Parse(token.nextToken());
						break;
					case "StdHW":
						afm.StdHW = float.Parse(token.nextToken());
						break;
					case "StdVW":
						afm.StdVW = float.Parse(token.nextToken());
						break;
					case "UnderlinePosition":
						afm.UnderlinePosition = float.Parse(token.nextToken());
						break;
					case "UnderlineThickness":
						afm.UnderlineThickness = float.Parse(token.nextToken());
						break;
					case "ItalicAngle":
						afm.ItalicAngle = float.Parse(token.nextToken());
						break;
					case "IsFixedPitch":
						afm.IsFixedPitch = bool.Parse(token.nextToken());
						break;
					case "StartCharMetrics":
						exit = true;
						break;
				}

			}while(!exit);

			// This branch is reached only when the file ends before a StartCharMetrics line. Keys
			// that are not listed above are skipped.
			if (!exit) // that means that StartCharMetrics is missing in the file
			{
				throw new Exception("The StartCharMetrics section is missing in '" + fileName + "' file.");
			}
			
			bool exit2 = false; // stops the loop when EndCharMetrics

			float spaceWidth = 0;
			float maxWidth = 0;
			// The minimum starts at 999, so any real code lowers it. If the file has no encoded
			// glyphs, MinIndex stays 999 and MaxIndex stays 0.
			int minIndex = 999;
			int maxIndex = 0;
			do
			{
				line = sr.ReadLine();
				if (line==null)
					break;
				if (line.StartsWith("EndCharMetrics"))
				{
					exit2 = true;
					break;
				}
			
				// The metric holder keeps the width by character code.
				int metricIndex;
				float metricWidth;
				string metricName;

				// A metric line looks like "C 32 ; WX 278 ; N space ; ...". Each ';' section is
				// split again, its key is skipped, and its value is taken. Only the first three
				// sections are read.
				Token sectionToken = new Token(line, ';');	
				Token sectionContentToken;
				
				// get the first section
				sectionContentToken = new Token((string)sectionToken.nextToken());
				sectionContentToken.nextToken();
				metricIndex = Int32.Parse(sectionContentToken.nextToken());

				// get the second section
				sectionContentToken = new Token((string)sectionToken.nextToken());
				sectionContentToken.nextToken();
				metricWidth = float.Parse(sectionContentToken.nextToken());
				
				// get the last section
				sectionContentToken = new Token((string)sectionToken.nextToken());
				sectionContentToken.nextToken();
				metricName = sectionContentToken.nextToken();

				// Glyphs with code -1 have no encoding slot. They are still added to CharMetrics
				// but do not count toward the space width or the index and width ranges.
				if (metricIndex != -1)
				{
					if (metricIndex == 32)
						spaceWidth = metricWidth;
					
					if (metricIndex < minIndex)
						minIndex = metricIndex;
					if (metricIndex > maxIndex)
						maxIndex = metricIndex;
					if (metricWidth > maxWidth)
						maxWidth = metricWidth;
				}

				if (metricIndex != -1)
				{
					afm.CharMetrics[metricIndex] = metricWidth;
				}			

			}while(true);

			// These values are stored before the EndCharMetrics check, but they are lost if that
			// check throws.
			// The space width is the width stored under code 32.
			afm.FirstChar = minIndex;
			afm.LastChar = maxIndex;
			afm.MaxWidth = maxWidth;

			if (!exit2)
			{
				// that means that EndCharMetrics is missing in the file
				throw new Exception("The EndCharMetrics section is missing in '" + fileName + "' file.");
			}

			bool exit3 = false; // stops the loop when EndFontMetrics

			// third loop until EndFontMetrics, and we can exit the function after this loop
			do
			{
				// Everything after EndCharMetrics, such as kerning data, is read and discarded
				// until EndFontMetrics.
				line = sr.ReadLine();
				if (line==null)
					break;
				if (line.StartsWith("EndFontMetrics"))
				{
					exit3 = true;
					break;
				}
			}while(true);

			if (!exit3)
			{
				// that means that EndFontMetrics is missing in the file
				throw new Exception("The EndFontMetrics section is missing in '" + fileName + "' file.");
			}

			return afm;
		}

		#region Constructor
		public AFMParser()
		{

		}
		#endregion

	}
}
