using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Vallator.Parsers
{
	/// <summary>
	/// Evaluates a function of an expression from its parameters; returns false when it could not.
	/// </summary>
	public delegate bool FunctionEvaluatorDelegate(string functionName, ParameterList operandList, out object result);

	/// <summary>
	/// A function that expressions may call: its name, how many parameters it takes and, for the
	/// functions evaluated by the parser itself, the method that evaluates it.
	/// </summary>
	public class FunctionDefinition
	{
		/// <summary>
		/// Functions every parser knows besides the C# classes it exposes (the derived parsers add theirs):
		/// the text, date, file name and look-up functions of the expression language, with the parameter
		/// counts and behaviour they have in the program's other (template) expression parser.
		/// </summary>
		public static readonly FunctionDefinition[] CoreFunctionDefinitions = new FunctionDefinition[] {
			new FunctionDefinition("Date", 0, 2, CoreFunctions.Date),
			new FunctionDefinition("SubString", 2, 3, CoreFunctions.SubString),
			new FunctionDefinition("Trim", 1, 1, CoreFunctions.Trim),
			new FunctionDefinition("Capitalise", 1, 1, CoreFunctions.Capitalise),
			new FunctionDefinition("RemoveSpaces", 1, 1, CoreFunctions.RemoveSpaces),
			new FunctionDefinition("RemoveChars", 2, 10, CoreFunctions.RemoveChars),
			new FunctionDefinition("GetFileInfo", 1, 1, CoreFunctions.GetFileInfo),
			new FunctionDefinition("GetFolderInfo", 1, 1, CoreFunctions.GetFolderInfo),
			new FunctionDefinition("Extract", 3, 3, CoreFunctions.Extract),
			new FunctionDefinition("Ternary", 3, 3, CoreFunctions.Ternary),
			new FunctionDefinition("ConvertToInt", 1, 1, CoreFunctions.ConvertToInt),
			new FunctionDefinition("GetFileName", 1, 1, CoreFunctions.GetFileName),
			new FunctionDefinition("GetFileNameWithoutExtension", 1, 1, CoreFunctions.GetFileNameWithoutExtension),
			new FunctionDefinition("GetExtension", 1, 1, CoreFunctions.GetExtension),
			new FunctionDefinition("GetFolderName", 1, 1, CoreFunctions.GetFolderName),
			new FunctionDefinition("Translate", 3, 3, CoreFunctions.Translate),
			new FunctionDefinition("Replace", 3, 3, CoreFunctions.Replace),
			new FunctionDefinition("MultiReplace", 3, 3, CoreFunctions.MultiReplace),
			new FunctionDefinition("RegexReplace", 3, 3, CoreFunctions.RegexReplace),
			new FunctionDefinition("ValueMatchesRegex", 2, 3, CoreFunctions.ValueMatchesRegex)
		};

		public string Name { get; private set; }
		public int MinimumParameters { get; private set; }
		public int MaximumParameters { get; private set; }
		public FunctionEvaluatorDelegate FunctionEvaluator { get; private set; }

		public FunctionDefinition(string name, int minimumParameters, int maximumParameters)
			: this(name, minimumParameters, maximumParameters, null)
		{
		}

		public FunctionDefinition(string name, int minimumParameters, int maximumParameters, FunctionEvaluatorDelegate functionEvaluator)
		{
			Name = name;
			MinimumParameters = minimumParameters;
			MaximumParameters = maximumParameters;
			FunctionEvaluator = functionEvaluator;
		}

		/// <summary>
		/// The name as written in an expression, for example "SubString()".
		/// </summary>
		public string DisplayNameWithBrackets
		{
			get { return Name + "()"; }
		}
	}

	/// <summary>
	/// The evaluators of CoreFunctionDefinitions. Parameters are 1-based; a missing or wrongly typed
	/// parameter gives null, as does a failing conversion.
	/// </summary>
	internal static class CoreFunctions
	{
		private static object Param(ParameterList operandList, int position)
		{
			if (operandList == null || position < 1 || position > operandList.Count) return null;
			return operandList.ToObjectParamArray()[position - 1];
		}

		private static string StringParam(ParameterList operandList, int position)
		{
			return Param(operandList, position) as string;
		}

		internal static bool Date(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			object dateTime = Param(operandList, 1);
			if (dateTime == null)
			{
				result = DateTime.Now;
				return true;
			}
			string format = StringParam(operandList, 2);
			try
			{
				result = string.IsNullOrEmpty(format) ? Convert.ToDateTime(dateTime)
					: DateTime.ParseExact(dateTime as string, format, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.NoCurrentDateDefault);
			}
			catch (Exception)
			{
			}
			return true;
		}

		internal static bool SubString(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			try
			{
				string data = StringParam(operandList, 1);
				int startPos = Convert.ToInt16(Param(operandList, 2));
				if (operandList.Count > 2)
				{
					int length = Convert.ToInt16(Param(operandList, 3));
					if (length > data.Length - startPos) length = data.Length - startPos;
					result = data.Substring(startPos, length);
				}
				else
				{
					result = data.Substring(startPos);
				}
			}
			catch (Exception)
			{
			}
			return true;
		}

		internal static bool Trim(string functionName, ParameterList operandList, out object result)
		{
			string text = StringParam(operandList, 1);
			result = string.IsNullOrEmpty(text) ? null : text.Trim();
			return true;
		}

		internal static bool Capitalise(string functionName, ParameterList operandList, out object result)
		{
			string text = StringParam(operandList, 1);
			result = string.IsNullOrEmpty(text) ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text);
			return true;
		}

		internal static bool RemoveSpaces(string functionName, ParameterList operandList, out object result)
		{
			string text = StringParam(operandList, 1);
			result = string.IsNullOrEmpty(text) ? null : text.Replace(" ", string.Empty);
			return true;
		}

		/// <summary>
		/// Removes from the first parameter every character of the later ones (texts give their
		/// characters, numbers a character code).
		/// </summary>
		internal static bool RemoveChars(string functionName, ParameterList operandList, out object result)
		{
			string text = StringParam(operandList, 1);
			result = text;
			if (string.IsNullOrEmpty(text)) return true;
			var chars = new StringBuilder();
			for (int i = 2; i <= operandList.Count; i++)
			{
				object obj = Param(operandList, i);
				if (obj is string) chars.Append((string)obj);
				else if (obj is char) chars.Append((char)obj);
				else if (obj is int)
				{
					try { chars.Append(Convert.ToChar(obj)); }
					catch (Exception) { }
				}
			}
			if (chars.Length > 0)
			{
				var sb = new StringBuilder();
				foreach (char c in text)
				{
					if (chars.ToString().IndexOf(c) < 0) sb.Append(c);
				}
				result = sb.ToString();
			}
			return true;
		}

		internal static bool GetFileInfo(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			try { result = new FileInfo(StringParam(operandList, 1)); }
			catch (Exception) { }
			return true;
		}

		internal static bool GetFolderInfo(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			try { result = new DirectoryInfo(StringParam(operandList, 1)); }
			catch (Exception) { }
			return true;
		}

		/// <summary>
		/// The n-th (1-based) part of the first parameter split at the second; empty when there is no such part.
		/// </summary>
		internal static bool Extract(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			try
			{
				string separator = StringParam(operandList, 2).Trim('"');
				if (separator == string.Empty)
				{
					result = string.Empty;
					return true;
				}
				string[] parts = StringParam(operandList, 1).Split(new string[] { separator }, StringSplitOptions.None);
				int position = Convert.ToInt16(Param(operandList, 3));
				result = position >= 1 && position <= parts.Length ? parts[position - 1] : string.Empty;
			}
			catch (Exception)
			{
			}
			return true;
		}

		/// <summary>
		/// The second parameter when the first is true, else the third (null counts as false). A
		/// condition given as text is left to the parser's other functions.
		/// </summary>
		internal static bool Ternary(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			object condition = Param(operandList, 1);
			if (condition is string) return false;
			if (condition == null || condition is bool)
			{
				result = (condition is bool && (bool)condition) ? Param(operandList, 2) : Param(operandList, 3);
			}
			return true;
		}

		internal static bool ConvertToInt(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			string text = Convert.ToString(Param(operandList, 1), CultureInfo.CurrentCulture);
			int value;
			if (!string.IsNullOrEmpty(text) && int.TryParse(text, out value)) result = value;
			return true;
		}

		private static bool PathFunction(Func<string, string> function, ParameterList operandList, out object result)
		{
			result = null;
			try { result = function(StringParam(operandList, 1)); }
			catch (Exception) { }
			return true;
		}

		internal static bool GetFileName(string functionName, ParameterList operandList, out object result)
		{
			return PathFunction(Path.GetFileName, operandList, out result);
		}

		internal static bool GetFileNameWithoutExtension(string functionName, ParameterList operandList, out object result)
		{
			return PathFunction(Path.GetFileNameWithoutExtension, operandList, out result);
		}

		internal static bool GetExtension(string functionName, ParameterList operandList, out object result)
		{
			return PathFunction(Path.GetExtension, operandList, out result);
		}

		internal static bool GetFolderName(string functionName, ParameterList operandList, out object result)
		{
			return PathFunction(Path.GetDirectoryName, operandList, out result);
		}

		/// <summary>
		/// The entry of the third parameter ('|' separated) at the position where the first parameter
		/// stands in the second; null when it is not there.
		/// </summary>
		internal static bool Translate(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			string data = StringParam(operandList, 1);
			string possibles = StringParam(operandList, 2);
			string results = StringParam(operandList, 3);
			if (possibles != null && results != null)
			{
				string[] possibleArray = possibles.Split('|');
				string[] resultArray = results.Split('|');
				for (int i = 0; i < possibleArray.Length; i++)
				{
					if (string.Compare(data, possibleArray[i]) == 0)
					{
						result = i < resultArray.Length ? resultArray[i] : string.Empty;
						break;
					}
				}
			}
			return true;
		}

		internal static bool Replace(string functionName, ParameterList operandList, out object result)
		{
			string data = StringParam(operandList, 1);
			string token = StringParam(operandList, 2);
			string change = StringParam(operandList, 3);
			result = (data != null && token != null && change != null) ? data.Replace(token, change) : null;
			return true;
		}

		/// <summary>
		/// Replaces each '|' separated token of the second parameter by the change at the same place in the third.
		/// </summary>
		internal static bool MultiReplace(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			string data = StringParam(operandList, 1);
			string tokens = StringParam(operandList, 2);
			string changes = StringParam(operandList, 3);
			if (data == null || tokens == null || changes == null) return true;
			string[] tokenArray = tokens.Split('|');
			string[] changeArray = changes.Split('|');
			string text = data;
			for (int i = 0; i < tokenArray.Length && i < changeArray.Length; i++)
			{
				if (!string.IsNullOrEmpty(tokenArray[i])) text = text.Replace(tokenArray[i], changeArray[i]);
			}
			result = text;
			return true;
		}

		/// <summary>
		/// Replaces the matches of each '#' separated regular expression of the second parameter by the
		/// replacement at the same place in the third.
		/// </summary>
		internal static bool RegexReplace(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			string data = StringParam(operandList, 1);
			string patterns = StringParam(operandList, 2);
			string changes = StringParam(operandList, 3);
			if (data == null || patterns == null || changes == null) return true;
			string[] patternArray = patterns.Split('#');
			string[] changeArray = changes.Split('#');
			string text = data;
			for (int i = 0; i < patternArray.Length && i < changeArray.Length; i++)
			{
				if (string.IsNullOrEmpty(patternArray[i])) continue;
				try { text = new Regex(patternArray[i]).Replace(text, changeArray[i]); }
				catch (ArgumentException) { }
			}
			result = text;
			return true;
		}

		/// <summary>
		/// Whether the first parameter matches the regular expression; with a third parameter true, the
		/// value itself when it matches (null otherwise).
		/// </summary>
		internal static bool ValueMatchesRegex(string functionName, ParameterList operandList, out object result)
		{
			string data = StringParam(operandList, 1);
			string pattern = StringParam(operandList, 2);
			bool returnValue = false;
			try { returnValue = Convert.ToBoolean(Param(operandList, 3)); }
			catch (Exception) { }
			bool matches = false;
			if (data != null)
			{
				try { matches = new Regex(pattern).IsMatch(data); }
				catch (Exception) { }
			}
			result = returnValue ? (matches ? data : null) : (object)matches;
			return true;
		}
	}
}
