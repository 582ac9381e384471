/*
 * Extends ExpressionParserBase so that scripts run by the scanning core can read application,
 * document, page and global values and call extra functions. VariableEvaluator resolves each name
 * through a fixed chain: built-in names, then LocalVarCollectionList, then the contextual page or
 * document (or, without them, the core's captured pages or active output document), then global
 * variables. UsePageContextOnly stops that chain after the local collections.
 * GetFunctionDefinitions merges the base functions, seven built-in ones bound to the Func_
 * handlers and those the core lists in PluginFunctions, and caches the result. Callers set the
 * contextual page, document and local collections before evaluating, since lookups and SetVariable
 * writes depend on them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScanToPDF;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using System.Diagnostics;

namespace Vallator.Parsers
{
	public class ExpressionParser : ExpressionParserBase
	{

		#region Global and Local Variable Properties and Constructors

		/// <summary>
		/// Searched in list order after the built-in names; null entries are skipped and the first
		/// non-null value read wins. When null or empty, lookup goes straight to the page, document
		/// and global sources.
		/// </summary>
		public List<IScanToPDFValueCollection> LocalVarCollectionList;

		/// <summary>
		/// Script-visible names of the built-in functions; GetFunctionDefinitions pairs each with
		/// its handler and its allowed argument count.
		/// </summary>
		private const string STR_Func_QueueCommand = "QueueCommand";
		private const string STR_Func_SetVar = "SetVariable";
		private const string STR_Func_GetLastVariable = "GetLastVariable";
		private const string STR_Func_InputBox = "InputBox";
		private const string STR_Func_WriteDebugLogMessage = "WriteDebugLogMessage";
		private const string STR_Func_WriteEventLogMessage = "WriteEventLogMessage";
		private const string STR_Func_LaunchExternalProcess = "Launch";

        /// <summary>
        /// Core instance that supplies globals, collections, folders, UI and message boxes; most
        /// handlers dereference it without a null check.
        /// </summary>
        internal ScanToPDFCore scanToPDFCore { get; set; }

		/// <summary>
		/// Document the expression runs against: the name "document" returns it, it is a fallback
		/// source for other names, and SetVariable with scope "document" writes to its MetaData.
		/// </summary>
		public ScanToPDFDocument ContextualDocument
		{
			get; set;
		}

		/// <summary>
		/// Page the expression runs against; when set, other names are read from it before the
		/// document, and SetVariable with scope "page" writes to it.
		/// </summary>
		public ScanToPDFPage ContextualPage
		{
			get; set;
		}

		/// <summary>
		/// Variables are looked up in the local value collections only (the page's values and those
		/// passed with them), not in the document, the captured pages or the global variables.
		/// </summary>
		public bool UsePageContextOnly
		{
			get; set;
		}

		/// <summary>
		/// The variables the expression read, by name, with the values they have now.
		/// </summary>
		public Dictionary<string, ScanToPDFVariable> VariableList
		{
			// Built fresh on each read, so every access re-runs VariableEvaluator for each name
			// and can return different values for names such as %DateTime%.
			get
			{
				var variables = new Dictionary<string, ScanToPDFVariable>(StringComparer.CurrentCultureIgnoreCase);
				foreach (string variableName in VariableNameList)
				{
					// The dictionary ignores case, so "Page" and "page" yield one entry, evaluated
					// for the first spelling met.
					if (!variables.ContainsKey(variableName))
					{
						variables.Add(variableName, new ScanToPDFVariable(variableName, VariableEvaluator(variableName)));
					}
				}
				return variables;
			}
		}

		#endregion Global and Local Variable Properties and Constructors

		#region Constructors

		/// <summary>
		/// Keeps the core for lookups and handlers; the base receives the same instance.
		/// </summary>
		internal ExpressionParser(ScanToPDFCore scanToPDFInternalInstance)
			: base(scanToPDFInternalInstance)
		{
			scanToPDFCore = scanToPDFInternalInstance;
		}

		internal ExpressionParser(ScanToPDFCore scanToPDFInternalInstance, string expression)
			: this(scanToPDFInternalInstance)
		{
			// Expression is assigned only after the chained constructor has stored the core.
			this.Expression = expression;
		}

		#endregion Constructors

		#region ExpressionParser Parser EvaluationEngineEntryPoints

		private FunctionDefinition[] _FunctionDefinitions = null;
		/// <summary>
		/// Built once on the first call and cached, so plugin functions registered with the core
		/// afterwards are not seen by this parser.
		/// </summary>
		public override FunctionDefinition[] GetFunctionDefinitions()
		{
			if (_FunctionDefinitions == null)
			{
				FunctionDefinition[] originalFunctions = base.GetFunctionDefinitions();
				FunctionDefinition[] PluginFunctions = new FunctionDefinition[] { 
					new FunctionDefinition( STR_Func_QueueCommand, 1, 1, Func_QueueCommand ),
					new FunctionDefinition( STR_Func_SetVar, 2, 3, Func_SetVar ),
					new FunctionDefinition( STR_Func_GetLastVariable, 1, 2, Func_GetLastVariable ),
					new FunctionDefinition( STR_Func_InputBox, 1, 5, Func_InputBox ),
					new FunctionDefinition( STR_Func_WriteDebugLogMessage, 1, 1, Func_WriteDebugLogMessage ),
					new FunctionDefinition( STR_Func_WriteEventLogMessage, 1, 1, Func_WriteEventLogMessage ),
					new FunctionDefinition( STR_Func_LaunchExternalProcess, 1, 4, Func_LaunchExternalProcess ) 
				};
				List<FunctionDefinition> PluginRegisteredFunctions = scanToPDFCore.PluginFunctions;

				// Layout is base functions, then the seven built-ins, then plugin functions; with
				// 10 base and 2 plugin functions there are 19 slots, and the plugins sit at
				// indexes 17 and 18.
				int minLength = originalFunctions.Length + PluginFunctions.Length;
				if (PluginRegisteredFunctions != null)
				{
					minLength += PluginRegisteredFunctions.Count;
				}

				_FunctionDefinitions = new FunctionDefinition[minLength];
				int finalCount = 0;
				Array.Copy(originalFunctions, _FunctionDefinitions, originalFunctions.Length);
				finalCount += base.GetFunctionDefinitions().Length;
				Array.Copy(PluginFunctions, 0, _FunctionDefinitions, finalCount, PluginFunctions.Length);
				finalCount += PluginFunctions.Length;
				if (PluginRegisteredFunctions != null)
				{
					Array.Copy(PluginRegisteredFunctions.ToArray(), 0, _FunctionDefinitions, finalCount, PluginRegisteredFunctions.Count);
				}
			}
			return _FunctionDefinitions;
		}

		/// <summary>
		/// Only names found in the core's PluginFunctions, matched ignoring case, are checked
		/// against their parameter range; any other name is reported valid. The out values stay 0
		/// and 999 in every case, not the definition's limits.
		/// </summary>
		public override bool IsValidFunctionSignature(string functionName, int paramCount, out int minimumParameters, out int maximumParameters)
		{
			bool valid = true;
			minimumParameters = 0;
			maximumParameters = 999;
			FunctionDefinition definition = scanToPDFCore.PluginFunctions == null ? null : scanToPDFCore.PluginFunctions.Find(s => s.Name.Equals(functionName, StringComparison.OrdinalIgnoreCase));
			
			if (definition != null)
			{
				if (paramCount < definition.MinimumParameters || paramCount > definition.MaximumParameters)
					valid = false;
			}
			
			return valid;
		}

		/// <summary>
		/// Resolves a name in a fixed order, keeping the first non-null value. For example,
		/// "Invoice" with no page, no document and no active output document is looked up in the
		/// local collections, then in CapturedPageCollection, and then in GlobalVars.
		/// </summary>
		public override object VariableEvaluator(string variableName)
		{
			object value = null;
			// Built-in names are compared ignoring case. A null result from one of them, such as
			// "document" with no ContextualDocument, still falls through to the later sources.
			if (string.Compare(variableName, "global", true) == 0)
			{
				value = scanToPDFCore.GlobalVars;
			}
			else if ( string.Compare( variableName, "documentprofilelist", true ) == 0 )
			{
				value = scanToPDFCore.DocumentProfiles;
			}
			else if (string.Compare(variableName, "document", true) == 0)
			{
				value = ContextualDocument;
			}
			else if (string.Compare(variableName, "capturedpages", true) == 0)
			{
				value = scanToPDFCore.CapturedPageCollection;
			}
			else if (string.Compare(variableName, "saveddocuments", true) == 0)
			{
				value = scanToPDFCore.DocumentSavedCollection;
			}
			else if (string.Compare(variableName, "separateddocuments", true) == 0)
			{
				value = scanToPDFCore.SeparatedOutputDocuments;
			}
			else if (string.Compare(variableName, "page", true) == 0)
			{
				value = ContextualPage;
			}
			else if (string.Compare(variableName, "%DateTime%", true) == 0)
			{
				value = System.DateTime.Now;
			}
			else if (string.Compare(variableName, "%UserName%", true) == 0)
			{
				value = System.Environment.UserName;
			}
			else if (string.Compare(variableName, "AppPath", true) == 0)
			{
				value = scanToPDFCore.ApplicationFolder;
			}
			else if (string.Compare(variableName, "PluginsPath", true) == 0)
			{
				value = scanToPDFCore.PluginsFolder;
			}
			else if (string.Compare(variableName, "PluginsDataPath", true) == 0)
			{
				value = scanToPDFCore.PluginsDataFolder;
			}
			else if (string.Compare(variableName, "%ScanToPDFApplicationData%", true) == 0)
			{
				value = scanToPDFCore.ScanToPDFCommonApplicationDataFolder;
			}
			else if (string.Compare(variableName, "%ScanToPDFUserData%", true) == 0)
			{
				value = scanToPDFCore.ScanToPDFUserApplicationDataFolder;
			}
			else if (string.Compare(variableName, "%ApplicationData%", true) == 0)
			{
				value = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			}

			/* Output document variables */
			else if (string.Compare(variableName, "OutputFilePath", true) == 0)
			{
				if (ContextualDocument != null)
				{
					value = ContextualDocument.OutputFilePath;
				}
				else if (scanToPDFCore.ActiveOutputDocument != null)
				{
					value = scanToPDFCore.ActiveOutputDocument.OutputFilePath;
				}
			}
			else if (string.Compare(variableName, "DocumentSize", true) == 0)
			{
				ScanToPDFDocument doc = null;
				if (ContextualDocument != null)
				{
					doc = ContextualDocument;
				}
				else if (scanToPDFCore.ActiveOutputDocument != null)
				{
					doc = scanToPDFCore.ActiveOutputDocument;
				}
				
				long fileSize = 0;
				// Set only when GetOuputFileSize reports success, so a failed size read leaves
				// value null rather than 0.
				if (doc != null && scanToPDFCore.GetOuputFileSize(doc, out fileSize))
				{
					value = fileSize;
				}
			}
			else if (string.Compare(variableName, "PageCount", true) == 0)
			{
				if (ContextualDocument != null)
				{
					value = ContextualDocument.GetVariableValue(variableName);
				}
				else if (scanToPDFCore.ActiveOutputDocument != null)
				{
					value = scanToPDFCore.ActiveOutputDocument.GetVariableValue(variableName);
				}
			}
			else if (string.Compare(variableName, "BatchDocumentSavedCount", true) == 0)
			{
				// Batch totals return 0 rather than null when no saved collection exists.
				if (scanToPDFCore.DocumentSavedCollection != null)
				{
					value = scanToPDFCore.DocumentSavedCollection.NonEmptyCount;
				}
				else
					value = 0;
			}
			else if (string.Compare(variableName, "BatchTotalSavedPageCount", true) == 0)
			{
				if (scanToPDFCore.DocumentSavedCollection != null)
				{
					value = scanToPDFCore.DocumentSavedCollection.TotalIncludedPageCount;
				}
				else
					value = 0;
			}
			else if ( string.Compare( variableName, "BatchCapturedPageCount", true ) == 0 )
			{
				// Prefers the page count recorded at the start of saving. Before any save it falls
				// back to the captured page count, and with neither collection it stays null.
				if (scanToPDFCore.DocumentSavedCollection != null)
				{
					value = scanToPDFCore.DocumentSavedCollection.StartOfSaveCapturedPageCount;
				}
				else if (scanToPDFCore.CapturedPageCollection != null)
				{
					value = scanToPDFCore.CapturedPageCollection.Count;
				}
			}
			else if (string.Compare(variableName, "EmailFlag", true) == 0)
			{
				// Dereferences ScanToPDFUI, so the UI object must exist for this name.
				value = scanToPDFCore.ScanToPDFUI.MailUI;
			}

			if (value == null &&LocalVarCollectionList != null && LocalVarCollectionList.Count > 0)
			{
				foreach (IScanToPDFValueCollection valueCollection in LocalVarCollectionList)
				{
					if (valueCollection != null)
					{
						value = valueCollection.Read(variableName);
						if (value != null)
							break;
					}
				}
			}
			// Skipped entirely when UsePageContextOnly is set.
			if(value == null && !UsePageContextOnly)
			{
				// A page context takes precedence: the core's page lookup runs first, then the
				// contextual document's own values.
				if (ContextualPage != null)
				{
					value = scanToPDFCore.GetVariableValueFromPage(ContextualPage, variableName);
					if (value == null && ContextualDocument != null)
					{
						value = ContextualDocument.GetVariableValue(variableName);
					}
				}
				else if (ContextualDocument != null)
				{
					value = scanToPDFCore.GetVariableValueFromDocument(ContextualDocument, variableName);
					if (Tracer.TraceSwitch.TraceVerbose) Tracer.WriteLine(string.Format("->Assignment: Read {0} from ContextualDocument result={1}", variableName, value));
					if (value == null)
					{
						// When the core's document lookup returns null, GetVariableValue is asked
						// again with extra flags.
						value = ContextualDocument.GetVariableValue(variableName, true, false);
					}
				}
				else if (scanToPDFCore.ActiveOutputDocument == null)
				{
					value = scanToPDFCore.GetVariableValueFromDocument(scanToPDFCore.CapturedPageCollection, variableName);
					if (Tracer.TraceSwitch.TraceVerbose) Tracer.WriteLine(string.Format("->Assignment: Read {0} from CapturedPageCollection result={1}", variableName, value));
				}
				else
				{
					value = scanToPDFCore.GetVariableValueFromDocument(scanToPDFCore.ActiveOutputDocument, variableName);
					if (Tracer.TraceSwitch.TraceVerbose) Tracer.WriteLine(string.Format("->Assignment: Read {0} from ActiveOutputDocument result={1}", variableName, value));
				}
			}
			// DocumentProfileName falls back to the core's current profile only when no earlier
			// source produced a value.
			if (value == null && !UsePageContextOnly && string.Compare(variableName, "DocumentProfileName", true) == 0)
			{
				value = scanToPDFCore.DocumentProfile;
			}
			if (value == null && !UsePageContextOnly)
			{
				value = scanToPDFCore.GlobalVars.Read(variableName);
				if (Tracer.TraceSwitch.TraceVerbose && value != null) Tracer.WriteLine(string.Format("->Assignment: Read {0} from GlobalVars result={1}", variableName, value));
			}
			// Fractional floating-point results are returned as decimal, e.g. 1.5f becomes 1.5m.
			if (value is float || value is float || value is double)
			{
				value = Convert.ToDecimal(value);
			}
			return value;
		}

		/// <summary>
		/// Forwards every call to the core's external function evaluation with the current document
		/// and page, and always reports it handled, even when the result is null.
		/// </summary>
		public override bool FunctionEvaluator(string functionName, ParameterList operandList, out object result)
		{
			result = scanToPDFCore.EvaluateExternalFunction(functionName, operandList, this.ContextualDocument, this.ContextualPage);
			return true;
		}

		public bool Func_QueueCommand(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			// Parameters are 1-based; a null or empty command queues nothing.
			string cmd = operandList.GetStringParameter(1);

			if (!string.IsNullOrEmpty(cmd))
			{
				ScanToPDFCommand formCmd = ScanToPDFCommand.None;
				// Matching ignores case and each command has two accepted names. An unrecognised
				// name leaves ScanToPDFCommand.None, which is still queued.
				switch(cmd.ToLower())
				{
					case "print":
					case "tbprintonlybutton":
						formCmd = ScanToPDFCommand.PrintOnly;
						break;
					case "scanandsend":
					case "tbscanandsend":
						formCmd = ScanToPDFCommand.SendOnly;
						break;
					case "capture":
					case "tbscanbutton":
						// "capture" follows the default source: scanner capture when the default
						// is a device, folder import otherwise.
						if(scanToPDFCore.DefaultScanIsDevice)
							formCmd = ScanToPDFCommand.ScannerCapture;
						else
							formCmd = ScanToPDFCommand.ImportFromFolder;
						break;
					case "scan":
					case "tbscanfromselecteddevice":
						formCmd = ScanToPDFCommand.ScannerCapture;
						break;
					case "import":
					case "tbscanfromfolder":
						formCmd = ScanToPDFCommand.ImportFromFolder;
						break;
					case "save":
					case "tbsavebutton":
						formCmd = ScanToPDFCommand.Save;
						break;
					case "send":
					case "tbsendonlybutton":
						formCmd = ScanToPDFCommand.SendOnly;
						break;
					case "abandon":
					case "tbclearbutton":
						formCmd = ScanToPDFCommand.AbandonBatch;
						break;
				}

				scanToPDFCore.QueueCommand(formCmd);
			}
			return true;
		}

		/// <summary>
		/// Takes (name, value) or (scope, name, value), and scope becomes "global" when it is
		/// omitted or empty. For example, SetVariable("page", "Invalid", true) sets the page flag,
		/// while SetVariable("X", 5) writes X=5 to GlobalVars.
		/// </summary>
		public bool Func_SetVar(string functionName, ParameterList operandList, out object result)
		{
			result = null;
			string scope = null;
			int scopeOffset = 0;
			if (operandList.Count == 3) { 
				scopeOffset = 1;
				scope = operandList.GetStringParameter(1);
			}
			if(string.IsNullOrEmpty(scope))
				scope = "global";

			string name = operandList.GetStringParameter(scopeOffset + 1);
			if (!string.IsNullOrEmpty(name))
			{
				object val = operandList.GetParameter(scopeOffset + 2);
				// Scope is compared case-sensitively. A "page" or "document" scope without the
				// matching context, or any other scope, writes nothing.
				if (scope == "page" && this.ContextualPage != null)
				{
					// The four page flags are set directly and need a boolean value, otherwise the
					// cast throws InvalidCastException; other names go to the page's Variables.
					if (string.Compare(name, "ManualDocumentBreak", true) == 0)
						this.ContextualPage.ManualDocumentBreak = (bool)val;
					else if (string.Compare(name, "Invalid", true) == 0)
						this.ContextualPage.Invalid = (bool)val;
					else if (string.Compare(name, "IncludeInOutputDocument", true) == 0)
						this.ContextualPage.IncludeInOutputDocument = (bool)val;
					else if (string.Compare(name, "RemoveFromOutputDocument", true) == 0)
						this.ContextualPage.RemoveFromOutputDocument = (bool)val;
					else
						this.ContextualPage.Variables.Write(name, val);
				}
				else if (scope == "document" && this.ContextualDocument != null)
				{
					this.ContextualDocument.MetaData.Write(name, val);
				}
				else if (scope == "global")
				{
					scanToPDFCore.GlobalVars.Write(name, val);
				}
			}
			result = null;
			return true;
		}

		public bool Func_GetLastVariable(string functionName, ParameterList operandList, out object result)
		{
			// Returns null without a document context or variable name.
			result = null;
			string varName = operandList.GetStringParameter(1);

			if (ContextualDocument != null && !string.IsNullOrEmpty(varName))
			{
				// The optional second argument becomes the page index. If it is absent or cannot
				// be converted to an integer, it stays -1.
				int pageIndex = -1;
				if (operandList.Count == 2)
				{
					try
					{
						pageIndex = Convert.ToInt32(operandList.GetParameter(2));
					}
					catch { }
				}
				result = ContextualDocument.GetVariableValue(varName, true, true, true, pageIndex);
			}
			return true;
		}

		public bool Func_InputBox(string functionName, ParameterList operandList, out object result)
		{
			// Passes all arguments to the UI's InputBox command; result stays null when that
			// command reports failure.
			result = null;
			object oResult;
			if(scanToPDFCore.ScanToPDFUI.ExecuteCommand(UICommand.InputBox, out oResult, operandList.ToObjectParamArray()))
			{
				result = oResult;
			}
			return true;
		}

		public bool Func_WriteDebugLogMessage(string functionName, ParameterList operandList, out object result)
		{
			// Passes "Script" and the first argument's text to Tracer.WriteLine; a null argument
			// writes nothing.
			result = null;
			object parameter = operandList.GetParameter(1);
			if (parameter != null)
			{
				Tracer.WriteLine("Script", parameter.ToString());
			}
			return true;
		}

		public bool Func_WriteEventLogMessage(string functionName, ParameterList operandList, out object result)
		{
			// Writes the first argument to the Windows event log under the core's LogProductName
			// source, creating the source with log name source + "Log" if it is missing. If
			// checking or creating the source fails, nothing is written. Failures are only traced,
			// and the result is null either way.
			result = null;
			object parameter = operandList.GetParameter(1);

			bool validEventLog = true;
			if (parameter != null)
			{
				string sourceProduct = scanToPDFCore.LogProductName;
				string sourceLog = sourceProduct + "Log";
				try
				{
					if (!EventLog.SourceExists(sourceProduct))
						EventLog.CreateEventSource(sourceProduct, sourceLog);
				}
				catch (Exception error)
				{
					validEventLog = false;
					if (Tracer.TraceSwitch.TraceError)  Tracer.WriteLine(string.Format("Exception writing to event log {0} ({1} - {2})\n{3}", functionName, sourceProduct, sourceLog, error.Message));
				}

				if (validEventLog)
				{
					// The optional second argument is used as the entry type only if it is already
					// an EventLogEntryType value; anything else writes with the default type.
					object logtype = operandList.GetParameter(2);
					if (logtype != null && logtype is System.Diagnostics.EventLogEntryType)
					{
						try
						{
							System.Diagnostics.EventLogEntryType LogType = (System.Diagnostics.EventLogEntryType)logtype;
							System.Diagnostics.EventLog.WriteEntry(sourceProduct, parameter.ToString(), LogType);
						}
						catch (Exception error)
						{
							validEventLog = false;
							if (Tracer.TraceSwitch.TraceError)  Tracer.WriteLine(string.Format("Exception writing to event log {0} ({1} - {2})\n{3}", functionName, sourceProduct, sourceLog, error.Message));
						}
					}
					else
					{
						try
						{
							System.Diagnostics.EventLog.WriteEntry(sourceProduct, parameter.ToString());
						}
						catch (Exception error)
						{
							validEventLog = false;
							if (Tracer.TraceSwitch.TraceError)  Tracer.WriteLine(string.Format("Exception writing to event log {0} ({1} - {2})\n{3}", functionName, sourceProduct, sourceLog, error.Message));
						}
					}
				}
			}
			return true;
		}

		public bool Func_LaunchExternalProcess(string functionName, ParameterList operandList, out object result)
		{
			// Launch(file, arguments, errorTemplate, argumentOverride) starts the file through
			// Process.Start without waiting. It returns true, or false when the start throws or
			// the file name is empty.
			result = null;
			bool opreationResult = false;
			string fileName = operandList.GetStringParameter(1);

			string arguments = operandList.GetStringParameter(2);
			if (arguments == null) { arguments = string.Empty; }

			string errormessageTemplate = operandList.GetStringParameter(3);
			string argParam = operandList.GetStringParameter(4);

			if (!string.IsNullOrEmpty(fileName))
			{
				ProcessStartInfo processStartInfo;
				try
				{
					processStartInfo = new ProcessStartInfo(fileName);
					if (!string.IsNullOrEmpty(arguments))
					{
						processStartInfo.Arguments = arguments;
					}
					// A non-empty fourth argument replaces the second as the command line.
					if (!string.IsNullOrEmpty(argParam))
					{
						processStartInfo.Arguments = argParam;
					}
					Process.Start(processStartInfo);
					opreationResult = true;
				}
				catch (Exception error)
				{
					if (Tracer.TraceSwitch.TraceError)
					{
						Tracer.WriteLine(string.Format("Cannot start external process {0} with '{1}' parameters!\n{2}", fileName, arguments, error.Message));
					}
					if (!string.IsNullOrEmpty(errormessageTemplate))
					{
						string message = null;
						try
						{
							// Placeholders are {0} file name, {1} arguments and {2} error text. A
							// template that fails to format is dropped, so no message box appears.
							message = string.Format(errormessageTemplate, fileName, arguments, error.Message);
						}
						catch{}
						if (!string.IsNullOrEmpty(message))
						{
							scanToPDFCore.MessageBox(MessageBoxType.Error, message);
							if (Tracer.TraceSwitch.TraceError)  Tracer.WriteLine(message);
						}
					}
				}
			}
			result = opreationResult;
			return true;
		}

		/// <summary>
		/// Looks up id through the localiser, formats it with the parameters and shows the result
		/// as an error box; an empty id shows nothing.
		/// </summary>
		public override void DisplayError(string id, params object[] parameters)
		{
			if (!string.IsNullOrEmpty(id))
			{
				string message = scanToPDFCore.Localiser.ResourceString(id, parameters);
				scanToPDFCore.MessageBox(MessageBoxType.Error, message);
			}
		}

		/// <summary>
		/// Shows the text as given; empty text shows nothing.
		/// </summary>
		public override void DisplayError(string msg)
		{
			if (!string.IsNullOrEmpty(msg))
			{
				scanToPDFCore.MessageBox(MessageBoxType.Error, msg);
			}
		}

		#endregion ExpressionParser Parser EvaluationEngine EntryPoints

	}
}
