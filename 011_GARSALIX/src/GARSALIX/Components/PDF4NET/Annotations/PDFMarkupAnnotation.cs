using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Graphics;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This is base class for all PDF Markup annotations
	/// </summary>
	public class PDFMarkupAnnotation : PDFAnnotation
	{
		PDFAnnotation inReply;

		/// <summary>
		/// Constructor PDFMarkupAnnotation
		/// </summary>
		protected PDFMarkupAnnotation()
			: base()
		{
			// New markup annotations are stamped with the local creation time and the current
			// Windows user name.
			RawAnnotation.SetString(PDFCosName.CreationDate, PDFEncoding.ConvertDateToPdfString(DateTime.Now));
			this.Author = System.Environment.UserName;
			// The default subject is the runtime type name, e.g. "PDFTextAnnotation" for a text
			// note.
			this.Subject = this.GetType().Name;
		}

		internal PDFMarkupAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
		}


		#region Properties

		/// <summary>
		/// Gets or sets an apha constant, which specifies the constant opacity
		/// value to be used in evaluating annotation opacity.
		/// </summary>
		public virtual double Opacity
		{
			get
			{
				// /CA is stored as 0 to 1 but exposed as a percentage; a missing entry means fully
				// opaque, e.g. 0.5 reads as 50.
				double ca = RawAnnotation.GetDouble("/CA", 1);
				if (ca > 1)
				{
					ca = 1;
				}
				if (ca < 0)
				{
					ca = 0; //Invalid. Ignore
				}
				return ca * 100;
			}
			set
			{
				// The comparison uses the value before clamping, so 150 on an annotation already
				// at 100 still rewrites /CA.
				if (this.Opacity != value)
				{
					if (value > 100)
					{
						value = 100;
					}
					if (value < 0)
					{
						value = 0;  //Invalid. Ignore
					}
					RawAnnotation.SetValue("/CA", value / 100);
					OnAnnotationModified();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of a PDF document owner.
		/// </summary>
		public string Author
		{
			get
			{
				return RawAnnotation.GetString(PDFCosName.T, "");
			}
			set
			{
				if (value != Author)
				{
					RawAnnotation.SetValue(PDFCosName.T, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the subject of the annotation, usually a short text description of the markup type being added.
		/// </summary>
		public string Subject
		{
			get
			{
				return RawAnnotation.GetString(PDFCosName.Subj, "");
			}
			set
			{
				if (value != this.Subject)
				{
					RawAnnotation.SetValue(PDFCosName.Subj, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the PDF annotation to which this annotation is to be
		/// considered a reply.
		/// </summary>
		public PDFAnnotation InReplyTo
		{
			get
			{
				return this.inReply;
			}
			set
			{
				if (!object.ReferenceEquals(value, this.InReplyTo))
				{
					this.inReply = value;
					if (this.inReply == null)
					{
						// Clearing the reply removes both /IRT and /RT so no reply type is left
						// without a parent.
						RawAnnotation.RemoveObject(PDFCosName.IRT);
						RawAnnotation.RemoveObject(PDFCosName.RT);
					}
					else
					{
						RawAnnotation.SetValue(PDFCosName.IRT, value.AnnotationObject);
						RawAnnotation.SetName(PDFCosName.RT, PDFCosName.R);
						// A reply is hidden and takes the parent's rectangle, so it is shown
						// through its parent rather than on its own.
						this.Flags |= PDFAnnotationFlags.Hidden;
						this.PDFRectangle = this.inReply.PDFRectangle;
					}
				}
			}
		}
		#endregion
	}
}
