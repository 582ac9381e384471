using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Changes the view to a specified destination (page, location, and magnification factor)
    /// </summary>
    public class PDFGoToAction : PDFAction
    {
        #region Local Variables

        private string destNameGoTo;
        private PDFPageDestination destinationGoTo; 

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFGoToAction"/> class.
        /// </summary>
        public PDFGoToAction()
        {
            this.Dictionary.SetName("/S", "/GoTo");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFGoToAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the GoTo action.</param>
        internal PDFGoToAction(PDFDictionary rawAction) :
            base(rawAction)
        {
            // /D is either an explicit destination array or a named destination string; only one
            // of the two fields is filled in, and if neither form is present both stay null.
            PDFArray destinationArray = rawAction.GetArray("/D", null); 
            if(destinationArray != null)
            {
                this.destinationGoTo = new PDFPageDestination(destinationArray);
            }
            else
            {
                PDFString y = rawAction.GetValue("/D") as PDFString;
                if(y != null)
                {
                    this.destNameGoTo = y.Value;
                }
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The name is read-only here; assigning Destination does not clear it.
        /// </summary>
        internal string DestinationName
        {
            get
            {
                return this.destNameGoTo;
            }
        } 

        #endregion

        #region Public Properties

        /// <summary>
        /// The target of the action.
        /// </summary>
        public PDFPageDestination Destination
        {
            get
            {
                return this.destinationGoTo;
            }
            set
            {
                // When the value is the same reference the setter does nothing, which avoids
                // rewriting /D needlessly.
                if(this.destinationGoTo != value)
                {
                    this.destinationGoTo = value; 

                    if(this.destinationGoTo == null)
                    {
                        // Setting the destination to null removes /D entirely, so no stale
                        // destination is left in the dictionary.
                        this.Dictionary.RemoveObject("/D");
                    }
                    else
                    {
                        this.Dictionary.SetValue("/D", this.destinationGoTo.RawDestination);
                    }
                }
            }
        }         

        #endregion
    }
}
