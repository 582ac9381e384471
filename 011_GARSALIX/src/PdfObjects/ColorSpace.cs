/*
 * Writes a PDF color space as an indirect object, either as a bare family name or as an array
 * whose members depend on the family. Save first saves each child (alternate space, ICC stream,
 * lookup stream, tint transform) so that its object number exists. It then reserves this object's
 * number through base.Save and writes the array, which refers to the children as "N 0 R".
 * FinishSave and CountObjects then walk the children per family, skipping device alternates that
 * are written inline by name.
 */
using System.IO;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET.PDFFile;

namespace PdfObjects
{
	/// <summary>
	/// Fields are set through the properties before Save. The family value selects which fields
	/// Save reads; Parameters and Attributes are not read by Save for any family.
	/// </summary>
	internal class ColorSpace : PDFImportedObject
	{
		///<summary>Space's family name in PDF string form : /DeviceGray|/DeviceRGB|/DeviceCMYK|/CalGray|/CalRGB|/Lab|/ICCBased|/Indexed|/Pattern|/Separation|/DeviceN</summary>
		private string family = "";
		///<summary>Space's first optional parameters in PDF string form</summary>
		private string parameters = "";
		///<summary>Space's second optional parameters in PDF string form</summary>
		private string colorantName = "";
		///<summary>Space's sub space in PDF lib object form</summary>
		private ColorSpace alternateSpace  = null;
		///<summary>Space's /Indexed's hi integer value</summary>
		private int maxIndex = -1;
		///<summary>Space's /Indexed's lookup table stream</summary>
		private PdfStreamObject lookupStream = null;
		///<summary>Space's /Indexed's color table in "byte string" form</summary>
		private byte[] lookupData = null;
		///<summary>Space's tint transform function : Space type /Separation|/DeviceN</summary>
		private global::byvalue.PdfFunction tintTransform = null;
		///<summary>Space's /ICCBased's stram content</summary>
		private global::@char.IccStream iccProfile = null;
		///<summary>Space's /ICCBased's "alternate" parameters</summary>
		private Hashtable attributes = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public ColorSpace()
		{
		}

		///<summary>Space's family name in PDF string form : /DeviceGray|/DeviceRGB|/DeviceCMYK|/CalGray|/CalRGB|/Lab|/ICCBased|/Indexed|/Pattern|/Separation|/DeviceN</summary>
		public string Family
		{
			get { return this.family; }
			set { this.family = value; }
		}

		///<summary>Space's first optional parameters in PDF string form : [array] or number</summary>
		public string Parameters
		{
			get { return this.parameters; }
			set { this.parameters = value; }
		}

		///<summary>Space's second optional parameters in PDF string form : [array] or number</summary>
		public string ColorantName
		{
			get { return this.colorantName; }
			set { this.colorantName = value; }
		}

		///<summary>Space's sub space in PDF lib object form</summary>
		public ColorSpace AlternateSpace
		{
			get { return this.alternateSpace; }
			set { this.alternateSpace = value; }
		}

		///<summary>Space's /Indexed's hi integer value : /Indexed's third /Integer value</summary>
		public int MaxIndex
		{
			get { return this.maxIndex; }
			set { this.maxIndex = value; }
		}

		///<summary>Space's /Indexed's lookup table stream</summary>
		public PdfStreamObject LookupStream
		{
			get { return this.lookupStream; }
			set { this.lookupStream = value; }
		}

		///<summary>Space's /Indexed's color table in "byte string" form</summary>
		public byte[] LookupData
		{
			get { return this.lookupData; }
			set { this.lookupData = value; }
		}

		///<summary>Space's tint transform function : Space type /Separation|/DeviceN</summary>
		public global::byvalue.PdfFunction TintTransform
		{
			get { return this.tintTransform; }
			set { this.tintTransform = value; }
		}

		///<summary>Space's /ICCBased's stram content : first array's element's value was a /ICCBased</summary>
		public global::@char.IccStream IccProfile
		{
			get { return this.iccProfile; }
			set { this.iccProfile = value; }
		}

		///<summary>Space's /ICCBased's "alternate" parameters</summary>
		public Hashtable Attributes
		{
			get { return this.attributes; }
			set { this.attributes = value; }
		}

