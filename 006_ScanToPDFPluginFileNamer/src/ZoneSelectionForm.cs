/*
 * Lets the user draw a recognition zone on a template image and stores the zone as XML in the
 * settings form's barcode zone text box. The constructor loads the template from the given path
 * and shows the saved rectangle only if the image loads. Opening another image from the File menu
 * replaces the picture and records its path in the settings form's document settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Vallator.Gui.PictureViewer;
using System.IO;
using ScanToPDF.Plugin.FileNamer;
using Vallator.Core.Serialization;
namespace ScanToPDF.Plugin.FileNamer
{
	public class ZoneSelectionForm : System.Windows.Forms.Form
	{
		#region Local Vars
		/// <summary>
		/// Rectangle in image pixel coordinates, used only as the first selection shown.
		/// </summary>
		private Rectangle RecognitionRectangle = Rectangle.Empty;
		private string DefaultTemplatePath = string.Empty;
		PlugInSettingsForm plugInSettingsForm = null;

		#endregion

		#region Constructor
		public ZoneSelectionForm(PlugInSettingsForm plugInSettingsForm, Rectangle RecognitionRectangle, string defaultTemplatePath)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.RecognitionRectangle=RecognitionRectangle;
			this.DefaultTemplatePath=defaultTemplatePath;
			this.plugInSettingsForm=plugInSettingsForm;

			this.imageDisplay.ImageSelect+=new RubberBandSelectEvent(SelectZone);
			if(SetTemplate(DefaultTemplatePath))
			{
				imageDisplay.SelectionImagePixelRectangle = this.RecognitionRectangle;
			}
		}

		#endregion

		#region Set Template

		/// <summary>
		/// Returns true only if the path is non-empty, the file exists and the Bitmap loads; a load
		/// error is swallowed, leaving the previous image, and returns false.
		/// </summary>
		private bool SetTemplate(string templatePath)
		{
			if (templatePath != string.Empty && File.Exists(templatePath))
			{
				try
				{
					imageDisplay.Image=(Image) new Bitmap(templatePath);
					imageDisplay.ImageRendering=ImageRendering.GDI;
					imageDisplay.Refresh();
					return true;
				}
				catch{;}
			}
			return false;
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			imageDisplay = new Vallator.Gui.PictureViewer.ImageDisplay();
			this.menuItem1 = new MenuItem();
			this.menuFileOpen = new MenuItem();
			this.mainMenu = new MainMenu();
			this.SuspendLayout();
			// 
			// imageDisplay
			// 
			this.imageDisplay.AutoScroll = true;
			this.imageDisplay.AutoScrollMinSize = new System.Drawing.Size(292, 266);
			this.imageDisplay.BackColor = System.Drawing.SystemColors.Control;
			this.imageDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.imageDisplay.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.imageDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imageDisplay.ImageRendering = Vallator.Gui.PictureViewer.ImageRendering.GDI;
			this.imageDisplay.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.imageDisplay.Location = new System.Drawing.Point(0, 0);
			this.imageDisplay.Name = "imageDisplay";
			this.imageDisplay.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.imageDisplay.Selectable = true;
			this.imageDisplay.SelectionImagePixelRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.imageDisplay.SelectionMode = Vallator.Gui.PictureViewer.SelectionMode.Zone;
			this.imageDisplay.Size = new System.Drawing.Size(480, 624);
			this.imageDisplay.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			this.imageDisplay.TabIndex = 0;
			this.imageDisplay.Zoom = 1F;
			this.imageDisplay.ZoomedInPixelRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuFileOpen});
			this.menuItem1.Text = "File";
			// 
			// menuFileOpen
			// 
			this.menuFileOpen.Index = 0;
			this.menuFileOpen.Text = "Open";
			this.menuFileOpen.Click += new System.EventHandler(this.MenuFileOpenClick);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.menuItem1});
			// 
			// ZoneSelectionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(480, 624);
			this.Controls.Add(this.imageDisplay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Menu = this.mainMenu;
			this.Name = "ZoneSelectionForm";
			this.ResumeLayout(false);

		}
		#endregion

		#region Load Language dependent stuff
		private void LoadLanguageDependentStuff()
		{
			// Reaches the plugin's resources through the settings form.
			this.Text = plugInSettingsForm.plugInMain.GetResourceString("ZoneSelectionForm.Caption");
		}
		#endregion

		#region Select Zone
		private void SelectZone(object sender, RubberBandSelectEventArgs e)
		{
			// Runs on each rubber-band selection and overwrites the text box, so the last zone
			// drawn is the one kept.
			plugInSettingsForm.barcodeZoneTextBox.Text=SerializationHelper.SerializeToXML(e.selectedImagePixels);
		}

		#endregion

		#region EventHandlers
		#region Menu File open
		private void MenuFileOpenClick(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = "Image files (*.tif)|*.tif|All files (*.*)|*.*" ;
			// Filter indexes start at 1, so the TIFF entry is preselected.
			openFileDialog.FilterIndex = 1 ;
			openFileDialog.RestoreDirectory = true ;
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// The path is remembered for later loads and written into the edited document
				// settings.
				DefaultTemplatePath=openFileDialog.FileName;
				this.SetTemplate(DefaultTemplatePath);
				plugInSettingsForm.editDocumentSettings.RecognitionZoneTemplatePath=DefaultTemplatePath;
			}
		}
		#endregion
		#endregion

		#region Vars
		private Vallator.Gui.PictureViewer.ImageDisplay imageDisplay;
		#endregion

		#region Vars
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.MenuItem menuItem1;
		#endregion
	}
}
