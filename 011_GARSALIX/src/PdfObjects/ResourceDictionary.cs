/*
 * Holds a page's resources as one list of named PdfResource entries per kind, plus a ProcSet
 * string, and drives their output. NumberObjects gives numbers to every entry and then to itself.
 * PrepareDictionarySave and SaveDictionary write each entry's object before the dictionary that
 * points at it by number. CountObjects totals the entries not yet counted, and FindResource looks
 * up an entry by kind and name. A list left null is skipped everywhere, and its key is left out of
 * the written dictionary.
 */
namespace PdfObjects 
{
	using System;
	using System.IO;
	using System.Text;
	using System.Collections;
	using GARSALIX.Components.PDF4NET.PDFFile;
	using GARSALIX.Components.PDF4NET;

	/// <summary>
	/// This class implements the page resources.
	/// </summary>
	internal class ResourceDictionary : PDFImportedObject
	{
		/// <summary>
		/// Each list holds PdfResource entries, and null means that kind is absent. NumberObjects
		/// and Save cast each entry's Value to one fixed type per list (PdfImage for XObject,
		/// PdfFontDictionary for Font, and so on), so a value of another type throws
		/// InvalidCastException there.
		/// </summary>
		private ArrayList _Page_XObject = null;
		private ArrayList _Page_Font = null;
		/// <summary>
		/// Written as given after /ProcSet; an empty string leaves the key out.
		/// </summary>
		private string _Page_ProcSet = "";
		private ArrayList _Page_ExtGState = null;
		private ArrayList _Page_Pattern = null;
		private ArrayList _Page_Shading = null;
		private ArrayList _Page_ColorSpace = null;
		private ArrayList _Page_Properties = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ResourceDictionary()
		{
			_Page_XObject = null;
		}
		#region Accessors
		/// <summary>
		/// This property gets or sets the XObject array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList XObject
		{
			get
			{
				return this._Page_XObject;
			}
			set
			{
				// The list is kept by reference, not copied, so entries the caller adds later are
				// numbered and written when the dictionary is saved.
				this._Page_XObject = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the Font array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList Fonts
		{
			get
			{
				return this._Page_Font;
			}
			set
			{
				this._Page_Font = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the ProcSet array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An String representing the PDF dictionary.
		/// </value>
		public string ProcSet
		{
			get
			{
				return this._Page_ProcSet;
			}
			set
			{
				this._Page_ProcSet = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the ColorSpace array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList ColorSpace
		{
			get
			{
				return this._Page_ColorSpace;
			}
			set
			{
				this._Page_ColorSpace = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the Properties array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList Properties
		{
			get
			{
				return this._Page_Properties;
			}
			set
			{
				this._Page_Properties = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the Pattern array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList Patterns
		{
			get
			{
				return this._Page_Pattern;
			}
			set
			{
				this._Page_Pattern = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the Shading array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList Shading
		{
			get
			{
				return this._Page_Shading;
			}
			set
			{
				this._Page_Shading = value;
			}
		}
		
		/// <summary>
		/// This property gets or sets the ExtGState array that makes up this resource dictionary.
		/// </summary>
		/// <value>
		///		An ArrayList representing the PDF dictionary.
		/// </value>
		public ArrayList ExtGState
		{
			get
			{
				return this._Page_ExtGState;
			}
			set
			{
				this._Page_ExtGState = value;
			}
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Passes one counter through the NumberObjects of every entry, in the order XObject, Font,
		/// ExtGState, Pattern, Shading, ColorSpace, Properties. Save and PrepareSave walk the lists
		/// in this same order.
		/// </summary>
		internal override void NumberObjects(ref int objectID)
		{
			if(this._Page_XObject != null)
			{
				for(int i=0;i<this._Page_XObject.Count;i++)
				{
					// Reaches the object through PdfResource.Value; the cast means this list may
					// hold only PdfImage values.
					global::@catch.PdfImage xObjDict = (global::@catch.PdfImage)((global::@abstract.PdfResource)this._Page_XObject[i]).Value;
					xObjDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_Font != null)
			{
				for(int i=0;i<this._Page_Font.Count;i++)
				{
					global::boolean.PdfFontDictionary fontDict = (global::boolean.PdfFontDictionary)((global::@abstract.PdfResource)this._Page_Font[i]).Value;
					fontDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_ExtGState != null)
			{
				for(int i=0;i<this._Page_ExtGState.Count;i++)
				{
					global::@catch.PdfExtGState extGStateDict = (global::@catch.PdfExtGState)((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value;
					extGStateDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_Pattern != null)
			{
				for(int i=0;i<this._Page_Pattern.Count;i++)
				{
					global::boolean.PdfTilingPattern patternDict = (global::boolean.PdfTilingPattern)((global::@abstract.PdfResource)this._Page_Pattern[i]).Value;
					patternDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_Shading != null)
			{
				for(int i=0;i<this._Page_Shading.Count;i++)
				{
					global::@case.PdfShading shadingDict = (global::@case.PdfShading)((global::@abstract.PdfResource)this._Page_Shading[i]).Value;
					shadingDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_ColorSpace != null)
			{
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
				{
					global::@continue.PdfColorSpace colorSpaceDict = (global::@continue.PdfColorSpace)((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value;
					colorSpaceDict.NumberObjects(ref objectID);
				}
			}
			if(this._Page_Properties != null)
			{
				for(int i=0;i<this._Page_Properties.Count;i++)
				{
					PdfPropertyList propertiesDict = (PdfPropertyList)((global::@abstract.PdfResource)this._Page_Properties[i]).Value;
					propertiesDict.NumberObjects(ref objectID);
				}
			}
			// Runs last, so this dictionary's own numbering sees the counter after all of its
			// resources have drawn from it.
			base.NumberObjects(ref objectID);
		}

		/// <summary>
		/// Writes only the resource objects, not the dictionary, and does not call base. Before
		/// saving each value, it sets that value's document to this dictionary's document, so the
		/// entry is written against the document that owns the dictionary. SaveDictionary calls
		/// this first.
		/// </summary>
		internal override void Save(Stream outputStream, ref int objID)
		{
			if(this._Page_XObject != null)
			{
				for(int i=0;i<this._Page_XObject.Count;i++)
				{
					global::@catch.PdfImage xObjDict = (global::@catch.PdfImage)((global::@abstract.PdfResource)this._Page_XObject[i]).Value;
					((PDFImportedObject)xObjDict).SetDocument(this.document);
					xObjDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_Font != null)
			{
				for(int i=0;i<this._Page_Font.Count;i++)
				{
					global::boolean.PdfFontDictionary fontDict = (global::boolean.PdfFontDictionary)((global::@abstract.PdfResource)this._Page_Font[i]).Value;
					fontDict.SetDocument(this.document);
					fontDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_ExtGState != null)
			{
				for(int i=0;i<this._Page_ExtGState.Count;i++)
				{
					global::@catch.PdfExtGState extGStateDict = (global::@catch.PdfExtGState)((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value;
					extGStateDict.SetDocument(this.document);
					extGStateDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_Pattern != null)
			{
				for(int i=0;i<this._Page_Pattern.Count;i++)
				{
					global::boolean.PdfTilingPattern patternDict = (global::boolean.PdfTilingPattern)((global::@abstract.PdfResource)this._Page_Pattern[i]).Value;
					patternDict.SetDocument(this.document);
					patternDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_Shading != null)
			{
				for(int i=0;i<this._Page_Shading.Count;i++)
				{
					global::@case.PdfShading shadingDict = (global::@case.PdfShading)((global::@abstract.PdfResource)this._Page_Shading[i]).Value;
					shadingDict.SetDocument(this.document);
					shadingDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_ColorSpace != null)
			{
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
				{
					global::@continue.PdfColorSpace colorSpaceDict = (global::@continue.PdfColorSpace)((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value;
					colorSpaceDict.SetDocument(this.document);
					colorSpaceDict.Save(outputStream, ref objID);
				}
			}
			if(this._Page_Properties != null)
			{
				for(int i=0;i<this._Page_Properties.Count;i++)
				{
					PdfPropertyList propertiesDict = (PdfPropertyList)((global::@abstract.PdfResource)this._Page_Properties[i]).Value;
					propertiesDict.SetDocument(this.document);
					propertiesDict.Save(outputStream, ref objID);
				}
			}
		}

		/// <summary>
		/// Writing again to the same stream after a save does nothing, while a different stream
		/// gets a full new write. The references below use each entry's ObjectID as already
		/// assigned, so NumberObjects must run before this.
		/// </summary>
		internal void SaveDictionary(Stream outputStream, ref int objID)
		{
			if(this.isObjectSaved && this.lastSaveObjectStream == outputStream)
				return;
			this.Save(outputStream, ref objID);
			// Resources go to the stream before this object's own base save and the dictionary
			// text that refers to them.
			base.Save(outputStream, ref objID);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0} 0 obj\n<<\n", this.objectID);
			if(this._Page_ProcSet != "")
				sb.AppendFormat("/ProcSet {0}\n", this._Page_ProcSet);
			// A list that is present but empty still writes an empty subdictionary, "/XObject <<"
			// followed by ">>".
			if(this._Page_XObject != null)
			{
				sb.Append("/XObject <<\n");
				for(int i=0;i<this._Page_XObject.Count;i++)
				{
					// An entry named /Im1 whose value has object number 12 gives the line "/Im1 12
					// 0 R". The name is written as stored, with no slash added.
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_XObject[i]).Name, ((global::@abstract.PdfResource)this._Page_XObject[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			if(this._Page_Font != null)
			{
				sb.Append("/Font <<\n");
				for(int i=0;i<this._Page_Font.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_Font[i]).Name, ((global::@abstract.PdfResource)this._Page_Font[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			if(this._Page_Pattern != null)
			{
				sb.Append("/Pattern <<\n");
				for(int i=0;i<this._Page_Pattern.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_Pattern[i]).Name, ((global::@abstract.PdfResource)this._Page_Pattern[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			if(this._Page_Shading != null)
			{
				sb.Append("/Shading <<\n");
				for(int i=0;i<this._Page_Shading.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_Shading[i]).Name, ((global::@abstract.PdfResource)this._Page_Shading[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			if(this._Page_ColorSpace != null)
			{
				sb.Append("/ColorSpace <<\n");
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Name, ((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			if(this._Page_Properties != null)
			{
				sb.Append("/Properties <<\n");
				for(int i=0;i<this._Page_Properties.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_Properties[i]).Name, ((global::@abstract.PdfResource)this._Page_Properties[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			// ExtGState is written last here although it is numbered and saved third; key order
			// inside a PDF dictionary carries no meaning.
			if(this._Page_ExtGState != null)
			{
				sb.Append("/ExtGState <<\n");
				for(int i=0;i<this._Page_ExtGState.Count;i++)
				{
					sb.AppendFormat("{0} {1} 0 R\n", ((global::@abstract.PdfResource)this._Page_ExtGState[i]).Name, ((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value.ObjectID);
				}
				sb.Append(">>\n");
			}
			sb.Append(">>\nendobj\n");
			this.writeStringToStream(outputStream, sb.ToString());
		}

		/// <summary>
		/// Calls PrepareSave on each entry's Value, in the same kind order as Save, without
		/// casting, so any value type is accepted here. It does not call base;
		/// PrepareDictionarySave adds that call.
		/// </summary>
		internal override void PrepareSave(Stream outputStream)
		{
			if(this._Page_XObject != null)
			{
				for(int i=0;i<this._Page_XObject.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_XObject[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_Font != null)
			{
				for(int i=0;i<this._Page_Font.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_Font[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_ExtGState != null)
			{
				for(int i=0;i<this._Page_ExtGState.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_Pattern != null)
			{
				for(int i=0;i<this._Page_Pattern.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_Pattern[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_Shading != null)
			{
				for(int i=0;i<this._Page_Shading.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_Shading[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_ColorSpace != null)
			{
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value.PrepareSave(outputStream);
				}
			}
			if(this._Page_Properties != null)
			{
				for(int i=0;i<this._Page_Properties.Count;i++)
				{
					((global::@abstract.PdfResource)this._Page_Properties[i]).Value.PrepareSave(outputStream);
				}
			}
		}

		/// <summary>
		/// Prepares the resources first and this object's own base part second, in the same order
		/// as SaveDictionary.
		/// </summary>
		internal void PrepareDictionarySave(System.IO.Stream outputStream)
		{
			this.PrepareSave(outputStream);
			base.PrepareSave(outputStream);
		}

		/// <summary>
		/// For each entry whose value has IsObjectCounted false, adds one for that object plus
		/// whatever its own CountObjects returns. Example: two fonts, one already counted and one
		/// not counted whose CountObjects returns 2, add 1 + 2 = 3. A value shared with another
		/// dictionary is skipped only if its CountObjects marked it.
		/// </summary>
		internal override int CountObjects()
		{
			int size = 0;
			if(this._Page_XObject != null)
			{
				for(int i=0;i<this._Page_XObject.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_XObject[i]).Value.IsObjectCounted)
					{
						// One for the entry's own object; the next line adds the objects nested
						// under it.
						size++;
						size += ((global::@abstract.PdfResource)this._Page_XObject[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_Font != null)
			{
				for(int i=0;i<this._Page_Font.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_Font[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_Font[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_ExtGState != null)
			{
				for(int i=0;i<this._Page_ExtGState.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_ExtGState[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_Pattern != null)
			{
				for(int i=0;i<this._Page_Pattern.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_Pattern[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_Pattern[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_Shading != null)
			{
				for(int i=0;i<this._Page_Shading.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_Shading[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_Shading[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_ColorSpace != null)
			{
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Value.CountObjects();
					}
				}
			}

			if(this._Page_Properties != null)
			{
				for(int i=0;i<this._Page_Properties.Count;i++)
				{
					if(!((global::@abstract.PdfResource)this._Page_Properties[i]).Value.IsObjectCounted)
					{
						size++;
						size += ((global::@abstract.PdfResource)this._Page_Properties[i]).Value.CountObjects();
					}
				}
			}
			// Marks this dictionary as counted, although the returned size leaves out the
			// dictionary itself, so the caller accounts for it.
			this.isObjectCounted = true;
			return size;
		}

		/// <summary>
		/// Searches only the list for resourceType: Image maps to the XObject list and Property to
		/// Properties. Names are compared with ==, which is ordinal and case-sensitive, and the
		/// first match wins, so with duplicate names the earlier entry is returned.
		/// </summary>
		internal global::@abstract.PdfResource FindResource(ResourceType resourceType, string name)
		{
			if(this._Page_XObject != null && resourceType == ResourceType.Image)
				for(int i=0;i<this._Page_XObject.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_XObject[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_XObject[i];
			if(this._Page_Font != null && resourceType == ResourceType.Font)
				for(int i=0;i<this._Page_Font.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_Font[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_Font[i];
			if(this._Page_ExtGState != null && resourceType == ResourceType.ExtGState)
				for(int i=0;i<this._Page_ExtGState.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_ExtGState[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_ExtGState[i];
			if(this._Page_Pattern != null && resourceType == ResourceType.Pattern)
				for(int i=0;i<this._Page_Pattern.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_Pattern[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_Pattern[i];
			if(this._Page_Shading != null && resourceType == ResourceType.Shading)
				for(int i=0;i<this._Page_Shading.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_Shading[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_Shading[i];
			if(this._Page_ColorSpace != null && resourceType == ResourceType.ColorSpace)
				for(int i=0;i<this._Page_ColorSpace.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_ColorSpace[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_ColorSpace[i];
			if(this._Page_Properties != null && resourceType == ResourceType.Property)
				for(int i=0;i<this._Page_Properties.Count;i++)
					if(((global::@abstract.PdfResource)this._Page_Properties[i]).Name == name)
						return (global::@abstract.PdfResource)this._Page_Properties[i];
			// Also reached when the matching list is null.
			return null;
		}
		#endregion
	}
}
