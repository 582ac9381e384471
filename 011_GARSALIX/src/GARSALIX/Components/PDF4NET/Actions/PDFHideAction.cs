using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Sets the specified form field to hidden or visible.
    /// </summary>
    public class PDFHideAction : PDFAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFHideAction"/> class.
        /// </summary>
        public PDFHideAction()
        {
            this.Dictionary.SetName("/S", "/Hide");
           
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFHideAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the Hide action.</param>
        internal PDFHideAction(PDFDictionary rawAction) : base(rawAction)
        {
        }

        /// <summary>
        /// Determines the form field to be hidden or shown.
        /// </summary>
        public string FieldName
        {
            get
            {
                // A missing /T key reads as an empty field name.
                return this.Dictionary.GetString("/T", "");
            }
            set
            { 
                this.Dictionary.SetString("/T", value); 
            }
        }

        /// <summary>
        /// Determines whether he specified visibility action is to hide(true) or show(false) the field.
        /// </summary>
        public bool Hide
        {
            get
            {
                // A missing /H key reads as true, meaning hide, which matches the default stated
                // for this property.
                return this.Dictionary.GetBoolean("/H", true);
            }
            set
            {
                this.Dictionary.SetBoolean("/H", value); 
            }
        }
    }
}
