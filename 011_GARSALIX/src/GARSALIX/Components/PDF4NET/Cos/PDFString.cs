using System;
using System.Collections;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET.Security;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Cos
{
 /// <summary>
 /// Holds a non-empty text value that is written to the output exactly as given, with no escaping
 /// or encryption.
 /// </summary>
 internal class PDFStringAsData : PDFObject
 {
 private string text;

 internal PDFStringAsData()
 {}

 internal PDFStringAsData(string value)
 {
 Value = value;
 }

 internal string Value
 {
 get { return text; }
 set
 {
 // Rejects null and empty so that ToString and the length calculation never see a null text.
 if (value == null || value.Length == 0)
 {
 throw new InvalidPDFValueException("Value property cannot be null or empty.");
 }

 text = value;
 }
 }

 public override string ToString()
 {
 return text;
 }

 internal override long ComputeLength(Dictionary<PDFObject, bool> objectsTable)
 {
 // The written length equals the character count because the text is emitted unchanged.
 return text.Length;
 }

 internal override void WriteObject(PDFWriterContext writer, PDFSecurityManager securityManager, long objectIndex)
 {
 WriteValueToStream(writer.DestinationStream, ToString());
 }

 protected internal override PDFObject CloneObject(Hashtable cloningCache)
 {
 return new PDFStringAsData{ Value = Value };
 }

 protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
 {
 PDFStringAsData other = objectToMatch as PDFStringAsData;
 if (other == null)
 {
 return false;
 }
 return other.Value == Value;
 }
 }

 /// <summary>
 /// Represents a PDF string (simple object in PDF).
 /// </summary>
 public class PDFString : PDFObject
 {
 private string text;
 private byte[] binary;

 /// <summary>
 /// Initializes a new instance of the <see cref="PDFString"/> class.
 /// </summary>
 public PDFString()
 { }

 /// <summary>
 /// Initializes a new instance of the <see cref="PDFString"/> class.
 /// </summary>
 /// <param name="value">The value of this PDF string.</param>
 public PDFString(string value)
 {
 text = value;
 }

 /// <summary>
 /// Initializes a new instance of the <see cref="PDFString"/> class.
 /// </summary>
 /// <param name="binaryValue">The binary value of this PDF string.</param>
 internal PDFString(byte[] binaryValue)
 {
 binary = binaryValue;
 }

 /// <summary>
 /// Gets or sets the value of this PDF string.
 /// </summary>
 /// <value>The value of this PDF string.</value>
 public string Value
 {
 get { return text; }
 set
 {
 text = value;
 binary = null;
 }
 }

 /// <summary>
 /// Gets or sets the binary value of this PDF string.
 /// </summary>
 /// <value>The binary value of this PDF string.</value>
 internal byte[] BinaryValue
 {
 get { return binary; }
 set { binary = value; }
 }

 /// <summary>
 /// Gets the value of this PDF string.
 /// </summary>
 /// <returns>A string that represents the value of this PDF string.</returns>
 public override string ToString()
 {
 return text;
 }

 /// <summary>
 /// Calculates the length of a string containing the value of this PDF string in PDF format.
 /// </summary>
 /// <param name="objectsTable">Cached values for the length of already calculated indirect objects.</param>
 /// <returns>The length of the string containing the value of this PDF string in PDF format.</returns>
 internal override long ComputeLength(Dictionary<PDFObject, bool> objectsTable)
 {
 // The binary value takes priority over the text when both are set, so the length must come from
 // the same bytes that get written.
 byte[] bytes = GARSALIX.Components.PDF4NET.PDFStringHelper.TextToBytes(text);
 if (binary != null)
 {
 bytes = binary;
 }
 return bytes.Length;
 }

 /// <summary>
 /// Writes the value of this PDF string in PDF format.
 /// </summary>
 /// <param name="writer">The writer whose destination stream receives this PDF string.</param>
 /// <param name="securityManager">Security handler used to encrypt the objects.</param>
 /// <param name="objectIndex">The index of the current object being written.</param>
 internal override void WriteObject(PDFWriterContext writer, PDFSecurityManager securityManager, long objectIndex)
 {
 byte[] data = GARSALIX.Components.PDF4NET.PDFStringHelper.TextToBytes(text);
 if (binary != null)
 {
 data = binary;
 }
 // Encryption happens before escaping, so the escape rules apply to the encrypted bytes. The
 // length reported above is the unencrypted, unescaped byte count and can differ from what is
 // actually written.
 data = GARSALIX.Components.PDF4NET.PDFIO.EncryptData(securityManager, (int)(objectIndex), 0, data);
 writer.DestinationStream.WriteByte((byte)'(');
 // Line feed, carriage return, tab, backspace and form feed become two-character escapes.
 // Backslash and both parentheses are escaped so that an unbalanced ")" cannot end the string
 // early. Every other byte is copied unchanged.
 for (int i = 0; i < data.Length; i++)
 {
 if (data[i] == 10)
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'n'); continue;
 }
 if (data[i] == 13)
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'r'); continue;
 }
 if (data[i] == 9)
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'t'); continue;
 }
 if (data[i] == 8)
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'b'); continue;
 }
 if (data[i] == 12)
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'f'); continue;
 }
 if (data[i] == '\\')
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'\\'); continue;
 }
 if (data[i] == '(')
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)'('); continue;
 }
 if (data[i] == ')')
 {
 writer.DestinationStream.WriteByte((byte)'\\'); writer.DestinationStream.WriteByte((byte)')'); continue;
 }

 writer.DestinationStream.WriteByte(data[i]);
 }
 writer.DestinationStream.WriteByte((byte)')');
 }

 protected internal override PDFObject CloneObject(Hashtable cloningCache)
 {
 PDFString clone = new PDFString();
 // Setting Value clears the binary value, so the text is assigned before the binary copy is made.
 clone.Value = Value;
 if (BinaryValue != null)
 {
 byte[] copy = new byte[BinaryValue.Length];
 Array.Copy(BinaryValue, copy, copy.Length);
 clone.BinaryValue = copy;
 }
 return clone;
 }

 protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
 {
 PDFString other = objectToMatch as PDFString;
 if (other == null)
 {
 return false;
 }
 // Both the text values and the binary values are compared.
 return other.Value == Value && GARSALIX.Components.PDF4NET.PDFIO.ArraysEqual(other.BinaryValue, BinaryValue);
 }

 internal override PDFObject CopyObject()
 {
 return new PDFString(text) { BinaryValue = binary };
 }
 }
}
