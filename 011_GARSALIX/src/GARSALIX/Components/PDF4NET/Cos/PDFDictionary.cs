/*
 * Stores a PDF dictionary as entries keyed by the byte form of names like "/Type". It offers typed
 * getters that fall back to a default, and setters that validate the key, reuse an existing value
 * object of the right type and raise a modified flag. That flag is read back through nested
 * dictionaries and arrays, and SetModified pushes it down into them. Cloning, structural matching,
 * length estimation and writing all walk the same entry table, a byte-keyed collection with a
 * string indexer. A signature variant records where its /ByteRange and /Contents values land in
 * the output, and a catalog indirect object visits /Pages before its other keys in each of its
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using GARSALIX.Components.PDF4NET.Security;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// Represents PDF dictionary object
    /// </summary>
    public class PDFDictionary : PDFObject
    {
        #region Private Members
        /// <summary>
        /// Indicates whether the dictionary was modified or not
        /// </summary>
        private bool isDictionaryModified;

        /// <summary>
        /// maps the dictionary keys to their values in the fashion: byte[key] =&gt; PDFObject(value).
        /// </summary>
        private PDFDictionaryCollection dictionary;

        #endregion
        #region Ctor

        public PDFDictionary()
        {
            //The DictionaryKeyComparer compares the keys by their byte content
            this.dictionary = new PDFDictionaryCollection(new DictionaryKeyComparer());

            // A new dictionary starts out flagged as modified, so it counts as changed until
            // SetModified(false) or the Modified setter clears the flag.
            this.isDictionaryModified = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the object was modified or not.
        /// </summary>
        /// <value><c>true</c> if modified; otherwise, <c>false</c>.</value>
        internal bool Modified
        {
            // Returns true if this dictionary's own flag is set or, searching depth first, any
            // nested dictionary or array reports Modified. Entries of other types, including
            // indirect objects, are not examined. Example: an unflagged dictionary holding a
            // flagged array returns true.
            get
            {
                if (this.isDictionaryModified)
                    return this.isDictionaryModified;

                //we need to look deeper into the dictionary and its sub elements
                //to see if any of them signals the modification
                foreach (KeyValuePair<byte[], PDFObject> entry in dictionary)
                {
                    PDFDictionary subDictionary = entry.Value as PDFDictionary;
                    if (subDictionary != null)
                    {
                        if (subDictionary.Modified) //has any sub dictionary modifications
                            return subDictionary.Modified;

                        continue;
                    }

                    PDFArray subArray = entry.Value as PDFArray;
                    if (subArray != null)
                    {
                        //if any sub entry signals the modification - return it
                        if(subArray.Modified)
                            return subArray.Modified;
                    }
                }

                // there wasn't any modification in the current dictionary or in its entries
                return false;
            }
            // Sets only this dictionary's own flag and leaves nested entries untouched, unlike
            // SetModified. Setting false here can therefore still leave Modified true while a
            // child is flagged.
            set
            {
                this.isDictionaryModified = value;
            }
        }

        /// <summary>
        /// Gets the number of entries.
        /// </summary>
        /// <value>The number of entries.</value>
        public int Count
        {
            get
            {
                return dictionary.Count;
            }
        }

        /// <summary>
        /// Gets the object value corresponding to the specified key.
        /// </summary>
        /// <value>The object.</value>
        public PDFObject this[string key]
        {
            // Returns null for a missing key rather than throwing, and the key is not validated on
            // reads.
            get
            {
                return GetObject(key);
            }
            // Assigning null removes the entry and a non-null value goes through SetObject; both
            // paths validate the key, so this["Type"] throws InvalidPDFValueException either way.
            set
            {
                if (value != null)
                {
                    SetObject(key, value);
                }
                else
                {
                    RemoveObject(key);
                }
            }
        }

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public string[] Keys
        {
            // Builds a fresh array on each call by decoding every byte key with PDFEncoding, in
            // the entry table's enumeration order. Callers may reorder the result, as the catalog
            // passes do, without affecting the dictionary.
            get 
            {
                string[] keys = new string[this.Count];

                int i = 0;
                foreach (byte[] key in this.dictionary.Keys)
                {
                    keys[i] = PDFEncoding.BytesToString(key);
                    ++i;
                }

                return keys;
            }
        }
        #endregion

        #region string ToString()
        /// <summary>
        /// Produces one entry per line between &lt;&lt; and &gt;&gt;. An indirect value prints as
        /// its object number with generation 0 and R, for example "/Pages 3 0 R"; any other value
        /// prints through its own ToString.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<<\n");

            foreach (KeyValuePair<byte[], PDFObject> entry in this.dictionary)
            {
                //cosobjects reference other objects. We need to write exactly
                //indirect references to them instead of writing the dictionary again
                PDFCosObject cosEntry = entry.Value as PDFCosObject;
                if (cosEntry != null)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} 0 R\n", PDFEncoding.BytesToString(entry.Key), cosEntry.ObjectID);
                }
                else
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}\n", PDFEncoding.BytesToString(entry.Key), entry.Value);
                }
            }

            sb.Append(">>");

            return sb.ToString();
        }
        #endregion

        #region Set Modified
        /// <summary>
        /// Sets the flag here and recursively on every directly nested dictionary and array,
        /// leaving indirect objects and other values alone. SetModified(false) therefore clears the
        /// whole tree that the Modified getter inspects.
        /// </summary>
        internal void SetModified(bool isModified)
        {
            this.isDictionaryModified = isModified;

            //propagate the flag to the sub dictionaries and sub arrays
            foreach (KeyValuePair<byte[], PDFObject> entry in dictionary)
            {
                PDFDictionary subDictionary = entry.Value as PDFDictionary;
                if (subDictionary != null)
                {
                    subDictionary.SetModified(isModified);
                }
                else
                {
                    PDFArray subArray = entry.Value as PDFArray;
                    if (subArray != null)
                    {
                        subArray.SetModified(isModified);
                    }
                }
            }
        }
        #endregion

        #region Clone

        /// <summary>
        /// Fills a new dictionary by calling CopyObject on each value and storing the result
        /// through SetObject, so the copy has the same keys and is flagged modified.
        /// </summary>
        internal override PDFObject CopyObject()
        {
            PDFDictionary clonedDic = new PDFDictionary();

            string[] dicKeys = this.Keys;
            foreach (string key in dicKeys)
            {
                // Each key comes from Keys and is valid, so SetObject's key check passes.
                clonedDic.SetObject(key, this[key].CopyObject());
            }

            return clonedDic;
        }

        /// <summary>
        /// Works like CopyObject but hands the same cloningCache to every value's CloneObject, so
        /// the whole cloning pass shares one cache.
        /// </summary>
        protected internal override PDFObject CloneObject(Hashtable cloningCache)
        {
            PDFDictionary clonedDic = new PDFDictionary();

            string[] dicKeys = this.Keys;
            foreach (string key in dicKeys)
            {
                PDFObject obj = GetObject(key);
                clonedDic.SetObject(key, obj.CloneObject(cloningCache));
            }

            return clonedDic;
        }

        /// <summary>
        /// Clones recursively but keeps values shared under keys listed in noCloneKeys: those are
        /// put into the copy by reference. Matching is exact and case-sensitive. The same list
        /// applies at every nesting level, for direct dictionaries and, through CloneCosObject, for
        /// indirect objects; other values fall back to CloneObject. Example: with {"/Parent"}, a
        /// /Parent entry in any nested dictionary still points at the original object, while
        /// /Resources is cloned.
        /// </summary>
        protected internal PDFDictionary CloneDictionary(Hashtable cloningCache, string[] noCloneKeys)
        {
            PDFDictionary clonedDic = new PDFDictionary();

            string[] dicKeys = this.Keys;
            foreach (string key in dicKeys)
            {
                PDFObject obj = GetObject(key);

                //if the current key name is on the pattern list of keys that should not be cloned
                //add the object reference and move to next
                if (Array.IndexOf<string>(noCloneKeys, key) == -1)
                {
                    PDFDictionary dic = obj as PDFDictionary;
                    if (dic != null)
                    {
                        clonedDic.SetObject(key, dic.CloneDictionary(cloningCache, noCloneKeys));
                    }
                    else
                    {
                        PDFCosObject cosObj = obj as PDFCosObject;

                        if (cosObj != null)
                        {
                            clonedDic.SetObject(key, cosObj.CloneCosObject(cloningCache, noCloneKeys));
                        }
                        else
                        {
                            clonedDic.SetObject(key, obj.CloneObject(cloningCache));
                        }
                    }
                }
                else
                {
                    // The indexer routes this non-null value through SetObject, so the shared
                    // object is stored as is and the copy is flagged modified.
                    clonedDic[key] = obj;
                }
            }

            return clonedDic;
        }
        #endregion

        #region IsLogicalMatch

        /// <summary>
        /// Compares structure rather than identity. The other object must be a dictionary with the
        /// same entry count, and every key here must be present there with a value that matches
        /// through that value's own IsLogicalMatch. Equal counts plus every key found means both
        /// key sets are identical.
        /// </summary>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFDictionary dicObject = objectToMatch as PDFDictionary;
            if (dicObject == null)
            {
                //compared object is not a dictionary
                return false;
            }

            if (dicObject.Count != dictionary.Count)
                return false;

            string[] keys = this.Keys;
            foreach (string key in keys)
            {
                PDFObject obj = dicObject.GetObject(key);

                if (obj == null)
                {
                    //compared object doesn't contain the current key
                    return false;
                }

                PDFObject currentObj = this.GetObject(key);
                if (currentObj.IsLogicalMatch(obj) == false)
                {
                    //the object at the current key is not matching the compared object key value
                    return false;
                }
            }

            //all values and keys are matching
            return true;
        }

        #endregion

        #region Legth Estimation
        /// <summary>
        /// Estimates the size of the entries. Each entry adds its key length, one separator byte,
        /// the value's estimate and one newline byte; for example "/Type" holding the name "/Page"
        /// adds 5 + 1 + 5 + 1 = 12. The &lt;&lt; and &gt;&gt; delimiters are not counted.
        /// </summary>
        internal override long ComputeLength(Dictionary<PDFObject, bool> visitedDicObjects)
        {
            long estimatedLegth = 0;

            if (!visitedDicObjects.ContainsKey(this))
            {
                // Marking before visiting the entries means a dictionary reached again, shared or
                // through a cycle, adds 0 instead of recursing.
                visitedDicObjects[this] = true;

                string[] keys = Keys;
                foreach (string key in keys)
                {
                    estimatedLegth += (key.Length + 1) + this[key].ComputeLength(visitedDicObjects) + 1;
                }
            }

            return estimatedLegth;
        }
        #endregion

        #region Write Pdf Object

        /// <summary>
        /// Writes entries in the entry table's enumeration order. An indirect value becomes a
        /// reference with generation 0; any other value follows a single space and writes itself,
        /// receiving the same security manager and parent object id.
        /// </summary>
        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            WriteValueToStream(saveOptions.DestinationStream, "<<\n");

            foreach (KeyValuePair<byte[], PDFObject> entry in this.dictionary)
            {
                PDFCosObject cosEntry = entry.Value as PDFCosObject;
                if (cosEntry != null)
                {
                    // Keys are written from their stored bytes rather than re-encoded from text,
                    // so they reach the output byte for byte.
                    saveOptions.DestinationStream.Write(entry.Key, 0, entry.Key.Length);
                    WriteValueToStream(saveOptions.DestinationStream, string.Format(CultureInfo.InvariantCulture, " {0} 0 R\n", cosEntry.ObjectID));
                }
                else
                {
                    saveOptions.DestinationStream.Write(entry.Key, 0, entry.Key.Length);
                    saveOptions.DestinationStream.WriteByte((byte)' ');
                    entry.Value.WriteObject(saveOptions, securityManager, parentObjID);
                    WriteValueToStream(saveOptions.DestinationStream, "\n");
                }
            }

            WriteValueToStream(saveOptions.DestinationStream, ">>");
        }
        #endregion

        #region ValidateKeyName
        /// <summary>
        /// Accepts only a name of at least two characters starting with /. "/Type" passes, while
        /// null, "", "Type" and "/" throw InvalidPDFValueException. No other characters are
        /// checked. Every setter and RemoveObject call this first.
        /// </summary>
        private void ValidateKeyName(string key)
        {
            if (key == null || key.Length == 0)
                throw new InvalidPDFValueException("Dictionary key cannot be null or empty.");
            if (!key.StartsWith("/") || key.Length == 1)
                throw new InvalidPDFValueException("Dictionary key must start with /.");
        }
        #endregion

        #region Release
        /// <summary>
        /// Releases each value before emptying the table, so Count is 0 afterwards; the modified
        /// flag is left as it was.
        /// </summary>
        internal override void ReleaseObject()
        {
            //release every entry before emptying the dictionary
            foreach (KeyValuePair<byte[], PDFObject> entry in this.dictionary)
            {
                entry.Value.ReleaseObject();
            }

            this.dictionary.Clear();
        }
        #endregion

        #region Get value as Object

        /// <summary>
        /// Returns the raw bytes of a string value. A missing key, or a value of any other type,
        /// yields defaultValue.
        /// </summary>
        internal byte[] GetObject(string key, byte[] defaultValue)
        {
            PDFString value = GetObject(key) as PDFString;

            if (value != null)
            {
                return value.BinaryValue;
            }

            return defaultValue;
        }

        internal PDFObject GetObject(string key)
        {
            // Lookup is by byte content through the table's comparer. The key is not validated,
            // and every key stored through the shown setters starts with /, so a key such as
            // "Type" is simply not found.
            byte[] keyAsBytes = PDFEncoding.StringToBytes(key);
            if (this.dictionary.ContainsKey(keyAsBytes))
            {
                return this.dictionary[keyAsBytes];
            }

            return null;
        }

        internal PDFArray GetArray(string key, PDFArray defaultValue)
        {
            PDFArray value = GetObject(key) as PDFArray;

            if (value != null)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Only an indirect object qualifies; a direct dictionary under the key is not wrapped and
        /// yields defaultValue.
        /// </summary>
        internal PDFCosObject GetCosObject(string key, PDFCosObject defaultValue)
        {
            PDFCosObject value = GetObject(key) as PDFCosObject;

            if (value != null)
            {
                return value;
            }

            return defaultValue;
        }
        #endregion
        #region Get value as string
        /// <summary>
        /// Only a PDFNumber counts, so a number stored as a string yields defaultValue.
        /// </summary>
        internal double GetDouble(string key, double defaultValue)
        {
            PDFNumber value = GetObject(key) as PDFNumber;

            if (value != null)
            {
                return value.Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// The cast truncates toward zero: a stored 3.9 returns 3 and -2.7 returns -2.
        /// </summary>
        internal int GetInt(string key, int defaultValue)
        {
            PDFNumber value = GetObject(key) as PDFNumber;

            if (value != null)
            {
                return (int)value.Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Unlike the other getters, this accepts any value type and returns its ToString. A name
        /// yields "/Page" and a number 1.5 yields "1.5". defaultValue is used only when the key is
        /// missing.
        /// </summary>
        internal string GetString(string key, string defaultValue)
        {
            PDFObject value = GetObject(key);

            if (value != null)
            {
                return value.ToString();
            }

            return defaultValue;
        }

        internal bool GetBoolean(string key, bool defaultValue)
        {
            PDFBoolean value = GetObject(key) as PDFBoolean;

            if (value != null)
            {
                return value.Value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Also follows one level of indirection: for an indirect object, its Dictionary is
        /// returned, so callers see direct and indirect dictionaries alike.
        /// </summary>
        internal PDFDictionary GetDictionary(string key, PDFDictionary defaultValue)
        {
            PDFDictionary value = GetObject(key) as PDFDictionary;

            if (value != null)
            {
                return value;
            }
            else
            {
                PDFCosObject cosValue = GetObject(key) as PDFCosObject;
                if (cosValue != null)
                {
                    return cosValue.Dictionary;
                }
            }

            return defaultValue;
        }
        #endregion
        #region SetObject methods
        /// <summary>
        /// Replaces any existing value outright through the table's string indexer. obj itself is
        /// not checked, so null is stored as a null value, whereas the class indexer removes the
        /// key.
        /// </summary>
        internal void SetObject(string key, PDFObject obj)
        {
            ValidateKeyName(key);

            this.dictionary[key] = obj;

            this.isDictionaryModified = true;
        }

        /// <summary>
        /// When the key already holds a PDFNumber, that same object is changed in place, so every
        /// other holder of it sees the new value. A value of any other type is replaced by a new
        /// number.
        /// </summary>
        internal void SetDouble(string key, double value)
        {
            ValidateKeyName(key);

            PDFNumber number = GetObject(key) as PDFNumber;
            if (number == null)
            {
                number = new PDFNumber();
                this.dictionary[key] = number;
            }
            number.Value = value;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// Follows the same in-place rule as SetDouble. Any int survives the round trip through
        /// double, so GetInt returns it unchanged.
        /// </summary>
        internal void SetInt(string key, int value)
        {
            ValidateKeyName(key);

            PDFNumber number = GetObject(key) as PDFNumber;
            if (number == null)
            {
                number = new PDFNumber();
                this.dictionary[key] = number;
            }
            number.Value = value;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// An existing name object is reused in place. PDFName.Value throws
        /// InvalidPDFValueException for null, empty or values without a leading /.
        /// </summary>
        internal void SetName(string key, string value)
        {
            ValidateKeyName(key);

            PDFName name = GetObject(key) as PDFName;
            if (name == null)
            {
                name = new PDFName();
                this.dictionary[key] = name;
            }
            name.Value = (value);
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// Stores the date as a text string built by PDFEncoding.ConvertDateToPdfString; key
        /// validation happens inside SetString.
        /// </summary>
        internal void SetDate(string key, DateTime date)
        {
            SetString(key, PDFEncoding.ConvertDateToPdfString(date));
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// Null is rejected before anything is stored. When the string object is reused, its
        /// BinaryValue is cleared, so bytes left by SetStringAsBytes do not stay alongside the new
        /// text.
        /// </summary>
        internal void SetString(string key, string value)
        {
            ValidateKeyName(key);

            if (value == null)
                throw new InvalidPDFValueException("value cannot be null.");

            PDFString str = GetObject(key) as PDFString;
            if (str == null)
            {
                str = new PDFString();
                this.dictionary[key] = str;
            }
            str.Value = value;
            str.BinaryValue = null;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// Sets only BinaryValue; when an existing string object is reused, its text Value is left
        /// as it was.
        /// </summary>
        internal void SetStringAsBytes(string key, byte[] value)
        {
            ValidateKeyName(key);

            if (value == null)
                throw new InvalidPDFValueException("value cannot be null.");

            PDFString str = GetObject(key) as PDFString;
            if (str == null)
            {
                str = new PDFString();
                this.dictionary[key] = str;
            }
            str.BinaryValue = value;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// Only an existing PDFStringAsData is reused; a plain PDFString or any other type under
        /// the key is replaced. value is not checked for null here.
        /// </summary>
        internal void SetStringAsData(string key, string value)
        {
            ValidateKeyName(key);

            PDFObject str = GetObject(key) as PDFStringAsData;
            if (str == null)
            {
                str = new PDFStringAsData();
                this.dictionary[key] = str;
            }

            ((PDFStringAsData)str).Value = value;
            this.isDictionaryModified = true;
        }

        internal void SetBoolean(string key, bool value)
        {
            ValidateKeyName(key);

            PDFBoolean boolean = GetObject(key) as PDFBoolean;
            if (boolean == null)
            {
                boolean = new PDFBoolean();
                this.dictionary[key] = boolean;
            }
            boolean.Value = value;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// The array is stored by reference, so later changes to it show up in this dictionary and
        /// are reported through Modified.
        /// </summary>
        internal void SetArray(string key, PDFArray array)
        {
            ValidateKeyName(key);

            if (array == null)
                throw new InvalidPDFValueException("value cannot be null.");

            this.dictionary[key] = array;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// The parameter hides the field of the same name: this.dictionary is the entry table and
        /// dictionary is the new value.
        /// </summary>
        internal void SetDictionary(string key, PDFDictionary dictionary)
        {
            ValidateKeyName(key);

            if (dictionary == null)
                throw new InvalidPDFValueException("value cannot be null.");

            this.dictionary[key] = dictionary;
            this.isDictionaryModified = true;
        }

        /// <summary>
        /// The indirect object itself is stored; ToString and WriteObject emit it as a reference
        /// rather than inline.
        /// </summary>
        internal void SetCosObject(string key, PDFCosObject cosObject)
        {
            ValidateKeyName(key);

            if (cosObject == null)
                throw new InvalidPDFValueException("value cannot be null.");

            this.dictionary[key] = cosObject;
            this.isDictionaryModified = true;
        }

        #endregion
        /// <summary>
        /// Removes a key with its value from the dictionary
        /// </summary>
        /// <param name="key">dictionary key to remove</param>
        internal void RemoveObject(string key)
        {
            //start filtering by normalizing a key with '/'
            ValidateKeyName(key);

            //lookup for the key in the dictionary
            byte[] binaryKey = PDFEncoding.StringToBytes(key);
            // An absent key, including one already removed, changes nothing and leaves the
            // modified flag as it was.
            if (this.dictionary.ContainsKey(binaryKey))
            {
                //key found

                //remove the key and its values from the dictionary
                this.dictionary.Remove(binaryKey);

                //flag the dictionary as having being modified
                this.isDictionaryModified = true;
            }
        }

        /// <summary>
        /// Clears the dictionary
        /// </summary>
        internal void Clear()
        {
            //clear all data in the dictionary
            this.dictionary.Clear();
        }

        #region GetValue/SetValue overloads
        // One name for the getters and setters above, chosen by the type of the default or value.
        internal PDFObject GetValue(string key) { return GetObject(key); }
        /// <summary>
        /// Overloads are picked at compile time from the default's static type. A bare null default
        /// matches several reference overloads and must be cast, for example (PDFArray)null.
        /// </summary>
        internal PDFDictionary GetValue(string key, PDFDictionary defaultValue) { return GetDictionary(key, defaultValue); }
        internal PDFArray GetValue(string key, PDFArray defaultValue) { return GetArray(key, defaultValue); }
        internal PDFCosObject GetValue(string key, PDFCosObject defaultValue) { return GetCosObject(key, defaultValue); }
        /// <summary>
        /// This reads through GetString, so any value type comes back as its text.
        /// </summary>
        internal string GetValue(string key, string defaultValue) { return GetString(key, defaultValue); }
        /// <summary>
        /// This reads through GetInt, so a stored 2.5 comes back as 2.
        /// </summary>
        internal int GetValue(string key, int defaultValue) { return GetInt(key, defaultValue); }
        internal double GetValue(string key, double defaultValue) { return GetDouble(key, defaultValue); }
        internal bool GetValue(string key, bool defaultValue) { return GetBoolean(key, defaultValue); }
        /// <summary>
        /// Bytes are read only from a string object; other types give defaultValue.
        /// </summary>
        internal byte[] GetValue(string key, byte[] defaultValue) { return GetObject(key, defaultValue); }

        /// <summary>
        /// A null literal fits the PDFObject, byte[] and string overloads alike and needs a cast to
        /// compile.
        /// </summary>
        internal void SetValue(string key, PDFObject value) { SetObject(key, value); }
        /// <summary>
        /// An int argument picks this overload over the double one; both end up stored as a
        /// PDFNumber.
        /// </summary>
        internal void SetValue(string key, int value) { SetInt(key, value); }
        internal void SetValue(string key, double value) { SetDouble(key, value); }
        internal void SetValue(string key, bool value) { SetBoolean(key, value); }
        internal void SetValue(string key, DateTime value) { SetDate(key, value); }
        internal void SetValue(string key, byte[] value) { SetStringAsBytes(key, value); }

        /// <summary>
        /// A value that reads as a name ("/" and then no white space or delimiter, as "/FlateDecode")
        /// is stored as a name, any other (as a file path "/tmp/a.pdf") as a string.
        /// </summary>
        internal void SetValue(string key, string value)
        {
            // A null or one-character value such as "/" falls to SetString, which throws for null;
            // "Custom" is stored as a string.
            if (value != null && value.Length > 1 && value.StartsWith("/") && value.IndexOfAny(" \t\r\n/()<>[]{}%".ToCharArray(), 1) < 0)
                SetName(key, value);
            else
                SetString(key, value);
        }
        #endregion
    }

    /// <summary>
    /// Represents a collection implementation for Dictionaries where the type of the key is set to 'byte[]'.
    /// The main difference is that ContainsKey method will not be a reference comparison but a byte[] comparison
    /// </summary>
    internal class PDFDictionaryCollection : Dictionary<byte[], PDFObject>
    {
        #region Ctor
        /// <summary>
        /// Default ctor that does nothing
        /// </summary>
        internal PDFDictionaryCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PDFDictionaryCollection"/> class.
        /// </summary>
        /// <param name="comparer">The comparer.</param>
        internal PDFDictionaryCollection(IEqualityComparer<byte[]> comparer)
            : base(comparer)
        {
        }
        #endregion

        #region Indexers
        /// <summary>
        /// string is just a helper to byte[] so we help ourselves by adding a custom indexer that receives string keys
        /// </summary>
        /// <param name="key">pdf dictionary key</param>
        /// <returns>found object</returns>
        public  PDFObject this[string key]
        {
            get
            {
                // Each call makes a new array, so a match depends on the collection having been
                // built with a content comparer, as PDFDictionary does. With the default comparer,
                // byte arrays compare by reference.
                byte[] binaryKey = PDFEncoding.StringToBytes(key);
                if (ContainsKey(binaryKey))
                {
                    return base[binaryKey];
                }

                return null;
            }
            set
            {
                // Adds the entry or overwrites it, storing whatever value is given, null included.
                byte[] binaryKey = PDFEncoding.StringToBytes(key);
                base[binaryKey] = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// The three positions are filled in by WriteObject and stay 0 until this dictionary has been
    /// written.
    /// </summary>
    internal class PDFSignatureDictionary : PDFDictionary
    {
        private long contentsStartOffset = 0;

        internal long ContentsStartOffset
        {
            get { return contentsStartOffset; }
            set { contentsStartOffset = value; }
        }
        private long contentsEndOffset = 0;

        internal long ContentsEndOffset
        {
            get { return contentsEndOffset; }
            set { contentsEndOffset = value; }
        }
        private long byteRangeOffset = 0;

        internal long ByteRangeOffset
        {
            get { return byteRangeOffset; }
            set { byteRangeOffset = value; }
        }

        internal PDFSignatureDictionary()
        {
        }

        /// <summary>
        /// Deep-copies every entry of source. When /Contents is a string, it is rewritten as
        /// PDFStringAsData holding the hex text of its bytes. /ByteRange is always set to a
        /// bracketed run of spaces stored the same way.
        /// </summary>
        internal PDFSignatureDictionary(PDFDictionary source)
        {
            string[] keys = source.Keys;
            foreach (string key in keys)
            {
                SetObject(key, source[key].CopyObject());
            }

            PDFString contentsPdfString = source.GetObject("/Contents") as PDFString;
            if (contentsPdfString != null)
            {
                string contents = PDFEncoding.BytesToHexString(contentsPdfString.BinaryValue);
                SetStringAsData("/Contents", contents);
            }

            SetStringAsData("/ByteRange", "[                                ]");
        }

        /// <summary>
        /// Writes entries in Keys order, opening with &lt;&lt;\r\n rather than the base class's
        /// &lt;&lt;\n, and writes each key as decoded text.
        /// </summary>
        internal override void WriteObject(PDFWriterContext saveOptions, PDFSecurityManager securityManager, long parentObjID)
        {
            string[] keys = Keys;

            WriteValueToStream(saveOptions.DestinationStream, "<<\r\n");
            foreach (string key in keys)
            {
                PDFObject entry = GetObject(key);

                PDFCosObject cosEntry = entry as PDFCosObject;
                if (cosEntry != null)
                {
                    WriteValueToStream(saveOptions.DestinationStream, string.Format(CultureInfo.InvariantCulture, "{0} {1} 0 R\n", key, cosEntry.ObjectID));
                }
                else
                {
                    WriteValueToStream(saveOptions.DestinationStream, string.Format(CultureInfo.InvariantCulture, "{0} ", key));
                    if (key == "/ByteRange")
                    {
                        // Recorded after the key and its space, so the position points at the
                        // first byte of the /ByteRange value; an indirect /ByteRange records
                        // nothing.
                        ByteRangeOffset = saveOptions.DestinationStream.Position;
                    }
                    if (key == "/Contents")
                    {
                        // ContentsStartOffset and ContentsEndOffset bracket exactly the bytes
                        // written for the /Contents value.
                        ContentsStartOffset = saveOptions.DestinationStream.Position;
                    }
                    entry.WriteObject(saveOptions, securityManager, parentObjID);
                    if (key == "/Contents")
                    {
                        ContentsEndOffset = saveOptions.DestinationStream.Position;
                    }
                    WriteValueToStream(saveOptions.DestinationStream, "\n");
                }
            }

            WriteValueToStream(saveOptions.DestinationStream, ">>");
        }
    }
    /// <summary>
    /// Each pass takes a dictionary, visits /Pages first and dispatches every value by type.
    /// Indirect objects use their own method, direct dictionaries recurse here and arrays go to the
    /// array overload; other values are skipped.
    /// </summary>
    internal class PdfCatalogCosObject : PDFCosObject
    {
        internal PdfCatalogCosObject()
        {
        }

        internal PdfCatalogCosObject(PDFDictionary dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// Threads a running total through the calls: each visit receives the current length and
        /// returns the updated one.
        /// </summary>
        internal override long EstimateLength(PDFDictionary pageDictionary, PDFWriterContext saveOptions, long length)
        {
            string[] keys = pageDictionary.Keys;

            //bring the /Pages entry to the front of the keys
            int pagesIndex = Array.IndexOf<string>(keys, "/Pages");
            // Swaps only when /Pages exists and is not already first. Keys [/Type, /Outlines,
            // /Pages] become [/Pages, /Outlines, /Type]: the displaced key takes the old /Pages
            // slot rather than everything shifting along.
            if (pagesIndex > 0)
            {
                string firstKey = keys[0];

                //switch places between the two keys
                keys[0] = "/Pages";
                keys[pagesIndex] = firstKey;
            }

            foreach (string key in keys)
            {
                // Indirect objects are tested before GetDictionary, which would otherwise also
                // match them through their Dictionary.
                PDFCosObject cosObj = pageDictionary.GetCosObject(key, null);
                if (cosObj != null)
                {
                    length = cosObj.EstimateLength(saveOptions, length);
                    continue;
                }

                PDFDictionary pageDictChild = pageDictionary.GetDictionary(key, null);
                if (pageDictChild != null)
                {
                    length = this.EstimateLength(pageDictChild, saveOptions, length);
                    continue;
                }

                PDFArray array = pageDictionary.GetArray(key, null);
                if (array != null)
                {
                    length = this.EstimateLength(array, saveOptions, length);
                }
            }

            return length;
        }

        /// <summary>
        /// Writes each indirect object reached through nested direct dictionaries, with parent
        /// object id 0; this method itself writes no direct values.
        /// </summary>
        internal override void WritePdfObject(PDFDictionary pageDictionary, PDFWriterContext saveOptions, PDFSecurityManager securityManager)
        {
            string[] keys = pageDictionary.Keys;

            //bring the /Pages entry to the front of the keys
            int pagesIndex = Array.IndexOf<string>(keys, "/Pages");
            if (pagesIndex > 0)
            {
                string firstKey = keys[0];

                //switch places between the two keys
                keys[0] = "/Pages";
                keys[pagesIndex] = firstKey;
            }

            foreach (string key in keys)
            {
                PDFCosObject cosObj = pageDictionary.GetCosObject(key, null);
                if (cosObj != null)
                {
                    cosObj.WriteObject(saveOptions, securityManager, 0);
                    continue;
                }

                PDFDictionary pageDictChild = pageDictionary.GetDictionary(key, null);
                if (pageDictChild != null)
                {
                    this.WritePdfObject(pageDictChild, saveOptions, securityManager);
                    continue;
                }

                PDFArray array = pageDictionary.GetArray(key, null);
                if (array != null)
                {
                    this.WritePdfObject(array, saveOptions, securityManager);
                }
            }
        }

        /// <summary>
        /// Calls WriteXref on each indirect object reached, in the same /Pages-first order as the
        /// write pass.
        /// </summary>
        internal override void SetModified(PDFDictionary pageDictionary, PDFWriterContext saveOptions)
        {
            string[] keys = pageDictionary.Keys;

            //bring the /Pages entry to the front of the keys
            int pagesIndex = Array.IndexOf<string>(keys, "/Pages");
            if (pagesIndex > 0)
            {
                string firstKey = keys[0];

                //switch places between the two keys
                keys[0] = "/Pages";
                keys[pagesIndex] = firstKey;
            }

            foreach (string key in keys)
            {
                PDFCosObject cosObj = pageDictionary.GetCosObject(key, null);
                if (cosObj != null)
                {
                    cosObj.WriteXref(saveOptions);
                    continue;
                }

                PDFDictionary pageDictChild = pageDictionary.GetDictionary(key, null);
                if (pageDictChild != null)
                {
                    this.SetModified(pageDictChild, saveOptions);
                    continue;
                }

                PDFArray array = pageDictionary.GetArray(key, null);
                if (array != null)
                {
                    this.SetModified(array, saveOptions);
                }
            }
        }
    }
}
