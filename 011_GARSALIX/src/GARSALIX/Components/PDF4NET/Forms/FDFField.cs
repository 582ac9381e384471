/*
 * Holds one terminal field read from an FDF file: its dot-joined full name, its value text (empty
 * when absent) and six flag numbers. Each flag number starts at long.MaxValue, which marks it as
 * absent, so a consumer can tell a missing flag entry apart from one that is zero.
 */
using System.Collections;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents FDF form field. 
    /// </summary>
    public sealed class FDFField
    {
        string name;
        string value = "";
        /// <summary>
        /// long.MaxValue is the absent marker. An /Ff of 0 clears every flag on the target PDF
        /// field, while long.MaxValue makes PDFField.ApplyFDFSettings fall back to SetFf and ClrFf
        /// instead.
        /// </summary>
        long ff = long.MaxValue;
        long setFf = long.MaxValue;
        long clrFf = long.MaxValue;
        long f = long.MaxValue;
        long setF = long.MaxValue;
        long clrF = long.MaxValue;
        ArrayList opt;


        internal FDFField()
        {
        }

        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        public string Name
        {
            get { return name; }
            internal set { name = value; }
        }
        
        /// <summary>
        /// Gets field a value.
        /// </summary>
        public string Value
        {
            get { return value; }
            internal set { this.value = value; }
        }

        internal long Ff
        {
            get { return ff; }
            set { ff = value; }
        }

        internal long SetFf
        {
            get { return setFf; }
            set { setFf = value; }
        }

        internal long ClrFf
        {
            get { return clrFf; }
            set { clrFf = value; }
        }

        internal long F
        {
            get { return f; }
            set { f = value; }
        }

        internal long SetF
        {
            get { return setF; }
            set { setF = value; }
        }

        internal long ClrF
        {
            get { return clrF; }
            set { clrF = value; }
        }

        internal ArrayList OptArray
        {
            get { return opt; }
            set { opt = value; }
        }
    }
}
