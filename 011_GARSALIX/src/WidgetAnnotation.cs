/*
 * Holds one form field or widget annotation as raw PDF dictionary values and sub-objects, and
 * writes it as a numbered PDF object. CountObjects reserves object numbers for sub-objects not yet
 * counted. WriteToStream then writes the child widgets and sub-objects, followed by this
 * dictionary, which points to their numbers. CloseObject walks the same sub-objects in the same
 * order. RefreshWidget rebuilds the appearance stream and the /V, /AS, /I and /TI values from the
 * bound PDFField, using MakeWidgetProxy, Prepare and the Print methods. It has to run before
 * WriteToStream for those values to reach the output.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// Stores an form field as an annotation.
/// </summary>
internal class WidgetAnnotation : PDFImportedObject
{
	/// <summary>
	/// A null object field, an empty string or a -1 sentinel (used by m_MaxLength, m_TopIndex,
	/// m_Justification, m_F and m_CA) each mean "not set". WriteToStream then leaves that key out
	/// of the dictionary.
	/// </summary>
	private AdditionalActionsDictionary m_AA;
	private PDFField m_Field = null;
	private int m_FieldId = 0;
	private string m_FieldType = "";
	private WidgetAnnotation m_Parent = null;
	private PDFPage m_Page = null;
	/// <summary>
	/// Child WidgetAnnotation objects. Every element is cast to WidgetAnnotation, so nothing else
	/// may be stored here.
	/// </summary>
	private ArrayList m_Kids = null;
	private string m_Name = "";
	private string m_Alternative = "";
	private string m_MappingName = "";
	private int m_Flags = 0;
	private string m_Value = "";
	private string m_DefaultValue = "";
	/// <summary>
	/// Each element is either a string or a two-element object[] of strings, which WriteToStream
	/// writes as a nested pair.
	/// </summary>
	private ArrayList m_Options = null;
	private string m_OptionKeys = "";
	private int m_MaxLength = -1;
	private int m_TopIndex = -1;
	/// <summary>
	/// Written verbatim as /I, so it must already be PDF array syntax. MakeWidgetProxy sets it to
	/// values like "[2]".
	/// </summary>
	private string m_SelectedValues = "";
	private ResourceDictionary m_DR = null;
	private string m_DefaultAppearance = "";
	private int m_Justification = -1;
	private string m_Subtype = "";
	private string m_Contents = "";
	/// <summary>
	/// Raw PDF rectangle text. It is written verbatim as /Rect, and MakeWidgetProxy parses it to
	/// size the appearance box.
	/// </summary>
	private string m_Rectangle = "";
	private string m_NM = "";
	private string m_M = "";
	private int m_F = -1;
	private BorderStyleDictionary m_BS = null;
	private string m_Border = "";
	private AppearanceDictionary m_AP = null;
	private string m_AS = "";
	private string m_C = "";
	private float m_CA = -1f;
	private PdfAnnotation m_Popup = null;
	private ActionDictionary m_A = null;
	private string m_H = "";
	private AppearanceCharacteristicsDictionary m_MK = null;

	public PDFField Field
	{
		get { return m_Field; }
		set { m_Field = value; }
	}
	
	public int FieldId
	{
		get { return m_FieldId; }
		set { m_FieldId = value; }
	}
	
	public string FieldType
	{
		get { return m_FieldType; }
		set { m_FieldType = value; }
	}
	
	public WidgetAnnotation Parent
	{
		get { return m_Parent; }
		set { m_Parent = value; }
	}
	
	public PDFPage Page
	{
		get { return m_Page; }
		set { m_Page = value; }
	}
	
	public ArrayList Kids
	{
		get { return m_Kids; }
		set { m_Kids = value; }
	}
	
	public string Name
	{
		get { return m_Name; }
		set { m_Name = value; }
	}
	
	public string AlternateName
	{
		get { return m_Alternative; }
		set { m_Alternative = value; }
	}
	
	public string MappingName
	{
		get { return m_MappingName; }
		set { m_MappingName = value; }
	}
	
	public int Flags
	{
		get { return m_Flags; }
		set { m_Flags = value; }
	}

	public string Value
	{
		get { return m_Value; }
		set { m_Value = value; }
	}
	
	public string DefaultValue
	{
		get { return m_DefaultValue; }
		set { m_DefaultValue = value; }
	}
	
	public ArrayList Options
	{
		get { return m_Options; }
		set { m_Options = value; }
	}
	
	public string OptionKeys
	{
		get { return m_OptionKeys; }
		set { m_OptionKeys = value; }
	}
	
	public int MaxLength
	{
		get { return m_MaxLength; }
		set { m_MaxLength = value; }
	}
	
	public int TopIndex
	{
		get { return m_TopIndex; }
		set { m_TopIndex = value; }
	}
	
	public string SelectedValues
	{
		get { return m_SelectedValues; }
		set { m_SelectedValues = value; }
	}
	
	public ResourceDictionary DefaultResources
	{
		get { return m_DR; }
		set { m_DR = value; }
	}
	
	public string DefaultAppearance
	{
		get { return m_DefaultAppearance; }
		set { m_DefaultAppearance = value; }
	}
	
	public int Quadding
	{
		get { return m_Justification; }
		set { m_Justification = value; }
	}
	
	public string Subtype
	{
		get { return m_Subtype; }
		set { m_Subtype = value; }
	}
	
	public string Contents
	{
		get { return m_Contents; }
		set { m_Contents = value; }
	}
	
	public string Rect
	{
		get { return m_Rectangle; }
		set { m_Rectangle = value; }
	}
	
	public string AnnotationName
	{
		get { return m_NM; }
		set { m_NM = value; }
	}
	
	public string ModifiedDate
	{
		get { return m_M; }
		set { m_M = value; }
	}
	
	public int AnnotationFlags
	{
		get { return m_F; }
		set { m_F = value; }
	}
	
	public BorderStyleDictionary BorderStyle
	{
		get { return m_BS; }
		set { m_BS = value; }
	}
	
	public string Border
	{
		get { return m_Border; }
		set { m_Border = value; }
	}
	
	public AppearanceDictionary Appearance
	{
		get { return m_AP; }
		set { m_AP = value; }
	}
	
	public string AppearanceState
	{
		get { return m_AS; }
		set { m_AS = value; }
	}
	
	public string Color
	{
		get { return m_C; }
		set { m_C = value; }
	}
	
	public float Opacity
	{
		get { return m_CA; }
		set { m_CA = value; }
	}
	
	public PdfAnnotation Popup
	{
		get { return m_Popup; }
		set { m_Popup = value; }
	}
	
	public ActionDictionary Action
	{
		get { return m_A; }
		set { m_A = value; }
	}
	
	public AdditionalActionsDictionary AdditionalActions
	{
		get { return m_AA; }
		set { m_AA = value; }
	}
	
	public string HighlightMode
	{
		get { return m_H; }
		set { m_H = value; }
	}
	
	public AppearanceCharacteristicsDictionary AppearanceCharacteristics
	{
		get { return m_MK; }
		set { m_MK = value; }
	}
	
	internal override void WriteToStream(Stream outputStream, ref int objID)
	{
		// Guards against writing the object twice into the same stream. Writing into a different
		// stream is allowed again.
		if (isObjectSaved && lastSaveObjectStream == outputStream)
			return;
		
		// Compute stream offset from position of this following objects:
		objectID = objID + this.CountObjects();

		// Write all child fields
		if (m_Kids != null)
		{
			// Children are written first, and all of them share the objID counter. Their ObjectId
			// values therefore exist when /Kids is written below. Each child's own number is fixed
			// at the start of its call, before its kids are written, so a child's /Parent lookup
			// finds this object's number.
			for(int i=0; i<m_Kids.Count; i++)
			{
				WidgetAnnotation cd = (WidgetAnnotation)m_Kids[i];
				cd.Document = document;
				cd.WriteToStream(outputStream, ref objID);
			}
		}

		// Append internal objects
		if (m_DR != null)
		{
			// Every sub-object gets this widget's document before it writes. The resource
			// dictionary uses WriteResources instead of WriteToStream.
			m_DR.Document = document;
			m_DR.WriteResources(outputStream, ref objID);
		}
		if (m_BS != null)
		{
			m_BS.Document = document;
			m_BS.WriteToStream(outputStream, ref objID);
		}
		if (m_AP != null)
		{
			m_AP.Document = document;
			m_AP.WriteToStream(outputStream, ref objID);
		}
		if (m_A != null)
		{
			m_A.Document = document;
			m_A.WriteToStream(outputStream, ref objID);
		}
		if (m_AA != null)
		{
			m_AA.Document = document;
			m_AA.WriteToStream(outputStream, ref objID);
		}
		if (m_Popup != null)
		{
			m_Popup.Document = document;
			m_Popup.WriteToStream(outputStream, ref objID);
		}
		if (m_MK != null)
		{
			m_MK.Document = document;
			m_MK.WriteToStream(outputStream, ref objID);
		}
		
		// Runs only after all referenced objects are written, right before this dictionary's own
		// text is built.
		base.WriteToStream(outputStream, ref objID);

		StringBuilder acroDictionary = new StringBuilder();
		// Uses the number computed at the start of this call, with generation 0.
		acroDictionary.AppendFormat("{0} 0 obj\n<<\n", objectID);
		if (m_FieldType != "")
			acroDictionary.AppendFormat("/FT {0}\n", m_FieldType);
		if (m_Parent != null)
			acroDictionary.AppendFormat("/Parent {0} 0 R\n", ((PDFImportedObject)m_Parent).ObjectId);

		string encName = "";

		if (m_Kids != null)
		{
			acroDictionary.Append("/Kids [");
			for(int i=0; i<m_Kids.Count; i++)
			{
				WidgetAnnotation cd = (WidgetAnnotation)m_Kids[i];
				acroDictionary.AppendFormat("{0} 0 R ", ((PDFImportedObject)cd).ObjectId);
			}
			acroDictionary.Append("]\n");
		}

		if (m_Name != "")
		{
			// Text values go through EncodeString with the document's security manager, this
			// object's number and generation 0. The bytes come from ASCII, so non-ASCII characters
			// become '?'.
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_Name));
			acroDictionary.AppendFormat("/T {0}\n", encName);
		}
		if (m_Alternative != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_Alternative));
			acroDictionary.AppendFormat("/TU {0}\n", encName);
		}
		if (m_MappingName != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_MappingName));
			acroDictionary.AppendFormat("/TM {0}\n", encName);
		}
		// Reads through the Flags property, which returns m_Flags. A value of 0 leaves /Ff out.
		if (this.Flags != 0)
			acroDictionary.AppendFormat("/Ff {0}\n", m_Flags);
		if (m_Value != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_Value));
			acroDictionary.AppendFormat("/V {0}\n", encName);
		}
		if (m_DefaultValue != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_DefaultValue));
			acroDictionary.AppendFormat("/DV {0}\n", encName);
		}
		if (m_DR != null)
			acroDictionary.AppendFormat("/DR {0} 0 R\n", ((PDFImportedObject)m_DR).ObjectId);
		if (m_DefaultAppearance != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_DefaultAppearance));
			acroDictionary.AppendFormat("/DA {0}\n", encName);
		}
		if (m_Justification != -1)
			acroDictionary.AppendFormat("/Q {0}\n", m_Justification);
		if (m_OptionKeys != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_OptionKeys));
			acroDictionary.AppendFormat("/Opt {0}\n", encName);
		}

		// Options are written as one PDF array. A newline follows the entries at indices 3, 6, 9
		// and so on. The first line therefore holds four entries (0 to 3), and each later line
		// holds three.
		if (m_Options != null && m_Options.Count > 0)
		{
			acroDictionary.Append("/Opt [");
			for(int i=0; i<m_Options.Count; i++)
			{
				if (m_Options[i] is string)
				{
					encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes((string)m_Options[i]));
					acroDictionary.AppendFormat("{0} ", encName);
				}
				else
				{
					// A non-string entry is taken as an [export, display] pair. Both parts are
					// encoded separately and bracketed together.
					object[] pair = (object[])m_Options[i];
					encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes((string)pair[0]));
					string encName2 = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes((string)pair[1]));
					acroDictionary.AppendFormat("[{0} {1}] ", encName, encName2);
				}
				if (i%3 == 0 && i != 0)
					acroDictionary.Append("\n");
			}
			acroDictionary.Append("]\n");
		}
		if (m_MaxLength != -1)
			acroDictionary.AppendFormat("/MaxLen {0}\n", m_MaxLength);
		if (m_TopIndex != -1)
			acroDictionary.AppendFormat("/TI {0}\n", m_TopIndex);
		// Values from here on that are not encoded, such as /I, /Subtype, /Rect, /Border, /AS, /C
		// and /H, are copied verbatim. They must already be valid PDF tokens.
		if (m_SelectedValues != "")
			acroDictionary.AppendFormat("/I {0}\n", m_SelectedValues);
		if (m_Subtype != "")
			acroDictionary.AppendFormat("/Subtype {0}\n", m_Subtype);
		if (m_Contents != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_Contents));
			acroDictionary.AppendFormat("/Contents {0}\n", encName);
		}
		if (m_Rectangle != "")
			acroDictionary.AppendFormat("/Rect {0}\n", m_Rectangle);
		if (m_NM != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_NM));
			acroDictionary.AppendFormat("/NM {0}\n", encName);
		}
		if (m_M != "")
		{
			encName = PdfStringWriter.EncodeString(document.SecurityManager, objectID, 0, Encoding.ASCII.GetBytes(m_M));
			acroDictionary.AppendFormat("/M {0}\n", encName);
		}
		if (m_F != -1)
			acroDictionary.AppendFormat("/F {0}\n", m_F);
		if (m_BS != null)
			acroDictionary.AppendFormat("/BS {0} 0 R\n", ((PDFImportedObject)m_BS).ObjectId);
		if (m_Border != "")
			acroDictionary.AppendFormat("/Border {0}\n", m_Border);
		if (m_AP != null)
			acroDictionary.AppendFormat("/AP {0} 0 R\n", ((PDFImportedObject)m_AP).ObjectId);
		if (m_AS != "")
			acroDictionary.AppendFormat("/AS {0}\n", m_AS);
		if (m_C != "")
			acroDictionary.AppendFormat("/C {0}\n", m_C);
		// Formatted with the invariant culture and three decimals. For example, 0.5 gives "/CA
		// 0.500" on any locale.
		if (m_CA != -1f)
			acroDictionary.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/CA {0:0.000}\n", m_CA);
		if (m_Popup != null)
			acroDictionary.AppendFormat("/Popup {0} 0 R\n", ((PDFImportedObject)m_Popup).ObjectId);
		if (m_A != null)
			acroDictionary.AppendFormat("/A {0} 0 R\n", ((PDFImportedObject)m_A).ObjectId);
		if (m_AA != null)
			acroDictionary.AppendFormat("/AA {0} 0 R\n", ((PDFImportedObject)m_AA).ObjectId);
		if (m_H != "")
			acroDictionary.AppendFormat("/H {0}\n", m_H);
		if (m_MK != null)
			acroDictionary.AppendFormat("/MK {0} 0 R\n", ((PDFImportedObject)m_MK).ObjectId);
		
		// Closes the dictionary. The text is sent to the stream in one write.
		acroDictionary.Append(">>\nendobj\n");

		writeStringToStream(outputStream, acroDictionary.ToString());
	} // WriteToStream( outputStream, ref objId )

	/// <summary>
	/// Closes the hierarchical layer of the PDF file. Adds all streams
	/// that belong to the current object.
	/// </summary>
	/// <param name="outputStream">The destiation stream.</param>
	internal override void CloseObject(Stream outputStream)
	{
		// Mirrors the write order of WriteToStream: kids first, then DR, BS, AP, A, AA, Popup and
		// MK, and the base class last.
		if (m_Kids != null)
		{
			for(int i=0; i<m_Kids.Count; i++)
			{
				WidgetAnnotation cd = (WidgetAnnotation)m_Kids[i];
				cd.CloseObject(outputStream);
			}
		}
		
		// The resource dictionary has its own close method, CloseResources, as it does for
		// writing.
		if (m_DR != null)
			m_DR.CloseResources(outputStream);
		if (m_BS != null)
			m_BS.CloseObject(outputStream);
		if (m_AP != null)
			m_AP.CloseObject(outputStream);
		if (m_A != null)
			m_A.CloseObject(outputStream);
		if (m_AA != null)
			m_AA.CloseObject(outputStream);
		if (m_Popup != null)
			m_Popup.CloseObject(outputStream);
		if (m_MK != null)
			m_MK.CloseObject(outputStream);
		
		base.CloseObject(outputStream);
	}
	
	/// <summary>
	/// Computes the size of the object and its child objects.
	/// Forces the document to build IDs for child objects.
	/// </summary>
	/// <returns>Returns the size of the object and its child objects, in bytes.</returns>
	internal override int CountObjects()
	{
		// Counts the objects still to be numbered under this one. Each sub-object not yet counted
		// adds 1 for itself plus whatever its own CountObjects reports. One that is already
		// counted adds nothing, so it is never numbered twice. Example: two uncounted kids that
		// each hold only an uncounted /AP add 2 each; an uncounted DR that reports no nested
		// objects adds 1. The total is 5.
		int size = 0;
		
		if (m_Kids != null)
		{
			for(int i=0; i<m_Kids.Count; i++)
			{
				WidgetAnnotation cd = (WidgetAnnotation)m_Kids[i];
				// Checking the flag before recursing also stops the child's nested objects from
				// being counted again.
				if (!((PDFImportedObject)cd).IsObjectCounted)
				{
					size++;
					size += cd.CountObjects();
				}
			}
		}

		if (m_DR != null && !((PDFImportedObject)m_DR).IsObjectCounted)
		{
			size++;
			size += m_DR.CountObjects();
		}
		
		if (m_BS != null && !((PDFImportedObject)m_BS).IsObjectCounted)
		{
			size++;
			size += m_BS.CountObjects();
		}
		
		if (m_AP != null && !((PDFImportedObject)m_AP).IsObjectCounted)
		{
			size++;
			size += m_AP.CountObjects();
		}
		
		if (m_A != null && !((PDFImportedObject)m_A).IsObjectCounted)
		{
			size++;
			size += m_A.CountObjects();
		}

		if (m_AA != null && !((PDFImportedObject)m_AA).IsObjectCounted)
		{
			size++;
			size += m_AA.CountObjects();
		}

		if (m_Popup != null && !((PDFImportedObject)m_Popup).IsObjectCounted)
		{
			size++;
			size += m_Popup.CountObjects();
		}
		
		if (m_MK != null && !((PDFImportedObject)m_MK).IsObjectCounted)
		{
			size++;
			size += m_MK.CountObjects();
		}

		// Set after counting so that a parent's later check skips this object. This method does
		// not check the flag on itself.
		isObjectCounted = true;
		return size;
	}

	/// <summary>
	/// Rebuilds the appearance of this widget and of all child widgets.
	/// </summary>
	internal void RefreshWidget()
	{
		// If this a widget? Then we make a clean proxy from it.
		m_AP = MakeWidgetProxy();
		
		// Refresh all child widgets.
		if (m_Kids != null)
		{
			// Each child is refreshed after this node. For a node whose subtype is not /Widget,
			// MakeWidgetProxy returns null, so that node's /AP is dropped and only its kids get
			// appearances.
			for(int i=0; i<m_Kids.Count; i++)
			{
				WidgetAnnotation cd = (WidgetAnnotation)m_Kids[i];
				cd.RefreshWidget();
			}
		}
	}

	#region Private methods
	
	/// <summary>
	/// Builds the appearance of a widget from the value of its form field.
	/// </summary>
	/// <returns>Returns the appearance dictionary of the widget.</returns>
	private AppearanceDictionary MakeWidgetProxy()
	{
		// Only widget annotations get an appearance. Every other subtype returns null to the
		// caller, which stores it in m_AP.
		if (m_Subtype != "/Widget")
			return null;
	
		// An existing appearance dictionary is reused so that its other states survive. A missing
		// one is created empty.
		m_AP = m_AP == null ? new AppearanceDictionary() : m_AP;
		
		if (m_Field == null)
		{
			// A kid widget with no field of its own borrows its parent's field and keeps it in
			// m_Field for later refreshes.
			m_Field = m_Parent != null ? m_Parent.Field : null;
			if (m_Field == null)
				return m_AP;
		}
		
		bool attachAppearance = false;
		
		// Each later line keeps the earlier result unless its own case matches. A new appearance
		// is built only for a modified text box, or for a modified drop-down or list box with a
		// selection.
		attachAppearance = m_Field is PDFTextBoxField && m_Field.IsModified;
		attachAppearance = m_Field is PDFDropDownListField && (m_Field as PDFDropDownListField).SelectedIndex != -1 && m_Field.IsModified ? true : attachAppearance;
		attachAppearance = m_Field is PDFListBoxField && (m_Field as PDFListBoxField).SelectedIndex != -1 && m_Field.IsModified ? true : attachAppearance;
		
		if (attachAppearance && m_Subtype == "/Widget")
		{
			// An empty characteristics dictionary is created so that /MK is always written for a
			// widget that gets a built appearance.
			if (m_MK == null)
				m_MK = new AppearanceCharacteristicsDictionary();
			
			// The existing normal appearance is reused as the form XObject. Its Data is trimmed
			// and rewritten below.
			PdfImage form = m_AP.Normal == null ? new PdfImage() : m_AP.Normal;
			form.Subtype = "/Form";
			m_AP.Normal = form;
							
			// Reads the font resource name from the /DA string. For example, "/Helv 0 Tf 0 g"
			// gives "/Helv".
			string appearanceName = GetResourceFont(m_DefaultAppearance);

			if (form.Resources == null)
			{
				// A new form gets resources containing the DA font, copied from the field's
				// default resources. Prepare later looks the font up here.
				ResourceDictionary formDict = new ResourceDictionary();
				form.Resources = formDict;
				formDict.ProcSet = "[/PDF /Text]";
				formDict.Fonts = new ArrayList();

				ResourceEntry docFont = m_DR.Find(ResourceType.Font, appearanceName);
				if (docFont != null)
					formDict.Fonts.Add(docFont);
			}
			else
			{
				// An existing form gets the font added only when it does not already list that
				// name.
				ResourceEntry frmFont = form.Resources.Find(ResourceType.Font, appearanceName);
				if (frmFont == null)
				{
					ResourceEntry docFont = m_DR.Find(ResourceType.Font, appearanceName);
					if (docFont != null)
					{
						if (form.Resources.Fonts == null)
							form.Resources.Fonts = new ArrayList();

						form.Resources.Fonts.Add(docFont);
					}
				}
			}

			float x1 = 0.0f;
			float y1 = 0.0f;
			float x2 = 0.0f;
			float y2 = 0.0f;
		
			// The bounding box is derived from /Rect only when the form has none. Example: Rect
			// "[100 200 300 220]" gives BBox "[0 0 200.000 20.000]", and x2-x1 = 200, y2-y1 = 20
			// size the text.
			if (m_Rectangle != "" && form.BBox == "")
			{
				PdfStringWriter.ParseRectangle(m_Rectangle, ref x1, ref y1, ref x2, ref y2);
				form.BBox = "[0 0 " + (x2 - x1).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + (y2 - y1).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + "]";
			}
			else
			{
				PdfStringWriter.ParseRectangle(form.BBox, ref x1, ref y1, ref x2, ref y2);
			}
		
			MemoryStream outputStream = new MemoryStream();
		
			// Keeps the old content up to the first "/Tx" marker, which the Print methods write at
			// their start. Earlier drawing is kept and the old text is replaced. If no marker is
			// found, i reaches Length and all the old data is kept.
			if (form.Data != null)
			{
				int i = 0;
				for(i=0; i<form.Data.Length; i++)
				{
					if (form.Data[i] == '/' && i+3 < form.Data.Length)
					{
						if (form.Data[i+1] == 'T' && form.Data[i+2] == 'x')
							break;
					}
				}
				outputStream.Write(form.Data, 0, i);
			}
			
			PDFFont f;
			// The width passed is 2 units smaller than the box, to match the 2-unit left inset of
			// the text. Prepare may rewrite m_DefaultAppearance with a computed font size.
			float fontHeight = this.Prepare(ref m_DefaultAppearance, form, x2-x1-2, y2-y1, m_Field.Value, out f);
			// Centers the text line vertically. For example, a height of 20 with a font height of
			// 12 gives a baseline of 4.
			float textBaseline = (y2-y1-fontHeight)/2;

			if (m_Field is PDFTextBoxField)
			{	
				// The text box's field value is copied into /V. Drop-down and list values are set
				// further below.
				m_Value = m_Field.Value;
				this.PrintTextBox(outputStream, m_DefaultAppearance, x2-x1-2, y2-y1-2, textBaseline, f);
			}
			if (m_Field is PDFDropDownListField)
			{
				this.PrintDropDownList(outputStream, m_DefaultAppearance, x2-x1-2, y2-y1-2, textBaseline);
			}
			if (m_Field is PDFListBoxField)
			{
				this.PrintListBox(outputStream, m_DefaultAppearance, x2-x1-2, y2-y1-2, textBaseline, fontHeight);
			}
		
			// Replaces the form content with the kept prefix plus the newly drawn text.
			form.Data = outputStream.ToArray();
		}

		// Runs whether or not an appearance was built. A checked box takes the name of the last
		// normal state that is not /Off as both /V and /AS. An unchecked box gets /AS /Off and an
		// empty /V, which leaves /V out.
		if (m_Field is PDFCheckBoxField)
		{
			PDFCheckBoxField f = (PDFCheckBoxField)m_Field; 

			if (f.Checked)
			{
				for(int i=0; i<m_AP.NormalStates.Count; i++)
				{
					PdfImage ps = (PdfImage)m_AP.NormalStates[i];

					if (ps.Name != "/Off")
					{
						m_Value = ps.Name;
						m_AS = ps.Name;
					}
				}
			}
			else
			{
				m_Value = "";
				m_AS = "/Off";
			}
		}

		if (m_Field is PDFRadioButtonListField && m_Subtype == "/Widget")
		{
			PDFRadioButtonListField f = (PDFRadioButtonListField)m_Field;

			// When the field's widget has kids, this widget is on only if its position among them
			// equals SelectedIndex. For example, SelectedIndex 2 turns on the third kid and sets
			// the others to /Off.
			if (((PDFField)f).Widget.Kids != null && ((PDFField)f).Widget.Kids.Count > 0)
			{
				if (((PDFField)f).Widget.Kids.IndexOf(this) == f.SelectedIndex)
				{
					for(int i=0; i<m_AP.NormalStates.Count; i++)
					{
						PdfImage ps = (PdfImage)m_AP.NormalStates[i];

						if (ps.Name != "/Off")
						{
							m_Value = ps.Name;
							m_AS = ps.Name;
						}
					}
				}
				else
				{
					m_Value = "";
					m_AS = "/Off";
				}
			}
			else
			{
				// With no kids, the single widget is on only when SelectedIndex is 0.
				if (f.SelectedIndex == 0)
				{
					for(int i=0; i<m_AP.NormalStates.Count; i++)
					{
						PdfImage ps = (PdfImage)m_AP.NormalStates[i];

						if (ps.Name != "/Off")
						{
							m_Value = ps.Name;
							m_AS = ps.Name;
						}
					}
				}
				else
				{
					m_Value = "";
					m_AS = "/Off";
				}
			}
		}
		
		// The selected item's value becomes /V, and its index becomes /I. For example, index 2
		// gives "[2]".
		if (m_Field is PDFDropDownListField)
		{
			PDFDropDownListField ddl = (PDFDropDownListField)m_Field;
			if (ddl.SelectedIndex != -1)
			{
				m_Value = ddl.Items[ddl.SelectedIndex].Value;
				m_SelectedValues = "[" + ddl.SelectedIndex + "]";
			}
		}
		
		if (m_Field is PDFListBoxField)
		{
			PDFListBoxField ddl = (PDFListBoxField)m_Field;
			if (ddl.SelectedIndex != -1)
			{
				m_Value = ddl.Items[ddl.SelectedIndex].Value;
				m_SelectedValues = "[" + ddl.SelectedIndex + "]";
			}
		}

		return m_AP;
	} // MakeWidgetProxy()
	
	private void PrintTextBox(MemoryStream destinationStream, string da, 
		float fieldWidth, float fieldHeight, float textBaseline,
		PDFFont font)
	{
		PDFTextBoxField textbox = (PDFTextBoxField)m_Field;
		
		// Opens /Tx marked content and saves the graphics state. It clips to a box starting at
		// (1,1), sets black fill and begins text. The DA line that follows sets the font and
		// color.
		PdfStringWriter.WriteString(destinationStream, " /Tx BMC\nq 1 1 " + fieldWidth.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + fieldHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " re W n 0 g BT\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, da + "\n", Encoding.ASCII);
	
		// A widget with no quadding of its own inherits its parent's. 0 is left, 1 is center and 2
		// is right.
		int just = m_Justification == -1 && m_Parent != null ? m_Parent.Quadding : m_Justification;
		
		if (!textbox.MultiLine)
		{
			// Without a font the text cannot be measured, so it falls back to left alignment.
			// Centered example: width 100 and text width 40 give an x of 30. Right-aligned gives
			// 60.
			switch(font == null ? 0 : just)
			{
				case 0:
					PdfStringWriter.WriteString(destinationStream, "2.000 " + textBaseline.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
					break;
				case 1:
					PdfStringWriter.WriteString(destinationStream, ((fieldWidth - font.MeasureString(m_Field.Value))/2f).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + textBaseline.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
					break;
				case 2:
					PdfStringWriter.WriteString(destinationStream, (fieldWidth - font.MeasureString(m_Field.Value)).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + textBaseline.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
					break;
				default:
					PdfStringWriter.WriteString(destinationStream, "2.000 " + textBaseline.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
					break;
			}
			// The value is drawn from its windows-1252 bytes.
			PdfStringWriter.WriteString(destinationStream, PdfStringWriter.ToPdfString(Encoding.GetEncoding("windows-1252").GetBytes(m_Field.Value), false) + " Tj\n", Encoding.ASCII);
		}
		else
		{
			// Multi-line text is broken into lines by PDFTextBox at the field width, using the DA
			// font.
			PDFTextBox textBox = new PDFTextBox(textbox.Text, font, null, null, 
				0, 0f, fieldWidth, fieldHeight, null);
			
			int lines = 0;
			ArrayList arr = textBox.GetLines(ref lines);
			
			// Puts the text matrix at the top-left inset (2, fieldHeight). Each line then moves
			// down by the font size.
			PdfStringWriter.WriteString(destinationStream, "1 0 0 1 2 " + fieldHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Tm\n", Encoding.ASCII);
			float topX = 0.0f;
			for(int i=0; i<arr.Count; i++)
			{
				Text2.TextLine line = (Text2.TextLine)arr[i];
				
				float newTopX = 0f;
				switch(just)
				{
					case 0:
						newTopX = 0f;
						break;
					case 1:
						newTopX = (fieldWidth - font.MeasureString(line.text))/2f;
						break;
					case 2:
						newTopX = fieldWidth - font.MeasureString(line.text);
						break;
					default:
						newTopX = 0f;
						break;
				}
				
				// Td is relative, so the x step is the difference from the previous line's offset.
				// Example: centered offsets of 30 and then 20 give a step of -10 for the second
				// line.
				PdfStringWriter.WriteString(destinationStream, "\n" + (newTopX - topX).ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " -" + font.Size.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
				PdfStringWriter.WriteString(destinationStream, PdfStringWriter.ToPdfString(Encoding.GetEncoding("windows-1252").GetBytes(line.text), false) + " Tj\n", Encoding.ASCII);
				topX = newTopX;
			}
		}
		
		// Closes the text object, the saved graphics state and the marked content opened at the
		// start.
		PdfStringWriter.WriteString(destinationStream, "ET\nQ\nEMC", Encoding.ASCII);	
	} // PrintTextBox( destinationStream, da )
	
	private void PrintDropDownList(MemoryStream destinationStream, string da,
		float fieldWidth, float fieldHeight, float textBaseline)
	{
		// Same frame as the text box. Drop-down text is always left-aligned at the 2-unit inset
		// and shows the field value.
		PdfStringWriter.WriteString(destinationStream, " /Tx BMC\nq 1 1 " + fieldWidth.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + fieldHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " re W n 0 g BT\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, da, Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, "\n2 " + textBaseline.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, PdfStringWriter.ToPdfString(Encoding.GetEncoding("windows-1252").GetBytes(m_Field.Value), false) + " Tj\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, "ET\nQ\nEMC", Encoding.ASCII);	
	} // PrintDropDownList( destinationStream, da )

	private void PrintListBox(MemoryStream destinationStream, string da, 
		float fieldWidth, float fieldHeight, float textBaseline,
		float fontHeight)
	{
		PDFListBoxField lb = (PDFListBoxField)m_Field;
		
		// Compute item heights
		float itemHeight = fontHeight + 5; // margin between lines
		// Example: fieldHeight 58 and fontHeight 12 give itemHeight 17 and three visible items.
		int itemsPerPage = (int)(fieldHeight/itemHeight);
		
		// Scrolls so that the selection is the last visible row. With three visible items,
		// SelectedIndex 5 gives pageIndex 3, which is also stored as /TI.
		int pageIndex = (lb.SelectedIndex < itemsPerPage) ? 0 : (lb.SelectedIndex - itemsPerPage + 1);
		m_TopIndex = pageIndex;
		
		PdfStringWriter.WriteString(destinationStream, " /Tx BMC\nq 1 1 " + fieldWidth.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + fieldHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " re W n 0 g\n", Encoding.ASCII);

		// Mark the selected list entry background
		System.Drawing.Color c = System.Drawing.Color.FromKnownColor(KnownColor.Highlight);
		// The highlight color comes from the system's Highlight color, so the output depends on
		// the machine's color scheme.
		float r = c.R/255f; float g = c.G/255f; float b = c.B/255f;
		PdfStringWriter.WriteString(destinationStream, "\n" + r.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + g.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + b.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " rg\n", Encoding.ASCII);
		// Fills the selected row. In the example above, y = 58 + 2 - (5 - 3 + 1) * 17 = 9, and the
		// height is 17.
		PdfStringWriter.WriteString(destinationStream, "1 " + (fieldHeight + 2 - (lb.SelectedIndex - pageIndex + 1)*itemHeight).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + fieldWidth.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + itemHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " re f\n", Encoding.ASCII);

		// Add rest to
		PdfStringWriter.WriteString(destinationStream, "BT\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, da + "\n", Encoding.ASCII);
		PdfStringWriter.WriteString(destinationStream, "1 0 0 1 2 " + fieldHeight.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Tm\n", Encoding.ASCII);
		
		// Tracks whether the DA color is active. After the selected item switches to the
		// highlight-text color, the next item writes DA again to restore it.
		bool black = true;
		// The first row drops by fontHeight plus a quarter of the 5-unit margin, 1.25. Later rows
		// step by the full itemHeight.
		float lineDist = fontHeight + (itemHeight-fontHeight)/4;
		// Every item from pageIndex to the end is drawn. Rows past the bottom are hidden by the
		// clip.
		for(int i=pageIndex; i<lb.Items.Count; i++)
		{
			if (i == lb.SelectedIndex)
			{
				c = System.Drawing.Color.FromKnownColor(KnownColor.HighlightText);
				r = c.R/255f; g = c.G/255f; b = c.B/255f;
				PdfStringWriter.WriteString(destinationStream, "\n" + r.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + g.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " " + b.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " rg\n", Encoding.ASCII);
				black = false;
			}
			else
			{
				if (!black)
				{
					PdfStringWriter.WriteString(destinationStream, da + "\n", Encoding.ASCII);
					black = true;
				}
			}
		
			PdfStringWriter.WriteString(destinationStream, "0 -" + lineDist.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Td\n", Encoding.ASCII);
			PdfStringWriter.WriteString(destinationStream, PdfStringWriter.ToPdfString(Encoding.GetEncoding("windows-1252").GetBytes(lb.Items[i].Name), false) + " Tj\n", Encoding.ASCII);
			
			if (i == pageIndex)
				lineDist = itemHeight;
		}
		
		PdfStringWriter.WriteString(destinationStream, "ET\nQ\nEMC", Encoding.ASCII);	
	} // PrintListBox( destinationStream, da )
	
	/// <summary>
	/// Makes substitutions in the default appearance property, if the given initial
	/// font size is 0. The new font size string is computed. Also the font is determined.
	/// </summary>
	/// <param name="da">The default appearance property.</param>
	/// <param name="xobj">The proxy form of the (widget) field value.</param>
	/// <param name="fieldWidth">The width of the input field.</param>
	/// <param name="fieldHeight">The height of the input field.</param>
	/// <param name="fieldContent">The current field content.</param>
	/// <param name="font">The used font.</param>
	/// <returns>Returns the computed font height.</returns>
	private float Prepare(ref string da, PdfImage xobj, float fieldWidth, float fieldHeight, string fieldContent, out PDFFont font)
	{
		// Parses a DA such as "/Helv 0 Tf 0 g". The size is the token just before the last "Tf",
		// and the font name runs from the last "/" before it. A DA without "Tf" returns 0 and
		// leaves font null.
		font = null;
		
		// get default appearance
		int next = da.LastIndexOf("Tf");
		if (next == -1) return 0;

		string tfDef = da.Substring(0, next).Trim();
		
		next = tfDef.LastIndexOf(" ");
		string fontSizeStr = tfDef.Substring(next, tfDef.Length-next);
		float fontSize = float.Parse(fontSizeStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);

		tfDef = tfDef.Substring(0, next).Trim();
		next = tfDef.LastIndexOf("/");
		string fontName = tfDef.Substring(next, tfDef.Length-next).Trim();

		// The font is looked up in the form's own resources, which MakeWidgetProxy filled. If it
		// is not found, the parsed size is returned as the height and font stays null.
		ResourceEntry daRes = xobj.Resources.Find(ResourceType.Font, fontName);
		if (daRes == null)
			return fontSize;
		
		PdfFontDictionary dict = (PdfFontDictionary)daRes.Value;
		
		font = new PDFFont(dict.FontFace, fontSize);
		float lineHeight = 0f;
		
		// A size of 0 means automatic sizing, starting from 10.
		if (fontSize == 0f)
		{
			font.Size = 10f;
			if (m_Field is PDFTextBoxField)
			{
				float strWidth = font.MeasureString(fieldContent);
				// Scales the size so the text fills the width, minus 0.5. Example: width 98 and
				// text measuring 49 at size 10 give 19.5. If the resulting line is taller than the
				// field, the size drops to the field height.
				font.Size = fieldWidth/strWidth*font.Size - 0.5f;
				lineHeight = FontMetricsHelper.GetLineHeight(font);

				if (lineHeight > fieldHeight)
				{
					font.Size = fieldHeight;
					lineHeight = FontMetricsHelper.GetLineHeight(font);
				}
			}

			if (m_Field is PDFDropDownListField || m_Field is PDFListBoxField)
			{
				lineHeight = FontMetricsHelper.GetLineHeight(font);
				// Lists and drop-downs scale the size so that one line is 5 units shorter than the
				// field.
				font.Size *= (fieldHeight-5)/lineHeight;
				lineHeight = FontMetricsHelper.GetLineHeight(font);
			}
			
			// Writes the computed size back into the caller's DA. For example, "/Helv 0 Tf 0 g"
			// becomes "/Helv 19.500 Tf 0 g".
			da = da.Replace("0 Tf", font.Size.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + " Tf");
		}
		else
		{
			lineHeight = FontMetricsHelper.GetLineHeight(font);
		}
		
		// Returns the line height, not the font size, whenever a font was found.
		return lineHeight;
	} // Prepare( form, fieldWidth, fieldHeight, fieldContent, out font )
	
	/// <summary>
	/// Returns the font object name that should be used to display field values.
	/// </summary>
	/// <param name="defaultAppearance">The default appearance string.</param>
	/// <returns>Returns the font name.</returns>
	private string GetResourceFont(string defaultAppearance)
	{
		// Returns "" when the DA has no "Tf" or no "/" before it. Otherwise it returns the text
		// from that last "/" up to the next space. For example, "/Helv 12 Tf 0 g" gives "/Helv".
		int next = defaultAppearance.LastIndexOf("Tf");
		if (next == -1) return "";

		string tfDef = defaultAppearance.Substring(0, next).Trim();

		next = tfDef.LastIndexOf("/");
		if (next == -1) return "";

		int end = tfDef.IndexOf(" ", next);
		if (end == -1)
			end = tfDef.Length;

		return tfDef.Substring(next, end-next);
	} // GetResourceFont( defaultAppearance )
	
	#endregion
}
