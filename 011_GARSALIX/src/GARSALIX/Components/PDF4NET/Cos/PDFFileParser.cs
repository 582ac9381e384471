/*
 * Reads a PDF or FDF stream into an in-memory graph of dictionaries, arrays and cos objects, and
 * writes such a graph back out as a PDF file. Loading finds the startxref offset near the end of
 * the file and walks every cross-reference table or stream along the /Prev chain into the shared
 * pdfObjects table. If those offsets look wrong and the load options allow it, the table is
 * rebuilt by scanning the whole file. The catalog is then loaded, the page tree is flattened, and
 * the catalog entries the load options ask for are resolved. Objects are cut from the file between
 * neighbouring known offsets, cached by object number in loadedObjects, and decrypted by a
 * security manager built from the /Encrypt dictionary. Saving is either one SaveDocument call, or
 * BeginSave, then SavePage and SavePageContent for each page, then EndSave, which share numbering
 * and the offset map through the writer context.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Security;
using PDFCatalog = GARSALIX.Components.PDF4NET.Cos.PdfCatalogCosObject;
using PDFObjectList = GARSALIX.Components.PDF4NET.Cos.ArrayItems;
using PDFReference = GARSALIX.Components.PDF4NET.Cos.PDFReference;
using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;
using PDFLexer = GARSALIX.Components.PDF4NET.Cos.CosParserHelper;
using PDFType = GARSALIX.Components.PDF4NET.Cos.PDFTokenType;
using PDFObjectStream = GARSALIX.Components.PDF4NET.Cos.PdfObjectStream;
using PDFByteSearch = GARSALIX.Components.PDF4NET.Cos.BytePatternSearch;
using PDFResourceMerger = GARSALIX.Components.PDF4NET.PageGeometry;
using PDFContentParser = PDF.NET.Contents.Analysis.ResourceUsageCollector;

namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// Holds both the parsed state of one loaded document and the numbering state of the save that
    /// follows, so a parser instance is meant to be used for one document at a time.
    /// </summary>
    internal class PDFFileParser : IDisposable
    {
        /// <summary>
        /// While reading, the offset of the xref section being read, advanced to each trailer's
        /// /Prev value; while writing, the position where the new xref table or stream begins,
        /// printed after startxref.
        /// </summary>
        private long xrefOffset;
        /// <summary>
        /// Binary value of the first /ID element taken from the trailers while loading; on save it
        /// is replaced by a generated or caller-supplied ID, which is written twice into the
        /// trailer /ID array.
        /// </summary>
        private byte[] fileIdentifier;
        private PDFCosObject documentInformation;
        private PDFCosObject encryptionDictionary;
        /// <summary>
        /// Remembers the loadContent flag last passed to LoadPageTree; GetPage fully resolves the
        /// page dictionary only when content was not loaded up front.
        /// </summary>
        private bool pageContentLoaded;
        /// <summary>
        /// Set to true as soon as any /Pages node of the loaded tree carries its own /Resources
        /// entry.
        /// </summary>
        private bool documentLevelResources;
        /// <summary>
        /// Set once a cross-reference stream has been parsed; incremental saves then end with an
        /// xref stream instead of a classic xref table.
        /// </summary>
        private bool hasXrefStream;
        /// <summary>
        /// True when the header line carried "%FDF-"; ProcessTrailer then accepts a root object
        /// that is neither /Catalog nor has /Pages.
        /// </summary>
        private bool isFdf;
        /// <summary>
        /// Dispose closes the reader's stream only when this path is non-empty, and Parse always
        /// loads with an empty path.
        /// </summary>
        private string sourceFilePath;
        private BinaryReader reader;
        /// <summary>
        /// Cache of parsed indirect objects keyed by object number alone; the generation number
        /// takes no part in the key.
        /// </summary>
        private Dictionary<int, PDFObject> loadedObjects;
        /// <summary>
        /// Mixed table: an int key maps an object number to object[3] {file offset, generation or
        /// stream index, cached object}, "fileOffsets" holds a sorted long[] of known object and
        /// xref start positions, and "objectStreams" holds decoded object streams keyed by stream
        /// number text.
        /// </summary>
        private Hashtable pdfObjects = new Hashtable();
        private bool removeUnusedResources;
        /// <summary>
        /// True from the constructor on; when true, parsed objects keep their file object numbers
        /// and are marked unmodified, otherwise their numbers are zeroed and they count as
        /// modified.
        /// </summary>
        private bool keepSourceObjectIDs;
        private PDFDocumentLoadOptions loadOptions;
        private PDFDocumentSaveOptions saveOptions;
        private PDFCatalog catalog;
        private bool isRepaired;
        /// <summary>
        /// Raw password bytes from Parse; CreateSecurityManager tries them both as user and as
        /// owner password.
        /// </summary>
        private byte[] passwordBytes;
        private string passwordText;
        /// <summary>
        /// /Info reference from the newest trailer that has one; ProcessTrailer keeps the first one
        /// it sees, and trailers are visited newest first.
        /// </summary>
        private PDFReference infoReference;
        /// <summary>
        /// /Encrypt reference from the first trailer processed that has one; a non-null value makes
        /// ReadDocument create the decryption manager.
        /// </summary>
        private PDFReference encryptReference;
        /// <summary>
        /// Null unless the file is encrypted; ParseObject and DecodeString hand it to
        /// PDFIO.DecryptData for streams and strings.
        /// </summary>
        private PDFSecurityManager decryptionManager;
        /// <summary>
        /// Offset read after startxref in the loaded file; an incremental save writes it as /Prev
        /// so readers can reach the original xref.
        /// </summary>
        private long startXrefOffset;
        /// <summary>
        /// Highest object number plus one seen in the loaded file, taken from subsection headers
        /// and xref stream /Size; incremental saves number new objects from here and raise it by
        /// the written count.
        /// </summary>
        private long highestObjectNumber;
        /// <summary>
        /// Sum of the entry counts of all classic xref subsections read.
        /// </summary>
        private int objectCount;
        /// <summary>
        /// Builds an empty document so a parser can be saved without loading anything: a catalog
        /// with /Version /1.4 whose /Pages node has /Count 0 and an empty /Kids array.
        /// </summary>
        internal PDFFileParser()
        {
            PDFCosObject cos = new PDFCosObject();
            cos.Dictionary.SetName("/Type", "/Pages");
            cos.Dictionary.SetInt("/Count", 0);
            cos.Dictionary.SetArray("/Kids", new PDFArray());
            catalog = new PDFCatalog();
            catalog.Dictionary.SetName("/Type", "/Catalog");
            catalog.Dictionary.SetName("/Version", "/1.4");
            catalog.Dictionary.SetCosObject("/Pages", cos);
            sourceFilePath = "";
            highestObjectNumber = 0;
            keepSourceObjectIDs = true;
            loadedObjects = new Dictionary<int, PDFObject>();
            documentLevelResources = false;
            removeUnusedResources = false;
        }

        /// <summary>
        /// True after loading when any intermediate /Pages node defines /Resources, which pages
        /// then inherit through /ParentResources.
        /// </summary>
        internal bool DocumentLevelResources
        {
            get { return documentLevelResources; }
        }
        internal bool RemoveUnusedResources
        {
            get { return removeUnusedResources; }
            set { removeUnusedResources = value; }
        }
        internal PDFDocumentLoadOptions LoadOptions
        {
            get { return loadOptions; }
            set { loadOptions = value; }
        }
        internal PDFDocumentSaveOptions SaveOptions
        {
            get { return saveOptions; }
            set { saveOptions = value; }
        }
        internal PDFCosObject DocumentInformation
        {
            get { return documentInformation; }
            set { documentInformation = value; }
        }
        internal PDFCosObject DocumentCatalog
        {
            get { return catalog; }
        }

        /// <summary>
        /// True only after RepairCrossReference rebuilt the object table from at least one trailer
        /// found by scanning the file.
        /// </summary>
        public bool IsRepaired
        {
            get { return isRepaired; }
        }

        internal PDFSecurityManager SecurityManager
        {
            get { return decryptionManager; }
        }

        private int ObjectCount
        {
            get { return objectCount; }
        }

        private Hashtable PdfObjects
        {
            get { return pdfObjects; }
        }

        /// <summary>
        /// Loads an unencrypted document, or one whose passwords are empty.
        /// </summary>
        internal void Parse(Stream source)
        {
            Parse(source, null, "");
        }

        /// <summary>
        /// Both password forms are stored and passed to CreateSecurityManager; the empty path makes
        /// Dispose leave the source stream open.
        /// </summary>
        internal void Parse(Stream source, byte[] password, string unicodePassword)
        {
            Load("", source, password, unicodePassword);
        }

        /// <summary>
        /// One-shot save; see SaveDocument for the full and incremental paths.
        /// </summary>
        internal void Save(PDFWriterContext writer, PDFSecurityManager securityManager, byte[] documentID)
        {
            SaveDocument(writer, securityManager, documentID);
        }
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Drops every cached parsed object, so the next access to any object number parses it
        /// again from the file.
        /// </summary>
        internal void Clear()
        {
            loadedObjects.Clear();
        }
        /// <summary>
        /// Starts a streamed save: it writes the header and, at once, the encryption and info
        /// dictionaries, then reserves numbers for the catalog and the pages root, which EndSave
        /// writes last. With security and info present, encryption is object 1, info 2, catalog 3,
        /// pages root 4, and LastAssignedObjectID becomes 5.
        /// </summary>
        internal void BeginSave(PDFWriterContext writer, PDFSecurityManager securityManager, byte[] documentID)
        {
            // A missing ID is replaced by 16 random bytes; the same value later fills both halves
            // of the trailer /ID.
            if (documentID == null)
            {
                fileIdentifier = GenerateDocumentID();
            }
            else
            {
                fileIdentifier = documentID;
            }
            // DocumentID is set before InitializeEncryption, so the key setup runs with the ID
            // that the trailer will carry.
            if (securityManager != null)
            {
                securityManager.DocumentID = fileIdentifier;
                securityManager.InitializeEncryption((byte[])null);
            }
            // Full rewrite with partial flushing; the fresh Xref map collects object number to
            // file offset as objects are written, and EndSave turns it into the xref table.
            writer.IsIncrementalUpdate = false;
            writer.IsPartialFlush = true;
            writer.Xref = new Dictionary<long, long>();

            // The stored version is a name such as "/1.4"; Substring(1) drops the slash, leaving
            // "1.4" for the header line.
            string version = catalog.Dictionary.GetValue("/Version", "/1.4").Substring(1);
            byte[] buffer = PDFIO.CreateFileHeader(version);
            writer.DestinationStream.Write(buffer, 0, buffer.Length);
            long objectID = 1;

            if (securityManager != null)
            {
                encryptionDictionary = securityManager.CreateEncryptionDictionary();
                encryptionDictionary.ObjectID = objectID;
                // The encryption dictionary is written with a null security manager, so its own
                // strings are not encrypted.
                encryptionDictionary.WriteObject(writer, null, objectID);
                objectID++;
            }
            else
            {
                encryptionDictionary = null;
            }
            if (documentInformation != null)
            {
                documentInformation.ObjectID = objectID;
                documentInformation.WriteObject(writer, securityManager, objectID);
                objectID++;
            }
            // The catalog only gets its number and session tag here; it is written in EndSave
            // after all pages, once everything it reaches has a number.
            catalog.ObjectID = objectID;
            catalog.SaveSessionID = writer.SessionID;
            objectID++;
            // The pages root is numbered right after the catalog so pages written by SavePage can
            // already point to it.
            PDFCosObject root = catalog.Dictionary.GetValue("/Pages", (PDFCosObject)null);
            root.ObjectID = objectID;
            root.SaveSessionID = writer.SessionID;
            objectID++;
            // LastAssignedObjectID always holds the next free object number, and SavePage and
            // EndSave continue from it.
            writer.LastAssignedObjectID = objectID;
        }

        /// <summary>
        /// Writes one page during a streamed save: EstimateLength numbers the page and the objects
        /// it reaches starting at the next free number, and the page is then written with those
        /// numbers.
        /// </summary>
        internal void SavePage(PDFWriterContext writer, PDFSecurityManager securityManager, PDFCosObject root)
        {
            writer.LastAssignedObjectID = root.EstimateLength(writer, writer.LastAssignedObjectID, true);
            // Clearing the assigned set keeps objects numbered for this page from being collected
            // again for later pages.
            writer.AssignedObjects.Clear();
            
            // Link annotations hold their target page as a live cos object in the first slot of
            // /Dest or of the action's /D array; that slot is swapped for an indirect reference
            // with the target's current number and generation 0.
            PDFArray annots = root.Dictionary.GetValue("/Annots", (PDFArray)null);
            if (annots != null)
            {
                for (int i = 0; i < annots.Length; i++)
                {
                    PDFDictionary annot = annots.dictItem(i);
                    if (annot != null)
                    {
                        string subtype = annot.GetValue("/Subtype", "");
                        if (subtype == "/Link")
                        {
                            PDFArray dest = annot.GetValue("/Dest", (PDFArray)null);
                            if (dest == null)
                            {
                                PDFDictionary a = annot.GetValue("/A", (PDFDictionary)null);
                                if (a != null)
                                {
                                    dest = a.GetValue("/D", (PDFArray)null);
                                }
                            }
                            if (dest != null)
                            {
                                // Only a cos object in the first slot is replaced; a destination
                                // that already starts with a reference or a number is left as it
                                // is.
                                PDFCosObject destObject = dest.cosObjectItem(0);
                                if (destObject != null)
                                {
                                    PDFReference refObject = new PDFReference((int)destObject.ObjectID, 0);
                                    dest[0] = refObject;
                                }
                            }
                        }
                    }
                }
            }

            root.WriteObject(writer, securityManager, root.ObjectID);
        }

        /// <summary>
        /// Writes the XObjects and the canvas content streams of one page ahead of the page itself,
        /// so their numbers are final before the page dictionary is written.
        /// </summary>
        internal void SavePageContent(PDFWriterContext writer, PDFSecurityManager securityManager, PDFCosObject page)
        {
            writer.LastAssignedObjectID = page.EstimateLength(writer, writer.LastAssignedObjectID, true);
            PDFDictionary resources = page.Dictionary.GetValue("/Resources", (PDFDictionary)null);
            if (resources != null)
            {
                PDFDictionary xobjects = resources.GetValue("/XObject", (PDFDictionary)null);
                if (xobjects != null)
                {
                    // Keys are copied to an array first because each loop pass replaces the value
                    // under its key.
                    string[] keys = xobjects.Keys;
                    foreach (string key in keys)
                    {
                        PDFCosObject image = xobjects[key] as PDFCosObject;
                        if (image != null)
                        {
                            // After writing, the XObject entry becomes a bare reference to the
                            // written number, so writing the page later emits "n 0 R" instead of a
                            // second copy of the image.
                            image.WriteObject(writer, securityManager, image.ObjectID);
                            PDFReference refImage = new PDFReference();
                            refImage.RefObjectId = image.ObjectID;
                            xobjects[key] = refImage; 
                        }
                    }
                }
            }

            //Save page content array
            PDFArray contents = page.Dictionary.GetValue("/Contents", (PDFArray)null);
            if (contents != null)
            {
                for (int i = 0; i < contents.Length; i++)
                {
                    PDFCosObject cosContent = contents[i] as PDFCosObject;
                    if (cosContent != null)
                    {
                        // Only streams tagged with the name /Canvas under /PDF4NET:Type are
                        // written here; other content streams are left for the page write.
                        string type = cosContent.Dictionary.GetValue("/PDF4NET:Type", "");
                        if (type == "/Canvas")
                        {
                            cosContent.WriteObject(writer, securityManager, cosContent.ObjectID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes a streamed save: numbers whatever the catalog still reaches, writes the
        /// catalog, then writes one xref subsection starting at 0 and the trailer.
        /// </summary>
        internal void EndSave(PDFWriterContext writer, PDFSecurityManager securityManager, byte[] documentID)
        {
            // Numbering continues from the last page, so objects first reached from the catalog,
            // such as outlines or forms, get numbers after all page objects.
            writer.LastAssignedObjectID = catalog.EstimateCatalogLength(writer, writer.LastAssignedObjectID);
            catalog.WriteObject(writer, securityManager, catalog.ObjectID);
            // The subsection covers 0 to LastAssignedObjectID - 1 and starts with the free-list
            // head entry for object 0 with generation 65535.
            string xrefValues = string.Format(System.Globalization.CultureInfo.InvariantCulture, "xref\n0 {0}\n0000000000 65535 f \n", writer.LastAssignedObjectID);
            xrefOffset = writer.DestinationStream.Position;
            byte[] buffer = Encoding.ASCII.GetBytes(xrefValues);
            writer.DestinationStream.Write(buffer, 0, buffer.Length);

            // Offsets are listed in ascending object number with no subsection breaks, so each
            // number from 1 to LastAssignedObjectID - 1 is expected to have an Xref entry for row
            // k to describe object k.
            long[] objectIDs = new long[writer.Xref.Count];
            writer.Xref.Keys.CopyTo(objectIDs, 0);
            Array.Sort<long>(objectIDs);
            StringBuilder tmp = new StringBuilder();
            for (int i = 0; i < objectIDs.Length; i++)
            {
                tmp.AppendFormat("{0:0000000000} 00000 n \n", writer.Xref[objectIDs[i]]);
            }
            buffer = Encoding.ASCII.GetBytes(tmp.ToString());
            writer.DestinationStream.Write(buffer, 0, buffer.Length);
            tmp = null;

            // The trailer /ID uses the documentID passed to EndSave, which replaces the value
            // BeginSave stored.
            fileIdentifier = documentID;

            // The trailer's /Size is LastAssignedObjectID, one more than the highest number handed
            // out.
            WriteTrailer(writer.DestinationStream, writer.LastAssignedObjectID, false);
            writer.DestinationStream.Flush();
        }

        /// <summary>
        /// Releases the object table and the catalog when disposing, then closes the source stream
        /// only if the document was loaded from a path.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Clear Pdf objects
                foreach (DictionaryEntry entry in pdfObjects)
                {
                    // Entries of the object table are object[3] arrays whose third slot may hold a
                    // parsed object; nulling the slots drops those references before the table is
                    // cleared.
                    if (entry.Value is object[])
                    {
                        object[] linearizedPdfObject = (object[])entry.Value;
                        for (int i = 0; i < linearizedPdfObject.Length; i++)
                        {
                            linearizedPdfObject[i] = null;
                        }
                    }
                }
                pdfObjects.Clear();
                pdfObjects = null;
                catalog = null;
            }

            // Parse loads with an empty path, so a stream passed by the caller stays open after
            // Dispose.
            if (sourceFilePath.Length > 0)
            {
                reader.BaseStream.Close();
            }
        }

        /// <summary>
        /// One-shot save: it writes either a full file or an appended update, then the object
        /// bodies, the xref section and the trailer.
        /// </summary>
        private void SaveDocument(PDFWriterContext writer, PDFSecurityManager securityManager, byte[] documentID)
        {
            if (documentID == null)
            {
                fileIdentifier = GenerateDocumentID();
            }
            else
            {
                fileIdentifier = documentID;
            }
            if (securityManager != null)
            {
                securityManager.DocumentID = fileIdentifier;
                securityManager.InitializeEncryption((byte[])null);
            }
            bool isIncrementalUpdate = false;
            // An incremental update needs a loaded source (reader is set only by ReadDocument) and
            // no new encryption; otherwise the whole file is rewritten from the header.
            if (saveOptions.IncrementalUpdate && securityManager == null && reader != null)
            {
                // The update is appended after the existing bytes of the destination, behind one
                // line feed (byte 10) so the new section starts on a fresh line.
                writer.DestinationStream.Seek(0, SeekOrigin.End);
                writer.DestinationStream.WriteByte(10);
                isIncrementalUpdate = true;
            }
            else 
            {
                string version = catalog.Dictionary.GetValue("/Version", "/1.4").Substring(1);
                byte[] buffer = PDFIO.CreateFileHeader(version);
                writer.DestinationStream.Write(buffer, 0, buffer.Length);
            }

            if (isIncrementalUpdate)
            {
                // A fresh offset map for the update collects only the objects written now, which
                // WriteXrefTable and CreateXrefStream split into subsections.
                writer.Xref = new Dictionary<long, long>();
            }
            long writtenObjects = WriteObjects(writer, securityManager);
            // For an update, the last number is highestObjectNumber + written - 1: with
            // highestObjectNumber 20 and 3 written objects it is 22, and highestObjectNumber
            // becomes 23 afterwards.
            long lastObjNo = isIncrementalUpdate ? highestObjectNumber + writtenObjects - 1 : writtenObjects;
            // A file that was read through an xref stream gets an xref stream in the update as
            // well; every other case gets a classic table and trailer.
            if (isIncrementalUpdate && hasXrefStream)
            {
                //Writting xref stream
                PDFCosObject xrefStm = CreateXrefStream(writer, writtenObjects);
                WriteXrefStreamTrailer(writer, xrefStm, lastObjNo, true);
            }
            else
            {
                WriteXrefTable(writer, writtenObjects);
                WriteTrailer(writer.DestinationStream, lastObjNo, isIncrementalUpdate);
            }
            highestObjectNumber += writtenObjects;
        }

        /// <summary>
        /// Numbers and writes the objects of a save and returns the next free number for a full
        /// save, or the count of new numbers for an update.
        /// </summary>
        private long WriteObjects(PDFWriterContext scope, PDFSecurityManager securityManager)
        {
            // A full save renumbers from 1; an update continues after the highest number of the
            // loaded file so old and new numbers never collide.
            long objectID = scope.IsIncrementalUpdate ? highestObjectNumber : 1;
            if (securityManager != null)
            {
                encryptionDictionary = securityManager.CreateEncryptionDictionary();
                encryptionDictionary.ObjectID = objectID;
                encryptionDictionary.WriteObject(scope, null, objectID);
                objectID++;
            }
            else
            {
                encryptionDictionary = null;
            }

            //Assigning object ID to the remaining objects
            if (documentInformation != null)
            {
                // Reads as (modified and incremental) or full: a full save always writes the info
                // dictionary, an update only when it changed.
                if (documentInformation.Modified && scope.IsIncrementalUpdate || !scope.IsIncrementalUpdate)
                {
                    if (!scope.IsIncrementalUpdate)
                    {
                        // In a full save the info dictionary is numbered through EstimateLength
                        // and then taken out of AssignedObjects, because it is written here and
                        // the loop below would write it a second time.
                        objectID = documentInformation.EstimateLength(scope, objectID);
                        if (scope.AssignedObjects.ContainsKey(documentInformation))
                        {
                            scope.AssignedObjects.Remove(documentInformation);
                        }
                    }
                    documentInformation.WriteObject(scope, securityManager, documentInformation.ObjectID);
                }
            }
            // EstimateLength numbers the catalog and everything it reaches from objectID on and
            // returns the next free number; the objects it numbers are gathered in
            // scope.AssignedObjects.
            objectID = catalog.EstimateLength(scope, objectID);

            if (scope.IsIncrementalUpdate)
            {
                // An update writes only the catalog call; the returned count is the numbers used
                // beyond highestObjectNumber.
                catalog.WriteObject(scope, securityManager, objectID);
                objectID -= highestObjectNumber;
            }
            else
            {
                // A full save writes every object numbered above in the order of the assigned set,
                // which WriteXrefTable follows when it lists offsets.
                foreach (KeyValuePair<PDFCosObject, bool> kvp in scope.AssignedObjects)
                {
                    kvp.Key.WriteObject(scope, securityManager, kvp.Key.ObjectID);
                }
            }
            return objectID;
        }

        /// <summary>
        /// Writes a classic xref table. A full save lists one subsection from 0 in write order; an
        /// update writes the object 0 entry and then groups the recorded numbers into runs of
        /// consecutive numbers.
        /// </summary>
        private void WriteXrefTable(PDFWriterContext scope, long writtenObjects)
        {
            long startValue = 0;
            if (scope.IsIncrementalUpdate)
            {
                startValue = highestObjectNumber;
            }
            string xrefValues = "";
            if (!scope.IsIncrementalUpdate)
            {
                // For a full save the header is "0 N" with N = writtenObjects, which covers object
                // 0 plus numbers 1 to N - 1.
                xrefValues = string.Format(System.Globalization.CultureInfo.InvariantCulture, "xref\n{0} {1}\n0000000000 65535 f \n", startValue, writtenObjects);
            }
            else
            {
                // An update starts with a one-entry subsection for object 0 only; its own objects
                // follow as separate subsections built from scope.Xref.
                xrefValues = string.Format(System.Globalization.CultureInfo.InvariantCulture, "xref\n0 1\n0000000000 65535 f \n", startValue, writtenObjects);
            }
            // The position of the "xref" keyword is remembered for the startxref line of the
            // trailer.
            xrefOffset = scope.DestinationStream.Position;
            byte[] buffer = Encoding.ASCII.GetBytes(xrefValues);
            scope.DestinationStream.Write(buffer, 0, buffer.Length);

            // The encryption and info objects add their own entries through WriteXref, in the same
            // order WriteObjects numbered them.
            if (encryptionDictionary != null)
            {
                encryptionDictionary.WriteXref(scope);
            }

            if (documentInformation != null)
            {
                if (documentInformation.Modified && scope.IsIncrementalUpdate || !scope.IsIncrementalUpdate)
                {
                    documentInformation.WriteXref(scope);
                }
            }

            if (scope.IsIncrementalUpdate)
            {
                catalog.WriteXref(scope);
            }
            else
            {
                // Each assigned object's offset is written as a 20-byte row in enumeration order,
                // matching the order in which WriteObjects wrote and numbered them.
                foreach (KeyValuePair<PDFCosObject, bool> kvp in scope.AssignedObjects)
                {
                    string tmp = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0000000000} 00000 n \n", kvp.Key.ObjectOffset);
                    buffer = Encoding.ASCII.GetBytes(tmp.ToString());
                    scope.DestinationStream.Write(buffer, 0, buffer.Length);
                }
            }

            StringBuilder xrefEntries = new StringBuilder();
            if (scope.IsIncrementalUpdate)
            {
                long[] objectIDs = new long[scope.Xref.Count];
                scope.Xref.Keys.CopyTo(objectIDs, 0);
                Array.Sort<long>(objectIDs);

                // Sorted numbers are grouped into runs: for [5, 6, 7, 10] the output is "5 3" with
                // three offset rows, then "10 1" with one row.
                long start = 0, size = 0;
                for (int i = 0; i < objectIDs.Length; i++)
                {
                    start = objectIDs[i];
                    size = 1;
                    // i moves with j, so each step compares two neighbouring numbers, and the
                    // outer loop resumes after the end of the run.
                    for (int j = i + 1; (j < objectIDs.Length) && ((objectIDs[j] - objectIDs[i]) == 1); j++, i++)
                    {
                        size++;
                    }

                    xrefEntries.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0} {1}\n", start, size);
                    for (int p = 0; p < size; p++)
                    {
                        xrefEntries.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:0000000000} 00000 n \n", scope.Xref[start + p]);
                    }
                }

                buffer = Encoding.ASCII.GetBytes(xrefEntries.ToString());
                scope.DestinationStream.Write(buffer, 0, buffer.Length);
            }
        }
        /// <summary>
        /// Builds the cross-reference stream of an incremental update: entries registered through
        /// WriteXref are sorted, grouped into /Index runs, and packed as binary rows.
        /// </summary>
        private PDFCosObject CreateXrefStream(PDFWriterContext scope, long objectID)
        {
            if (encryptionDictionary != null)
            {
                encryptionDictionary.WriteXref(scope);
            }

            if (documentInformation != null)
            {
                if (documentInformation.Modified && scope.IsIncrementalUpdate || !scope.IsIncrementalUpdate)
                {
                    documentInformation.WriteXref(scope);
                }
            }

            catalog.WriteXref(scope);

            // Each row has 6 bytes matching /W [1 4 1]: type 1, a 4-byte big-endian offset, and
            // generation 0; offset 0x0001F2A0 becomes 01 00 01 F2 A0 00.
            MemoryStream streamData = new MemoryStream();
            BinaryWriter streamWriter = new BinaryWriter(streamData);
            PDFArray index = new PDFArray();
            long[] objectIDs = new long[scope.Xref.Count];
            scope.Xref.Keys.CopyTo(objectIDs, 0);
            Array.Sort<long>(objectIDs);

            long start = 0, size = 0;
            for (int i = 0; i < objectIDs.Length; i++)
            {
                start = objectIDs[i];
                size = 1;
                for (int j = i + 1; (j < objectIDs.Length) && ((objectIDs[j] - objectIDs[i]) == 1); j++, i++)
                {
                    size++;
                }
                // /Index takes start and count pairs for each run of consecutive numbers, as in
                // the classic table grouping.
                index.Add(new PDFNumber((int)start));
                index.Add(new PDFNumber((int)size));
                for (int p = 0; p < size; p++)
                {
                    streamWriter.Write((byte)0x01);
                    long offset = scope.Xref[start + p];
                    streamWriter.Write((byte)((offset >> 0x18) & 0xff));
                    streamWriter.Write((byte)((offset >> 0x10) & 0xff));
                    streamWriter.Write((byte)((offset >> 0x8) & 0xff));
                    streamWriter.Write((byte)(offset & 0xff));
                    streamWriter.Write((byte)0x00);
                }
            }

            PDFCosObject xref = new PDFCosObject();
            // The number given here is replaced in WriteXrefStreamTrailer, which decides the
            // stream's final number.
            xref.ObjectID = objectID;

            // The stream is written at the current end of the destination, so that position is
            // what startxref must point to.
            xrefOffset = (int)scope.DestinationStream.Position;
            xref.Dictionary.SetName("/Type", "/XRef");
            // /XrefOffset is a non-standard key holding the same position as the startxref value.
            xref.Dictionary.SetInt("/XrefOffset", (int)xrefOffset);
            PDFArray tmpArr = new PDFArray(new double[] { 1, 4, 1 });
            xref.Dictionary.SetArray("/W", tmpArr);
            xref.Dictionary.SetArray("/Index", index);

            // The row data is stored as is, with no /Filter entry, so readers take it without
            // decoding.
            xref.Stream = streamData.ToArray();

            streamWriter.Close();
            streamData.Close();

            return xref;
        }
        /// <summary>
        /// Writes the classic trailer dictionary, the startxref line and %%EOF; /Encrypt, /Info and
        /// /Prev appear only when they apply.
        /// </summary>
        private void WriteTrailer(Stream scope, long objectID, bool isIncremental)
        {
            string tempString = "";
            string tempEncrypt = "";
            if (encryptionDictionary != null)
            {
                tempEncrypt = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/Encrypt {0} 0 R\n", encryptionDictionary.ObjectID);
            }
            string tempInfo = "";
            if (documentInformation != null)
            {
                tempInfo = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/Info {0} 0 R\n", documentInformation.ObjectID);
            }
            string tempPrev = "";
            if (isIncremental)
            {
                tempPrev = string.Format(System.Globalization.CultureInfo.InvariantCulture, "/Prev {0}\n", startXrefOffset);
            }
            // In an update objectID is the last used number, so /Size, which counts one more than
            // the highest number, needs + 1.
            if (isIncremental)
            {
                objectID = objectID + 1;
            }
            // The same hex token fills both /ID elements, so the permanent and the changing
            // identifier are equal.
            string documentHash = PDFStringHelper.BytesToHexToken(fileIdentifier);
            // Placeholders: {0} /Size, {1} catalog number, {2} xref position, {3} ID token, {4} to
            // {6} optional /Encrypt, /Info and /Prev lines.
            tempString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "trailer\n<<\n/Size {0}\n/Root {1} 0 R\n{4}{5}{6}/ID [{3}{3}]\n>>\nstartxref\n{2}\n%%EOF", objectID, catalog.ObjectID, xrefOffset,
                documentHash, tempEncrypt, tempInfo, tempPrev);
            byte[] buffer = Encoding.ASCII.GetBytes(tempString);
            scope.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Returns 16 bytes from the platform's cryptographic random generator for use as a file
        /// identifier.
        /// </summary>
        private byte[] GenerateDocumentID()
        {
            byte[] hash = new byte[16];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                random.GetBytes(hash);
            }
            return hash;
        }

        /// <summary>
        /// Turns the xref stream object into the trailer as well: it takes /Root, /Size, /ID and
        /// the optional /Encrypt, /Info and /Prev, then is written, followed by startxref and
        /// %%EOF.
        /// </summary>
        private void WriteXrefStreamTrailer(PDFWriterContext scope, PDFCosObject trailer, long objectID, bool isIncremental)
        {
            if (encryptionDictionary != null)
            {
                trailer.Dictionary.SetCosObject("/Encrypt", encryptionDictionary);
            }
            if (documentInformation != null)
            {
                trailer.Dictionary.SetCosObject("/Info", documentInformation);
            }
            if (isIncremental)
            {
                trailer.Dictionary.SetDouble("/Prev", (double)startXrefOffset);
            }
            // With lastObjNo 22 the stream becomes object 23 and /Size 24, so the stream's own
            // number is inside the range it describes.
            objectID = objectID + 1;
            trailer.ObjectID = objectID;
            objectID = objectID + 1;
            trailer.Dictionary.SetInt("/Size", (int)objectID);
            trailer.Dictionary.SetCosObject("/Root", (PDFCosObject)catalog);
            string documentHash = PDFStringHelper.BytesToHexToken(fileIdentifier);
            // /ID is stored as preformatted data "[<hex><hex>]" so it is written as a literal
            // array of two hex strings.
            trailer.Dictionary.SetStringAsData("/ID", string.Format(System.Globalization.CultureInfo.InvariantCulture, "[{0}{0}]", documentHash));
            string startxref = string.Format(System.Globalization.CultureInfo.InvariantCulture, "startxref\n{0}\n%%EOF", xrefOffset);
            // The xref stream is written without a security manager, so it stays unencrypted.
            trailer.WriteObject(scope, null, trailer.ObjectID);
            byte[] buffer = Encoding.ASCII.GetBytes(startxref);
            scope.DestinationStream.Write(buffer, 0, buffer.Length);
        }
        /// <summary>
        /// Clearing the catalog lets ProcessTrailer load the root object from the first trailer
        /// whose /Root is in the table.
        /// </summary>
        private void Load(string filePath, Stream source, byte[] password, string unicodePassword)
        {
            sourceFilePath = filePath;
            catalog = null;
            ReadDocument(source, password, unicodePassword);
        }

        /// <summary>
        /// Reads the header, builds the object table from the xref data, sets up decryption, then
        /// loads the page tree, catalog entries and document information.
        /// </summary>
        private void ReadDocument(Stream sourceStream, byte[] password, string unicodePassword)
        {
            passwordBytes = password;
            passwordText = unicodePassword;
            reader = new BinaryReader(sourceStream, Encoding.ASCII);
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            string tempStr = ReadLine(reader);
            bool headerFound = false;
            string version = "";
            // The loop goes on for at least 32 lines, and after that only while lines start with
            // "%" (also behind a UTF-8 byte order mark read as windows-1252) or contain a header
            // marker; a null line at the end of the stream stops it.
            for (int i = 0; (tempStr != null && (tempStr.StartsWith("%") || tempStr.StartsWith("ï»¿%") || tempStr.IndexOf("%PDF-") != -1 || tempStr.IndexOf("%FDF-") != -1 || i < 32)); i++)
            {
                int index = tempStr.IndexOf("%PDF-");
                if (index != -1 || tempStr.IndexOf("%FDF-") != -1)
                {
                    headerFound = true;
                    isFdf = tempStr.IndexOf("%FDF-") != -1;
                    // An FDF header or a marker at the very end of the line leaves the version
                    // empty; otherwise the three characters after "%PDF-" are taken, so "%PDF-1.7"
                    // gives "1.7".
                    if (isFdf || index + 5 >= tempStr.Length)
                    {
                        break;
                    }
                    version = tempStr.Substring(index + 5, 3);
                    break;
                }
                tempStr = ReadLine(reader);
            }

            if (!headerFound)
            {
                throw new PDFParserException("The source is not a valid PDF/FDF file because it does not start with\"%PDF-\"");
            }
            // The object stream cache has to exist before xref reading, because ProcessTrailer may
            // load the catalog from an object stream while the sections are being walked.
            pdfObjects["objectStreams"] = new Hashtable();
            //Reading file references
            if (!ReadCrossReference())
            {
                if (!loadOptions.TryRepairDamagedFiles)
                {
                    throw new PDFParserException("PDF stream is damaged and it could not be loaded.");
                }
                else
                {
                    if (!RepairCrossReference())
                    {
                        throw new PDFParserException("PDF stream is damaged and it could not be loaded.");
                    }
                }
            }

            // Created again here in case no manager was made earlier; ProcessTrailer creates one
            // only when it loads the catalog.
            if (encryptReference != null)
            {
                decryptionManager = CreateSecurityManager(encryptReference, fileIdentifier);
            }

            //Reading document catalog
            PDFReference pagesObject = catalog.Dictionary.GetObject("/Pages") as PDFReference;
            if (pagesObject != null)
            {
                PDFCosObject pagesCosObject = LoadPageTree(pagesObject, null, loadOptions.LoadPageContent);
                PDFArray kids = new PDFArray();
                FlattenPageTree(pagesCosObject, pagesCosObject, kids);
                // The rebuilt /Kids array and root node are marked unmodified, so flattening alone
                // does not count as a change on an incremental save.
                kids.Modified = false;
                pagesCosObject.SourceObjectID = pagesObject.RefObjectId;
                pagesCosObject.Dictionary.SetArray("/Kids", kids);
                pagesCosObject.Modified = false;
                catalog.Dictionary.SetCosObject("/Pages", pagesCosObject);
            }

            // Keys are copied first because ResolveEntry replaces entries while the loop runs;
            // each entry is resolved unless its load option is off.
            string[] keys = catalog.Dictionary.Keys;
            foreach (string key in keys)
            {
                switch (key)
                {
                    case "/Outlines":
                        if (!loadOptions.LoadBookmarks)
                            continue;
                        else
                            ResolveEntry(catalog.Dictionary, key);
                        continue;
                    case "/AcroForm":
                        if (!loadOptions.LoadFormFields)
                            continue;
                        else
                            ResolveEntry(catalog.Dictionary, key);
                        continue;
                    case "/Threads":
                        if (!loadOptions.LoadThreads)
                            continue;
                        else
                            ResolveEntry(catalog.Dictionary, key);
                        continue;
                    case "/StructTreeRoot":
                        if (!loadOptions.LoadStructureTree)
                            continue;
                        else
                            ResolveEntry(catalog.Dictionary, key);
                        continue;
                    case "/Names":
                        // /Names is loaded when any of its three options is on; LoadNames then
                        // skips the sub-trees whose option is off.
                        if (!loadOptions.LoadDestinations && !loadOptions.LoadJavaScript && !loadOptions.LoadDocumentAttachments)
                            continue;
                        else
                            LoadNames();
                        continue;
                    default:
                        ResolveEntry(catalog.Dictionary, key);
                        break;
                }
            }
            //Check for Version within catalog
            if (catalog.Dictionary["/Version"] == null)
            {
                if (version != "")
                {
                    catalog.Dictionary["/Version"] = new PDFName("/" + version);
                }
            }
            // Resolving entries replaced values in the catalog; clearing the flags keeps an
            // incremental save from treating that as an edit.
            catalog.Modified = false;
            catalog.Dictionary.SetModified(false);

            //Reading Document Information object
            if (infoReference != null)
            {
                // Loaded with isRoot true so references inside the info dictionary are read as
                // well; a bare dictionary is wrapped in a cos object carrying the reference's
                // number and generation.
                PDFObject obj = LoadObject(infoReference, true);
                if (obj != null)
                {
                    documentInformation = obj as PDFCosObject;
                    if (documentInformation == null)
                    {
                        PDFDictionary dict = obj as PDFDictionary;
                        if (dict != null)
                        {
                            documentInformation = new PDFCosObject(dict);
                            documentInformation.ObjectID = infoReference.RefObjectId;
                            documentInformation.SequenceNumber = infoReference.RefSeqNo;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the catalog's /Names dictionary, first loading it when it is stored as a
        /// reference, then resolves each name tree allowed by the load options.
        /// </summary>
        private void LoadNames()
        {
            object namesEntry = catalog.Dictionary.GetObject("/Names");
            if (namesEntry != null)
            {
                PDFDictionary name = catalog.Dictionary.GetValue("/Names", (PDFDictionary)null);
                if (name == null)
                {
                    PDFReference nameObject = namesEntry as PDFReference;
                    // The loaded names object replaces the reference in the catalog, so later code
                    // sees a cos object, not a reference.
                    PDFCosObject cosObject = LoadObject(nameObject, false) as PDFCosObject;
                    if (cosObject != null)
                    {
                        catalog.Dictionary.SetCosObject("/Names", cosObject);
                        name = cosObject.Dictionary;
                    }
                }
                if (name != null)
                {
                    string[] keys = name.Keys;
                    foreach (string key in keys)
                    {
                        switch (key)
                        {
                            case "/Dests":
                                if (!loadOptions.LoadDestinations)
                                    continue;
                                else
                                    ResolveEntry(name, key);
                                continue;
                            case "/JavaScript":
                                if (!loadOptions.LoadJavaScript)
                                    continue;
                                else
                                    ResolveEntry(name, key);
                                continue;
                            case "/EmbeddedFiles":
                                if (!loadOptions.LoadDocumentAttachments)
                                    continue;
                                else
                                    ResolveEntry(name, key);
                                continue;
                            default:
                                ResolveEntry(name, key);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches one referenced object without resolving what it refers to: the reference becomes
        /// its text form, the same "N 0 R" shape ReadCompressedObject builds, which ParseObject
        /// treats as an indirect reference.
        /// </summary>
        private PDFObject ReadObject(PDFReference tmp, bool isRoot)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(tmp.ToString());
            return ParseObject(buffer, tmp.RefObjectId, tmp.RefSeqNo, isRoot);
        }

        /// <summary>
        /// Parses either an indirect reference, which is fetched from the cache, the file or an
        /// object stream, or raw object bytes; resolveReferences decides whether nested references
        /// are replaced by parsed objects or kept as PDFReference.
        /// </summary>
        internal PDFObject ParseObject(byte[] data, long objectNumber, long generation, bool resolveReferences)
        {
            int objectID = -1, seqNo = -1;
            PDFObject pdfObject = null;
            byte[] buffer = data;
            if (PDFLexer.IsIndirectReference(buffer))
            {
                // A cache hit returns the same instance that was handed out before, so shared
                // objects stay shared across the graph.
                pdfObject = GetLoadedObject(buffer);
                if (pdfObject != null)
                {
                    return pdfObject;
                }
                PDFLexer.ParseIndirectReference(data, out objectID, out seqNo);
                buffer = ReadObjectBytes(data);
            }

            PDFType type = PDFLexer.GetTokenType(buffer);
            // An "n g obj ... endobj" block is unwrapped; if its content is a dictionary it
            // becomes a cos object, with any stream data attached.
            if (type == PDFType.ObjectStart)
            {
                byte[] objBuffer = PDFLexer.ExtractObjectContent(buffer);
                type = PDFLexer.GetTokenType(objBuffer);
                if (type == PDFType.Dictionary)
                {
                    int offset = 0;
                    PDFCosObject cosObject = new PDFCosObject();
                    // The cos object is cached before its dictionary is parsed, so a nested
                    // reference back to this object finds the cache entry instead of recursing
                    // without end.
                    CacheLoadedObject(buffer, cosObject);
                    // The object and generation numbers are the first two integers of the "n g
                    // obj" header.
                    int objNo = PDFLexer.ParseInt(buffer, out offset);
                    cosObject.ObjectID = keepSourceObjectIDs ? objNo : 0;
                    cosObject.SourceObjectID = keepSourceObjectIDs ? cosObject.ObjectID : 0;
                    cosObject.SequenceNumber = PDFLexer.ParseInt(buffer, offset, out offset);
                    cosObject.Dictionary = ParseObject(objBuffer, objNo, cosObject.SequenceNumber, resolveReferences) as PDFDictionary;
                    if (cosObject.Dictionary["/Length"] != null)
                    {
                        PDFNumber length = cosObject.Dictionary["/Length"] as PDFNumber;
                        // /Length may be an indirect number; it is read with ReadObject, which
                        // fetches the referenced object itself.
                        if (length == null)
                        {
                            PDFReference lengthObj = cosObject.Dictionary["/Length"] as PDFReference;
                            if (lengthObj != null)
                            {
                                length = ReadObject(lengthObj, true) as PDFNumber;
                            }
                        }
                        if (length != null)
                        {
                            // Stream bytes are cut using /Length and then decrypted with this
                            // object's number and generation, which the per-object key depends on.
                            cosObject.Stream = PDFLexer.ExtractStreamData(buffer, (int)length.Value);
                            cosObject.Stream = PDFIO.DecryptData(decryptionManager, (int)cosObject.ObjectID, (int)cosObject.SequenceNumber, cosObject.Stream);
                        }
                    }
                    cosObject.Modified = !keepSourceObjectIDs;
                    pdfObject = cosObject;
                }
                else
                {
                    // Non-dictionary contents, such as "7 0 obj [1 2] endobj", are parsed as their
                    // inner value with the caller's numbers kept for string decryption.
                    pdfObject = ParseObject(objBuffer, objectNumber, generation, resolveReferences);
                }
            }
            else
            {
                switch (type)
                {
                    case PDFType.Array:
                        // Elements that parse to null, such as an unparseable number, are dropped,
                        // so the result can be shorter than the source array.
                        ArrayList arrayInnerElements = PDFLexer.UnpackArray(buffer);
                        PDFObjectList arrayTmp = new PDFObjectList();
                        for (int i = 0; i < arrayInnerElements.Count; i++)
                        {
                            byte[] tmp = (byte[])arrayInnerElements[i];
                            if (PDFLexer.IsIndirectReference(tmp))
                            {
                                if (resolveReferences)
                                {
                                    PDFObject obj = ParseObject(tmp, objectNumber, generation, resolveReferences);
                                    if (obj != null)
                                    {
                                        arrayTmp.Add(obj);
                                    }
                                }
                                else
                                {
                                    int tmpObjectId = 0, tmpSeqNo = 0;
                                    PDFLexer.ParseIndirectReference(tmp, out tmpObjectId, out tmpSeqNo);
                                    arrayTmp.Add(new PDFReference(tmpObjectId, tmpSeqNo));
                                }
                            }
                            else
                            {
                                PDFObject obj = ParseObject(tmp, objectNumber, generation, resolveReferences);
                                if (obj != null)
                                {
                                    arrayTmp.Add(obj);
                                }
                            }
                        }
                        pdfObject = new PDFArray(arrayTmp) { Modified = false };
                        break;
                    case PDFType.Boolean:
                        // Only the exact text "true" yields true; any other boolean token is
                        // false.
                        bool boolValue = Encoding.ASCII.GetString(buffer) == "true";
                        pdfObject = new PDFBoolean(boolValue);
                        break;
                    case PDFType.Dictionary:
                        PDFCosObject dictCosTmp = null;
                        PDFDictionary dictTmp = new PDFDictionary();
                        pdfObject = dictTmp;
                        // objectID is positive only when the input was a reference whose fetched
                        // bytes start directly with a dictionary rather than an obj header; such a
                        // dictionary is wrapped in a cos object under the referenced number.
                        if (objectID > 0)
                        {
                            dictCosTmp = new PDFCosObject(dictTmp);
                            dictCosTmp.ObjectID = keepSourceObjectIDs ? objectID : 0;
                            dictCosTmp.SourceObjectID = keepSourceObjectIDs ? objectID : 0;
                            dictCosTmp.SequenceNumber = seqNo;
                            // Cached under the reference bytes, whose leading integer is the
                            // object number, matching the GetLoadedObject lookup.
                            CacheLoadedObject(data, dictCosTmp);
                            dictCosTmp.Modified = !keepSourceObjectIDs;
                        }
                        PDFDictionaryTokens table = PDFLexer.ParseDictionary(buffer, (Hashtable)null);
                        foreach (DictionaryEntry entry in table.Keys)
                        {
                            string key = entry.Key as string;
                            byte[] valueBytes = (byte[])entry.Value;
                            PDFObject value = null;
                            if (PDFLexer.IsIndirectReference(valueBytes))
                            {
                                if (resolveReferences)
                                {
                                    value = ParseObject(valueBytes, objectNumber, generation, resolveReferences);
                                }
                                else
                                {
                                    int tmpObjectId = 0, tmpSeqNo = 0;
                                    PDFLexer.ParseIndirectReference(valueBytes, out tmpObjectId, out tmpSeqNo);
                                    value = new PDFReference(tmpObjectId, tmpSeqNo);
                                }
                            }
                            else
                            {
                                value = ParseObject(valueBytes, objectNumber, generation, resolveReferences);
                            }
                            // Entries with a null value, an empty key or a bare "/" key are
                            // dropped.
                            if (value != null && key != "" && key != "/")
                            {
                                dictTmp[key] = value;
                            }
                        }
                        if (dictCosTmp != null)
                        {
                            pdfObject = dictCosTmp;
                        }
                        dictTmp.Modified = false;
                        break;
                    case PDFType.Name:
                        string nameValue = Encoding.ASCII.GetString(buffer);
                        pdfObject = new PDFName(nameValue);
                        break;
                    case PDFType.Null:
                        pdfObject = new PDFNull();
                        break;
                    case PDFType.Number:
                        string numberString = Encoding.ASCII.GetString(buffer);
                        double numberValue = 0;
                        // A number that does not parse leaves pdfObject null, which callers treat
                        // as a missing value.
                        if (!double.TryParse(numberString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out numberValue))
                        {
                            break;
                        }
                        pdfObject = new PDFNumber(numberValue);
                        break;
                    case PDFType.String:
                        // String tokens are decrypted with the number and generation of the object
                        // that contains them.
                        byte[] stringBytes = DecodeString(buffer, "", (int)objectNumber, (int)generation);
                        pdfObject = new PDFString(PDFStringHelper.BytesToText(stringBytes));
                        (pdfObject as PDFString).BinaryValue = stringBytes;
                        break;
                    default:
                        break;
                }
            }
            return pdfObject;
        }

        /// <summary>
        /// Loads a referenced object through its text form; isRoot decides whether references found
        /// inside it are read as well.
        /// </summary>
        private PDFObject LoadObject(PDFReference tmp, bool isRoot)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(tmp.ToString());
            return LoadObject(buffer, tmp.RefObjectId, tmp.RefSeqNo, isRoot);
        }

        /// <summary>
        /// Parses without resolving, then walks dictionaries with ResolveReferences; in arrays,
        /// direct references are read one level and contained dictionaries are walked.
        /// </summary>
        private PDFObject LoadObject(byte[] data, long objectNumber, long generation, bool isRoot)
        {
            PDFObject obj = ParseObject(data, objectNumber, generation, false);
            if ((obj is PDFDictionary) || (obj is PDFCosObject))
            {
                PDFDictionary dict = obj as PDFDictionary;
                if (dict == null)
                {
                    dict = (obj as PDFCosObject).Dictionary;
                }
                ResolveReferences(dict, isRoot);
            }

            if (obj is PDFArray)
            {
                PDFArray arrayKeys = obj as PDFArray;
                for (int i = 0; i < arrayKeys.Length; i++)
                {
                    PDFReference refObj = arrayKeys.GetItem(i) as PDFReference;
                    if (refObj != null)
                    {
                        PDFObject tmp = ReadObject(refObj, isRoot);
                        if (tmp != null)
                        {
                            arrayKeys[i] = tmp;
                        }
                    }
                    PDFDictionary refDict = arrayKeys.GetItem(i) as PDFDictionary;
                    if (refDict != null)
                    {
                        ResolveReferences(refDict, isRoot);
                    }
                }
                // The array was filled by replacing references, so the flag is cleared to keep
                // loading from counting as an edit.
                arrayKeys.Modified = false;
            }
            return obj;
        }

        /// <summary>
        /// Walks a dictionary tree with an explicit stack instead of recursion, so deep nesting
        /// does not grow the call stack. With isRoot true each reference is read and the result is
        /// walked in turn; with false, references stay and only direct containers are visited.
        /// </summary>
        private void ResolveReferences(PDFDictionary dict, bool isRoot)
        {
            Stack<PDFObject> stack = new Stack<PDFObject>();
            stack.Push(dict);
            while (stack.Count > 0)
            {
                PDFObject obj = stack.Pop(); 
                PDFDictionary tmp = obj as PDFDictionary;
                if (tmp != null)
                {
                    string[] keys = tmp.Keys;
                    foreach (string key in keys)
                    {
                        PDFReference refObj = tmp[key] as PDFReference;
                        if (refObj != null)
                        {
                            if (isRoot)
                            {
                                // ReadObject parses the target without resolving its own
                                // references, and pushing its dictionary makes the loop resolve
                                // them later.
                                PDFObject resolved = ReadObject(refObj, false);
                                if (resolved is PDFDictionary || resolved is PDFCosObject)
                                {
                                    PDFDictionary resolvedDict = resolved as PDFDictionary;
                                    if (resolvedDict == null)
                                    {
                                        resolvedDict = (resolved as PDFCosObject).Dictionary;
                                    }
                                    stack.Push(resolvedDict);
                                }
                                // In a dictionary the reference is replaced by whatever ReadObject
                                // returned, even null; the array branch below keeps the reference
                                // when reading fails.
                                tmp[key] = resolved;
                            }
                        }
                        PDFDictionary tmpDict = tmp[key] as PDFDictionary;
                        if (tmpDict != null)
                        {
                            stack.Push(tmpDict);
                        }
                        PDFArray tmpArray = tmp[key] as PDFArray;
                        if (tmpArray != null)
                        {
                            stack.Push(tmpArray);
                        }
                    }
                    tmp.Modified = false;
                }
                else
                {
                    // Only dictionaries and arrays are ever pushed, so anything that is not a
                    // dictionary is an array here.
                    PDFArray arrayKeys = obj as PDFArray;
                    for (int i = 0; i < arrayKeys.Length; i++)
                    {
                        PDFReference refObj = arrayKeys.GetItem(i) as PDFReference;
                        if (refObj != null)
                        {
                            if (isRoot)
                            {
                                PDFObject resolved = ReadObject(refObj, false);
                                if (resolved is PDFDictionary || resolved is PDFCosObject)
                                {
                                    PDFDictionary resolvedDict = resolved as PDFDictionary;
                                    if (resolvedDict == null)
                                    {
                                        resolvedDict = (resolved as PDFCosObject).Dictionary;
                                    }
                                    stack.Push(resolvedDict);
                                }
                                if (resolved != null)
                                {
                                    arrayKeys[i] = resolved;
                                }
                            }
                        }
                        PDFDictionary tmpDict = arrayKeys.GetItem(i) as PDFDictionary;
                        if (tmpDict != null)
                        {
                            stack.Push(tmpDict);
                        }
                        PDFArray tmpArray = arrayKeys.GetItem(i) as PDFArray;
                        if (tmpArray != null)
                        {
                            stack.Push(tmpArray);
                        }
                        arrayKeys.Modified = false;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one entry fully: a reference is loaded with all it reaches, and an inline array
        /// or dictionary is walked recursively.
        /// </summary>
        private void ResolveEntry(PDFDictionary dict, string key)
        {
            object obj = dict.GetObject(key);
            if (obj != null)
            {
                if (obj is PDFReference)
                {
                    PDFObject tmp = LoadObject(obj as PDFReference, true);
                    if (tmp != null)
                    {
                        dict.SetObject(key, tmp);
                    }
                }
                else
                {
                    PDFArray tmpArray = obj as PDFArray;
                    if (tmpArray != null)
                    {
                        ResolveArray(tmpArray);
                    }
                    else
                    {
                        PDFDictionary tmpDict = obj as PDFDictionary;
                        if (tmpDict != null)
                        {
                            ResolveDictionary(tmpDict);
                        }
                    }
                    // The value is stored back even when it did not change, so the entry holds the
                    // walked container.
                    dict.SetObject(key, obj as PDFObject);
                }
            }
        }

        /// <summary>
        /// Recursive counterpart of ResolveReferences for a single dictionary: each reference is
        /// loaded with isRoot true, and nested arrays and dictionaries are walked.
        /// </summary>
        private void ResolveDictionary(PDFDictionary dict)
        {
            string[] keys = dict.Keys;
            foreach (string key in keys)
            {
                PDFReference refObj = dict[key] as PDFReference;
                if (refObj != null)
                {
                    PDFObject tmp = LoadObject(refObj, true);
                    if (tmp != null)
                    {
                        dict.SetObject(key, tmp);
                    }
                }
                else
                {
                    PDFArray tmpArray = dict[key] as PDFArray;
                    if (tmpArray != null)
                    {
                        ResolveArray(tmpArray);
                    }
                    else
                    {
                        PDFDictionary tmpDict = dict[key] as PDFDictionary;
                        if (tmpDict != null)
                        {
                            ResolveDictionary(tmpDict);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves an array in place; a reference that cannot be loaded is removed from it.
        /// </summary>
        private void ResolveArray(PDFArray array)
        {
            // Reading from a copy while editing the original, and walking backwards, keeps
            // RemoveAt from shifting elements not yet visited: with three items and index 2
            // failing, indexes 0 and 1 stay where they were.
            PDFArray arrayCopy = new PDFArray();
            for (int i = 0; i < array.Length; i++)
            {
                arrayCopy.Add(array[i]);
            }
            for (int i = array.Length - 1; i >= 0; i--)
            {
                PDFReference refObj = arrayCopy.GetItem(i) as PDFReference;
                if (refObj != null)
                {
                    PDFObject tmp = LoadObject(refObj, true);
                    if (tmp != null)
                    {
                        array[i] = tmp;
                    }
                    else
                    {
                        array.RemoveAt(i);
                    }
                }
                else
                {
                    PDFCosObject tmpObj = arrayCopy.GetItem(i) as PDFCosObject;
                    if (tmpObj != null)
                    {
                        // A cos object whose source number is already cached is swapped for the
                        // cached instance, so one file object maps to one shared object; number 0
                        // marks an object not from the file.
                        if (loadedObjects.ContainsKey((int)tmpObj.SourceObjectID) && tmpObj.SourceObjectID != 0)
                        {
                            array[i] = loadedObjects[(int)tmpObj.SourceObjectID];
                        }
                        else
                        {
                            ResolveDictionary(tmpObj.Dictionary);
                        }
                    }
                    else
                    {
                        PDFDictionary tmpDict = arrayCopy.GetItem(i) as PDFDictionary;
                        if (tmpDict != null)
                        {
                            ResolveDictionary(tmpDict);
                        }
                        else
                        {
                            PDFArray tmpArray = arrayCopy.GetItem(i) as PDFArray;
                            if (tmpArray != null)
                            {
                                ResolveArray(tmpArray);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The key is the first integer of "n g R", so lookups ignore the generation.
        /// </summary>
        private PDFObject GetLoadedObject(byte[] objNoAndSeq)
        {
            int key = PDFLexer.ParseInt(objNoAndSeq);
            if (loadedObjects.ContainsKey(key))
            {
                return loadedObjects[key];
            }
            return null;
        }

        private void CacheLoadedObject(byte[] objNoAndSeq, PDFObject value)
        {
            int key = PDFLexer.ParseInt(objNoAndSeq);
            loadedObjects[key] = value;
        }

        /// <summary>
        /// Decodes a string token's bytes: a null buffer falls back to encoding the given text,
        /// otherwise the first byte of the token is dropped and the rest is decrypted when it
        /// applies.
        /// </summary>
        private byte[] DecodeString(byte[] buffer, string value, int objNo, int seq)
        {
            if (buffer == null)
            {
                return PDFStringHelper.TextToBytes(value);
            }

            byte[] stringBytes = new byte[buffer.Length - 1];
            Array.Copy(buffer, 1, stringBytes, 0, stringBytes.Length);

            // Only objects with a positive file offset are decrypted here; objects inside object
            // streams (negative offsets) and the trailer (number 0, no entry) keep their bytes as
            // read, since an object stream is decrypted as a whole.
            object[] offset = (object[])pdfObjects[objNo];
            if (offset != null)
            {
                long fileOffset = (long)offset[0];
                if (fileOffset > 0)
                {
                    stringBytes = PDFIO.DecryptData(decryptionManager, objNo, seq, stringBytes);
                }
            }
            return stringBytes;
        }

        /// <summary>
        /// Returns the bytes of object number index inside an object stream, decoding and parsing
        /// that stream on first use and caching it under its number as text.
        /// </summary>
        private byte[] ReadCompressedObject(long streamObjectNumber, int index)
        {
            PDFObjectStream tmpStream = null;
            Hashtable streamTable = (Hashtable)pdfObjects["objectStreams"];
            if (streamTable[streamObjectNumber.ToString(CultureInfo.InvariantCulture)] == null)
            {
                string objNoAndSeq = streamObjectNumber + " 0 R";
                // The stream object is loaded through the normal path, which decrypts its data,
                // before its filters are undone.
                PDFCosObject streamCosObj = LoadObject(Encoding.ASCII.GetBytes(objNoAndSeq), streamObjectNumber, 0, true) as PDFCosObject;
                if (streamCosObj != null)
                {
                    tmpStream = new PDFObjectStream();
                    tmpStream.Filter = streamCosObj.Dictionary.GetValue("/Filter", "");
                    // /N is the number of objects in the stream and /First the offset of the first
                    // object body; -1 marks a missing entry.
                    tmpStream.N = streamCosObj.Dictionary.GetValue("/N", -1);
                    tmpStream.First = streamCosObj.Dictionary.GetValue("/First", -1);
                    tmpStream.Stream = PDFIO.DecodeFilters(streamCosObj.Stream, tmpStream.Filter);
                    // A stream that fails to decode is not cached, so the next request tries again
                    // and this one returns null.
                    if (tmpStream.Stream != null)
                    {
                        tmpStream.ReadObjects();
                        streamTable[streamObjectNumber.ToString(CultureInfo.InvariantCulture)] = tmpStream;
                    }
                }
            }
            tmpStream = (PDFObjectStream)streamTable[streamObjectNumber.ToString(CultureInfo.InvariantCulture)];
            if (tmpStream == null)
            {
                return null;
            }
            return tmpStream.GetObject(index);
        }

        /// <summary>
        /// True when the reference's object number has an entry in the object table, whether stored
        /// in the file or in an object stream.
        /// </summary>
        private bool IsObjectInXref(byte[] objNoAndSeq)
        {
            bool result = false;
            if (PDFLexer.IsIndirectReference(objNoAndSeq))
            {
                int key = PDFLexer.ParseInt(objNoAndSeq);
                object[] offset = (object[])pdfObjects[key];
                if (offset != null)
                {
                    result = true;
                }
            }
            return result;
        }

        private byte[] ReadObjectAt(int position)
        {
            return ReadBytesAt(position, true);
        }

        private byte[] ReadObjectBytes(byte[] objNoAndSeq)
        {
            return ReadObjectBytes(objNoAndSeq, true);
        }

        /// <summary>
        /// Maps a reference to object bytes: a positive offset is read from the file, a negative
        /// one names the object stream holding the object, and any other input is returned
        /// unchanged for direct parsing.
        /// </summary>
        private byte[] ReadObjectBytes(byte[] objNoAndSeq, bool useKnownOffsets)
        {
            if (PDFLexer.IsIndirectReference(objNoAndSeq))
            {
                int key = PDFLexer.ParseInt(objNoAndSeq);
                object[] offset = (object[])pdfObjects[key];
                // Numbers with no table entry yield null, which callers treat as a missing object.
                if (offset == null)
                {
                    return null;
                }
                long tmp = 0;
                if (offset[0] != null)
                {
                    tmp = (long)offset[0];
                    if (tmp > 0)
                    {
                        return ReadBytesAt(tmp, useKnownOffsets);
                    }
                }

                if (offset[1] != null)
                {
                    int streamIndex = (int)offset[1];
                    // A zero offset with index 0 or 65535 has nothing to point at, as for a free
                    // entry, and yields null.
                    if (tmp == 0 && (streamIndex == 0 || streamIndex == 65535))
                    {
                        return null;
                    }
                    else
                    {
                        // For compressed objects the first slot holds the negated stream number
                        // and the second the index, so {-14, 3} means object 3 inside stream 14.
                        return ReadCompressedObject(-tmp, streamIndex);
                    }
                }
            }
            return objNoAndSeq;
        }

        /// <summary>
        /// Reads one object's bytes starting at position: by default up to the next known start
        /// offset, otherwise by scanning forward to the "endobj" keyword.
        /// </summary>
        private byte[] ReadBytesAt(long position, bool useKnownOffsets)
        {
            if (useKnownOffsets)
            {
                long[] fileOffsets = (long[])pdfObjects["fileOffsets"];
                // With offsets [100, 500, 900] and position 500, the search hits index 1, the next
                // start is 900 and 400 bytes are read; a position not in the list gives a result
                // of 0 or less and uses the scan.
                int result = Array.BinarySearch<long>(fileOffsets, position);
                result++;
                if (result > 0 && result < fileOffsets.Length) 
                {
                    long tmp = fileOffsets[result];
                    // Equal offsets are skipped so the slice ends at the next larger start; a
                    // position that is the last offset falls through to the scan.
                    while (tmp == position)
                    {
                        result++;
                        if (result >= fileOffsets.Length)
                        {
                            break;
                        }
                        tmp = fileOffsets[result];
                    }
                    reader.BaseStream.Seek(position, SeekOrigin.Begin);
                    return reader.ReadBytes((int)(tmp - position));
                }
            }
            reader.BaseStream.Seek(position, SeekOrigin.Begin);
            byte value = 0xff;
            // A 7-byte window holds the last bytes read; the object ends when it ends with
            // "endobj" (ignoring case and trailing whitespace) and its first byte is whitespace or
            // a delimiter, so words like "xendobj" do not match.
            byte[] lastBytes = new byte[7];
            int offset = 0;
            MemoryStream output = new MemoryStream();
            try
            {
                do
                {
                    value = reader.ReadByte();
                    output.WriteByte(value);

                    if (offset == lastBytes.Length)
                    {
                        offset--;
                        for (int i = 1; i < lastBytes.Length; i++)
                        {
                            lastBytes[i - 1] = lastBytes[i];
                        }
                    }
                    lastBytes[offset] = value;
                    offset++;
                    string tempString = Encoding.ASCII.GetString(lastBytes).Trim();
                    if (tempString.ToLower().EndsWith("endobj") && (PDFLexer.IsWhiteSpace(lastBytes[0]) || PDFLexer.IsDelimiter(lastBytes[0])))
                    {
                        return output.ToArray();
                    }
                } while (true);
            }
            catch (Exception)
            {
                // Reading past the end of the stream reports the bytes gathered so far in the
                // parser exception.
                PDFLexer.ThrowParserException("Can not read PDF object from file", output.ToArray(), 0);
            }
            return null;
        }

        /// <summary>
        /// Finds the offset written after "startxref" in the last 320 bytes and returns -1 when it
        /// is missing or cut off.
        /// </summary>
        private long FindStartXref()
        {
            int bytesToRead = 320;
            byte[] number = new byte[10];
            long initPosition = reader.BaseStream.Length - bytesToRead;
            if (initPosition < 0)
            {
                initPosition = 0;
            }
            reader.BaseStream.Seek(initPosition, SeekOrigin.Begin);
            byte[] buffer = reader.ReadBytes(bytesToRead);
            int index = PDFByteSearch.IndexOf(Encoding.ASCII.GetBytes("startxref"), buffer, 0);
            if (index >= 0) 
            {
                // A second "startxref" after the first one is preferred, so the later of two
                // appended sections is used.
                int nextIndex = PDFByteSearch.IndexOf(Encoding.ASCII.GetBytes("startxref"), buffer, index + 9);
                if (nextIndex > index)
                {
                    index = nextIndex;
                }
            }
            if (index != -1)
            {
                // Digits are taken from the first digit after the keyword, at most 10 of them: for
                // a tail "startxref\n116\n%%EOF" the result is 116.
                for (int i = (index + 9); i < bytesToRead; i++)
                {
                    if (buffer[i] >= 0x30 && buffer[i] <= 0x39)
                    {
                        int offset = 0;
                        number[offset++] = buffer[i++];
                        while (offset < number.Length && i < bytesToRead && (buffer[i] >= 0x30 && buffer[i] <= 0x39))
                        {
                            number[offset++] = buffer[i++];
                        }
                        // A number that runs into the end of the buffer may be cut short, so -1 is
                        // returned instead of a partial offset.
                        if (i >= bytesToRead)
                        {
                            return -1;
                        }
                        string strValue = Encoding.ASCII.GetString(number, 0, offset);
                        return long.Parse(strValue);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the next whitespace-separated token; leading whitespace is skipped, a '&lt;'
        /// ends the token without being consumed, and null comes back when nothing was read.
        /// </summary>
        private string ReadToken(BinaryReader reader)
        {
            byte[] buffer = new byte[2048];
            int offset = 0;
            while (true)
            {
                int currentChar = reader.PeekChar();
                if (currentChar == -1)
                {
                    break;
                }
                else
                {
                    if (currentChar <= 0x20 || currentChar == 0x3c)
                    {
                        if (currentChar <= 0x20)
                        {
                            reader.ReadByte();
                        }
                        if (offset > 0)
                        {
                            break;
                        }
                        else if (currentChar == 0x3c)
                        {
                            if (offset != 0)
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    buffer[offset] = (byte)currentChar;
                    offset++;
                    reader.ReadByte();
                }
            }

            if (offset <= 0)
            {
                return null;
            }
            string text = Encoding.ASCII.GetString(buffer, 0, offset);
            return text;
        }

        /// <summary>
        /// Reads one line of up to 1024 bytes ending at CR, LF or CRLF and decodes it as
        /// windows-1252; a read past the end returns null, so a final line without a terminator
        /// yields null.
        /// </summary>
        private string ReadLine(BinaryReader reader)
        {
            byte[] buffer = new byte[1024];
            int offset = 0;
            try
            {
                buffer[offset] = reader.ReadByte();
                while ((buffer[offset] != 0x0a) && (buffer[offset] != 0x0d))
                {
                    offset++;
                    if ((offset) >= buffer.Length)
                    {
                        break;
                    }
                    buffer[offset] = reader.ReadByte();
                }

                if (offset < buffer.Length)
                {
                    // The LF of a CRLF pair is consumed here so the next call does not return an
                    // empty line.
                    if (buffer[offset] == 0x0d && reader.PeekChar() == 0x0a)
                    {
                        reader.ReadByte();
                    }
                }
                
                string text = Encoding.GetEncoding("windows-1252").GetString(buffer, 0, offset);
                return text;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads all xref sections along the /Prev chain, then checks the offsets: any two distinct
        /// starts closer than 16 bytes, such as 100 and 110, mark the table as unreliable.
        /// </summary>
        private bool ReadCrossReference()
        {
            bool xrefValid = false;
            xrefOffset = FindStartXref();
            // The first startxref value is kept for /Prev on a later incremental save, while
            // xrefOffset moves along the chain.
            startXrefOffset = xrefOffset;
            if (xrefOffset == -1)
            {
                return xrefValid;
            }
            try
            {
                while (ReadXrefSection());

                xrefValid = true;
                long[] offsets = (long[])pdfObjects["fileOffsets"];
                Array.Sort<long>(offsets);
                for (int i = 0; i < offsets.Length - 1; i++)
                {
                    long tmp = offsets[i + 1] - offsets[i];
                    if (tmp > 0 && tmp < 16)
                    {
                        xrefValid = false;
                        break;
                    }
                }
            }
            catch
            {
                xrefValid = false;
            }
            return xrefValid;
        }

        /// <summary>
        /// Rebuilds the object table by scanning the whole file line by line for "n g obj" headers
        /// and trailer dictionaries, then processes the trailers from last to first.
        /// </summary>
        private bool RepairCrossReference()
        {
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            byte[] buffer = reader.ReadBytes((int)reader.BaseStream.Length);
            ArrayList fileOffsets = new ArrayList();
            ArrayList trailers = new ArrayList();
            bool repaired = false;
            long lineStart = 0;
            int offset = 0;
            int objNo = 0, seqNo = 0;
            while (offset < buffer.Length)
            {
                // Line breaks are skipped so each token test starts at the first byte of a line.
                while ((offset < buffer.Length) && ((buffer[offset] == 0x0a) || (buffer[offset] == 0x0d)))
                {
                    offset += 1;
                }
                if (offset < buffer.Length)
                {
                    lineStart = offset;
                    PDFType token = PDFLexer.GetNextToken(buffer, offset, 0);
                    if (token == PDFType.ObjectStart)
                    {
                        objNo = PDFLexer.ParseInt(buffer, offset, out offset);
                        seqNo = PDFLexer.ParseInt(buffer, offset, out offset);
                        // A later header for the same number overwrites an earlier one, so the
                        // last definition in the file wins.
                        object[] items = new object[3] { lineStart, seqNo, null };
                        pdfObjects[objNo] = items;
                        fileOffsets.Add(lineStart);
                    }
                    else if (token == PDFType.Trailer)
                    {
                        PDFLexer.ExtractWord(buffer, offset, out offset);
                        token = PDFLexer.GetNextToken(buffer, offset, 0);
                        if (token == PDFType.Dictionary)
                        {
                            byte[] trailerBytes = PDFLexer.ExtractDictionary(buffer, offset, out offset);
                            trailers.Add(trailerBytes);
                            // Trailer positions join the offset list so that the slice of the
                            // object before a trailer ends there.
                            fileOffsets.Add(lineStart);
                        }
                    }

                    while ((offset < buffer.Length) && ((buffer[offset] != 0x0a) && (buffer[offset] != 0x0d)))
                    {
                        offset += 1;
                    }
                }
            }
            long[] objectOffsets = (long[])(fileOffsets.ToArray(typeof(long)));
            Array.Sort<long>(objectOffsets);
            pdfObjects["fileOffsets"] = objectOffsets;
            if (trailers.Count > 0)
            {
                //Process trailer
                offset = trailers.Count - 1;
                // Since ProcessTrailer keeps the first catalog, /Encrypt and /Info it sees, the
                // trailer nearest the end of the file wins for those.
                for (; offset >= 0; offset--)
                {
                    byte[] trailerBytes = (byte[])trailers[offset];
                    
                    PDFDictionary reference = LoadObject(trailerBytes, 0, 0, false) as PDFDictionary;
                    ProcessTrailer(reference);
                }
                // Success requires at least one trailer; headers alone do not count as a repaired
                // file.
                isRepaired = true;
                return true;
            }
            return repaired;
        }

        /// <summary>
        /// Reads one xref section at xrefOffset, either a classic table or an xref stream, and
        /// returns true when its trailer points to an older section with /Prev.
        /// </summary>
        private bool ReadXrefSection()
        {
            bool continueLoading = false;
            //read xref offsets;
            long[] fileOffsets = (long[])pdfObjects["fileOffsets"];
            long[] value;
            if (fileOffsets != null)
            {
                // The section start joins fileOffsets, so the slice of the last object before this
                // section ends at the "xref" keyword.
                value = new long[fileOffsets.Length + 1];
                value[0] = xrefOffset;
                Array.Copy(fileOffsets, 0, value, 1, fileOffsets.Length);
                fileOffsets = value;
                value = null;
            }
            else
            {
                fileOffsets = new long[] { xrefOffset };
            }
            pdfObjects["fileOffsets"] = fileOffsets;
            reader.BaseStream.Seek(xrefOffset, SeekOrigin.Begin);
            string tempStr = ReadToken(reader).Trim();
            while (tempStr == "")
            {
                tempStr = ReadToken(reader).Trim();
            }
            // A section that does not start with "xref" must look like "n g obj", meaning an xref
            // stream sits at that offset; anything else is a damaged file.
            if (!tempStr.StartsWith( "xref"))
            {
                string tempStr2 = ReadToken(reader);
                string tempStr3 = ReadToken(reader);
                string tmpRegexString = tempStr + " " + tempStr2 + " " + tempStr3;
                Regex regex = new Regex(@"\d+\s+\d+\s+obj", RegexOptions.None);
                if (regex.IsMatch(tmpRegexString))
                {
                    return ReadXrefStream(xrefOffset);
                }
                else
                {
                    throw new PDFParserException("Damaged pdf file. \"xref\" tag not found.");
                }
            }
            int objectCounter = 0;
            int objectNumber = 0;
            while (true)
            {
                tempStr = ReadToken(reader);
                // The trailer dictionary follows the keyword; a token that already holds "<<...>>"
                // gives the complete dictionary text.
                if (tempStr.StartsWith("trailer"))
                {
                    string buffer = "";
                    if (tempStr.EndsWith("<<"))
                    {
                        buffer = "<<";
                    }
                    if (tempStr.IndexOf(">>") != -1)
                    {
                        int first = tempStr.IndexOf("<<");
                        int last = tempStr.IndexOf(">>");
                        buffer = tempStr.Substring(first, last - first + 2);
                    }
                    PDFDictionary reference = ReadTrailer(buffer);
                    continueLoading = ProcessTrailer(reference);

                    //Checking for new Version XREF
                    long offset = (long)reference.GetValue("/XRefStm", -1d);
                    if (offset > 0)
                    {
                        reader.BaseStream.Seek(offset, SeekOrigin.Begin);
                        ReadXrefStream(offset);
                        break;
                    }
                    break;
                }
                else
                {
                    try
                    {
                        // Each subsection header is a start number followed by an entry count.
                        objectNumber = int.Parse(tempStr);
                        tempStr = ReadToken(reader);
                        objectCounter = int.Parse(tempStr);
                    }
                    catch (Exception ex)
                    {
                        throw new PDFParserException("Invalid xref counter line. Error: " + ex.Message + "; Line value: " + tempStr);
                    }
                    ReadXrefSubsection(objectNumber, objectCounter);
                    objectCount += objectCounter;
                }
            }
            // At the oldest section, the catalog's /Pages reference must have a table entry, or
            // the file is rejected.
            if (!continueLoading)
            {
                PDFReference tmpObj = catalog.Dictionary.GetObject("/Pages") as PDFReference;
                bool pagesInXref = false;
                if (tmpObj != null)
                {
                    pagesInXref = IsObjectInXref(Encoding.ASCII.GetBytes(tmpObj.ToString()));
                }
                if (!pagesInXref)
                {
                    throw new PDFParserException("Root /Pages object does not exist.");
                }
            }
            return continueLoading;
        }

        /// <summary>
        /// Reads count fixed 20-byte rows ("oooooooooo ggggg n" plus a two-byte line end) starting
        /// at object objNo; objSeq is the count, so "5 3" reads 60 bytes for objects 5, 6 and 7.
        /// </summary>
        private void ReadXrefSubsection(int objNo, int objSeq)
        {
            int size = 20;
            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            // The count must fit in the bytes left and the range must stay within int, so a
            // corrupt header fails before a large read.
            if (objNo < 0 || objSeq < 0 || (long)objSeq * size > remaining || (long)objNo + objSeq > int.MaxValue)
            {
                throw new PDFParserException("Invalid xref counter line. Start: " + objNo + "; Count: " + objSeq);
            }
            byte[] buffer = reader.ReadBytes((objSeq * size));
            int bufferOffset = 0;
            ArrayList offsets = new ArrayList();
            for (int i = objNo; i < objNo + objSeq; i++)
            {
                int offset = bufferOffset;
                object[] xref = (object[])pdfObjects[i];
                // Numbers already present are skipped, and newer sections are read first, so the
                // newest entry of an object wins.
                if (xref == null)
                {
                    try
                    {
                        long offsetPosition = (long)PDFLexer.ParseDouble(buffer, offset, out offset);
                        int sequenceNumber = PDFLexer.ParseInt(buffer, offset, out offset);
                        while (PDFLexer.IsWhiteSpace(buffer[offset]))
                        {
                            offset++;
                        }
                        // Only in-use rows with a nonzero offset are recorded; free "f" rows leave
                        // no entry.
                        if (buffer[offset] == 'n' && offsetPosition != 0)
                        {
                            xref = new object[3];
                            pdfObjects[i] = xref;
                            xref[0] = offsetPosition;
                            xref[1] = sequenceNumber;
                            xref[2] = null;
                            offsets.Add(offsetPosition);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new PDFParserException("Invalid xref offset line. Error: " + ex.Message);
                    }
                }
                bufferOffset += size;
            }

            long[] tmp = new long[0];
            if (pdfObjects["fileOffsets"] != null)
            {
                tmp = (long[])pdfObjects["fileOffsets"];
            }
            long[] offsetsArr = (long[])(offsets.ToArray(typeof(long)));
            long[] offsetsArr2 = new long[tmp.Length + offsetsArr.Length];
            Array.Copy(tmp, 0, offsetsArr2, 0, tmp.Length);
            Array.Copy(offsetsArr, 0, offsetsArr2, tmp.Length, offsetsArr.Length);
            Array.Sort<long>(offsetsArr2);
            pdfObjects["fileOffsets"] = offsetsArr2;
            // highestObjectNumber tracks the largest start + count, such as 8 after "5 3".
            if (objNo + objSeq > highestObjectNumber)
            {
                highestObjectNumber = objNo + objSeq;
            }
        }

        /// <summary>
        /// Collects the trailer dictionary bytes from the current stream position, counting
        /// &lt;&lt; and &gt;&gt; pairs until the nesting returns to zero, then parses them without
        /// resolving references.
        /// </summary>
        private PDFDictionary ReadTrailer(string prefix)
        {
            MemoryStream memStream = new MemoryStream();
            byte[] buffer;
            if (prefix != "")
            {
                buffer = Encoding.ASCII.GetBytes(prefix);
                memStream.Write(buffer, 0, buffer.Length);
            }
            int nestingCount = 0;

            // A prefix that already ends with ">>" is the complete dictionary, so nothing more is
            // read.
            while (!prefix.EndsWith(">>"))
            {
                try
                {
                    byte value = reader.ReadByte();
                    memStream.WriteByte(value);
                    if (value == 0x3c)
                    {
                        value = reader.ReadByte();
                        memStream.WriteByte(value);
                        if (value == 0x3c)
                        {
                            nestingCount++;
                        }
                    }
                    if (value == 0x3e)
                    {
                        value = reader.ReadByte();
                        memStream.WriteByte(value);
                        if (value == 0x3e)
                        {
                            nestingCount--;
                            if (nestingCount == 0)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new PDFParserException("Can not read file trailer. Exception: " + ex.Message + "\r\nTrailer data: " + Encoding.ASCII.GetString(memStream.ToArray()));
                }
            }
            // Trailer values are parsed as object 0, which has no table entry, so their strings,
            // such as /ID, are not decrypted.
            return LoadObject(memStream.ToArray(), 0, 0, false) as PDFDictionary;
        }

        /// <summary>
        /// Takes what one trailer offers: /Encrypt, /ID, the catalog through /Root, /Info, and
        /// whether a /Prev section follows.
        /// </summary>
        private bool ProcessTrailer(PDFDictionary trailer)
        {
            bool continueLoading = false;
            if (encryptReference == null)
            {
                encryptReference = trailer.GetObject("/Encrypt") as PDFReference;
            }

            PDFArray tmp = trailer.GetObject("/ID") as PDFArray;
            if (tmp != null)
            {
                // Every trailer overwrites the identifier, so after the whole chain it holds the
                // /ID of the last trailer processed.
                fileIdentifier = (tmp.GetItem(0) as PDFString).BinaryValue;
            }
            
            PDFReference rootReference = trailer.GetObject("/Root") as PDFReference;
            // The catalog is loaded only once, from the first trailer whose root object has a
            // table entry.
            if (rootReference != null && catalog == null)
            {
                object[] rootEntry = (object[])pdfObjects[(int)rootReference.RefObjectId];
                if (rootEntry != null)
                {
                    // The decryption manager must exist before the catalog is parsed so the
                    // catalog's strings are decrypted.
                    if (encryptReference != null)
                    {
                        decryptionManager = CreateSecurityManager(encryptReference, fileIdentifier);
                    }

                    PDFCosObject catalogObject = LoadObject(rootReference, false) as PDFCosObject;
                    catalog = new PDFCatalog(catalogObject.Dictionary);
                    catalog.SourceObjectID = catalogObject.SourceObjectID;
                    catalog.ObjectID = catalogObject.ObjectID;
                    catalog.Modified = false;

                    string type = catalog.Dictionary.GetValue("/Type", "");
                    // A root object is rejected only when it lacks the /Catalog type, the file is
                    // not FDF, and it has no /Pages either.
                    if (type != "/Catalog" && !isFdf && catalog.Dictionary["/Pages"] == null)
                    {
                        catalog = null;
                        throw new PDFParserException("Invalid file catalog.");
                    }
                }
            }

            if (trailer.GetObject("/Prev") != null)
            {
                xrefOffset = (long)trailer.GetValue("/Prev", 0d);
                continueLoading = true;
            }
            
            PDFReference infoRef = trailer.GetObject("/Info") as PDFReference;
            if (infoReference == null)
            {
                infoReference = infoRef;
            }
            return continueLoading;
        }

        /// <summary>
        /// Loads a page tree node and, for intermediate nodes, all descendants, giving each node a
        /// live /Parent link and replacing kid references with loaded nodes.
        /// </summary>
        private PDFCosObject LoadPageTree(PDFReference objRef, PDFCosObject parent, bool loadContent)
        {
            PDFObject obj = LoadObject(objRef, loadContent);
            if (obj == null)
            {
                throw new PDFParserException("/Pages object cannot be found");
            }
            pageContentLoaded = loadContent;
            PDFCosObject cosObj = obj as PDFCosObject;
            PDFDictionary dict = null;
            if (cosObj == null)
            {
                dict = obj as PDFDictionary;
                cosObj = new PDFCosObject(dict);
            }
            else
            {
                dict = cosObj.Dictionary;
            }

            if (parent != null)
            {
                // /Parent becomes the parent's cos object, which FlattenPageTree follows to
                // inherit boxes and rotation.
                dict.SetCosObject("/Parent", parent); 
            }
            
            // A missing /Type is inferred: a node with /Kids is /Pages, otherwise /Page; a /Pages
            // node with /Contents but no /Kids is treated as a page.
            string type = dict.GetValue("/Type", "");
            if (type.Length == 0)
            {
                if (dict.GetObject("/Kids") != null)
                {
                    type = "/Pages";
                    dict.SetName("/Type", "/Pages");
                }
                else
                {
                    type = "/Page";
                    dict.SetName("/Type", "/Page");
                }
            }
            if (type == "/Pages" && (dict["/Kids"] == null && dict["/Contents"] != null))
            {
                type = "/Page";
                dict.SetName("/Type", "/Page");
            }
            if (type.StartsWith("/Pages"))
            {
                PDFObject kidsArrayObj = dict.GetObject("/Kids");
                if (kidsArrayObj == null)
                {
                    throw new PDFParserException("Invalid pdf object. The key \"Kids\" does not exist in \"Pages\" object.");
                }
                if (kidsArrayObj is PDFReference)
                {
                    kidsArrayObj = LoadObject(kidsArrayObj as PDFReference, false);
                }
                if (dict.GetObject("/Resources") != null)
                {
                    documentLevelResources = true;
                }

                // The inheritable /MediaBox, /CropBox and /Rotate entries are loaded when stored
                // as references, so leaf pages can copy the values.
                if (dict.GetObject("/MediaBox") != null)
                {
                    PDFReference mediaBox = dict.GetObject("/MediaBox") as PDFReference;
                    if (mediaBox != null)
                    {
                        dict.SetObject("/MediaBox", LoadObject(mediaBox, true));
                    }
                    else
                    {
                        PDFArray mediaBoxArray = dict.GetValue("/MediaBox", (PDFArray)null);
                        if (mediaBoxArray != null)
                        {
                            dict.SetArray("/MediaBox", mediaBoxArray);
                        }
                    }
                }

                if (dict.GetObject("/CropBox") != null)
                {
                    PDFReference cropBox = dict.GetObject("/CropBox") as PDFReference;
                    if (cropBox != null)
                    {
                        dict.SetObject("/CropBox", LoadObject(cropBox, true));
                    }
                    else
                    {
                        PDFArray cropBoxArray = dict.GetValue("/CropBox", (PDFArray)null);
                        if (cropBoxArray != null)
                        {
                            dict.SetArray("/CropBox", cropBoxArray);
                        }
                    }
                }

                if (dict.GetObject("/Rotate") != null)
                {
                    PDFReference rotate = dict.GetObject("/Rotate") as PDFReference;
                    if (rotate != null)
                    {
                        dict.SetObject("/Rotate", LoadObject(rotate, true));
                    }
                    else
                    {
                        PDFNumber rotateNumber = dict.GetObject("/Rotate") as PDFNumber;
                        if (rotateNumber != null)
                        {
                            dict.SetObject("/Rotate", (PDFObject)rotateNumber);
                        }
                    }
                }

                PDFArray kids = kidsArrayObj as PDFArray;
                for (int i = 0; i < kids.Length; i++)
                {
                    PDFReference kidObj = kids.GetItem(i) as PDFReference;
                    if (kidObj != null)
                    {
                        // Each kid reference is replaced by its loaded node, so /Kids holds cos
                        // objects after loading.
                        PDFCosObject kidObjRef = LoadPageTree(kidObj, cosObj, loadContent);
                        kids[i] = kidObjRef;
                    }
                }
            }
            else
            {
                // When content is not preloaded, a leaf page's /Resources and its categories are
                // still loaded one level.
                if (!loadContent)
                {
                    PDFDictionary resources = dict.GetValue("/Resources", (PDFDictionary)null);
                    if (resources == null)
                    {
                        PDFReference tmpResources = dict.GetObject("/Resources") as PDFReference;
                        if (tmpResources != null)
                        {
                            PDFObject tmpObj = LoadObject(tmpResources, false);
                            resources = tmpObj as PDFDictionary;
                            if (resources == null)
                            {
                                PDFCosObject tmpCosObj = tmpObj as PDFCosObject;
                                resources = tmpCosObj.Dictionary;
                            }
                            dict.SetObject("/Resources", (PDFObject)resources);
                        }
                    }
                    if (resources != null)
                    {
                        LoadResourceCategory(resources, "/XObject");
                        LoadResourceCategory(resources, "/Font");
                        LoadResourceCategory(resources, "/ColorSpace");
                        LoadResourceCategory(resources, "/ExtGState");
                        LoadResourceCategory(resources, "/Pattern");
                        LoadResourceCategory(resources, "/Shading");
                        LoadResourceCategory(resources, "/Properties");
                    }
                }
            }
            return cosObj;
        }

        /// <summary>
        /// Replaces a reference under key with the loaded object, but only when it loads as a cos
        /// object; other results leave the reference in place.
        /// </summary>
        private void LoadResourceCategory(PDFDictionary dict, string key)
        {
            PDFReference refObj = dict.GetObject(key) as PDFReference;
            if (refObj != null)
            {
                PDFCosObject tmp = LoadObject(refObj, false) as PDFCosObject;
                if (tmp != null)
                {
                    dict[key] = tmp;
                }
            }
        }

        /// <summary>
        /// Builds a page's final /Resources from its own resources and those it inherited through
        /// /ParentResources, filtering each category by the optional used-resource dictionary
        /// passed as parent.
        /// </summary>
        private void MergePageResources(PDFDictionary page, PDFDictionary parent)
        {
            PDFDictionary resources = page.GetValue("/Resources", (PDFDictionary)null);
            if (resources == null)
            {
                PDFReference tmpResources = page.GetObject("/Resources") as PDFReference;
                if (tmpResources != null)
                {
                    PDFObject tmpObj = LoadObject(tmpResources, false);
                    resources = tmpObj as PDFDictionary;
                    if (resources == null)
                    {
                        PDFCosObject tmpCosObj = tmpObj as PDFCosObject; 
                        resources = tmpCosObj.Dictionary;
                    }
                    page.SetObject("/Resources", (PDFObject)resources);
                }
            }

            PDFDictionary parentResources = page.GetValue("/ParentResources", (PDFDictionary)null);
            if (parentResources == null)
            {
                PDFReference tmpResources = page.GetObject("/ParentResources") as PDFReference;
                if (tmpResources != null)
                {
                    PDFObject tmpObj = LoadObject(tmpResources, false);
                    // The parent resources object is taken out of the cache, so later loads of
                    // that object number parse a fresh copy instead of this one.
                    loadedObjects.Remove((int)tmpResources.RefObjectId);
                    parentResources = tmpObj as PDFDictionary;
                    if (parentResources == null)
                    {
                        PDFCosObject tmpCosObj = tmpObj as PDFCosObject;
                        parentResources = tmpCosObj.Dictionary;
                    }
                }
            }
            // The /ParentResources entry is only a carrier set by FlattenPageTree and is removed
            // before the page is used.
            page.RemoveObject("/ParentResources");

            PDFDictionary mergedResources = null;
            if (resources != null)
            {
                // The page resources are copied so filtering and merging do not change the
                // original dictionary shared with the loaded tree.
                mergedResources = (PDFDictionary)(resources.CopyObject());
                LoadResources(mergedResources, "/ProcSet", parent);
                LoadResources(mergedResources, "/XObject", parent);
                LoadResources(mergedResources, "/Font", parent);
                LoadResources(mergedResources, "/ColorSpace", parent);
                LoadResources(mergedResources, "/ExtGState", parent);
                LoadResources(mergedResources, "/Pattern", parent);
                LoadResources(mergedResources, "/Shading", parent);
                LoadResources(mergedResources, "/Properties", parent);
            }
            if (parentResources != null)
            {
                LoadResources(parentResources, "/ProcSet", parent);
                LoadResources(parentResources, "/XObject", parent);
                LoadResources(parentResources, "/Font", parent);
                LoadResources(parentResources, "/ColorSpace", parent);
                LoadResources(parentResources, "/ExtGState", parent);
                LoadResources(parentResources, "/Pattern", parent);
                LoadResources(parentResources, "/Shading", parent);
                LoadResources(parentResources, "/Properties", parent);
            }

            mergedResources = PDFResourceMerger.MergeResources(parentResources, mergedResources);
            page["/Resources"] = mergedResources;
        }

        /// <summary>
        /// Loads one resource category of pageResources and, when the filter has that category,
        /// keeps only the names listed there.
        /// </summary>
        private void LoadResources(PDFDictionary pageResources, string key, PDFDictionary parentResources)
        {
            if (parentResources != null)
            {
                // The filter is narrowed to the same category; a filter without it becomes null,
                // so every entry of that category is kept.
                parentResources = parentResources[key] as PDFDictionary;
            }
            PDFDictionary resources = pageResources.GetValue(key, (PDFDictionary)null);
            if (resources == null)
            {
                PDFReference tmpResources = pageResources.GetObject(key) as PDFReference;
                if (tmpResources != null)
                {
                    PDFObject tmpObj = LoadObject(tmpResources, false);
                    PDFCosObject resCosObj = tmpObj as PDFCosObject;
                    if (resCosObj != null)
                    {
                        pageResources.SetObject(key, (PDFObject)resCosObj.Dictionary);
                        resources = resCosObj.Dictionary;
                    }
                    else
                    {
                        pageResources.SetObject(key, tmpObj);
                        resources = tmpObj as PDFDictionary;
                    }
                }
            }

            string[] resourcesKeys = null;
            // With a /Font filter holding only F1 and page fonts F1, F2 and F3, the category ends
            // up holding just F1.
            if (parentResources != null)
            {
                resourcesKeys = parentResources.Keys;
            }
            else if (resources != null)
            {
                resourcesKeys = resources.Keys;
            }
            if (resourcesKeys != null && resources != null)
            {
                PDFDictionary tmpResources = new PDFDictionary();
                foreach (string innerKey in resourcesKeys)
                {
                    PDFReference tmpObj = resources[innerKey] as PDFReference;
                    if (tmpObj != null)
                    {
                        // Referenced resources are loaded with isRoot true, so fonts and images
                        // come with everything they refer to.
                        tmpResources[innerKey] = LoadObject(tmpObj, true);
                    }
                    else 
                    {
                        PDFCosObject cosObj = resources[innerKey] as PDFCosObject;
                        if (cosObj != null)
                        {
                            tmpResources[innerKey] = cosObj;
                        }
                        else 
                        {
                            PDFDictionary dictObj = resources[innerKey] as PDFDictionary;
                            if (dictObj != null)
                            {
                                tmpResources[innerKey] = dictObj;
                            }
                            else 
                            {
                                PDFArray arrayObj = resources[innerKey] as PDFArray;
                                if (arrayObj != null)
                                {
                                    tmpResources[innerKey] = arrayObj;
                                }
                                else 
                                {
                                    PDFName key2Obj = resources[innerKey] as PDFName;
                                    if (key2Obj != null)
                                    {
                                        tmpResources[innerKey] = key2Obj;
                                    }
                                }
                            }
                        } 
                    }
                }
                // The category is rebuilt in place so callers holding this dictionary see the
                // filtered contents.
                resources.Clear();
                foreach (string innerKey in resourcesKeys)
                {
                    resources[innerKey] = tmpResources[innerKey];
                }
                tmpResources.Clear();
            }
        }

        /// <summary>
        /// Walks the loaded tree depth first and appends each leaf page to kids in document order,
        /// copying inheritable values onto the page and re-parenting it to root.
        /// </summary>
        private void FlattenPageTree(PDFCosObject root, PDFCosObject pages, PDFArray kids)
        {
            string type = pages.Dictionary.GetValue("/Type", "");
            if (type == "/Pages" && pages.Dictionary["/Kids"] != null)
            {
                // /IsProcessing marks a node while its kids are visited; reaching a marked node
                // again returns at once, which stops cycles in the tree.
                if (pages.Dictionary["/IsProcessing"] != null)
                {
                    return;
                }
                pages.Dictionary["/IsProcessing"] = new PDFBoolean(true);
                PDFCosObject tmpContainer = pages;
                PDFArray tmpKids = pages.Dictionary.GetValue("/Kids", (PDFArray)null);
                if (tmpKids == null)
                {
                    PDFReference refObj = pages.Dictionary.GetObject("/Kids") as PDFReference;
                    if (refObj != null)
                    {
                       tmpKids = LoadObject(refObj, false) as PDFArray;
                    }
                }
                for (int i = 0; i < tmpKids.Length; i++)
                {
                    // Kids are usually loaded nodes, but references left in the array are loaded
                    // on the spot.
                    pages = tmpKids.GetItem(i) as PDFCosObject;
                    if (pages == null)
                    {
                        PDFReference refObj = tmpKids.GetItem(i) as PDFReference;
                        if (refObj != null)
                        {
                            pages = LoadObject(refObj, false) as PDFCosObject;
                        }
                    }
                    if (pages != null)
                    {
                        FlattenPageTree(root, pages, kids);
                    }
                }
                tmpContainer.Dictionary.RemoveObject("/IsProcessing");
                pages.Dictionary.Modified = false;
            }
            else if (type == "/Page" || type == "/Pages")
            {
                // A page without /Parent takes its resources and media box from root.
                PDFCosObject parent = pages.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                if (parent == null)
                {
                    parent = root;
                }
                if (parent.Dictionary["/Resources"] != null)
                {
                    // The parent's resources are carried on the page under /ParentResources until
                    // MergePageResources folds them in.
                    pages.Dictionary["/ParentResources"] = parent.Dictionary["/Resources"];
                }
                // A missing /MediaBox comes from the nearest ancestor that has one: if a page's
                // parent defines [0 0 612 792], the page gets that array.
                if (pages.Dictionary["/MediaBox"] == null)
                {
                    PDFArray mediaBox = parent.Dictionary["/MediaBox"] as PDFArray;
                    while (parent != null && mediaBox == null)
                    {
                        parent = parent.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                        if (parent != null)
                        {
                            mediaBox = parent.Dictionary["/MediaBox"] as PDFArray;
                        }
                    }
                    if (mediaBox != null)
                    {
                        pages.Dictionary["/MediaBox"] = mediaBox;
                    }
                }

                // /CropBox and /Rotate are inherited the same way, but only when the page has its
                // own /Parent, with no fallback to root.
                parent = pages.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                if (parent != null && pages.Dictionary["/CropBox"] == null)
                {
                    PDFArray cropBox = parent.Dictionary["/CropBox"] as PDFArray;
                    while (parent != null && cropBox == null)
                    {
                        parent = parent.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                        if (parent != null)
                        {
                            cropBox = parent.Dictionary["/CropBox"] as PDFArray;
                        }
                    }
                    if (cropBox != null)
                    {
                        pages.Dictionary["/CropBox"] = cropBox;
                    }
                }

                parent = pages.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                if (parent != null && pages.Dictionary["/Rotate"] == null)
                {
                    PDFNumber rotate = parent.Dictionary["/Rotate"] as PDFNumber;
                    while (parent != null && rotate == null)
                    {
                        parent = parent.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                        if (parent != null)
                        {
                            rotate = parent.Dictionary["/Rotate"] as PDFNumber;
                        }
                    }
                    if (rotate != null)
                    {
                        pages.Dictionary["/Rotate"] = rotate;
                    }
                }
                kids.Add(pages);
                // Every page now hangs directly under root, which matches the flat /Kids array
                // built by ReadDocument.
                pages.Dictionary.SetCosObject("/Parent", root);
                pages.Dictionary.Modified = false;
            }
        }

        /// <summary>
        /// Reads the cross-reference stream at position, merges its entries into the object table,
        /// and returns whether its dictionary has /Prev.
        /// </summary>
        private bool ReadXrefStream(long position)
        {
            // The stream's extent is found by scanning to "endobj", since the offset list may not
            // yet bound this object.
            byte[] buffer = ReadBytesAt(position, false);
            PDFSecurityManager backupSecurityManager = decryptionManager;
            // Decryption is switched off while the xref stream is parsed, because xref streams are
            // not encrypted, and then restored.
            decryptionManager = null;
            PDFCosObject streamObj = LoadObject(buffer, 0, 0, false) as PDFCosObject;
            decryptionManager = backupSecurityManager;
            // The stream object is registered under its own number with the parsed object in the
            // third slot, unless the number already has an entry.
            object[] entry = (object[])pdfObjects[(int)streamObj.ObjectID];
            if (entry == null)
            {
                entry = new object[3];
                entry[2] = streamObj;
                pdfObjects[(int)streamObj.ObjectID] = entry;
            }
            string filter = streamObj.Dictionary.GetValue("/Filter", "");
            byte[] decodedBuffer = PDFIO.DecodeFilters(streamObj.Stream, filter);
            if (streamObj.Dictionary.GetObject("/DecodeParms") != null)
            {
                PDFDictionary decodedDict = null;
                PDFCosObject decodedCosObj = streamObj.Dictionary.GetObject("/DecodeParms") as PDFCosObject;
                if (decodedCosObj != null)
                {
                    decodedDict = streamObj.Dictionary;
                }
                else
                {
                    decodedDict = streamObj.Dictionary.GetObject("/DecodeParms") as PDFDictionary;
                }
                int predictor = decodedDict.GetValue("/Predictor", 0);
                int columns = decodedDict.GetValue("/Columns", 0);
                // PNG predictors add one tag byte per row, so the row count is length / (columns +
                // 1): 120 bytes with 5 columns give 20 rows.
                if (predictor > 1)
                {
                    decodedBuffer = PDFIO.UndoPredictor(decodedBuffer, predictor, 8, decodedBuffer.Length / (columns + 1), columns, 1);
                }
            }

            PDFArray w = streamObj.Dictionary.GetObject("/W") as PDFArray;
            if (w != null)
            {
                int size = streamObj.Dictionary.GetValue("/Size", 0);
                int[] wi = w.ToIntArray();
                int[] indexi = null;
                PDFArray index = streamObj.Dictionary.GetObject("/Index") as PDFArray;
                if (index != null)
                {
                    indexi = index.ToIntArray();
                }
                else
                {
                    // Without /Index the stream covers objects 0 to /Size - 1.
                    string indexStr = "[0 " + size.ToString() + "]";
                    indexi = PDFLexer.UnpackIntArray(Encoding.ASCII.GetBytes(indexStr));
                }

                ParseXrefStream(decodedBuffer, wi, indexi, size);
            }

            return ProcessTrailer(streamObj.Dictionary);
        }

        /// <summary>
        /// Reads fixed-width binary rows: the type, then two fields whose meaning depends on the
        /// type, each big-endian with the width given in /W.
        /// </summary>
        private void ParseXrefStream(byte[] data, int[] widths, int[] sections, int size)
        {
            int total = 0;
            int index;
            for (index = 0; index < widths.Length; index++)
            {
                total += widths[index];
            }
            int offset = 0;
            int objNo, objSeq;
            int fileType;
            long offsetPos;
            int seqNo;
            ArrayList offsets = new ArrayList();
            // sections holds start and count pairs, so [0 10 20 5] covers objects 0 to 9 and 20 to
            // 24, with rows in that order.
            for (int i = 0; i < sections.Length; i += 2)
            {
                index = sections[i];
                objSeq = sections[i + 1];
                for (objNo = index; objNo < index + objSeq; objNo++)
                {
                    // With /W [1 2 1] the row 01 01 F4 00 means type 1, offset 500, generation 0.
                    fileType = PDFIO.ReadBigEndian(data, offset, widths[0]);
                    offsetPos = PDFIO.ReadBigEndian(data, offset + widths[0], widths[1]);
                    seqNo = PDFIO.ReadBigEndian(data, offset + widths[0] + widths[1], widths[2]);
                    object[] xref = (object[])pdfObjects[objNo];
                    if (xref == null)
                    {
                        xref = new object[3];
                        pdfObjects[objNo] = xref;
                        // Type 2 rows store the negated object stream number with the index in
                        // slot two, which ReadObjectBytes uses to tell compressed objects from
                        // file offsets.
                        xref[0] = fileType == 2 ? -offsetPos : offsetPos;
                        xref[1] = seqNo;
                        xref[2] = null;
                        // Only rows of type 1 give real file positions, so only those join the
                        // sorted offset list used to slice objects.
                        if (fileType == 1)
                        {
                            offsets.Add(offsetPos);
                        }
                    }
                    offset += total;
                }
            }

            long[] tmp = new long[0];
            if (pdfObjects["fileOffsets"] != null)
            {
                tmp = (long[])pdfObjects["fileOffsets"];
            }
            long[] offsetsArr = (long[])(offsets.ToArray(typeof(long)));
            long[] offsetsArr2 = new long[tmp.Length + offsetsArr.Length];
            Array.Copy(tmp, 0, offsetsArr2, 0, tmp.Length);
            Array.Copy(offsetsArr, 0, offsetsArr2, tmp.Length, offsetsArr.Length);
            Array.Sort<long>(offsetsArr2);
            pdfObjects["fileOffsets"] = offsetsArr2;
            hasXrefStream = true;
            if (highestObjectNumber < size)
            {
                highestObjectNumber = size;
            }
        }

        /// <summary>
        /// Builds the decryption manager from the /Encrypt dictionary: it checks filter and
        /// algorithm, reads permissions and key size, and verifies the password as user and then as
        /// owner.
        /// </summary>
        private PDFSecurityManager CreateSecurityManager(PDFReference sourceObj, byte[] documentHash)
        {
            if (sourceObj == null)
            {
                return null;
            }
            PDFSecurityManager encryption = new PDFSecurityManager();
            encryption.IsImported = true;
            // One supplied password is tried in both roles, so the caller does not have to say
            // which password it holds.
            encryption.UserPassword = passwordBytes;
            encryption.OwnerPassword = passwordBytes;
            encryption.UnicodeUserPassword = passwordText;
            encryption.UnicodeOwnerPassword = passwordText;
            encryption.DocumentID = documentHash;

            PDFCosObject cosObj = LoadObject(sourceObj, true) as PDFCosObject;

            string filter = cosObj.Dictionary.GetValue("/Filter", "");
            // Only the standard password security handler is supported.
            if (filter != "/Standard")
            {
                throw new PDFParserException("Can not decrypt pdf file. Unknown encryption filter used.");
            }

            int sub = cosObj.Dictionary.GetValue("/V", -1);
            int rev = cosObj.Dictionary.GetValue("/R", -1);
            // Accepted /V and /R pairs are 1/2, 1/3, 2/2, 2/3, 4/4, 5/5 and 5/6; anything else is
            // rejected.
            if ((sub != 1 || rev != 2) &&
                (sub != 1 || rev != 3) &&
                (sub != 2 || rev != 3) &&
                (sub != 2 || rev != 2) &&
                (sub != 5 || rev != 5) &&
                (sub != 5 || rev != 6) &&
                (sub != 4 || rev != 4)
                )
            {
                throw new PDFParserException("Can not decrypt pdf file. Unknown encryption algorithm used.");
            }
            
            encryption.SourceRevision = rev;
            // /P is read as a number and cast to long, so negative values keep their bits in two's
            // complement.
            encryption.ImportedPermissions = (long)cosObj.Dictionary.GetValue("/P", -1d);
            int length = cosObj.Dictionary.GetValue("/Length", -1);
            byte[] u = cosObj.Dictionary.GetValue("/U", (byte[])null);
            if (u == null)
            {
                throw new PDFParserException("Can not decrypt pdf file. /U key does not exist.");
            }

            byte[] o = cosObj.Dictionary.GetValue("/O", (byte[])null);

            // For crypt filter versions, the filter named by /StmF decides the cipher: /AESV2 or
            // /AESV3 means AES, any other method RC4.
            if ((sub == 4 && rev == 4) || (sub == 5 && rev >= 5))
            {
                //Aes: encryption
                string stmF = cosObj.Dictionary.GetValue("/StmF", "");
                PDFDictionary cfDict = cosObj.Dictionary.GetObject("/CF") as PDFDictionary;
                if (cfDict != null)
                {
                    PDFDictionary stdDict = cfDict.GetObject(stmF) as PDFDictionary;
                    if (stdDict != null)
                    {
                        string cfm = stdDict.GetValue("/CFM", "");
                        if (cfm == "/AESV2" || cfm == "/AESV3")
                        {
                            encryption.EncryptionAlgorithm = EncryptionAlgorithm.Aes;
                        }
                        else
                        {
                            encryption.EncryptionAlgorithm = EncryptionAlgorithm.RC4;
                        }
                    }
                }
                //Check if metadata stream is encrypted:
                encryption.EncryptMetadata = cosObj.Dictionary.GetValue("/EncryptMetadata", true);
            }

            //Permissions
            encryption.AllowPrint = (encryption.ImportedPermissions & 0x0004) == 0x0004;
            // These are the standard permission bits of /P; with /P -44 the print and copy bits
            // are set but modify and annotation bits are not.
            encryption.FullQualityPrint = (encryption.ImportedPermissions & 0x0800) == 0x0800;
            encryption.AllowModifyDocument = (encryption.ImportedPermissions & 0x0008) == 0x0008;
            encryption.AllowExtractContent = (encryption.ImportedPermissions & 0x0010) == 0x0010;
            encryption.AllowInteractiveEdit = (encryption.ImportedPermissions & 0x0020) == 0x0020;
            encryption.AllowFormsFill = (encryption.ImportedPermissions & 0x0100) == 0x0100;
            encryption.AllowAccessibilityExtractContent = (encryption.ImportedPermissions & 0x0200) == 0x0200;
            encryption.AllowAssembleDocument = (encryption.ImportedPermissions & 0x0400) == 0x0400;

            // Version 1 always uses 40-bit keys; otherwise /Length picks 40, 128 or 256 bits, and
            // any other value leaves the key size unchanged.
            if (sub == 1)
            {
                encryption.KeySize = EncryptionKeySize.Use40BitKey;
            }
            else
            {
                switch (length)
                {
                    case 40:
                        encryption.KeySize = EncryptionKeySize.Use40BitKey;
                        break;
                    case 128:
                        encryption.KeySize = EncryptionKeySize.Use128BitKey;
                        break;
                    case 256:
                        encryption.KeySize = EncryptionKeySize.Use256BitKey;
                        break;
                }
            }

            // A failed user check falls back to the owner check; failing both raises
            // PDFInvalidPasswordException.
            bool isUser = encryption.CheckUserPassword(u, o);
            if (!isUser)
            {
                bool isOwner = encryption.CheckOwnerPassword(u, o);
                if (!isOwner)
                {
                    throw new PDFInvalidPasswordException("Can not decrypt pdf file. Invalid password.");
                }
            }

            // 256-bit files derive the file key from /UE or /OE and check /Perms, with isUser
            // choosing which wrapped key applies.
            if (encryption.KeySize == EncryptionKeySize.Use256BitKey)
            {
                byte[] ue = cosObj.Dictionary.GetValue("/UE", (byte[])null);
                byte[] oe = cosObj.Dictionary.GetValue("/OE", (byte[])null);
                byte[] perms = cosObj.Dictionary.GetValue("/Perms", (byte[])null);
                encryption.ComputeFileKey(isUser, u, ue, o, oe, perms);
            }
            return encryption;
        }
        /// <summary>
        /// Returns a detached copy of the page at index, with merged resources, resolved content
        /// and loaded annotations, ready to be placed in another document.
        /// </summary>
        internal PDFCosObject GetPage(int index)
        {
            PDFDictionary nodePageDict = catalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);
            PDFArray kids = nodePageDict.GetValue("/Kids", (PDFArray)null);
            PDFCosObject cosPage = kids.cosObjectItem(index);
            long sourceObjId = cosPage.SourceObjectID;
            // The page dictionary is copied and /Parent removed, so the copy does not bring the
            // source tree with it.
            PDFDictionary page = cosPage.Dictionary.CopyObject() as PDFDictionary;
            page.RemoveObject("/Parent");

            PDFDictionary parentResources = null;
            // When unused resources are removed, each content stream is parsed for the resource
            // names it uses, and the merged result acts as the filter in MergePageResources.
            if (removeUnusedResources)
            {
                parentResources = new PDFDictionary();
                ResolveEntry(page, "/Contents");
                PDFArray contents = page.GetValue("/Contents", (PDFArray)null);
                if (contents == null)
                {
                    contents = new PDFArray();
                    // A single content stream is placed in a temporary array so both /Contents
                    // forms go through the same loop.
                    PDFCosObject singleContent = page.GetValue("/Contents", (PDFCosObject)null);
                    if (singleContent != null)
                    {
                        contents.Add(singleContent);
                    }
                }
                for (int i = 0; i < contents.Length; i++)
                {
                    PDFCosObject content = contents[i] as PDFCosObject;
                    PDFContentParser contentStream = new PDFContentParser(content.DecodedStream, page.GetValue("/Resources", (PDFDictionary)null));
                    PDFDictionary resources = contentStream.GetUsedResources();
                    contentStream.Dispose();
                    parentResources = PDFResourceMerger.MergeResources(parentResources, resources);
                }
            }
            MergePageResources(page, parentResources);

            cosPage = new PDFCosObject(page);
            cosPage.SourceObjectID = sourceObjId;
            // The copy is cached under the page's source number, so later references to that page
            // number resolve to it.
            loadedObjects[(int)sourceObjId] = cosPage;

            PDFArray annots = page.GetValue("/Annots", (PDFArray)null);
            // Annotations are detached so that resolving the page does not follow them;
            // LoadAnnotations handles them separately.
            page.RemoveObject("/Annots");
            if (!pageContentLoaded)
            {
                ResolveDictionary(page);
            }
          
            if (annots != null)
            {
                LoadAnnotations(annots);
                page["/Annots"] = annots;
            }

            // ObjectID -1 and ResetObjectIDs clear the numbers, so the page and its objects are
            // numbered afresh when saved.
            cosPage.ObjectID = -1;
            cosPage.ResetObjectIDs();
            return cosPage;
        }

        /// <summary>
        /// Loads each annotation in place: references become cos objects, and each annotation
        /// dictionary is resolved except for a Link's /Dest array.
        /// </summary>
        private void LoadAnnotations(PDFArray annots)
        {
            for (int i = 0; i < annots.Length; i++)
            {
                PDFDictionary annot = annots.dictItem(i);
                if (annot == null)
                {
                    PDFReference refObj = annots[i] as PDFReference;
                    if (refObj != null)
                    {
                        PDFCosObject cosObj = ReadObject(refObj, false) as PDFCosObject;
                        annots[i] = cosObj;
                        annot = cosObj.Dictionary;
                    }
                }
                string subtype = annot.GetValue("/Subtype", "");
                if (subtype == "/Link")
                {
                    PDFArray dest = annot.GetValue("/Dest", (PDFArray)null);
                    // /Dest is set aside during resolution so its page reference stays a reference
                    // instead of loading the target page with all it reaches.
                    annot.RemoveObject("/Dest");
                    PDFDictionary a = annot.GetValue("/A", (PDFDictionary)null);
                    if (a == null)
                    {
                        PDFReference aObj = annot["/A"] as PDFReference;
                        if (aObj != null)
                        {
                            PDFCosObject aCosObj = ReadObject(aObj, false) as PDFCosObject;
                            if (aCosObj != null)
                            {
                                annot["/A"] = aCosObj;
                            }
                        }
                    }
                    ResolveDictionary(annot);
                    if (dest != null)
                    {
                        annot["/Dest"] = dest;
                    }
                }
                else
                {
                    ResolveDictionary(annot);
                }
            }
        }

        /// <summary>
        /// Resolves only the listed keys of the page at pageIndex and returns the shared page
        /// object itself, not a copy.
        /// </summary>
        internal PDFCosObject GetPage(int pageIndex, string[] keysToLoad)
        {
            PDFDictionary nodePageDict = catalog.Dictionary.GetValue("/Pages", (PDFDictionary)null);
            PDFArray array = nodePageDict.GetValue("/Kids", (PDFArray)null);
            PDFCosObject page = array.cosObjectItem(pageIndex);
            string[] keys = page.Dictionary.Keys;
            foreach (string key in keys)
            {
                if (Array.IndexOf<string>(keysToLoad, key) != -1)
                {
                    ResolveEntry(page.Dictionary, key);
                }
            }
            // The entire object cache is dropped after each call, so later loads parse objects
            // again from the file.
            loadedObjects.Clear();
            return page;
        }
    }
}
