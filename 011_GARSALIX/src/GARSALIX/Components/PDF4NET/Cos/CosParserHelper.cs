using System;
using System.Text;
using System.Globalization;
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Cos
{
	/// <summary>
	/// Class containing various helper methods.
	/// </summary>
	internal class CosParserHelper
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		protected CosParserHelper()
		{
		}

		/// <summary>
		/// Returns true if given byte is either NULL, horizontal tab, carriage return, line feed, form feed or white space.
		/// </summary>
		/// <param name="value">Given byte.</param>
		/// <returns>Returns true/false.</returns>
		internal static bool IsWhiteSpace(byte value)
		{
			switch (value)
			{
				case 0x00:
				case 0x09:
				case 0x0A:
				case 0x0C:
				case 0x0D:
				case 0x20:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Returns true if given byte is a parenthesis, less or greater than sign, a bracket, a brace or a slash.
		/// </summary>
		/// <param name="value">Given byte.</param>
		/// <returns>Returns true/false.</returns>
		internal static bool IsDelimiter(byte value)
		{
			return value == '(' || value == ')' || value == '<' || value == '>' || value == '[' || value == ']' || value == '{' || value == '}' || value == '/';
		}


		/// <summary>
		/// Function checks if given array is a reference.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <returns>True if the array starts with an indirect reference.</returns>
		internal static bool IsIndirectReference(byte[] data)
		{
			return (GetTokenType(data) == PDFTokenType.IndirectReference);
		}

		/// <summary>
		/// Function reads the object and generation numbers of an indirect reference in format: x y R.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="objectNumber">Object's number.</param>
		/// <param name="generationNumber">Given object's generation number.</param>
		internal static void ParseIndirectReference(byte[] data, out int objectNumber, out int generationNumber)
		{
			objectNumber = -1;
			generationNumber = -1;
			if (data != null)
			{
				int position = 0;
				// Reads "x y R" by taking the first two numbers; the 'R' is not checked, and both
				// values stay -1 for null input.
				objectNumber = ParseInt(data, out position);
				generationNumber = ParseInt(data, position, out position);
			}
		}

		/// <summary>
		/// Unpacks the given array into an array list.
		/// </summary>
		/// <param name="data">Given array.</param>
		/// <returns>An array list of all elements.</returns>
		internal static ArrayList UnpackArray(byte[] data)
		{
			ArrayList items = new ArrayList();
			if (GetTokenType(data) == PDFTokenType.Array)
			{
				int position = 1;
				// Scanning starts after '['; the closing ']' reads as Invalid, which has the value of
				// None, so the loop ends there.
				while (GetNextToken(data, position, 0) != PDFTokenType.None)
				{
					byte[] item = ExtractNextObject(data, position, out position);
					if (item != null)
					{
						items.Add(item);
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Unpacks the given array into an float array.
		/// </summary>
		/// <param name="data">Given array.</param>
		/// <returns>A float array of all elements.</returns>
		internal static float[] UnpackFloatArray(byte[] data)
		{
			ArrayList items = UnpackArray(data);

			float[] values = new float[items.Count];
			int end = 0;
			for (int i = 0; i < items.Count; i++)
			{
				byte[] item = (byte[])items[i];
				values[i] = (float)ParseDouble(item, 0, out end);
			}
			return values;
		}

		/// <summary>
		/// Unpacks the given array into an integer array.
		/// </summary>
		/// <param name="data">Given array.</param>
		/// <returns>An integer array of all elements.</returns>
		internal static int[] UnpackIntArray(byte[] data)
		{
			ArrayList items = UnpackArray(data);

			int[] values = new int[items.Count];
			int end = 0;
			for (int i = 0; i < items.Count; i++)
			{
				byte[] item = (byte[])items[i];
				// Elements are truncated toward zero, so [1.7 -2.2] gives {1, -2}.
				values[i] = (int)ParseDouble(item, 0, out end);
			}
			return values;
		}

		/// <summary>
		/// Function converts array into a rectangle in format: llx lly urx ury.
		/// </summary>
		/// <param name="data">Array with rectangle coordinates.</param>
		/// <param name="left">Left x coordinate.</param>
		/// <param name="bottom">Left y coordinate.</param>
		/// <param name="right">Right x coordinate.</param>
		/// <param name="top">Right y coordinate.</param>
		internal static void ParseRectangle(byte[] data, out float left, out float bottom, out float right, out float top)
		{
			// Missing entries stay zero, so an array with two numbers gives a rectangle ending at
			// the origin for right and top.
			left = bottom = right = top = 0;
			float[] values = null;
			values = UnpackFloatArray(data);
			if (values != null)
			{
				if (values.Length > 0)
				{
					left = values[0];
				}
				if (values.Length > 1)
				{
					bottom = values[1];
				}
				if (values.Length > 2)
				{
					right = values[2];
				}
				if (values.Length > 3)
				{
					top = values[3];
				}
			}
			// Corners are reordered so left is never greater than right and bottom never greater
			// than top; [10 20 0 5] becomes 0 5 10 20.
			if (left > right)
			{
				float swap = left;
				left = right;
				right = swap;
			}
			if (bottom > top)
			{
				float swap = bottom;
				bottom = top;
				top = swap;
			}
		}

		/// <summary>
		/// Function guesses object's type by detecting first token on the beginning of the byte array.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <returns>Token type.</returns>
		internal static PDFTokenType GetTokenType(byte[] data)
		{
			return GetNextToken(data, 0, 0);
		}

		/// <summary>
		/// Function returns next token in array from position specified with position.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="position">Position in byte array.</param>
		/// <param name="depth">Number of recursive calls.</param>
		/// <returns>Next token.</returns>
		internal static PDFTokenType GetNextToken(byte[] data, int position, int depth)
		{
			if (data == null)
			{
				return PDFTokenType.None;
			}
			int index = position;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			if (index >= data.Length)
			{
				return PDFTokenType.None;
			}
			PDFTokenType token = PDFTokenType.None;
			byte current = data[index];
			switch (current)
			{
				case (byte)'%':
					token = PDFTokenType.Comment;
					break;
				case (byte)'{':
					token = PDFTokenType.PostscriptFunction;
					break;
				// A leading '#' marks a string already converted by ParseStringObject, which
				// prefixes its result with this byte.
				case (byte)'#':
					token = PDFTokenType.String;
					break;
				case (byte)'/':
					token = PDFTokenType.Name;
					break;
				case (byte)'[':
					token = PDFTokenType.Array;
					break;
				case (byte)'(':
					token = PDFTokenType.String;
					break;
				case (byte)'<':
					if ((index + 1) < data.Length)
					{
						if (data[index + 1] == '<')
						{
							token = PDFTokenType.Dictionary;
						}
						else
						{
							token = PDFTokenType.String;
						}
					}
					else
					{
						token = PDFTokenType.Invalid;
					}
					break;
				case (byte)'n':
					if ((index + 3) < data.Length)
					{
						if (data[index] == 'n' && data[index + 1] == 'u' && data[index + 2] == 'l' && data[index + 3] == 'l')
						{
							token = PDFTokenType.Null;
						}
						else
						{
							token = PDFTokenType.Invalid;
						}
					}
					else
					{
						token = PDFTokenType.Invalid;
					}
					break;
				case (byte)'o':
					if ((index + 2) < data.Length)
					{
						if (data[index] == 'o' && data[index + 1] == 'b' && data[index + 2] == 'j')
						{
							token = PDFTokenType.ObjectStart;
						}
						else
						{
							token = PDFTokenType.Invalid;
						}
					}
					else
					{
						token = PDFTokenType.Invalid;
					}
					break;
				default:
					switch (current)
					{
						case (byte)'-':
						case (byte)'.':
						case (byte)'0':
						case (byte)'1':
						case (byte)'2':
						case (byte)'3':
						case (byte)'4':
						case (byte)'5':
						case (byte)'6':
						case (byte)'7':
						case (byte)'8':
						case (byte)'9':
							while (index < data.Length && !CosParserHelper.IsWhiteSpace(data[index]) && !CosParserHelper.IsDelimiter(data[index]))
							{
								index++;
							}
							if (index == data.Length || CosParserHelper.IsDelimiter(data[index]))
							{
								token = PDFTokenType.Number;
							}
							else
							{
								// A number followed by whitespace may be the first part of "x y R"
								// or "x y obj", so the following tokens are examined; depth counts
								// how many numbers have been seen.
								if (depth < 2)
								{
									// At depth 2 an 'R' or 'r' reports an indirect reference and
									// "obj" an object start, so "12 0 R" yields IndirectReference
									// and "12 0 obj" yields ObjectStart for the leading number.
									token = GetNextToken(data, index, depth + 1);
									switch (token)
									{
										case PDFTokenType.Number:
											break;
										case PDFTokenType.IndirectReference:
											break;
										case PDFTokenType.ObjectStart:
											break;
										default:
											// Anything else after the number, such as a name or a
											// third plain number, leaves the leading token a plain
											// number.
											token = PDFTokenType.Number;
											break;
									}
								}
								else
								{
									// After two numbers the look-ahead stops, so "1 2 3 R" is
									// reported as a number.
									token = PDFTokenType.Number;
								}
							}
							break;
						case (byte)'R':
						case (byte)'r':
							// An 'R' counts as a reference marker only when it follows exactly two
							// numbers; on its own it is invalid.
							if (depth == 2)
							{
								token = PDFTokenType.IndirectReference;
							}
							else
							{
								token = PDFTokenType.Invalid;
							}
							break;
						case (byte)'F':
						case (byte)'T':
						case (byte)'f':
						case (byte)'t':
							{
								bool isTrue = (index + 3) < data.Length && data[index] == 't' && data[index + 1] == 'r' && data[index + 2] == 'u' && data[index + 3] == 'e';
								bool isFalse = (index + 4) < data.Length && data[index] == 'f' && data[index + 1] == 'a' && data[index + 2] == 'l' && data[index + 3] == 's' && data[index + 4] == 'e';
								bool isTrailer = (index + 6) < data.Length && data[index] == 't' && data[index + 1] == 'r' && data[index + 2] == 'a' && data[index + 3] == 'i' && data[index + 4] == 'l' && data[index + 5] == 'e' && data[index + 6] == 'r';
								if (isTrue || isFalse)
								{
									token = PDFTokenType.Boolean;
								}
								else
								{
									if (isTrailer)
									{
										token = PDFTokenType.Trailer;
									}
									else
									{
										token = PDFTokenType.Invalid;
									}
								}
							}
							break;
						case (byte)'e':
							if ((index + 5) < data.Length && data[index] == 'e' && data[index + 1] == 'n' && data[index + 2] == 'd' && data[index + 3] == 'o' && data[index + 4] == 'b' && data[index + 5] == 'j')
							{
								token = PDFTokenType.ObjectEnd;
							}
							else
							{
								token = PDFTokenType.Invalid;
							}
							break;
						default:
							token = PDFTokenType.Invalid;
							break;
					}
					break;
			}
			return token;
		}

		/// <summary>
		/// Function returns next token in array from position specified with position.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="position">Position in byte array.</param>
		/// <returns>Next token.</returns>
		internal static PDFTokenType GetNextSimpleToken(byte[] data, int position)
		{
			if (data == null)
			{
				return PDFTokenType.None;
			}
			int index = position;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			if (index >= data.Length)
			{
				return PDFTokenType.None;
			}
			PDFTokenType token = PDFTokenType.None;
			switch (data[index])
			{
				case (byte)'%':
					token = PDFTokenType.Comment;
					break;
				case (byte)'/':
					token = PDFTokenType.Name;
					break;
				case (byte)'[':
					token = PDFTokenType.Array;
					break;
				case (byte)'(':
					token = PDFTokenType.String;
					break;
				case (byte)'<':
					if ((index + 1) < data.Length)
					{
						if (data[index + 1] == '<')
						{
							token = PDFTokenType.Dictionary;
						}
						else
						{
							token = PDFTokenType.String;
						}
					}
					else
					{
						token = PDFTokenType.Invalid;
					}
					break;
				case (byte)'>':
					token = PDFTokenType.Invalid;
					break;
				case (byte)'-':
				case (byte)'.':
				case (byte)'0':
				case (byte)'1':
				case (byte)'2':
				case (byte)'3':
				case (byte)'4':
				case (byte)'5':
				case (byte)'6':
				case (byte)'7':
				case (byte)'8':
				case (byte)'9':
					while (index < data.Length && !CosParserHelper.IsWhiteSpace(data[index]) && !CosParserHelper.IsDelimiter(data[index]))
					{
						index++;
					}
					// Unlike GetNextToken, this form never looks ahead for references, so a number
					// followed by whitespace is always a Number.
					if (index == data.Length || CosParserHelper.IsDelimiter(data[index]) || CosParserHelper.IsWhiteSpace(data[index]))
					{
						token = PDFTokenType.Number;
					}
					else
					{
						token = PDFTokenType.Invalid;
					}
					break;
				default:
					// Anything not recognised as a delimiter or number is reported as a Literal,
					// which covers keywords and operators.
					token = PDFTokenType.Literal;
					break;
			}
			return token;
		}

		/// <summary>
		/// Function parses given array and returns integer value.
		/// </summary>
		/// <param name="data">Array with integer value.</param>
		/// <returns>Integer value.</returns>
		internal static int ParseInt(byte[] data)
		{
			int end = 0;
			return ParseInt(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns integer value.
		/// </summary>
		/// <param name="data">Array with integer value.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Integer value.</returns>
		internal static int ParseInt(byte[] data, out int end)
		{
			return ParseInt(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns integer value on given position.
		/// </summary>
		/// <param name="data">Array with integer value.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Integer value.</returns>
		internal static int ParseInt(byte[] data, int start, out int end)
		{
			// The value is parsed as a double and truncated toward zero, so "3.9" gives 3 and
			// "-3.9" gives -3.
			return (int)ParseDouble(data, start, out end);
		}

		/// <summary>
		/// Function parses given array and returns float value.
		/// </summary>
		/// <param name="data">Array with float value.</param>
		/// <returns>Float value.</returns>
		internal static float ParseFloat(byte[] data)
		{
			int end = 0;
			return ParseFloat(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns float value.
		/// </summary>
		/// <param name="data">Array with float value.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Float value.</returns>
		internal static float ParseFloat(byte[] data, out int end)
		{
			return ParseFloat(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns float value on given position.
		/// </summary>
		/// <param name="data">Array with float value.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Float value.</returns>
		internal static float ParseFloat(byte[] data, int start, out int end)
		{
			return (float)ParseDouble(data, start, out end);
		}

		/// <summary>
		/// Function parses given array and returns double value on given position.
		/// </summary>
		/// <param name="data">Array with double value.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Double value.</returns>
		internal static double ParseDouble(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			while (end < data.Length && !CosParserHelper.IsWhiteSpace(data[end]) && !CosParserHelper.IsDelimiter(data[end]))
			{
				end++;
			}
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			string text = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
			double value = 0;
			try
			{
				// The invariant culture keeps '.' as the decimal separator whatever the machine's
				// regional settings.
				value = double.Parse(text, CultureInfo.InvariantCulture);
			}
			catch
			{
				// Any text that is not a number, including an empty token, raises a parser
				// exception carrying the whole input encoded in Base64.
				ThrowParserException("Can not parse numerical value.", data, start);
			}
			return value;
		}

		/// <summary>
		/// Function parses given array and returns string value.
		/// </summary>
		/// <param name="data">Array with string value.</param>
		/// <returns>String value.</returns>
		internal static string ParseString(byte[] data)
		{
			int end = 0;
			return ParseString(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns string value.
		/// </summary>
		/// <param name="data">Array with string value.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>String value.</returns>
		internal static string ParseString(byte[] data, out int end)
		{
			return ParseString(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns string value on given position.
		/// </summary>
		/// <param name="data">Array with string value.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>String value.</returns>
		internal static string ParseString(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			PDFTokenType token = GetNextToken(data, index, 0);
			if (token == PDFTokenType.Array)
			{
				byte[] array = ExtractArray(data, index, out end);
				return Encoding.ASCII.GetString(array, 0, array.Length).Trim();
			}
			if (token == PDFTokenType.PostscriptFunction)
			{
				byte[] function = ExtractPostScriptFunction(data, index, out end);
				return Encoding.ASCII.GetString(function, 0, function.Length).Trim();
			}
			if (token == PDFTokenType.IndirectReference)
			{
				byte[] reference = ExtractIndirectReference(data, index, out end);
				return Encoding.ASCII.GetString(reference, 0, reference.Length).Trim();
			}
			if (token == PDFTokenType.ObjectStart)
			{
				byte[] indirectObject = ExtractIndirectObject(data, index, out end);
				return Encoding.ASCII.GetString(indirectObject, 0, indirectObject.Length).Trim();
			}
			if (token == PDFTokenType.Dictionary)
			{
				byte[] dictionary = ExtractDictionary(data, index, out end);
				return Encoding.ASCII.GetString(dictionary, 0, dictionary.Length).Trim();
			}
			// Keeps the leading slash of a name, since '/' is itself a delimiter and would stop
			// the scan at once.
			if (data[end] == '/')
			{
				end++;
			}
			while (end < data.Length && !CosParserHelper.IsWhiteSpace(data[end]) && !CosParserHelper.IsDelimiter(data[end]))
			{
				end++;
			}
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return Encoding.ASCII.GetString(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Function parses given array and returns object's string value.
		/// </summary>
		/// <param name="data">Array with object's string value.</param>
		/// <returns>Object's string value.</returns>
		internal static byte[] ParseStringObject(byte[] data)
		{
			int end = 0;
			return ParseStringObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns object's string value.
		/// </summary>
		/// <param name="data">Array with object's string value.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Object's string value.</returns>
		internal static byte[] ParseStringObject(byte[] data, out int end)
		{
			return ParseStringObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns object's string value on given position.
		/// </summary>
		/// <param name="data">Array with object's string value.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Object's string value.</returns>
		internal static byte[] ParseStringObject(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			if (data[end] == '<')
			{
				// A hexadecimal string runs to the first '>', which is then included by the step
				// below.
				while (end < data.Length && data[end] != '>')
				{
					end++;
				}
			}
			else
			{
				bool finished = false;
				int level = 0;
				while (end < data.Length && !finished)
				{
					if (data[end] == '(')
					{
						// Counts backslashes directly before the parenthesis; an odd count means
						// it is escaped and does not change the nesting level. For "\\(" the count
						// is 2, so the parenthesis counts.
						int backslashCount = 0;
						int previous = end - 1;
						while (previous >= 0 && data[previous] == 0x5C)
						{
							previous--;
							backslashCount++;
						}
						if (backslashCount % 2 == 0)
						{
							level++;
						}
					}
					if (data[end] == ')')
					{
						int backslashCount = 0;
						int previous = end - 1;
						while (data[previous] == 0x5C)
						{
							previous--;
							backslashCount++;
						}
						if (backslashCount % 2 == 0)
						{
							level--;
						}
						// The string ends when the closing parenthesis brings nesting back to
						// zero, so balanced inner parentheses stay inside it.
						finished = (level == 0);
					}
					if (!finished)
					{
						end++;
					}
				}
			}
			// Includes the closing delimiter, unless the scan ran past the end of the data.
			if (end < data.Length)
			{
				end++;
			}
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			bytes = GARSALIX.Components.PDF4NET.PDFStringHelper.StringTokenToBytes(bytes);
			byte[] result = new byte[bytes.Length + 1];
			// The '#' prefix marks the result as a converted string so GetNextToken later reports
			// it as a String.
			result[0] = (byte)'#';
			Array.Copy(bytes, 0, result, 1, bytes.Length);
			return result;
		}

		/// <summary>
		/// Function parses given array and returns indirect reference.
		/// </summary>
		/// <param name="data">Array with indirect reference.</param>
		/// <returns>Indirect reference object as byte array.</returns>
		internal static byte[] ExtractIndirectReference(byte[] data)
		{
			int end = 0;
			return ExtractIndirectReference(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns indirect reference.
		/// </summary>
		/// <param name="data">Array with indirect reference.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Indirect reference object as byte array.</returns>
		internal static byte[] ExtractIndirectReference(byte[] data, out int end)
		{
			return ExtractIndirectReference(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns indirect reference on given position.
		/// </summary>
		/// <param name="data">Array with indirect reference.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Indirect reference object as byte array.</returns>
		internal static byte[] ExtractIndirectReference(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			// The reference runs to the first 'R' or 'r', which is included in the result.
			while (data[end] != 'R' && data[end] != 'r')
			{
				end++;
			}
			end++;
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns the next delimiter or word on given position.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Delimiter or word as byte array.</returns>
		internal static byte[] ExtractWord(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			if (CosParserHelper.IsDelimiter(data[end]))
			{
				end++;
			}
			else
			{
				while (end < data.Length && !CosParserHelper.IsWhiteSpace(data[end]) && !CosParserHelper.IsDelimiter(data[end]))
				{
					end++;
				}
			}
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns indirect object.
		/// </summary>
		/// <param name="data">Array with indirect object.</param>
		/// <returns>Indirect object as byte array.</returns>
		internal static byte[] ExtractIndirectObject(byte[] data)
		{
			int end = 0;
			return ExtractIndirectObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns indirect object.
		/// </summary>
		/// <param name="data">Array with indirect object.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Indirect object as byte array.</returns>
		internal static byte[] ExtractIndirectObject(byte[] data, out int end)
		{
			return ExtractIndirectObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns indirect object on given position.
		/// </summary>
		/// <param name="data">Array with indirect object.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Indirect object as byte array.</returns>
		internal static byte[] ExtractIndirectObject(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			while (true)
			{
				if (data[end] == 'o' && data[end + 1] == 'b' && data[end + 2] == 'j')
				{
					// The scan stops on the 'o' of "obj"; these steps and the one after the loop
					// move past the whole keyword.
					end++;
					end++;
					break;
				}
				end++;
			}
			end++;
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns comment.
		/// </summary>
		/// <param name="data">Array with comment.</param>
		/// <returns>Comment as byte array.</returns>
		internal static byte[] ExtractComment(byte[] data)
		{
			int end = 0;
			return ExtractComment(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns comment.
		/// </summary>
		/// <param name="data">Array with comment.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Comment as byte array.</returns>
		internal static byte[] ExtractComment(byte[] data, out int end)
		{
			return ExtractComment(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns comment on given position.
		/// </summary>
		/// <param name="data">Array with comment.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Comment as byte array.</returns>
		internal static byte[] ExtractComment(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			// The comment runs to the end of its line and excludes the line break.
			while (end < data.Length && (data[end] != '\n' && data[end] != '\x0D'))
			{
				end++;
			}
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns next object.
		/// </summary>
		/// <param name="data">Array with next object.</param>
		/// <returns>Object as byte array.</returns>
		internal static byte[] ExtractNextObject(byte[] data)
		{
			int end = 0;
			return ExtractNextObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns next object.
		/// </summary>
		/// <param name="data">Array with next object.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Object as byte array.</returns>
		internal static byte[] ExtractNextObject(byte[] data, out int end)
		{
			return ExtractNextObject(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns next object on given position.
		/// </summary>
		/// <param name="data">Array with next object.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Object as byte array.</returns>
		internal static byte[] ExtractNextObject(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			if (index >= data.Length)
			{
				end = index;
				return null;
			}
			end = index;
			PDFTokenType token = GetNextToken(data, index, 0);
			byte[] bytes = null;
			if (token == PDFTokenType.Array)
			{
				return ExtractArray(data, index, out end);
			}
			else if (token == PDFTokenType.IndirectReference)
			{
				return ExtractIndirectReference(data, index, out end);
			}
			else if (token == PDFTokenType.Dictionary)
			{
				return ExtractDictionary(data, index, out end);
			}
			else if (token == PDFTokenType.String)
			{
				return ParseStringObject(data, index, out end);
			}
			else
			{
				if (data[end] == '/')
				{
					end++;
				}
				while (end < data.Length && !CosParserHelper.IsWhiteSpace(data[end]) && !CosParserHelper.IsDelimiter(data[end]))
				{
					end++;
				}
				bytes = new byte[end - index];
				Array.Copy(data, index, bytes, 0, bytes.Length);
				return bytes;
			}
		}

		/// <summary>
		/// Function parses given array and returns next object on the specified token position.
		/// </summary>
		/// <param name="tokenType">Token type.</param>
		/// <param name="data">Array with next object.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Object as byte array.</returns>
		internal static byte[] ExtractObjectOfType(PDFTokenType tokenType, byte[] data, int start, out int end)
		{
			if (tokenType == PDFTokenType.None)
			{
				// For None, end moves one byte past start so the caller's scan keeps advancing.
				end = start + 1;
				return null;
			}
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			byte[] bytes = null;
			if (tokenType == PDFTokenType.Array)
			{
				return ExtractArray(data, index, out end);
			}
			else if (tokenType == PDFTokenType.IndirectReference)
			{
				return ExtractIndirectReference(data, index, out end);
			}
			else if (tokenType == PDFTokenType.Dictionary)
			{
				return ExtractDictionary(data, index, out end);
			}
			else if (tokenType == PDFTokenType.String)
			{
				return ParseStringObject(data, index, out end);
			}
			else
			{
				if (data[end] == '/')
				{
					end++;
				}
				while (end < data.Length && !CosParserHelper.IsWhiteSpace(data[end]) && !CosParserHelper.IsDelimiter(data[end]))
				{
					end++;
				}
				bytes = new byte[end - index];
				Array.Copy(data, index, bytes, 0, bytes.Length);
				return bytes;
			}
		}

		/// <summary>
		/// Function parses given array and returns array.
		/// </summary>
		/// <param name="data">Array with array.</param>
		/// <returns>Array as byte array.</returns>
		internal static byte[] ExtractArray(byte[] data)
		{
			int end = 0;
			return ExtractArray(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns array.
		/// </summary>
		/// <param name="data">Array with array.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Array as byte array.</returns>
		internal static byte[] ExtractArray(byte[] data, out int end)
		{
			return ExtractArray(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns array on given position.
		/// </summary>
		/// <param name="data">Array with array.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Array as byte array.</returns>
		internal static byte[] ExtractArray(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			int level = 0;
			bool inString = false;
			do
			{
				// Brackets inside a literal string are ignored so "[(a]b)]" counts as one array.
				if (data[end] == '[' && !inString)
				{
					level++;
				}
				if (data[end] == ']' && !inString)
				{
					level--;
					if (level == 0)
					{
						break;
					}
				}
				if (data[end] == '(' && data[end - 1] != '\\' && !inString)
				{
					inString = true;
				}
				if (data[end] == ')')
				{
					if (inString)
					{
						int backslashCount = 0;
						int previous = end - 1;
						while (data[previous] == '\\')
						{
							previous--;
							backslashCount++;
						}
						// An even number of backslashes before ')' means the parenthesis is real
						// and the string ends.
						inString = !(backslashCount % 2 == 0);
					}
				}
				end++;
			}
			while (end != data.Length);
			// Leaving the loop at the end of the data means the closing bracket was never found.
			if (end == data.Length)
			{
				ThrowParserException("Invalid array definition.", data, index);
			}
			// The loop stops on the closing bracket, so one step includes it in the result.
			end++;
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns PS function definition.
		/// </summary>
		/// <param name="data">Array with PS function definition.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>PS function definition as byte array.</returns>
		internal static byte[] ExtractPostScriptFunction(byte[] data, int start, out int end)
		{
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			int level = 0;
			bool inString = false;
			do
			{
				if (data[end] == '{' && !inString)
				{
					level++;
				}
				if (data[end] == '}' && !inString)
				{
					level--;
					if (level == 0)
					{
						break;
					}
				}
				if (data[end] == '(' && data[end - 1] != '\\' && !inString)
				{
					inString = true;
				}
				if (data[end] == ')')
				{
					if (inString)
					{
						int backslashCount = 0;
						int previous = end - 1;
						while (data[previous] == '\\')
						{
							previous--;
							backslashCount++;
						}
						inString = !(backslashCount % 2 == 0);
					}
				}
				end++;
			}
			while (end != data.Length);
			if (end == data.Length)
			{
				ThrowParserException("Invalid PostScript function definition.", data, index);
			}
			end++;
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parses given array and returns dictionary.
		/// </summary>
		/// <param name="data">Array with dictionary.</param>
		/// <returns>Dictionary as byte array.</returns>
		internal static byte[] ExtractDictionary(byte[] data)
		{
			int end = 0;
			return ExtractDictionary(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns dictionary.
		/// </summary>
		/// <param name="data">Array with dictionary.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Dictionary as byte array.</returns>
		internal static byte[] ExtractDictionary(byte[] data, out int end)
		{
			return ExtractDictionary(data, 0, out end);
		}

		/// <summary>
		/// Function parses given array and returns dictionary on given position.
		/// </summary>
		/// <param name="data">Array with dictionary.</param>
		/// <param name="start">Start position.</param>
		/// <param name="end">Position on which parsing finished.</param>
		/// <returns>Dictionary as byte array.</returns>
		internal static byte[] ExtractDictionary(byte[] data, int start, out int end)
		{
			// The input is copied into a buffer one byte longer so the two-byte look-ahead for
			// "<<" and ">>" can read data[end + 1] at the last real byte; the extra byte is zero,
			// which never matches '<' or '>'.
			byte[] padded = new byte[data.Length + 1];
			Array.Copy(data, 0, padded, 0, data.Length);
			data = padded;
			int index = start;
			while (index < data.Length && CosParserHelper.IsWhiteSpace(data[index]))
			{
				index++;
			}
			end = index;
			int level = 0;
			bool inString = false;
			bool skipClosing = false;
			do
			{
				if (data[end] == '<' && data[end + 1] == '<' && !inString)
				{
					level++;
				}
				if (data[end] == '>' && data[end + 1] == '>' && !inString)
				{
					level--;
					if (level == 0)
					{
						break;
					}
					else
					{
						// An inner ">>" closes a nested dictionary; its second '>' is skipped
						// after the advance below so it cannot pair with a following '>' and close
						// the outer dictionary early.
						skipClosing = true;
					}
				}
				if (data[end] == '(' && data[end - 1] != '\\' && !inString)
				{
					inString = true;
				}
				if (data[end] == ')')
				{
					if (inString)
					{
						int backslashCount = 0;
						int previous = end - 1;
						while (data[previous] == '\\')
						{
							previous--;
							backslashCount++;
						}
						inString = !(backslashCount % 2 == 0);
					}
				}
				end++;
				if (skipClosing)
				{
					end++;
					skipClosing = false;
				}
			}
			while (end < data.Length);
			// Reaching the end of the padded buffer means no matching ">>" was found at nesting
			// level zero.
			if (end == data.Length)
			{
				ThrowParserException("Invalid dictionary definition.", data, start);
			}
			// The scan stops on the first '>' of the closing ">>", so two steps are needed to
			// include both bytes in the result.
			end++;
			end++;
			byte[] bytes = new byte[end - index];
			Array.Copy(data, index, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Function parse object and fill properties in given 
		/// placeholder.
		/// </summary>
		/// <param name="data">CosType object which will be parsed.</param>
		/// <param name="nestedKeys">Keys whose values are parsed as nested entries.</param>
		/// <returns>Object that contains required properties.</returns>
		internal static PDFDictionaryTokens ParseDictionary(byte[] data, Hashtable nestedKeys)
		{
			PDFDictionaryTokens result = new PDFDictionaryTokens();
			int position = 0;
			int end = position;
			string key = "";
			byte[] value = null;
			if (data == null)
			{
				return result;
			}
			while (position < data.Length && CosParserHelper.IsWhiteSpace(data[position]))
			{
				position++;
			}
			// Skips the opening "<<" so the first token read is the first key rather than the
			// dictionary itself.
			position += 2;
			PDFTokenType token = GetNextToken(data, position, 0);
			while (token != PDFTokenType.None)
			{
				// A name seen while no key is pending becomes the key; the next token is its
				// value.
				if (token == PDFTokenType.Name && key == "")
				{
					key = ParseString(data, position, out end);
					position = end;
					token = GetNextToken(data, position, 0);
					// A brace after a key is treated as invalid here, so the loop falls through
					// without a value and the key is stored with the previous value.
					if (token == PDFTokenType.PostscriptFunction)
					{
						token = PDFTokenType.Invalid;
					}
					continue;
				}
				if (token == PDFTokenType.Name)
				{
					string name = ParseString(data, position, out end);
					// Names listed in nestedKeys are taken as keys even when a key is pending, so
					// a value-name that also appears in that table starts a new entry instead.
					if (nestedKeys != null && nestedKeys[name] != null)
					{
						key = name;
						position = end;
						token = GetNextToken(data, position, 0);
						continue;
					}
					value = Encoding.ASCII.GetBytes(name);
					position = end;
				}
				if (token == PDFTokenType.Comment)
				{
					ExtractComment(data, position, out end);
					position = end;
					token = GetNextToken(data, position, 0);
					continue;
				}
				if (token == PDFTokenType.Array)
				{
					value = ExtractArray(data, position, out end);
					position = end;
				}
				if (token == PDFTokenType.Boolean)
				{
					string text = ParseString(data, position, out end);
					position = end;
					value = Encoding.ASCII.GetBytes(text);
				}
				if (token == PDFTokenType.Dictionary)
				{
					if (key != "")
					{
						value = ExtractDictionary(data, position, out end);
						position = end;
					}
					else
					{
						// A "<<" with no pending key is only stepped over, so its entries are read
						// as entries of this same result.
						position += 2;
					}
				}
				if (token == PDFTokenType.IndirectReference)
				{
					value = ExtractIndirectReference(data, position, out end);
					position = end;
				}
				if (token == PDFTokenType.String)
				{
					value = ParseStringObject(data, position, out end);
					position = end;
				}
				if (token == PDFTokenType.Number)
				{
					string text = ParseString(data, position, out end);
					position = end;
					value = Encoding.ASCII.GetBytes(text);
				}
				if (token == PDFTokenType.Null)
				{
					ParseString(data, position, out end);
					position = end;
					// A null value clears the pending key, so the key is not stored at all.
					key = "";
				}
				if (token == PDFTokenType.None)
				{
					ExtractWord(data, position, out end);
					position = end;
					key = "";
				}
				if (token == PDFTokenType.ObjectStart)
				{
					ExtractWord(data, position, out end);
					position = end;
					key = "";
				}
				if (token == PDFTokenType.ObjectEnd)
				{
					ExtractWord(data, position, out end);
					position = end;
					key = "";
				}
				if (token == PDFTokenType.PostscriptFunction)
				{
					ExtractWord(data, position, out end);
					position = end;
					key = "";
				}
				// Only when a key is pending is the value stored; the same key appearing twice
				// keeps the last value.
				if (key != "")
				{
					result[key] = value;
					key = "";
				}
				token = GetNextToken(data, position, 0);
			}
			return result;
		}

		/// <summary>
		/// Function returns the type of next token in the given array.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <returns>Token type.</returns>
		internal static PDFTokenType GetObjectType(byte[] data)
		{
			int end = 0;
			return GetObjectType(data, out end);
		}

		/// <summary>
		/// Function returns the type of next token in the given array
		/// and then changes position to point after the token in the
		/// given array.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="end">Array position.</param>
		/// <returns>Token type.</returns>
		internal static PDFTokenType GetObjectType(byte[] data, out int end)
		{
			return GetObjectType(data, 0, out end);
		}

		/// <summary>
		/// Function returns the type of next token in the given array from the
		/// given position and changes the position to point after the token in 
		/// the given array.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <param name="start">Starting position.</param>
		/// <param name="end">Ending position.</param>
		/// <returns>Token type.</returns>
		internal static PDFTokenType GetObjectType(byte[] data, int start, out int end)
		{
			int position = start;
			int next = start;
			PDFTokenType token = GetNextToken(data, position, 0);
			if (token != PDFTokenType.ObjectStart && token != PDFTokenType.Number)
			{
				ThrowParserException("Unexpected token found on first position.", data, position);
			}

			// "obj" first means the object and generation numbers were already consumed; the type
			// of the object after the keyword and any comments is returned.
			if (token == PDFTokenType.ObjectStart)
			{
				//No current object defined
				ParseString(data, position, out end);
				token = GetNextToken(data, end, 0);
				while (token == PDFTokenType.Comment)
				{
					ExtractComment(data, end, out end);
					token = GetNextToken(data, end, 0);
				}
				if (token == PDFTokenType.ObjectStart)
				{
					// A second "obj" is resolved by recursing past it.
					token = GetObjectType(data, end, out end);
				}
				return token;
			}
			else
			{
				//Current object might be defined, handling first number
				ParseString(data, position, out next);
				position = next;
			}

			token = GetNextToken(data, position, 0);
			if (token != PDFTokenType.ObjectStart && token != PDFTokenType.Number)
			{
				ThrowParserException("Unexpected token found on second position.", data, position);
			}

			if (token == PDFTokenType.Number)
			{
				//Handling second number
				ParseString(data, position, out next);
				position = next;
			}
			else
			{
				ParseString(data, position, out end);
				token = GetNextToken(data, end, 0);
				while (token == PDFTokenType.Comment)
				{
					ExtractComment(data, end, out end);
					token = GetNextToken(data, end, 0);
				}
				return token;
			}

			token = GetNextToken(data, position, 0);
			if (token != PDFTokenType.ObjectStart)
			{
				ThrowParserException("Unexpected token found on third position.", data, position);
			}
			ParseString(data, position, out end);
			token = GetNextToken(data, end, 0);
			while (token == PDFTokenType.Comment)
			{
				ExtractComment(data, end, out end);
				token = GetNextToken(data, end, 0);
			}
			// The expected layout is "x y obj" followed by the object; its token type is returned
			// and end points past "obj" and any comments.
			return GetNextToken(data, end, 0);
		}

		/// <summary>
		/// Function extracts object from given byte array.
		/// </summary>
		/// <param name="data">Byte array.</param>
		/// <returns>Extracted object.</returns>
		internal static byte[] ExtractObjectContent(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			int position = 0;
			byte[] content = null;
			PDFTokenType token = GetTokenType(data);
			while (token == PDFTokenType.Comment)
			{
				ExtractComment(data, position, out position);
				token = GetNextToken(data, position, 0);
			}
			// Only data starting with an object header is unwrapped; anything else is returned
			// unchanged.
			if (GetNextToken(data, position, 0) == PDFTokenType.ObjectStart)
			{
				token = GetObjectType(data, position, out position);
				if (token == PDFTokenType.Array)
				{
					content = ExtractArray(data, position, out position);
				}
				if (token == PDFTokenType.Dictionary)
				{
					content = ExtractDictionary(data, position, out position);
				}
				if (token == PDFTokenType.IndirectReference)
				{
					content = ExtractIndirectReference(data, position, out position);
				}
				if (token == PDFTokenType.String)
				{
					content = ParseStringObject(data, position, out position);
				}
				// Simple values are returned as their ASCII text, for example "true" or "12.5".
				if (token == PDFTokenType.Boolean || token == PDFTokenType.Name || token == PDFTokenType.Null || token == PDFTokenType.Number)
				{
					string text = ParseString(data, position, out position);
					content = Encoding.ASCII.GetBytes(text);
				}
				return content;
			}
			else
			{
				return data;
			}
		}

		/// <summary>
		/// Function extracts stream object's data.
		/// </summary>
		/// <param name="data">Stream object.</param>
		/// <param name="length">Stream length.</param>
		/// <returns>Stream data.</returns>
		internal static byte[] ExtractStreamData(byte[] data, int length)
		{
			byte[] streamData = null;
			if (data == null)
			{
				return null;
			}
			// A zero length returns an empty array without locating the stream keyword.
			if (length == 0)
			{
				return new byte[0];
			}
			int position = 0;
			//Move to the beginning of the dictionary
			while (data[position] != '<')
			{
				position++;
			}
			//Move past the dictionary
			ExtractDictionary(data, position, out position);
			//Move to the beginning of the keyword
			while (IsWhiteSpace(data[position]))
			{
				position++;
			}
			//Move to the end of the keyword
			while (!IsWhiteSpace(data[position]))
			{
				position++;
			}
			//Move to the stream data
			while (data[position] != '\x0D' && data[position] != '\n')
			{
				position++;
			}
			// The keyword line may end in CR LF, CR or LF; the whole line break is skipped so the
			// data starts on the next byte.
			if (data[position] == '\x0D')
			{
				position++;
				if (position < data.Length && data[position] == '\n')
				{
					position++;
				}
			}
			else if (data[position] == '\n')
			{
				position++;
			}
			int remaining = data.Length - position;
			// The declared length is trusted only when the bytes left after the data are fewer
			// than 24, enough for the "endstream" and "endobj" keywords with line breaks.
			if (length < remaining && (remaining - length) < 24)
			{
				streamData = new byte[length];
				Array.Copy(data, position, streamData, 0, streamData.Length);
			}
			else
			{
				//Error handling case
				int streamEnd = data.Length - 9;
				bool found = (data[streamEnd] == 'e' && data[streamEnd + 1] == 'n' && data[streamEnd + 2] == 'd' && data[streamEnd + 3] == 's' && data[streamEnd + 4] == 't' && data[streamEnd + 5] == 'r' && data[streamEnd + 6] == 'e' && data[streamEnd + 7] == 'a' && data[streamEnd + 8] == 'm');
				while (!found && streamEnd > 0)
				{
					streamEnd--;
					found = (data[streamEnd] == 'e' && data[streamEnd + 1] == 'n' && data[streamEnd + 2] == 'd' && data[streamEnd + 3] == 's' && data[streamEnd + 4] == 't' && data[streamEnd + 5] == 'r' && data[streamEnd + 6] == 'e' && data[streamEnd + 7] == 'a' && data[streamEnd + 8] == 'm');
				}
				if (streamEnd != 0)
				{
					// A line break before "endstream" belongs to the keyword, not the data, so CR
					// LF or LF is excluded.
					if (data[streamEnd - 1] == '\n')
					{
						streamEnd--;
						if (data[streamEnd - 1] == '\x0D')
						{
							streamEnd--;
						}
					}
					streamData = new byte[streamEnd - position];
					Array.Copy(data, position, streamData, 0, streamData.Length);
				}
				else
				{
					// With no "endstream" found, null is returned instead of data.
					streamData = null;
				}
			}
			return streamData;
		}

		/// <summary>
		/// Throws parser exception.
		/// </summary>
		/// <param name="message">Message.</param>
		/// <param name="data">Object's byte array.</param>
		/// <param name="start">Start position.</param>
		internal static void ThrowParserException(string message, byte[] data, int start)
		{
			// The whole input is included in Base64 so binary bytes survive in the exception
			// message.
			string encodedData = System.Convert.ToBase64String(data);
			throw new PDFParserException(string.Format(CultureInfo.InvariantCulture, "\r\n{0}\r\nData: {1}\r\nStart: {2}", message, encodedData, start));
		}
	}
}
