/*
 * A user control that pairs an ImageDisplay with a toolbar and a zoom combo box. Most display
 * properties are passed straight through to the ImageDisplay. Toolbar clicks reach ButtonClick by
 * item name, which either acts on the display (rotate, copy) or raises one of the public events
 * for the host to handle. Combo text is mapped to an ImageRendering through an EnumHelper
 * translator, and typed percentages are checked and applied with ZoomOnRatio. The display's
 * Zooming event writes the current factor back into the combo, and a language change rebuilds both
 * the translator and the combo items so they stay in step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

using Vallator.Core;
using Vallator.Core.Localisation;

namespace Vallator.Gui.PictureViewer
{
    public class PictureViewer : System.Windows.Forms.UserControl,
        Vallator.Core.Localisation.ILocalisable
    {
        /// <summary>
        /// Raised after the control's own rotation when DoRotateBeforeEvent is true, otherwise in
        /// place of it.
        /// </summary>
        public event EventHandler<ImageRotateEventArgs> ImageRotate;
        public event EventHandler ImageDelete;
        public event EventHandler ImageSave;
        public event EventHandler ImageDeskew;
        public event EventHandler ImageRestore;
        public event EventHandler<RubberBandSelectEventArgs> ImageSelect;

        /// <summary>
        /// Of these constants, the shown code uses cstZoom as the initial label text and cstLayout
        /// as the menu title when the localiser is null.
        /// </summary>
        private const string cstZoom = "Zoom:";
        private const string cstWholePage = "Whole Page";
        private const string cstWidth = "Width";
        private const string cstHeight = "Height";
        private const string cstRotateClockWise = "Rotate clockwise";
        private const string cstRotateAntiClockWise = "Rotate anti-clockwise";
        private const string cstDeleteImage = "Delete image";
        private const string cstSaveImage = "Save image";
        private const string cstLayout = "Layout";

        private Hashtable floatingDisplayWindows = new Hashtable();
        /// <summary>
        /// Given to EnumHelper with the ImageRendering type to build the translator.
        /// LoadLanguageDependentResources rebuilds an eight-entry list in the same order,
        /// localising the first three entries and keeping the percentages literal.
        /// </summary>
        private string[] renderingDisplayStrings = { "Whole Page", "Width", "Height", "200%", 
                                      "100%", "75%", "50%", "25%" };
        /// <summary>
        /// Title of the menu that ZoomMenuItem builds; it stays empty until
        /// LoadLanguageDependentResources runs.
        /// </summary>
        private string sMiLayout = string.Empty;

        private ContextMenuStrip tbImageSelectionOptionsMenu;
        private ToolStripMenuItem zoomMenuItem;
        private ToolStripMenuItem mgMenuItem;

        private bool toolBarAttached = true;
        /// <summary>
        /// Text restored when Enter is pressed on an invalid entry. It holds either the enum name
        /// written by the ImageRendering setter or the text last accepted by the KeyDown handler.
        /// </summary>
        private string previousRendering = string.Empty;
        private ImageList toolbarImages;
        public System.Drawing.Rectangle ZoomedInPixelRectangle;

        public PictureViewer()
        {

            // The getter loads a new strip on each call, so it is read once and kept here.
            toolbarImages = ToolbarBitmapStrip;

            imageRenderingTranslator = new EnumHelper(typeof(ImageRendering), renderingDisplayStrings);
            InitializeComponent();

            renderingToolStripLabel.Text = cstZoom;

            // The translator must exist before this line, because its display strings fill the
            // combo.
            renderingToolStripListBox.Items.AddRange(imageRenderingTranslator.DisplayStrings);

            this.SuspendLayout();

            imageDisplay.Dock = DockStyle.Fill;

            SetupToolBar();

            // By default the control rotates its own display before raising ImageRotate.
            DoRotateBeforeEvent = true;

            // Places the toolbar at the top right and sizes the image area below it.
            ToolBarAttached = true;

            // The combo handlers are attached only after the items and layout are set up.
            this.renderingToolStripListBox.SelectedIndexChanged += new System.EventHandler(this.renderingComboBox_SelectedIndexChanged);
            this.renderingToolStripListBox.Validating += new System.ComponentModel.CancelEventHandler(this.renderingComboBox_Validating);
            this.renderingToolStripListBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.renderingComboBox_KeyDown);

            this.ResumeLayout();

        }

        /// <summary>
        /// Cuts an embedded bitmap into 16x16 tiles starting at (0,0) with 32-bit colour depth;
        /// ResourceHelper is called on every get.
        /// </summary>
        internal ImageList ToolbarBitmapStrip
        {
            get { return ResourceHelper.LoadBitmapStrip(this.GetType(), "Vallator.Gui.PictureViewer.Resources.ToolbarImages.bmp",
                new System.Drawing.Size(16, 16), new System.Drawing.Point(0, 0), System.Windows.Forms.ColorDepth.Depth32Bit); }
        }

        private void LoadtoolBarIcons()
        {
        }

        public void LoadLanguageDependentResources(ILocaliser localiser)
        {
            // Any exception in this block is shown in a message box, and sMiLayout is still set
            // afterwards.
            try
            {
                renderingToolStripLabel.Text = localiser.ResourceString("PictureViewer.RenderingLabel.Text");

                // The three localised names take the same positions as in renderingDisplayStrings,
                // so the mapping to ImageRendering values is unchanged.
                string[] displayStrings = {
                    localiser.ResourceString("PictureViewer.Rendering.Whole"),
                    localiser.ResourceString("PictureViewer.Rendering.Width"),
                    localiser.ResourceString("PictureViewer.Rendering.Height"),
                    "200%", "100%", "75%", "50%", "25%"
                };
                this.imageRenderingTranslator = new EnumHelper(typeof(ImageRendering), displayStrings);
                this.renderingToolStripListBox.Items.Clear();
                this.renderingToolStripListBox.Items.AddRange(this.imageRenderingTranslator.DisplayStrings);
                // The old items were cleared, so the current rendering is selected again using its
                // new display string.
                SetImageRenderingComboValue(this.ImageRendering); // Reset the selection from the new strings

                foreach (System.Windows.Forms.ToolStripItem item in this.toolStripBar.Items)
                {
                    // Keys are built from each item's Name, e.g.
                    // "PictureViewer.ToolBar.tbDelete.Text". A null result leaves the design-time
                    // text or tooltip in place.
                    String s = localiser.ResourceString("PictureViewer.ToolBar." + item.Name.ToString() + ".Text");
                    if (s != null) item.Text = s;
                    s = localiser.ResourceString("PictureViewer.ToolBar." + item.Name.ToString() + ".ToolTip");
                    if (s != null) item.ToolTipText = s;
                }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            // Uses the same resource key as the combo label.
            sMiLayout = (localiser == null) ?
                                cstLayout : localiser.ResourceString("PictureViewer.RenderingLabel.Text");
        }
                
        public ToolStrip ToolStrip
        {
            get { return this.toolStripBar; }
        }

        public bool ToolBarAttached
        {
            get { return toolBarAttached; }
            set
            {
                SuspendLayout();
                // Attached layout. With a 584-wide client area and a 360-wide strip, the strip
                // goes to x = 224, which matches the designer location.
                if (value)
                {
                    /* Place the tool strip at the top right  */
                    this.toolStripBar.Dock = System.Windows.Forms.DockStyle.None;
                    this.toolStripBar.Location = new Point(
                        this.ClientSize.Width - this.toolStripBar.Width, 
                        0
                    );
                    // Setting Anchor clears the Fill docking set in the constructor, so the
                    // explicit bounds below take effect.
                    this.imageDisplay.Anchor = AnchorStyles.None;
                    this.imageDisplay.Top = this.toolStripBar.Top + this.toolStripBar.Height;
                    this.imageDisplay.Left = this.ClientRectangle.Left;
                    this.imageDisplay.Width = this.ClientRectangle.Width;
                    // The image area fills what is left under the strip. With a 25-high strip and
                    // a 392-high client area, Top is 25 and Height is 367.
                    this.imageDisplay.Height = this.ClientRectangle.Height - this.imageDisplay.Top;
                    // The image area is anchored on all sides only after it is sized, so it
                    // stretches with the control from these bounds.
                    this.imageDisplay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    try
                    {
                        // Any exception from adding the strip is swallowed.
                        Controls.Add(this.toolStripBar);
                    }
                    catch { }
                }
                else
                {
                    // Detached layout: the image fills the whole control. The removed strip is
                    // still returned by the ToolStrip property.
                    imageDisplay.Dock = DockStyle.Fill;
                    try
                    {
                        Controls.Remove(this.toolStripBar);
                    }
                    catch { }
                }
                ResumeLayout();
            }
        }

        public ImageRendering ImageRendering
        {
            get { return imageDisplay.ImageRendering; }
            set 
            {
                imageDisplay.ImageRendering = value;
                // Stores the enum name, not the display string, as the fallback text for the
                // combo.
                this.previousRendering = value.ToString();
                // A Zoomed value leaves the combo unchanged; see SetImageRenderingComboValue.
                SetImageRenderingComboValue(value);
            }
        }

        public bool DoRotateBeforeEvent { get; set; }

        public bool Selectable
        {
            get { return imageDisplay.Selectable; }
            set { imageDisplay.Selectable = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return imageDisplay.SelectionMode; }
            set { imageDisplay.SelectionMode = value; }
        }

        public SmoothingMode SmoothingMode
        {
            get { return imageDisplay.SmoothingMode; }
            set { imageDisplay.SmoothingMode = value; }
        }

        public CompositingQuality CompositingQuality
        {
            get { return imageDisplay.CompositingQuality; }
            set { imageDisplay.CompositingQuality = value; }
        }

        public InterpolationMode InterpolationMode
        {
            get { return imageDisplay.InterpolationMode; }
            set { imageDisplay.InterpolationMode = value; }
        }

        public Image Image
        {
            get { return imageDisplay.Image; }
            set 
            { 
                imageDisplay.Image = value;
                // Passes whether an image is now present.
                EnableToolbarItems(value != null);
            }
        }

        public BorderStyle ImageBorderStyle
        {
            get { return imageDisplay.BorderStyle; }
            set { imageDisplay.BorderStyle = value; }
        }

        public Rectangle SelectionImagePixelRectangle
        {
            get { return imageDisplay.SelectionImagePixelRectangle; }
            set { imageDisplay.SelectionImagePixelRectangle = value; }
        }

        public ToolStripMenuItem ZoomMenuItem
        {
            get
            {
                // Builds a new menu on each get, with one entry per combo item, each wired to
                // ChangeRendering.
                ToolStripMenuItem returnMenuItem = new ToolStripMenuItem(sMiLayout);

                foreach (object item in renderingToolStripListBox.Items)
                {
                    ToolStripMenuItem tsMenuItem = new ToolStripMenuItem(item.ToString(), null, new EventHandler(ChangeRendering));

                    // Only the entry whose text equals the current combo text is checked. A typed
                    // zoom such as "150%" matches no entry, so none is checked.
                    if (tsMenuItem.Text == renderingToolStripListBox.Text)
                    {
                        prevCheckedMenuItem = tsMenuItem;
                        prevCheckedMenuItem.Checked = true;
                    }

                    returnMenuItem.DropDownItems.Add(tsMenuItem);
                }

                return returnMenuItem;
            }
        }

        /// <summary>
        /// Moves the check mark to the clicked entry. Setting the combo Text to that item's text
        /// selects it, which leads to renderingComboBox_SelectedIndexChanged.
        /// </summary>
        private void ChangeRendering(object sender, EventArgs e)
        {
            if (prevCheckedMenuItem != null) prevCheckedMenuItem.Checked = false;

            ((ToolStripMenuItem)sender).Checked = true;
            prevCheckedMenuItem = (ToolStripMenuItem)sender;

            renderingToolStripListBox.Text = ((ToolStripMenuItem)sender).Text;
        }

        public void SetDoubleBuffering(bool flag)
        {
        }

        /// <summary>
        /// Maps between display strings, list indices and ImageRendering values. It is replaced on
        /// each language change.
        /// </summary>
        EnumHelper imageRenderingTranslator;

        private void SetupToolBar()
        {
            this.toolStripBar.ImageList = toolbarImages;
        }
        public void EnableToolbarItems(bool flag)
        {
        }

        /// <summary>
        /// Shared by ZoomMenuItem and ChangeRendering; it refers to an entry of the most recently
        /// built menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem prevCheckedMenuItem;

        /// <summary>
        /// Dispatches on a toolbar item name. Names with no branch here, such as the combo or the
        /// label, do nothing. Restore, delete, save and deskew only raise their events, with null
        /// EventArgs.
        /// </summary>
        public void ButtonClick(String buttonName)
        {
            if (buttonName == "tbRestore")
            {
                if (ImageRestore != null)
                {
                    ImageRestore(this, null);
                }
                return;
            }
            else if (buttonName == "tbRotateClockwise")
            {
                // When DoRotateBeforeEvent is false, the display is not turned here and only the
                // event is raised.
                if (DoRotateBeforeEvent)
                {
                    imageDisplay.Rotate(RotateFlipType.Rotate90FlipNone);
                }
                if (ImageRotate != null)
                {
                    ImageRotate(this, new ImageRotateEventArgs(RotateFlipType.Rotate90FlipNone));
                }
                return;
            }
            else if (buttonName == "tbRotateAntiClockwise")
            {
                if (DoRotateBeforeEvent)
                {
                    // Rotate270FlipNone turns the image 270 degrees clockwise, which is a quarter
                    // turn anticlockwise.
                    imageDisplay.Rotate(RotateFlipType.Rotate270FlipNone);
                }
                if (ImageRotate != null)
                {
                    ImageRotate(this, new ImageRotateEventArgs(RotateFlipType.Rotate270FlipNone));
                }
                return;
            }
            else if (buttonName == "tbDelete")
            {
                if (ImageDelete != null)
                {
                    ImageDelete(this, null);
                }
                return;
            }
            else if (buttonName == "tbSave")
            {
                if (ImageSave != null)
                {
                    ImageSave(this, null);
                }
                return;
            }
            else if (buttonName == "tbDeskew")
            {
                if (ImageDeskew != null)
                {
                    ImageDeskew(this, null);
                }
                return;
            }
            else if (buttonName == "tbCopy")
            {
                // Copies the display's current selection rectangle.
                imageDisplay.CopyToClipBoard(imageDisplay.SelectionImagePixelRectangle, true);
                return;
            }
        }

        private void renderingComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ImageRendering imageRendering = ImageRendering.WholeImage;
            // Writes straight to the display instead of through the ImageRendering property, so
            // previousRendering and the combo selection are left untouched.
            imageRendering = (ImageRendering)this.imageRenderingTranslator.GetInternalValueFromDisplayText(renderingToolStripListBox.Text);
            imageDisplay.ImageRendering = imageRendering;
        }


        private void SetImageRenderingComboValue(ImageRendering imageRendering)
        {
            // Zoomed has no list entry, so the combo keeps the percentage text written by
            // imageDisplay_Zooming.
            if (imageRendering == ImageRendering.Zoomed) return;
            
            try
            {
                // A failing lookup is swallowed and the previous selection stays.
                renderingToolStripListBox.SelectedIndex = imageRenderingTranslator.GetIndexFromInternalValue(imageRendering);
            }
            catch
            {
                return;
            }
        }

        private void zoomMenuItem_Click(object sender, EventArgs e)
        {
            SetContextMenuOption((ToolStripMenuItem)sender);
        }

        private void mgMenuItem_Click(object sender, EventArgs e)
        {
            SetContextMenuOption((ToolStripMenuItem)sender);
        }

        /// <summary>
        /// Radio-style check: the clicked item of the two is checked and the other is cleared.
        /// </summary>
        private void SetContextMenuOption(ToolStripMenuItem selectedMenuEntry)
        {
            this.zoomMenuItem.Checked = (this.zoomMenuItem == selectedMenuEntry);
            this.mgMenuItem.Checked = (this.mgMenuItem == selectedMenuEntry);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Calls ImageDisplay's own Dispose overload; the base call then disposes the rest
                // of the control.
                imageDisplay.Dispose(disposing);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private ImageDisplay imageDisplay;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStripBar;
        private System.Windows.Forms.ToolStripLabel renderingToolStripLabel;
        private System.Windows.Forms.ToolStripComboBox renderingToolStripListBox;
        private System.Windows.Forms.ToolStripButton tbRestore;
        private System.Windows.Forms.ToolStripButton tbDeskew;
        private System.Windows.Forms.ToolStripButton tbRotateClockwise;
        private System.Windows.Forms.ToolStripButton tbRotateAntiClockwise;
        private System.Windows.Forms.ToolStripButton tbDelete;
        private System.Windows.Forms.ToolStripButton tbCopy;


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PictureViewer));
            this.tbImageSelectionOptionsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mgMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBar = new System.Windows.Forms.ToolStrip();
            this.tbCopy = new System.Windows.Forms.ToolStripButton();
            this.tbDeskew = new System.Windows.Forms.ToolStripButton();
            this.tbRestore = new System.Windows.Forms.ToolStripButton();
            this.tbDelete = new System.Windows.Forms.ToolStripButton();
            this.tbRotateClockwise = new System.Windows.Forms.ToolStripButton();
            this.tbRotateAntiClockwise = new System.Windows.Forms.ToolStripButton();
            this.renderingToolStripListBox = new System.Windows.Forms.ToolStripComboBox();
            this.renderingToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.imageDisplay = new Vallator.Gui.PictureViewer.ImageDisplay();
            this.tbImageSelectionOptionsMenu.SuspendLayout();
            this.toolStripBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbImageSelectionOptionsMenu
            // 
            this.tbImageSelectionOptionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomMenuItem,
            this.mgMenuItem});
            this.tbImageSelectionOptionsMenu.Name = "tbImageSelectionOptionsMenu";
            this.tbImageSelectionOptionsMenu.Size = new System.Drawing.Size(165, 48);
            // 
            // zoomMenuItem
            // 
            this.zoomMenuItem.Checked = true;
            this.zoomMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.zoomMenuItem.Name = "zoomMenuItem";
            this.zoomMenuItem.Size = new System.Drawing.Size(164, 22);
            this.zoomMenuItem.Text = "Zoom";
            this.zoomMenuItem.Click += new System.EventHandler(this.zoomMenuItem_Click);
            // 
            // mgMenuItem
            // 
            this.mgMenuItem.Name = "mgMenuItem";
            this.mgMenuItem.Size = new System.Drawing.Size(164, 22);
            this.mgMenuItem.Text = "Magnifying glass";
            this.mgMenuItem.Click += new System.EventHandler(this.mgMenuItem_Click);
            // 
            // toolStripBar
            // 
            this.toolStripBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStripBar.AutoSize = false;
            this.toolStripBar.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripBar.CanOverflow = false;
            this.toolStripBar.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbCopy,
            this.tbDeskew,
            this.tbRestore,
            this.tbDelete,
            this.tbRotateClockwise,
            this.tbRotateAntiClockwise,
            this.renderingToolStripListBox,
            this.renderingToolStripLabel});
            this.toolStripBar.Location = new System.Drawing.Point(224, 0);
            this.toolStripBar.Name = "toolStripBar";
            this.toolStripBar.Size = new System.Drawing.Size(360, 25);
            this.toolStripBar.TabIndex = 7;
            this.toolStripBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripBar_ItemClicked);
            // 
            // tbCopy
            // 
            this.tbCopy.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbCopy.Image = ((System.Drawing.Image)(resources.GetObject("tbCopy.Image")));
            this.tbCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbCopy.Name = "tbCopy";
            this.tbCopy.Size = new System.Drawing.Size(23, 22);
            this.tbCopy.Visible = false;
            // 
            // tbDeskew
            // 
            this.tbDeskew.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbDeskew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbDeskew.Image = ((System.Drawing.Image)(resources.GetObject("tbDeskew.Image")));
            this.tbDeskew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbDeskew.Name = "tbDeskew";
            this.tbDeskew.Size = new System.Drawing.Size(23, 22);
            this.tbDeskew.Visible = false;
            // 
            // tbRestore
            // 
            this.tbRestore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRestore.Image = ((System.Drawing.Image)(resources.GetObject("tbRestore.Image")));
            this.tbRestore.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbRestore.Name = "tbRestore";
            this.tbRestore.Size = new System.Drawing.Size(23, 22);
            this.tbRestore.Visible = false;
            // 
            // tbDelete
            // 
            this.tbDelete.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tbDelete.Image")));
            this.tbDelete.ImageTransparentColor = System.Drawing.Color.Black;
            this.tbDelete.Name = "tbDelete";
            this.tbDelete.Size = new System.Drawing.Size(23, 22);
            this.tbDelete.Text = "toolStripButton1";
            // 
            // tbRotateClockwise
            // 
            this.tbRotateClockwise.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbRotateClockwise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRotateClockwise.Image = ((System.Drawing.Image)(resources.GetObject("tbRotateClockwise.Image")));
            this.tbRotateClockwise.ImageTransparentColor = System.Drawing.Color.Black;
            this.tbRotateClockwise.Name = "tbRotateClockwise";
            this.tbRotateClockwise.Size = new System.Drawing.Size(23, 22);
            this.tbRotateClockwise.Text = "toolStripButton1";
            // 
            // tbRotateAntiClockwise
            // 
            this.tbRotateAntiClockwise.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbRotateAntiClockwise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbRotateAntiClockwise.Image = ((System.Drawing.Image)(resources.GetObject("tbRotateAntiClockwise.Image")));
            this.tbRotateAntiClockwise.ImageTransparentColor = System.Drawing.Color.Black;
            this.tbRotateAntiClockwise.Name = "tbRotateAntiClockwise";
            this.tbRotateAntiClockwise.Size = new System.Drawing.Size(23, 22);
            // 
            // renderingToolStripListBox
            // 
            this.renderingToolStripListBox.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.renderingToolStripListBox.Name = "renderingToolStripListBox";
            this.renderingToolStripListBox.Size = new System.Drawing.Size(121, 25);
            // 
            // renderingToolStripLabel
            // 
            this.renderingToolStripLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.renderingToolStripLabel.Name = "renderingToolStripLabel";
            this.renderingToolStripLabel.Size = new System.Drawing.Size(64, 22);
            this.renderingToolStripLabel.Text = "Rendering:";
            // 
            // imageDisplay
            // 
            this.imageDisplay.AutoScrollMinSize = new System.Drawing.Size(304, 232);
            this.imageDisplay.BackColor = System.Drawing.SystemColors.Control;
            this.imageDisplay.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.imageDisplay.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.imageDisplay.Image = null;
            this.imageDisplay.ImageRendering = Vallator.Gui.PictureViewer.ImageRendering.WholeImage;
            this.imageDisplay.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.imageDisplay.Location = new System.Drawing.Point(0, 40);
            this.imageDisplay.Name = "imageDisplay";
            this.imageDisplay.Selectable = false;
            this.imageDisplay.SelectionImagePixelRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.imageDisplay.SelectionMode = Vallator.Gui.PictureViewer.SelectionMode.Zoom;
            this.imageDisplay.Size = new System.Drawing.Size(304, 232);
            this.imageDisplay.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.imageDisplay.TabIndex = 5;
            this.imageDisplay.Zoom = 1F;
            this.imageDisplay.ZoomedInPixelRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.imageDisplay.Zooming += new Vallator.Gui.PictureViewer.RenderingEventHandler(this.imageDisplay_Zooming);
            this.imageDisplay.ImageSelect += new System.EventHandler<Vallator.Gui.PictureViewer.RubberBandSelectEventArgs>(this.imageDisplay_ImageSelect);
            // 
            // PictureViewer
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.imageDisplay);
            this.Controls.Add(this.toolStripBar);
            this.Name = "PictureViewer";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(584, 392);
            this.tbImageSelectionOptionsMenu.ResumeLayout(false);
            this.toolStripBar.ResumeLayout(false);
            this.toolStripBar.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Fires when focus leaves the combo. Accepted text is normalised, e.g. "150" becomes
        /// "150%". Rejected text cancels the move, so focus stays in the combo. The check itself
        /// may already have zoomed the display.
        /// </summary>
        private void renderingComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string validatedValue;
            if (IsValidRenderingComboEntry(out validatedValue))
                renderingToolStripListBox.Text = validatedValue;
            else
                e.Cancel = true;
        }

        /// <summary>
        /// Only Enter is handled. A valid entry becomes the new fallback text; an invalid one is
        /// replaced by previousRendering. Refresh then repaints the control.
        /// </summary>
        private void renderingComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                string validatedValue;
                if (IsValidRenderingComboEntry(out validatedValue))
                {
                    renderingToolStripListBox.Text = validatedValue;
                    previousRendering = validatedValue;
                }
                else
                {
                    renderingToolStripListBox.Text = this.previousRendering;
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Accepts a listed display string as is. Otherwise it expects a percentage and applies it
        /// as a side effect. Trace for "150": not listed, no "%", so validatedValue becomes "150%";
        /// it is decimal and within range, so ZoomOnRatio(1.5) runs and true is returned. Callers
        /// use validatedValue only when true is returned.
        /// </summary>
        private bool IsValidRenderingComboEntry(out string validatedValue)
        {
            // Not very good, razor thin dependency on displayed strings
            string editedStr = renderingToolStripListBox.Text;
            validatedValue = editedStr;

            // Try matching the previously selected string from the list first.
            if (System.Array.IndexOf(this.imageRenderingTranslator.DisplayStrings, editedStr) > -1)
                return true;

            // May be it's a zoomed entry from the user. If it's not then we failed.
            if (editedStr.EndsWith("%"))
                editedStr = editedStr.Substring(0, editedStr.Length-1);
            else
                validatedValue += "%";

            if (!GlobalHelper.IsDecimal(editedStr))
                return false;
            
            // It's a number. But is it in a sensible range?
            double number = System.Convert.ToDouble(editedStr);
            // Limits the percentage to 1–10000, a ratio of 0.01–100. For example, "0.5%" is
            // rejected.
            if (number < 1f || number > 10000f)
                return false;

            imageDisplay.ZoomOnRatio((float)number / 100f, true);
            return true;
        }

        /// <summary>
        /// The "0%" format multiplies by 100 and rounds, so 1.5 shows as "150%" and 0.333 as "33%".
        /// </summary>
        private void imageDisplay_Zooming(object sender, RenderingEventArgs e)
        {
            renderingToolStripListBox.Text = String.Format("{0:0%}", e.zoomFactor);
            return;
        }

        private void toolStripBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Every toolbar click is routed by the clicked item's Name.
            ButtonClick(e.ClickedItem.Name);
        }

        private void imageDisplay_ImageSelect(object sender, RubberBandSelectEventArgs e)
        {
            // Re-raised with the original sender, which is the ImageDisplay rather than this
            // control.
            if (ImageSelect != null)
                ImageSelect(sender, e);
        }
    }
}
