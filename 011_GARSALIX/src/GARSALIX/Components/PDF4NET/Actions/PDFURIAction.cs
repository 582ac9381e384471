using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Opens the specified uniform resource identifier (URI).
    /// </summary>
    public class PDFURIAction : PDFAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFURIAction"/> class.
        /// </summary>
        public PDFURIAction()
        {
            this.Dictionary.SetName("/S", "/URI");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFURIAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the URI action.</param>
        internal PDFURIAction(PDFDictionary rawAction) : base(rawAction)
        {
        }    

        /// <summary>
        /// Gets or sets the URI of the action.
        /// </summary>
        public string URI
        {
            get
            {
                // A missing /URI key reads as an empty string rather than null.
                return this.Dictionary.GetString("/URI", "");
            }
            set
            {
                this.Dictionary.SetString("/URI", value);
            }
        }
    }
}
