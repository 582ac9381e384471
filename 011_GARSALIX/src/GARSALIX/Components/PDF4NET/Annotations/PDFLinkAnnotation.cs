using System;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Actions;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	/// <summary>
	/// This class represents a PDF Link annotation.
	/// </summary>
	/// <remarks>
	/// <para>The link annotation represents either a hypertext link to a destination elsewhere in the document or an action to be performed.</para>
	/// </remarks>
	public class PDFLinkAnnotation : PDFAnnotation
	{
		PDFAnnotationBorder border = null;
		PDFAction action = null;

		/// <summary>
		/// Initializes a new instance of <see cref="PDFLinkAnnotation"/> class.
		/// </summary>
		public PDFLinkAnnotation()
		{
			// Creates the Link Annotation .
			RawAnnotation.SetName(PDFCosName.Subtype, PDFCosName.Link);
			RawAnnotation.SetName(PDFCosName.H, PDFCosName.I); //Invert
			Color = null;
			annotationType = PDFAnnotationType.Link;
		}

		internal PDFLinkAnnotation(PDFCosObject rawAnnotation) : base(rawAnnotation)
		{
			// A /BS dictionary takes precedence; the legacy /Border array is read only when /BS is
			// absent.
			PDFDictionary bs = RawAnnotation.GetDictionary(PDFCosName.BS, null);
			if (bs != null)
			{
				border = new PDFAnnotationBorder(bs);

			}
			else //Get Border Array
			{
				// The /Border array holds horizontal radius, vertical radius, width and an
				// optional dash array, so width sits at index 2.
				PDFArray borders = RawAnnotation.GetArray(PDFCosName.Border, null);
				if (borders != null)
				{
					//Horizontal/Vertical Corner Radius + Width
					double width = 0;
					if (borders.Length >= 3)
					{
						PDFNumber j = borders[2] as PDFNumber;
						if (j != null)
							width = j.Value;
							
						if (borders.Length >= 4)
						{
							PDFArray k = borders[3] as PDFArray;
							if (k != null)
							{
								double[] borderStyles = k.ToDoubleArray();
								// A dash array whose first entry is zero draws nothing, so the
								// border is treated as having no width.
								if (borderStyles.Length > 0 && borderStyles[0]==0)
									width = 0;
							}
						}

					}
					// A usable width is moved from /Border into a new /BS entry, so only one
					// border form remains; a zero width leaves the array untouched and Border
					// stays null.
					if (width > 0)
					{
						RawAnnotation.RemoveObject(PDFCosName.Border); //Remove
						PDFAnnotationBorder newBorder = new PDFAnnotationBorder();
						newBorder.Width = width;
						Border = newBorder;
					}
				}
			}

			// The action is rebuilt from /A here, so later changes through Action replace the
			// dictionary rather than edit it.
			PDFDictionary action = RawAnnotation.GetDictionary(PDFCosName.A, null);
			if (action != null)
			{
				this.action = PDFAction.GetAction(action);
			}
			annotationType = PDFAnnotationType.Link;
		}

		internal override void EnsureDictionaryCreated()
		{
			base.EnsureDictionaryCreated();
		}

		/// <summary>
		/// Turns a /Dest array into an explicit GoTo action; with no /Dest the annotation is left
		/// as it is.
		/// </summary>
		internal void UpdateLinkAnnots(PDFCosObject pdfSrcAnnot)
		{
			PDFArray dest = RawAnnotation.GetArray(PDFCosName.Dest, null);

			if(dest != null)
			{
				PDFAction newAction=null;
				// A number in the first slot means a page index rather than a page reference,
				// which is treated as a remote destination.
				if (dest.GetItem(0) is PDFNumber)
				{
					PDFRemotePageDestination temp = new PDFRemotePageDestination(dest);
					newAction = new PDFRemoteGoToAction();
					((PDFRemoteGoToAction) newAction).Destination = temp;
				}
				else
				{
					PDFPageDestination temp = new PDFPageDestination(dest);
					newAction = new PDFGoToAction();
					((PDFGoToAction) newAction).Destination = temp;
				}
				Action = newAction;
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
				base.Appearance = value;
			}
		}

		/// <summary>
		/// Gets or sets the link annotation border.
		/// </summary>
		public PDFAnnotationBorder Border
		{
			get
			{
				return border;
			}
			set
			{
				// Assigning the same instance again does nothing, so no modification event is
				// raised.
				if (!object.ReferenceEquals(value, border))
				{
					border = value;
					if (border != null)
					{
						RawAnnotation.SetValue(PDFCosName.BS, border.RawBorder);
					}
					else
					{
						RawAnnotation.RemoveObject(PDFCosName.BS); //Remove
					}

					OnAnnotationModified();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets an action to be performed when the link annotation is activated.
		/// </summary>
		public PDFAction Action
		{
			get
			{
				return action;
			}
			set
			{
				if (!object.ReferenceEquals(action, value))
				{
					action = value;
					if (action != null)
					{
						// The dictionary is stored by reference, so later edits to the action
						// object show up in the annotation.
						RawAnnotation.SetValue(PDFCosName.A, action.Dictionary);
					}
					else
					{
						RawAnnotation.RemoveObject(PDFCosName.A); //Remove
					}
				}
			}
		}

		/// <summary>
		/// The name of a PDF document owner.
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
		/// Gets or sets the annotation's highlighting mode.
		/// </summary>
		public PDFLinkHighlightMode HighlightMode
		{
			get
			{
				PDFLinkHighlightMode value = PDFLinkHighlightMode.None;
				// Any other name, or none, reads back as None.
				string strValue = RawAnnotation.GetString(PDFCosName.H, "");
				switch (strValue)
				{
					case "/I":
						value = PDFLinkHighlightMode.Invert;
						break;
					case "/O":
						value = PDFLinkHighlightMode.Outline;
						break;
					case "/P":
						value = PDFLinkHighlightMode.Push;
						break;
				}
				return value;
			}
			set
			{
				// The first letter of the enum name becomes the PDF name, e.g. Outline gives "/O";
				// setting None writes "/N".
				RawAnnotation.SetName(PDFCosName.H, "/" + value.ToString().Substring(0, 1)); // /I /O /P
			}
		}
	}
}
