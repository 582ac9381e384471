/*
 * Carries the state of one save operation: where the output goes, how it is written (incremental
 * update, partial flush, save format), and the bookkeeping built while objects are written, namely
 * a map from object id to offset, two object sets and the last object id handed out. Every field
 * is exposed through a plain read/write property, so whatever code holds this context shares and
 * changes that state, and nothing here checks or resets it.
 */
using System.Collections.Generic;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Cos
{
    internal class PDFWriterContext
    {
        /// <summary>
        /// Stored and returned unchanged; nothing in this class reads its value.
        /// </summary>
        int sessionID;
        // The stream where the file is saved
        Stream destinationStream;

        // If this document is saved as incremental update
        bool isIncrementalUpdate;
        bool isPartialFlush;
        PDFDocumentSaveFormat saveFormat;

        // The new Xref
        Dictionary<long, long> xref; // key = object id, value = offset in its generation

        // All saved objects
        Dictionary<PDFCosObject, bool> visitedObjects;
        Dictionary<PDFCosObject, bool> assignedObjects;
        /// <summary>
        /// Starts at 0 because the constructor leaves it unset.
        /// </summary>
        long lastAssignedObjectID;

        /// <summary>
        /// Only assignedObjects is created here. Xref and visitedObjects stay null until they are
        /// assigned through their properties, and isPartialFlush starts false.
        /// </summary>
        internal PDFWriterContext(int sessionID, Stream destinationStream, bool isIncrementalUpdate)
        {
            this.sessionID = sessionID;
            this.destinationStream = destinationStream;
            this.isIncrementalUpdate = isIncrementalUpdate;
            // Regular is the format until SaveFormat is set.
            this.saveFormat = PDFDocumentSaveFormat.Regular;
            this.assignedObjects = new Dictionary<PDFCosObject, bool>();
        }

        internal int SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }
        internal Stream DestinationStream
        {
            get { return destinationStream; }
            set { destinationStream = value; }
        }
        internal bool IsIncrementalUpdate
        {
            get { return isIncrementalUpdate; }
            set { isIncrementalUpdate = value; }
        }
        internal bool IsPartialFlush
        {
            get { return isPartialFlush; }
            set { isPartialFlush = value; }
        }
        internal PDFDocumentSaveFormat SaveFormat
        {
            get { return saveFormat; }
            set { saveFormat = value; }
        }
        internal Dictionary<long, long> Xref
        {
            get { return xref; }
            set { xref = value; }
        }
        internal Dictionary<PDFCosObject, bool> VisitedObjects
        {
            get { return visitedObjects; }
            set { visitedObjects = value; }
        }
        internal Dictionary<PDFCosObject, bool> AssignedObjects
        {
            get { return assignedObjects; }
            set { assignedObjects = value; }
        }
        internal long LastAssignedObjectID
        {
            get { return lastAssignedObjectID; }
            set { lastAssignedObjectID = value; }
        }

    }
}
