using System.Collections;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Cos
{
 /// <summary>
 /// Maps string keys to raw byte arrays; a missing key reads back as null.
 /// </summary>
 internal class pdf4net_symbol011
 {
 private Hashtable table;

 public pdf4net_symbol011()
 {
 table = new Hashtable();
 }

 public Hashtable Keys
 {
 get { return table; }
 }

 public byte[] this[string key]
 {
 get { return (byte[])table[key]; }
 set { table[key] = value; }
 }
 }
}
