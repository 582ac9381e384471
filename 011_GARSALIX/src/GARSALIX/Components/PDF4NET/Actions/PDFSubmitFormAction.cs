using System;
using GARSALIX.Components.PDF4NET.Cos;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Specifies the data format in which the data will be submitted.
    /// </summary>
    public enum SubmitDataFormat
    {
        /// <summary>
        /// Order is irrelevant to storage; the format is kept in flag bits 4 (HTML), 32 (XFDF) and
        /// 256 (PDF).
        /// </summary>
        FDF,
        PDF,
        HTML,
        XFDF
    }

    /// <summary>
    /// Submits form data to a specified uniform resource locator (URL) on the World Wide Web.
    /// </summary>
    public class PDFSubmitFormAction : PDFAction
    {
        #region Local Variables

        protected List<string> fields;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSubmitFormAction"/> class.
        /// </summary>
        public PDFSubmitFormAction()
        {
            this.Dictionary.SetName("/S", "/SubmitForm");
            this.fields = new List<string>();

            // SubmitFields is set to false, which sets bit 1, so a new action submits every field
            // except those listed; with no list that means all fields.
            this.SubmitFields = false;
            this.DataFormat = SubmitDataFormat.FDF;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFSubmitFormAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the SubmitForm action.</param>
        internal PDFSubmitFormAction(PDFDictionary rawAction) :
            base(rawAction)
        {
            this.fields = new List<string>();

            // Entries that are not strings are skipped, so the list can be shorter than the raw
            // array.
            PDFArray rawFields = rawAction.GetArray("/Fields", null);
            if (rawFields != null)
            {
                for (int i = 0; i < rawFields.Length; i++)
                {
                    PDFString y = rawFields[i] as PDFString;
                    if (y != null)
                    {
                        this.fields.Add(y.Value);
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the URL of the web site to submit the form to.
        /// </summary>
        public string Url
        {
            get
            {
                string url = "";

                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d != null)
                {
                    url = d.GetString("/F", "");
                }
                else
                {
                    // A plain-string /F is also accepted when reading.
                    url = this.Dictionary.GetString("/F", "");
                }

                return url;
            }
            set
            {
                // An existing specification dictionary is reused as-is; a plain-string /F is
                // replaced by a new dictionary with /FS /URL.
                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d == null)
                {
                    d = new PDFDictionary();
                    d.SetName("/FS", "/URL");

                    this.Dictionary.SetValue("/F", d);
                }
                d.SetString("/F", value);
            }
        }

        /// <summary>
        /// Gets or sets the format of the data that is submitted
        /// </summary>
        public SubmitDataFormat DataFormat
        {
            get
            {
                SubmitDataFormat dataFormat = SubmitDataFormat.FDF;

                // When several format bits are set, the order of checks decides: PDF wins over
                // XFDF, and XFDF wins over HTML. Example: flags 36 (32+4) reads as XFDF.
                int flags = this.Dictionary.GetInt("/Flags", 0);
                if ((flags & 256) == 256)
                {
                    dataFormat = SubmitDataFormat.PDF;
                }
                else if ((flags & 32) == 32)
                {
                    dataFormat = SubmitDataFormat.XFDF;
                }
                else if ((flags & 4) == 4)
                {
                    dataFormat = SubmitDataFormat.HTML;
                }
                else
                {
                    dataFormat = SubmitDataFormat.FDF;
                }

                return dataFormat;  
            }
            set
            {
                // The existing flags are read first so that only bits 4, 32 and 256 change; all
                // other options are kept.
                int flags = this.Dictionary.GetInt("/Flags", 0);

                switch (value)
                {
                    // FDF has no bit of its own and is stored as all three format bits cleared.
                    case SubmitDataFormat.FDF:
                        flags = flags & ~4;
                        flags = flags & ~32;
                        flags = flags & ~256;
                        break;

                    case SubmitDataFormat.HTML:
                        flags = flags | 4;
                        flags = flags & ~32;
                        flags = flags & ~256;
                        break;

                    case SubmitDataFormat.PDF:
                        flags = flags & ~4;
                        flags = flags & ~32;
                        flags = flags | 256;
                        break;

                    case SubmitDataFormat.XFDF:
                        flags = flags & ~4;
                        flags = flags | 32;
                        flags = flags & ~256;
                        break;
                }

                this.Dictionary.SetInt("/Flags", flags); 
            }
        }

        /// <summary>
        /// The list of fully qualified names of the forms fields that shell are submitted.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                // This returns the live list; changes to it reach /Fields only when the property
                // is reassigned.
                return this.fields;
            }
            set
            {
                if (value == null)
                {
                    // Assigning null removes /Fields but keeps the previous list in memory.
                    this.Dictionary.RemoveObject("/Fields");
                }
                else
                {
                    this.fields = value;

                    PDFArray rawFields = this.Dictionary.GetArray("/Fields", null);
                    if (rawFields == null)
                    {
                        rawFields = new PDFArray();
                        this.Dictionary.SetValue("/Fields", rawFields);
                    }

                    // The array is refilled in place, so it always mirrors the list that was just
                    // assigned.
                    rawFields.Clear();   
    
                    for (int i = 0; i < this.fields.Count; i++)
                    {
                        PDFString y = new PDFString(this.fields[i]);
                        rawFields.Add(y);
                    }
                }
            }
        }

        /// <summary>
        /// If true, submit form fields; if false, submit all fields except those identified by Fields.
        /// </summary>
        public bool SubmitFields
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 1 set means exclude the listed fields, so the property reads true only when
                // the bit is clear.
                return (flags & 1) != 1;
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    // Masking with 65534 clears bit 1 but also drops every bit above 16. Example:
                    // flags 65537 becomes 0.
                    flags = flags & 65534;
                }
                else
                {
                    flags = flags | 1;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, include field names that have no value; if false, omit field names that have no value.
        /// </summary>
        public bool IncludeNoValueFields
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 2 controls whether fields without a value are included.
                return ((flags & 2) == 2);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 2;
                }
                else
                {
                    flags = flags & ~2;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, submit the form by using the GET method; if false, submit it by using the POST method
        /// </summary>
        public bool UseHttpGet
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 8 selects GET. It is kept independently of the format bits, and the setter
                // changes no other flag.
                return ((flags & 8) == 8);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 8;
                }
                else
                {
                    flags = flags & ~8;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, submit the coordinates of the mouse click that triggered the submission.
        /// </summary>
        public bool SubmitCoordinates
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 16 controls whether the click coordinates are submitted.
                return ((flags & 16) == 16);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 16;
                }
                else
                {
                    flags = flags & ~16;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, include incremental updates to the associated PDF file; if false, submit a responses based on the original PDF document only.
        /// </summary>
        public bool IncludeAppendSaves
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 64 controls whether incremental updates are included.
                return ((flags & 64) == 64);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 64;
                }
                else
                {
                    flags = flags & ~64;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, include markup annotations; if false, exclude markup annotations.
        /// </summary>
        public bool IncludeAnnotations
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 128 controls whether markup annotations are included.
                return ((flags & 128) == 128);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 128;
                }
                else
                {
                    flags = flags & ~128;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, submit date values in canonical format.
        /// </summary>
        public bool UseCanonicalDateTimeFormat
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 512 selects the canonical date format.
                return ((flags & 512) == 512);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 512;
                }
                else
                {
                    flags = flags & ~512;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, exclude markup annotations which originate from the PDF authoring application or Annotation tool.
        /// </summary>
        public bool ExcludeNonUserAnnotations
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 1024 controls the exclusion of annotations that did not come from the user.
                return ((flags & 1024) == 1024);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 1024;
                }
                else
                {
                    flags = flags & ~1024;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        /// <summary>
        /// If true, include by reference any non-form fields in the document that are encapsulated inside any form fields.
        /// </summary>
        public bool EmbedForm
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 8192 is the embed-form option. All of these setters read and write the whole
                // /Flags value, so they must not cache it between calls.
                return ((flags & 8192) == 8192);
            }
            set
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);

                if (value)
                {
                    flags = flags | 8192;
                }
                else
                {
                    flags = flags & ~8192;
                }

                this.Dictionary.SetInt("/Flags", flags);
            }
        }

        #endregion
    }
}
