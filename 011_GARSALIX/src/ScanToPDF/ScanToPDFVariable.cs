/*
 * Pairs a name, fixed at construction, with an object value and a flag for including it in output
 * document metadata. Every constructor sets that flag to true unless it is passed explicitly.
 */
using ScanToPDF.Core;

namespace ScanToPDF
{
    public class ScanToPDFVariable
    {
        #region Public Properties
        public string Name { get; private set; }
        public object Value { get; set; }
        public string StringValue
        {
            get
            {
                if (Value == null)
                {
                    return null;
                }

                return Value.ToString();
            }
        }
        public bool IncludeInOutputDocumentMetaData { get; set; }
        #endregion

        #region Constructors
        public ScanToPDFVariable(string varName)
        {
            Name = varName;
            Value = null;
            IncludeInOutputDocumentMetaData = true;
        }

        public ScanToPDFVariable(string varName, object varValue)
            : this(varName)
        {
            Value = varValue;
        }

        public ScanToPDFVariable(string varName, object varValue, bool includeInOutputDocumentMetaData)
            : this(varName, varValue)
        {
            IncludeInOutputDocumentMetaData = includeInOutputDocumentMetaData;
        }

        /// <summary>
        /// Copies only the name and value, so the copy's metadata flag is reset to true.
        /// </summary>
        public ScanToPDFVariable(ScanToPDFVariable variable)
            : this(variable.Name, variable.Value)
        { }
        #endregion

        /// <summary>
        /// Passes the string form rather than the object; in ScanToPDFVariableCollection.Write a
        /// null StringValue removes an existing entry with that name, and a null collection is
        /// skipped here.
        /// </summary>
        public void WriteTo(ScanToPDFVariableCollection vars)
        {
            if (vars != null)
            {
                vars.Write(Name, StringValue);
            }
        }
    }
}
