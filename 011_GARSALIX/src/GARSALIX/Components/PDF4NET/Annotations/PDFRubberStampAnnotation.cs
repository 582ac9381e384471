using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Rubber stamp annotation.
	/// </summary>
	/// <remarks>
	/// <para>The rubber stamp annotation displays text or graphics intended to look as if they were stamped on the page with a rubber stamp.</para>
	/// </remarks>
	public class PDFRubberStampAnnotation : PDFBaseMarkupAnnotation
	{
		/// <summary>
		/// Initializes a new instance of <see cref="PDFRubberStampAnnotation"/> class.
		/// </summary>
		/// <remarks>
		/// By default <see cref="Icon">icon</see> property is set to <see cref="PDFRubberStampAnnotationIcon.Draft"/> value.
		/// </remarks>
		public PDFRubberStampAnnotation() : base()
		{
			this.RawAnnotation.SetName(PDFCosName.Subtype, PDFCosName.Stamp);
			// New stamps start with the Draft icon, and the appearance is generated only once the
			// subtype and name are in place.
			this.RawAnnotation.SetName(PDFCosName.Name, "/Draft");
			this.annotationType = PDFAnnotationType.Stamp;
			this.OnAnnotationModified();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PDFRubberStampAnnotation"/> class.
		/// </summary>
		public PDFRubberStampAnnotation(string author, string contents) : this()
		{
			this.Author = author;
			this.Contents = contents;
		}


		internal PDFRubberStampAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			this.annotationType = PDFAnnotationType.Stamp;
		}

		#region Properties
		/// <summary>
		/// Gets or sets annotation's image.
		/// </summary>
		public PDFRubberStampAnnotationIcon Icon
		{
			get
			{
				// A missing or unrecognised name reads back as Custom.
				PDFRubberStampAnnotationIcon value = PDFRubberStampAnnotationIcon.Custom;
				string iconName = RawAnnotation.GetString(PDFCosName.Name, "");
				if (iconName.Length > 0)
				{
					iconName = iconName.Substring(1);  //Remove "/"
					//Try to Parse
					try
					{
						value = (PDFRubberStampAnnotationIcon) Enum.Parse(typeof(PDFRubberStampAnnotationIcon), iconName, true);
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
					// Choosing Custom keeps whatever appearance already exists instead of
					// regenerating it.
					if (value != PDFRubberStampAnnotationIcon.Custom) //Keep Existing Custom Appearance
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
				// A missing /Name reads back as "Custom".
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
					// Built-in icon names other than Custom regenerate the standard appearance;
					// any other name is escaped and stored without a new appearance.
					if ((Enum.IsDefined(typeof(PDFRubberStampAnnotationIcon), value)) && value != "Custom") //Avoid Custom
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
				return appearance;
			}
			set
			{
				if (!object.ReferenceEquals(appearance, value))
				{
					appearance = value;
					if (appearance != null)
					{
						//Non Standard Appearance
						PDFDictionary apDic = new PDFDictionary();
						// The same form is used for both the normal and the down appearance.
						apDic.SetValue(PDFCosName.N, appearance.GraphicsContainerObject);
						apDic.SetValue(PDFCosName.D, appearance.GraphicsContainerObject);
						RawAnnotation.SetValue(PDFCosName.AP, apDic);
						isStandardAppearance = false;
					}
					else
					{
						//Standard Appearance
						RawAnnotation.RemoveObject(PDFCosName.AP); //Remove Non Standard Appearance
						// Removing a custom appearance falls back to the Draft icon.
						RawAnnotation.SetName(PDFCosName.Name, "/Draft");
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Resizing never touches a stamp's appearance.
		/// </summary>
		internal override void RectangleModified(double width, double height)
		{
			//Do nothing
		}
	}
}