		internal override void Save(Stream outputStream, ref int objID)
		{
			if (this.isObjectSaved && this.lastSaveObjectStream == outputStream) return; 
			StringBuilder sb = new StringBuilder();
			int lookupDataPos = -1;
			// The three device families, and /Pattern without a colorant name, need no array: the
			// object body is just the name, for example "/DeviceRGB". A /Pattern with a
			// colorantName falls through to the array form below.
			if ((this.family == "/DeviceGray") || (this.family == "/DeviceRGB") || (this.family == "/DeviceCMYK") || (this.family == "/Pattern"))
			{
				if (this.colorantName == "")
				{
					sb.AppendFormat("{0} 0 obj\n{1}\nendobj\n", objID, this.family);
					base.Save(outputStream, ref objID);       
					writeStringToStream(outputStream, sb.ToString());
					return;
				}
			}
			// From here the text starts after the object number, because this.objectID is only
			// assigned by base.Save near the end; the number is prepended last. Example for
			// /Separation: "[/Separation /Spot /DeviceCMYK 12 0 R]".
			sb.AppendFormat(" 0 obj\n[{0} ", this.family);
			// /CalGray, /CalRGB, /Lab, and /Pattern with a colorant name take as their second
			// member either a reference to a saved alternate space or the colorantName text.
			if ((this.family == "/CalGray") || (this.family == "/CalRGB") || (this.family == "/Lab") || (this.family == "/Pattern"))
			{
				if (this.alternateSpace != null)
				{
					this.alternateSpace.Document = this.document;
					// Children are saved before this object so that their ObjectNumber is known
					// when the reference is formatted. Their objects reach the stream ahead of
					// this one.
					this.alternateSpace.Save(outputStream, ref objID);
					sb.AppendFormat("{0} 0 R ", ((PDFImportedObject)this.alternateSpace).ObjectNumber);
				}
				else
				{
					sb.AppendFormat("{0}", this.colorantName);
				}
			}
			// /ICCBased writes a single reference to the ICC stream. iccProfile must be set for
			// this family, since it is used here without a null check.
			if (this.family == "/ICCBased")
			{
				this.iccProfile.Document = this.document;
				this.iccProfile.Save(outputStream, ref objID);
				sb.AppendFormat("{0} 0 R", ((PDFImportedObject)this.iccProfile).ObjectNumber);
			}
			if (this.family == "/Indexed")
			{
				if (this.alternateSpace != null)
				{
					// A device alternate is written inline by name, for example "/DeviceRGB ", and
					// is not saved as an object of its own. Any other alternate is saved and
					// becomes a reference.
					if ((this.alternateSpace.Family == "/DeviceGray") || (this.alternateSpace.Family == "/DeviceRGB") || (this.alternateSpace.Family == "/DeviceCMYK")) sb.AppendFormat("{0} ", this.alternateSpace.Family);
					else
					{
						this.alternateSpace.Document = this.document;
						this.alternateSpace.Save(outputStream, ref objID);
						sb.AppendFormat("{0} 0 R ", ((PDFImportedObject)this.alternateSpace).ObjectNumber);
					}
				}
				// maxIndex is written unchecked after the base space, giving for example
				// "[/Indexed /DeviceRGB 255 " before the lookup table.
				sb.AppendFormat("{0} ", this.maxIndex);
				if (this.lookupData != null) 
				{
					// Lookup data goes through EncodeString with this object's number, which
					// base.Save only assigns further down, so its place is kept and it is encoded
					// there.
					lookupDataPos = sb.Length;
				}
				// A lookup stream is appended as a reference, after the place kept for lookupData.
				if (this.lookupStream != null)
				{
					this.lookupStream.Document = this.document;
					this.lookupStream.Save(outputStream, ref objID);
					sb.AppendFormat("{0} 0 R", ((PDFImportedObject)this.lookupStream).ObjectNumber);
				}
			}
			if (this.family == "/Separation")
			{
				// colorantName is copied as is, so it must already be in PDF form, for example
				// "/Spot".
				sb.AppendFormat("{0} ", this.colorantName);
				if (this.alternateSpace != null)
				{
					if ((this.alternateSpace.Family == "/DeviceGray") || (this.alternateSpace.Family == "/DeviceRGB") || (this.alternateSpace.Family == "/DeviceCMYK")) sb.AppendFormat("{0} ", this.alternateSpace.Family);
					else
					{
						this.alternateSpace.Document = this.document;
						this.alternateSpace.Save(outputStream, ref objID);
						sb.AppendFormat("{0} 0 R ", ((PDFImportedObject)this.alternateSpace).ObjectNumber);
					}
				}
				if (this.tintTransform != null)
				{
					this.tintTransform.Document = this.document;
					this.tintTransform.Save(outputStream, ref objID);
					sb.AppendFormat("{0} 0 R", ((PDFImportedObject)this.tintTransform).ObjectNumber);
				}
			}
			if (this.family == "/DeviceN")
			{
				// /DeviceN uses the same layout as /Separation: the colorantName text, the
				// alternate space, then the tint transform reference.
				sb.AppendFormat("{0} ", this.colorantName);
				if (this.alternateSpace != null)
				{
					if ((this.alternateSpace.Family == "/DeviceGray") || (this.alternateSpace.Family == "/DeviceRGB") || (this.alternateSpace.Family == "/DeviceCMYK")) sb.AppendFormat("{0} ", this.alternateSpace.Family);
					else
					{
						this.alternateSpace.Document = this.document;
						this.alternateSpace.Save(outputStream, ref objID);
						sb.AppendFormat("{0} 0 R ", ((PDFImportedObject)this.alternateSpace).ObjectNumber);
					}
				}
				if (this.tintTransform != null)
				{
					this.tintTransform.Document = this.document;
					this.tintTransform.Save(outputStream, ref objID);
					sb.AppendFormat("{0} 0 R", ((PDFImportedObject)this.tintTransform).ObjectNumber);
				}
			}
			// The closing bracket is appended before base.Save, so that the text is complete
			// except for the object number and any lookup data.
			sb.Append("]\nendobj\n");  
			// This object's number comes from base.Save; the lookup data encoding and the header
			// both depend on it, so they come after this call.
			base.Save(outputStream, ref objID);
			// Lookup data is inserted before the object number. Inserting the number at index 0
			// first would shift every later position and leave lookupDataPos pointing at the wrong
			// place. EncodeString receives this object's number and generation 0, which ties any
			// encryption to this object.
			if (lookupDataPos >= 0) sb.Insert(lookupDataPos, global::@break.PdfStringWriter.EncodeString(this.document.SecurityManager, this.objectID, 0, this.lookupData));
			// Prepending the number completes the header, for example "12" followed by " 0 obj"
			// and the array text.
			sb.Insert(0, this.objectID);
			writeStringToStream(outputStream, sb.ToString());
		}

