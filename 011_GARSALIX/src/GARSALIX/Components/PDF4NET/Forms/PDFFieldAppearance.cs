using System.IO;
using System.Drawing;

using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Provides the mechanism to handle the dynamic appearance of fields in PDF forms.
	/// </summary>
	/// <seealso cref="PDFFields"/>
	public class PDFFieldAppearance : PDFObject
	{
		/// <summary>
		/// Widget annotation whose position, colors and other settings this appearance reads and
		/// writes; most members assume it is set.
		/// </summary>
		internal PDFWidgetAnnotation widgetAnnotation;

		/// <summary>
		/// Kept separately from overrideExistingAppearance; derived code reads and sets it through
		/// AppearanceFlag.
		/// </summary>
		internal bool appearanceFlag;
		/// <summary>
		/// True if it was set to override the field's existing appearance
		/// </summary>
		protected bool				overrideExistingAppearance;

		/// <summary>
		/// The text font used to display text in this field.
		/// </summary>
		protected PDFFont			font = null;

		/// <summary>
		/// Form XObject holding the drawn appearance; Canvas draws into it and the save members
		/// below write it.
		/// </summary>
		protected PDFFormXObject	appearance;
		/// <summary>
		/// Defaults: 10-point Helvetica, an empty appearance, and the existing appearance
		/// overridden.
		/// </summary>
		public PDFFieldAppearance()
		{
			this.font = new PDFFont(FontFace.Helvetica, 10);
			this.appearance = new PDFFormXObject();

			overrideExistingAppearance = true;
			this.appearanceFlag = false;
		}
		/// <summary>
		/// Chains to the parameterless constructor so the defaults are set before the widget is
		/// attached.
		/// </summary>
		internal PDFFieldAppearance(PDFWidgetAnnotation widgetAnnotation): this()
		{
			this.widgetAnnotation = widgetAnnotation;
		}

		internal PDFWidgetAnnotation WidgetAnnotation
		{
			get
			{
				return this.widgetAnnotation;
			}
			set
			{
				this.widgetAnnotation = value;
			}
		}

		internal bool AppearanceFlag
		{
			get
			{
				return this.appearanceFlag;
			}
			set
			{
				this.appearanceFlag = value;
			}
		}

		/// <summary>
		/// Represents the action that is performed when a field is brought into focus, pages are opened or closed.
		/// <seealso cref="Actions"/>
		/// </summary>
		public GARSALIX.Components.PDF4NET.PDFWidgetActions Actions
		{
			get
			{
				// Without a widget there are no actions, so null is returned instead of throwing.
				if (this.widgetAnnotation != null)
					return this.widgetAnnotation.pdf4net_symbol00();

				return null;
			}
		}

		/// <summary>
		/// Gets or sets the rotation angle in degrees for this field.
		/// </summary>
		public int Rotation
		{
			get 
			{
				// Getter and setter use the widget directly; with no widget attached they throw
				// NullReferenceException.
				return this.widgetAnnotation.Rotation;
			}
			set 
			{
                // Only text box fields have their appearance marked for regeneration when a layout
                // or style value actually changes; setting the same value leaves the flag alone.
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol00() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol00(value);
			}
		}

		/// <summary>
		/// Sets the widget order for this field.
		/// </summary>
		public int TabOrderIndex
		{
			get
			{
				return this.widgetAnnotation.pdf4net_symbol01();
			}
			set
			{
				this.widgetAnnotation.pdf4net_symbol01(value);
			}
		}

		/// <summary>
		/// True if this Field should override the existing appearance.
		/// </summary>
		public bool OverrideExistingAppearance
		{
			get 
			{
				return this.overrideExistingAppearance;
			}
			set
			{
				this.overrideExistingAppearance = value;
			}
		}

		internal PDFFormXObject Appearance
		{
			get
			{
				return this.appearance;
			}
			set
			{
				this.appearance = value;
			}
		}

		/// <summary>
		/// Gets the field appearance drawing canvas.
		/// </summary>
		public PDFBasicCanvas Canvas
		{
			get
			{
				return this.appearance.Canvas;
			}
		}
        /// <summary>
        /// Gets or sets the text font for this field.
        /// For signature fields or checkbox fields :<br/>
        /// When this property is enabled 
        /// and the OverrideExistingAppearance property is set to true (default),
        /// the new appearance of the CheckBox will show in the output document 
        /// only after the document saving.
        /// </summary>
        public PDFFont Font
        {
            get
            {
                return this.font;
            }
            set
            {
                // Compared by reference, so assigning an equal but separate PDFFont instance still
                // sets the override flag.
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.font != value)
                    this.overrideExistingAppearance = true;

                this.font = value;
            }
        }
		/// <summary>
		/// Gets or sets the horizontal alignment of the field's textual content.
		/// </summary>
		public GARSALIX.Components.PDF4NET.Forms.FieldTextAlign Align
		{
			get
			{
				return this.widgetAnnotation.Align;
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol00() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol00(value);
			}
		}
		/// <summary>
		/// Gets or sets the horizontal position of this field.
		/// </summary>
		public float Left
		{
			get
			{
				return this.widgetAnnotation.Left;
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.Left != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.Left = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical position of this field.
		/// </summary>
		public float Top
		{
			get
			{
				return this.widgetAnnotation.Top;
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.Top != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.Top = value;
			}
		}
		/// <summary>
		/// Gets or sets the width of this field.
		/// </summary>
		public float Width
		{
			get
			{
				return this.widgetAnnotation.Width;
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.Width != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.Width = value;
			}
		}
		/// <summary>
		/// Gets or sets the height of this field.
		/// </summary>
		public float Height
		{
			get
			{
				return this.widgetAnnotation.Height;
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.Height != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the field;
		/// </summary>
		public PDFPoint Position
		{
			get 
			{
				return new PDFPoint(this.Left, this.Top);
			}
			// Left is set before Top, each through its own setter, so the override check runs once
			// per coordinate.
			set
			{
				this.Left = value.X;
				this.Top = value.Y;
			}
		}
		/// <summary>
		/// Gets or sets the size of the field.
		/// </summary>
		public SizeF Size
		{
			get 
			{
				return new SizeF(this.Width, this.Height);
			}
			set
			{
				this.Width = value.Width; 
				this.Height = value.Height;
			}
		}
		/// <summary>
		/// Gets or sets the position and the size of the field.
		/// </summary>
		public RectangleF Rectangle
		{
			get 
			{
				return new RectangleF(this.Left, this.Top, this.Width, this.Height);
			}
			// Applied one member at a time; each goes through the setters that may set
			// overrideExistingAppearance.
			set
			{
				this.Left = value.Left;
				this.Top = value.Top;
				this.Width = value.Width; 
				this.Height = value.Height;
			}
		}

		/// <summary>
		/// Gets or sets the border style for this field.
		/// </summary>
		public GARSALIX.Components.PDF4NET.Forms.PDFFieldBorder Border
		{
			get
			{
				return this.widgetAnnotation.pdf4net_symbol00();
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol00() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol00(value);
			}
		}

		/// <summary>
		/// Gets or sets the BackColor of this field.
		/// </summary>
		public GARSALIX.Components.PDF4NET.Graphics.PDFColor BackColor
		{
			get
			{
				return this.widgetAnnotation.pdf4net_symbol00();
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol00() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol00(value);
			}
		}

		/// <summary>
		/// Gets or sets the ForeColor (text color) of this field.
		/// </summary>
		public GARSALIX.Components.PDF4NET.Graphics.PDFColor ForeColor
		{
			get
			{
				return this.widgetAnnotation.pdf4net_symbol01();
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol01() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol01(value);
			}
		}

		/// <summary>
		/// Specifies the status of the current field.
		/// </summary>
		public GARSALIX.Components.PDF4NET.Forms.FieldVisibilityStatus VisibilityStatus
		{
			get
			{
				return this.widgetAnnotation.pdf4net_symbol00();
			}
			set
			{
                if (this.widgetAnnotation.pdf4net_symbol00() is PDFTextBoxField && this.widgetAnnotation.pdf4net_symbol00() != value)
                    this.overrideExistingAppearance = true;

				this.widgetAnnotation.pdf4net_symbol00(value);
			}
		}

		public GARSALIX.Components.PDF4NET.Pages.PDFPage Page
		{
			get
			{
				// Cast to PDFAnnotation to reach its Page member.
				return ((PDFAnnotation)this.widgetAnnotation).Page;
			}
		}

		internal override void pdf4net_symbol02(Stream outputStream, ref int currentOffset)
		{
			// The appearance is tied to the page's document only while it is written, then
			// detached again.
			this.appearance.pdf4net_symbol00().agy(((PDFAnnotation)this.widgetAnnotation).Page.Document);
			this.appearance.pdf4net_symbol00().pdf4net_symbol02(outputStream, ref currentOffset);
			this.appearance.pdf4net_symbol00().agy((PDFDocument)null);
		}
		internal override void pdf4net_symbol03(Stream outputStream)
		{
			this.appearance.pdf4net_symbol00().pdf4net_symbol03(outputStream);
		}
		/// <summary>
		/// Font is optional here; the appearance object is always forwarded.
		/// </summary>
		protected internal override void AssignObjectToFirstPage(int firstPageID)
		{
            if (this.font != null)
            {
                this.font.AssignObjectToFirstPage(firstPageID);
            }
			this.appearance.pdf4net_symbol00().AssignObjectToFirstPage(firstPageID);
		}
		/// <summary>
		/// Object IDs go to the appearance first and then to the font, so the appearance gets the
		/// lower number.
		/// </summary>
		protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
		{
			this.appearance.pdf4net_symbol00().AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

			if (this.font != null)
            {
                this.font.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
            }
		}
		protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			this.appearance.pdf4net_symbol00().SaveObject(doc, pdfStream);
            if (this.font != null)
			{
                this.font.SaveObject(doc, pdfStream);
			}
		}
	}
}
