/*
 * Represents an indirect PDF object: a dictionary with an optional raw byte stream, plus the
 * object number, file offset and modified and save-session state used while writing. Saving runs
 * in passes. EstimateLength and EstimateCatalogLength number the object graph, WriteObject emits
 * each object and then the objects it references, and WriteXref records or writes each object's
 * cross-reference entry. Each pass recurses through nested dictionaries and arrays and hands every
 * indirect object it meets to that object's own method. /Parent, and in some passes /Prev, is
 * taken out of the dictionary during a walk so the recursion does not go back up, then put back
 * with the dictionary's Modified flag restored. An incremental update renumbers and rewrites only
 * modified objects, while a full save handles all of them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos 
{
	/// <summary>Instances of PDFCosObject class represent PDF <a href="General.htm#COS_objects_table">COS object entities from the PDF specification</a>.
	/// </summary>
	public class PDFCosObject : PDFObject 
	{
		#region Members

		/// <summary>
		/// File position where this object's "N 0 obj" header starts; WriteObject sets it, and
		/// WriteXref and partial flushes use it for the cross-reference entry.
		/// </summary>
		private long m_objectOffset;	// object offset
		/// <summary>
		/// Set by ReleaseObject so a second release does nothing.
		/// </summary>
		private bool m_disposed;		// disposed flag
		/// <summary>
		/// Compared with the writer context's SessionID in EstimateLength; equal means this object
		/// was already visited in the current save.
		/// </summary>
		private int m_saveSessionID;	// an ID of the save session in which the object was last saved
		/// <summary>
		/// Only half of the Modified state, because the Modified property also ORs in the
		/// dictionary's own flag.
		/// </summary>
		private bool m_bModified;		// modified flag

		private PDFDictionary m_dictionary;	// a dictionary associated with the object
		/// <summary>
		/// ToString prints this as the generation number, while WriteObject always writes
		/// generation 0.
		/// </summary>
		private long m_sequenceNumber;	// a sequence number

        /// <summary>
        /// Zero means no source object; in an incremental update a modified object is renumbered
        /// only when this or m_objectID is zero.
        /// </summary>
        private long m_sourceObjectID;  // a source object ID

		private long m_objectID; 		// an object id

		/// <summary>
		/// Holds the raw, unencoded stream data; when null, WriteObject writes no stream section.
		/// </summary>
		private MemoryStream m_memStream;	// a memory stream associated with the COS object
		#endregion

		#region Public Methods
		/// <summary>Creates a new COS object.</summary>
		public PDFCosObject() : this(new PDFDictionary())
		{
		}

		/// <summary>Creates a new COS object with the specified dictionary.</summary>
		/// <param name="dictionary">A dictionary to be associated with the object.</param>
		public PDFCosObject(PDFDictionary dictionary)
		{
			m_dictionary = dictionary;
			// New objects start as modified, so an incremental update numbers and writes them.
			m_bModified	= true;
            m_sourceObjectID = 0;
		}
		#endregion Public Methods

		#region Protected Methods
		#endregion Protected Methods
		#region Public Properties
		#endregion Public Properties
		#region Internal/private Methods

		/// <summary>Returns the object offset.</summary>
		internal long ObjectOffset
		{
			get
			{
				return m_objectOffset;
			}
		}


		/// <summary>Returns/sets the save session ID of the object.</summary>
		internal int SaveSessionID 
		{
			get
			{
				return m_saveSessionID;
			}
			set
			{
				m_saveSessionID = value;
			}
		}

		internal bool Modified
		{
			get
			{
				// True if either this object or its dictionary was marked changed, so editing a
				// dictionary entry is enough to make the object count as modified.
				return m_bModified || m_dictionary.Modified;
			}
			set
			{
				// Both flags are set together; otherwise a stale dictionary flag would keep the
				// getter returning true after clearing.
				m_bModified		= value;
				m_dictionary.Modified	= value;
			}
		}
		#endregion Internal/private Methods
		#region Public Properties
		/// <summary>Returns/sets the dictionary of the object.</summary>
		public PDFDictionary Dictionary
		{
			get
			{
				return m_dictionary;
			}
			internal set
			{
				m_dictionary = value;
			}
		}
		#endregion Public Properties
		#region Internal/private Methods

		/// <summary>Returns/sets the sequence number.</summary>
		internal long SequenceNumber
		{
			get
			{
				return m_sequenceNumber;
			}
			set
			{
				m_sequenceNumber = value;
			}
		}

        /// <summary>Returns/sets the source object ID of the object.</summary>
	    internal long SourceObjectID
	    {
	        get
	        {
	            return m_sourceObjectID;
	        }
	        set
	        {
	            m_sourceObjectID = value;
	        }
	    }
		#endregion Internal/private Methods
		#region Public Properties

		/// <summary>Returns/sets the ID of the object. This is actually read from the Xref Table.</summary>
		public long ObjectID
		{
			get
			{
				return m_objectID;
			}
			internal set
			{
				m_objectID = value;
			}
		}
		#endregion Public Properties
		#region Internal/private Methods

		#endregion Internal/private Methods
		#region Public Properties

		/// <summary>Returns/sets stream associated with the object.</summary>
		internal MemoryStream InternalStream
		{
			get
			{
				return m_memStream;
			}
			set
			{
				m_memStream	= value;
			}
		}

		/// <summary>Returns/sets byte stream associated with the object.</summary>
		public byte[] Stream
		{
			get
			{
				if (m_memStream == null) return null;
				// ToArray returns a new copy on each call, so changes to the returned array do not
				// reach the object unless written back through the setter.
				return m_memStream.ToArray();
			}
			set 
			{				
				if (value != null)
				{
					// The bytes are copied into a fresh MemoryStream that replaces any previous
					// one; assigning null removes the stream.
					m_memStream = new MemoryStream();
					m_memStream.Write(value, 0, value.Length);
				}
				else
				{
					m_memStream		= null;
				}
			}
		}

        /// <summary>Returns the decoded object stream associated with the object.</summary>
        public byte[] DecodedStream
        {
            get
            {
                // With no /Filter entry an empty filter string is passed, and how the chain is
                // applied is left to PDFIO.DecodeFilters.
                string sFilter = m_dictionary.GetValue("/Filter", "");
                return GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(Stream, sFilter);
            }
        }
		#endregion Public Properties


		#region Internal/private Methods
		/// <summary>Assigns an object ID to this object when requested and walks its children.</summary>
		internal long EstimateLength(PDFWriterContext context, long nextObjectID, bool assignIDs)
		{
			// With assignIDs false nothing changes and nextObjectID is returned as given.
			if (!assignIDs) return nextObjectID;
			// Unlike the two-argument overload, an object already seen in this session keeps its
			// ID but its dictionary is still walked again.
			bool alreadyAssigned = m_saveSessionID == context.SessionID;
			m_saveSessionID = context.SessionID;
			if (!alreadyAssigned)
			{
				m_objectID = nextObjectID;
				nextObjectID++;
			}
			// /Parent is removed for the walk so numbering a child does not climb back up to its
			// parent, and it is set again afterwards.
			PDFCosObject parent = Dictionary.GetValue("/Parent", (PDFCosObject)null);
			Dictionary.RemoveObject("/Parent");
			nextObjectID = EstimateLength(m_dictionary, context, nextObjectID);
			if (parent != null)
			{
				Dictionary.SetCosObject("/Parent", parent);
			}
			return nextObjectID;
		}

		/// <summary>Assigns object IDs to this object and the objects it references.</summary>
		internal long EstimateLength(PDFWriterContext context, long nextObjectID)
		{
			// Returning early on a second visit in the same save keeps shared objects from getting
			// two IDs and ends recursion on reference cycles.
			if (m_saveSessionID == context.SessionID) return nextObjectID;
			m_saveSessionID = context.SessionID;
			// A full save numbers every object, while an incremental update numbers only modified
			// objects lacking a source ID or an object ID. Example: in a full save with
			// nextObjectID 5, this object gets ID 5 and its children continue from 6.
			if ((Modified && context.IsIncrementalUpdate && (m_sourceObjectID == 0 || m_objectID == 0)) || !context.IsIncrementalUpdate)
			{
				m_objectID = nextObjectID;
				nextObjectID++;
				if (!context.IsIncrementalUpdate)
				{
					// Only full saves record the object in the context's AssignedObjects.
					context.AssignedObjects[this] = true;
				}
			}
			PDFCosObject parent = Dictionary.GetValue("/Parent", (PDFCosObject)null);
			PDFCosObject previous = Dictionary.GetValue("/Prev", (PDFCosObject)null);
			// The flag is saved so that removing and re-setting /Parent and /Prev leaves the
			// dictionary's Modified state as it was. /Prev is not removed, so the walk below also
			// visits it.
			bool dictionaryModified = Dictionary.Modified;
			Dictionary.RemoveObject("/Parent");
			nextObjectID = EstimateLength(m_dictionary, context, nextObjectID);
			if (parent != null)
			{
				Dictionary.SetCosObject("/Parent", parent);
				Dictionary.Modified = dictionaryModified;
			}
			if (previous != null)
			{
				Dictionary.SetCosObject("/Prev", previous);
				Dictionary.Modified = dictionaryModified;
			}
			return nextObjectID;
		}

		/// <summary>Assigns object IDs starting with the pages and then the remaining catalog entries.</summary>
		internal long EstimateCatalogLength(PDFWriterContext context, long nextObjectID)
		{
			// Requires a /Pages object with a /Kids array; if either is missing, the dereference
			// that follows throws NullReferenceException.
			PDFCosObject pages = Dictionary.GetValue("/Pages", (PDFCosObject)null);
			PDFArray kids = pages.Dictionary.GetValue("/Kids", (PDFArray)null);
			// Pages are numbered first, in /Kids order. The first page not yet seen takes
			// nextObjectID, and each page's own children are numbered before the next page.
			for (int index = 0; index < kids.Length; index++)
			{
				PDFCosObject page = kids.GetItem(index) as PDFCosObject;
				if (page != null)
				{
					nextObjectID = page.EstimateLength(context, nextObjectID);
				}
			}
			// The remaining entries are dispatched by value type as in the dictionary overload.
			// /Pages is skipped because its kids were handled above, so the /Pages object itself
			// is not passed to EstimateLength here.
			string[] keys = Dictionary.Keys;
			foreach (string key in keys)
			{
				if (key == "/Pages") continue;
				PDFCosObject cosObject = Dictionary.GetValue(key, (PDFCosObject)null);
				if (cosObject != null) nextObjectID = cosObject.EstimateLength(context, nextObjectID);
				else
				{
					PDFDictionary childDictionary = Dictionary.GetValue(key, (PDFDictionary)null);
					if (childDictionary != null) nextObjectID = EstimateLength(childDictionary, context, nextObjectID);
					else
					{
						PDFArray childArray = Dictionary.GetValue(key, (PDFArray)null);
						if (childArray != null) nextObjectID = EstimateLength(childArray, context, nextObjectID);
					}
				}
			}
			return nextObjectID;
		}

		/// <summary>Assigns object IDs to the objects referenced by a dictionary.</summary>
		internal virtual long EstimateLength(PDFDictionary dictionary, PDFWriterContext context, long nextObjectID)
		{
			// Each value is tried as an indirect object, then a nested dictionary, then an array.
			// Other values carry no objects and are skipped, and nested dictionaries and arrays
			// take no ID themselves.
			string[] keys = dictionary.Keys;
			foreach (string key in keys)
			{
				PDFCosObject cosObject = dictionary.GetValue(key, (PDFCosObject)null);
				if (cosObject != null) nextObjectID = cosObject.EstimateLength(context, nextObjectID);
				else
				{
					PDFDictionary childDictionary = dictionary.GetValue(key, (PDFDictionary)null);
					if (childDictionary != null) nextObjectID = EstimateLength(childDictionary, context, nextObjectID);
					else
					{
						PDFArray childArray = dictionary.GetValue(key, (PDFArray)null);
						if (childArray != null) nextObjectID = EstimateLength(childArray, context, nextObjectID);
					}
				}
			}
			return nextObjectID;
		}

		/// <summary>Assigns object IDs to the objects referenced by an array.</summary>
		internal long EstimateLength(PDFArray arr, PDFWriterContext context, long nextObjectID)
		{
			// Same dispatch as the dictionary overload, applied to each array item in index order.
			for (int index = 0; index < arr.Length; index++)
			{
				PDFCosObject cosObject = arr.GetItem(index) as PDFCosObject;
				if (cosObject != null) nextObjectID = cosObject.EstimateLength(context, nextObjectID);
				else
				{
					PDFDictionary dictionary = arr.GetItem(index) as PDFDictionary;
					if (dictionary != null) nextObjectID = EstimateLength(dictionary, context, nextObjectID);
					else
					{
						PDFArray childArray = arr.GetItem(index) as PDFArray;
						if (childArray != null) nextObjectID = EstimateLength(childArray, context, nextObjectID);
					}
				}
			}
			return nextObjectID;
		}

		/// <summary>Clears the object ID of this cos object and of the cos objects it reaches, so they are numbered again.</summary>
		internal void ResetObjectIDs()
		{
			// Objects already at zero are skipped along with everything below them. Because the ID
			// is zeroed before recursing, a cycle back to this object stops here.
			if (m_objectID == 0) return;
			m_objectID		= 0;
			// Marked modified so an incremental update gives it a new number and writes it again.
			m_bModified		= true;
			ResetObjectIDs(Dictionary);
		}

		/// <summary>
		/// Dispatches each entry the same way as EstimateLength, resetting every indirect object it
		/// reaches.
		/// </summary>
		internal void ResetObjectIDs(PDFDictionary dictionary)
		{
			string [] keys	= dictionary.Keys;
			foreach (string key in keys)
			{
				PDFCosObject cosObject	= dictionary.GetValue(key, (PDFCosObject)null);
				if (cosObject != null) cosObject.ResetObjectIDs();
				else
				{
					PDFDictionary PDFDictionaryChild	= dictionary.GetValue(key, (PDFDictionary)null);
					if (PDFDictionaryChild != null) ResetObjectIDs(PDFDictionaryChild);
					else
					{
						PDFArray arrayChild = dictionary.GetValue(key, (PDFArray)null);
						if (arrayChild != null)	ResetObjectIDs(arrayChild);
					}
				}
			}
		}

		internal void ResetObjectIDs(PDFArray arr)
		{
			for (int index = 0; index < arr.Length; index++)
			{
				PDFCosObject cosObject	= arr.GetItem(index) as PDFCosObject;
				if (cosObject != null) cosObject.ResetObjectIDs();
				else
				{
					PDFDictionary dictionary	= arr.GetItem(index) as PDFDictionary;
					if (dictionary != null) ResetObjectIDs(dictionary);
					else
					{
						PDFArray childArray	= arr.GetItem(index) as PDFArray;
						if (childArray != null)	ResetObjectIDs(childArray);
					}
				}
			}
		}

		internal override Int64 ComputeLength(Dictionary<PDFObject, bool> outputCache)
		{
			long retVal = 0;
			// The cache makes an object shared by several parents count once, so repeat calls
			// return 0.
			if (outputCache.ContainsKey(this) == false)
			{
				outputCache[this] = true;

				retVal = m_dictionary.ComputeLength(outputCache);
				// A fixed 16 is added to the dictionary's length, and the raw stream length is
				// used rather than the encoded one. Example: a dictionary length of 100 and a
				// 50-byte stream give 166.
				retVal += 16;
				if (m_memStream != null)
					retVal += m_memStream.Length;
			}
			return retVal;
		}

		/// <summary>Writes the object and the objects it references to the destination stream.</summary>
		internal override void WriteObject(PDFWriterContext context, PDFSecurityManager securityManager, Int64 objID)
		{
			// An object already written in this session is left alone, and its children are not
			// walked again.
			if (IsObjectSaved(context.SessionID)) return;
			base.WriteObject(context, securityManager, objID);
			// In an incremental update an unmodified object keeps its earlier bytes, but its
			// children are still visited below.
			if (Modified || !context.IsIncrementalUpdate)
			{
				byte[] encodedStream = null;
				byte[] streamData = Stream;
				if (streamData != null)
				{
					// The stream is encoded for this object's number, generation 0. /Length is set
					// from the encoded size before the dictionary is written.
					// With /EncryptMetadata false (revision 4 and up) the metadata stream stays plain.
					PDFSecurityManager streamSecurity = securityManager;
					if (securityManager != null && !securityManager.EncryptMetadata && securityManager.Revision >= 4 && m_dictionary.GetValue("/Type", "") == "/Metadata")
						streamSecurity = null;
					encodedStream = GARSALIX.Components.PDF4NET.PDFIO.EncryptData(streamSecurity, (int)m_objectID, 0, streamData);
					m_dictionary.SetInt("/Length", encodedStream.Length);
				}
				// The offset is taken before the header, so the cross-reference entry points at
				// the "N 0 obj" line.
				m_objectOffset = context.DestinationStream.Position;
				long objectID = m_objectID;
				// The header always uses generation 0, matching the generation used to encode the
				// stream.
				WriteValueToStream(context.DestinationStream, string.Format(CultureInfo.InvariantCulture, "{0} 0 obj\n", objectID));
				m_dictionary.WriteObject(context, securityManager, m_objectID);
				if (encodedStream != null)
				{
					WriteValueToStream(context.DestinationStream, "\nstream\n");
					context.DestinationStream.Write(encodedStream, 0, encodedStream.Length);
					WriteValueToStream(context.DestinationStream, "\nendstream");
				}
				WriteValueToStream(context.DestinationStream, "\nendobj\n");
			}
			// With partial flushing the offset goes into the context's Xref table here, rather
			// than through WriteXref.
			if (context.IsPartialFlush)
			{
				context.Xref[ObjectID] = m_objectOffset;
			}
			PDFCosObject parent = Dictionary.GetValue("/Parent", (PDFCosObject)null);
			PDFCosObject previous = Dictionary.GetValue("/Prev", (PDFCosObject)null);
			bool dictionaryModified = Dictionary.Modified;
			// Referenced objects are written after this object's endobj. /Parent and /Prev are
			// removed first so the walk does not go back to the parent or previous object, and
			// both are restored with the saved Modified flag.
			Dictionary.RemoveObject("/Parent");
			Dictionary.RemoveObject("/Prev");
			WritePdfObject(m_dictionary, context, securityManager);
			if (parent != null)
			{
				Dictionary.SetCosObject("/Parent", parent);
				Dictionary.Modified = dictionaryModified;
			}
			if (previous != null)
			{
				Dictionary.SetCosObject("/Prev", previous);
				Dictionary.Modified = dictionaryModified;
			}
		}

		/// <summary>Writes the objects referenced by a dictionary.</summary>
		internal virtual void WritePdfObject(PDFDictionary dictionary, PDFWriterContext context, PDFSecurityManager securityManager)
		{
			dictionary.GetValue("/Type", "");
			string[] keys = dictionary.Keys;
			foreach (string key in keys)
			{
				PDFCosObject cosObject = dictionary.GetValue(key, (PDFCosObject)null);
				// Indirect objects found directly in a dictionary get objID 0, and those in arrays
				// get -1. WriteObject passes this value to base.WriteObject and uses m_objectID
				// for its own header and stream.
				if (cosObject != null) cosObject.WriteObject(context, securityManager, 0);
				else
				{
					PDFDictionary childDictionary = dictionary.GetValue(key, (PDFDictionary)null);
					if (childDictionary != null) WritePdfObject(childDictionary, context, securityManager);
					else
					{
						PDFArray childArray = dictionary.GetValue(key, (PDFArray)null);
						if (childArray != null) WritePdfObject(childArray, context, securityManager);
					}
				}
			}
		}

		/// <summary>Collects the objects reachable from a dictionary.</summary>
		internal virtual void CollectReachableObjects(PDFDictionary dictionary, PDFWriterContext context, PDFSecurityManager securityManager)
		{
			dictionary.GetValue("/Type", "");
			// Breadth-first walk: items are taken from the front of the list and their children
			// are appended to the back.
			List<PDFObject> pending = new List<PDFObject>();
			pending.Add(dictionary);
			while (pending.Count > 0)
			{
				PDFDictionary currentDictionary = pending[0] as PDFDictionary;
				if (currentDictionary != null)
				{
					string[] keys = currentDictionary.Keys;
					foreach (string key in keys)
					{
						PDFCosObject cosObject = currentDictionary.GetValue(key, (PDFCosObject)null);
						// Indirect objects are queued but never expanded, because only
						// dictionaries and arrays are opened below, so the walk stops at indirect
						// references and cannot loop on them.
						if (cosObject != null) pending.Add(cosObject);
						else
						{
							PDFDictionary childDictionary = currentDictionary.GetValue(key, (PDFDictionary)null);
							if (childDictionary != null) pending.Add(childDictionary);
							else
							{
								PDFArray childArray = currentDictionary.GetValue(key, (PDFArray)null);
								if (childArray != null) pending.Add(childArray);
							}
						}
					}
				}
				PDFArray currentArray = pending[0] as PDFArray;
				if (currentArray != null)
				{
					for (int index = 0; index < currentArray.Length; index++)
					{
						PDFCosObject cosObject = currentArray[index] as PDFCosObject;
						if (cosObject != null) pending.Add(cosObject);
						else
						{
							PDFDictionary childDictionary = currentArray[index] as PDFDictionary;
							if (childDictionary != null) pending.Add(childDictionary);
							else
							{
								PDFArray childArray = currentArray[index] as PDFArray;
								if (childArray != null) pending.Add(childArray);
							}
						}
					}
				}
				// The processed item is dropped from the front once its children are queued, and
				// the loop ends when nothing is left.
				pending.RemoveAt(0);
			}
		}

		/// <summary>Writes the objects referenced by an array.</summary>
		internal void WritePdfObject(PDFArray arr, PDFWriterContext context, PDFSecurityManager securityManager)
		{
			for (int index = 0; index < arr.Length; index++)
			{
				PDFCosObject cosObject = arr.GetItem(index) as PDFCosObject;
				if (cosObject != null) cosObject.WriteObject(context, securityManager, -1);
				else
				{
					PDFDictionary dictionary = arr.GetItem(index) as PDFDictionary;
					if (dictionary != null) WritePdfObject(dictionary, context, securityManager);
					else
					{
						PDFArray childArray = arr.GetItem(index) as PDFArray;
						if (childArray != null) WritePdfObject(childArray, context, securityManager);
					}
				}
			}
		}

		/// <summary>Writes the cross-reference entry of the object.</summary>
		internal override void WriteXref(PDFWriterContext context)
		{
			// An entry is handled once per session, so a repeat call returns without touching the
			// children.
			if (IsXrefSaved(context.SessionID)) return;
			base.WriteXref(context);
			if (Modified || !context.IsIncrementalUpdate)
			{
				// An incremental update only records the offset in context.Xref keyed by object
				// ID, while a full save appends the entry straight to the output in call order.
				if (context.IsIncrementalUpdate)
				{
					context.Xref[ObjectID] = m_objectOffset;
				}
				else
				{
					// Each full-save entry is a 10-digit offset, generation 00000 and 'n'.
					// Example: offset 1234 becomes "0000001234 00000 n \n", 20 bytes with the
					// trailing space and newline.
					string xrefEntry = string.Format("{0:0000000000} 00000 n \n", m_objectOffset);
					WriteValueToStream(context.DestinationStream, xrefEntry);
				}
			}
			// Children are walked only during incremental updates; in a full save this call
			// handles this object alone.
			if (context.IsIncrementalUpdate)
			{
				PDFCosObject parent = Dictionary.GetValue("/Parent", (PDFCosObject)null);
				bool dictionaryModified = Dictionary.Modified;
				Dictionary.RemoveObject("/Parent");
				// SetModified calls WriteXref on every indirect object it reaches. /Parent is kept
				// out of the walk and restored as in WriteObject.
				SetModified(m_dictionary, context);
				if (parent != null)
				{
					Dictionary.SetCosObject("/Parent", parent);
					Dictionary.Modified = dictionaryModified;
				}
			}
		}

		/// <summary>Writes the cross-reference entries of the objects referenced by a dictionary.</summary>
		internal virtual void SetModified(PDFDictionary dictionary, PDFWriterContext context)
		{
			dictionary.GetValue("/Type", "");
			// Same dispatch as EstimateLength, but each indirect object reached gets its WriteXref
			// call, which in turn walks that object's children during incremental updates.
			string[] keys = dictionary.Keys;
			foreach (string key in keys)
			{
				PDFCosObject cosObject = dictionary.GetValue(key, (PDFCosObject)null);
				if (cosObject != null) cosObject.WriteXref(context);
				else
				{
					PDFDictionary childDictionary = dictionary.GetValue(key, (PDFDictionary)null);
					if (childDictionary != null) SetModified(childDictionary, context);
					else
					{
						PDFArray childArray = dictionary.GetValue(key, (PDFArray)null);
						if (childArray != null) SetModified(childArray, context);
					}
				}
			}
		}

		/// <summary>Writes the cross-reference entries of the objects referenced by an array.</summary>
		internal void SetModified(PDFArray arr, PDFWriterContext context)
		{
			for (int index = 0; index < arr.Length; index++)
			{
				PDFCosObject cosObject = arr.GetItem(index) as PDFCosObject;
				if (cosObject != null) cosObject.WriteXref(context);
				else
				{
					PDFDictionary dictionary = arr.GetItem(index) as PDFDictionary;
					if (dictionary != null) SetModified(dictionary, context);
					else
					{
						PDFArray childArray = arr.GetItem(index) as PDFArray;
						if (childArray != null) SetModified(childArray, context);
					}
				}
			}
		}
		#endregion Internal/private Methods
		#region Public Methods

		/// <summary>Returns a string representation of the COS object.</summary>
		public override string ToString()
		{
			// The stream bytes are never printed, only a placeholder line, and lines end in CR LF
			// unlike the written file's LF.
			string stream = m_memStream == null ? "" : "stream\r\n<stream data here>\r\nendstream\r\n";
			// m_sequenceNumber appears as the generation here, while the file output always uses
			// 0.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} obj\r\n{2}\r\n{3}endobj", m_objectID, m_sequenceNumber, m_dictionary, stream);
		}
		#endregion Public Methods

		#region Internal/private Methods
		/// <summary>Releases resources associated with the object.</summary>
		internal override void ReleaseObject() 
		{
			// The disposed flag makes later calls return at once, so the dictionary is released
			// only once.
			if (m_disposed) return;
			m_disposed	= true;
			if (m_memStream != null)
			{
				m_memStream.Close();
				// After release, Stream returns null and the object reads as having no stream.
				m_memStream	= null;
			}
			m_dictionary.ReleaseObject();
		}

        /// <summary>Clones this PDFObject.</summary>
        /// <param name="cloningCache">Cache to use for preventing infinite cyclic references</param>
        /// <returns>Returns the clone</returns>
        protected internal override PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            PDFObject retVal = null;
            // A source already cloned in this walk returns its existing clone, so shared objects
            // stay shared in the copy.
            if (cloningCache[this] != null)
                retVal = cloningCache[this] as PDFObject;
            else
            {
                PDFCosObject clonedObject = new PDFCosObject();
                // The clone is cached before its dictionary is cloned, so a reference cycle back
                // to this object resolves to the clone instead of recursing forever.
                cloningCache[this] = clonedObject;
                clonedObject.Dictionary = Dictionary.CloneObject(cloningCache) as PDFDictionary;
                // Stream yields a copy and the setter copies again, so the two objects never share
                // a buffer. IDs, offset and source ID are not copied, and the clone starts out
                // modified.
                clonedObject.Stream = Stream;

                retVal = clonedObject as PDFObject;
            }
            return retVal;
        }

        /// <summary>Clones this PDFCosObject without specified dictionary keys.</summary>
        /// <param name="cloningCache">Cache to use for preventing infinite cyclic references</param>
        /// <param name="noCloneKeys">Keys that should not be cloned.</param>
        /// <returns>Returns the clone</returns>
        protected internal PDFCosObject CloneCosObject(System.Collections.Hashtable cloningCache, string[] noCloneKeys)
        {
            PDFCosObject retVal = null;
            if (cloningCache[this] != null)
                retVal = cloningCache[this] as PDFCosObject;
            else
            {
                PDFCosObject clonedObject = new PDFCosObject();
                cloningCache[this] = clonedObject;
                // Same as CloneObject, except that the keys in noCloneKeys are handed to
                // CloneDictionary.
                clonedObject.Dictionary = Dictionary.CloneDictionary(cloningCache, noCloneKeys);
                clonedObject.Stream = Stream;

                retVal = clonedObject as PDFCosObject;
            }
            return retVal;
        }

        /// <summary>Returns true if given object is a logical match with this object.</summary>
        /// <param name="objectToMatch">Object to match.</param>
        /// <returns>true when logical match.</returns>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFCosObject other = objectToMatch as PDFCosObject;
            if (other == null) return false;

            // Object IDs, offsets and flags play no part; only the dictionaries and the raw stream
            // bytes are compared.
            if (Dictionary.IsLogicalMatch(other.Dictionary) == false) return false;

            return GARSALIX.Components.PDF4NET.PDFIO.ArraysEqual((Array)Stream, (Array)other.Stream) == true;
        }
		#endregion Internal/private Methods
	}
}
