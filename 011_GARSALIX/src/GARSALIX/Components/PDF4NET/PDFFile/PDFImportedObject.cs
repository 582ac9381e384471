/*
 * Tracks how an object taken from another PDF is written: its number, its byte position in the
 * output stream, and whether it and its cross-reference entry were already written to a given
 * stream. SaveObject must run before SaveReferenceTable, because it records the position that the
 * cross-reference line prints. CountObjects and IsCountedInSession compare session Guids so that
 * an object is counted once per pass; after a save, IsCountedInSession reports true for any
 * session.
 */
using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET.PDFFile
{
    /// <summary>
    /// Represents a PDF imported object.
    /// </summary>
	public class PDFImportedObject: PDFBaseObject
    {
        #region Protected members
        /// <summary>
        /// Offset in ObjectStream (if applicable)
        /// </summary>
        protected int inStreamOffset;
        protected int 	sourceObjectID;
        /// <summary>
        /// True if the object was already saved to the pdf stream.
        /// </summary>
        protected bool 	isObjectSaved = false;
        /// <summary>
        /// True if the object was already counted.
        /// </summary>
        protected bool 	isObjectCounted = false;
        /// <summary>
        /// A fresh Guid matches no session passed in later, so a new object starts as not counted.
        /// </summary>
        protected Guid  lastCountingSessionID = Guid.NewGuid();
        protected Stream lastSaveObjectStream = null;
        protected Stream	lastSaveXrefStream = null;
        protected bool	isXrefSaved = false;
        /// <summary>
        /// The document to which this object belongs.
        /// </summary>
        protected PDFDocument	document = null;
        #endregion

        #region Internal Constructors
        /// <summary>
        /// Constructs a new PDFImportedObject.
        /// </summary>
        internal PDFImportedObject()
        {
            this.inStreamOffset = 0;
        }
        #endregion
        #region Internal Properties
        /// <summary>
        /// True if the object was already saved to the pdf stream.
        /// </summary>
        internal bool IsObjectSaved
        {
            get
            {
                return this.isObjectSaved;
            }
            set
            {
                this.isObjectSaved = value;
            }
        }
        internal Guid LastCountingSessionID
        {
            set
            {
                this.lastCountingSessionID = value;
            }
        }
        internal Stream LastSaveObjectStream
        {
            get
            {
                return this.lastSaveObjectStream;
            }
            set
            {
                this.lastSaveObjectStream = value;
            }
        }

        internal Stream LastSaveXrefStream
        {
            get
            {
                return this.lastSaveXrefStream;
            }
            set
            {
                this.lastSaveXrefStream = value;
            }
        }
        internal bool IsXrefSaved
        {
            get
            {
                return this.isXrefSaved;
            }
            set
            {
                this.isXrefSaved = value;
            }
        }
        internal int InStreamOffset
        {
            get
            {
                return this.inStreamOffset;
            }
            set
            {
                this.inStreamOffset = value;
            }
        }
        internal int SourceObjectID
        {
            get
			{
				return this.sourceObjectID;
			}
			set
			{
				this.sourceObjectID = value;
			}
		}
        internal PDFDocument Document
        {
            get 
			{
				return this.document;
			}
			set 
			{
				this.document = value;
			}
		}
        #endregion
        #region Internal Methods
        /// <summary>
        /// True if the object was already counted in the given session or was already saved.
        /// </summary>
        internal bool IsCountedInSession(Guid sessionGuid)
        {
            return sessionGuid == this.lastCountingSessionID || this.isObjectSaved;
        }

        /// <summary>
        /// Uses the counter and then advances it: 5 gives this object 5 and leaves the counter at
        /// 6.
        /// </summary>
        internal virtual void AssignObjectID(ref int nextObjectID)
        {
			this.objectID = nextObjectID;
            nextObjectID++;
		}

        internal virtual bool ModifyObject()
        {
            return false;
        }
        internal virtual void SaveObject(Stream outputStream, ref int currentOffset)
        {
            // currentOffset serves as a running object number, not a byte offset; the byte
            // position goes into inStreamOffset.
            this.objectID = (long)currentOffset;
            currentOffset++;
            this.inStreamOffset = (int)outputStream.Position;
            this.isObjectSaved = true;
            this.lastSaveObjectStream = outputStream;
        }
        internal virtual void SaveReferenceTable(Stream outputStream)
        {
            // Writing again to the same stream is skipped; a different stream gets its own entry.
            if (this.isXrefSaved && this.lastSaveXrefStream == outputStream)
                return;

			System.Text.StringBuilder objString = new System.Text.StringBuilder(20);
            // An offset of 1234 becomes "0000001234 00000 n \n", a fixed 20-character entry in the
            // PDF cross-reference format with generation 0.
            objString.AppendFormat("{0:0000000000} 00000 n \n", this.inStreamOffset);

			//Write string to stream
            this.writeStringToStream(outputStream, objString.ToString());

            this.lastSaveXrefStream = outputStream;
            this.isXrefSaved = true;
        }
        internal virtual int CountObjects(Guid sessionGuid)
        {
            // The flag is true only on the first call of a new session; a repeat call with the
            // same Guid sets it false.
            this.isObjectCounted = 
				(sessionGuid != this.lastCountingSessionID);
			
            this.lastCountingSessionID = sessionGuid;

			return 0;
		}
        #endregion
        #region Protected Methods
        /// <summary>
        /// The byte count is the string's length, which equals the UTF-8 length for the ASCII
        /// entries written here.
        /// </summary>
        protected void writeStringToStream(Stream outputStream, string stringData)
        {
            // write the string to the stream
            outputStream.Write(System.Text.Encoding.UTF8.GetBytes(stringData), 0, stringData.Length);
        }
        #endregion
    }
}
