using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Security;
using System.Globalization;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Cos
{
    /// <summary>
    /// The exception that is thrown when a object incompatibility occurs.
    /// </summary>
    public class IncompatiblePDFObjectException : PDFException
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception </param>
        public IncompatiblePDFObjectException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception </param>
        /// <param name="innerException"> A wrapped exception </param>
        public IncompatiblePDFObjectException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// The exception that is thrown when an invalid password is given.
    /// </summary>
    public class InvalidPasswordException : PDFException
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception. </param>
        public InvalidPasswordException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception. </param>
        /// <param name="innerException"> A wrapped exception.</param>
        public InvalidPasswordException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// The exception that is thrown when an invalid value is given.
    /// </summary>
    public class InvalidPDFValueException : PDFException
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception. </param>
        public InvalidPDFValueException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="message"> A error message which explains the reason of the exception. </param>
        /// <param name="innerException"> A wrapped exception.</param>
        public InvalidPDFValueException(string message, System.Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// Indirect object.
    /// </summary>
    public abstract class PDFObject
    {
        /// <summary>
        /// An object counts as written or cross-referenced in a save only while its stored ID
        /// equals that save's session ID.
        /// </summary>
        protected int saveObjectSessionID;
        protected int saveXrefSessionID;

        /// <summary>
        /// Constructor
        /// </summary>
        public PDFObject()
        {
        }

        /// <summary>
        /// Text is written as ASCII, so characters outside ASCII become '?'.
        /// </summary>
        protected void WriteValueToStream(Stream pdfStream, string _value)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(_value);
            pdfStream.Write(data, 0, data.Length);
        }

        protected bool IsObjectSaved(int saveObjectSessionID)
        {
            return this.saveObjectSessionID == saveObjectSessionID;
        }

        protected bool IsXrefSaved(int saveXrefSessionID)
        {
            return this.saveXrefSessionID == saveXrefSessionID;
        }

        /// <summary>
        /// Saves the object into the pdfStream.
        /// </summary>
        /// <param name="options">Save options</param>
        internal virtual void WriteObject(PDFWriterContext options, PDFSecurityManager securityManager, long objectNumber)
        {
            this.saveObjectSessionID = options.SessionID;
        }

        /// <summary>
        /// Saves the object xref information into the pdfStream
        /// </summary>
        /// <param name="options">Save options</param>
        internal virtual void WriteXref(PDFWriterContext options)
        {
            this.saveXrefSessionID = options.SessionID;
        }

        internal virtual void ReleaseObject()
        {

        }

        /// <summary>
        /// The dictionary records visited objects so that each one is counted once.
        /// </summary>
        internal virtual long ComputeLength(Dictionary<PDFObject, bool> pdfObjectsHT)
        {
            return 0;
        }

        /// <summary>
        /// The base returns the same instance, which suits only immutable objects. PDFArray and
        /// PDFBoolean return new objects.
        /// </summary>
        internal virtual PDFObject CopyObject()
        {
            return this;
        }

        /// <summary>
        /// Clones the object. The object must override this method if it is not immutable.
        /// </summary>
        protected internal virtual PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            throw new NotImplementedException("Clone method not implemented in child class.");
        }

        /// <summary>
        /// The base matches nothing, not even itself.
        /// </summary>
        protected internal virtual bool IsLogicalMatch(PDFObject objectToMatch)
        {
            return false;
        }
    }

    /// <summary>
    /// Array object.
    /// </summary>
    public class PDFArray : PDFObject
    {
        bool modified = false;
        ArrayItems items;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFArray"/> class.
        /// </summary>
        public PDFArray() : this(new ArrayItems()) { }

        /// <summary>
        /// All constructors end up here. A null list throws, and a new array starts out as
        /// modified.
        /// </summary>
        internal PDFArray(ArrayItems items)
        {
            if (items == null)
                throw new InvalidPDFValueException("Items cannot be null");

            this.items = items;
            this.modified = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFArray"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        internal PDFArray(double[] items) : this()
        {
            if(items == null)
                throw new InvalidPDFValueException("Items cannot be null");

            for (int i = 0; i < items.Length; i++)
                this.items.Add(new PDFNumber(items[i]));
        }

        /// <summary>
        /// Integers are stored as PDFNumber values converted to double.
        /// </summary>
        internal PDFArray(int[] items) : this()
        {
            if(items == null)
                throw new InvalidPDFValueException("Items cannot be null");

            for (int i = 0; i < items.Length; i++)
                this.items.Add(new PDFNumber((double)items[i]));
        }

        /// <summary>
        /// True if this array or any nested dictionary or array is modified, searched depth first.
        /// The setter changes only this array's flag, while SetModified passes the flag down.
        /// </summary>
        internal bool Modified
        {
            get
            {
                if (modified)
                    return this.modified;

                for (int i = 0; i < items.Count; i++)
                {
                    PDFDictionary dictItem = items[i] as PDFDictionary;

                    if (dictItem != null)
                    {
                        if (dictItem.Modified)
                            return dictItem.Modified;
                        continue;
                    }

                    PDFArray arrayItem = items[i] as PDFArray;

                    if (arrayItem != null)
                    {
                        if (arrayItem.Modified)
                            return arrayItem.Modified;
                    }
                }
                return false;
            }
            set
            {
                modified = value;
            }
        }

        /// <summary>
        /// Passes the value on to every nested dictionary and array.
        /// </summary>
        internal void SetModified(bool value)
        {
            modified = value;
            for (int i = 0; i < items.Count; i++)
            {
                PDFDictionary dictItem = items[i] as PDFDictionary;

                if (dictItem != null)
                {
                    dictItem.SetModified(value);
                    continue;
                }

                PDFArray arrayItem = items[i] as PDFArray;

                if (arrayItem != null)
                {
                    arrayItem.SetModified(value);
                    continue;
                }
            }
        }

        /// <summary>
        /// Gets the length of array.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get
            {
                return items.Count;
            }
        }


        /// <summary>
        /// Gets or sets the item at specified index.
        /// </summary>
        public PDFObject this[int index]
        {
            set
            {
                if (index < 0 || index >= items.Count)
                    throw new ArgumentOutOfRangeException("index");

                items[index] = value;
                modified = true;
            }
            get
            {
                if (index < 0 || index >= items.Count)
                    throw new ArgumentOutOfRangeException("index");

                return items[index];
            }
        }

        /// <summary>
        /// Adds an item to the end of the PDFArray.
        /// </summary>
        /// <param name="item">Item to be added.</param>
        public void Add(PDFObject item)
        {
            if (item == null)
                throw new ArgumentNullException("item", "item cannot be null.");

            items.Add(item);
            modified = true;
        }

        /// <summary>
        /// Inserts an item at specified position.
        /// </summary>
        /// <param name="index">Insert item index.</param>
        /// <param name="item">The item to be inserted.</param>
        public void Insert(int index, PDFObject item)
        {
            // The collection checks the index: 0..Length is allowed, and Length appends.
            if (item == null)
                throw new ArgumentNullException("item", "item cannot be null.");

            items.Insert(index, item);
            modified = true;
        }

        /// <summary>
        /// Removes all items from the array.
        /// </summary>
        public void Clear()
        {
            items.Clear();
            modified = true;
        }

        /// <summary>
        /// Removes an item at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to be removed.</param>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException("index");

            items.RemoveAt(index);
            modified = true;
        }

        /// <summary>
        /// Removes the item from the List. 
        /// </summary>
        /// <param name="obj">The PDF object to remove.</param>
        public void Remove(PDFObject obj)
        {
            // Marks the array modified even when obj is not present.
            items.Remove(obj);
            modified = true;
        }

        /// <summary>
        /// Gets the item at the specified index.
        /// </summary>
        /// <param name="index">Index of the desired item</param>
        /// <returns>Item found at the specified index.</returns>
        internal PDFObject GetItem(int index)
        {
            if (index < 0 || index >= items.Count)
                throw new ArgumentOutOfRangeException("index");

            return items[index];
        }

        /// <summary>
        /// Indicates the index of the specified item.
        /// </summary>
        /// <param name="obj">Object to search in the array</param>
        /// <returns>Index of the object in the array if found, -1 otherwise.</returns>
        public int IndexOf(PDFObject obj)
        {
            return items.IndexOf(obj);
        }

        /// <summary>
        /// Gets the item at index as PDFArray.
        /// </summary>
        internal PDFArray arrayItem(int index)
        {
            PDFArray objType = this.GetItem(index) as PDFArray;
            return objType;
        }

        internal PDFCosObject cosObjectItem(int index)
        {
            PDFCosObject objType = this.GetItem(index) as PDFCosObject;
            return objType;
        }

        /// <summary>
        /// A non-number item throws. An index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        internal double doubleItem(int index)
        {
            PDFNumber number = GetItem(index) as PDFNumber;

            if (number != null)
                return number.Value;

            throw new IncompatiblePDFObjectException("Cannot convert array item to double.");
        }

        internal int intItem(int index)
        {
            PDFNumber number = GetItem(index) as PDFNumber;
            
            // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
            if (number != null)
                return (int)number.Value;

            throw new IncompatiblePDFObjectException("Cannot convert array item to integer.");
        }

        /// <summary>
        /// Returns the text of any item type, not only names.
        /// </summary>
        internal string nameItem(int index)
        {
            PDFObject name = GetItem(index);

            if (name != null)
                return name.ToString();

            return null;
        }

        internal bool boolItem(int index)
        {
            PDFBoolean ret = GetItem(index) as PDFBoolean;

            if (ret != null)
                return ret.Value;

            throw new IncompatiblePDFObjectException("Cannot convert array item to boolean.");
        }

        /// <summary>
        /// Gets the item as dictionary, may be sub dictionary or dictionary of a stream.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>The PDFDictionary object. Null if item is not PDF Dictionary</returns>
        internal PDFDictionary dictItem(int index)
        {
            // A direct dictionary comes first. Otherwise the dictionary of an indirect object is
            // returned, and null if the item is neither.
            PDFDictionary dictItem = GetItem(index) as PDFDictionary;
            if (dictItem != null)
                return dictItem;

            PDFCosObject pdfObject = GetItem(index) as PDFCosObject;
            if (pdfObject != null)
                return pdfObject.Dictionary;

            return null;
        }

        /// <summary>
        /// Every item must be a PDFNumber. Any other item leaves number null and throws
        /// NullReferenceException. Values are truncated toward zero.
        /// </summary>
        internal int[] ToIntArray()
        {
            int[] intNumbers = new int[items.Count];
            for (int i = 0; i < intNumbers.Length; i++)
            {
                PDFNumber number = items[i] as PDFNumber;
                intNumbers[i] = (int)number.Value;
            }
            return intNumbers;
        }

        /// <summary>
        /// Returns the array as double array.
        /// </summary>
        /// <returns>Converted array</returns>
        internal double[] ToDoubleArray()
        {
            double[] doubleNumbers = new double[items.Count];
            for (int i = 0; i < doubleNumbers.Length; i++)
            {
                PDFNumber number = items[i] as PDFNumber;
                doubleNumbers[i] = number.Value;
            }
            return doubleNumbers;
        }

        /// <summary>
        /// Indirect objects are written as references with generation 0, and other items inline.
        /// Each item is followed by one space. Example: items true and an object with ID 5 give
        /// "[true 5 0 R ]".
        /// </summary>
        internal override void WriteObject(PDFWriterContext options, PDFSecurityManager securityManager, long objectNumber)
        {
            WriteValueToStream(options.DestinationStream, "[");

            for (int i = 0; i < items.Count; i++)
            {
                PDFCosObject cosObject = items[i] as PDFCosObject;
                if (cosObject != null)
                {
                    WriteValueToStream(options.DestinationStream, string.Format(CultureInfo.InvariantCulture, "{0} 0 R ", cosObject.ObjectID));
                }
                else
                {
                    items[i].WriteObject(options, securityManager, objectNumber);
                    WriteValueToStream(options.DestinationStream, " ");
                }
            }

            WriteValueToStream(options.DestinationStream, "]");
        }

        /// <summary>
        /// Children are released before the list is emptied. The modified flag is not changed.
        /// </summary>
        internal override void ReleaseObject()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].ReleaseObject();
            }
            items.Clear();
        }

        /// <summary>
        /// Each child is copied through CopyObject, so children whose CopyObject returns themselves
        /// are shared. The new array starts out modified.
        /// </summary>
        internal override PDFObject CopyObject()
        {
            PDFArray newArray = new PDFArray();
            for (int i = 0; i < items.Count; i++)
            {
                newArray.Add(items[i].CopyObject());
            }
            return newArray;
        }

        /// <summary>
        /// Adds one per item for its separator. An array already visited counts 0, so shared arrays
        /// are counted once and cycles end.
        /// </summary>
        internal override long ComputeLength(Dictionary<PDFObject, bool> pdfObjectsHT)
        {
            long objCount = 0;
            if (!pdfObjectsHT.ContainsKey(this))
            {
                pdfObjectsHT[this] = true;
                for (int i = 0; i < Length; i++)
                {
                    objCount += this[i].ComputeLength(pdfObjectsHT) + 1;
                }
            }
            return objCount;
        }

        /// <summary>
        /// cloningCache is passed on to the children. This array itself is not added to it.
        /// </summary>
        protected internal override PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            PDFArray newArray = new PDFArray();
            for (int i = 0; i < items.Count; i++)
            {
                PDFObject obj = GetItem(i).CloneObject(cloningCache);
                newArray.Add(obj);
            }
            return newArray;
        }

        /// <summary>
        /// Requires the same length and a match for each pair in order. Items that keep the base
        /// IsLogicalMatch never match, so an array holding them never matches.
        /// </summary>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFArray matchArray = objectToMatch as PDFArray;
            if (matchArray == null)
                return false;

            if (matchArray.Length != Length)
                return false;

            for (int i = 0; i < Length; i++)
            {
                PDFObject matchObj = matchArray.GetItem(i);
                PDFObject currentObj = GetItem(i);
                if (!currentObj.IsLogicalMatch(matchObj))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same layout as WriteObject.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            result.Append("[");
            for (int i = 0; i < items.Count; i++)
            {
                PDFCosObject cosObject = items[i] as PDFCosObject;
                if (cosObject != null)
                {
                    result.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 R ", cosObject.ObjectID);
                }
                else
                {
                    result.AppendFormat(CultureInfo.InvariantCulture, "{0} ", items[i].ToString());
                }
            }
            result.Append("]");
            return result.ToString();
        }
    }

    internal class ArrayItems : System.Collections.ObjectModel.Collection<PDFObject>
    {
        public ArrayItems() : base() { }

        protected virtual void InsertItem(int index, PDFObject value)
        {
            if (value == null)
                throw new ArgumentNullException("item", "item cannot be null.");

            base.InsertItem(index, value);
        }

        protected virtual void SetItem(int index, PDFObject value)
        {
            if (value == null)
                throw new ArgumentNullException("item", "item cannot be null.");

            base.SetItem(index, value);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }
    }

    /// <summary>
    /// Represents the value of a PDFNet object in boolean form.
    /// </summary>
    /// <remarks>
    /// The PDFBoolean class exposes the main properties and methods used to manipulate
    /// an object in a form of a boolean.
    /// </remarks>
    public class PDFBoolean : PDFObject
    {
        /// <summary>
        /// Defaults to false.
        /// </summary>
        bool _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFBoolean"/> class.
        /// </summary>
        public PDFBoolean() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFBoolean"/> class with the specified parameters.
        /// </summary>
        /// <param name="value">The boolean value.</param>
        public PDFBoolean(bool value) : base()
        {
            _value = value;
        }

        /// <summary>
        /// Gets or sets the bool value represented by the object.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Converts the current objetc into a string.
        /// </summary>
        /// <returns>Returns the boolean object as a string expression.</returns>
        public override string ToString()
        {
            // The PDF boolean keywords are lowercase.
            if (!_value)
                return "false";
            else
                return "true";
        }

        internal override long ComputeLength(Dictionary<PDFObject, bool> pdfObjectsHT)
        {
            // These are the lengths of "true" (4) and "false" (5), as written by WriteObject.
            return (_value ? 4 : 5);
        }

        internal override void WriteObject(PDFWriterContext options, PDFSecurityManager securityManager, long objectNumber)
        {
            WriteValueToStream(options.DestinationStream, ToString());
        }

        /// <summary>
        /// Creates a new copy of the object.
        /// </summary>
        /// <returns>Returns a new copy of the object.</returns>
        protected internal override PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            PDFBoolean o = new PDFBoolean() { Value = this.Value };
            return o;
        }

        /// <summary>
        /// Matches only another PDFBoolean with the same value.
        /// </summary>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFBoolean boolObject = objectToMatch as PDFBoolean;
            if (boolObject == null)
                return false;

            return boolObject.Value == this.Value;
        }

        internal override PDFObject CopyObject()
        {
            return new PDFBoolean(_value);
        }
    }
}
