/*
 * Holds the settings used when writing a PDF (output format and viewer options, permissions and
 * passwords, and document information text) and saves them to and loads them from XML. Export
 * builds one PDFDocument element with DocInfo, ViewerPreferences and DocSecurity children. Import
 * walks the children of the element it is given and hands each known section to its private
 * reader, so it expects the PDFDocument element that export produced. The document information
 * properties run their raw text through an expression parser taken from scanToPDFInstance when one
 * is set, while the XML methods read and write the raw fields, so stored expressions stay
 * unexpanded.
 */
using System;
using System.Xml;
using ScanToPDF;
using ScanToPDF.Plugin;
using PDFExpressionParser = Vallator.Parsers.ExpressionParser;

namespace Vallator.ToolKit.PDF
{
	public class PDFPreferences : ICloneable, IXMLConvertable
	{
		#region CONSTANTS

		/// <summary>
		/// DocInfo XML element tag
		/// </summary>
		private const string cstDocInfo = "DocInfo";
		/// <summary>
		/// ViewerPreferences XML element tag
		/// </summary>
		private const string cstViewerPreferences = "ViewerPreferences";
		/// <summary>
		/// DocSecurity XML element tag
		/// </summary>
		private const string cstDocSecurity = "DocSecurity";

		#endregion CONSTANTS

		#region PROPERTY FIELDS

		/// <summary>
		/// Supplies the expression parser used by ConvertVars; while it is null the Author, Title,
		/// Subject and Keywords properties return their fields unchanged.
		/// </summary>
		internal ScanToPDF.Plugin.IScanToPDF scanToPDFInstance;

		#region ViewerPreferences

		public PDFVersion pdfVersion = PDFVersion.Version17;
		public bool	Linearised = false;
		public PDFDocumentSaveFormat PDFDocumentSaveFormat = PDFDocumentSaveFormat.Regular;
		public PDFDisplayMode displayMode = PDFDisplayMode.UseThumbs;
		public PDFPageLayout pageLayout = PDFPageLayout.SinglePage;
		public bool fitWindow = true;
		//center pdf window
		public bool centerWindow = false;
		//Hide menubar
		public bool hideMenubar = false;
		//Hide toolbar
		public bool hideToolbar = false;
		//Hide window UI
		public bool hideWindowUI = false;
		//use document title for window title if this is true
		public bool displayDocTitle = false;

		#endregion ViewerPreferences

		#region SecuritySettings

		/// <summary>
		/// The XML methods write and read UseSecurity, both passwords and the seven Allow flags;
		/// the fields from EncryptionKeySize down are not part of that round trip, and an import
		/// leaves them as they are.
		/// </summary>
		public bool UseSecurity = false;
		public string MasterPassword = string.Empty;
		public string UserPassword = string.Empty;
		public bool AllowAccessibilityExtractContent = true;
		public bool AllowAssembleDocument = true;
		public bool AllowExtractContent = true;
		public bool AllowInteractiveEdit = true;
		public bool AllowModifyDocument = true;
		public bool AllowPrint = true;
		public bool AllowFullQualityPrint = true;

		/// <summary>
		/// EncryptionKeySize, EncryptMetadata and EncryptionAlgorithm are never written by the
		/// export methods.
		/// </summary>
		public PDFEncryptionKeySize EncryptionKeySize = PDFEncryptionKeySize.Use128BitKey;

		public bool EncryptMetadata = false;

		public PDFEncryptionAlgorithm EncryptionAlgorithm = PDFEncryptionAlgorithm.RC4;

		#endregion SecuritySettings

		#region DocInfo

		//Document infomation. All fields may be null or empty
		public string author = string.Empty;
		public string title = string.Empty;
		public string subject = string.Empty;
		public string keywords = string.Empty;
		//display document infomation
		public bool	embedInfo = false;

		#endregion DocInfo

		#endregion PROPERTY FIELDS

		#region PROPERTIES