		/// <summary>
		/// Calls FinishSave only on the children that this family saved as separate objects, then
		/// on the base. Device alternates written inline by name are skipped.
		/// </summary>
		internal override void FinishSave(Stream outputStream) 
		{
			if (this.family == "/Pattern") { if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK")) this.alternateSpace.FinishSave(outputStream); }
			if (this.family == "/ICCBased") { this.iccProfile.FinishSave(outputStream); }
			if (this.family == "/Indexed")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK")) this.alternateSpace.FinishSave(outputStream);
				if (this.lookupStream != null) this.lookupStream.FinishSave(outputStream);
			}
			if (this.family == "/Separation")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK")) this.alternateSpace.FinishSave(outputStream);
				if (this.tintTransform != null) this.tintTransform.FinishSave(outputStream);
			}
			if (this.family == "/DeviceN")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK")) this.alternateSpace.FinishSave(outputStream);
				if (this.tintTransform != null) this.tintTransform.FinishSave(outputStream);
			}
			base.FinishSave(outputStream);        
		}

		/// <summary>
		/// The number of updated objects 
		/// </summary>
		/// <returns>The number of updated objects</returns>
		internal override int CountObjects()
		{
			// Counts each child that is not yet counted, plus whatever that child counts beneath
			// it. Example: a /Separation with a /Lab alternate and a tint function, neither
			// counted yet, returns 2 plus the counts those two return.
			int count = 0;
			// /Pattern counts its alternate only when it has a colorant name, which is the case in
			// which Save writes the array form.
			if ((this.family == "/CalGray") || (this.family == "/CalRGB") || (this.family == "/Lab") || ((this.family == "/Pattern") && (this.colorantName != "")))
			{ if ((this.alternateSpace != null) && (((PDFImportedObject)this.alternateSpace).IsObjectCounted == false)) {count++; count += this.alternateSpace.CountObjects();} }
			if (this.family == "/ICCBased")
			{ if (((PDFImportedObject)this.iccProfile).IsObjectCounted == false) {count++; count += this.iccProfile.CountObjects();} }
			// For /Indexed and the two families below it, a device alternate adds nothing, because
			// Save writes it by name instead of as an object.
			if (this.family == "/Indexed")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK") && (((PDFImportedObject)this.alternateSpace).IsObjectCounted == false)) {count++; count += this.alternateSpace.CountObjects();}
				if ((this.lookupStream != null) && (((PDFImportedObject)this.lookupStream).IsObjectCounted == false)) {count++; count += this.lookupStream.CountObjects();}
			}
			if (this.family == "/Separation")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK") && (((PDFImportedObject)this.alternateSpace).IsObjectCounted == false)) {count++; count += this.alternateSpace.CountObjects();}
				if ((this.tintTransform != null) && (((PDFImportedObject)this.tintTransform).IsObjectCounted == false)) {count++; count += ((PDFImportedObject)this.tintTransform).CountObjects();}
			}
			if (this.family == "/DeviceN")
			{
				if ((this.alternateSpace != null) && (this.alternateSpace.Family != "/DeviceGray") && (this.alternateSpace.Family != "/DeviceRGB") && (this.alternateSpace.Family != "/DeviceCMYK") && (((PDFImportedObject)this.alternateSpace).IsObjectCounted == false)) {count++; count += this.alternateSpace.CountObjects();}
				if ((this.tintTransform != null) && (((PDFImportedObject)this.tintTransform).IsObjectCounted == false)) {count++; count += ((PDFImportedObject)this.tintTransform).CountObjects();}
			}
			// Setting the flag lets a parent that reaches this color space through another path
			// skip it, so it is counted only once.
			this.isObjectCounted = true;
			return count;
		}
	}
}
