using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Lists the predefined document actions.
    /// </summary>
    public enum NamedAction
    {
        /// <summary>
        /// Each member name, prefixed with '/', is written as the /N value, so renaming a member
        /// changes the stored name.
        /// </summary>
        NextPage,
        PrevPage,
        FirstPage,
        LastPage
    }

    /// <summary>
    /// Executes one of the predefined viewer commands.
    /// </summary>
    public class PDFNamedAction : PDFAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFNamedAction"/> class.
        /// </summary>
        public PDFNamedAction()
        {
            this.Dictionary.SetName("/S", "/Named");

            // New actions start as NextPage so that /N is always present.
            this.NamedAction = NamedAction.NextPage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFNamedAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the Named action.</param>
        internal PDFNamedAction(PDFDictionary rawAction) : base(rawAction)
        {
        }

        /// <summary>
        /// Gets the named action.
        /// </summary>
        public NamedAction NamedAction
        {
            get
            {
                // The leading '/' of the name is dropped before Enum.Parse; a missing /N reads
                // as "". Names outside the enum make Parse throw.
                string action = this.Dictionary.GetString("/N", "").TrimStart('/');

                return (NamedAction)Enum.Parse(typeof(NamedAction), action, true);
            }
            set
            {
                this.Dictionary.SetName("/N", "/" + value.ToString()); 
            }
        }  
    }
}
