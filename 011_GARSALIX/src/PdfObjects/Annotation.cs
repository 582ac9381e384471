using System;
using System.IO;
using System.Text;
using System.Globalization;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace PdfObjects
{
	internal class Annotation : PDFImportedObject
	{
		///<summary>Annotation type. Every AP's value are Annotation types: "/Text", "/Link",...</summary>
		private string subtype = "";
		///<summary>Annotation content in PDF string form</summary>
		private string contents = "";
		///<summary>Annotation position in "array of double" form</summary>
		private string rect = "";
		///<summary>Annotation name in PDF string</summary>
		private string uniqueName = "";
		///<summary>Annotation's modification date for PDF 1.1</summary>
		private string modifiedDate = "";
		///<summary>Flags field value</summary>
		private int flags = -1;
		///<summary>Border style object</summary>
		private BorderStyle borderStyle = null;
		///<summary>Border style in string</summary>
		private string border = "";
		///<summary>Normal apearence dictionary</summary>
		private global::@catch.AppearanceDictionary appearance = null;
		///<summary>Appearance characteristics dictionary</summary>
		private global::@byte.AppearanceCharacteristicsDictionary appearanceCharacteristics = null;
		///<summary>Apearence state in string</summary>
		private string appearanceState = "";
		///<summary>Background color in string</summary>
		private string color = "";
		///<summary>Constant alpha in float</summary>
		private float constantAlpha = -1;
		///<summary>Annotation title</summary>
		private string title = "";
		///<summary>Annotation "popup" object</summary>
		private Annotation popup = null;
		///<summary>Annotation action object</summary>
		private global::@const.PdfAction action = null;
		///<summary>Additional actions dictionary object</summary>
		private global::byvalue.AdditionalActionsDictionary additionalActions = null;
		///<summary>Annotation is "open" or "closed", used with popup objects</summary>
		private string open = "";
		///<summary>Icon name in PDF string</summary>
		private string iconName = "";
		///<summary>Destination string</summary>
		private string destination = "";
		///<summary>Highlight mode</summary>
		private string highlightMode = "";
		///<summary>URI action object</summary>
		private global::@const.PdfAction uriAction = null;
		///<summary>Default appearence for "free text" annotations</summary>
		private string defaultAppearance = "";
		///<summary>Text quadding field</summary>
		private int quadding = -1;
		///<summary>"Line" annotation coordinate in "array of float" form</summary>
		private string lineCoordinates = "";
		///<summary>"Line" annotation line ending style</summary>
		private string lineEnding = "";
		///<summary>"Line" annotation interior color</summary>
		private string interiorColor = "";
		///<summary>"Highlight" annotation area in "array of float" form</summary>
		private string quadPoints = "";
		///<summary>"Ink" annotation strokes</summary>
		private string inkList = "";
		///<summary>"File attachment" annotation file specification</summary>
		private string fileSpecification = "";
		///<summary>"Sound" annotation object</summary>
		private global::@class.SoundObject sound = null;
		///<summary>"Movie" annotation object</summary>
		private global::@case.MovieObject movie = null;
		///<summary>"Movie" annotation "play" properties</summary>
		private string moviePlay = "";
		///<summary>"Movie" annotation activation object</summary>
		private MovieActivation activation = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public Annotation()
		{
		}

		/// <summary>
		/// ASCII bytes for plain text, otherwise UTF-16BE bytes preceded by the byte order mark.
		/// </summary>
		private static byte[] GetTextBytes(string text)
		{
			foreach (char c in text)
			{
				if (c > 127)
				{
					byte[] bom = Encoding.BigEndianUnicode.GetPreamble();
					byte[] body = Encoding.BigEndianUnicode.GetBytes(text);
					byte[] all = new byte[bom.Length + body.Length];
					Array.Copy(bom, 0, all, 0, bom.Length);
					Array.Copy(body, 0, all, bom.Length, body.Length);
					return all;
				}
			}
			return Encoding.ASCII.GetBytes(text);
		}

		///<summary>Annotation type. Every AP's value are Annotation types: "/Text", "/Link",...</summary>
		public string Subtype
		{
			get { return this.subtype; }
			set { this.subtype = value; }
		}

		///<summary>Annotation content in PDF string form</summary>
		public string Contents
		{
			get { return this.contents; }
			set { this.contents = value; }
		}

		///<summary>Annotation position in "array of double" form</summary>
		public string Rect
		{
			get { return this.rect; }
			set { this.rect = value; }
		}

		///<summary>Annotation name in PDF string</summary>
		public string UniqueName
		{
			get { return this.uniqueName; }
			set { this.uniqueName = value; }
		}

		///<summary>Annotation's modification date for PDF 1.1 : D:YYYYMMDDHHmmSSOHH'mm in PDF string form</summary>
		public string ModifiedDate
		{
			get { return this.modifiedDate; }
			set { this.modifiedDate = value; }
		}

		///<summary>Flags field value</summary>
		public int Flags
		{
			get { return this.flags; }
			set { this.flags = value; }
		}

		///<summary>Border style object</summary>
		public BorderStyle BorderStyle
		{
			get { return this.borderStyle; }
			set { this.borderStyle = value; }
		}

		///<summary>Border style in string</summary>
		public string Border
		{
			get { return this.border; }
			set { this.border = value; }
		}

		///<summary>Normal apearence dictionary : /AP</summary>
		public global::@catch.AppearanceDictionary Appearance
		{
			get { return this.appearance; }
			set { this.appearance = value; }
		}

		///<summary>Appearance characteristics dictionary</summary>
		public global::@byte.AppearanceCharacteristicsDictionary AppearanceCharacteristics
		{
			get { return this.appearanceCharacteristics; }
			set { this.appearanceCharacteristics = value; }
		}

		///<summary>Apearence state in string</summary>
		public string AppearanceState
		{
			get { return this.appearanceState; }
			set { this.appearanceState = value; }
		}

		///<summary>Background /C color in rgb,cmyk,or gray color : (1 0 0), (0.4 0.5 0.2 .5), (0.3) </summary>
		public string Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		///<summary>Constant alpha in float, no /CA if -1</summary>
		public float ConstantAlpha
		{
			get { return this.constantAlpha; }
			set { this.constantAlpha = value; }
		}

		///<summary>Annotation title</summary>
		public string Title
		{
			get { return this.title; }
			set { this.title = value; }
		}

		///<summary>Annotation "popup" object : /Popup</summary>
		public Annotation Popup
		{
			get { return this.popup; }
			set { this.popup = value; }
		}

		///<summary>Annotation action object</summary>
		public global::@const.PdfAction Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		///<summary>Additional actions dictionary object</summary>
		public global::byvalue.AdditionalActionsDictionary AdditionalActions
		{
			get { return this.additionalActions; }
			set { this.additionalActions = value; }
		}

		///<summary>"Text", "Popup" annotation is "open" or "close"</summary>
		public string Open
		{
			get { return this.open; }
			set { this.open = value; }
		}

		///<summary>"Text" annotation's icon name</summary>
		public string IconName
		{
			get { return this.iconName; }
			set { this.iconName = value; }
		}

		///<summary>"Link" annotation's destination(s)</summary>
		public string Destination
		{
			get { return this.destination; }
			set { this.destination = value; }
		}

		///<summary>"Link" annotation's highlight mode values: /I /N /O /P</summary>
		public string HighlightMode
		{
			get { return this.highlightMode; }
			set { this.highlightMode = value; }
		}

		///<summary>"Link" annotation's URI action dictionary</summary>
		public global::@const.PdfAction UriAction
		{
			get { return this.uriAction; }
			set { this.uriAction = value; }
		}

		///<summary>"Free text" annotation's default apearance</summary>
		public string DefaultAppearance
		{
			get { return this.defaultAppearance; }
			set { this.defaultAppearance = value; }
		}

		///<summary>"Free text" annotation's quadding. Values: 0(left),1(centered),2(right)</summary>
		public int Quadding
		{
			get { return this.quadding; }
			set { this.quadding = value; }
		}

		///<summary>"Line" annotation coordinate : /L</summary>
		public string LineCoordinates
		{
			get { return this.lineCoordinates; }
			set { this.lineCoordinates = value; }
		}

		///<summary>"Line" annotation line ending style : /LE</summary>
		public string LineEnding
		{
			get { return this.lineEnding; }
			set { this.lineEnding = value; }
		}

		///<summary>"Line" annotation interior color : /IC</summary>
		public string InteriorColor
		{
			get { return this.interiorColor; }
			set { this.interiorColor = value; }
		}

		///<summary>"Highlight","Squiggly","StrikeOut","Underline" annotation quad points : /QuadPoints</summary>
		public string QuadPoints
		{
			get { return this.quadPoints; }
			set { this.quadPoints = value; }
		}

		///<summary>"Ink" annotation strokes : /Inklist</summary>
		public string InkList
		{
			get { return this.inkList; }
			set { this.inkList = value; }
		}

		///<summary>"File attachment" annotation file specification : /FS</summary>
		public string FileSpecification
		{
			get { return this.fileSpecification; }
			set { this.fileSpecification = value; }
		}

		///<summary>"Sound" annotation object : /Sound</summary>
		public global::@class.SoundObject Sound
		{
			get { return this.sound; }
			set { this.sound = value; }
		}

		///<summary>"Movie" annotation object : /Movie</summary>
		public global::@case.MovieObject Movie
		{
			get { return this.movie; }
			set { this.movie = value; }
		}

		///<summary>"Movie" annotation "play" properties : boolean|dictionary /Movie dict:/Play</summary>
		public string MoviePlay
		{
			get { return this.moviePlay; }
			set { this.moviePlay = value; }
		}

		///<summary>"Movie" annotation activation object : /A</summary>
		public MovieActivation Activation
		{
			get { return this.activation; }
			set { this.activation = value; }
		}

		/// <summary>
		/// Writes every referenced object first and only then this dictionary, because each "n 0 R"
		/// reference below reads ObjectNumber, which the child only has once its own Save has run.
		/// </summary>
		internal override void Save(Stream outputStream, ref int objID)
		{
			// A second call on the same stream writes nothing, so an object shared by several
			// annotations appears once in the file; saving to a different stream writes it again.
			if (this.isObjectSaved && this.lastSaveObjectStream == outputStream) return;
			if (this.borderStyle != null)
			{
				this.borderStyle.Document = this.document;
				this.borderStyle.Save(outputStream, ref objID);
			}
			if (this.appearance != null)
			{
				this.appearance.Document = this.document;
				this.appearance.Save(outputStream, ref objID);
			}
			if (this.uriAction != null)
			{
				this.uriAction.Document = this.document;
				this.uriAction.Save(outputStream, ref objID);
			}
			if (this.action != null)
			{
				this.action.Document = this.document;
				this.action.Save(outputStream, ref objID);
			}
			if (this.additionalActions != null)
			{
				this.additionalActions.Document = this.document;
				this.additionalActions.Save(outputStream, ref objID);
			}
			if (this.popup != null)
			{
				this.popup.Document = this.document;
				this.popup.Save(outputStream, ref objID);
			}
			if (this.sound != null)
			{
				this.sound.Document = this.document;
				this.sound.Save(outputStream, ref objID);
			}
			if (this.movie != null)
			{
				this.movie.Document = this.document;
				this.movie.Save(outputStream, ref objID);
			}
			if (this.activation != null)
			{
				this.activation.Document = this.document;
				this.activation.Save(outputStream, ref objID);
			}
			// The base Save is called after all children, so this annotation's objectID comes from
			// objID after the children have taken theirs. Example: with objID at 10 and a border
			// style plus a popup, those become 10 and 11 and the annotation gets the next number.
			base.Save(outputStream, ref objID);  
			StringBuilder sb = new StringBuilder();
			string s = "";
			sb.AppendFormat("{0} 0 obj\n<<\n/Type /Annot\n", this.objectID);
			// Empty strings and -1 act as "not set": each key is written only when its field
			// differs from that value, so "" can never be written as a real value.
			if (this.subtype != "") { sb.AppendFormat("/Subtype {0}\n", this.subtype); }
			if (this.contents != "")
			{
				// Text values go through EncodeString with this object's number and generation 0,
				// so under a security manager the string is encrypted with a key tied to this
				// object; a different objectID here would make it unreadable. Text with characters
				// outside ASCII is written as UTF-16BE with a byte order mark.
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, GetTextBytes(this.contents));
				sb.AppendFormat("/Contents {0}\n", s);
			}
			if (this.rect != "") { sb.AppendFormat("/Rect {0}\n", this.rect); }
			if (this.uniqueName != "")
			{
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, Encoding.ASCII.GetBytes(this.uniqueName));
				sb.AppendFormat("/NM {0}\n", s);
			}
			if (this.modifiedDate != "")
			{
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, Encoding.ASCII.GetBytes(this.modifiedDate));
				sb.AppendFormat("/M {0}\n", s);
			}
			// Flags of -1 mean no /F entry; any other value, 0 included, is written.
			if (this.flags != -1) { sb.AppendFormat("/F {0}\n", this.flags); }
			if (this.borderStyle != null) { sb.AppendFormat("/BS {0} 0 R\n", ((PDFImportedObject)this.borderStyle).ObjectNumber); }
			if (this.border != "") { sb.AppendFormat("/Border {0}\n", this.border); }
			if (this.appearance != null) { sb.AppendFormat("/AP {0} 0 R\n", ((PDFImportedObject)this.appearance).ObjectNumber); }
			if (this.appearanceState != "") { sb.AppendFormat("/AS {0}\n", this.appearanceState); }
			if (this.color != "") { sb.AppendFormat("/C {0}\n", this.color); }
			// ConstantAlpha is written with three decimals, so 0.5 becomes "/CA 0.500"; the
			// default -1 leaves /CA out. The format uses the invariant culture, so the decimal
			// separator is always a dot.
			if (this.constantAlpha != -1) { sb.AppendFormat(CultureInfo.InvariantCulture, "/CA {0:0.000}\n", this.constantAlpha); }
			if (this.title != "")
			{
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, GetTextBytes(this.title));
				sb.AppendFormat("/T {0}\n", s);
			}
			if (this.popup != null) { sb.AppendFormat("/Popup {0} 0 R\n", ((PDFImportedObject)this.popup).ObjectNumber); }
			// Both Action and Activation are written under /A; when both are set the dictionary
			// holds the key twice.
			if (this.action != null) { sb.AppendFormat("/A {0} 0 R\n", ((PDFImportedObject)this.action).ObjectNumber); }
			if (this.additionalActions != null) { sb.AppendFormat("/AA {0} 0 R\n", ((PDFImportedObject)this.additionalActions).ObjectNumber); }
			if (this.open != "") { sb.AppendFormat("/Open {0}\n", this.open); }
			if (this.iconName != "") { sb.AppendFormat("/Name {0}\n", this.iconName); }
			if (this.destination != "") { sb.AppendFormat("/Dest {0}\n", this.destination); }
			if (this.highlightMode != "") { sb.AppendFormat("/H {0}\n", this.highlightMode); }
			// UriAction is written as /PA, not /A, so it does not clash with the main action.
			if (this.uriAction != null) { sb.AppendFormat("/PA {0} 0 R\n", ((PDFImportedObject)this.uriAction).ObjectNumber); }
			if (this.defaultAppearance != "")
			{
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, Encoding.ASCII.GetBytes(this.defaultAppearance));
				sb.AppendFormat("/DA {0}\n", s);
			}
			if (this.quadding != -1) { sb.AppendFormat("/Q {0}\n", this.quadding); }
			if (this.lineCoordinates != "") { sb.AppendFormat("/L {0}\n", this.lineCoordinates); }
			if (this.lineEnding != "") { sb.AppendFormat("/LE {0}\n", this.lineEnding); }
			if (this.interiorColor != "") { sb.AppendFormat("/IC {0}\n", this.interiorColor); }
			if (this.quadPoints != "") { sb.AppendFormat("/QuadPoints {0}\n", this.quadPoints); }
			if (this.inkList != "") { sb.AppendFormat("/InkList {0}\n", this.inkList); }
			if (this.fileSpecification != "")
			{
				s = global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, Encoding.ASCII.GetBytes(this.fileSpecification));
				sb.AppendFormat("/FS {0}\n", s);
			}
			if (this.sound != null) { sb.AppendFormat("/Sound {0} 0 R\n", ((PDFImportedObject)this.sound).ObjectNumber); }
			if (this.movie != null) { sb.AppendFormat("/Movie {0} 0 R\n", ((PDFImportedObject)this.movie).ObjectNumber); }
			if (this.activation != null) { sb.AppendFormat("/A {0} 0 R\n", ((PDFImportedObject)this.activation).ObjectNumber); }
			// Fields such as Rect, Border, Color and InkList are copied unchanged, so they must
			// already be valid PDF syntax, for example "[0 0 100 50]".
			sb.Append(">>\nendobj\n");
			writeStringToStream(outputStream, sb.ToString());
		}
 
		/// <summary>
		/// Passes FinishSave to the same children that Save wrote, in the same order, and then to
		/// the base.
		/// </summary>
		internal override void FinishSave(Stream outputStream)
		{
			if (this.borderStyle != null) this.borderStyle.FinishSave(outputStream);
			if (this.appearance != null) this.appearance.FinishSave(outputStream);
			if (this.uriAction != null) this.uriAction.FinishSave(outputStream);
			if (this.action != null) this.action.FinishSave(outputStream);
			if (this.additionalActions != null) this.additionalActions.FinishSave(outputStream);
			if (this.popup != null) this.popup.FinishSave(outputStream);
			if (this.sound != null) this.sound.FinishSave(outputStream);
			if (this.movie != null) this.movie.FinishSave(outputStream);
			if (this.activation != null) this.activation.FinishSave(outputStream);
			base.FinishSave(outputStream);  
		}

		/// <summary>
		/// The number of updated objects 
		/// </summary>
		/// <returns>The number of updated objects</returns>
		internal override int CountObjects()
		{
			int count = 0;
			if ((this.borderStyle != null) && (((PDFImportedObject)this.borderStyle).IsObjectCounted == false)) {count++; count += this.borderStyle.CountObjects();}
			if ((this.appearance != null) && (((PDFImportedObject)this.appearance).IsObjectCounted == false)) {count++; count += this.appearance.CountObjects();}
			if ((this.uriAction != null) && (((PDFImportedObject)this.uriAction).IsObjectCounted == false)) {count++; count += this.uriAction.CountObjects();}
			if ((this.action != null) && (((PDFImportedObject)this.action).IsObjectCounted == false)) {count++; count += this.action.CountObjects();}
			if ((this.additionalActions != null) && (((PDFImportedObject)this.additionalActions).IsObjectCounted == false)) {count++; count += this.additionalActions.CountObjects();}
			if ((this.popup != null) && (((PDFImportedObject)this.popup).IsObjectCounted == false)) {count++; count += this.popup.CountObjects();}
			if ((this.sound != null) && (((PDFImportedObject)this.sound).IsObjectCounted == false)) {count++; count += ((PDFImportedObject)this.sound).CountObjects();}
			if ((this.movie != null) && (((PDFImportedObject)this.movie).IsObjectCounted == false)) {count++; count += this.movie.CountObjects();}
			if ((this.activation != null) && (((PDFImportedObject)this.activation).IsObjectCounted == false)) {count++; count += ((PDFImportedObject)this.activation).CountObjects();}
			// Set last so a later call through another parent skips this object.
			this.isObjectCounted = true;
			return count;
		}
	}
}