		/// <summary>
		/// Each getter expands the raw field through ConvertVars, and each setter stores the text
		/// unexpanded, so reading back a value just set can give different text once a parser is
		/// available.
		/// </summary>
		public string Author { get { return ConvertVars(author); } set { author = value; } }
		public string Title { get { return ConvertVars(title); } set { title = value; } }
		public string Subject { get { return ConvertVars(subject); } set { subject = value; } }
		public string Keywords { get { return ConvertVars(keywords); } set { keywords = value; } }

		#endregion PROPERTIES

		#region METHODS

		/// <summary>
		/// Returns the parsed result only when a parser source is set and TryParseExpression
		/// succeeds; in every other case the input comes back untouched, so a bad expression never
		/// throws here.
		/// </summary>
		private string ConvertVars(string expression)
		{
			if(scanToPDFInstance != null)
			{
				string result;
				PDFExpressionParser parser = scanToPDFInstance.GetExpressionParser(expression);
				return (parser.TryParseExpression(out result)) ? result : expression;
			}
			else return expression;
		}

		/// <summary>
		/// Returns whether or not to use encryption. False if all fields are default.
		/// </summary>
		internal bool UsePDFSecurity
		{
			get
			{
				// Two ways lead to true: security is on and at least one password is non-empty, or
				// any permission is withheld. Example: UseSecurity true with both passwords empty
				// and all permissions allowed gives false, while UseSecurity false with AllowPrint
				// false gives true.
				return (UseSecurity && (MasterPassword != string.Empty || UserPassword != string.Empty))
							|| !(AllowFullQualityPrint && AllowExtractContent
								&& AllowAccessibilityExtractContent && AllowAssembleDocument
								&& AllowPrint && AllowModifyDocument && AllowInteractiveEdit);
			}
		}

		/// <summary>
		/// Any save format other than Regular counts as PDF/A.
		/// </summary>
		public bool UsePDFAFormat { get { return PDFDocumentSaveFormat != PDFDocumentSaveFormat.Regular; } }
		/// <summary>
		/// Does this PDFPreferences object contain settings that require security information
		/// </summary>
		public bool SecurityIsRequired { get { return UseSecurity || EncryptMetadata || !AllowAccessibilityExtractContent
					|| !AllowAssembleDocument || !AllowExtractContent || !AllowInteractiveEdit || !AllowModifyDocument
						|| !AllowPrint || !AllowFullQualityPrint; } }

		public object Clone()
		{
			// Makes a shallow copy, so the clone shares the same scanToPDFInstance reference and
			// therefore expands expressions the same way.
			return MemberwiseClone();
		}

		#region XML 

		/// <summary>
		/// Child nodes whose name matches none of the three section tags are skipped. Sections may
		/// appear in any order, and a repeated section overwrites the values read from the earlier
		/// one.
		/// </summary>
		public void ImportFromXmlElement(XmlDocument doc, XmlElement element)
		{
			foreach (XmlNode subNode in element.ChildNodes)
			{
				// Text and comment nodes carry names such as "#text", so only element nodes reach
				// the casts below.
				if (subNode.LocalName == cstDocInfo)
				{
					ImportDocInfoFromXmlElement((XmlElement)subNode);
				}
				else if (subNode.LocalName == cstViewerPreferences)
				{
					ImportViewerPreferencesFromXmlElement((XmlElement)subNode);
				}
				else if (subNode.LocalName == cstDocSecurity)
				{
					ImportDocSecurityFromXmlElement((XmlElement)subNode);
				}
			}
		}

		public XmlElement[] ExportToXmlElements(XmlDocument doc, XmlElement parentElement)
		{
			// The new element is returned rather than appended to parentElement, and its three
			// children are always written in the order DocInfo, ViewerPreferences, DocSecurity.
			XmlElement mainElement = doc.CreateElement("PDFDocument");

			mainElement.AppendChild(ExportDocInfoToXmlElement(doc));
			mainElement.AppendChild(ExportViewerPreferencesToXmlElement(doc));
			mainElement.AppendChild(ExportDocSecurityToXmlElement(doc));

			return new XmlElement[] { mainElement };
		}

