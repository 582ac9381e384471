using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Forms.XFA;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Forms;
using GARSALIX.Components.PDF4NET.Annotations;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFForm
	{
		#region Fields

		private bool isFormLoading;

		private PDFCosObject formObject;
		private XFAForm xfaForm;

		private PDFDocument document;
		private PDFFieldCollection fields;
		private PDFCalculatedFieldCollection calculatedFields;

		#endregion

		internal PDFForm(PDFDocument document, PDFCosObject catalogObject)
		{
			this.document = document;

			formObject = catalogObject.Dictionary.GetValue("/AcroForm", (PDFCosObject)null);
			if (formObject == null)
			{
				PDFDictionary dict = catalogObject.Dictionary.GetValue("/AcroForm", (PDFDictionary)null);
				if (dict == null)
				{
					dict = new PDFDictionary();
					dict.SetValue("/Fields", new PDFArray());
				}
				formObject = new PDFCosObject(dict);
				catalogObject.Dictionary.SetValue("/AcroForm", formObject);
			}

			fields = new PDFFieldCollection(this);
			calculatedFields = new PDFCalculatedFieldCollection(this);

			xfaForm = new XFAForm(this);
		}

		#region Properties

		internal bool IsFormLoading
		{
			get { return this.isFormLoading; }
			set { this.isFormLoading = value; }
		}

		internal PDFCosObject FormObject
		{
			get { return this.formObject; }
			set { this.formObject = value; }
		}

		internal XFAForm XFAForm
		{
			get { return this.xfaForm; }
		}

		/// <summary>
		/// Gets the document for this form.
		/// </summary>
		public PDFDocument Document
		{
			get { return this.document; }
		}

		public PDFFieldCollection Fields
		{
			get { return this.fields; }
		}

		public PDFCalculatedFieldCollection CalculatedFields
		{
			get { return this.calculatedFields; }
		}

		public bool NeedAppearances
		{
			get { return this.formObject.Dictionary.GetValue("/NeedAppearances", (bool)false); }
			set { this.formObject.Dictionary.SetValue("/NeedAppearances", value); }
		}

		#endregion

		/// <summary>
		/// Adds a field to the form tree, or merges it into an existing field of the same full
		/// name. On a name match, only the widgets move: each is detached from the incoming field
		/// and added to the existing field's widget list, and the incoming field object itself is
		/// never added to /Fields.
		/// </summary>
		internal void AddOrMergeField(PDFField field, string name)
		{
			if (fields[name] != null)
			{
				PDFField parentField = fields[name];
				parentField.FieldObject.Modified = true;
				field.FieldObject.Modified = true;
				for (int i = 0; i < field.Widgets.Count; i++)
				{
					field.Widgets[i].Field = null;
					parentField.Widgets.Add(field.Widgets[i]);
				}
			}
			else
			{
				PDFCosObject lastCreated = null;
				PDFArray fArray = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

				// FieldChain is indexed from 0 here, so it must hold at least one object; fs[0] is
				// taken as the top of the new field's hierarchy.
				List<PDFCosObject> fs = field.FieldChain;

				// If the top object is already listed in /Fields, the field is already in the tree
				// and nothing is done.
				if (fArray.IndexOf(fs[0]) == -1)
				{
					// Walks down the chain one level at a time, matching each partial name /T
					// against the current array. fArray switches from /Fields to the matched
					// node's /Kids, so each level is searched only among the children of the
					// previous match.
					for (int i = 0; i < fs.Count; i++)
					{
						bool found = false;
						string parentName = fs[i].Dictionary.GetValue("/T", (string)"");

						for (int j = 0; j < fArray.Length; j++)
						{
							PDFCosObject node = (PDFCosObject)fArray[j];
							string nodeName = node.Dictionary.GetValue("/T", (string)"");
							if (nodeName == parentName)
							{
								found = true;
								lastCreated = node;
								// The matched node must carry a /Kids array when the chain
								// continues; otherwise the next level would search a null array.
								fArray = lastCreated.Dictionary.GetValue("/Kids", (PDFArray)null);
								break;
							}
						}

						if (found)
						{
							// Every level of the chain already exists. The new object's kids are
							// moved under the existing node and re-parented, so the existing node
							// absorbs the new branch instead of gaining a duplicate sibling.
							if (i + 1 == fs.Count)
							{
								lastCreated.Modified = true;
								fs[i].Modified = true;

								PDFArray existingKids = lastCreated.Dictionary.GetValue("/Kids", (PDFArray)null);
								PDFArray newKids = fs[i].Dictionary.GetValue("/Kids", (PDFArray)null);

								for (int j = 0; j < newKids.Length; j++)
								{
									PDFCosObject c = (PDFCosObject)newKids[j];
									existingKids.Add(c);
									c.Dictionary.SetValue("/Parent", lastCreated);//Kids should have parents
								}
							}
						}
						else
						{
							// The first level with no match is attached under the deepest matched
							// node, or at the root when nothing matched. The loop then stops,
							// because everything below this level travels with it through its own
							// /Kids.
							if (lastCreated != null)
							{
								fs[i].Dictionary.SetValue("/Parent", lastCreated);//Kids should have parents
							}
							else
							{
								// A root-level entry in /Fields gets no /Parent, so any stale
								// parent link from the chain is dropped.
								fs[i].Dictionary.RemoveObject("/Parent");
							}
							fArray.Add(fs[i]);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Detaches a field and prunes ancestors left without kids. Example: in a.b.c where c is
		/// the only kid of b, removing c empties b's /Kids, so b is removed from a. If a still has
		/// other kids the walk stops there.
		/// </summary>
		internal void RemoveField(PDFField field)
		{
			PDFCosObject obj = field.FieldObject;
			PDFCosObject parent = obj.Dictionary.GetValue("/Parent", (PDFCosObject)null);
			while (parent != null)
			{
				PDFArray fArray = parent.Dictionary.GetValue("/Kids", (PDFArray)null);

				if (fArray == null)
				{
					break;
				}

				obj.Dictionary.RemoveObject("/Parent");

				fArray.Remove(obj);

				// A parent that still has kids stays in the tree, and nulling obj keeps the root
				// /Fields array untouched.
				if (fArray.Length > 0)
				{
					obj = null;
					break;
				}

				obj = parent;

				parent = obj.Dictionary.GetValue("/Parent", (PDFCosObject)null);
			}

			// obj is non-null only when the walk climbed to a parentless node or reached a node
			// with no /Kids, so that node is removed from /Fields. If it is not listed there, the
			// removal has no effect.
			if (obj != null)
			{
				PDFArray fArray = FormObject.Dictionary.GetValue("/Fields", (PDFArray)null);
				fArray.Remove(obj);
			}
		}

		internal void ParseForm()
		{
			if (formObject == null)
				return;

			fields.Clear();

			// Only the presence of the /XFA key matters, not its content. Every loaded field is
			// then marked with /XFld below.
			bool IsXFA = formObject.Dictionary["/XFA"] != null;

			PDFArray fieldsArray = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

			if (fieldsArray != null)
			{
				for (int i = 0; i < fieldsArray.Length; i++)
				{
					PDFCosObject fieldObj = (PDFCosObject)fieldsArray[i];
					// Top-level fields get the form object as their /Parent before parsing, so
					// every field has a parent during the parse. Clearing Modified keeps this
					// in-memory link from counting as a document change.
					if (fieldObj != null
						&& fieldObj.Dictionary.GetValue("/Parent", (PDFCosObject)null) == null)
					{
						fieldObj.Dictionary.SetValue("/Parent", formObject);
						fieldObj.Dictionary.Modified = false;
					}
				}
			}

			if (fieldsArray != null)
			{
				global::PdfForms.FieldHelper.LoadFields(fieldsArray, this.fields);
			}

			// This assumes the root /Pages has a flat /Kids array of page objects: a widget's page
			// index is taken as its position in that array, and a missing /Kids would fail on
			// kids.Length.
			PDFDictionary rootPages = this.document.File.Parser.DocumentCatalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);
			PDFArray kids = rootPages.GetValue("/Kids", (PDFArray)null);
			for (int i = 0; i < fields.Count; i++)
			{
				PDFField f = fields[i];
				if (IsXFA)
				{
					f.FieldObject.Dictionary["/XFld"] = new PDFBoolean(true);
				}
				f.Form = this;
				for (int j = 0; j < f.Widgets.Count; j++)
				{
					PDFCosObject pCos = ((PDFAnnotation)f.Widgets[j]).RawAnnotation.GetValue("/P", (PDFCosObject)null);
					// A widget without /P is matched to a page by searching each page's /Annots
					// for the widget object. The first page that lists it wins.
					if (pCos == null)
					{
						for (int k = 0; k < kids.Length; k++)
						{
							PDFCosObject kCos = kids[k] as PDFCosObject;
							PDFArray annots = kCos.Dictionary.GetValue("/Annots", (PDFArray)null);
							if (annots != null)
							{
								if (annots.IndexOf(((PDFAnnotation)f.Widgets[j]).AnnotationObject) != -1)
								{
									pCos = kCos;
									break;
								}
							}
						}
					}
					if (pCos != null)
					{
						int pIdx = kids.IndexOf(pCos);
						// A page not found directly under the root /Kids is skipped, so that
						// widget stays without a Page and its field is not added to any page's
						// Fields.
						if (pIdx >= 0)
						{
							document.Pages[pIdx].Fields.InternalAdd(f);
							f.Widgets[j].Page = document.Pages[pIdx];
						}
					}
				}
			}

			// Reads /Fields again, and resets the modified state of the whole field tree and its
			// normal appearances, so that loading alone does not mark the document as changed.
			fieldsArray = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

			if (fieldsArray != null)
			{
				SetModified(fieldsArray, false);
			}
		}

		/// <summary>
		/// Replaces the form with an empty /Fields array in the catalog. The old field objects stay
		/// in memory but are no longer reachable from the form.
		/// </summary>
		internal void CreateNewForm()
		{
			fields.Clear();
			formObject = new PDFCosObject();
			formObject.Dictionary["/Fields"] = new PDFArray();
			document.File.Parser.DocumentCatalog.Dictionary.SetValue("/AcroForm", formObject);
		}

		/// <summary>
		/// Recurses through /Kids, and also reaches the normal appearance stream under /AP /N,
		/// which is a separate object with its own flag.
		/// </summary>
		internal void SetModified(PDFArray array, bool value)
		{
			for (int i = 0; i < array.Length; i++)
			{
				// The cast assumes every entry is an indirect object; a direct dictionary in the
				// array would throw here.
				PDFCosObject obj = (PDFCosObject)array[i];
				if (obj != null)
				{
					obj.Dictionary.SetModified(value);
					PDFArray kids = obj.Dictionary.GetValue("/Kids", (PDFArray)null);
					if (kids != null)
					{
						SetModified(kids, value);
					}
					PDFDictionary ap = obj.Dictionary.GetValue("/AP", (PDFDictionary)null);
					if (ap != null)
					{
						ap.SetModified(value);
						PDFCosObject n = ap.GetValue("/N", (PDFCosObject)null);
						if (n != null)
						{
							n.Modified = value;
							n.Dictionary.SetModified(value);
						}
					}
				}
			}
		}

		#region Import PDFForm data

		/// <summary>
		/// Imports PDF fields data from a file.
		/// </summary>
		/// <param name="fileName">
		/// Name of the file to be imported.
		/// </param>
		/// <param name="dataFormat">
		/// Data format of specified file.
		/// </param>
		public void ImportData(string fileName, PDFFormDataFormat dataFormat)
		{
			ImportData(fileName, dataFormat, false);
		}

		/// <summary>
		/// Imports PDF fields data from a file.
		/// </summary>
		/// <param name="fileName">
		/// Name of the file to be imported.
		/// </param>
		/// <param name="dataFormat">
		/// Data format of specified file.
		/// </param>
		/// <param name="continueImportOnError">
		/// Indicates whether the method should import the rest of the fields data
		/// if an error occurs while importing one field data.
		/// </param>
		/// <returns>
		/// Array of field import errors. Null if no error occurred
		/// <b>NOTE: </b> The method returns it if <b>continueImportOnError</b> 
		/// parameter is set to true. Otherwise the method throws an exception 
		/// at first error occurrance.
		/// </returns>
		public PDFFieldImportError[] ImportData(string fileName, PDFFormDataFormat dataFormat, bool continueImportOnError)
		{
			FileStream fs = null;
			PDFFieldImportError[] errors = null;
			try
			{
				fs = new FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
				errors = ImportData(fs, dataFormat, continueImportOnError);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
			return errors;
		}

		/// <summary>
		/// Imports PDF fields data from a stream.
		/// </summary>
		/// <param name="stream">
		/// Stream to be imported.
		/// </param>
		/// <param name="dataFormat">
		/// Data format of specified file.
		/// </param>
		public void ImportData(Stream stream, PDFFormDataFormat dataFormat)
		{
			ImportData(stream, dataFormat, false);
		}

		/// <summary>
		/// Imports PDF fields data from a stream.
		/// </summary>
		/// <param name="stream">
		/// Stream to be imported.
		/// </param>
		/// <param name="dataFormat">
		/// Data format of specified file.
		/// </param>
		/// <param name="continueImportOnError">
		/// Indicates whether the method should import the rest of the fields data
		/// if an error occurs while importing one field data.
		/// </param>
		/// <returns>
		/// Array of field import errors. Null if no error occurred
		/// <b>NOTE: </b> The method returns it if <b>continueImportOnError</b> 
		/// parameter is set to true. Otherwise the method throws an exception 
		/// at first error occurrance.
		/// </returns>
		public PDFFieldImportError[] ImportData(Stream stream, PDFFormDataFormat dataFormat, bool continueImportOnError)
		{
			// Any format other than FDF, XFDF or XML imports nothing and returns null.
			if (dataFormat == PDFFormDataFormat.FDF)
			{
				FDFFile fdfFile = FDFFile.FromStream(stream);
				return ImportData(fdfFile, continueImportOnError);
			}
			else if (dataFormat == PDFFormDataFormat.XFDF)
			{
				XFDFFile xfdfFile = XFDFFile.FromStream(stream);
				return ImportData(xfdfFile, continueImportOnError);
			}
			else
				if (dataFormat == PDFFormDataFormat.XML)
				{
					return ImportXmlData(stream, continueImportOnError);
				}
			return null;
		}

		/// <summary>
		/// Imports PDF fields data from a FDF file.
		/// </summary>
		/// <param name="fdfFile">
		/// FDF file to be imported.
		/// </param>
		public void ImportData(FDFFile fdfFile)
		{
			ImportData(fdfFile, false);
		}

		/// <summary>
		/// Imports PDF fields data from a FDF file.
		/// </summary>
		/// <param name="fdfFile">
		/// FDF file to be imported.
		/// </param>
		/// <param name="continueImportOnError">
		/// Indicates whether the method should import the rest of the fields data
		/// if an error occurs while importing one field data.
		/// </param>
		/// <returns>
		/// Array of field import errors. Null if no error occurred
		/// <b>NOTE: </b> The method returns it if <b>continueImportOnError</b> 
		/// parameter is set to true. Otherwise the method throws an exception 
		/// at first error occurrance.
		/// </returns>
		public PDFFieldImportError[] ImportData(FDFFile fdfFile, bool continueImportOnError)
		{
			List<PDFFieldImportError> errors = new List<PDFFieldImportError>();

			// Entries whose name matches no field are skipped silently, and no error is recorded
			// for them.
			for (int i = 0; i < fdfFile.Fields.Count; i++)
			{
				FDFField fldC = fdfFile.Fields[i];
				PDFField field = fields[fldC.Name];
				if (field != null)
				{
					try
					{
						field.ApplyFDFSettings(fldC);
					}
					catch(System.Exception ex)
					{
						if (continueImportOnError)
						{
							PDFFieldImportError err = new PDFFieldImportError(field, ex);
							errors.Add(err);
						}
						else
						{
							throw;
						}
					}
				}
			}
			if (errors.Count == 0)
				return null;

			return errors.ToArray();
		}


		/// <summary>
		/// Imports PDF fields data from a XFDF file.
		/// </summary>
		/// <param name="xfdfFile">
		/// XFDF file to be imported.
		/// </param>
		public void ImportData(XFDFFile xfdfFile)
		{
			ImportData(xfdfFile, false);
		}

		/// <summary>
		/// Imports PDF fields data from a XFDF file.
		/// </summary>
		/// <param name="xfdfFile">
		/// XFDF file to be imported.
		/// </param>
		/// <param name="continueImportOnError">
		/// Indicates whether the method should import the rest of the fields data
		/// if an error occurs while importing one field data.
		/// </param>
		/// <returns>
		/// Array of field import errors. Null if no error occurred
		/// <b>NOTE: </b> The method returns it if <b>continueImportOnError</b> 
		/// parameter is set to true. Otherwise the method throws an exception 
		/// at first error occurrance.
		/// </returns>
		public PDFFieldImportError[] ImportData(XFDFFile xfdfFile, bool continueImportOnError)
		{
			// A null Fields collection is treated as empty, so the method returns null.
			List<PDFFieldImportError> errors = new List<PDFFieldImportError>();

			XFDFFieldCollection flds = xfdfFile.Fields;

			if (flds != null)
			{
				for (int i = 0; i < flds.Count; i++)
				{
					PDFField field = fields[flds[i].Name];
					if (field != null)
					{
						try
						{
							field.ApplyXFDFSettings(flds[i]);
						}
						catch (System.Exception ex)
						{
							if (continueImportOnError)
							{
								PDFFieldImportError err = new PDFFieldImportError(field, ex);
								errors.Add(err);
							}
							else
							{
								throw;
							}
						}
					}
				}
			}

			if (errors.Count == 0)
				return null;

			return errors.ToArray();
		}


		/// <summary>
		/// Imports form data from XML stream 
		/// </summary>
		/// <param name="stream"></param>
		private void ImportXmlData(Stream stream)
		{
			ImportXmlData(stream, false);
		}

		/// <summary>
		/// Imports form data from XML stream 
		/// </summary>
		/// <param name="stream"></param>
		private PDFFieldImportError[] ImportXmlData(Stream stream, bool continueImportOnError)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external entities and DTDs are not fetched while the XML loads.
			doc.XmlResolver = null;
			doc.Load(stream);

			// The root element must be named fields. This is the same element that ExportXmlData
			// writes.
			if (doc.DocumentElement.LocalName != "fields")
				throw new ArgumentException("The XML form data stream is not valid");

			List<PDFFieldImportError> errors = new List<PDFFieldImportError>();
			ImportXmlNodes(doc.DocumentElement.ChildNodes, continueImportOnError, errors);

			if (errors.Count == 0)
				return null;

			return errors.ToArray();
		}


		/// <summary>
		/// Parses and impoerts nodes of XML data
		/// </summary>
		/// <param name="nodeList"></param>
		private void ImportXmlNodes(XmlNodeList nodeList, bool continueImportOnError, List<PDFFieldImportError> errors)
		{
			for (int i = 0; i < nodeList.Count; i++)
			{

				// Each text node becomes one field value. Its full name is rebuilt by joining
				// ancestor names with dots, up to the fields root. Example: <a><b>x</b></a> sets
				// field a.b to x.
				XmlText textNode = nodeList[i] as XmlText;
				if (textNode != null)
				{
					string val = textNode.Data;
					XmlNode parentNode = textNode.ParentNode;
					string fieldName = "";
					while (parentNode.LocalName != "fields")
					{
						if (fieldName.Length > 0)
							fieldName = "." + fieldName;

						// An xfdf:original attribute stands in for a name that cannot be an
						// element name; it is written by WriteXmlField for names that start with a
						// digit.
						if (parentNode.Attributes["xfdf:original"] != null
							&& parentNode.Attributes["xfdf:original"].Value != "")
						{
							fieldName = parentNode.Attributes["xfdf:original"].Value + fieldName;
						}
						else
						{
							fieldName = parentNode.LocalName + fieldName;
						}
						parentNode = parentNode.ParentNode;
					}
					PDFField field = fields[fieldName];
					if (field != null)
					{
						try
						{
							field.ApplyXFASettings(val);
						}
						catch (System.Exception ex)
						{
							if (continueImportOnError)
							{
								PDFFieldImportError err = new PDFFieldImportError(field, ex);
								errors.Add(err);
							}
							else
							{
								throw;
							}
						}
					}
				}

				// Recurses into every node, text nodes included, so values nested at any depth are
				// found.
				if (nodeList[i].ChildNodes != null)
				{
					ImportXmlNodes(nodeList[i].ChildNodes, continueImportOnError, errors);
				}
			}
		}

		#endregion

		#region Export PDFForm data

		/// <summary>
		/// Exports PDF fields data to a FDF file.
		/// </summary>
		/// <param name="fileName"> 
		/// Destination file name to export to.
		/// </param>
		/// <param name="format">
		/// Data format of exported file.
		/// </param>
		/// <param name="options">
		/// Indicates the options to export data.
		/// <remarks>
		/// <list type="bullet">
		/// <listheader>
		/// <term>Export options</term>
		/// <description>Meaning</description>
		/// </listheader>
		/// <item>
		/// <term> FormData </term>
		/// <description> Exports all form (field and widget) data to the destination stream </description>
		/// </item>
		/// </list>
		/// </remarks>
		/// </param>
		public void ExportData(string fileName, PDFFormDataFormat format, PDFExportDataOptions options, string pdfFileName)
		{
			FileStream fs = null;

			try
			{
				fs = new FileStream(fileName, System.IO.FileMode.Create, FileAccess.Write, FileShare.None);
				ExportData(fs, format, options, pdfFileName);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Exports PDF fields data to a FDF file.
		/// </summary>
		/// <param name="stream">
		/// Destination stream to export to.
		/// </param>
		/// <param name="format">
		/// Data format of exported file.
		/// </param>
		/// <param name="options">
		/// Indicates the options to export data.
		/// <remarks>
		/// <list type="bullet">
		/// <listheader>
		/// <term>Export options</term>
		/// <description>Meaning</description>
		/// </listheader>
		/// <item>
		/// <term> FormData </term>
		/// <description> Exports all form (field and widget) data to the destination stream </description>
		/// </item>
		/// </list>
		/// </remarks>
		/// </param>
		public void ExportData(Stream stream, PDFFormDataFormat format, PDFExportDataOptions options, string pdfFilename)
		{
			if (format == PDFFormDataFormat.FDF)
			{
				ExportFdfData(stream, options, pdfFilename);
			}
			else if (format == PDFFormDataFormat.XFDF)
			{
				ExportXfdfData(stream, options, pdfFilename);
			}
			else if (format == PDFFormDataFormat.XML)
			{
				ExportXmlData(stream, options);
			}
		}

		/// <summary>
		/// Saves FDF representation of PDF force in the given stream.
		/// </summary>
		/// <param name="stream">
		/// The stream to save FDF representation to.
		/// </param>
		private void ExportFdfData(Stream stream, PDFExportDataOptions options, string pdfFilename)
		{
			GARSALIX.Components.PDF4NET.Cos.PDFWriterContext writer = new GARSALIX.Components.PDF4NET.Cos.PDFWriterContext(0, stream, false);

			// The FDF is written as raw text: a header, then one object whose /F holds the PDF
			// file name as hex. The document ID is used as both /ID entries.
			byte[] fdfHeader = Encoding.ASCII.GetBytes("%FDF-1.2\n");
			stream.Write(fdfHeader, 0, fdfHeader.Length);
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("1 0 obj<</FDF <</F <{0}> /ID [<{1}><{1}>] /Fields [", PDFStringHelper.BytesToHex(PDFEncoding.StringToBytes(pdfFilename)), document.ID);
			fdfHeader = Encoding.ASCII.GetBytes(sb.ToString());
			stream.Write(fdfHeader, 0, fdfHeader.Length);

			if ((options & PDFExportDataOptions.FormData) == PDFExportDataOptions.FormData)
			{
				PDFArray flds = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

				if (flds != null)
				{
					for (int i = 0; i < flds.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)flds[i];
						WriteFdfField(writer, obj);
					}
				}
			}

			fdfHeader = Encoding.ASCII.GetBytes("]>>>>endobj\ntrailer\n<</Root 1 0 R>>\n");
			stream.Write(fdfHeader, 0, fdfHeader.Length);
			stream.Flush();
		}

		/// <summary>
		/// Saves the given field data to the given stream.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="field"></param>
		private void WriteFdfField(GARSALIX.Components.PDF4NET.Cos.PDFWriterContext writer, PDFCosObject field)
		{
			// Fields without a partial name are skipped, and so are their kids.
			string name = field.Dictionary.GetValue("/T", (string)"");
			if (name != "")
			{
				byte[] fldHeader = Encoding.ASCII.GetBytes("<<\n");
				writer.DestinationStream.Write(fldHeader, 0, fldHeader.Length);
				fldHeader = Encoding.ASCII.GetBytes("/T ");
				writer.DestinationStream.Write(fldHeader, 0, fldHeader.Length);
				field.Dictionary["/T"].WriteObject(writer, null, 0);
				writer.DestinationStream.WriteByte(10);
				// Kids are written inline inside the parent's dictionary rather than under a /Kids
				// key.
				PDFArray kids = field.Dictionary.GetValue("/Kids", (PDFArray)null);
				if (kids != null)
				{
					for (int i = 0; i < kids.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)kids[i];
						WriteFdfField(writer, obj);
					}
				}
				if (field.Dictionary["/V"] != null)
				{
					fldHeader = Encoding.ASCII.GetBytes("/V ");
					writer.DestinationStream.Write(fldHeader, 0, fldHeader.Length);
					field.Dictionary["/V"].WriteObject(writer, null, 0);
					writer.DestinationStream.WriteByte(10);
				}

				fldHeader = Encoding.ASCII.GetBytes(">>\n");
				writer.DestinationStream.Write(fldHeader, 0, fldHeader.Length);
			}
		}

		/// <summary>
		/// Saves XFDF representation of PDF force in the given stream.
		/// </summary>
		/// <param name="stream">
		/// The stream to save XFDF representation to.
		/// </param>
		private void ExportXfdfData(Stream stream, PDFExportDataOptions options, string pdfFilename)
		{
			// The XFDF lists the document ID as both original and modified.
			XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding());
			writer.WriteStartDocument();
			writer.WriteStartElement("xfdf");
			writer.WriteAttributeString("xmlns", "http://ns.adobe.com/xfdf/");
			writer.WriteStartElement("f");
			writer.WriteAttributeString("href", pdfFilename);
			writer.WriteEndElement();
			writer.WriteStartElement("ids");
			writer.WriteAttributeString("original", document.ID);
			writer.WriteAttributeString("modified", document.ID);
			writer.WriteEndElement();
			if ((options & PDFExportDataOptions.FormData) == PDFExportDataOptions.FormData)
			{
				writer.WriteStartElement("fields");
				PDFArray flds = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

				if (flds != null)
				{
					for (int i = 0; i < flds.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)flds[i];
						WriteXfdfField(writer, obj);
					}
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.Flush();
		}


		/// <summary>
		/// Saves the given field data to the given stream.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="field"></param>
		private void WriteXfdfField(XmlTextWriter writer, PDFCosObject field)
		{
			string name = field.Dictionary.GetValue("/T", (string)"");
			string value = field.Dictionary.GetValue("/V", (string)"");
			PDFArray kids = field.Dictionary.GetValue("/Kids", (PDFArray)null);
			// A field with kids but no name is still written, with an empty name attribute. Only
			// leaf nodes get a value element.
			if (name != "" || kids != null)
			{
				writer.WriteStartElement("field");
				writer.WriteAttributeString("name", name);
				if (kids != null)
				{
					for (int i = 0; i < kids.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)kids[i];
						WriteXfdfField(writer, obj);
					}
				}
				else
				{
					writer.WriteStartElement("value");
					writer.WriteString(value);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Saves XML representation of PDF force in the given stream.
		/// </summary>
		/// <param name="stream">
		/// The stream to save XML representation to.
		/// </param>
		private void ExportXmlData(Stream stream, PDFExportDataOptions options)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding());

			writer.WriteStartDocument();
			if ((options & PDFExportDataOptions.FormData) == PDFExportDataOptions.FormData)
			{
				writer.WriteStartElement("fields");

				PDFArray flds = formObject.Dictionary.GetValue("/Fields", (PDFArray)null);

				if (flds != null)
				{
					for (int i = 0; i < flds.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)flds[i];
						WriteXmlField(writer, obj);
					}
				}

				writer.WriteEndElement();
			}
			writer.Flush();
		}


		/// <summary>
		/// Saves the given field data to the given stream.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="field"></param>
		private void WriteXmlField(XmlTextWriter writer, PDFCosObject field)
		{
			string name = field.Dictionary.GetValue("/T", (string)"");
			string value = field.Dictionary.GetValue("/V", (string)"");
			PDFArray kids = field.Dictionary.GetValue("/Kids", (PDFArray)null);
			if (name != "")
			{
				// XML element names cannot start with a digit, so such names go on a generic field
				// element under xfdf:original, which ImportXmlNodes reads back.
				if (Char.IsDigit(name[0]))
				{
					writer.WriteStartElement("field");
					writer.WriteAttributeString("xfdf", "original", "http://ns.adobe.com/xfdf/", name);
				}
				else
				{
					writer.WriteStartElement(name);
				}
				if (kids != null)
				{
					for (int i = 0; i < kids.Length; i++)
					{
						PDFCosObject obj = (PDFCosObject)kids[i];
						WriteXmlField(writer, obj);
					}
				}
				else
				{
					// A missing /V is written as empty text, and a /V that is not a string also
					// reads as empty.
					writer.WriteString(value);
				}
				writer.WriteEndElement();
			}
		}

		#endregion

		#region Flatten form fields

		/// <summary>
		/// Flattens all form fields in the document.
		/// </summary>
		public void FlattenFormFields()
		{
			// Each page is flattened first. The form is then reset to an empty field list, so the
			// flattened fields no longer appear in the AcroForm.
			for (int i = 0; i < document.Pages.Count; i++)
			{
				document.Pages[i].ImportFormFields();
			}

			CreateNewForm();
		}

		/// <summary>
		/// Flattens a specified field.
		/// </summary>
		/// <param name="field">The field to be flattened</param>
		public void FlattenFormField(PDFField field)
		{
			// Widgets are walked from last to first, so that index i stays valid even if Flatten
			// removes the widget from the list.
			for (int i = field.Widgets.Count-1; i >= 0; i--)
			{
				field.Widgets[i].Flatten();
			}
		}

		#endregion

	}
}
