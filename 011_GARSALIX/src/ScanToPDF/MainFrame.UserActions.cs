/*
 * Takes pages captured from a device or file and handles the menus, context menu, keys, drag and
 * drop and resizing of the thumbnail list, and deletes, rotates, saves or clears captured pages.
 * Each page lives in two parallel sequences, the thumbnail list box items and
 * CapturedPageCollection, and every removal or move keeps their indices aligned. Most menu clicks
 * are routed through ButtonClick with a toolbar button name, so menu and toolbar share one path.
 * Deletion, clearing, context-menu building, drag-drop and tooltips raise plug-in events through
 * TriggerPlugInEvent, and a plug-in can cancel deletion, clearing or the menu. Insert and replace
 * commands first set captureProperties, which the right-click handler filled with the clicked
 * item, and then call Scan.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Security.Permissions;
using System.Runtime.Serialization.Formatters.Binary;
using ScanToPDF.Plugin;
using ScanToPDF.Core;
using Vallator.Win32;
using Vallator.Gui;
using Vallator.Gui.ThumbnailListBox;
using Vallator.Core;
using Vallator.Core.Localisation;
using Vallator.Core.Serialization;

#pragma warning disable 1591

namespace ScanToPDF
{
    public partial class MainFrame : Form
    {

		#region Host Application Event Handlers
private void PageCapturedFromDevice(System.Drawing.Bitmap bitmap,  string eventLogString)
{
	// Memory use is logged with the caller's event string as a tag, so each capture source can be
	// told apart in the log.
	LogMemoryUsage(string.Format("[{0}] Mem=",eventLogString));
			//	preprocess image 	- whether it be from WIA, TWAIN or a file
			
				if(TraceSwitch.TraceInfo)WriteLine(string.Format("PreprocessImage -> w={0}, h={1}, hres={2}, vres={3}",bitmap.Width,bitmap.Height,bitmap.HorizontalResolution,bitmap.VerticalResolution));
				
			//	image has been 	scanned 	successfully so log image resolution
			
				object o=this.CommandLineArguments["pageresolutionoverride"];
				
				// The override applies only when the command-line argument exists and is a string;
				// otherwise the bitmap keeps the resolution the device or file gave it.
				if(o!=null&& bitmap!=null && o is string)
				{
					// Defaults to the bitmap's own horizontal resolution, so a value that will not
					// parse still leaves equal horizontal and vertical resolutions after
					// SetResolution; for example "150" gives 150 x 150.
					float pageResolution=bitmap.HorizontalResolution;
					
					try
					{
						pageResolution=float.Parse(o as string);
					}
					catch
					{
					}
					
					//	command line override of the capture resolution
					
						bitmap.SetResolution(pageResolution,pageResolution);
							
						if(TraceSwitch.TraceInfo)WriteLine(string.Format("pageresolutionoverride={0} -> w={1}, h={2}, hres={3}, vres={4}",pageResolution,bitmap.Width,bitmap.Height,bitmap.HorizontalResolution,bitmap.VerticalResolution));
					
				}
				
			// The static backgroundDibs flag chooses between queuing the bitmap for asynchronous
			// processing and wrapping it in a page and raising ScannedImage at once.
			if(ScanToPDF.Core.ScanToPDFStaticCore.backgroundDibs)
				{
				
					// The counter is incremented before use, so each queued bitmap is passed a
					// position one higher than the one before it.
					this.scannedDibListPosition++;		// 	Image Id
			
				//	deposit the image in the ScanToPDFPage headed up list

					this.AddBitmapFormAsyncProcess(bitmap,scannedDibListPosition);

				}
				else
				
				{
				//	send on notification of completion of acquisition
				ScanToPDFPage page=new ScanToPDFPage(bitmap,false);
				// The page is created with false as its second argument and handed to ScannedImage
				// subscribers together with the core.
				ScannedImage(this,new ImageEventArgs(scanToPDFCore,page));
				
				}
				
}
#endregion

		#region UIAndUA Event Handlers
		void menuExit_Click(object sender, EventArgs e)
		{
					// Menu exit takes the same route as any other request to leave the
					// application.
					ExitApplication();
		}
		void menuItemSelSrc_Click(object sender, EventArgs e)
		{
			
			// The engine is reset first, and source selection only runs if the engine is a TWAIN
			// engine after that reset.
			ResetToDefaultTwainEngine();
			
			if(ScanEngineIsTwainEngine)SelectTwainSource();
			
		}
		void menuSelWIADevice_Click(object sender, EventArgs e)
		{
			
			SelectWiaSource();
		}
		void menuScan_Click(object sender, EventArgs e)
		{

			// Menu commands raise the same ButtonClick event as the toolbar, naming the toolbar
			// button, so the toolbar's handling is reused.
			ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbScanFromSelectedDevice"));
		}
		void menuImportFromFolder_Click(object sender, EventArgs e)
		{
				ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbScanFromFolder"));
		}
		void menuImportSingleFile_Click(object sender, EventArgs e)
		{	
			
			ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbImportSingleFile"));

		}
		void menuShowDeviceUI_Click(object sender, EventArgs e)
		{
				ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbShowDeviceUI"));
		}
		void menuShowMailUI_Click(object sender, EventArgs e)
		{
		ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbShowMailUI"));
		}
		void menuSave_Click(object sender, EventArgs e)
		{
			
			ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbSaveButton"));
		}
		void menuSend_Click(object sender, EventArgs e)
		{
				ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbSendOnlyButton"));
		}
		void menuOpenSaveFolder_Click(object sender, EventArgs e)
		{
			// Opens the default save folder or the last one used.
			OpenDefaultOrLastSaveFolder();
		}
		void menuViewLastSavedFile_Click(object sender, EventArgs e)
		{
			
			// Passes true to ViewLastSavedFile.
			ViewLastSavedFile(true);
		}
		void menuClear_Click(object sender, EventArgs e)
		{
		
		ButtonClick(this,new ButtonClickEventArgs(scanToPDFCore,"tbClearButton"));
		}
		void menuShowHelp_Click(object sender, EventArgs e)
		{
			// Help opens at its table of contents and only when a help file name is set; otherwise
			// the click does nothing.
			if(!string.IsNullOrEmpty(HelpFileName))
			Help.ShowHelp(this, HelpFileName, HelpNavigator.TableOfContents);
		}
		void menuActivateLicences_Click(object sender, EventArgs e)
		{
			ActivateLicences();
		}
		
		void menuAbout_Click(object sender, EventArgs e)
		{
			// An empty message is passed; ShowAbout does not use it.
			ShowAbout(string.Empty);
		}
		void menuOptions_Click(object sender, EventArgs e)
		{

				//	launch options form
				
				try
				{
					// The using block disposes the modal options form when it closes; construction
					// or display exceptions are caught and logged only when error tracing is on.
					using(OptionsForm form=new OptionsForm(this,this.SettingsUpdatable,this.UserPreferences,this.plugInParametersManagementHandler))
						form.ShowDialog(this);
				}
				catch(Exception ex)
				{
					if(TraceSwitch.TraceError)WriteLine("Exception constructing OptionsForm "+ ex.Message);
				}
				
		}
		
		#endregion  
		#region Event Subscriptions
		//======================================
		//	Event Handlers
		//======================================
		
		void ParametersManagementHandler(object sender, ParametersManagementEventArgs e)
		{

			// 	signals that a settings save was requested
			
				if(e.EventTriggerId==EventTriggerId.ParametersChange && sender is OptionsForm)
				{
			
					// Only a parameter change raised by the options form does this: a new
					// ImportSourceDefinition is built from the saved preferences and the
					// save-options definition is cleared.
					this._ImportSourceDefinition=new  ImportSourceDefinition(UserPreferences.CapturePreferences.ImportSourceDefinition);
					_SaveOptionsDefinition=null;
				
					// Settings are saved before the mail UI flag, file-drop permission,
					// command-line values and JPEG quality are refreshed from the preferences.
					scanToPDFCore.SaveSettings();
			
				this.MailUI=UserPreferences.CapturePreferences.LaunchMailClient;
			
				capturedPagesthumbnailList.AllowDropFile=this.UserPreferences.CapturePreferences.AllowImageFileDrop;
				
				//	reload default settings in combos and relevant objects as necessary
					ReloadCommandLinesValues(false);
					
					// JPEG quality is set through a static method, so it applies to every
					// ScanToPDFDocument and not only to one instance.
					ScanToPDFDocument.SetJpegQuality(UserPreferences.CapturePreferences.JpegQuality);					
				}
				
		}
		
		

		#endregion

		#region Context Menu

		#region Build
		/// <summary>
		/// The menu items are made once, with empty text, and kept in fields so each right-click
		/// menu reuses them; the replace and insert entries are parents of three sub-items each,
		/// for scan, single file and folder.
		/// </summary>
		void CreateContextMenuItems()
		{
			miDeleteImages=new ToolStripMenuItem(string.Empty,null,this.DeleteImages);
			miSaveImages=new ToolStripMenuItem(string.Empty,null,this.SaveImages);
			miSaveImagesRetain=new ToolStripMenuItem(string.Empty,null,this.SaveImagesRetain);
			miSelectAllPages=new ToolStripMenuItem(string.Empty,null,this.SelectAllImages);
			miClearSelection=new ToolStripMenuItem(string.Empty,null,this.DeselectAllImages);
			miRotateAntiClockwise=new ToolStripMenuItem(string.Empty,null,this.ImageRotateAntiClockwise);
			miRotateClockwise=new ToolStripMenuItem(string.Empty,null,this.ImageRotateClockwise);
			miReplacePage=new ToolStripMenuItem(string.Empty);
			miCaptureReplacePageScan=new ToolStripMenuItem(string.Empty,null,this.CaptureReplacePageScan);
			miCaptureReplacePageImportSingleFile=new ToolStripMenuItem(string.Empty,null,this.CaptureReplacePageImportFromFile);
			miCaptureReplacePageFromFolder=new ToolStripMenuItem(string.Empty,null,this.CaptureReplacePageImportFromFolder);
			miReplacePage.DropDownItems.AddRange(new ToolStripItem[]{miCaptureReplacePageScan,miCaptureReplacePageImportSingleFile,miCaptureReplacePageFromFolder});
			miCaptureInsertImages=new ToolStripMenuItem(string.Empty);
			miCaptureInsertImagesScan=new ToolStripMenuItem(string.Empty,null,this.CaptureInsertImagesScan);
			miCaptureInsertImagesImportSingleFile=new ToolStripMenuItem(string.Empty,null,this.CaptureInsertImagesImportFromFile);
			miCaptureInsertImagesImportFromFolder=new ToolStripMenuItem(string.Empty,null,this.CaptureInsertImagesImportFromFolder);
			miCaptureInsertImages.DropDownItems.AddRange(new ToolStripItem[]{miCaptureInsertImagesScan,miCaptureInsertImagesImportSingleFile,miCaptureInsertImagesImportFromFolder});
			// Opening and closing the insert submenu draws and erases a hover bar at the point of
			// the last right-click, marking where new pages will go.
			miCaptureInsertImages.DropDownClosed+=new EventHandler(miCaptureInsertImages_DropDownClosed);
			miCaptureInsertImages.DropDownOpened+=new EventHandler(miCaptureInsertImages_DropDownOpened);
			
		}	
		/// <summary>
		/// Enables items by the selection count, picks the item set for e-mail or save mode, and
		/// lets plug-ins change or cancel the menu; false means no menu is shown.
		/// </summary>
		bool CustomiseContextMenu(ListClickEventArgs e,out ContextMenuStrip contextMenu)
		{

			//	all image selected implies all selected which may mean none to delete etc
			int noSelected=this.capturedPagesthumbnailList.SelectedItems.Count;
			
			// Select-all is disabled when the count equals the item count, e.g. 3 of 3 selected,
			// and also for an empty list, where 0 equals 0.
			this.miSelectAllPages.Enabled=(noSelected!=this.capturedPagesthumbnailList.Items.Count);
			
			this.miClearSelection.Enabled=noSelected>0;
			this.miSaveImages.Enabled=noSelected>0;
			this.miSaveImagesRetain.Enabled=noSelected>0;
			this.miDeleteImages.Enabled=noSelected>0;
			// Replace needs exactly one selected page; insert, save, delete and rotate need at
			// least one.
			this.miReplacePage.Enabled=noSelected==1;
			this.miCaptureInsertImages.Enabled=noSelected>0;
			this.miRotateClockwise.Enabled=noSelected>0;
			this.miRotateAntiClockwise.Enabled=noSelected>0;
			
			contextMenu=new ContextMenuStrip();
			//	create context menu
			ToolStripItem[] arrTIContextMenuItems=null;
			
			// In scan-to-email mode the two save items are left out of the menu.
			if(IsScanToEmail)
				arrTIContextMenuItems=new ToolStripItem[]{miSelectAllPages
																						,miClearSelection
																						,new ToolStripSeparator()
	                                                                                    ,miDeleteImages
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,miRotateClockwise
	                                                                                    ,miRotateAntiClockwise
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,miCaptureInsertImages
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,pictureViewer.ZoomMenuItem};
			else
				arrTIContextMenuItems=new ToolStripItem[]{miSelectAllPages
																						,miClearSelection
																						,new ToolStripSeparator()
																						,miSaveImages
																						,miSaveImagesRetain
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,miDeleteImages
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,miRotateClockwise
	                                                                                    ,miRotateAntiClockwise
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,miCaptureInsertImages
	                                                                                    ,new ToolStripSeparator()
	                                                                                    ,pictureViewer.ZoomMenuItem};
	                                                                                    

			// The items are shared by every menu built here: each leaves the last one first (Mono
			// draws an item still held by a closed menu blank).
			foreach(ToolStripItem item in arrTIContextMenuItems)if(item.Owner!=null)item.Owner.Items.Remove(item);
			// A new ContextMenuStrip is built on each right-click, but the items added to it are
			// the same field instances each time.
			contextMenu.Items.AddRange(arrTIContextMenuItems);

	                                                                                    
	         BuildContextMenuEventArgs e1=new BuildContextMenuEventArgs(scanToPDFCore,e.Page,contextMenu);                                                                       
			// Plug-ins get the clicked page and the built menu and may add to it; setting Cancel
			// stops the menu from being shown.
			this.TriggerPlugInEvent("plugInBuildThumbnailMenu",this.plugInBuildThumbnailMenuHandler,e1,EventTriggerId.BuildThumbmailMenu);
			
			return !e1.Cancel;
		}
		#endregion
		
		#region Actions
		void DeleteImages(object sender,EventArgs e)
		{


			// The No button is the default, so pressing Enter does not delete.
			string msg=Localiser.ResourceString("MessageBox.DeleteImagesQuestion.Text");
			
			DialogResult dr=System.Windows.Forms.MessageBox.Show(this,msg,Localiser.ResourceString("MessageBox.DeleteImageQuestion.Caption"),MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			
			if(dr==DialogResult.Yes)
			{
				// Deleting shifts later items down one place. The index is therefore advanced only
				// past unselected items, so every selected item is visited once. The selection is
				// taken first: a removal may clear the list's selection (Mono does).
				List<ScanToPDFPage> selectedPages=GetSelectedPages();
				// Example: A,B,C,D with B and C selected. A is kept and position becomes 1; B is
				// deleted and C moves to 1, is deleted, and D moves to 1; D is kept, position
				// becomes 2 and equals the count of 2, ending the loop.
				int position=0;
				//	delete page
				do
				{
					
					if(selectedPages.Contains(GetPageFromThumbnailsListItem(position)))
					{
						
						// A plug-in cancelling one deletion stops the loop, leaving the remaining
						// selected pages in place.
						if(!DeletePageFromThumbnailListbox(position))break;
						
						//	the next item has moved into this position
						continue;
					}
					position++;
				}
				while(position<this.capturedPagesthumbnailList.Items.Count);

					
				//	if all gone close file at least
					
				if(this.capturedPagesthumbnailList.Items.Count<1)
				{
					//	get rid of zero length file
					ClearTheBatch(null);	
					// Once no pages are left, the batch is cleared and the status bar emptied, and
					// the method returns without setting the Idle state.
					ClearStatusMessages();
					ScanToPDFUI.SetStatusBarMessage(string.Empty);
					return;
					
				}
				
				if(position>this.capturedPagesthumbnailList.Items.Count-1)
				{ //	highest one so get the start
					position=this.capturedPagesthumbnailList.Items.Count-1;

				}
				
				// The status bar shows the new page count.
				SetStatusBarToNumberOfPages();
				
				// Selection-change handling only updates the viewer in the Idle state, so this
				// puts it back into effect after the deletions.
				this.CurrentApplicationState=ApplicationState.Idle;
				
			}


		}
		void miCaptureInsertImages_DropDownOpened(object sender, EventArgs e)
		{
			// The bar marks the insertion point at the spot right-clicked, which
			// scannedPagesListBox_ItemRightClick recorded.
			this.capturedPagesthumbnailList.DrawHoverBar(contextClickPoint,true);
			
		}

		void miCaptureInsertImages_DropDownClosed(object sender, EventArgs e)
		{
			// The bar is erased only when a click point has been recorded.
			if(this.contextClickPoint!=Point.Empty)
				this.capturedPagesthumbnailList.DrawHoverBar(contextClickPoint,false);
		}
		void CaptureInsertImagesScan(object sender,EventArgs e)
		{
			// Insert commands pass false as the second argument to captureProperties.Set, and
			// replace commands pass true; Scan then captures in the given mode.
			this.captureProperties.Set(false,false);

			this.Scan(CaptureMode.Scan);
		}
		void CaptureInsertImagesImportFromFolder(object sender,EventArgs e)
		{
			this.captureProperties.Set(false,false);

			this.Scan(CaptureMode.ImportFromFolder);
		}
		void CaptureInsertImagesImportFromFile(object sender,EventArgs e)
		{
			this.captureProperties.Set(false,false);

			this.Scan(CaptureMode.ImportSingleFile);
		}
		
		void CaptureReplacePageScan(object sender,EventArgs e)
		{
			// Replace is only offered when exactly one page is selected, as set in
			// CustomiseContextMenu.
			this.captureProperties.Set(false,true);
			
			this.Scan(CaptureMode.Scan);
		}
		void CaptureReplacePageImportFromFolder(object sender,EventArgs e)
		{
			this.captureProperties.Set(false,true);

			this.Scan(CaptureMode.ImportFromFolder);
		}
		void CaptureReplacePageImportFromFile(object sender,EventArgs e)
		{
			this.captureProperties.Set(false,true);

			this.Scan(CaptureMode.ImportSingleFile);
		}
		void SaveImages(object sender, EventArgs e)
		{

			// The selected pages become the active output document before saving; the two save
			// commands differ only in the second argument passed to SavePDFGroupOfPages.
			this.ActiveOutputDocument=this.GetSelectedPageCollection();
			
			this.SavePDFGroupOfPages(true,false);
			
		}
		void SaveImagesRetain(object sender, EventArgs e)
		{
			
			this.ActiveOutputDocument=this.GetSelectedPageCollection();
			
			this.SavePDFGroupOfPages(true,true);
	
		}
		void SelectAllImages(object sender, EventArgs e)
		{
			capturedPagesthumbnailList.SelectAll();
		}
		void DeselectAllImages(object sender, EventArgs e)
		{

			capturedPagesthumbnailList.ClearSelected();

		}
		void ImageRotateClockwise(object sender, EventArgs e)
		{
			// The argument is antiClockwise, so false means clockwise.
			this.RotateSelection(false);
		}
		void ImageRotateAntiClockwise(object sender, EventArgs e)
		{
			this.RotateSelection(true);	
		}
		#endregion
		
		#region Image Viewer
		void pictureViewer_ImageDelete(object sender, EventArgs e)
		{
			DeleteImage();
		}
		void pictureViewer_ImageSave(object sender, EventArgs e)
		{
			// Saves only the page at SelectedIndex, through a one-page document.
			this.SaveImageAt(this.capturedPagesthumbnailList.SelectedIndex);
		}
		#endregion
		#endregion
		
		#region Thumbnail List Box
		void scannedPagesListBox_SelectedIndexChanged(object sender, EventArgs e)
		{			
			
			//	we control the calling of this 	manually, otherwise on an undo	it is a 	no 	no
			// 	we call it after the adding or removing is done
			
			 	if(CurrentApplicationState==ApplicationState.Idle)
			 	{
			 	
			 		// The selection change is acted on only in the Idle state; in other states the
			 		// viewer is left as it is.
			 		ScanToPDFPage page=GetPageFromThumbnailsListItem(capturedPagesthumbnailList.SelectedIndex);
			 		//	assign the image carried in the listbox item
			 		AssignViewerToPage(page);
			 	}
		}
		
		
		void scannedPagesListBox_ItemRightClick(object sender, ListClickEventArgs e)
		{
			ContextMenuStrip contextMenu=null;
				
			// The click point and the event arguments are recorded only when the menu is actually
			// shown, so the insert and replace handlers get the item that was right-clicked.
			if(this.CustomiseContextMenu(e,out contextMenu))
			{

				this.contextClickPoint=new Point(e.X,e.Y);
				this.captureProperties.ListClickEventArgs=e;
				contextMenu.Show(this,new Point(e.X,e.Y));
			}
		}
		
		void scannedPagesListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode==Keys.Delete)
			{
				// The Delete key deletes the current page after the same confirmation as the
				// viewer's delete, and the key is marked handled.
				DeleteImage();
				
				e.Handled=true;
			
			}
		}
		
		
		void scannedPagesListBox_FileDrop(object sender, FileDropEventArgs e)
		{
			if(e!=null && e.DropFiles!=null)
			{
				// The state is set to Import before the dropped files are imported at the drop
				// index.
				CurrentApplicationState=ApplicationState.Import;
				this.ImportFileList(e.Index,e.DropFiles);
			}
			
		}
		void scannedPagesListBox_ShowToolTip(object sender, ThumnailListBoxItemToolTipEventArgs e)
		{
			// A tooltip event is raised only when a plug-in has subscribed to it.
			if(this.plugInThumbnailListItemToolTipHandler!=null)
			{
				ImageEventArgs e2=new ImageEventArgs(scanToPDFCore,e.Page);
				
				this.TriggerPlugInEvent("plugInThumbnailListItemToolTip",this.plugInThumbnailListItemToolTipHandler,e2,EventTriggerId.ListBoxItemToolTip);
				
			}
		}
		void scannedPagesListBox_Resize(object sender, EventArgs e)
		{
			
				// Thumbnails are rebuilt only when the list is not empty and its width differs
				// from the last recorded width, so a resize of height alone does nothing.
				if(this.capturedPagesthumbnailList.Items.Count>0 && this.capturedPagesthumbnailList.Width!=this.prevscannedFilesListBoxWidth)
				{
					
					this.prevscannedFilesListBoxWidth=this.capturedPagesthumbnailList.Width;
					
					// and reformat thumbnails
					
					for(int i=0;i<this.capturedPagesthumbnailList.Items.Count;i++)
					{
						// List index i and collection index i refer to the same page, because the
						// two sequences are kept aligned.
						ScanToPDFPage page=this.CapturedPageCollection[i];
						
						if(page!=null)
						{	
							try
							{
							// Each thumbnail is regenerated from the page's file on the thread
							// pool, at the list's current maximum thumbnail size; a failure to
							// queue one is ignored and the rest still go ahead.
							System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(RefreshThumbnailCallBack),new ThumbnailWorkTask(capturedPagesthumbnailList,i,page.FilePath,capturedPagesthumbnailList.MaximumThumbNailSize));
							}
							catch
							{	}
						}
					}
					
				}
		}
		
		void scannedPagesListBox_ImageDragDrop(object sender, DragEventArgs e)
		{
			try
			{
				// The drag data is cast to ThumbnailListBoxDragData; a failed cast or any later
				// exception is swallowed, leaving the drop without effect from that point on.
				if(((ThumbnailListBoxDragData)e.Data).numberOfItemsToDrag>0)
				{
					// The collection moves the dragged pages to the drop index, and the viewer
					// then shows the page now at that index.
					CapturedPageCollection.MoveItems(((ThumbnailListBoxDragData)e.Data).draggedIndices,((ThumbnailListBoxDragData)e.Data).indexOfItemUnderMouseToDrop );
					
					
					{	ScanToPDFPage page=this.GetPageFromThumbnailsListItem(((ThumbnailListBoxDragData)e.Data).indexOfItemUnderMouseToDrop);
						//	assign the image carried in the listbox item
					AssignViewerToPage(page);
						// Plug-ins receive that page after a drop, and document-visualisation
						// subscribers receive the whole reordered collection.
						if(this.plugInDragDropImagesHandler!=null)
						{
							DragDropEventArgs e2=new DragDropEventArgs(scanToPDFCore,page);
				
							this.TriggerPlugInEvent("plugInDragDropImages",this.plugInDragDropImagesHandler,e2,EventTriggerId.DragDropImages);
						}
					}
					
					if(this.onDocumentVisualisationHandler!=null)
						this.TriggerPlugInEvent("plugInDocumentVisualisation",this.onDocumentVisualisationHandler,new DocumentBatchEventArgs(scanToPDFCore,this.CapturedPageCollection),EventTriggerId.DragDropImages);
				}
			}
			catch{}
		}
		
		#endregion
		#region Support Routines
		/// <summary>
		/// Email mode hides the save menu, save button, save-folder and last-file menus and
		/// disables tbSaveOpButton and tbSendOnlyButton; the mail UI button is hidden in email
		/// mode, and outside email mode its visibility is left as it is.
		/// </summary>
		void ActOnScanToEMailUI()
		{
			bool isEmailUI=IsScanToEmail;
			
			this.menuSave.Visible=this.tbSaveButton.Visible=!isEmailUI;
			this.menuOpenSaveFolder.Visible=!isEmailUI;
			this.menuViewLastSavedFile.Visible=!isEmailUI;
			
			this.tbSaveOpButton.Enabled=!isEmailUI;
			this.tbSendOnlyButton.Enabled=!isEmailUI;
			
			if(isEmailUI)
			{
					this.tbShowMailUI.Visible=false;
			}
			
		}

		
		/// <summary>
		/// Drops the reference to the active output document; nothing is disposed here.
		/// </summary>
		void ClearActiveDocument()
		{
			ActiveOutputDocument=null;
			if(TraceSwitch.TraceVerbose)WriteLine("ActiveOutputDocument cleared");
		}
		/// <summary>
		/// Builds a new document from the selected pages, in the order SelectedIndices gives them;
		/// the captured collection itself is left unchanged.
		/// </summary>
		public ScanToPDFDocument GetSelectedPageCollection()
		{
			
			ScanToPDFDocument newPDFFile=CreateEmptyActiveDocument();
			
			foreach(int index in this.capturedPagesthumbnailList.SelectedIndices)
			{	
				//	addlast, i.e. at end of barrel
				newPDFFile.AddLast(this.CapturedPageCollection[index]);
				
				
			}
		
			
			return newPDFFile;
		}
		ScanToPDFDocument CreateEmptyActiveDocument()
		{
			ScanToPDFDocument newDocument=new ScanToPDFDocument();
			return newDocument;
		}
		/// <summary>
		/// When several pages are selected, the one at SelectedIndex is rotated through the
		/// viewer's toolbar so the displayed image turns with it, and the rest are rotated
		/// directly; with one page or none, only the viewer button is used.
		/// </summary>
		void RotateSelection(bool antiClockwise)
		{
			
			if(capturedPagesthumbnailList.SelectedItems.Count >1 )
			{
				int	topIndex=capturedPagesthumbnailList.SelectedIndex;
				
				
				foreach(int index in capturedPagesthumbnailList.SelectedIndices)
				{
					if(topIndex==index)
						pictureViewer.ButtonClick(antiClockwise?"tbRotateAntiClockwise":"tbRotateClockwise");
					else
						RotatePage(index,antiClockwise);
				}

				//	the topIndex may not change? and so nothing refreshed, so..

				this.pictureViewer.Refresh();
			}
			else
				pictureViewer.ButtonClick(antiClockwise?"tbRotateAntiClockwise":"tbRotateClockwise");
					
			
		}
		void RotatePage(int index,bool antiClockwise)
		{
			ScanToPDFPage page=GetPageFromThumbnailsListItem(index);

			// Rotate270FlipNone turns the image 270 degrees clockwise, which is 90 degrees
			// anticlockwise; the thumbnail is then redrawn.
			page.Rotate(antiClockwise?RotateFlipType.Rotate270FlipNone:RotateFlipType.Rotate90FlipNone);
			
			capturedPagesthumbnailList.RefreshItem(index);
		}
		/// <summary>
		/// Run about or licences display without upfront checks on licencing
		/// </summary>
		public void MaintainLicences()
		{
			
			// Passes true to OnStarted and to the about form, where ShowAbout passes false to the
			// form.
			OnStarted(true);
			
			ScanToPDF.AboutForm aboutForm=new AboutForm(this,ScanToPDFLicence,this.PlugInCollection,true);
							
			aboutForm.ShowDialog(this);
		}
		void ShowAbout(string msg)
		{
			
			
			
			// Any splash screen is closed and disposed first, so it is gone before the modal about
			// dialog opens.
			if(splashForm!=null)
			{	splashForm.CloseIt();
				splashForm.Dispose();
				splashForm=null;
			}

			
			ScanToPDF.AboutForm aboutForm=new AboutForm(this,ScanToPDFLicence,this.PlugInCollection,false);
							
			aboutForm.ShowDialog(this);
            

		}
		/// <summary>
		/// Shows folder browser dialog and return directory selected or empty string if none
		/// </summary>
		public string BrowseForFolder(string caption,string tmpFolder)
		{
			// The core asks from its import thread: the dialog belongs to the window's thread.
			if(InvokeRequired) return (string)Invoke((Func<string>)(()=>BrowseForFolder(caption,tmpFolder)));
			// In silent mode no dialog is shown and the result stays empty, just as when the user
			// cancels the dialog.
			string result=string.Empty;
		
			if(!Silent)	// 	i.e. if not running from the command line
			{
			using(FolderBrowserDialog fbd=new FolderBrowserDialog())
			{
				// The dialog opens at the folder the caller gives.
				fbd.SelectedPath=tmpFolder;	
				fbd.Description=caption;
                           
				DialogResult dr=fbd.ShowDialog(this);
	          				
				if(dr==DialogResult.OK)
               		{
               			result=fbd.SelectedPath;
				
               		}
			}
			}
			
			return result;
		}
		
		void SetStatusBarToNumberOfPages()
		{
			int docLength=this.capturedPagesthumbnailList.Items.Count;

			string statusMsg=string.Empty;
			
			// The count picks the resource key: 0 gives NoPages, 1 gives 1Page, and e.g. 5 gives
			// nPages; the count is passed to each key.
			switch(docLength)
			{
				case 0:
					statusMsg= Localiser.ResourceString("StatusBar.NoPages",docLength );	break;
				case 1:
					statusMsg= Localiser.ResourceString("StatusBar.1Page",docLength );	break;
				default:
					statusMsg= Localiser.ResourceString("StatusBar.nPages",docLength );	break;
			}	
			
			ScanToPDFUI.SetStatusBarMessage(statusMsg);
			
		}
		
		void DeleteImage()
		{
			// Deletes the page that GetCurrentPage returns, which can differ from a multi-page
			// selection.
			ScanToPDFPage page=this.GetCurrentPage();
			
			if(page!=null)
			{
			string msg=Localiser.ResourceString("MessageBox.DeleteImageQuestion.Text");
			
			DialogResult dr=System.Windows.Forms.MessageBox.Show(this,msg,Localiser.ResourceString("MessageBox.DeleteImageQuestion.Caption"),MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			
			if(dr==DialogResult.Yes)
			{
				// GetIndexFromScanToPDFPage returns -1 for a page not in the list, and then
				// nothing is deleted.
				int position=GetIndexFromScanToPDFPage(page);
				
				//	remove page and all references
				
				if(position>-1)
				{
					if(!DeletePageFromThumbnailListbox(position))return;
						
					//	if all gone close file at least
						
					if(this.capturedPagesthumbnailList.Items.Count<1)
					{

						ClearTheBatch(null);	
						ClearStatusMessages();
						ScanToPDFUI.SetStatusBarMessage(string.Empty);	
						return;
						
					}
				
						// Deleting the last of 4 pages at position 3 leaves 3 pages, so focus
						// moves back to position 2.
						if(position>this.capturedPagesthumbnailList.Items.Count-1)
						{ //	highest one so get the start
							position=this.capturedPagesthumbnailList.Items.Count-1;

						}
						if(position!=-1)
						{
							// Passing true keeps the item selected after it is scrolled into view.
							SetFocusToThumbnailListBoxItem(position,true);
	
						}

						
						SetStatusBarToNumberOfPages();
						
				}
			
			}
			}
		}

		/// <summary>
		/// removes a page from capturedPagesthumbnailList and CapturePageCollection
		/// (the entry in the thumbnail list-box and the scannedpage itself)
		/// </summary>
		public bool DeletePageFromThumbnailListbox(int position)
		{
			// An out-of-range position deletes nothing, yet the method still calls Actualise and
			// returns true; it returns false only when a plug-in cancels.
			if(position>-1 && position<capturedPagesthumbnailList.Items.Count)
			{

					// remove page and all references
					
					ScanToPDFPage pageToDelete=this.CapturedPageCollection[position];

					//	potentially tell userlibrary controller to remove image
					ImageEventArgs e=new ImageEventArgs(scanToPDFCore,pageToDelete);

					// Plug-ins are told before removal and can cancel it by setting Cancel on the
					// arguments.
					this.TriggerPlugInEvent("plugInDeleteImage",this.plugInDeleteImageHandler,e,EventTriggerId.DeletePage);
					
					if(e.Cancel)return false;
					
					// The page is removed from the collection and the list item at the same index
					// is removed right after, so indices stay aligned.
					this.CapturedPageCollection.Remove(pageToDelete);
							
					this.capturedPagesthumbnailList.Items.RemoveAt(position);
					
					
					if(this.onDocumentVisualisationHandler!=null)
						this.TriggerPlugInEvent("plugInDocumentVisualisation",this.onDocumentVisualisationHandler,new DocumentBatchEventArgs(scanToPDFCore,this.CapturedPageCollection),EventTriggerId.DeletePage);
				}
			
		
		ScanToPDFUI.Actualise();
		return true;
		
		}

		bool SaveImageAt(int position)
		{
			
			// The active output document becomes a new one-page document holding the page at the
			// given position.
			SetOneImageForSaving(position);

			SavePDFGroupOfPages(true,false);
			
			return true;
			
		}
		void SetOneImageForSaving(int position)
		{
			ActiveOutputDocument=CreateEmptyActiveDocument();
			//	addlast, i.e. at end of barrel
			ActiveOutputDocument.AddLast(CapturedPageCollection[position]);
		}
	
		
		/// <summary>
		/// Returns true only when pages exist and the user answers No; an empty batch clears
		/// nothing, asks nothing and returns false, and the state is set to Idle in every case.
		/// </summary>
		bool ClearBatchCommand()
		{
			bool cancelled=false;
			
			if(this.CapturedPageCollection.Count>0)
			{
				
				if(System.Windows.Forms.MessageBox.Show(Localiser.ResourceString("Dialog.ClearBatch.Message"),Localiser.ResourceString("Dialog.ClearBatch.Caption"),MessageBoxButtons.YesNo)==DialogResult.Yes )
				{
					ClearTheBatch(null);
					
				}
				else
				{
					cancelled=true;
				}
			}
			
			this.CurrentApplicationState=ApplicationState.Idle;
			
			return cancelled;
		}
		
		/// <summary>
		/// A null argument clears the whole batch; otherwise only the pages in pagesSaved are
		/// removed. A plug-in may cancel either case.
		/// </summary>
		void ClearTheBatch(ScanToPDFDocument pagesSaved)
		{
			
			DocumentJobEventArgs e=new DocumentJobEventArgs(scanToPDFCore,pagesSaved);
	
			this.TriggerPlugInEvent("plugInClearBatch",this.plugInClearBatchHandler,e,EventTriggerId.ClearBatch);
			
			if(e.Cancel)return;
			
			if(pagesSaved==null)
			{ 
				capturedPagesthumbnailList.Items.Clear();
				CapturedPageCollection.ClearAllPages(true);
				
				AssignViewerToPage(null);
				
				if(theCurrentImage!=null)
				{
					theCurrentImage.Dispose();
					theCurrentImage=null;
				}
				
				
			}
			else
			{
				
				
				
				// When the saved count equals the batch count, the whole batch is treated as saved
				// and cleared as if the argument were null.
				if(pagesSaved.Count==CapturedPageCollection.Count)
				{ 
					
					capturedPagesthumbnailList.Items.Clear();
				
					CapturedPageCollection.ClearAllPages(true);
				
					AssignViewerToPage(null);
				
					if(theCurrentImage!=null)
					{
					theCurrentImage.Dispose();
					theCurrentImage=null;
					}
			
			
				}
				else
				{
					List<ThumbnailListBoxItem> itemsSaved=new List<ThumbnailListBoxItem>();
					
					int noItemsFound=0;
					
					// Matching items are collected first and removed afterwards, so the loop
					// indices do not shift; the scan stops once as many matches as saved pages are
					// found, e.g. after 2 hits when 2 of 5 pages were saved.
					for(int i=0;i<capturedPagesthumbnailList.Items.Count;i++)
					{
						ThumbnailListBoxItem item=this.GetThumbnailListBoxItem(i);
						

						if(item!=null && pagesSaved.Contains(item.Page))
						{
							itemsSaved.Add(item);
							
							noItemsFound++;
							
							if(noItemsFound>=pagesSaved.Count)break;
						}
					}

					foreach(ThumbnailListBoxItem item in itemsSaved)
						capturedPagesthumbnailList.Items.Remove(item);
					
					// The pages are removed from the collection with true passed, after their list
					// items have gone.
					CapturedPageCollection.RemovePages(pagesSaved,true);
					// The saved pages' images are disposed: the viewer shows a page that stays.
					AssignViewerToPage(GetCurrentPage()??GetPageFromThumbnailsListItem(0));
				}
				
				
			}
			//	reset displays

			ClearStatusMessages();
			ScanToPDFUI.SetStatusBarMessage(string.Empty);	

			
			try
			{
			// Scrolling back to the top is attempted, and any exception from it is ignored.
			capturedPagesthumbnailList.TopIndex=0;
			}
			catch{}
		}
		
		/// <summary>
		/// Finds a page by reference in the thumbnail list and returns its index, or -1 if it is
		/// not there.
		/// </summary>
		int GetPagePosition(ScanToPDFPage page)
		{
			
			for(int i=0;i<this.capturedPagesthumbnailList.Items.Count;i++)
			{
				if(this.capturedPagesthumbnailList[i].Page==page)return i;
			}
			return -1;
		}
		
		public string LastOutputFilePath{get;private set;}
		/// <summary>
		/// Null while no output path has been recorded; otherwise the folder of the last output
		/// file.
		/// </summary>
		public string LastSaveFolder
		{
			get
			{
				if(String.IsNullOrEmpty(LastOutputFilePath))return null;
				return Path.GetDirectoryName(LastOutputFilePath);
			}
		}
		/// <summary>
		/// Scrolls to an item by selecting it; when setSelected is false and the item was not
		/// already selected, it is deselected again, so the list scrolls without changing the
		/// selection. Off the UI thread, the calls are marshalled with Invoke.
		/// </summary>
		private void SetFocusToThumbnailListBoxItem(int index,bool setSelected)
		{
			//	and scroll list-box to selected index
			
			try
			{

			if(this.capturedPagesthumbnailList.InvokeRequired)
			{
				bool wasSelected=setSelected||this.capturedPagesthumbnailList.GetSelected(index);
				
				this.capturedPagesthumbnailList.Invoke(new SetSelectedIndexHandler(this.capturedPagesthumbnailList.SetSelected),new  object[]{index,true});
				
				if(!wasSelected)
					this.capturedPagesthumbnailList.Invoke(new SetSelectedIndexHandler(this.capturedPagesthumbnailList.SetSelected),new  object[]{index,false});
			}
			else
			{
				bool wasSelected=setSelected||this.capturedPagesthumbnailList.GetSelected(index);
				
				this.capturedPagesthumbnailList.SetSelected(index,true);
			
					if(!wasSelected)
					this.capturedPagesthumbnailList.SetSelected(index,false);
			}
			
			//	also updates image viewer
		ScanToPDFPage page=GetPageFromThumbnailsListItem(index);
			//	assign the image carried in the listbox item
			AssignViewerToPage(page);
			}
			catch{}
			
		}

		/// <summary>
		/// Has the same signature as the list's SetSelected, so that method can be marshalled with
		/// Invoke.
		/// </summary>
		delegate void SetSelectedIndexHandler(int index,bool setSelected);

		#endregion

    }
}