		private void ImportDocInfoFromXmlElement(XmlElement subElement)
		{
			// These four attributes are required: the attribute indexer yields null for a missing
			// one and reading InnerText then throws. Only embedinfo falls back to the current
			// value.
			author = subElement.Attributes["author"].InnerText;
			title = subElement.Attributes["title"].InnerText;
			subject = subElement.Attributes["subject"].InnerText;
			keywords = subElement.Attributes["keywords"].InnerText;
			try { embedInfo = bool.Parse(subElement.Attributes["embedinfo"].InnerText); }
			catch { }
		}
		private XmlElement ExportDocInfoToXmlElement(XmlDocument doc)
		{
			XmlElement docInfo = doc.CreateElement(cstDocInfo);

			XmlAttribute xmlAttr = doc.CreateAttribute("author");
			xmlAttr.InnerText = author.ToString();
			docInfo.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("title");
			xmlAttr.InnerText = title.ToString();
			docInfo.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("subject");
			xmlAttr.InnerText = subject.ToString();
			docInfo.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("keywords");
			xmlAttr.InnerText = keywords.ToString();
			docInfo.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("embedinfo");
			xmlAttr.InnerText = embedInfo.ToString();
			docInfo.Attributes.Append(xmlAttr);

			return docInfo;
		}

