using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Vallator.Gui.SyntaxHighlighter
{
	/// <summary>
	/// The words a SyntaxRichTextBox colours: keywords (variables) and methods (functions, written
	/// with their brackets, for example "Trim()").
	/// </summary>
	public class SyntaxSettings
	{
		public List<string> Keywords { get; private set; }
		public List<string> Methods { get; private set; }

		public SyntaxSettings()
		{
			Keywords = new List<string>();
			Methods = new List<string>();
		}
	}

	/// <summary>
	/// A rich text box that colours the keywords and methods of its Settings (a script editor).
	/// CompileTokens prepares the words after Settings changed; ProcessAllLines colours the text.
	/// </summary>
	public class SyntaxRichTextBox : RichTextBox
	{
		private static readonly Color KeywordColor = Color.Blue;
		private static readonly Color MethodColor = Color.DarkMagenta;
		private Regex keywordRegex;
		private Regex methodRegex;
		private bool processing = false;

		public SyntaxSettings Settings { get; private set; }

		public SyntaxRichTextBox()
		{
			Settings = new SyntaxSettings();
		}

		/// <summary>
		/// Builds the patterns from the words of Settings.
		/// </summary>
		public void CompileTokens()
		{
			keywordRegex = BuildRegex(Settings.Keywords, false);
			methodRegex = BuildRegex(Settings.Methods, true);
		}

		private static Regex BuildRegex(List<string> words, bool methods)
		{
			if (words.Count == 0) return null;
			var pattern = new StringBuilder();
			foreach (string word in words)
			{
				if (string.IsNullOrEmpty(word)) continue;
				// A method is matched by its name followed by its opening bracket
				string text = methods && word.EndsWith("()") ? word.Substring(0, word.Length - 2) : word;
				if (pattern.Length > 0) pattern.Append('|');
				pattern.Append(Regex.Escape(text));
			}
			if (pattern.Length == 0) return null;
			string suffix = methods ? @"(?=\s*\()" : @"\b";
			return new Regex(@"\b(" + pattern + ")" + suffix, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Colours the whole text.
		/// </summary>
		public void ProcessAllLines()
		{
			if (processing) return;
			processing = true;
			int selectionStart = this.SelectionStart;
			int selectionLength = this.SelectionLength;
			try
			{
				this.SelectAll();
				this.SelectionColor = this.ForeColor;
				Colour(keywordRegex, KeywordColor);
				Colour(methodRegex, MethodColor);
			}
			finally
			{
				this.Select(selectionStart, selectionLength);
				this.SelectionColor = this.ForeColor;
				processing = false;
			}
		}

		private void Colour(Regex regex, Color color)
		{
			if (regex == null) return;
			foreach (Match match in regex.Matches(this.Text))
			{
				this.Select(match.Index, match.Length);
				this.SelectionColor = color;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (!processing && (keywordRegex != null || methodRegex != null)) ProcessAllLines();
		}
	}
}
