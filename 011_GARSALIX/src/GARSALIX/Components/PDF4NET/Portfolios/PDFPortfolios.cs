using System;
using System.Collections.Generic;
using System.Linq;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Portfolios
{
    using PDFObject = GARSALIX.Components.PDF4NET.Cos.PDFObject;

    /// <summary>
    /// Represents the attriobutes of a file attached to a PDF portfolio.
    /// </summary>
    public class PDFPortfolioAttributes
    {
        /// <summary>
        /// Entries are stored with a leading '/', and the indexer adds it; callers pass and get
        /// back keys without the slash.
        /// </summary>
        private PDFDictionary attributesDictionary;

        /// <summary>
        /// Represents a PDF portfolio attributes object.
        /// </summary>
        public PDFPortfolioAttributes()
        {
            // Build the attributes dictionary
            attributesDictionary = new PDFDictionary();
            // A new attributes dictionary is marked as a /CollectionItem; the reserved Type key is
            // never written through the indexer.
            attributesDictionary["/Type"] = new PDFName("/CollectionItem");
        }

        /// <summary>
        /// This wraps an existing dictionary as is, without adding or checking /Type.
        /// </summary>
        internal PDFPortfolioAttributes(PDFDictionary portfolioAttributesDictionary)
        {
            // Set the attributes dictionary
            attributesDictionary = portfolioAttributesDictionary;
        }

        internal PDFDictionary Dictionary
        {
            get
            {
                return attributesDictionary;
            }
        }

        /// <summary>
        /// Specifies the value of the specified attribute key.
        /// </summary>
        public PDFObject this[string attributeKey]
        {
            get
            {
                if (attributeKey == null || attributeKey.Length == 0)
                {
                    throw new ArgumentNullException(
                        "attributeKey", "Attribute key cannot be null or empty.");
                }
                // Each key is encoded and prefixed with '/' so it matches the stored name form;
                // AttributeKeys reverses both steps.
                attributeKey = "/" + PDFIO.EscapeName(attributeKey);
                return attributesDictionary[attributeKey];
            }
            set
            {
                if (attributeKey == null || attributeKey.Length == 0)
                {
                    throw new ArgumentNullException(
                        "attributeKey",
                        "Attribute key cannot be null or empty.");
                }
                // Only the exact text "Type" is refused here; other spellings reach the encoder
                // unchanged.
                if (attributeKey == "Type")
                {
                    throw new ArgumentException(
                        "attributeKey",
                        "'Type' is a reserved key, it cannot be used as an attribute key.");
                }
                attributeKey = "/" + PDFIO.EscapeName(attributeKey);
                // Assigning null removes the key instead of storing a null entry.
                if (value != null)
                {
                    attributesDictionary[attributeKey] = value;
                }
                else
                {
                    attributesDictionary.RemoveObject(attributeKey);
                }
            }
        }

        /// <summary>
        /// Gets the list of keys associated with requested attributefor the attached file.
        /// </summary>
        public string[] AttributeKeys
        {
            get
            {
                List<string> keys = new List<string>();
                string[] allKeys = attributesDictionary.Keys;
                for (int i = 0; i < allKeys.Length; i++)
                {
                    // /Type is left out because it marks the dictionary and is not a user
                    // attribute.
                    if (allKeys[i] != "/Type")
                    {
                        // The leading '/' is dropped and the name decoded, giving keys in the same
                        // form the indexer accepts.
                        string key = PDFIO.UnescapeName(allKeys[i].Substring(1));
                        keys.Add(key);
                    }
                }
                return keys.ToArray();
            }
        }


    }

    /// <summary>
    /// Represents the information associated to a PDF portfolio
    /// </summary>
    public class PDFPortfolioInformation
    {

        private PDFDictionary portfolioDictionary;
        private PDFDocumentAttachment startupDocument;
        private PDFPortfolioSortInformation sortInformation;
        private PDFPortfolioSchema schema;

        /// <summary>
        /// Represents a PDF portfolio information object.
        /// </summary>
        public PDFPortfolioInformation()
        {
            // Initialize portfolio dictionary
            portfolioDictionary = new PDFDictionary();
            portfolioDictionary["/Type"] = new PDFName("/Collection");
        }

        /// <summary>
        /// Sort and schema wrappers are created only when their dictionaries exist; otherwise
        /// SortInformation and Schema stay null.
        /// </summary>
        internal PDFPortfolioInformation(PDFDictionary portfolioDictionary)
        {
            // Load the collection
            //
            this.portfolioDictionary = portfolioDictionary;

            // Load the sort dictionary if any
            PDFDictionary sortDictionary = portfolioDictionary.GetValue("/Sort", (PDFDictionary)null);
            if (sortDictionary != null)
            {
                sortInformation = new PDFPortfolioSortInformation(sortDictionary);
            }

            // Load the schema dictionary if any
            PDFDictionary schemaDictionary = portfolioDictionary.GetValue("/Schema", (PDFDictionary)null);
            if (schemaDictionary != null)
            {
                schema = new PDFPortfolioSchema(schemaDictionary);
            }
        }

        /// <summary>
        /// Gets the PDF portfolio dictionary associated with this PDFPortfolioInformation.
        /// </summary>
        /// <remarks>
        /// For advanced users only.
        /// </remarks>
        public PDFDictionary Dictionary
        {
            get { return portfolioDictionary; }
        }

        /// <summary>
        /// Gets or sets the view mode used when displaying the PDF portfolio
        /// </summary>
        public PDFPortfolioViewMode ViewMode
        {
            get
            {
                // Details is returned both when /View is missing and when it holds a value other
                // than /D, /T or /H.
                PDFPortfolioViewMode viewMode = PDFPortfolioViewMode.Details;
                // View can be D or T or H, if null the viewmode remains the default D
                //
                string value = portfolioDictionary.GetValue("/View", "/D");
                switch (value)
                {
                    case "/D":
                        viewMode = PDFPortfolioViewMode.Details;
                        break;
                    case "/T":
                        viewMode = PDFPortfolioViewMode.Tile;
                        break;
                    case "/H":
                        viewMode = PDFPortfolioViewMode.Hidden;
                        break;
                }
                return viewMode;
            }
            set
            {
                // The view key is the first letter of the view mode name
                string viewKey = "/" + value.ToString().Substring(0, 1);
                // The first letter of each mode name gives the stored key: Details becomes /D,
                // Tile /T, Hidden /H.
                portfolioDictionary["/View"] = new PDFName(viewKey);
            }
        }

        /// <summary>
        /// Gets or sets the document attachment that should be opened when the portfolio is first opened.
        /// </summary>
        public PDFDocumentAttachment StartupDocument
        {
            get
            {
                return startupDocument;
            }
            set
            {
                // The startup document is held only in this field and is not written to the
                // portfolio dictionary.
                startupDocument = value;
            }
        }

        /// <summary>
        /// Gets or sets the view sort information.
        /// </summary>
        public PDFPortfolioSortInformation SortInformation
        {
            get
            {
                return sortInformation;
            }
            set
            {
                // The dictionary is changed only when a different object is assigned; null removes
                // /Sort entirely.
                if (sortInformation != value)
                {
                    sortInformation = value;
                    if (sortInformation != null)
                    {
                        // The wrapper's own dictionary is stored, so later changes to the sort
                        // object show up in the portfolio.
                        portfolioDictionary["/Sort"] = sortInformation.Dictionary;
                    }
                    else
                    {
                        portfolioDictionary.RemoveObject("/Sort");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the schema information.
        /// </summary>
        public PDFPortfolioSchema Schema
        {
            get
            {
                return schema;
            }
            set
            {
                // The same rule applies as for SortInformation: null removes /Schema, and a new
                // schema's dictionary is stored by reference.
                if (schema != value)
                {
                    schema = value;
                    if (schema != null)
                    {
                        portfolioDictionary["/Schema"] = schema.Dictionary;
                    }
                    else
                    {
                        portfolioDictionary.RemoveObject("/Schema");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Represents the schema associated with a PDF portfolio collection.
    /// </summary>
    public class PDFPortfolioSchema
    {
        PDFDictionary schemaDictionary;

        /// <summary>
        /// The field map mirrors the schema dictionary. Its keys keep the '/' prefix, and both are
        /// updated together in the indexer.
        /// </summary>
        private Dictionary<string, PDFPortfolioSchemaField> fieldsCollection;

        /// <summary>
        /// Specifies the value of the specified field.
        /// </summary>
        public PDFPortfolioSchemaField this[string fieldKey]
        {
            get
            {
                if (fieldKey == null || fieldKey.Length == 0)
                {
                    throw new ArgumentNullException(
                        "fieldKey", "Field key cannot be null or empty.");
                }
                // An unknown key returns null instead of throwing.
                fieldKey = "/" + PDFIO.EscapeName(fieldKey);
                if (fieldsCollection.ContainsKey(fieldKey))
                {
                    return fieldsCollection[fieldKey];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (fieldKey == null || fieldKey.Length == 0)
                {
                    throw new ArgumentNullException(
                        "fieldKey", "Field key cannot be null or empty.");
                }
                if (fieldKey == "Type")
                {
                    throw new ArgumentException(
                        "fieldKey",
                        "'Type' is a reserved key, it cannot be used as a field key.");
                }
                fieldKey = "/" + PDFIO.EscapeName(fieldKey);
                if (value != null)
                {
                    // The field's dictionary goes into the PDF schema and the wrapper goes into
                    // the map, so both views stay in step.
                    schemaDictionary[fieldKey] = value.Dictionary;
                    fieldsCollection[fieldKey] = value;
                }
                else
                {
                    if (fieldsCollection.ContainsKey(fieldKey))
                    {
                        fieldsCollection.Remove(fieldKey);
                    }
                    schemaDictionary.RemoveObject(fieldKey);
                }
            }
        }

        #region Schema constructor

        /// <summary>
        /// Represents a PDF portfolio schema collection object.
        /// </summary>
        public PDFPortfolioSchema()
        {
            // Build the schema dictionary
            schemaDictionary = new PDFDictionary();
            schemaDictionary["/Type"] = new PDFName("/CollectionSchema");

            fieldsCollection = new Dictionary<string, PDFPortfolioSchemaField>();
        }

        /// <summary>
        /// Every entry whose value is a dictionary is loaded as a field, and /Type is skipped
        /// because its value is a name.
        /// </summary>
        internal PDFPortfolioSchema(PDFDictionary portfolioSchemaDictionary)
        {
            // Build the collection
            //
            schemaDictionary = portfolioSchemaDictionary;


            fieldsCollection = new Dictionary<string, PDFPortfolioSchemaField>();

            // Load all the fields
            //
            string[] keys = portfolioSchemaDictionary.Keys;
            foreach (string fieldKey in keys)
            {
                PDFDictionary portfolioSchemaFieldDictionary = portfolioSchemaDictionary.GetValue(fieldKey, (PDFDictionary)null);
                if (portfolioSchemaFieldDictionary != null)
                {
                    PDFPortfolioSchemaField schemaField = new PDFPortfolioSchemaField(portfolioSchemaFieldDictionary);
                    fieldsCollection[fieldKey] = schemaField;
                }
            }
        }
        #endregion

        internal PDFDictionary Dictionary
        {
            get
            {
                return schemaDictionary;
            }
        }

        /// <summary>
        /// Gets the list of field keys available in the schema.
        /// </summary>
        public string[] FieldKeys
        {
            get
            {
                // Must return without preffix '/'
                // this list is used also to remove fields, and data source contain data with out slash
                //
                string[] keys = new string[fieldsCollection.Count];
                fieldsCollection.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    // Each key is returned without its '/' and decoded, because callers use this
                    // list to remove fields by the same plain key.
                    keys[i] = PDFIO.UnescapeName(keys[i].Substring(1));
                }
                return keys;
            }
        }
    }

    /// <summary>
    /// Represents a field associated with a PDF portfolio schema.
    /// </summary>
    public class PDFPortfolioSchemaField
    {
        PDFDictionary fieldDictionary;

        /// <summary>
        /// The array index of each entry is the numeric value of PDFPortfolioSchemaFieldType, so
        /// this order must match that enum.
        /// </summary>
        static string[] fieldTypes = { "/S", 
                                       "/D", 
                                       "/N",
                                       "/F",
                                       "/Desc",
                                       "/ModDate",
                                       "/CreationDate",
                                       "/Size"};

        #region PDFPortfolioSchemaField constructors

        /// <summary>
        /// Represents a PDF portfolio schema field object.
        /// </summary>
        public PDFPortfolioSchemaField()
        {
            // Build the field dictionary
            fieldDictionary = new PDFDictionary();
            fieldDictionary["/Type"] = new PDFName("/CollectionField");
        }

        internal PDFPortfolioSchemaField(PDFDictionary portfolioSchemaFieldDictionary)
        {
            // Build the collection...
            //
            fieldDictionary = portfolioSchemaFieldDictionary;
        }
        #endregion

        internal PDFDictionary Dictionary
        {
            get
            {
                return fieldDictionary;
            }
        }


        /// <summary>
        /// Gets or sets the type of the field.
        /// </summary>
        public PDFPortfolioSchemaFieldType Type
        {
            get
            {
                PDFPortfolioSchemaFieldType fieldType = PDFPortfolioSchemaFieldType.NoType;
                // Get the field type
                string type = fieldDictionary.GetValue("/Subtype", (string)null);
                if (type != null)
                {
                    // A /Subtype not in the table gives index -1, which is cast to the enum as is.
                    int index = Array.IndexOf(fieldTypes, type);
                    fieldType = (PDFPortfolioSchemaFieldType)index;
                }
                return fieldType;
            }
            set
            {
                // Negative enum values are refused because they have no entry in fieldTypes.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException
                        ("Type", "Field type cannot be NoType or Unknown.");
                }
                string type = fieldTypes[(int)value];
                fieldDictionary["/Subtype"] = new PDFName(type);
            }
        }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        public string Name
        {
            get
            {
                return fieldDictionary.GetValue("/N", (string)null);
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentNullException
                        ("Name", "Field name cannot be null or empty.");
                }
                fieldDictionary["/N"] = new PDFString(value);
            }
        }

        /// <summary>
        /// Gets or sets the field order in schema user interface
        /// </summary>
        public int Order
        {
            get
            {
                // A missing /O reads as 0, and a missing /V or /E below reads as true.
                return fieldDictionary.GetValue("/O", 0);
            }
            set
            {
                fieldDictionary["/O"] = new PDFNumber((double)value);
            }
        }

        /// <summary>
        /// Specifies if the field is visible in schema user interface.
        /// </summary>
        public bool Visible
        {
            get
            {
                return fieldDictionary.GetValue("/V", true);
            }
            set
            {
                fieldDictionary["/V"] = new PDFBoolean(value);
            }
        }

        /// <summary>
        /// Specifies if the field is editable by user in user interface.
        /// </summary>
        public bool Editable
        {
            get
            {
                return fieldDictionary.GetValue("/E", true);
            }
            set
            {
                fieldDictionary["/E"] = new PDFBoolean(value);
            }
        }
    }

    /// <summary>
    /// Represents the sorting scheme of a PDF portfolio.
    /// </summary>
    public class PDFPortfolioSortInformation
    {
        PDFDictionary sortInformationDictionary;

        #region PDFPortfolioSortInformation constructors

        /// <summary>
        /// Represents a PDF portfolio sort information object.
        /// </summary>
        public PDFPortfolioSortInformation()
        {
            // Build the sort info dictionary
            sortInformationDictionary = new PDFDictionary();
            sortInformationDictionary["/Type"] = new PDFName("/CollectionSort");

        }

        internal PDFPortfolioSortInformation(PDFDictionary portfolioSortDictionary)
        {
            // Build the collection
            //
            this.sortInformationDictionary = portfolioSortDictionary;

        }
        #endregion
        internal PDFDictionary Dictionary
        {
            get
            {
                return sortInformationDictionary;
            }
        }

        /// <summary>
        /// Gets or sets an array specifying the order in which to sort 
        /// the named fields. The first field in the array is the primary 
        /// sort key, the second field is the secondary sort key, and so on.
        /// </summary>
        public bool[] Ascending
        {
            get
            {
                bool[] result = null;
                // /A may be stored as a single boolean instead of an array; it is wrapped into a
                // one-element array so both forms read the same way.
                PDFArray ab = sortInformationDictionary.GetValue("/A", (PDFArray)null);
                if (ab == null)
                {
                    PDFBoolean sortedField = sortInformationDictionary["/A"] as PDFBoolean;
                    if (sortedField != null)
                    {
                        ab = new PDFArray();
                        ab.Add(sortedField);
                    }
                }
                if (ab != null)
                {
                    result = new bool[ab.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        PDFBoolean asc = ab[i] as PDFBoolean;
                        if (asc != null)
                        {
                            result[i] = asc.Value;
                        }
                        else
                        {
                            // A non-boolean entry reads as ascending.
                            result[i] = true;
                        }
                    }
                }
                return result;
            }
            set
            {
                // A null or empty array removes /A instead of writing an empty array.
                if (value != null && value.Length > 0)
                {
                    PDFArray sf = new PDFArray();
                    for (int i = 0; i < value.Length; i++)
                    {
                        sf.Add(new PDFBoolean(value[i]));
                    }
                    sortInformationDictionary["/A"] = sf;
                }
                else
                {
                    sortInformationDictionary.RemoveObject("/A");
                }
            }
        }

        /// <summary>
        /// Gets or sets an array specifying the order in which to sort the named fields. 
        /// The first field in the array is the primary sort key, the second field is 
        /// the secondary sort key, and so on. If any fields are listed in the schema but not in this array, 
        /// they are presumed to have an order value of 0 and a descending sort order.
        /// </summary>
        public string[] SortFields
        {
            get
            {
                string[] fields = null;
                // /S may likewise be a single name, which is read as a one-element list.
                PDFArray sf = sortInformationDictionary.GetValue("/S", (PDFArray)null);
                if (sf == null)
                {
                    PDFName sortedField = sortInformationDictionary["/S"] as PDFName;
                    if (sortedField != null)
                    {
                        sf = new PDFArray();
                        sf.Add(sortedField);
                    }
                }
                if (sf != null)
                {
                    fields = new string[sf.Length];
                    for (int i = 0; i < fields.Length; i++)
                    {
                        string @field = sf.nameItem(i);
                        // The leading '/' is stripped only when present, then the name is decoded
                        // into the plain form callers use.
                        if (@field.StartsWith("/"))
                        {
                            @field = @field.Substring(1);
                        }
                        @field = PDFIO.UnescapeName(@field);
                        fields[i] = @field;
                    }

                }
                return fields;
            }
            set
            {
                // Unlike Ascending, an empty or null value is rejected here instead of removing
                // /S.
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentNullException("SortFields",
                        "SortFields property cannot be null or an empty array.");
                }
                PDFArray sf = new PDFArray();
                for (int i = 0; i < value.Length; i++)
                {
                    string fieldName = "/" + PDFIO.EscapeName(value[i]);
                    sf.Add(new PDFName(fieldName));
                }
                sortInformationDictionary["/S"] = sf;
            }
        }
    }
}
