/*
 * A string-valued field whose multiline flag and maximum length can be read publicly but are set
 * only through internal setters. Writes to Text go through SetInternalValue, which drops them on
 * ReadOnly or Protected fields, rejects non-strings, stores the value and then calls UpdateXmlNode
 * and SynchronizeAcroFormField. GetFormattedValue lays the canonical text over the picture clause
 * for display.
 */
using System;
using System.Text;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFATextEditField: XFAField
    {
        protected bool multiline;
        protected int maxLen;
        private bool forceTopAlign;

        internal XFATextEditField()
        {
            this.valueType = XFAContentType.Text;
            forceTopAlign = true;
        }

        public string Text
        {
            get
            {
                if (this.internalValue == null)
                {
                    return null;
                }
                return this.internalValue.ToString();
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        internal bool ForceTopAlign
        {
            get
            {
                return this.forceTopAlign;
            }
            set
            {
                this.forceTopAlign = value;
            }
        }

        public bool Multiline
        {
            get
            {
                return this.multiline;
            }
        }

        internal bool _Multiline
        {
            set
            {
                this.multiline = value;
            }
        }

        public int MaxLen
        {
            get
            {
                return this.maxLen;
            }
        }

        internal int _MaxLen
        {
            set
            {
                // A negative length is stored as 0.
                this.maxLen = value < 0 ? 0 : value;
            }
        }

        /// <summary>
        /// Each A, X, O, 0 or 9 in the clause takes the next value character, whatever kind of
        /// character it is, and every other clause character is copied as is. Output stops once the
        /// value runs out, which drops trailing literals, and value characters beyond the clause
        /// are lost. For example "{XX-99}" with "AB12" gives "AB-12", and with "AB" it gives "AB".
        /// </summary>
        protected internal override string GetFormattedValue()
        {
            string op = this.ExtractPictureClause(this.picture);
            string canonicalValue = this.GetCanonicalValue();            
            if (op.Length > 0)
            {
                StringBuilder buffer = new StringBuilder();
                int j = 0;
                for (int i = 0; i < op.Length; i++)
                {
                    if (j >= canonicalValue.Length)
                    {
                        break;
                    }
                    if (op[i] == 'A' || op[i] == 'X' || op[i] == 'O' ||
                        op[i] == '0' || op[i] == '9')
                    {
                        buffer.Append(canonicalValue[j]);
                        j++;
                    }
                    else
                    {
                        buffer.Append(op[i]);
                    }
                }
                canonicalValue = buffer.ToString();
            }
            return canonicalValue;
        }

        /// <summary>
        /// Returns the text between the first '{' and the next '}'. It returns everything after '{'
        /// when no '}' follows, the whole pattern when there is no '{', and an empty string for
        /// null.
        /// </summary>
        private string ExtractPictureClause(string pattern)
        {
            if (pattern != null)
            {
                int index = pattern.IndexOf("{");
                if (index != -1)
                {
                    pattern = pattern.Substring(index + 1);
                    index = pattern.IndexOf("}");
                    if (index != -1)
                    {
                        pattern = pattern.Substring(0, index);
                    }
                }
            }
            else
            {
                pattern = "";
            }
            return pattern;
        }

        /// <summary>
        /// Writes to ReadOnly or Protected fields are dropped silently. Null clears the value, and
        /// any non-string, such as a number, throws ArgumentException instead of being converted.
        /// </summary>
        protected override void SetInternalValue(object internalValue)
        {
            if (this.access == XFAContentAccess.ReadOnly ||
                this.access == XFAContentAccess.Protected)
            {
                return;
            }

            if (internalValue is string || internalValue == null)
            {
                this.internalValue = internalValue;
                this.UpdateXmlNode();
                this.SynchronizeAcroFormField();
                return;
            }
            throw new System.ArgumentException("The field accepts only string values.", "Value");
        }
    }
}
