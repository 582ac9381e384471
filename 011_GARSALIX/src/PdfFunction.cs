/*
 * Builds a PDF function dictionary, optionally with a stream, and writes it as an indirect object.
 * SaveObject first saves every child function in Functions and then this object, so each child's
 * ObjectID is available for the /Functions array. SaveReferenceTable visits the children in that
 * same order. Optional keys use -1 or an empty string as the "not set" marker and are then
 * omitted. String values are written verbatim, so they must already be in PDF syntax such as "[0
 * 1]".
 */
using System;
using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.PDFFile;

/// <summary>
/// PDF function dictionary
/// </summary>
internal class PdfFunction : PDFImportedObject
{
   private byte[] streamData = null;
   private string filter = "";
   private int functionType = -1;
   private string domain = "";
   private string range = "";
   private string size = "";
   private int bitsPerSample = -1;
   private int order = -1;
   private string encode = "";
   private string decode = "";
   private string c0 = "";
   private string c1 = "";
   /// <summary>
   /// A value of exactly -1 counts as unset and suppresses /N, so -1 itself can never be written.
   /// </summary>
   private float n = -1;
   /// <summary>
   /// Must hold only PdfFunction items; each one is cast on save, and any other type throws
   /// InvalidCastException.
   /// </summary>
   private System.Collections.ArrayList functions = null;
   private string bounds = "";

   public PdfFunction()
   {
   }
   public byte[] StreamData { get { return streamData; } set { streamData = value; } }
   public string Filter { get { return filter; } set { filter = value; } }
   public int FunctionType { get { return functionType; } set { functionType = value; } }
   public string Domain { get { return domain; } set { domain = value; } }
   public string Range { get { return range; } set { range = value; } }
   public string Size { get { return size; } set { size = value; } }
   public int BitsPerSample { get { return bitsPerSample; } set { bitsPerSample = value; } }
   public int Order { get { return order; } set { order = value; } }
   public string Encode { get { return encode; } set { encode = value; } }
   public string Decode { get { return decode; } set { decode = value; } }
   public string C0 { get { return c0; } set { c0 = value; } }
   public string C1 { get { return c1; } set { c1 = value; } }
   public float N { get { return n; } set { n = value; } }
   public System.Collections.ArrayList Functions { get { return functions; } set { functions = value; } }
   public string Bounds { get { return bounds; } set { bounds = value; } }

   /// <summary>
   /// Writes PDFObject to given stream
   /// </summary>
   /// <param name="outputStream">Stream to write to</param>
   /// <param name="objID">Number of virtual objects created</param>
   internal override void SaveObject(Stream outputStream, ref int objID)
   {
      // Returns without writing when this object is already marked saved for this same stream; a
      // different stream gets a full write.
      if (isObjectSaved && lastSaveObjectStream == outputStream)
         return;

      if (functions != null)
      {
         for (int i = 0; i < functions.Count; i++)
         {
            PdfFunction pdfPDISectionResources = (PdfFunction)functions[i];
            // Each child gets this object's document before saving, because the save reads
            // document.SecurityManager for encryption.
            pdfPDISectionResources.Document = document;
            pdfPDISectionResources.SaveObject(outputStream, ref objID);
         }
      }


      base.SaveObject(outputStream, ref objID);

      StringBuilder sb = new StringBuilder();
      // /Domain is always emitted, even when empty, unlike the optional keys below.
      sb.AppendFormat("{0} 0 obj\n<<\n/FunctionType {1}\n/Domain {2}\n",
         objectID,
         functionType,
         domain
         );
      if (range != "") sb.AppendFormat("/Range {0}\n", range);
      if (size != "") sb.AppendFormat("/Size {0}\n", size);
      if (bitsPerSample != -1) sb.AppendFormat("/BitsPerSample {0}\n", bitsPerSample);
      if (order != -1) sb.AppendFormat("/Order {0}\n", order);
      if (encode != "") sb.AppendFormat("/Encode {0}\n", encode);
      if (decode != "") sb.AppendFormat("/Decode {0}\n", decode);
      // Invariant culture keeps the decimal point a period: N = 0.5 becomes "/N 0.5" even where
      // the current culture would print "0,5".
      if (n != -1) sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "/N {0}\n", n);
      if (c0 != "") sb.AppendFormat("/C0 {0}\n", c0);
      if (c1 != "") sb.AppendFormat("/C1 {0}\n", c1);
      if (functions != null)
      {
         sb.Append("/Functions [");
         for (int i = 0; i < functions.Count; i++)
         {
            PdfFunction pdfPDISectionResources = (PdfFunction)functions[i];
            // Each child's ObjectID becomes an indirect reference; children with IDs 7 and 8 give
            // "/Functions [7 0 R 8 0 R ]".
            sb.AppendFormat("{0} 0 R ", pdfPDISectionResources.ObjectID);
         }
         sb.Append("]\n");
      }
      if (bounds != "") sb.AppendFormat("/Bounds {0}\n", bounds);
      if (filter != "") sb.AppendFormat("/Filter {0}\n", filter);
      // The object number and generation 0 are passed so the encryption is tied to this object;
      // /Length is the size of the encrypted bytes that are written.
      byte[] data = GARSALIX.Components.PDF4NET.PDFIO.EncryptData(document.SecurityManager, (int)objectID, 0, streamData);
      if (data != null) sb.AppendFormat("/Length {0}\n", data.Length);
      sb.Append(streamData != null ? ">>\nstream\n" : ">>\n");
      writeStringToStream(outputStream, sb.ToString());
      // Without stream data, the object is written as a plain dictionary with no stream and
      // endstream keywords.
      if (streamData != null)
      {
         outputStream.Write(data, 0, data.Length);
      }
      writeStringToStream(outputStream, streamData != null ? "\nendstream\nendobj\n" : "endobj\n");
   }

   /// <summary>
   /// Writes the cross-reference entries of the child functions and then of this object.
   /// </summary>
   internal override void SaveReferenceTable(Stream outputStream)
   {
      if (functions != null)
      {
         // Children's cross-reference entries come before this object's, matching the order in
         // which SaveObject wrote the objects.
         for (int i = 0; i < functions.Count; i++)
         {
            PdfFunction pdfPDISectionResources = (PdfFunction)functions[i];
            pdfPDISectionResources.SaveReferenceTable(outputStream);
         }
      }
      base.SaveReferenceTable(outputStream);
   }
}
