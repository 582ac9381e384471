/*
 * Maps string keys to byte arrays in one Hashtable, which Keys returns directly rather than
 * copying.
 */
using System.Collections;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Cos
{
 internal class PDFDictionaryTokens
 {
 private Hashtable table;

 public PDFDictionaryTokens()
 {
 table = new Hashtable();
 }

 public Hashtable Keys
 {
 get { return table; }
 }

 public byte[] this[string key]
 {
 // A missing key yields null, because Hashtable returns null and null casts to byte[].
 get { return (byte[])table[key]; }
 set { table[key] = value; }
 }
 }
}
