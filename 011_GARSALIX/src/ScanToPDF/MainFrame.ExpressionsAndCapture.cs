/*
 * Connects the expression engine and plugin events to the capture and save pipeline of the main
 * form. Conditions and variable expressions are evaluated by ExpressionParser objects built over
 * scanToPDFCore, and variable lookups fall through document metadata, a plugin event and the pages
 * in turn. Each captured image goes through ImportBitmap, DelegatedPreprocessBitmap,
 * DelegatedScannedBitmap and ScannedImage, then is posted to the UI thread by AddCapturedPageToUI,
 * and CaptureCompleted runs page analysis before it saves or goes idle. Saving runs
 * BatchSeparation, DecideOnDocumentProfile, MetadataDialog and then the output path stage, and
 * each step can stop the chain through SaveHasBeenCancelled. Most steps set CurrentlyProcessedPage
 * before they fire a plugin event, and EvaluateExternalFunction uses that page by default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Imaging;
using System.Windows.Win32API;
using Vallator.Win32;
using Vallator.Gui;
using Vallator.Core.Localisation;
using ScanToPDF.Plugin;
using Vallator.ToolKit.PDF;
using Vallator.Gui.ThumbnailListBox;
using System.Management;

namespace ScanToPDF
{
	public partial class MainFrame: Form
	{
		#region plugIn interfaces
		/// <summary>
		/// Tries to solve a conditional equality expression or, if no expression, returns a defined boolean value.
		/// </summary>
		/// <param name="condition">a string contaitning the expression</param>
		/// <param name="defaultValue">the default boolean value if no epression has been found in the condition string</param>
		/// <param name="resultCondition">the result value in case an expression was sucessfully solved</param>
		/// <returns>a Boolean value to indicate if the function succeds to resolve the condition</returns>
		public bool ResolveCondition(string condition, bool defaultValue, IScanToPDFValueCollection localVars, out bool resultCondition)
		{
			// ret records whether the condition was resolved, and resultCondition is cleared first
			// so that every return path has assigned the out parameter.
			bool ret = false;
			resultCondition = false;
			if (String.IsNullOrEmpty(condition))
			{
				resultCondition = defaultValue;
				return true;
			} //eof no condition
			// If the core pulls a named variable out of the condition, the text is treated as a
			// comparison of that variable; otherwise the whole text is parsed as one expression.
			scanToPDFCore.GetVarFromAssignmentExpression(condition, out ScanToPDFVariable variable);
			ExpressionParser expressionParser = null;
			if (variable == null || String.IsNullOrEmpty(variable.Name))
			{
				expressionParser = new ExpressionParser(scanToPDFCore, condition, localVars);
				// If parsing fails, ret stays false and resultCondition stays false.
				if (expressionParser.TryParse())
				{
					ret = true;
					Object evaluatedExpression = expressionParser.EvaluatedExpression;
					// A null result falls back to the default value and counts as success.
					if (evaluatedExpression == null)
					{
						resultCondition = defaultValue;
						return true;
					}
					// A string result must read "true" or "false" (case-insensitive) to count; any
					// other text, such as "yes", gives false while ret stays true.
					if (evaluatedExpression is String)
					{
						if (!Boolean.TryParse(evaluatedExpression as String, out resultCondition))
							resultCondition = false;
					}
					else if (evaluatedExpression != null)
					{
						// Other types go through Convert.ToBoolean, so 0 gives false and 2 gives
						// true; a failed conversion is swallowed, which leaves false with ret
						// true.
						try
						{
							resultCondition = Convert.ToBoolean(evaluatedExpression);
						}
						catch (Exception) { }
					}
				}
			}
			else if (String.IsNullOrEmpty(variable.StringValue))
			{
				// A variable with an empty right side takes the default value, but ret stays
				// false, so the caller still sees the condition as unresolved.
				resultCondition = defaultValue;
			}
			else if (String.Compare(variable.StringValue, "null", false) == 0)
			{//variable compared to null
				// The right side is the literal "null", matched case-sensitively, so the variable
				// name itself is parsed and the condition holds when its value is null.
				expressionParser = new ExpressionParser(scanToPDFCore, variable.Name, localVars);
				if (expressionParser.TryParse())
				{
					Object localValue = expressionParser.GetVariableValue(variable.Name);
					resultCondition = (localValue == null);
					ret = true;
				}
			}
			else
			{
				//variable compared to expression
				expressionParser = new ExpressionParser(scanToPDFCore, variable.StringValue, localVars);
				// The right side is evaluated, and the variable's value is fetched through the
				// same parser and compared with Equals, which also checks the type: an Int32 5
				// does not equal the string "5". A variable with no value leaves ret false.
				if (expressionParser.TryParse())
				{
					Object localValue = expressionParser.GetVariableValue(variable.Name);
					if (localValue != null)
					{
						resultCondition = (localValue.Equals(expressionParser.EvaluatedExpression));
						ret = true;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns an unparsed parser, so the caller must call TryParse before reading results.
		/// </summary>
		public ExpressionParser GetExpressionParser(string expression)
		{
			return new ExpressionParser(scanToPDFCore, expression);
		}

		/// <summary>
		/// Same as the single-expression overload, but it resolves names against several value
		/// collections.
		/// </summary>
		public ExpressionParser GetExpressionParser(string expression, List<IScanToPDFValueCollection> valCollection)
		{
			return new ExpressionParser(scanToPDFCore, expression, valCollection);
		}

		/// <summary>
		/// Parses at once; the return value reports success and the evaluated result comes back
		/// untyped.
		/// </summary>
		public bool ExpandVariableExpression(string expression, out Object formattedString)
		{
			return new ExpressionParser(scanToPDFCore, expression).TryParse(out formattedString);
		}

		/// <summary>
		/// Same as the object overload, but the result comes back in string form.
		/// </summary>
		public bool ExpandVariableExpression(string expression, out string formattedString)
		{
			return new ExpressionParser(scanToPDFCore, expression).TryParse(out formattedString);
		}

		/// <summary>
		/// Retrieves the value of the variable or metadata in the document or in the current page being processed
		/// </summary>
		/// <param name="document">The document in use.</param>
		/// <param name="varName">Name of the variable to retrieve</param>
		/// <returns>The value of the variable</returns>
		public Object GetVariableValueFromDocument(ScanToPDFDocument document, String varName)
		{
			// The lookup order is document metadata, then the plugin event, then the pages; the
			// first non-null value wins.
			Object ret = null;
			if (document != null && document.HasMetaData)
			{
				ret = document.MetaData.Read(varName);
			}

			if (ret == null)
			{
				GetVariableValueEventArgs getVariableValueEventArgs = new GetVariableValueEventArgs(scanToPDFCore, document, varName);
				// Both a handled event and HasValue are needed, so a handler that runs but sets no
				// value lets the search carry on into the pages.
				if (this.TriggerPlugInEvent("plugInGetVariableValue",
					this.onGetVariableValueHandler, getVariableValueEventArgs, EventTriggerId.GetVariableValue, null, false)
					&& getVariableValueEventArgs.HasValue)
				{
					ret = getVariableValueEventArgs.Value;
				}
			}

			if (ret == null && document != null)
			{
				// Pages are read in document order and the loop stops at the first hit, so a name
				// set on several pages returns the earliest page's value.
				foreach (ScanToPDFPage page in document)
				{
					if (page != null)
					{
						ret = ((IScanToPDFValueCollection)page).Read(varName);
						if (ret == null)
						{
							// The page fallback may fire the plugin event again, this time with
							// that page as its context.
							ret = GetVariableValueFromPage(page, varName);
						}
						if (ret != null)
							break;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Retrieves the value of the variable or metadata in the current page being processed
		/// </summary>
		/// <param name="page">The page to retrieve the variable from</param>
		/// <param name="varName">Name of the variable to retrieve</param>
		/// <returns>The value of the variable</returns>
		public Object GetVariableValueFromPage(ScanToPDFPage page, String varName)
		{
			// Lookup order is the page's own variables, then each barcode token in list order,
			// then the plugin event for this page.
			Object ret = null;

			if (page != null && page.Variables != null)
			{
				ret = page.Variables.Read(varName);
			}
			if (ret == null && page != null && page.BarcodeList != null && page.BarcodeList.Count > 0)
			{
				foreach (IBarcodeToken bt in page.BarcodeList)
				{
					ret = bt.Read(varName);
					if (ret != null)
						break;
				}
			}
			if (ret == null)
			{
				GetVariableValueEventArgs getVariableValueEventArgs = new GetVariableValueEventArgs(scanToPDFCore, page, varName);
				if (this.TriggerPlugInEvent("plugInGetVariableValue",
					this.onGetVariableValueHandler, getVariableValueEventArgs, EventTriggerId.GetVariableValue, null, false)
					&& getVariableValueEventArgs.HasValue)
				{
					ret = getVariableValueEventArgs.Value;
				}
			}
			return ret;
		}

		public void UIDrawThumbnailListBoxItem(DrawItemEventArgs itemDrawEventArgs, ThumbnailListBoxItem thumbnailListBoxItem)
		{
			if (this.onListBoxItemPaintHandler != null)
			{
				ThumbnailListItemPaintEventArgs thumbnailListItemPaintEventArgs = new ThumbnailListItemPaintEventArgs(scanToPDFCore, thumbnailListBoxItem, itemDrawEventArgs);
				// Sets the item's page as current so that expressions the paint handler evaluates
				// resolve against that page.
				this.CurrentlyProcessedPage = thumbnailListBoxItem.Page;
				this.TriggerPlugInEvent("plugInListBoxItemPaint",
					this.onListBoxItemPaintHandler, thumbnailListItemPaintEventArgs, EventTriggerId.ListBoxItemPaint, null, false);
			}
		}

		public Object EvaluateExternalFunction(string functionName, string unparsedFunctionParameters, List<object> funcParameters)
		{
			// Uses the active output document while one exists; otherwise it uses the collection
			// of captured pages.
			ScanToPDFDocument document = this.ActiveOutputDocument;
			if (document == null)
				document = this.CapturedPageCollection;
			return this.EvaluateExternalFunction(functionName, unparsedFunctionParameters, funcParameters, document, this.CurrentlyProcessedPage);
		}
		/// <summary>
		/// Returns null when no handler supplies a value, which callers cannot tell apart from a
		/// handler that returns null.
		/// </summary>
		public Object EvaluateExternalFunction(string functionName, string unparsedFunctionParameters, List<object> funcParameters, ScanToPDFDocument document, ScanToPDFPage page)
		{
			EvaluateFunctionEventArgs evaluateFunctionEventArgs = new EvaluateFunctionEventArgs(scanToPDFCore, document, page, functionName, unparsedFunctionParameters, funcParameters);
			if (this.TriggerPlugInEvent("plugInEvaluateFunction",
				this.onEvaluateExternalFunctionHandler, evaluateFunctionEventArgs, EventTriggerId.EvaluateFunction, null, false)
		   && evaluateFunctionEventArgs.HasValue)
			{
				return evaluateFunctionEventArgs.Value;
			}
			return null;
		}

		public Object RunDynamicCode(string dynamicCodeScript)
		{
			Object returnValue = null;
			// Without a handler, or when the script does not report Success, the result is null.
			if (this.onRunDynamicCodeHandler != null)
			{
				RunScriptEventArgs runScriptEventArgs = new RunScriptEventArgs(scanToPDFCore, dynamicCodeScript);
				this.TriggerPlugInEvent("plugInRunDynamicCode",
					this.onRunDynamicCodeHandler, runScriptEventArgs, EventTriggerId.ScriptCode);
				if (runScriptEventArgs.Success)
				{
					returnValue = runScriptEventArgs.Value;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Returns true whenever a handler is registered, whatever the handler did; otherwise
		/// evArgs stays null and the result is false.
		/// </summary>
		public bool DecodeRegularExpression(string regularExpression, out RegularExpressionDecodeEventArgs evArgs)
		{
			evArgs = null;
			if (this.onDecodeRegularExpressionHandler != null)
			{
				evArgs = new RegularExpressionDecodeEventArgs(scanToPDFCore, regularExpression);
				this.TriggerPlugInEvent("plugInDecodeRegularExpression",
					this.onDecodeRegularExpressionHandler, evArgs, EventTriggerId.DecodeRegularExpression);
				return true;
			}
			return false;
		}

		#endregion

		#region plugIn event triggers

		public void PreviewOutputPath(object sender, OutputPathEventArgs evArgs)
		{
			if (this.onPreviewOutputPathHandler != null)
			{
				// The preset folder and file path are filled in before the event, so the plugin
				// sees the defaults and can replace them on evArgs.
				evArgs.DefaultSaveFolder = this.GetDefaultSaveFolder();
				evArgs.Document.OutputFilePath = this.GetPresetPdfFilePath();
				this.TriggerPlugInEvent("plugInGetOutputPath",
					this.onPreviewOutputPathHandler, evArgs, EventTriggerId.PreviewOutputPath);
			}
		}

		public void ParameterManagement(ParametersManagementEventArgs evArgs)
		{
			if (this.onParameterManagementHandler != null)
			{
				// The trigger id comes from the arguments, so one handler serves several
				// management events.
				this.TriggerPlugInEvent("plugInParametersManagement",
					this.onParameterManagementHandler, evArgs, evArgs.EventTriggerId);
			}
		}
		#endregion

		#region Events handlers

		private void IdlenessConstructor()
		{
			// Idle-restart monitoring is only enabled when the executable is named "obralio".
			if (ExeNameWithoutExtension != "obralio")
				return;

			// Subscribes App_Idle to the idle timer's global event with a CPU usage threshold of
			// 1.0.
			ApplicationIdleTimer.CPUUsageThreshold = 1.0;
			ApplicationIdleTimer.ApplicationIdle +=
			   new ApplicationIdleTimer.ApplicationIdleEventHandler(App_Idle);
		}
		private void IdlenessDestructor()
		{
			if (ExeNameWithoutExtension != "obralio")
				return;

			// A new delegate instance still unsubscribes, because delegates compare equal by
			// target and method.
			ApplicationIdleTimer.ApplicationIdle -=
			   new ApplicationIdleTimer.ApplicationIdleEventHandler(App_Idle);
		}

		private void App_Idle(ApplicationIdleTimer.ApplicationIdleEventArgs e)
		{
			if (TraceSwitch.TraceVerbose)
				WriteLine($"App idle for {e.IdleDuration}");
			// A restart check runs only while no restart has happened and the idle time exceeds
			// MinMinutesIdleness; with the default of 5 the limit is a five-minute TimeSpan.
			if (!restartHasOccured
				&& e.IdleDuration > new TimeSpan(0, 0, MinMinutesIdleness, 0, 0))
			{
				CheckForRestart();
			}
		}

		private int MinMinutesIdleness
		{
			get
			{
				int ret = 5;
				try
				{
					// A missing or non-numeric "minminutesidleness" argument either converts to 0
					// or throws, and the exception is swallowed; both cases end up at 5 minutes.
					ret = Convert.ToInt32(StaticCommandLineArguments["minminutesidleness"]);
				}
				catch (Exception)
				{ }
				if (ret == 0)
					ret = 5;
				return ret;
			}
		}

		private long MinMemoryUsage
		{
			get
			{
				long ret = 10000000L;
				try
				{
					// Works the same way as MinMinutesIdleness: the "minmemoryusage" argument in
					// bytes, with 10,000,000 as the default whenever the result is 0.
					ret = Convert.ToInt64(StaticCommandLineArguments["minmemoryusage"]);
				}
				catch (Exception)
				{ }
				if (ret == 0)
					ret = 10000000L;
				return ret;
			}
		}

		private bool CheckForRestart()
		{
			// Restarts only when no pages are captured and the memory check reports usage above
			// MinMemoryUsage; Application.Restart closes this instance and starts a new one.
			if (this.CapturedPageCollection.Count <= 0 && CheckForMemoryInducedStop)
			{
				Application.Restart();
				return true;
			}
			return false;
		}

		private bool CheckForMemoryInducedStop
		{
			get
			{
				// Passing true forces a collection before measuring, so the figure covers only
				// live managed memory, and each check pays for a full GC.
				long memLoad = GC.GetTotalMemory(true);
				if (TraceSwitch.TraceVerbose)
					WriteLine($"CheckMemory mem={memLoad}");
				return (memLoad > MinMemoryUsage);
			}
		}

		private void MainFrame_Resize(object sender, EventArgs e)
		{
			try
			{
				// When the form is wider than the main toolbar items plus the viewer's toolstrip,
				// the toolstrip leaves the viewer and floats at the form's top right, 38 px down;
				// otherwise it goes back into the viewer.
				if (this.Width > ToolBarClientWidth + this.pictureViewer.ToolStrip.Width)
				{
					this.pictureViewer.ToolBarAttached = false;
					this.pictureViewer.ToolStrip.Dock = DockStyle.None; // not to be docked as a part of the chidrens anymore
					this.pictureViewer.ToolStrip.Anchor = AnchorStyles.Top | AnchorStyles.Right; // to right top side of this ctrl
					this.pictureViewer.ToolStrip.AutoSize = false;
					this.pictureViewer.ToolStrip.Size = new System.Drawing.Size(293, 25);
					// Right-aligns the strip: the x position is ClientSize.Width minus the strip's
					// fixed 293 px width.
					this.pictureViewer.ToolStrip.Location = new System.Drawing.Point(this.ClientSize.Width - this.pictureViewer.ToolStrip.Width, 38);
					this.Controls.Add(this.pictureViewer.ToolStrip);
					this.pictureViewer.ToolStrip.BringToFront();
				}
				else
				{
					this.pictureViewer.ToolBarAttached = true;
					this.Controls.Remove(this.pictureViewer.ToolStrip);
				}
			}
			catch { }
		}

		private int ToolBarClientWidth
		{
			get
			{
				int width = 0;
				if (this.toolBar.Items != null)
				{
					foreach (ToolStripItem tsi in this.toolBar.Items)
					{
						// Each item counts its width plus 20 px, so items 40, 60 and 80 wide give
						// 240.
						width += tsi.Width + 20;
					}
				}
				return width;
			}
		}
		#endregion

		#region ListBox management
		public void LoadListControl(ListControl ctrl, object[] dataNames, object defaultValue)
		{
			if (ctrl is ComboBox)
			{
				ComboBox cb = (ComboBox)ctrl;
				// BeginUpdate and EndUpdate hold back repaints while the items are cleared,
				// refilled and the default is selected.
				cb.BeginUpdate();
				cb.Items.Clear();
				if (dataNames != null)
				{
					cb.Items.AddRange(dataNames);
				}
				if (defaultValue != null)
				{
					cb.SelectedItem = defaultValue;
				}
				cb.EndUpdate();
			}
			else if (ctrl is CheckedListBox)
			{
				CheckedListBox clb = (CheckedListBox)ctrl;
				clb.BeginUpdate();
				clb.Items.Clear();
				if (dataNames != null)
				{
					clb.Items.AddRange(dataNames);
				}
				if (defaultValue != null)
				{
					clb.SelectedItem = defaultValue;
				}
				clb.EndUpdate();
			}
		}

		public void LoadListControl<TObject>(ListControl ctrl, IDictionary<TObject, string> keyValueDictionary, object defaultValue)
		{
			if (ctrl is ComboBox)
			{
				ComboBox cb = (ComboBox)ctrl;
				cb.BeginUpdate();
				if (keyValueDictionary != null)
				{
					// Binds the dictionary through a BindingSource, so each entry shows its Value
					// and holds its Key as the selected value.
					cb.DisplayMember = "Value";
					cb.ValueMember = "Key";
					cb.DataSource = new BindingSource(keyValueDictionary, null);
				}
				if (defaultValue != null)
				{
					// i is the key's position in the dictionary's enumeration and is used as the
					// list index; key.Equals needs the same type, so an int key 3 does not match a
					// long 3.
					int i = -1;
					foreach (TObject key in keyValueDictionary.Keys)
					{
						i++;
						if (key.Equals(defaultValue))
						{
							try
							{
								// An exception from setting SelectedIndex is swallowed, and the
								// search stops either way.
								cb.SelectedIndex = i;
								break;
							}
							catch (Exception)
							{
								break;
							}
						}
					}
				}
				cb.EndUpdate();
			}
			else if (ctrl is CheckedListBox)
			{
				CheckedListBox clb = (CheckedListBox)ctrl;
				clb.BeginUpdate();
				if (keyValueDictionary != null)
				{
					clb.DisplayMember = "Value";
					clb.ValueMember = "Key";
					clb.DataSource = new BindingSource(keyValueDictionary, null);
				}
				if (defaultValue != null)
				{
					int i = -1;
					foreach (TObject key in keyValueDictionary.Keys)
					{
						i++;
						if (key.Equals(defaultValue))
						{
							clb.SelectedIndex = i;
							break;
						}
					}
					if (i != -1)
						clb.SelectedIndex = i;
				}
				clb.EndUpdate();
			}
		}


		private void DealWithGetNextPageToDisplayEvent(ScanToPDFDocument document, EventTriggerId eventTriggerId)
		{
			// The plugin picks the page to show from the document and the user's manual selection;
			// the viewer moves only when it sets PageToSelect.
			GetNextPageToDisplayEvent args = new GetNextPageToDisplayEventArgs(scanToPDFCore, document, UserManuallySelectedPages);
			this.TriggerPlugInEvent("plugInGetNextPageToDisplay",
				this.onGetNextPageToDisplayHandler, args, eventTriggerId);
			if (args.PageToSelect != null)
			{
				this.AssignViewerToPage(args.PageToSelect);
			}
		}

		#endregion

		/// <summary>
		/// imports a file of images.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		private bool ImportSingleFile(object sender, ImportFileEventArgs evArgs)
		{
			this.TriggerPlugInEvent("plugInFileImport",
				this.onFileImportHandler, evArgs, EventTriggerId.FileImport);
			// Cancel and Skip both end the import with false before any file is read.
			if (evArgs.Cancel)
				return false;
			if (evArgs.Skip)
				return false;

			// The text-PDF flag is checked first, so a file flagged as both text PDF and PDF takes
			// the text import path.
			if (evArgs.IsImportingTextPDF)
			{
				this.TriggerTextPDFFileImport(this, evArgs);
			}
			else if (evArgs.IsImportingPDF)
			{
				this.PushPDFFile(this, evArgs);
			}
			else
			{
				this.PushImageFile(this, evArgs);
			}
			// Reports success only when the import produced at least one bitmap.
			return (evArgs.BitmapCount > 0);
		}

		private void ImportBitmap(object sender, ImageEventArgs evArgs)
		{
			this.TriggerPlugInEvent("plugInImportBitmap",
				this.onImportBitmapHandler, evArgs, EventTriggerId.BitmapCapture);
			// A cancelled bitmap is disposed and set to null, so nothing after this point
			// processes it.
			if (evArgs.Cancel && evArgs.Page.Bitmap != null)
			{
				evArgs.Page.Bitmap.Dispose();
				evArgs.Page.Bitmap = null;
			}

			if (evArgs.Page.Bitmap != null)
			{
				this.DelegatedPreprocessBitmap(this, new ImagesEventArgs(evArgs));
			}
		}

		private void DelegatedPreprocessBitmap(object sender, ImagesEventArgs evArgs)
		{
			this.LogMemoryUsage("DelegatedPreprocessBitmap Mem=");
			// A string "pageresolutionoverride" argument is parsed as an integer and used for both
			// axes, so "300" sets 300 x 300 dpi.
			Object ooReso = this.CommandLineArguments["pageresolutionoverride"];
			if (ooReso != null && evArgs.Page.Bitmap != null && ooReso is string)
			{
				int reso = Int32.Parse((string)ooReso);
				evArgs.Page.Bitmap.SetResolution(reso, reso);
			}

			this.TriggerPlugInEvent("plugInPreprocessBitmap",
				   this.onPreprocessBitmapHandler, evArgs, EventTriggerId.PreProcessBitmap);
			if (!evArgs.Cancel && evArgs.HasImages)
			{
				// Preprocessing can split one image into several pages; each one that still has a
				// bitmap goes down the capture path on its own as the current page.
				foreach (ScanToPDFPage page in evArgs.UnfoldedPages)
				{
					var unfoldEventArgs = new ImageEventArgs(evArgs.ScanToPDFInstance, page);
					this.CurrentlyProcessedPage = unfoldEventArgs.Page;
					if (page.Bitmap != null)
						this.DelegatedScannedBitmap(sender, unfoldEventArgs);
				}
			}
		}

		private void DelegatedScannedBitmap(object sender, ImageEventArgs evArgs)
		{
			this.LogMemoryUsage("DelegatedScannedBitmap Mem=");
			// Shows the number the page is about to get: with 4 pages captured, the message is for
			// page 5.
			ScanToPDFUI.SetStatusBarMessage(Localiser.ResourceString("StatusBar.ScannedPage", this.CapturedPageCollection.Count + 1));
			this.CurrentlyProcessedPage = evArgs.Page;
			this.TriggerPlugInEvent("plugInBitmapCapture",
				this.onBitmapCaptureHandler, evArgs, EventTriggerId.BitmapCapture, null, false);

			if (!evArgs.Cancel && evArgs.Page.Bitmap != null)
			{
				this.ScannedImage(this, evArgs);
			}
			// A garbage collection is forced after every page.
			ForceGarbageCollection("DelegatedScannedBitmap", false);
		}

		private void ScannedImage(object sender, ImageEventArgs evArgs)
		{
			if (evArgs.Page.Bitmap != null)
			{
				// The page is marked for flushing to file before the file-capture plugin sees it.
				evArgs.Page.FlushToFileFlag = true;
				this.CurrentlyProcessedPage = evArgs.Page;
				this.TriggerPlugInEvent("plugInFileCapture",
					this.onFileCaptureHandler, evArgs, EventTriggerId.FileCapture);

				// BeginInvoke queues the list update on the form's thread and returns at once, so
				// the page appears in the list after this method has finished.
				if (!evArgs.Cancel)
					this.BeginInvoke(new EventHandler<ImageEventArgs>(this.AddCapturedPageToUI), this, evArgs);
			}
		}

		internal void AddCapturedPageToUI(object sender, ImageEventArgs evArgs)
		{
			if (TraceSwitch.TraceVerbose)
				WriteLine($"AddCapturedPageToUI {evArgs.Page.FilePath}");
			int index = -1;
			// After a click on a list position, pages are inserted there and the stored index
			// moves up one after each insert, so a click at 2 places pages at 2, 3, 4 in scan
			// order; otherwise pages are appended.
			if (this.captureProperties.ListClickEventArgs != null && this.captureProperties.ListClickEventArgs.Page != null)
			{
				index = this.captureProperties.ListClickEventArgs.Index;
				this.CapturedPageCollection.InsertPage(index, evArgs.Page);
			}
			else
			{
				this.CapturedPageCollection.AddLast(evArgs.Page);
			}
			if (TraceSwitch.TraceVerbose)
				WriteLine($"AddCapturedPageScannedPagesListBox {evArgs.Page.FilePath}");

			ThumbnailListBoxItem thumbnailAndPageTag = this.capturedPagesthumbnailList.CreateItem(evArgs.Page);
			if (thumbnailAndPageTag != null)
			{
				try
				{
					if (this.captureProperties.ListClickEventArgs != null && this.captureProperties.ListClickEventArgs.Page != null)
					{
						this.capturedPagesthumbnailList.Items.Insert(index, thumbnailAndPageTag);
						this.captureProperties.ListClickEventArgs.Index++;
						this.captureProperties.ListClickEventArgs.Page = evArgs.Page;
					}
					else
					{
						// Items.Add returns the index of the new item, which the selection code
						// below uses.
						index = this.capturedPagesthumbnailList.Items.Add(thumbnailAndPageTag);
					}
					// Clears the selection on the previous item and selects the new one, so the
					// newest page stays highlighted.
					if (index > 0 && this.capturedPagesthumbnailList.GetSelected(index - 1))
					{
						this.capturedPagesthumbnailList.SetSelected(index - 1, false);
					}
					this.capturedPagesthumbnailList.SetSelected(index, true);
				}
				catch (Exception e)
				{
					if (TraceSwitch.TraceError)
						WriteLine($"AddCapturedPageToUI exception {e.Message}");
				}
				// In eco refresh mode the viewer is not moved to each new page.
				if (!this.UserPreferences.CapturePreferences.UseRefreshEcoMode)
				{
					this.AssignViewerToPage(evArgs.Page);
				}
			}
		}

		/// <summary>
		/// Called back when CaptureThread terminates
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CaptureCompleted(object sender, ScanToPDFBaseEventArgs e)
		{
			// DoEvents lets the queued AddCapturedPageToUI calls run before the pages are counted.
			Application.DoEvents();
			if (this.captureStartEvArgs.CaptureMode == CaptureMode.ImportFromFolder
			|| this.captureStartEvArgs.CaptureMode == CaptureMode.ImportSingleFile
			|| this.captureStartEvArgs.CaptureMode == CaptureMode.ImportSingleTextPDFFile)
			{
				// An import that found no pages shows an information box, except in automatic file
				// import mode.
				if (this.CapturedPageCollection.Count <= 0 && !this.AutoFileImportMode)
					this.ScanToPDFUI.MessageBoxInfo(Localiser.ResourceString("Warning.NoImageFilesFound.Message", this.captureStartEvArgs.ImportFolder),
													Localiser.ResourceString("Dialog.NoImageFilesFound.Caption"));
			}
			this.SetStatusBarToNumberOfPages();
			if (this.CapturedPageCollection.Count > 0)
			{
				if (this.UserPreferences.CapturePreferences.SelectFirstPage)
				{
					this.SetFocusToThumbnailListBoxItem(0, true);
					this.capturedPagesthumbnailList.Select();
				}
				else if (!this.UserPreferences.CapturePreferences.UseRefreshEcoMode)
				{
					int index = 0;
					try
					{
						// If reading SelectedIndex throws, index 0 is used.
						index = this.capturedPagesthumbnailList.SelectedIndex;
					}
					catch { }
					ScanToPDFPage page = this.GetPageFromThumbnailsListItem(index);
					this.AssignViewerToPage(page);
				}
			}

			// The state becomes Idle before the capture-complete plugin runs.
			this.CurrentApplicationState = ApplicationState.Idle;
			StatusDocumentJobEventArgs evArgs = new DocumentBatchEventArgs(scanToPDFCore, this.CapturedPageCollection);
			this.TriggerPlugInEvent("plugInCaptureComplete",
				this.onCaptureCompleteHandler, evArgs, EventTriggerId.CaptureComplete);
			if (!evArgs.Cancel)
			{
				if (!String.IsNullOrEmpty(evArgs.StatusBarMessage))
				{
					this.ScanToPDFUI.SetStatusBarMessage(evArgs.StatusBarMessage);
				}
				if (this.onPageAnalysisHandler != null)
				{
					if (this.CapturedPageCollection != null)
					{
						foreach (ScanToPDFPage page in this.CapturedPageCollection)
						{
							// AnalysisState is a set of flags, and pages that already have the
							// Page flag are skipped, so each page is analysed once across
							// captures. A plugin cancel stops the loop and cancels evArgs before
							// the current page gets its flag.
							if ((page.AnalysisState & AnalysisType.Page) == 0)
							{
								ImageEventArgs imageEventArgs = new ImageEventArgs(scanToPDFCore, page);
								this.CurrentlyProcessedPage = page;
								this.TriggerPlugInEvent("plugInPageAnalysis",
										this.onPageAnalysisHandler, imageEventArgs, EventTriggerId.PageAnalysis);
								if (imageEventArgs.Cancel)
								{
									evArgs.Cancel = true;
									break;
								}
								page.AnalysisState |= AnalysisType.Page;
							}
						}
					}
				}

				// Document visualisation fires even after page analysis has cancelled evArgs; the
				// cancel is checked again only below.
				if (this.onDocumentVisualisationHandler != null)
				{
					this.TriggerPlugInEvent("plugInDocumentVisualisation",
						this.onDocumentVisualisationHandler, evArgs, EventTriggerId.CaptureComplete);
				}

				if (!evArgs.Cancel && this.CapturedPageCollection.Count > 0 && (this.AutomaticSave || IsScanToEmail))
				{
					// The save goes through the button queue when nothing was cancelled, there are
					// pages, and the session is in automatic save or scan-to-email mode.
					this.QueueButtonClick(tbSaveButton.Name);
				}
				else
				{
					ScanToPDFCancelBaseEventArgs cancelEventArgs = new ScanToPDFCancelBaseEventArgs(scanToPDFCore);
					if (this.onEndOfProcessIdleCallbackHandler != null)
						this.TriggerPlugInEvent("plugInEndOfProcessIdleCallback",
							this.onEndOfProcessIdleCallbackHandler, cancelEventArgs, EventTriggerId.CaptureComplete);

					// The application exits when the idle callback cancels, or when an unattended
					// run captured nothing.
					if (cancelEventArgs.Cancel || (Unattended && this.CapturedPageCollection.Count == 0))
					{
						this.ExitApplication();
					}
				}
			}
		}

		private void BatchSeparation(object sender, ScanToPDFBaseEventArgs e)
		{
			// Each batch starts with a new active document; the plugin may fill it, and if it
			// neither handled the job nor added pages, every captured page is copied in.
			this.ActiveOutputDocument = this.CreateEmptyActiveDocument();
			DocumentJobEventArgs evArgs = new DocumentBatchEventArgs(scanToPDFCore, ActiveOutputDocument);
			this.TriggerPlugInEvent("plugInBatchSeparation",
				this.onBatchSeparationHandler, evArgs, EventTriggerId.BatchSeparation);
			if (evArgs.Cancel)
			{
				this.SaveHasBeenCancelled(this, new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.PageSelectionCancelled));
				return;
			}
			if (!evArgs.JobDoneByPlugIn && !evArgs.DocumentHasPages)
			{
				ActiveOutputDocument.AddRange(this.CapturedPageCollection);
			}
			// With no included pages, the profile and metadata steps are skipped and the document
			// goes straight to DocumentSaved.
			if (this.ActiveOutputDocument.IncludedPageCount > 0)
			{
				this.DecideOnDocumentProfile(sender, e);
			}
			else
			{
				DocumentJobEventArgs documentArgs = new DocumentJobEventArgs(scanToPDFCore, this.ActiveOutputDocument);
				this.DocumentSaved(this, documentArgs);
			}
		}

		private void DecideOnDocumentProfile(object sender, ScanToPDFBaseEventArgs e)
		{
			if (this.onDocumentPagesAnalysisHandler != null)
			{
				foreach (ScanToPDFPage page in this.ActiveOutputDocument)
				{
					// Uses the DocumentPage flag, which is separate from the Page flag set at
					// capture, so each page is analysed once per document and once per capture.
					if ((page.AnalysisState & AnalysisType.DocumentPage) == 0)
					{
						ImageEventArgs imageEventArgs = new ImageEventArgs(scanToPDFCore, page);
						this.CurrentlyProcessedPage = page;
						this.TriggerPlugInEvent("plugInDocumentPagesAnalysis",
								this.onDocumentPagesAnalysisHandler, imageEventArgs, EventTriggerId.DocumentPagesAnalysis);
						page.AnalysisState |= AnalysisType.DocumentPage;
					}
				}
			}

			DecideOnDocumentProfileEventArgs decideOnDocumentProfileEventArgs = new DecideOnDocumentProfileEventArgs(scanToPDFCore, this.ActiveOutputDocument);
			this.TriggerPlugInEvent("plugInDecideOnDocumentProfile",
					this.onDecideOnDocumentProfileHandler, decideOnDocumentProfileEventArgs, EventTriggerId.DecideOnDocumentProfile);
			if (decideOnDocumentProfileEventArgs.Cancel)
			{
				// Each stage passes its own cancellation reason, so SaveHasBeenCancelled can tell
				// which step stopped the save.
				this.SaveHasBeenCancelled(this, new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.DocumentProfileDecisionCancelled));
				return;
			}
			DocumentDialogEventArgs evArgs = new DocumentDialogEventArgs(scanToPDFCore, this.ActiveOutputDocument);
			this.MetadataDialog(this, evArgs);
		}

		private void MetadataDialog(object sender, DocumentDialogEventArgs e)
		{
			// The page to display is chosen from the captured collection, not from the active
			// document, before the dialog opens.
			this.DealWithGetNextPageToDisplayEvent(CapturedPageCollection, EventTriggerId.MetadataDialog);
			this.TriggerPlugInEvent("plugInShowMetaDataDialog",
				this.onMetaDataDialogHandler, e, EventTriggerId.MetadataDialog, null, false);
			// Any dialog result other than true counts as a cancel.
			if (e.Cancel || e.DialogResult != true)
			{
				this.SaveHasBeenCancelled(this, new SaveCancelledEventArgs(scanToPDFCore, ScanToPDF.Plugin.SaveCancellationReason.MetadataDialogCancelled));
				return;
			}
			DocumentJobEventArgs evArgs = new DocumentJobEventArgs(scanToPDFCore, this.ActiveOutputDocument);
			this.TriggerPlugInEvent("plugInSetMetaData",
					this.onSetMetaDataHandler, evArgs, EventTriggerId.SetMetaData, null, false);
			// Hands over to the next stage, with a progress handler for waiting and
			// GetPossibleOutputFileFormatsAndNameOutputFile as the step that follows.
			this.TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeOutputPath,
				new EventHandler<PDFProgressEventArgs>(PlugInWaitUntilIdleProgress),
				new EventHandler<ScanToPDFBaseEventArgs>(GetPossibleOutputFileFormatsAndNameOutputFile));
		}

	}
}
