using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF text annotation.
	/// </summary>
	/// <remarks>
	/// <para>A text annotation represents a note associated with a certain point in a PDF document.</para>
	/// </remarks>
	public class PDFTextAnnotation : PDFBaseMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PDFTextAnnotation"/>.
		/// </summary>
		public PDFTextAnnotation() : base()
		{
			// Creates the Text Annotation .
			RawAnnotation.SetName(PDFCosName.Subtype, PDFCosName.Text);
			//By default the Note image is used
			RawAnnotation.SetName(PDFCosName.Name, "/Note");
			this.annotationType = PDFAnnotationType.Text;
			// Notes keep a fixed size and orientation when zoomed or rotated, and are printed.
			this.Flags = PDFAnnotationFlags.Print | PDFAnnotationFlags.NoZoom | PDFAnnotationFlags.NoRotate;
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFTextAnnotation"/> class.
		/// </summary>
		public PDFTextAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}

		internal PDFTextAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.Text;
		}

		#region Properties
		/// <summary>
		/// Gets or sets comment state.
		/// </summary>
		public PDFTextAnnotationState State
		{
			get
			{
				PDFTextAnnotationState value = PDFTextAnnotationState.NoState;
				// The state model alone gives a default: Review gives None and Marked gives
				// Unmarked; an explicit /State that parses overrides it.
				string stateModel = RawAnnotation.GetString(PDFCosName.StateModel, "");
				if (stateModel == "/Review")
				{
					value = PDFTextAnnotationState.None;
				}
				else if (stateModel == "/Marked")
				{
					value = PDFTextAnnotationState.Unmarked;
				}

				string text = RawAnnotation.GetString(PDFCosName.State, "");
				if (text.Length > 0)
				{
					//Try to Parsed
					try
					{
						value = (PDFTextAnnotationState) Enum.Parse(typeof(PDFTextAnnotationState), text.TrimStart('/'), true);
					}
					catch
					{
						//do nothing
					}
				}
				return value;
			}
			set
			{
				if (value != this.State)
				{
					// NoState removes both entries so neither is left without the other.
					if (value == PDFTextAnnotationState.NoState)
					{
						RawAnnotation.RemoveObject(PDFCosName.State); //Remove
						RawAnnotation.RemoveObject(PDFCosName.StateModel); //Remove
					}
					else
					{
						RawAnnotation.SetName(PDFCosName.State, "/" + value.ToString());
						// Marked and Unmarked belong to the Marked model; every other state is
						// written under Review.
						if (value == PDFTextAnnotationState.Marked || value == PDFTextAnnotationState.Unmarked)
						{
							RawAnnotation.SetName(PDFCosName.StateModel, "/Marked");
						}
						else
						{
							RawAnnotation.SetName(PDFCosName.StateModel, "/Review");
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets annotation's style.
		/// </summary>
		public PDFTextAnnotationIcon Icon
		{
			get
			{
				PDFTextAnnotationIcon value = PDFTextAnnotationIcon.Custom;
				string iconName = RawAnnotation.GetString(PDFCosName.Name, "");
				if (iconName.Length > 0)
				{
					iconName = iconName.Substring(1);  //Remove "/"
					//Try to Parsed
					try
					{
						value = (PDFTextAnnotationIcon) Enum.Parse(typeof(PDFTextAnnotationIcon), iconName, true);
					}
					catch
					{
						//do nothing
					}
				}
				return value;
			}
			set
			{
				if (value != this.Icon)
				{
					RawAnnotation.SetName(PDFCosName.Name, "/" + value.ToString());
					// Choosing Custom keeps the existing appearance.
					if (value != PDFTextAnnotationIcon.Custom) //Keep Existing Custom Appearance
					{
						this.OnAnnotationModified(); //Create standard boxed appearence
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets annotation's style. Custom values can be entered in this collection.
		/// </summary>
		public string IconName
		{
			get
			{
				string name = RawAnnotation.GetString(PDFCosName.Name, "/Custom").Substring(1); //Remove "/"
				return GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(name); //Escape invalid chars
			}
			set
			{
				if (value == null || value == "")
				{
					throw new ArgumentNullException("IconName cannot be null or empty.");
				}
				if (value != IconName)
				{
					// Built-in names other than Custom regenerate the standard appearance; other
					// names are escaped and stored as they are.
					if ((Enum.IsDefined(typeof(PDFTextAnnotationIcon), value)) && value != "Custom") //Avoid Custom
					{
						RawAnnotation.SetName(PDFCosName.Name, "/" + value);
						this.OnAnnotationModified(); //Create standard boxed appearence
					}
					else
					{
						RawAnnotation.SetName(PDFCosName.Name, "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(value));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets annotation appearance definition.
		/// </summary>
		public override PDFAnnotationAppearance Appearance
		{
			get
			{
				return base.Appearance;
			}
			set
			{
				if (!object.ReferenceEquals(this.Appearance, value))
				{
					base.Appearance = value;
					// Clearing the appearance sets the icon name to Draft.
					if (this.Appearance == null)
					{
						//Standard Appearance
						RawAnnotation.SetName(PDFCosName.Name, "/Draft");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets initial state of the comment, whether this comment is open by default.
		/// </summary>
		public bool Open
		{
			get
			{
				return RawAnnotation.GetBoolean(PDFCosName.Open, false);
			}
			set
			{
				RawAnnotation.SetValue(PDFCosName.Open, value);
			}
		}
		#endregion //Properties

		internal override void RectangleModified(double width, double height)
		{
			// Only a custom appearance is resized, to the rectangle's current size; a standard one
			// is left as it is.
			if (!this.isStandardAppearance && this.Appearance != null)
			{
				//Resize
				Appearance.Width = this.PDFRectangle.Width;
				Appearance.Height = this.PDFRectangle.Height;
			}
		}
	}
}
