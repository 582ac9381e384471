using System;
using System.Collections.Generic;
using System.Collections;
using System.Dynamic;
using System.Reflection;
using ScanToPDF.Core;

namespace ScanToPDF
{
    /// <summary>
    /// Defines a collection of <see cref="ScanToPDFVariable"/> and implements the <strong>System.IDictionary</strong> interface.
    /// Is a VERY important business object. Do NOT modify without having a very strong cause to do that.
    /// </summary>
    public class ScanToPDFVariableCollection : Dictionary<string, ScanToPDFVariable>, IScanToPDFVariableCollection, IScanToPDFValueCollection
    {
        #region Public Properties
        /// <summary>
        /// Gets the list of variables names.
        /// </summary>
        /// <value>
        /// The list of variables names.
        /// </value>
        public List<string> VariableNameList { get { return new List<string>(this.Keys); } }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanToPDFVariableCollection"/> class.
        /// </summary>
        public ScanToPDFVariableCollection()
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanToPDFVariableCollection"/> class.
        /// </summary>
        /// <param name="dictionary">The initial <see cref="ScanToPDFVariable"/>s list.</param>
        public ScanToPDFVariableCollection(IDictionary<string, ScanToPDFVariable> dictionary)
            : base(dictionary, StringComparer.InvariantCultureIgnoreCase)
        {
        }
        #endregion

        #region IScanToPDFValueCollection Members

        #region Write
        /// <summary>
        /// Replaces the whole stored variable object, so its IncludeInOutputDocumentMetaData flag
        /// comes from the argument, unlike Write(string, object).
        /// </summary>
        public void Write(ScanToPDFVariable var)
        {
            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                DebugAssignment(var.Name, var.Value);
            if (ContainsKey(var.Name))
            {
                this[var.Name] = var;
            }
            else
            {
                Add(var.Name, var);
            }
        }

        /// <summary>
        /// Null means delete: writing null to an existing name removes it, while writing null to an
        /// unknown name still adds an entry holding null. A non-null value updates the stored
        /// object in place and keeps its metadata flag.
        /// </summary>
        public void Write(string varName, object varValue)
        {
            if (ScanToPDFCore.StaticTraceSwitch.TraceVerbose)
                DebugAssignment(varName, varValue);
            if (ContainsKey(varName))
            {
                if (varValue == null)
                    Remove(varName);
                else
                    this[varName].Value = varValue;
            }
            else
            {
                Add(varName, new ScanToPDFVariable(varName, varValue));
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Returns null for a missing variable or a null value unless defaultToEmpty is set, in
        /// which case both give an empty string.
        /// </summary>
        public string ReadStringValue(string varName, bool defaultToEmpty)
        {
            string varValue = null;

            ScanToPDFVariable var = GetVariable(varName);
            if (var != null)
            {
                varValue = var.StringValue;
            }
            if (defaultToEmpty && varValue == null)
                varValue = String.Empty;
            return varValue;
        }

        public object Read(string varName)
        {
            ScanToPDFVariable var = GetVariable(varName);

            if (var != null)
            {
                return var.Value;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Lookup ignores case under the invariant culture, so "Title" and "TITLE" find the same
        /// entry; a null name throws from ContainsKey.
        /// </summary>
        public ScanToPDFVariable GetVariable(string varName)
        {
            if (this.ContainsKey(varName))
            {
                return this[varName];
            }
            return null;
        }
        #endregion

        # region Public Functions
        /// <summary>
        /// Does nothing if the name exists, so an existing value is never cleared.
        /// </summary>
        public void AddVariableByName(string varName)
        {
            if (!ContainsKey(varName))
            {
                Add(varName, new ScanToPDFVariable(varName));
            }
        }
        /// <summary>
        /// Adds a range of <see cref="ScanToPDFVariable" />.
        /// </summary>
        /// <param name="scanToPDFVariableCollection">The <see cref="ScanToPDFVariable" /> to be added to the end of the <see cref="ScanToPDFVariableCollection" />.</param>
        public void AddRange(IScanToPDFVariableCollection scanToPDFVariableCollection)
        {
            if (scanToPDFVariableCollection != null && scanToPDFVariableCollection.Count > 0)
            {
                // Entries are written by reference, so both collections then share the same
                // variable objects.
                foreach (KeyValuePair<string, ScanToPDFVariable> variable in scanToPDFVariableCollection)
                {
                    Write(variable.Value);
                }
            }
        }
        /// <summary>
        /// Adds a range of <see cref="ScanToPDFVariable" />.
        /// </summary>
        /// <param name="scanToPDFValueCollection">The <see cref="ScanToPDFVariable" /> to be added to the end of the <see cref="ScanToPDFVariableCollection" />.</param>
        public void AddRange(IScanToPDFValueCollection scanToPDFValueCollection)
        {
            if (scanToPDFValueCollection != null && scanToPDFValueCollection.Count > 0)
            {
                // Goes through Write(string, object), so names whose value reads back as null are
                // removed here rather than copied.
                foreach (string varName in scanToPDFValueCollection.VariableNameList)
                {
                    Write(varName, scanToPDFValueCollection.Read(varName));
                }
            }
        }
        #endregion

        #region Private Functions
        private void DebugAssignment(string varName, object varValue)
        {
            // GetCallingAssembly reports the assembly that called this private helper, which is
            // this one.
            Assembly assy = System.Reflection.Assembly.GetCallingAssembly();
            string assemblyName = assy != null ? assy.FullName : String.Empty;
            ScanToPDFCore.StaticWriteLine(String.Format("{0}:={1} (assignment executed by {2})", varName, varValue, assemblyName));
        }
        #endregion

        System.Collections.Generic.Dictionary<string, ScanToPDFVariable>.Enumerator IScanToPDFVariableCollection.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
