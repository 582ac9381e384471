using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Changes the view to a specified destination (page, location, and magnification factor) in a different document.
    /// </summary>
    public class PDFRemoteGoToAction : PDFAction
    {
        #region Local Variables

        private string destNameRemoteGoTo;
        private PDFRemotePageDestination destinationRemoteGoTo; 

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFRemoteGoToAction"/> class.
        /// </summary>
        public PDFRemoteGoToAction()
        {
            this.Dictionary.SetName("/S", "/GoToR");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFRemoteGoToAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the remote GoTo action.</param>
        internal PDFRemoteGoToAction(PDFDictionary rawAction) :
            base(rawAction)
        {
            // As with GoTo, /D may be an explicit array or a name string, and at most one of the
            // two fields ends up set.
            PDFArray destinationArray = rawAction.GetArray("/D", null); 
            if(destinationArray != null)
            {
                this.destinationRemoteGoTo = new PDFRemotePageDestination(destinationArray);
            }
            else
            {
                PDFString y = rawAction.GetValue("/D") as PDFString;
                if(y != null)
                {
                    this.destNameRemoteGoTo = y.Value;
                }
            }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The destination name comes from the loaded dictionary only; assigning Destination does
        /// not update it.
        /// </summary>
        internal string DestinationName
        {
            get
            {
                return this.destNameRemoteGoTo;
            }
        } 

        #endregion

        #region Public Properties

        /// <summary>
        /// The target of the action.
        /// </summary>
        public PDFRemotePageDestination Destination
        {
            get
            {
                return this.destinationRemoteGoTo;
            }
            set
            {
                if (this.destinationRemoteGoTo != value)
                {
                    this.destinationRemoteGoTo = value;

                    if (this.destinationRemoteGoTo == null)
                    {
                        this.Dictionary.RemoveObject("/D");
                    }
                    else
                    {
                        // The raw destination array is stored as-is, so later edits to that array
                        // show up in the action.
                        this.Dictionary.SetValue("/D", this.destinationRemoteGoTo.RawDestination);
                    }
                }
            }
        }

        /// <summary>
        /// The target file of the action.
        /// </summary>
        public string FileName
        {
            get
            {
                // When /F is absent in both of its forms, the result is an empty string rather
                // than null.
                string fileName = "";

                // /F may be a file specification dictionary or a plain string, and both forms are
                // accepted when reading.
                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d != null)
                {
                    fileName = d.GetString("/F", "");
                    if (fileName == "")
                    {
                        // /UF is used only when the specification's /F is empty or missing.
                        // Example: a specification with only /UF "a.pdf" returns "a.pdf".
                        fileName = d.GetString("/UF", "");
                    }
                }
                else
                {
                    fileName = this.Dictionary.GetString("/F", "");
                }

                return fileName;
            }
            set
            {
                // An existing specification dictionary is reused, but a plain-string /F is
                // replaced by a new specification dictionary.
                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d == null)
                {
                    d = new PDFDictionary();
                    d.SetName("/Type", "/Filespec");

                    this.Dictionary.SetValue("/F", d);
                }
                // Only /F is written, so an existing /UF keeps its old value, and the getter still
                // prefers /F over it.
                d.SetString("/F", value);
            }
        }

        /// <summary>
        /// Determines whether the target document is opened in a new window or not. Default value: false.
        /// </summary>
        public bool NewWindow
        {
            get
            {
                // A missing /NewWindow key reads as false.
                return this.Dictionary.GetBoolean("/NewWindow", false);
            }
            set
            {
                this.Dictionary.SetBoolean("/NewWindow", value);
            }
        }

        #endregion
    }
}
