using System;
using GARSALIX.Components.PDF4NET.Cos;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Resets form fields.
    /// </summary>
    public class PDFResetFormAction : PDFAction
    {
        #region Local Variables

        protected List<string> fields;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFResetFormAction"/> class.
        /// </summary>
        public PDFResetFormAction()
        {
            this.Dictionary.SetName("/S", "/ResetForm");

            // A new action starts with an empty list and no /Fields key; the key is only written
            // when Fields is assigned.
            this.fields = new List<string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFResetFormAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the ResetForm action.</param>
        internal PDFResetFormAction(PDFDictionary rawAction) : 
            base(rawAction)
        {
            this.fields = new List<string>();

            PDFArray rawFields = rawAction.GetArray("/Fields", null);
            if(rawFields != null)
            {
                for (int i = 0; i < rawFields.Length; i++)
                {
                    // Entries that are not strings are skipped, so the list can be shorter than
                    // the raw array.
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
        /// The list of fully qualified names of the forms fields that shell be reset.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                // This returns the live list. Adding to it does not update /Fields; only assigning
                // the property writes the array.
                return this.fields;
            }
            set
            {
                if (value == null)
                {
                    // Assigning null removes /Fields but keeps the previous list in memory, so the
                    // getter still returns the old names.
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

                    // The existing array is cleared and refilled in place, so other holders of
                    // that array see the new content.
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
        /// Determines whether the fields listed in Fields are reset (true) or all fields except those listed in Fields are reset (false).
        /// </summary>
        public bool ResetFields
        {
            get
            {
                int flags = this.Dictionary.GetInt("/Flags", 0);
                // Bit 1 set means "reset all except those listed", so true means the listed fields
                // are the ones reset.
                return (flags & 1) != 1;
            }
            set
            {
                // This overwrites every other flag bit and leaves only bit 1 or none.
                int flags = value ? 0 : 1;
                
                this.Dictionary.SetInt("/Flags", flags);
            }
        } 

        #endregion
    }
}
