using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Vallator.Core.CommandLine
{
	/// <summary>
	/// The switches and paths of a command line.
	/// A switch starts with '/' or '-' and may carry a value after '=' or ':'
	/// (/autoscan, -tmp=c:\temp, /assign:"a=1;b=2"); a switch without a value reads true.ToString() ("True").
	/// Switch names are not case sensitive. Any other argument, or one that names an existing
	/// file or folder, is a path argument.
	/// </summary>
	public class CommandLineArguments
	{
		private readonly Dictionary<string, string> switches = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly List<string> pathArguments = new List<string>();
		private readonly List<string> arguments = new List<string>();

		public CommandLineArguments(string commandLine)
		{
			AddArguments(commandLine);
		}

		public CommandLineArguments(string[] args)
		{
			if (args != null)
			{
				foreach (string arg in args) AddArgument(arg);
			}
		}

		/// <summary>
		/// The value of a switch, true.ToString() for a switch given without value, null when it was not given.
		/// </summary>
		public string this[string switchName]
		{
			get
			{
				string value;
				return switches.TryGetValue(switchName, out value) ? value : null;
			}
		}

		/// <summary>
		/// The arguments that are not switches (files or folders), in the order given.
		/// </summary>
		public List<string> PathArguments
		{
			get { return pathArguments; }
		}

		/// <summary>
		/// All arguments as one command line, quoted where they hold spaces.
		/// </summary>
		public string CommandLine
		{
			get
			{
				var sb = new StringBuilder();
				foreach (string arg in arguments)
				{
					if (sb.Length > 0) sb.Append(' ');
					sb.Append(arg.IndexOf(' ') > -1 ? "\"" + arg + "\"" : arg);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// Adds every argument of a command line; a later switch replaces an earlier one of the same name.
		/// </summary>
		public void AddArguments(string commandLine)
		{
			foreach (string arg in Split(commandLine)) AddArgument(arg);
		}

		/// <summary>
		/// Adds one argument (a switch or a path).
		/// </summary>
		public void AddArgument(string arg)
		{
			if (string.IsNullOrEmpty(arg)) return;
			arg = arg.Trim();
			if (arg.Length == 0) return;
			arguments.Add(arg);

			if ((arg[0] == '/' || arg[0] == '-') && arg.Length > 1 && !File.Exists(arg) && !Directory.Exists(arg))
			{
				string body = arg.Substring(1);
				int sep = body.IndexOfAny(new char[] { '=', ':' });
				string name = sep > -1 ? body.Substring(0, sep) : body;
				if (name.Length > 0 && name.IndexOfAny(new char[] { '/', '\\' }) < 0)
				{
					string value = sep > -1 ? Unquote(body.Substring(sep + 1)) : true.ToString();
					switches[name] = value;
					return;
				}
			}
			pathArguments.Add(Unquote(arg));
		}

		private static string Unquote(string s)
		{
			if (s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
			return s;
		}

		/// <summary>
		/// Splits a command line on blanks outside double quotes; the quotes are dropped.
		/// </summary>
		private static List<string> Split(string commandLine)
		{
			var result = new List<string>();
			if (string.IsNullOrEmpty(commandLine)) return result;
			var current = new StringBuilder();
			bool inQuotes = false;
			bool hasToken = false;
			foreach (char c in commandLine)
			{
				if (c == '"')
				{
					inQuotes = !inQuotes;
					hasToken = true;
				}
				else if (char.IsWhiteSpace(c) && !inQuotes)
				{
					if (hasToken) result.Add(current.ToString());
					current.Length = 0;
					hasToken = false;
				}
				else
				{
					current.Append(c);
					hasToken = true;
				}
			}
			if (hasToken) result.Add(current.ToString());
			return result;
		}
	}
}
