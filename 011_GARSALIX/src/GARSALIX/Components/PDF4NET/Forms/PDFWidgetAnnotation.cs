/*
 * Represents one on-page widget of a form field and writes it as a PDF widget annotation
 * dictionary. The widget holds a slot list of appearance objects, an action set, and border,
 * color, alignment, rotation and visibility settings. It also refers back to its owning field,
 * whose runtime type selects which /AP, /AS, /H and /MK entries are written. Saving runs through
 * the overrides in phases: AssignObjectID numbers the appearances, then the actions, then the
 * annotation. SaveObject or WritePDFObjectToStream then writes those child objects first and the
 * widget dictionary that references their object numbers last. SetFDFValues updates the visibility
 * status from imported FDF data.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET.IO;
using GARSALIX.Components.PDF4NET.Util;
using GARSALIX.Components.PDF4NET.PDFFile;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;

namespace GARSALIX.Components.PDF4NET.Forms
{
	/// <summary>
	/// Class that define a PDF widget annotation
	/// </summary>
	public class PDFWidgetAnnotation : PDFAnnotation
	{
		/// <summary>
		/// Text alignment. Only a value other than Left produces a /Q entry, written as the enum's
		/// integer value.
		/// </summary>
		protected FieldTextAlign align;
		/// <summary>
		/// Additional-actions set owned by this widget. It is written, numbered and referenced
		/// through /AA only when it is not empty.
		/// </summary>
		protected PDFWidgetActions actions;
		/// <summary>
		/// Owning form field. Its runtime type decides which appearance and marker entries are
		/// written, and SaveObject uses its ObjectID as /Parent, so it must be set and numbered
		/// before saving.
		/// </summary>
		protected PDFField field;
		/// <summary>
		/// State name written as /AS for check boxes only; it starts as Off.
		/// </summary>
		protected string appearanceState;
		/// <summary>
		/// Appearance objects by slot. Text, signature, list and drop-down fields use slot 0. Push
		/// buttons use 0 normal, 1 rollover and 2 down. Check boxes and radio items use 0 and 1 for
		/// on and off normal, 2 and 3 for on and off rollover, and 4 and 5 for on and off down.
		/// Null slots are skipped.
		/// </summary>
		protected ArrayList appearances;
		/// <summary>
		/// Rotation in degrees. It is passed to the user-space conversion of the rectangle and
		/// written inside /MK as /R when not 0.
		/// </summary>
		protected int rotation;
		/// <summary>
		/// Optional border; null omits both /BS and the /BC border color.
		/// </summary>
		protected PDFFieldBorder border;
		/// <summary>
		/// Optional background color; null omits /BG.
		/// </summary>
		protected PDFColor backColor;
		protected PDFColor foreColor;
		/// <summary>
		/// Visibility status; its integer value is written directly as the annotation /F entry.
		/// </summary>
		protected FieldVisibilityStatus visibilityStatus;
		/// <summary>
		/// Tab order position, -1 until assigned.
		/// </summary>
		protected int tabOrderIndex = -1;

		/// <summary>
		/// Sets the defaults a new widget is written with: visible, no rotation, state Off, left
		/// alignment, an empty appearance list and an empty action set.
		/// </summary>
		protected PDFWidgetAnnotation()
		{
			appearances = new ArrayList();

			//default set up
			visibilityStatus = FieldVisibilityStatus.Visible;
			actions = new PDFWidgetActions(this);
			rotation = 0;
			appearanceState = "Off";
			align = FieldTextAlign.Left;
		}

		/// <summary>
		/// Binds the widget to its field after the chained constructor has applied the defaults.
		/// </summary>
		internal PDFWidgetAnnotation(PDFField field) : this()
		{
			this.field = field;
		}

		internal FieldTextAlign Align
		{
			get { return align; }
			set { align = value; }
		}

		internal PDFWidgetActions Actions
		{
			get { return actions; }
		}

		internal PDFField Field
		{
			get { return field; }
			set { field = value; }
		}
		
		internal string AppearanceState
		{
			get { return appearanceState; }
			set { appearanceState = value; }
		}

		internal ArrayList Appearances
		{
			get { return appearances; }
		}

		/// <summary>
		/// Shortcut to slot 0, used for the /AP entry of single-appearance fields. An empty list
		/// makes the indexer throw.
		/// </summary>
		internal PDFFieldAppearance Appearance
		{
			get
			{
				return (PDFFieldAppearance)appearances[0];
			}
		}

		internal int Rotation
		{
			get { return rotation; }
			// Only 0, 90, 180 and 270 are stored. Any other value, such as 45, is ignored silently
			// and the previous rotation is kept.
			set
			{
				if((value == 0) || (value == 90) || (value == 180)|| (value == 270))
					rotation = value;
			}
		}

		internal PDFFieldBorder Border
		{
			get { return border; }
			set { border = value; }
		}

		internal PDFColor BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		internal PDFColor ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		/// <summary>
		/// Exposes the visibility status that SetFDFValues updates and that the writers emit as /F.
		/// </summary>
		internal FieldVisibilityStatus PrintStatus
		{
			get { return visibilityStatus; }
			set { visibilityStatus = value; }
		}

		/// <summary>
		/// Drops the references to appearances, field, actions and page. The write, ID and save
		/// methods iterate the appearances and test the actions, so this widget cannot go through
		/// them afterwards; call this only once the widget is finished.
		/// </summary>
		internal void FreeResources()
		{
			appearances.Clear();
			appearances = null;
			field = null;
			actions = null;
			page = null;
		}

		internal int TabOrder
		{
			get { return tabOrderIndex; }
			set { tabOrderIndex = value; }
		}

		/// <summary>
		/// Method that sets the field values based on the FDF field contents
		/// </summary>
		/// <param name="fdfField"></param>
		internal virtual void SetFDFValues(FDFField fdfField)
		{
			// FieldFlags takes precedence; WidgetFieldFlags is consulted only when FieldFlags
			// equals long.MaxValue. In either branch only the exact values 4, 6, 0 and 36 change
			// the status. Any other value, for example 2, leaves the current status as it was. The
			// four tests are separate ifs, but the values are distinct, so at most one matches.
			if (fdfField.FieldFlags != long.MaxValue)
			{
				//check visibility
				if (fdfField.FieldFlags == 4)
				{
					visibilityStatus = FieldVisibilityStatus.Visible;
				}

				if (fdfField.FieldFlags == 6)
				{
					visibilityStatus = FieldVisibilityStatus.Hidden;
				}

				if (fdfField.FieldFlags == 0)
				{
					visibilityStatus = FieldVisibilityStatus.VisibleNonPrintable;
				}

				if (fdfField.FieldFlags == 36)
				{
					visibilityStatus = FieldVisibilityStatus.HiddenPrintable;
				}
			}
			else
			{
				if (fdfField.WidgetFieldFlags == 4)
				{
					visibilityStatus = FieldVisibilityStatus.Visible;
				}

				if (fdfField.WidgetFieldFlags == 6)
				{
					visibilityStatus = FieldVisibilityStatus.Hidden;
				}

				if (fdfField.WidgetFieldFlags == 0)
				{
					visibilityStatus = FieldVisibilityStatus.VisibleNonPrintable;
				}

				if (fdfField.WidgetFieldFlags == 36)
				{
					visibilityStatus = FieldVisibilityStatus.HiddenPrintable;
				}
			}
		}

		/// <summary>
		/// Writes the appearances, the non-empty action set, the base annotation objects and
		/// finally this widget dictionary. Unlike SaveObject it does no saved-session check and
		/// records no cross-reference offset. It emits /Parent and /P as fixed zero hex strings
		/// rather than object references.
		/// </summary>
		internal override void WritePDFObjectToStream(Stream objStream, ref int streamOffset)
		{
			//convert to user space and apply rotation
			PDFRect fieldRect = Encoder.ConvertToUserSpace(this.Rectangle, page, this.Rotation);

			// Each non-null appearance is resized to the converted rectangle before it is written,
			// so its box matches the widget. Only width and height are copied; a rect converted to
			// 100 by 20 gives every appearance a 100 by 20 box.
			for (int i = 0; i < appearances.Count; i++)
			{
				PDFFieldAppearance fieldAppearance = (PDFFieldAppearance)appearances[i];
				if (fieldAppearance != null)
				{
					fieldAppearance.Rectangle.Width = fieldRect.Width;
					fieldAppearance.Rectangle.Height = fieldRect.Height;
					fieldAppearance.WritePDFObjectToStream(objStream, ref streamOffset);
				}
			}

			//add actions
			if (!actions.IsEmpty())
			{
				// The action set receives the page's document only for the duration of its own
				// write and is detached again right after.
				actions.Document = page.Document;
				actions.WritePDFObjectToStream(objStream, ref streamOffset);
				actions.Document = null;
			}

			StringBuilder dataString = new StringBuilder();
			// Base annotation objects are written before this dictionary is streamed.
			base.WritePDFObjectToStream(objStream, ref streamOffset);

			// Rect values use the 0.### format, so 12.34567 is written as 12.346 and 10.0 as 10.
			dataString.AppendFormat("{0} 0 obj\n" + "<<\n" +
				"/Type /Annot\n" +
				"/Parent <0000000000>\n" +
				"/P <0000000000>\n" +
				"/Subtype /Widget\n" +
				"/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n" + "/F {5}\n",
				objectID, fieldRect.LLX, fieldRect.LLY, fieldRect.URX, fieldRect.URY, (int) visibilityStatus);


			//write the default appearance
			if (!(field is PDFSignatureField))
			{
				// Every field type except signatures gets /DA. Like every string written here, it
				// is passed through the document's security manager with this object number and
				// generation 0.
				string DAString = field.GetDefaultAppearanceString(this);
				byte[] strBuffer = Encoder.ConvertFromString(DAString);
				dataString.AppendFormat("/DA {0}\n", Encoder.ConvertToEncryptedString(field.Document.SecurityManager, (int)objectID, 0, strBuffer));
			}

			//write the implicit appearance based on widget annotation
			if ((field is PDFTextBoxField) || (field is PDFSignatureField))
			{
				// Single-appearance field types reference only the normal appearance in slot 0.
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFDropDownListField)
			{
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFListBoxField)
			{
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

            //write the implicit appearance based on widget annotation
            if (field is PDFPushbuttonField)
            {
                PDFPushbuttonField parentField = (PDFPushbuttonField)field;

                // /H takes the first letter of the HighlightMode enum name, so Push gives /H /P.
                dataString.AppendFormat("/H /{0}\n", parentField.HighlightMode.ToString().Substring(0, 1));

                // /AP is written only when slot 0 reports IsViewed. Rollover (slot 1) and down
                // (slot 2) entries are added only in Push mode and only for non-null slots. Those
                // slots must exist in Push mode, or the indexer throws.
                if (((PDFPushbuttonAppearance)appearances[0]).IsViewed())
                {
                    dataString.AppendFormat("/AP <</N {0} 0 R ", ((PDFFieldAppearance)appearances[0]).Appearance.ObjectID);

                    if (parentField.HighlightMode == HighlightMode.Push)
                    {
                        if (appearances[1] != null)
                            dataString.AppendFormat("/R {0} 0 R ", ((PDFFieldAppearance)(appearances[1])).Appearance.ObjectID);
                        
                        if (appearances[2] != null)
                            dataString.AppendFormat("/D {0} 0 R", ((PDFFieldAppearance)(appearances[2])).Appearance.ObjectID);
                    }

                    dataString.Append(">>\n");
                }
            }

			//write the implicit appearance based on widget annotation
            if (field is PDFCheckBoxField)
            {
                PDFCheckBoxField parentField = (PDFCheckBoxField)field;

                // The on-state key is the slot 0 appearance's state name converted to a PDF name.
                // Check boxes need six slots: slots 0 and 1 are dereferenced unconditionally for
                // /N, and slots 2 to 5 are indexed even when they hold null.
                string key = Encoder.ConvertToAsciiName(((PDFCheckBoxAppearance)appearances[0]).AppearanceState);
                dataString.AppendFormat("/AP <</N <</{0} {1} 0 R /Off {2} 0 R>>\n",
                    key,
                    ((PDFFieldAppearance)(appearances[0])).Appearance.ObjectID,
                    ((PDFFieldAppearance)(appearances[1])).Appearance.ObjectID);

                // A /R or /D sub-dictionary appears only if at least one of its two slots is set.
                // For example, only slot 3 set gives /R << /Off n 0 R>>.
                if ((appearances[2] != null) || (appearances[3] != null))
                {
                    dataString.Append("  /R <<");

                    if (appearances[2] != null)
                        dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)(appearances[2])).Appearance.ObjectID);
                    
                    if (appearances[3] != null)
                        dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)(appearances[3])).Appearance.ObjectID);

                    dataString.Append(">>\n");
                }

                if ((appearances[4] != null) || (appearances[5] != null))
                {
                    dataString.Append("  /D <<");

                    if (appearances[4] != null)
                        dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)(appearances[4])).Appearance.ObjectID);
                    
                    if (appearances[5] != null)
                        dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)(appearances[5])).Appearance.ObjectID);

                    dataString.Append(">>\n");
                }

                // Closes /AP. /AS then comes from the widget's own appearanceState field, not from
                // the slot 0 state used for the key.
                dataString.Append(">>\n");
                dataString.AppendFormat("/AS /{0}\n", appearanceState);
            }

            //write the implicit appearance based on widget annotation
            if (field is PDFRadioButtonListField)
            {
				// For radio buttons the widget itself is the item, so this is cast to
				// PDFRadioButtonItem. The on-state key comes from the item's Value rather than
				// from an appearance.
				PDFRadioButtonItem parentField = (PDFRadioButtonItem)this;

                string key = Encoder.ConvertToAsciiName(parentField.Value);
                dataString.AppendFormat("/AP <</N <</{0} {1} 0 R /Off {2} 0 R>>\n", key, 
                    ((PDFFieldAppearance)appearances[0]).Appearance.ObjectID, 
                    ((PDFFieldAppearance)appearances[1]).Appearance.ObjectID);

                if ((appearances[2] != null) || (appearances[3] != null))
                {
                    dataString.Append("  /R <<");

                    if (appearances[2] != null)
                        dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[2]).Appearance.ObjectID);

                    if (appearances[3] != null)
                        dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[3]).Appearance.ObjectID);

                    dataString.Append(">>\n");
                }

                if ((appearances[4] != null) || (appearances[5] != null))
                {
                    dataString.Append("  /D <<");

                    if (appearances[4] != null)
                        dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[4]).Appearance.ObjectID);
                    
                    if (appearances[5] != null)
                        dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[5]).Appearance.ObjectID);

                    dataString.Append(">>\n");
                }

                dataString.Append(">>\n");

				// A checked item shows its own key and an unchecked one Off, so within a group
				// only checked items display their on appearance.
				string checkedStatus = (parentField.Checked) ? key : "Off";
                dataString.AppendFormat("/AS /{0}\n", checkedStatus);
            }

			// /BS uses the first letter of the style enum name and a dash array of three times the
			// width; width 2 gives /W 2 and /D [6 6].
			if (border != null)
				dataString.AppendFormat("/BS <</Type /Border /W {0:0.###} /S /{1} /D [{2:0.###} {2:0.###}]>>\n", border.Width, border.Style.ToString("g").Substring(0, 1), 3.0f * border.Width);

			// Left alignment is omitted; any other alignment is written as its enum integer.
			if (align != FieldTextAlign.Left)
				dataString.AppendFormat("/Q {0}\n", (int)align);

			//write fore/back colors
			dataString.Append("/MK <<");
			// /MK is opened unconditionally and closed after the marker entries, even if nothing
			// is added. Colors are converted from 0-255 channels to 0-1 fractions, so 255 writes 1
			// and 128 writes 0.502.
			if (((border != null) && (border.Color != null)) ||
				((backColor != null)))
			{
				if ((border != null) && (border.Color != null))
					dataString.AppendFormat("/BC [{0:0.###} {1:0.###} {2:0.###}] ", border.Color.R / 255.0f, border.Color.G / 255.0f, border.Color.B / 255.0f);
				if (backColor != null)
					dataString.AppendFormat("/BG [{0:0.###} {1:0.###} {2:0.###}]", backColor.R / 255.0f, backColor.G / 255.0f, backColor.B / 255.0f);
			}

			// Rotation belongs inside /MK here, next to the colors and captions.
			if (rotation != 0)
				dataString.AppendFormat("/R {0} ", rotation);


			// The push button caption goes into /MK as /CA. /TP and the /I icon reference are
			// added only when the icon layout is not Nothing.
			if (field is PDFPushbuttonField)
			{
				PDFPushbuttonAppearance appearance = (PDFPushbuttonAppearance) appearances[0];
				byte[] strBuffer = Encoder.ConvertFromString(appearance.Caption);
				dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(page.Document.SecurityManager, (int)objectID, 0, strBuffer));

				if (appearance.IconLayout != PDFIconLayoutMode.Nothing)
				{
					dataString.AppendFormat("/TP {0}\n", (int)appearance.IconLayout);

					if (appearance.Icon != null)
					{
						// When the icon's XObject has a parent object, the parent's object number
						// is referenced instead of the XObject's own.
						if (appearance.Icon.XObject.ParentObject == null)
							dataString.AppendFormat("/I {0} 0 R\n", appearance.Icon.XObject.ObjectID);
						else
							dataString.AppendFormat("/I {0} 0 R\n", appearance.Icon.XObject.ParentObject.ObjectID);
					}
				}

				// Rollover and down captions and icons (/RC, /RI, /AC, /IX) are written only in
				// Push mode. The as casts let null slots and slots of another type be skipped.
				if (((PDFPushbuttonField) field).HighlightMode == HighlightMode.Push)
				{
					PDFPushbuttonAppearance appearance2 = appearances[1] as PDFPushbuttonAppearance;
					if (appearance2 != null)
					{
						strBuffer = Encoder.ConvertFromString(appearance2.Caption);
						dataString.AppendFormat("/RC {0}\n", Encoder.ConvertToEncryptedString(page.Document.SecurityManager, (int)objectID, 0, strBuffer));

						if ((appearance2.IconLayout != PDFIconLayoutMode.Nothing) && (appearance2.Icon != null))
						{
							if (appearance2.Icon.XObject.ParentObject == null)
								dataString.AppendFormat("/RI {0} 0 R\n", appearance2.Icon.XObject.ObjectID);
							else
								dataString.AppendFormat("/RI {0} 0 R\n", appearance2.Icon.XObject.ParentObject.ObjectID);
						}
					}

					PDFPushbuttonAppearance appearance3 = appearances[2] as PDFPushbuttonAppearance;
					if (appearance3 != null)
					{
						strBuffer = Encoder.ConvertFromString(appearance3.Caption);
						dataString.AppendFormat("/AC {0}\n", Encoder.ConvertToEncryptedString(page.Document.SecurityManager, (int)objectID, 0, strBuffer));

						if ((appearance3.IconLayout != PDFIconLayoutMode.Nothing) && (appearance3.Icon != null))
						{
							if (appearance3.Icon.XObject.ParentObject == null)
								dataString.AppendFormat("/IX {0} 0 R\n", appearance3.Icon.XObject.ObjectID);
							else
								dataString.AppendFormat("/IX {0} 0 R\n", appearance3.Icon.XObject.ParentObject.ObjectID);
						}
					}
				}
			}

			//for checkbox's
			if (field is PDFCheckBoxField)
			{
				// The check box marker style is mapped to a character written as /MK /CA; an empty
				// character string writes nothing.
				PDFCheckBoxField checkBox = (PDFCheckBoxField)field;

				string bmStyle = PDFCheckBoxField.GetMarkerStyleCharacter(checkBox.Style);
				if (bmStyle != "")
				{
					byte[] strBuffer = Encoder.ConvertFromString(bmStyle);
					dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(page.Document.SecurityManager, (int)objectID, 0, strBuffer)); 
				}
			}

			//for radio button's
			if (field is PDFRadioButtonListField)
			{
                // Radio groups reuse the check box helper to map their style to a marker
                // character, with the same empty-string rule.
                PDFRadioButtonListField radioButton = (PDFRadioButtonListField)field;

                string bmStyle2 = PDFCheckBoxField.GetMarkerStyleCharacter(radioButton.Style);
				if (bmStyle2 != "")
				{
					byte[] strBuffer = Encoder.ConvertFromString(bmStyle2);
					dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(page.Document.SecurityManager, (int)objectID, 0, strBuffer)); 
				}
			}

			// Closes /MK. /AA follows outside it and appears only when the action set is
			// non-empty, the same condition under which the set was written above.
			dataString.Append(">>\n");

			if (!actions.IsEmpty())
				dataString.AppendFormat("/AA {0} 0 R\n", actions.ObjectID);

			dataString.Append(">>\nendobj\n");

            // The whole dictionary is built in memory and streamed in one call.
            WriteStringToStream(objStream, dataString.ToString());
		}

		/// <summary>
		/// Emits the extra objects of the non-null appearances, then the non-empty actions, then
		/// the base annotation's, in the same order as the writers.
		/// </summary>
		internal override void AddObjectsToStream(Stream objStream)
		{
			for (int i = 0; i < appearances.Count; i++)
			{
				PDFFieldAppearance fieldAppearance = (PDFFieldAppearance)appearances[i];
				if (fieldAppearance != null)
				{
					fieldAppearance.AddObjectsToStream(objStream);
				}
			}

			if (!actions.IsEmpty())
			{
				actions.AddObjectsToStream(objStream);
			}

			base.AddObjectsToStream(objStream);
		}

		/// <summary>
		/// Propagates the first page's object ID to the base annotation, then to every non-null
		/// appearance and to the non-empty action set.
		/// </summary>
		protected internal override void AssignObjectToFirstPage(int firstPageID)
		{
			base.AssignObjectToFirstPage(firstPageID);

			// Appearance Resources
			for (int i = 0; i < appearances.Count; i++)
			{

                PDFFieldAppearance fieldAppearance = appearances[i] as PDFFieldAppearance;
                if (fieldAppearance != null)
				{
					fieldAppearance.AssignObjectToFirstPage(firstPageID);
				}
			}

			// Actions Resources
			if (!actions.IsEmpty())
			{
				actions.AssignObjectToFirstPage(firstPageID);
			}
		}

		/// <summary>
		/// Numbers objects from the shared counter passed by reference. Non-null appearances come
		/// first, then the non-empty actions, then the annotation itself through base, and each
		/// call continues from where the previous one stopped. This ordering gives the appearances
		/// and actions their numbers before the dictionary references them.
		/// </summary>
		protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
		{
			for (int i = 0; i < appearances.Count; i++)
			{
                PDFFieldAppearance fieldAppearance = appearances[i] as PDFFieldAppearance;
                if (fieldAppearance != null)
                {
                    fieldAppearance.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
                }
			}

			if (!actions.IsEmpty())
			{
				actions.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
			}

			base.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
		}

		/// <summary>
		/// Writes this widget once per saving session. Appearances, actions and base objects go
		/// first, then the dictionary with real /Parent and /P references, and finally its byte
		/// length is recorded for the cross-reference data.
		/// </summary>
		protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
		{
			// Returns early if this widget was already written in the current session, so a widget
			// reached by several paths is emitted only once.
			if (IsSaved(doc.SavingSessionID)) return;

			//convert to user space and apply rotation
			PDFRect fieldRect = Encoder.ConvertToUserSpace(this.Rectangle, page, this.Rotation);

			// Appearances get the widget's converted width and height before being saved, exactly
			// as in WritePDFObjectToStream.
			for (int i = 0; i < appearances.Count; i++)
			{
				PDFFieldAppearance fieldAppearance = (PDFFieldAppearance)appearances[i];
				if (fieldAppearance != null)
				{
					fieldAppearance.Rectangle.Width = fieldRect.Width;
					fieldAppearance.Rectangle.Height = fieldRect.Height;
					fieldAppearance.SaveObject(doc, pdfStream);
				}
			}

			//add actions
			if (!actions.IsEmpty())
			{
				actions.SaveObject(doc, pdfStream);
			}

			base.SaveObject(doc, pdfStream);

			StringBuilder dataString = new StringBuilder();
			// /Parent and /P are the field's and page's object numbers, so both must already be
			// numbered when this runs.
			dataString.AppendFormat("{0} 0 obj\n" + "<<\n" +
				"/Type /Annot\n" +
				"/Subtype /Widget\n" +
				"/Rect [{1:0.###} {2:0.###} {3:0.###} {4:0.###}]\n" + "/F {5}\n" +
				"/Parent {6} 0 R\n" +
				"/P {7} 0 R\n",
				objectID, fieldRect.LLX, fieldRect.LLY, fieldRect.URX, fieldRect.URY, (int) visibilityStatus, field.ObjectID, page.ObjectID);


			//write the default appearance
			if (!(field is PDFSignatureField))
			{
				string DAString = field.GetDefaultAppearanceString(this);
				byte[] strBuffer = Encoder.ConvertFromString(DAString);
				dataString.AppendFormat("/DA {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer));
			}

			//write the implicit appearance based on widget annotation
			if ((field is PDFTextBoxField) || (field is PDFSignatureField))
			{
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFDropDownListField)
			{
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFListBoxField)
			{
				dataString.AppendFormat("/AP <</N {0} 0 R>>\n", Appearance.Appearance.ObjectID);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFPushbuttonField)
			{
				PDFPushbuttonField parentField = (PDFPushbuttonField)field;

				dataString.AppendFormat("/H /{0}\n", parentField.HighlightMode.ToString().Substring(0, 1));

				// The push button /AP uses the same IsViewed and Push-mode slot rules as the
				// stream writer.
				if (((PDFPushbuttonAppearance)appearances[0]).IsViewed())
				{
					dataString.AppendFormat("/AP <</N {0} 0 R ", ((PDFFieldAppearance)appearances[0]).Appearance.ObjectID);

					if (parentField.HighlightMode == HighlightMode.Push)
					{
						if (appearances[1] != null)
							dataString.AppendFormat("/R {0} 0 R ", ((PDFFieldAppearance)appearances[1]).Appearance.ObjectID);
						if (appearances[2] != null)
							dataString.AppendFormat("/D {0} 0 R", ((PDFFieldAppearance)(appearances[2])).Appearance.ObjectID);
					}

					dataString.Append(">>\n");
				}
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFCheckBoxField)
			{
				PDFCheckBoxField parentField = (PDFCheckBoxField)field;

				// Check boxes again need six slots, and the key comes from the slot 0 appearance
				// state.
				string key = Encoder.ConvertToAsciiName(((PDFCheckBoxAppearance)appearances[0]).AppearanceState);
				dataString.AppendFormat("/AP <</N <</{0} {1} 0 R /Off {2} 0 R>>\n",
					key,
					((PDFFieldAppearance)appearances[0]).Appearance.ObjectID,
					((PDFFieldAppearance)appearances[1]).Appearance.ObjectID);

				if ((appearances[2] != null) || (appearances[3] != null))
				{
					dataString.Append("  /R <<");

					if (appearances[2] != null)
						dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[2]).Appearance.ObjectID);
					
					if (appearances[3] != null)
						dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[3]).Appearance.ObjectID);

					dataString.Append(">>\n");
				}

				if ((appearances[4] != null) || (appearances[5] != null))
				{
					dataString.Append("  /D <<");

					if (appearances[4] != null)
						dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[4]).Appearance.ObjectID);
					
					if (appearances[5] != null)
						dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[5]).Appearance.ObjectID);

					dataString.Append(">>\n");
				}

				dataString.Append(">>\n");
				dataString.AppendFormat("/AS /{0}\n", appearanceState);
			}

			//write the implicit appearance based on widget annotation
			if (field is PDFRadioButtonListField)
			{
				// The radio item key comes from its Value, and the item's Checked flag picks the
				// /AS value below.
				PDFRadioButtonItem parentField = (PDFRadioButtonItem)this;

				string key = Encoder.ConvertToAsciiName(parentField.Value);
				dataString.AppendFormat("/AP <</N <</{0} {1} 0 R /Off {2} 0 R>>\n", key, 
					((PDFFieldAppearance)appearances[0]).Appearance.ObjectID, 
					((PDFFieldAppearance)appearances[1]).Appearance.ObjectID);

				if ((appearances[2] != null) || (appearances[3] != null))
				{
					dataString.Append("  /R <<");

					if (appearances[2] != null)
						dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[2]).Appearance.ObjectID);
					
					if (appearances[3] != null)
						dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[3]).Appearance.ObjectID);

					dataString.Append(">>\n");
				}

				if ((appearances[4] != null) || (appearances[5] != null))
				{
					dataString.Append("  /D <<");

					if (appearances[4] != null)
						dataString.AppendFormat("/{0} {1} 0 R", key, ((PDFFieldAppearance)appearances[4]).Appearance.ObjectID);
					
					if (appearances[5] != null)
						dataString.AppendFormat("/Off {0} 0 R", ((PDFFieldAppearance)appearances[5]).Appearance.ObjectID);

					dataString.Append(">>\n");
				}

				dataString.Append(">>\n");

				string checkedStatus = (parentField.Checked) ? key : "Off";
				dataString.AppendFormat("/AS /{0}\n", checkedStatus);
			}


			// The border dash is again three times the width; width 1.5 gives /D [4.5 4.5].
			if (border != null)
				dataString.AppendFormat("/BS <</Type /Border /W {0:0.###} /S /{1} /D [{2:0.###} {2:0.###}]>>\n", border.Width, border.Style.ToString("g").Substring(0, 1), 3.0f * border.Width);

			if (align != FieldTextAlign.Left)
				dataString.AppendFormat("/Q {0}\n", (int)align);

			//write fore/back colors
			dataString.Append("/MK <<");
			// Colors are converted to 0-1 fractions; for example a channel of 51 writes 0.2.
			if (((border != null) && (border.Color != null)) ||
				((backColor != null)))
			{
				if ((border != null) && (border.Color != null))
					dataString.AppendFormat("/BC [{0:0.###} {1:0.###} {2:0.###}] ", border.Color.R / 255.0f, border.Color.G / 255.0f, border.Color.B / 255.0f);
				if (backColor != null)
					dataString.AppendFormat("/BG [{0:0.###} {1:0.###} {2:0.###}]", backColor.R / 255.0f, backColor.G / 255.0f, backColor.B / 255.0f);
			}

			if (rotation != 0)
				dataString.AppendFormat("/R {0} ", rotation);

			// Push button captions and icons follow the same Push-mode and layout rules as the
			// stream writer, encrypted through doc.SecurityManager.
			if (field is PDFPushbuttonField)
			{
				PDFPushbuttonAppearance appearance = (PDFPushbuttonAppearance) appearances[0];
				byte[] strBuffer = Encoder.ConvertFromString(appearance.Caption);
				dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer));

				if (appearance.IconLayout != PDFIconLayoutMode.Nothing)
				{
					dataString.AppendFormat("/TP {0}\n", (int)appearance.IconLayout);

					if (appearance.Icon != null)
					{
						if (appearance.Icon.XObject.ParentObject == null)
							dataString.AppendFormat("/I {0} 0 R\n", appearance.Icon.XObject.ObjectID);
						else
							dataString.AppendFormat("/I {0} 0 R\n", appearance.Icon.XObject.ParentObject.ObjectID);
					}
				}

				if (((PDFPushbuttonField) field).HighlightMode == HighlightMode.Push)
				{
					PDFPushbuttonAppearance appearance2 = appearances[1] as PDFPushbuttonAppearance;
					if (appearance2 != null)
					{
						strBuffer = Encoder.ConvertFromString(appearance2.Caption);
						dataString.AppendFormat("/RC {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer));

						if ((appearance2.IconLayout != PDFIconLayoutMode.Nothing) && (appearance2.Icon != null))
						{
							if (appearance2.Icon.XObject.ParentObject == null)
								dataString.AppendFormat("/RI {0} 0 R\n", appearance2.Icon.XObject.ObjectID);
							else
								dataString.AppendFormat("/RI {0} 0 R\n", appearance2.Icon.XObject.ParentObject.ObjectID);
						}
					}

					PDFPushbuttonAppearance appearance3 = appearances[2] as PDFPushbuttonAppearance;
					if (appearance3 != null)
					{
						strBuffer = Encoder.ConvertFromString(appearance3.Caption);
						dataString.AppendFormat("/AC {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer));

						if ((appearance3.IconLayout != PDFIconLayoutMode.Nothing) && (appearance3.Icon != null))
						{
							if (appearance3.Icon.XObject.ParentObject == null)
								dataString.AppendFormat("/IX {0} 0 R\n", appearance3.Icon.XObject.ObjectID);
							else
								dataString.AppendFormat("/IX {0} 0 R\n", appearance3.Icon.XObject.ParentObject.ObjectID);
						}
					}
				}
			}

			//for checkbox's
			if (field is PDFCheckBoxField)
			{
				PDFCheckBoxField checkBox = (PDFCheckBoxField)field;

				string bmStyle = PDFCheckBoxField.GetMarkerStyleCharacter(checkBox.Style);
				if (bmStyle != "")
				{
					byte[] strBuffer = Encoder.ConvertFromString(bmStyle);
					dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer)); 
				}
			}

			//for radio button's
			if (field is PDFRadioButtonListField)
			{
				PDFRadioButtonListField radioButton = (PDFRadioButtonListField)field;

				string bmStyle = PDFCheckBoxField.GetMarkerStyleCharacter(radioButton.Style);
				if (bmStyle != "")
				{
					byte[] strBuffer = Encoder.ConvertFromString(bmStyle);
					dataString.AppendFormat("/CA {0}\n", Encoder.ConvertToEncryptedString(doc.SecurityManager, (int)objectID, 0, strBuffer)); 
				}
			}

			// Closes /MK before the optional /AA reference.
			dataString.Append(">>\n");

			if (!actions.IsEmpty())
				dataString.AppendFormat("/AA {0} 0 R\n", actions.ObjectID);

			dataString.Append(">>\nendobj\n");


			// The recorded size is the end position minus the start position; writing from 1000 to
			// 1350 records 350 for this object.
			long startOffset = pdfStream.Position;
			WriteObjectToStream(pdfStream, dataString);

			//calculate object size and updated xrefinfo
			long endOffset = pdfStream.Position;
			doc.UpdateXRefInfoOffset(objectID, endOffset - startOffset);
		}
	}
}
