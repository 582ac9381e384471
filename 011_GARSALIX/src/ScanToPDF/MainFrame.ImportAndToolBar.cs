/*
 * Part of the main form that feeds pages into the current batch and routes toolbar commands.
 * Folder import runs on a background thread: the folder listing is filtered per pattern,
 * de-duplicated and sorted, and each file goes to ImportSingleFile. The image, PDF and plugin
 * handlers here turn a file into bitmaps, which TriggerBitmapImport wraps as single pages for
 * ImportBitmap. The import thread, and a device scan batch with no pending asynchronous results,
 * both end through TriggerWaitEventOrFollowThrough with CaptureCompleted. ButtonClick first passes
 * each command through the plugin event, then dispatches on the button name; status text is kept
 * on a stack and plugin progress callbacks drive the progress bar.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using Vallator.Win32;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Vallator.ToolKit.PDF;
using Vallator.Core.Localisation;
using System.Threading;
using System.Drawing;
using Vallator.ToolKit.Wia;
using System.ServiceProcess;
using Vallator.Twain;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ScanToPDF
{
	public partial class MainFrame : Form
	{
		#region WIA Events
		/// <summary>
		/// Closes the TWAIN source and processes queued window messages. It then waits for
		/// outstanding asynchronous scans on a background thread, or, when none are pending, goes
		/// straight to the capture-complete step. WIA_BatchComplete routes it onto the UI thread.
		/// </summary>
		private void EndScanBatch()
		{
			var ice = ImageCaptureEngine;

			// A failure to close the source is swallowed so the batch still reaches completion.
			try
			{
				Vallator.Twain.EZTwain.NativeMethods.CloseSource();
			}
			catch
			{
				// ignored
			}

			// Queued window messages are processed before deciding how to finish the batch.
			Application.DoEvents();

            if (scanAsyncResults != null)
            {
                // The wait runs off the UI thread; as a background thread it does not keep the
                // process alive on exit.
                Thread waitEnd = new Thread(WaitForScanCompleted) { Name = "Wait Scan", IsBackground = true };
                waitEnd.Start();
            }
            else
			{
				TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeCaptureComplete, PlugInWaitUntilIdleProgress, CaptureCompleted);
			}
		}
		#endregion WIA Events

		#region Import Folder Handling

		/// <summary>
		/// Folder to import from during import phase (and -importfrom command line)
		/// </summary>
		/// <remarks>
		/// Used for import phase and no other purpose. Set just once before starting a thread.
		/// BE CAREFUL: Don't confuse it with ScanFromFileFolderPath.
		/// </remarks>
		public string CurrentImportFolder
		{
			get;
			private set;
		}

		/// <summary>
		/// Each read copies a non-empty ScanFromFileFolderPath into the stored definition and
		/// offers a clone to plugins through a GetVariableValue event. If a plugin returns an
		/// ImportSourceDefinition, its values are copied into the stored instance. The same stored
		/// object is returned every time, so a plugin's change stays in effect after the read.
		/// </summary>
		public ImportSourceDefinition ImportSourceDefinition
		{
			get
			{
				string folder = ScanFromFileFolderPath;
				if (!string.IsNullOrEmpty(folder))
				{
					_ImportSourceDefinition.Folder = folder;
				}

				GetVariableValueEventArgs gvv = new GetVariableValueEventArgs(scanToPDFCore, STR_ImportSourceDefinition);
				// The plugin receives a clone; only the Set below writes its result back into the
				// stored definition.
				gvv.Value = _ImportSourceDefinition.Clone();
				if (TriggerPlugInEvent("plugInGetVariableValue", plugInGetVariableValueHandler, gvv, EventTriggerId.GetVariableValue, null, false))
				{
					// No value, or a value of another type, leaves the stored definition as it
					// was.
					if (gvv.HasValue && (gvv.Value is ImportSourceDefinition))
					{
						_ImportSourceDefinition.Set((ImportSourceDefinition)gvv.Value);
					}
				}
				return _ImportSourceDefinition;
			}
		}
		/// <summary>
		/// Built on first read from the user's capture preferences and cached in
		/// _SaveOptionsDefinition; while that field is non-null, later reads return the cache
		/// without asking plugins again.
		/// </summary>
		public SaveOptionsDefinition SaveOptionsDefinition
		{
			get
			{
				if (_SaveOptionsDefinition != null)
				{
					return _SaveOptionsDefinition; // do not reset this throughout a save operation
				}
				GetVariableValueEventArgs gvv = new GetVariableValueEventArgs(scanToPDFCore, STR_SaveOptionsDefinition);

				// Plugin results are merged into this clone, not into the preferences object it
				// came from.
				_SaveOptionsDefinition = (SaveOptionsDefinition)UserPreferences.CapturePreferences.SaveOptionsDefinition.Clone();
				gvv.Value = _SaveOptionsDefinition.Clone();
				if (TriggerPlugInEvent("plugInGetVariableValue", plugInGetVariableValueHandler, gvv, EventTriggerId.GetVariableValue, null, false))
				{
					if (gvv.HasValue && (gvv.Value is SaveOptionsDefinition))
					{
						_SaveOptionsDefinition.Set((SaveOptionsDefinition)gvv.Value);
					}
				}
				return _SaveOptionsDefinition;
			}
		}

		/// <summary>
		/// Handle thread for active import from folder thread (if any)
		/// </summary>
		/// <remarks>
		/// Start thread if not yet allocated (and not alive?)
		/// </remarks>
		private void LaunchImportFromFolderThread()
		{
			// The thread object is created lazily. ImportFromFolder sets the field back to null
			// when it ends, so the next launch builds a new thread instead of restarting a
			// finished one, which Thread does not allow.
			if (importFromFolderThread == null)
			{
				importFromFolderThread = new Thread(ImportFromFolder);
				importFromFolderThread.Name = "ScanFromFolder";
				importFromFolderThread.IsBackground = true;
			}

			// Calling Start on a thread that is already running throws, so a running import is
			// left alone.
			if (!importFromFolderThread.IsAlive)
			{
				importFromFolderThread.Start();
			}
		}

		/// <summary>
		/// Handle thread for active import from folder thread (if any)
		/// </summary>
		/// <remarks>
		/// Stop if still alive
		/// </remarks>
		private void ShutdownImportFromFolderThread()
		{
			if (importFromFolderThread == null)
			{
				return;
			}

			// If the abort takes effect, ImportFromFolder's finally block still runs, clearing the
			// field and triggering capture completion.
			if (importFromFolderThread.IsAlive)
			{
				try
				{
					importFromFolderThread.Abort();
				}
				catch
				{
					// If we have problems shutting down, never mind.
				}
			}
		}

		/// <summary>
		/// With a debugim command-line argument it generates that many numbered test bitmaps
		/// instead of reading files; otherwise it imports CurrentImportFolder. In both cases the
		/// finally block clears the thread field and runs the capture-complete step, even after an
		/// exception.
		/// </summary>
		private void ImportFromFolder()
		{
			try
			{
				object debugFiles = CommandLineArguments["debugim"];
				if (debugFiles != null)
				{
					// The default of 10 stays when the argument cannot be converted; a value such
					// as "abc" still gives 10 bitmaps.
					int debugImages = 10;
					// ReSharper disable once EmptyGeneralCatchClause
					try { debugImages = Convert.ToInt32(debugFiles); }
					catch { }

					LoadDebugFiles(debugImages);
				}
				else
				{
					LoopThroughImageFiles(CurrentImportFolder);
				}
			}
			finally
			{
				importFromFolderThread = null; // Avoids re-reading files after import folder abort

				// Runs whether or not the import succeeded, so the batch reaches completion after
				// a failure too.
				TriggerWaitEventOrFollowThrough(EventTriggerId.WaitBeforeCaptureComplete, PlugInWaitUntilIdleProgress, CaptureCompleted);
			}
		}

		/// <summary>
		/// Imports the sorted file list one file at a time through ImportSingleFile and returns
		/// true if any handler set Cancel. A cancel does not stop the loop; only the file limit
		/// does. Files marked Skip are not counted, and a file counts as imported only when it
		/// produced at least one bitmap. Example: with a limit of 3 and files giving 1, 0, 2 and 1
		/// bitmaps, the loop stops after the fourth file.
		/// </summary>
		private bool LoopThroughImageFiles(string folder)
		{
			bool cancel = false;
			int maxFile = -1;

			maxFile = _ImportSourceDefinition.MaxNumberOfFilesToImport;

			// An empty argument falls back to CurrentImportFolder.
			if (string.IsNullOrEmpty(folder))
			{
				folder = CurrentImportFolder;
			}

			int effectiveImported = 0;
			foreach (FileInfo file in GetFilesUsingMultipleFilters(folder))
			{
				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(string.Format("Importing={0} {1}", effectiveImported, file.Name));
				}

				ImportFileEventArgs importEvArgs = new ImportFileEventArgs(scanToPDFCore, file.FullName);
				ImportSingleFile(this, importEvArgs);
				if (!importEvArgs.Skip)
				{
					if (importEvArgs.Cancel)
					{
						cancel = true;
					}

					if (importEvArgs.BitmapCount > 0)
					{
						effectiveImported++;
					}

					// A limit of zero or less means every matching file is imported.
					if ((maxFile > 0) && (effectiveImported >= maxFile))
					{
						break;
					}
				}
			}

			// An empty import only writes a verbose trace; no error is raised.
			if (effectiveImported == 0)
			{
				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(string.Format("No file found to import in {0}", folder));
				}
			}
			return cancel;
		}

		/// <summary>
		/// Builds the import list from the semicolon-separated FileFilter of the stored definition,
		/// searching subfolders when ImportSubFolders is set. Each pattern is run separately, and
		/// paths already found are dropped, so overlapping patterns such as "*.tif;*.*" yield each
		/// file once. A failing folder or pattern is traced (a failing pattern also shows an error
		/// box), and whatever was collected is still returned, sorted.
		/// </summary>
		private List<FileInfo> GetFilesUsingMultipleFilters(string sourceFolder)
		{
			List<FileInfo> allFoundFiles = new List<FileInfo>();
			DirectoryInfo sourceFolderInfo = null;

			try
			{
				// The DirectoryInfo constructor throws on null, empty or malformed paths; the
				// folder info then stays null and an empty list is returned.
				sourceFolderInfo = new DirectoryInfo(sourceFolder);
			}
			catch (Exception ex)
			{
				if (TraceSwitch.TraceError)
				{
					WriteLine(string.Format("Cannot access folder {0}\n{1}", sourceFolder, ex.Message));
				}
			}

			if (sourceFolderInfo != null)
			{
				// Only a folder that IOHelper reports as existing within INT_FolderExistTimeout is
				// searched; otherwise the list stays empty.
				if (IOHelper.FolderExists(sourceFolderInfo.FullName, INT_FolderExistTimeout))
				{
					SearchOption searchOption = _ImportSourceDefinition.ImportSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
					string multipleFilter = _ImportSourceDefinition.FileFilter;
					if (string.IsNullOrEmpty(multipleFilter))
					{
						// An empty filter imports all files.
						multipleFilter = "*";
					}
					string[] allFilters = multipleFilter.Split(new[] { ';' });
					foreach (string filter in allFilters)
					{
						// Empty entries from doubled or trailing semicolons, as in
						// "*.jpg;;*.png;", are skipped.
						if (string.IsNullOrEmpty(filter))
						{
							continue;
						}

						if (TraceSwitch.TraceVerbose)
						{
							WriteLine(string.Format("Importing from {0} Filter={1}", sourceFolderInfo.FullName, filter));
						}
						try
						{
							// Matches for this pattern are gathered apart and appended afterwards,
							// so the duplicate check compares only against earlier patterns.
							List<FileInfo> foundFiles = new List<FileInfo>();
							FileInfo[] matchingFiles = sourceFolderInfo.GetFiles(filter, searchOption);
							foreach (var f in matchingFiles)
							{
								// Entries with the directory attribute are dropped, so only files
								// are imported, and a file that an earlier filter matched is not
								// taken again.
								if ((f.Attributes & FileAttributes.Directory) != FileAttributes.Directory && !allFoundFiles.Exists(found => found.FullName == f.FullName))
								{
									foundFiles.Add(f);
								}
							}

							allFoundFiles.AddRange(foundFiles);
						}
						catch (Exception ex)
						{
							if (TraceSwitch.TraceError)
							{
								WriteLine(string.Format("Cannot access files in {0}\n{1}", sourceFolderInfo.FullName, ex.Message));
							} ScanToPDFUI.MessageBoxError(ex.Message);
						}
					}
				}
				else if (TraceSwitch.TraceError)
				{
					WriteLine(string.Format("{0} does not exist or cannot be accessed - Nothing to import", sourceFolderInfo.FullName));
				}
			}
			// With an empty source folder the list is sorted with mode None, ascending; otherwise
			// by the definition's sort mode and direction.
			IComparer<FileInfo> comparer = (string.IsNullOrEmpty(sourceFolder)) ?  new FileComparer(FileCompareMode.None, true) : new FileComparer(_ImportSourceDefinition.FileSortMode, _ImportSourceDefinition.AscendingSort);
			allFoundFiles.Sort(comparer);
			return allFoundFiles;
		}

		#endregion Import Folder Handling

		/// <summary>
		/// Returns the first installed encoder whose MIME type equals the argument exactly, for
		/// example "image/tiff", or null when none matches. The string comparison is
		/// case-sensitive.
		/// </summary>
		public static ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
			for (int j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
				{
					return encoders[j];
				}
			}
			return null;
		}

		/// <summary>
		/// Generates lmax test pages of 50 by 80 pixels, each filled with one colour and numbered
		/// from 1, and imports them with no source file. The colour alternates between calls
		/// through randBrush: an even value after the increment gives indian red, an odd one
		/// green-yellow.
		/// </summary>
		private void LoadDebugFiles(int lmax)
		{
			randBrush++;
			Brush randColor = (randBrush % 2 == 0) ? Brushes.IndianRed : Brushes.GreenYellow;
			Rectangle bmpclientrectangle = new Rectangle(0, 0, 50, 80);
			for (int i = 1; i <= lmax; i++)
			{
				// A failure on one page is swallowed and the loop goes on to the next number.
				try
				{
					var background = new Bitmap(bmpclientrectangle.Width, bmpclientrectangle.Height);
					using (Graphics g = Graphics.FromImage(background))
					{
						using (Font f = new Font(FontFamily.GenericSansSerif, 20f))
						{
							g.FillRectangle(randColor, bmpclientrectangle);
							g.DrawString(i.ToString(), f, Brushes.Black, bmpclientrectangle, StringFormat.GenericTypographic);
						}
					}
					if (background != null)
					{
						// Frame -1 is passed for pages with no frame index, as for single-frame
						// files below.
						TriggerBitmapImport(background, null, -1);
					}
				}
				// ReSharper disable once EmptyGeneralCatchClause
				catch
				{
					// NOP
				}
			}
		}

		/// <summary>
		/// Raises the ScanToPDF.Plugin.ScanToPDFEventArg.ImportFile event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		/// <remarks>
		/// Does not trigger plugin.
		/// Extract many bitmaps from images (BitmapCount can go from 0 to n)
		/// </remarks>
		private void PushImageFile(object sender, ImportFileEventArgs evArgs)
		{
			{
				evArgs.BitmapCount = 0; // Number of Bitmaps found in the document

				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(string.Format("PushImageFile on: {0}", evArgs.FilePath));
				}
				// Reading runs in stages that can each fail on their own: open the file, decode
				// it, decode again with validation off, then count its pages. A failed stage is
				// traced and leaves BitmapCount at 0. The stream is closed once the bitmaps have
				// been imported.
				Bitmap bm = null;
				FileStream stream = null;
				try
				{
					stream = new FileStream(evArgs.FilePath, FileMode.Open, FileAccess.Read);  // Interactive instances need fileaccess.read (-xml encryption)
				}
				catch (Exception ex)
				{
					if (TraceSwitch.TraceError)
					{
						WriteLine(string.Format("Error Cannot read image from {0} (FileStream): {1}", evArgs.FilePath, ex.Message));
					}
				}

				if (stream != null)
				{
					try
					{
						// The as cast yields null for a decoded image that is not a Bitmap, such
						// as a metafile, and then nothing is imported.
						bm = Image.FromStream(stream) as Bitmap;
					}
					catch (Exception)
					{
						try
						{
							bm = Image.FromStream(stream, false, true) as Bitmap;  // Validate data off -nevertheless, it's still the file often at fault if it crashes-
						}
						catch (Exception extraEx)
						{
							if (TraceSwitch.TraceError)
							{
								WriteLine(string.Format("Error Cannot read bitmap from stream: {0}", extraEx.Message));
							}
						}	
					}
				}

				if (bm != null)
				{
					// If counting pages throws, the default of 1 keeps the image as a single page.
					int framesCount = 1;
					try
					{
						framesCount = bm.GetFrameCount(FrameDimension.Page);
					}
					catch (Exception ex)
					{
						if (TraceSwitch.TraceError)
						{
							WriteLine("Error Cannot extract GetFrameCount from image: " + ex.Message);
						}
					}
					if (framesCount > 1)
					{
						// Each page becomes its own bitmap tagged with its zero-based index; a
						// page that fails to extract is skipped and not counted. Example: a 3-page
						// TIFF whose second page fails gives BitmapCount 2, with frames 0 and 2.
						for (short tifPageIndex = 0; tifPageIndex < framesCount; tifPageIndex++)
						{
							Bitmap bmXF = ExtractSpecificTifPage(ref bm, tifPageIndex);
							if (bmXF != null)
							{
								TriggerBitmapImport(bmXF, evArgs.FilePath, tifPageIndex);
								evArgs.BitmapCount++;
							}
						}
					}
					else
					{
						// A single-frame image passes the decoded bitmap itself, with frame -1.
						TriggerBitmapImport(bm, evArgs.FilePath, -1);
						evArgs.BitmapCount++;
					}
				}
				if (stream != null)
				{
					stream.Close();
					stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Raises the ScanToPDF.Plugin.ScanToPDFEventArg.ImportPDF event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		/// <remarks>
		/// Does not trigger plugin.
		/// Extract many bitmaps from PDF file.
		/// </remarks>
		private void PushPDFFile(object sender, ImportFileEventArgs evArgs)
		{
			// Opens the PDF read-only. For each page it extracts the embedded images, rotates them
			// by the page rotation, may reset their resolution from the page size, and imports
			// them with the page index as frame. Open failures show a localised error box; an
			// IOException is traced only at verbose level, other exceptions at error level.
			evArgs.BitmapCount = 0;
			Stream stream = null;
			try
			{
				stream = File.Open(evArgs.FilePath, FileMode.Open, FileAccess.Read);  // Interactive instances need fileaccess.read (-xml encryption)
			}
			catch (IOException ex)
			{
				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(String.Format("PDF Import exception {0}", ex.Message));
				}

				String exinn = String.Empty;
				if (ex.InnerException != null)
				{
					exinn = ex.InnerException.Message;
				}
				var msg = Localiser.ResourceString("Error.ImportPDF.Message", ex.Message, exinn);
				ScanToPDFUI.MessageBoxError(msg);
				stream = null;
			}
			catch (Exception ex)
			{
				if (TraceSwitch.TraceError)
				{
					WriteLine(String.Format("PDF Import exception {0}", ex.Message));
				}

				String exinn = String.Empty;
				if (ex.InnerException != null)
				{
					exinn = ex.InnerException.Message;
				}
				var msg = Localiser.ResourceString("Error.ImportPDF.Message", ex.Message, exinn);
				ScanToPDFUI.MessageBoxError(msg);
				stream = null;
			}
			if (stream != null)
			{
				try
				{
					PDFDocument doc = new PDFDocument(stream);
					doc.SerialNumber = @"<PDF4NET-SERIAL-NUMBER>"; // License to extract Pages

					for (int j = 0; j < doc.Pages.Count; j++)
					{
						PDFImportedPage currPage = doc.Pages[j] as PDFImportedPage;

						// The page rotation maps onto the RotateFlipType of the same angle; any
						// other value, including none, leaves the images unrotated.
						PDFRotationMode rotationAngle = currPage.Rotation;

						RotateFlipType flipMode = RotateFlipType.RotateNoneFlipNone;
						switch (rotationAngle)
						{
							case PDFRotationMode.Rotate180Degrees:
								flipMode = RotateFlipType.Rotate180FlipNone;
								break;
							case PDFRotationMode.Rotate90Degrees:
								flipMode = RotateFlipType.Rotate90FlipNone;
								break;
							case PDFRotationMode.Rotate270Degrees:
								flipMode = RotateFlipType.Rotate270FlipNone;
								break;
						}
						// Page size is in points, 72 per inch; for example, an A4 page of 595 by
						// 842 points gives about 8.26 by 11.69 inches.
						SizeF pagePhysicalDimension = new SizeF(PointsToInches((float)currPage.Width), PointsToInches((float)currPage.Height));

						Bitmap[] imageOnPage = currPage.ExtractImages();

						// BitmapCount counts pages that have images, not images: a page with three
						// images adds one.
						if (imageOnPage.Length > 0)
						{
							evArgs.BitmapCount++;
						}
 

						for (int imgindex = 0; imgindex < imageOnPage.Length; imgindex++)
						{
							Bitmap bm = imageOnPage[imgindex];
							if (bm != null)
							{
								if (flipMode != RotateFlipType.RotateNoneFlipNone)
								{
									try
									{
										bm.RotateFlip(flipMode);
									}
									// ReSharper disable once EmptyGeneralCatchClause
									catch
									{
										// NOP
									}
								}
								float horzResolution = bm.HorizontalResolution;
								float vertResolution = bm.VerticalResolution;
								// When the image and page aspect ratios agree within 5%, the image
								// is taken to fill the page and its DPI is set to pixels divided
								// by inches. Example: a 2480 by 3508 pixel image on an A4 page
								// gives a ratio near 1.0 and about 300 by 300 DPI.
								if (pagePhysicalDimension.Width > 0 && pagePhysicalDimension.Height > 0 && bm.Width > 0 && bm.Height > 0)   // Update resolution to match image size if they match expected aspect ratio
								{
									float pageAspectRatio = pagePhysicalDimension.Width / pagePhysicalDimension.Height;
									float bitmapAspectRatio = (float)bm.Width / (float)bm.Height;
									if (bitmapAspectRatio > 0)
									{
										float ratio = pageAspectRatio / bitmapAspectRatio;
										if (ratio > 0.95 && ratio < 1.05)  // if they match... very lousy comparison, sadly
										{
											try
											{
												horzResolution = ((float)bm.Width / pagePhysicalDimension.Width);
												vertResolution = ((float)bm.Height / pagePhysicalDimension.Height);
												bm.SetResolution(horzResolution, vertResolution);
											}
											// ReSharper disable once EmptyGeneralCatchClause
											catch
											{
												// NOP
											}
										}
									}
								}

								// Every image on page j is imported with frame j, so images on the
								// same page share a frame number.
								TriggerBitmapImport(bm, evArgs.FilePath, j);
							}
						}
					}



					if (doc != null)
					{
						((IDisposable)doc).Dispose();
					}
				}
				catch (Exception ex)
				{
					String exinn = String.Empty;
					if (ex.InnerException != null)
					{
						exinn = ex.InnerException.Message;
					}
					// Extraction errors, including ones thrown partway through the document, show
					// the localised message; pages already imported stay in the batch.
					var msg = Localiser.ResourceString("Error.ImportPDF.Message", ex.Message, exinn);
					ScanToPDFUI.MessageBoxError(msg);
				}
				// Reached after success and after a caught extraction failure, so the file handle
				// is released either way.
				stream.Dispose();
			}
		}

		/// <summary>
		/// Divides by 72 points per inch; for example, 612 points gives 8.5 inches.
		/// </summary>
		float PointsToInches(float cm)
		{
			return (cm / 72f);
		}

		/// <summary>
		/// Raises the ScanToPDF.Plugin.ScanToPDFEventArg.ImportPDF event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		/// <remarks>
		/// Extract many bitmaps from text based PDF file using plugin.
		/// </remarks>
		private void TriggerTextPDFFileImport(object sender, ImportFileEventArgs evArgs)
		{
			// Acts only when a text-PDF converter plugin is registered; otherwise the arguments
			// are left untouched. The plugin gets an empty document. If it neither cancels nor
			// reports the job done, each page it put into that document is imported with a running
			// index as frame.
			if (plugInConvertTextBasedPDF != null)
			{
				// RenderText is set as soon as a converter exists, even if the plugin later
				// cancels.
				evArgs.RenderText = true;
				DocumentImportEventArgs dieArgs = new DocumentImportEventArgs(scanToPDFCore, new ScanToPDFDocument(), evArgs.FilePath);
				TriggerPlugInEvent("plugInConvertTextBasedPDF", plugInConvertTextBasedPDF, dieArgs, EventTriggerId.ConvertTextBasedPDF);
				if (dieArgs.Cancel)
				{
					return;
				}
				// JobDoneByPlugIn means the plugin handled the pages itself, so nothing is
				// imported here.
				if (!dieArgs.JobDoneByPlugIn)
				{
					evArgs.BitmapCount = 0;
					try
					{
						if(dieArgs.DocumentHasPages)
						{
							int i = 0;
							foreach (ScanToPDFPage page in dieArgs.Document)
							{
								TriggerBitmapImport(page.Bitmap, evArgs.FilePath, i++);
							}
						}
					}
					catch (Exception ex)
					{
						String exinn = ex.InnerException != null ? ex.InnerException.Message : String.Empty;
						var msg = Localiser.ResourceString("Error.ImportPDF.Message", ex.Message, exinn);
						ScanToPDFUI.MessageBoxError(msg);
					}
				}
			}
		}

		/// <summary>
		/// Extract a specific page from a TIF file
		/// </summary>
		/// <remarks>
		/// A multipage tiff image/document has more than 1 image/frame. We will need to import those images/frames individually
		/// </remarks>
		private Bitmap ExtractSpecificTifPage(ref Bitmap bm, short frameIndex)
		{
			// Selects the requested page on the multipage bitmap and re-encodes it through TIFF
			// into a memory stream, giving a separate bitmap of just that page. SelectActiveFrame
			// changes the source bitmap's active page, so calls must not interleave on the same
			// bitmap. Any failure is traced and returns null, which the caller skips.
			Bitmap extractedImage = null;
			try
			{
				bm.SelectActiveFrame(FrameDimension.Page, frameIndex);

				// ------------------------------------------------------------------------------
				// Slow down RAM usage and speed up treatment by using another MemoryStream which
				// compresses the Tif. Due to overwhelming RAM usage caused when working on our
				// bitmaps in atomic mode (rotate, crop etc.)
				var ms = new MemoryStream();
				ScanToPDFPage.SaveToTiffFormat(bm, ms);
				// The memory stream stays open because a Bitmap built from a stream needs that
				// stream for its whole lifetime.
				extractedImage = new Bitmap(ms);
				// ------------------------------------------------------------------------------
			}
			catch (System.Runtime.InteropServices.ExternalException extEx)
			{
				if (TraceSwitch.TraceError)
				{
					WriteLine("Image frame extraction exception: " + extEx.Message);
				}
			}
			catch (Exception ex)
			{
				if (TraceSwitch.TraceError)
				{
					WriteLine("Image frame extraction exception: " + ex.Message);
				}
			}
			return extractedImage;
		}

		/// <summary>
		/// Wraps one bitmap as a single page, records its source path and frame for tracing, and
		/// passes it to ImportBitmap on the calling thread. Generated pages pass a null path, and
		/// pages with no frame index pass -1.
		/// </summary>
		public void TriggerBitmapImport(Bitmap bitmap, string importFile, int importFrame)
		{
			ScanToPDFPage singlePageDoc = new ScanToPDFPage(bitmap, false);
			singlePageDoc.ImportFilePath = importFile; // Trace file & frame where page was captured
			singlePageDoc.ImportFrame = importFrame;
			ImportBitmap(this, new ImageEventArgs(scanToPDFCore, singlePageDoc));
		}
		/// <summary>
		/// A twainui command-line value of "0" hides the device dialog and "1" shows it; any other
		/// value, or no value, defers to the ShowDeviceUI preference. If the value is not a string,
		/// the cast throws and show stays true.
		/// </summary>
		private bool StartDeviceUI
		{
			get
			{
				bool show = true;
				object cmdOption = StaticCommandLineArguments["twainui"];
				if (cmdOption == null)
				{
					cmdOption = String.Empty;
				}
				try
				{
					if ((string)cmdOption == "0")
					{
						show = false;
					}
					else if ((string)cmdOption == "1")
					{
						show = true;
					}
					else
					{
						show = UserPreferences.CapturePreferences.ShowDeviceUI;
					}
				}
				// ReSharper disable once EmptyGeneralCatchClause
				catch
				{
					// NOP
				}
				return show;
			}
		}

		private void PositionMainPanel()
		{
			// Anchoring is cleared while the bounds are set and restored afterwards.
			mainSplitContainer.Anchor = AnchorStyles.None;
			mainSplitContainer.Top = toolBar.Top + toolBar.Height + 5;
			mainSplitContainer.Left = ClientRectangle.Left;
			mainSplitContainer.Width = ClientRectangle.Width;
			// The panel spans the client width from 5 pixels below the toolbar down to the status
			// strip. Example: a 600-pixel client with a 30-pixel toolbar at 0 and a 22-pixel strip
			// gives top 35 and height 543.
			mainSplitContainer.Height = ClientRectangle.Height - mainSplitContainer.Top - statusStrip.Height;
			mainSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		public void ShowToolBarButton(string buttonName, bool flag)
		{
			// Unknown names are ignored, since the lookup returns null for them.
			ToolStripItem tbi = GetToolBarButton(buttonName);
			if (tbi != null)
			{
				tbi.Visible = flag;
			}
		}

		public void EnableToolBarButton(string buttonName, bool flag)
		{
			ToolStripItem tbi = GetToolBarButton(buttonName);
			if (tbi != null)
			{
				tbi.Enabled = flag;
			}
		}

		/// <summary>
		/// The keyed lookup matches an item's Name; any exception is swallowed and null is
		/// returned.
		/// </summary>
		private ToolStripItem GetToolBarButton(string buttonName)
		{
			ToolStripItem tbiScan = null;
			try
			{
				tbiScan = toolBar.Items[buttonName];
			}
			catch
			{
			}
			return tbiScan;
		}

		private void toolBar_ButtonClick(object sender, ToolStripItemClickedEventArgs e)
		{
			string buttonName = e.ClickedItem.Name;
			// Clicks on the Scan and Save buttons are excluded, so they do not reach ButtonClick
			// through this handler.
			if ((buttonName != "tbScanButton") && (buttonName != "tbSaveButton"))
			{
				ButtonClick(this, new ButtonClickEventArgs(scanToPDFCore, buttonName));
			}
		}
		private void SplitButtonClick(object sender, EventArgs e)
		{
			// The sender's Name is used as the command, so the sender must be a ToolStripItem or
			// the cast throws.
			ButtonClick(this, new ButtonClickEventArgs(scanToPDFCore, ((ToolStripItem)sender).Name));
		}

		public ImageList ToolBarImages
		{
			get;
			set;
		}

		public void QueueCommand(string commandName)
		{
			QueueButtonClick(commandName);
		}

		/// <summary>
		/// ButtonClick runs synchronously on the calling thread through DynamicInvoke, before this
		/// method returns. Exceptions, which DynamicInvoke wraps in TargetInvocationException, are
		/// swallowed, so a failing command does not reach the caller.
		/// </summary>
		public void QueueButtonClick(string buttonName)
		{
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine("QueueButtonClick: " + buttonName);
			}
			
			try
			{
				var methodArgs = new ButtonClickEventArgs(scanToPDFCore, buttonName);
				// ReSharper disable once RedundantDelegateCreation
				new EventHandler<ButtonClickEventArgs>(ButtonClick).DynamicInvoke(new object[] { this, methodArgs });
			}
			catch
			{
			}
		}

		/// <summary>
		/// Raises the ScanToPDF.Plugin.ScanToPDFEventArg.Button event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="evArgs"></param>
		/// 
		/// <remarks>Handles many major commands from UI or other app parts. Lots of important stuff here.</remarks>
		private void ButtonClick(object sender, ButtonClickEventArgs evArgs)
		{
			// The plugin sees every command first and can veto it by setting Cancel.
			TriggerPlugInEvent("plugInButtonClick", plugInButtonHandler, evArgs, EventTriggerId.ButtonClick);
			if (evArgs.Cancel)
			{
				return;
			}
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine("ButtonClick: " + evArgs.ButtonName);
			}

			// Commands that can start a new batch --------------------------------------------

			// n.b. do not call Scan commands with EventTriggerId.WaitBeforeCaptureComplete
			// scanning is async and completion is harnessed by code managing a scan event queue
			if ((evArgs.ButtonName == "tbScanButton") || (evArgs.ButtonName == "tbScanAndSend"))
			{
				// captureProperties.Set receives true only for tbScanAndSend; every other scan
				// command passes false.
				captureProperties.Set(evArgs.ButtonName == "tbScanAndSend");
				// DefaultScanIsDevice chooses between device capture and file or plugin import.
				Scan(DefaultScanIsDevice ? CaptureMode.Device : CaptureMode.ImportFromFileOrPlugIn);
			}
			else if (evArgs.ButtonName == "tbScanFromSelectedDevice")
			{
				captureProperties.Set(false);
				Scan();
			}
			else if (evArgs.ButtonName == "tbScanFromFolder")
			{
				captureProperties.Set(false);
				Scan(CaptureMode.ImportFromFolder);
			}
			else if (evArgs.ButtonName == "tbImportSingleFile")
			{
				captureProperties.Set(false);
				Scan(CaptureMode.ImportSingleFile);
			}
			else if (evArgs.ButtonName == "tbClearButton")
			{
				ClearBatchCommand();
			}
			// Save commands ------------------------------------------------------------------
			else if ((evArgs.ButtonName == "tbSaveButton") || (evArgs.ButtonName == "tbSaveOpButton") || (evArgs.ButtonName == "tbSendOnlyButton"))
			{	// Save As ... 
				// Send-only also applies when the current batch was started with scan-and-send.
				doOnlySend = (evArgs.ButtonName == "tbSendOnlyButton") || captureProperties.ScanAndSend;
				// A timeout of zero waits with no limit until the state is Idle, processing
				// messages meanwhile.
				WaitUntilApplicationIsIdleOrTimeOut(0);

				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(string.Format("Created ActiveOutputDocument with {0} pages", CapturedPageCollection.Count));
				}

				// Each save run starts with a fresh collection of saved documents.
				DocumentSavedCollection = new ScanToPDFDocumentCollection(scanToPDFCore);

				// The state is Save while plugins run; a cancel from the start-of-save event
				// resets it to Idle before anything is written.
				CurrentApplicationState = ApplicationState.Save;
				StartOfSaveBatchEventArgs eventArgs = new StartOfSaveBatchEventArgs(scanToPDFCore, CapturedPageCollection);
				TriggerPlugInEvent("plugInStartOfSaveBatch", plugInStartOfSaveHandler, eventArgs, EventTriggerId.StartOfSaveBatch);
				if (eventArgs.Cancel)
				{
					CurrentApplicationState = ApplicationState.Idle;
					return;
				}

				// Save to disk
				SavePDFGroupOfPages(false, false);
			}
			else if (evArgs.ButtonName == "tbShowDeviceUI")
			{
				ToggleDeviceUIFlag();
			}
			else if (evArgs.ButtonName == "tbShowMailUI")
			{
				ToggleMailUIFlag();
			}	
			else if (evArgs.ButtonName == "CaptureComplete")
			{
				// Lets the capture-complete step be triggered as a command.
				CaptureCompleted(this, new ScanToPDFBaseEventArgs(scanToPDFCore));
			}
			// Main Commands that don't start an operation ------------------------------------------------------
			else if (evArgs.ButtonName == "tbExit")
			{
				// Both exit commands take the same path here.
				ExitApplication();
			}
			else if (evArgs.ButtonName == "tbSilentExit")
			{
				ExitApplication();
			}
			else if (evArgs.ButtonName == "tbLoopSave")
			{
				// Waits for idle, then saves any pending pages. With no pages, it clears the
				// viewer and, if terminateaftersave is set, queues an exit; an absent argument
				// converts to false.
				WaitUntilApplicationIsIdleOrTimeOut(0);
				if (CapturedPageCollection.Count > 0)
				{
					SavePDFGroupOfPages(false,false);
				}
				else
				{
					AssignViewerToPage(null);
					if (Convert.ToBoolean(StaticCommandLineArguments["terminateaftersave"]))
					{
						QueueButtonClick("tbExit");
					}
				}
			}
			else if (evArgs.ButtonName == "GetActivationKey")
			{
				try
				{
					// Errors from loading the licence are swallowed so the command does not throw
					// to its caller.
					LoadScanToPDFLicence(EventTriggerId.GetActivationKey);
				}
				// ReSharper disable once EmptyGeneralCatchClause
				catch
				{
				}
			}
		}

		/// <summary>
		/// Busy-waits on the calling thread, pumping window messages so that handlers can change
		/// the state. A value of zero or less waits without limit; otherwise it returns false once
		/// more than that many seconds pass without reaching Idle. Example: with 5, a state still
		/// at Save after 5.1 s ends the wait with false.
		/// </summary>
		public bool WaitUntilApplicationIsIdleOrTimeOut(int seconds)
		{
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine(string.Format("WaitUntilApplicationIsIdleOrTimeOut (State is {0})", CurrentApplicationState));
			}

			if (CurrentApplicationState == ApplicationState.Idle)
			{
				return true;
			}

			DateTime st = DateTime.Now;
			bool timeOut = false;
			while ((CurrentApplicationState != ApplicationState.Idle) && (timeOut == false))
			{
				if (TraceSwitch.TraceVerbose)
				{
					WriteLine(string.Format("WaitUntilApplicationIsIdleOrTimeOut Loop... (State is {0})", CurrentApplicationState));
				}

				Application.DoEvents();
				if (CurrentApplicationState == ApplicationState.Idle)
				{
					return true;
				}
				if (seconds > 0)
				{
					TimeSpan span = DateTime.Now - st;
					timeOut = (span.TotalSeconds > seconds);
				}
			}
			return (timeOut == false);
		}

		public void SetStatusBarMessage(string msg)
		{
			try
			{
				// Each call pushes the text it replaces; RestorePreviousStatusBarMessage pops one
				// level back.
				statusBarMessages.Push(statusStripMessage.Text);
				statusStripMessage.Text = msg;
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch
			{
			}
		}
		private void RestorePreviousStatusBarMessage()
		{
			string oldMsg = string.Empty;
			// With an empty stack the status text becomes empty.
			if (statusBarMessages.Count > 0)
			{
				oldMsg = statusBarMessages.Pop();
			}
			statusStripMessage.Text = oldMsg;
		}
		private void ClearStatusMessages()
		{
			// Only the saved history is cleared; the text currently shown stays.
			statusBarMessages.Clear();
		}

		public void InitializeProgressBar(int width, int minimum, int maximum, int step, int initialValue)
		{
			// Bounds are set before Value, because a value outside Minimum..Maximum makes the
			// setter throw.
			statusStripProgressBar.Minimum = minimum;
			statusStripProgressBar.Maximum = maximum;
			statusStripProgressBar.Step = step;
			statusStripProgressBar.Value = initialValue;
			statusStripProgressBar.Visible = true;
		}
		public void ClearProgressBar()
		{
			statusStripProgressBar.Visible = false;
		}

		/// <summary>
		/// Maps plugin progress actions onto the status strip. Start and ChangeBounds reset the
		/// bar's range and show the message, Progress moves the bar, and End hides the bar, drops
		/// saved messages and blanks the text. Other actions are ignored. It updates controls
		/// directly, so it must run on the UI thread.
		/// </summary>
		public void PlugInWaitUntilIdleProgress(object sender, PDFProgressEventArgs e)
		{
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine(string.Format("PlugInWaitUntilIdleProgress delegate callback ...{0}", e.Action));
			}
			switch (e.Action)
			{
				case PDFProgressEventArgs.ActionType.Progress:
					statusStripProgressBar.Value = e.currentValue;
					SetProgressMessage(e);
					break;
				case PDFProgressEventArgs.ActionType.ChangeBounds:
					InitializeProgressBar(200, e.minValue, e.maxValue, e.step, e.currentValue);
					SetProgressMessage(e);
					break;
				case PDFProgressEventArgs.ActionType.Start:
					InitializeProgressBar(200, e.minValue, e.maxValue, e.step, e.currentValue);
					SetProgressMessage(e);
					break;
				case PDFProgressEventArgs.ActionType.End:
					ClearProgressBar();
					ClearStatusMessages();
					ScanToPDFUI.SetStatusBarMessage(string.Empty);
					break;
			}
		}

		private void SetProgressMessage(PDFProgressEventArgs e)
		{
			// The message is used as a format string with the percentage as {0}: "Saving {0}%"
			// with 40 shows "Saving 40%". A message that is not a valid format, such as one with a
			// stray brace, is shown unformatted, and an empty message leaves the status unchanged.
			string msg = e.Message;
			if (!string.IsNullOrEmpty(msg))
			{
				try
				{
					msg = string.Format(e.Message, e.percent);
				}
				// ReSharper disable once EmptyGeneralCatchClause
				catch
				{
				}
				ScanToPDFUI.SetStatusBarMessage(msg);
			}
		}

		#region TWAIN helper functions
		/// <summary>
		/// Shows the TWAIN device selection dialog, owned by the main window, and makes the chosen
		/// device the capture source only when the dialog returns true.
		/// </summary>
		private void SelectTwainSource()
		{
			var ice = ImageCaptureEngine;

			// this forces re-enumeration of TWAIN drivers if explicitly requested by user.
			if (Vallator.Capture.TWAINManager.SelectDeviceWithUI(ScanToPDFUI.IWin32Window.Handle))
				scanToPDFCore.SetCaptureSource(Vallator.Capture.TWAINManager.SelectedDevice);
		}
		#endregion TWAIN helper functions
		/// <summary>
		/// Collects garbage, then waits for finalizers, logging the working set before and after.
		/// With doEvents it also pumps messages, so in that case it must be called on the UI
		/// thread.
		/// </summary>
		private void ForceGarbageCollection(string debugString, bool doEvents)
		{
			LogMemoryUsage(debugString + " before GC=");
			GC.Collect();
			GC.WaitForPendingFinalizers();
			if (doEvents)
			{
				Application.DoEvents();
			}
			LogMemoryUsage(debugString + " after GC=");
		}
		private void LogMemoryUsage(string msgString)
		{
			if (TraceSwitch.TraceVerbose)
			{
				// The integer division happens before the conversion to float, so whole megabytes
				// are logged: 157,286,400 bytes logs 150.00.
				float ws = Environment.WorkingSet / (1024L * 1024L);
				WriteLine(msgString + ws.ToString("F") + " Mb");
			}
		}

		/// <summary>
		/// Allow user to select a WIA device with UI windows.
		/// </summary>
		private void SelectWiaSource()
		{
			// The capture engine switches to WIA only when a device was selected; cancelling keeps
			// the current engine.
			if (scanToPDFCore.SelectWiaSource())
			{
				ImageCaptureEngine = ImageCaptureEngine.WIA;
			}
		}

		#region WIA Events Handlers
		private void WIA_DeviceConnected(object sender, WiaEventArgs e)
		{
			// Connect and disconnect both re-evaluate the WIA menu from the current device count.
			EnableWIA("WIA_DeviceConnected");
		}

		private void WIA_DeviceDisconnected(object sender, WiaEventArgs e)
		{
			EnableWIA("WIA_DeviceDisconnected");
		}

		private void WIA_DeviceSelected(object sender, WiaEventArgs e)
		{
		}

		private void WIA_DeviceReleased(object sender, WiaEventArgs e)
		{
		}

		private void WIA_PageScanned(object sender, WiaEventArgs e)
		{
			// Each scanned page is passed on as a Bitmap, tagged with this event name.
			PageCapturedFromDevice((Bitmap)e.ScanImage, "WIA_PageScanned");
		}
		private void WIA_BatchComplete(object sender, WiaEventArgs e)
		{
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine("(BatchComplete) EndScanBatch();");
			}

			// Batch completion may arrive off the UI thread; Invoke runs EndScanBatch on the UI
			// thread and blocks until it finishes.
			if (InvokeRequired)
			{
				Invoke(new Action(EndScanBatch));
			}
			else
			{
				EndScanBatch();
			}
		}
		private void EnableWIA(string eventName)
		{
			var devCount = wiaCtrl.DeviceCount;
			// The menu is enabled when at least one WIA device is present.
			var enable = (devCount > 0);
			if (TraceSwitch.TraceVerbose)
			{
				WriteLine(string.Format("({0}) Devicecount={1} enabled={2}", eventName, devCount, enable));
			}
			// ReSharper disable once PossibleNullReferenceException
			menuSelWIADevice.Enabled = enable;
		}
		#endregion
	}
}