		/// <summary>
		/// Attributes wrapped in try/catch keep the current value when missing or unparsable;
		/// fitWindow, hideMenubar, hideToolbar, hideWindowUI and displayDocTitle are required, and
		/// a failure on one of them throws after the earlier fields have already been updated.
		/// </summary>
		private void ImportViewerPreferencesFromXmlElement(XmlElement subElement)
		{
			// Enum.Parse accepts the member names that ToString writes on export, so exported
			// values read back unchanged.
			try { pdfVersion = (PDFVersion)Enum.Parse(typeof(PDFVersion), subElement.Attributes["pdfVersion"].InnerText); }
			catch { }
			try { Linearised = bool.Parse(subElement.Attributes["linearised"].InnerText); }
			catch { }
			// A true "pdfa" attribute forces the PDFA1b format and pdfFormat is then ignored;
			// export never writes "pdfa", only "pdfFormat".
			bool pdfa = false;
			try 
			{
				XmlAttribute xmlAttr = subElement.Attributes["pdfa"];
				if (xmlAttr != null)
					pdfa = bool.Parse(xmlAttr.InnerText);
			}
			catch { }
			if(pdfa)
				PDFDocumentSaveFormat = PDFDocumentSaveFormat.PDFA1b;
			else
				try { PDFDocumentSaveFormat = (PDFDocumentSaveFormat)Enum.Parse(typeof(PDFDocumentSaveFormat), subElement.Attributes["pdfFormat"].InnerText); }
				catch { }
			
			try { displayMode = (PDFDisplayMode)Enum.Parse(typeof(PDFDisplayMode), subElement.Attributes["displayMode"].InnerText); }
			catch { }
			try { pageLayout = (PDFPageLayout)Enum.Parse(typeof(PDFPageLayout), subElement.Attributes["pageLayout"].InnerText); }
			catch { }
			fitWindow = bool.Parse(subElement.Attributes["fitWindow"].InnerText);
			try { centerWindow = bool.Parse(subElement.Attributes["centerWindow"].InnerText); }
			catch { }
			hideMenubar = bool.Parse(subElement.Attributes["hideMenubar"].InnerText);
			hideToolbar = bool.Parse(subElement.Attributes["hideToolbar"].InnerText);
			hideWindowUI = bool.Parse(subElement.Attributes["hideWindowUI"].InnerText);
			displayDocTitle = bool.Parse(subElement.Attributes["displayDocTitle"].InnerText);
		}
		private XmlElement ExportViewerPreferencesToXmlElement(XmlDocument doc)
		{
			XmlElement viewerPreferences = doc.CreateElement(cstViewerPreferences);

			XmlAttribute xmlAttr = doc.CreateAttribute("pdfVersion");
			// Booleans are written as "True" or "False"; bool.Parse ignores case, so the readers
			// accept them.
			xmlAttr.InnerText = pdfVersion.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("linearised");
			xmlAttr.InnerText = Linearised.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("pdfFormat");
			xmlAttr.InnerText = PDFDocumentSaveFormat.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("displayMode");
			xmlAttr.InnerText = displayMode.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("pageLayout");
			xmlAttr.InnerText = pageLayout.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("fitWindow");
			xmlAttr.InnerText = fitWindow.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("centerWindow");
			xmlAttr.InnerText = centerWindow.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("hideMenubar");
			xmlAttr.InnerText = hideMenubar.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("hideToolbar");
			xmlAttr.InnerText = hideToolbar.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("hideWindowUI");
			xmlAttr.InnerText = hideWindowUI.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("displayDocTitle");
			xmlAttr.InnerText = displayDocTitle.ToString();
			viewerPreferences.Attributes.Append(xmlAttr);

			return viewerPreferences;
		}
		/// <summary>
		/// Every attribute in this section is required: a missing one, or a flag that is not a
		/// boolean, throws, and fields assigned before it keep their new values.
		/// </summary>
		private void ImportDocSecurityFromXmlElement(XmlElement subElement)
		{
			UseSecurity = bool.Parse(subElement.Attributes["useSecurity"].InnerText);
			MasterPassword = subElement.Attributes["masterPassword"].InnerText;
			UserPassword = subElement.Attributes["userPassword"].InnerText;
			AllowAccessibilityExtractContent = bool.Parse(subElement.Attributes["allowAccessibilityExtractContent"].InnerText);
			AllowAssembleDocument = bool.Parse(subElement.Attributes["allowAssembleDocument"].InnerText);
			AllowExtractContent = bool.Parse(subElement.Attributes["allowExtractContent"].InnerText);
			AllowInteractiveEdit = bool.Parse(subElement.Attributes["allowInteractiveEdit"].InnerText);
			AllowModifyDocument = bool.Parse(subElement.Attributes["allowModifyDocument"].InnerText);
			AllowPrint = bool.Parse(subElement.Attributes["allowPrint"].InnerText);
			AllowFullQualityPrint = bool.Parse(subElement.Attributes["allowFullQualityPrint"].InnerText);
		}
		private XmlElement ExportDocSecurityToXmlElement(XmlDocument doc)
		{
			XmlElement docSecurity = doc.CreateElement(cstDocSecurity);

			XmlAttribute xmlAttr = doc.CreateAttribute("useSecurity");
			xmlAttr.InnerText = UseSecurity.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("masterPassword");
			// The passwords go in as they are, with no conversion, matching how the importer reads
			// them back.
			xmlAttr.InnerText = this.MasterPassword;
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("userPassword");
			xmlAttr.InnerText = this.UserPassword;
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowAccessibilityExtractContent");
			xmlAttr.InnerText = AllowAccessibilityExtractContent.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowAssembleDocument");
			xmlAttr.InnerText = AllowAssembleDocument.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowExtractContent");
			xmlAttr.InnerText = AllowExtractContent.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowInteractiveEdit");
			xmlAttr.InnerText = AllowInteractiveEdit.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowModifyDocument");
			xmlAttr.InnerText = AllowModifyDocument.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowPrint");
			xmlAttr.InnerText = AllowPrint.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			xmlAttr = doc.CreateAttribute("allowFullQualityPrint");
			xmlAttr.InnerText = AllowFullQualityPrint.ToString();
			docSecurity.Attributes.Append(xmlAttr);

			return docSecurity;
		}

		#endregion XML

		#endregion METHODS
	}
}
