/*
 * Builds a regular expression from the capture pattern and exposes its named groups as a value
 * collection that can be added to a page's variables. Match stores the latest match result, and
 * Count and Read both answer from that stored match, so they return 0 and null until a match
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace ScanToPDF.Plugin.BarcodeRecognition
{
	public class RegexCaptureVars : IScanToPDFValueCollection
	{
		private Match RegexMatch { get; set; }
		private String RegexCaptureScript { get; set; }
		private Regex Regex { get; set; }
		private PlugInMain plugInMain { get; set; }
		public int Count
		{
			get
			{
				if ((RegexMatch != null) && (RegexMatch.Success) && (VariableNameList.Count > 0))
				{
					int count = 0;
					foreach (String s in VariableNameList)
					{
						Group g = RegexMatch.Groups[s];
						// Counts every capture of a group, so a pattern (?<d>\d)+ on "123" gives d
						// three captures and a Count of 3.
						count += g.Captures.Count;
					}
					return count;
				}
				return 0;
			}
		}
		public object Read(String varName)
		{
			if ((RegexMatch != null) && (RegexMatch.Success))
			{
                Object returnValue = null;
                Group group = null;
                try
                {
                    // Any failure to look up the group leaves group null, and Read then returns
                    // null.
                    group = RegexMatch.Groups[varName];
                }
                catch
                {}
                if ((group != null) && (group.Success))
                {
                    // Value is the group's last capture: (?<d>\d)+ on "123" reads as "3".
                    returnValue = group.Value;
                }
                return returnValue;
			}
			return null;
		}
		List<String> GetVarNames()
		{
			List<String> varNames = new List<string>();
			if (Regex != null)
			{
				String[] sa = Regex.GetGroupNames();
				if (sa != null)
				{
					foreach (String s in sa)
					{
						// Group "0" is the whole match; with ExplicitCapture only named groups
						// remain in the list.
						if (s != "0")
						{
							varNames.Add(s);
						}
					}
				}
			}
			return varNames;
		}
		internal bool HasRegex
		{
			get
			{
				return Regex != null;
			}
		}
		public bool Match(String text)
		{
			// Reset first so a failed or throwing match leaves no earlier result for Count and
			// Read.
			RegexMatch = null;
			try
			{
				RegexMatch = Regex.Match(text);
			}
			catch(Exception exc)
			{
				Trace.WriteLineIf(plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[BarcodeRecognition] Exception matching {0}\n{1}", text, exc.Message));
			}
			if ((RegexMatch != null) && (RegexMatch.Success))
			{
				return true;
			}
			return false;
		}
		public List<String> VariableNameList { get; private set;}
		public RegexCaptureVars(PlugInMain plugInMain)
		{
			this.plugInMain = plugInMain;
			RegexCaptureScript = String.Empty;
			Regex = null;
			VariableNameList = new List<String>();
		}
		public RegexCaptureVars(PlugInMain plugInMain, String regexScript)
		{
			this.plugInMain = plugInMain;
			RegexCaptureScript = regexScript;
			// Multiline lets ^ and $ match at each line break in the barcode text, and
			// ExplicitCapture keeps unnamed parentheses from capturing.
			RegexOptions rxo = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.ExplicitCapture;
			try
			{
				Regex = new Regex(RegexCaptureScript, rxo);
			}
			catch(Exception exc)
			{
				Trace.WriteLineIf(this.plugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[BarcodeRecognition] Build regex exception {0}", exc.Message));
				// An invalid pattern leaves no regex, so HasRegex is false and the variable list
				// is empty.
				Regex = null;
			}
			VariableNameList = GetVarNames();
		}
		public RegexCaptureVars(PlugInMain plugInMain, Regex regex)
		{
			this.plugInMain = plugInMain;
			Regex = regex;
			VariableNameList = GetVarNames();
		}
	}
}
