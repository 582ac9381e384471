using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// A PDF action that is executed, when annotations, outline items, or
    /// document level events are triggered.
    /// </summary>
    public abstract class PDFAction
    {
        #region Local Variables

        /// <summary>
        /// The raw PDF object.
        /// </summary>
        private PDFDictionary rawAction;
        /// <summary>
        /// The chained actions.
        /// </summary>
        private PDFActionCollection nextActions;  

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAction"/> class.
        /// </summary>
        protected PDFAction() : this(new PDFDictionary())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAction"/> class.
        /// </summary>
        /// <param name="rawAction">A raw PDFDictionary object that encapsulates the document action.</param>
        protected PDFAction(PDFDictionary rawAction)
        {
            // Every action object wraps exactly one dictionary, and all property setters write
            // straight into it, so changes reach the document without a separate save step.
            this.rawAction = rawAction;

            // A chained /Next array is created when it is absent, so the Actions collection is
            // never null and always has a backing array to write into.
            PDFArray actions = rawAction.GetArray("/Next", null);

            if(actions == null)
            {
                actions = new PDFArray();

                // The Modified flags are reset after adding the empty array, so that merely
                // wrapping an action does not mark a loaded document as changed.
                rawAction.SetValue("/Next", actions);
                rawAction.Modified = false; 
                actions.Modified = false;
            }

            this.nextActions = new PDFActionCollection(actions);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the PDF dictionary that backs the action.
        /// </summary>
        public PDFDictionary Dictionary
        {
            get
            {
                return rawAction;
            }
        }

        /// <summary>
        /// Gets all chained actions that are executed when the actual action finishes.
        /// </summary>
        public PDFActionCollection Actions
        {
            get
            {
                return nextActions;
            }
        } 

        #endregion
        
        #region Internal Static Methods

        /// <summary>
        /// Creates a new PDFAction instance using a raw action dictionary.
        /// </summary>
        /// <param name="rawAction">The raw action dictionary.</param>
        /// <returns>A new PDFAction instance.</returns>
        internal static PDFAction GetAction(PDFDictionary rawAction)
        {
            PDFAction action = null;

            if(rawAction != null)
            {
                // The /S name picks the subclass. Types not listed here, including a missing /S
                // that reads as "", give null, so callers must handle a null action.
                string actionType = rawAction.GetString("/S", "");
                                
                if(actionType == "/GoTo")
                {
                    // The checks are independent ifs, not else-ifs; only one can match because
                    // each compares against a different name.
                    action = new PDFGoToAction(rawAction);
                }

                if(actionType == "/GoToR")
                {
                    action = new PDFRemoteGoToAction(rawAction);
                }

                if(actionType == "/Launch")
                {
                    action = new PDFLaunchAction(rawAction);
                }

                if(actionType == "/URI")
                {
                    action = new PDFURIAction(rawAction);
                }

                if(actionType == "/JavaScript")
                {
                    action = new PDFJavaScriptAction(rawAction);
                }

                if(actionType == "/SubmitForm")
                {
                    action = new PDFSubmitFormAction(rawAction);
                }

                if(actionType == "/ResetForm")
                {
                    action = new PDFResetFormAction(rawAction);
                }

                if(actionType == "/Hide")
                {
                    action = new PDFHideAction(rawAction);
                }

                if(actionType == "/Named")
                {
                    action = new PDFNamedAction(rawAction);
                }
            }

            return action; 
        }

        #endregion        
    }
}
