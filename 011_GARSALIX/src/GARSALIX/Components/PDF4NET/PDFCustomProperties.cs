using System;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
 /// <summary>
 /// Represents custom properties associated with the PDF document.
 /// </summary>
 /// <remarks>
 /// Custom properties are a special case of the document information dictionary.
 /// The same name/value pairs may appear in the
 /// custom properties dictionary as in the document information dictionary, but in
 /// addition, arbitrary names may be used.</remarks>
 public class PDFCustomProperties
 {
 private PDFDictionary dictionary;
 private string[] builtins;

 internal PDFCustomProperties(PDFDictionary propertiesDictionary, string[] builtinProperties)
 {
 dictionary = propertiesDictionary;
 builtins = builtinProperties;
 }

 /// <summary>
 /// Gets or sets a custom property.
 /// </summary>
 /// <param name="propertyName">The name of the custom property.</param>
 public string this[string propertyName]
 {
 get
 {
 // Names are passed through an encoding step and given a leading "/" to form the dictionary key. A
 // missing property reads as null.
 propertyName = "/" + PDFIO.EscapeName(propertyName);
 return dictionary.GetValue(propertyName, (string)null);
 }
 set
 {
 if (string.IsNullOrEmpty(propertyName))
 {
 throw new ArgumentNullException("propertyName", "propertyName cannot be null or empty.");
 }

 // The built-in check uses the raw name before encoding, whereas Properties compares keys after
 // only stripping the slash.
 if (Array.IndexOf(builtins, propertyName) >= 0)
 {
 throw new ArgumentException("Property \"" + propertyName + "\" cannot be set because it is a builtin property.", "propertyName");
 }

 propertyName = "/" + PDFIO.EscapeName(propertyName);
 // Assigning null deletes the property instead of storing an empty value.
 if (value != null)
 {
 dictionary.SetString(propertyName, value);
 }
 else
 {
 dictionary.RemoveObject(propertyName);
 }
 }
 }

 /// <summary>
 /// Get a list of custom properties available in the PDF document.
 /// </summary>
 /// <value>A list of custom properties names available in the PDF document.</value>
 public string[] Properties
 {
 get
 {
 List<string> properties = new List<string>();

 string[] propNames = dictionary.Keys;
 foreach (string propName in propNames)
 {
 // Drops the leading "/" of each key so that names can be compared with the built-in list.
 string prop = propName.Substring(1);
 if (Array.IndexOf(builtins, prop) < 0)
 {
 properties.Add(prop);
 }
 }
 return properties.ToArray();
 }
 }

 /// <summary>
 /// Gets the count of the custom properties available in the document.
 /// </summary>
 /// <value>The count of the custom properties available in the document.</value>
 public int Count
 {
 get
 {
 int count = 0;

 string[] propNames = dictionary.Keys;
 foreach (string propName in propNames)
 {
 string prop = propName.Substring(1);
 if (Array.IndexOf(builtins, prop) < 0)
 {
 count++;
 }
 }

 return count;
 }
 }
 }
}
