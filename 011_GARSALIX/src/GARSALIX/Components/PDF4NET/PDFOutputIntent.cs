using System;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a single output intent
    /// </summary>
    public class PDFOutputIntent
    {
        #region private members
        private PDFCosObject outputIntentObject;
        private PDFICCColorSpace destinationOutputProfile;
        #endregion //endof private members

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFOutputIntent"/> class.
        /// </summary>
        public PDFOutputIntent()
            : this(new PDFCosObject())
        {
            // The constructor chained above leaves the dictionary without /Type; setting it here
            // ensures new intents are typed, and setting an identifier right after keeps the
            // required /OutputConditionIdentifier present.
            this.outputIntentObject.Dictionary.SetName("/Type", "/OutputIntent");
            OutputConditionIdentifier = "Custom";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFOutputIntent"/> class.
        /// </summary>
        /// <param name="outputIntentObject">The output intent object.</param>
        internal PDFOutputIntent(PDFCosObject outputIntentObject)
        {
            this.outputIntentObject = outputIntentObject;

            //since this is an icc based destination profile stream - save it as a color space object
            //for further re-use
            PDFCosObject iccBasedCosProfile = outputIntentObject.Dictionary.GetCosObject("/DestOutputProfile", null);
            if (iccBasedCosProfile != null)
            {
                PDFArray iccBased = new PDFArray();
                iccBased.Add(new PDFName("/ICCBased"));
                iccBased.Add(iccBasedCosProfile);

                destinationOutputProfile = new PDFICCColorSpace(iccBased);
            }
        }
        #endregion //endof Ctor
        #region Public properties

        /// <summary>
        /// Gets or sets the output intent object.
        /// </summary>
        /// <value>The output intent object.</value>
        internal PDFCosObject OutputIntentObject
        {
            get { return this.outputIntentObject; }
            set { this.outputIntentObject = value; }
        }

        /// <summary>
        /// Gets or sets the type of the output intent.
        /// </summary>
        /// <value>The type of the output intent.</value>
        public PDFOutputIntentType Type
        {
            get
            {
                PDFOutputIntentType retType = PDFOutputIntentType.Unknown;
                // Any /S other than the two known subtype names, or no /S at all, gives Unknown.
                string type = outputIntentObject.Dictionary.GetString("/S", "");

                switch (type)
                {
                    case "/GTS_PDFX":
                        retType = PDFOutputIntentType.PDFX;
                        break;
                    case "/GTS_PDFA1":
                        retType = PDFOutputIntentType.PDFA1;
                        break;
                }

                return retType;
            }
            set
            {
                // Unknown cannot be stored; it only reports a subtype that is not recognized.
                if (value == PDFOutputIntentType.Unknown)
                {
                    throw new ArgumentOutOfRangeException("Type", "Output intent type cannot be unknown.");
                }

                switch (value)
                {
                    case PDFOutputIntentType.PDFA1:
                        outputIntentObject.Dictionary.SetName("/S", "/GTS_PDFA1");
                        break;
                    case PDFOutputIntentType.PDFX:
                        outputIntentObject.Dictionary.SetName("/S", "/GTS_PDFX");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// A human readable description of the characterized printing condition.
        /// </summary>
        /// <value>The output condition.</value>
        public string OutputCondition
        {
            get
            {
                // GetString returns the object's ToString form, so the text comes from the
                // PDFString's own string conversion.
                return outputIntentObject.Dictionary.GetString("/OutputCondition", null);
            }
            set
            {
                // Setting null removes the entry, and the getter then returns null again.
                if (value == null)
                {
                    outputIntentObject.Dictionary.RemoveObject("/OutputCondition");
                    return;
                }

                outputIntentObject.Dictionary.SetString("/OutputCondition", value);
            }
        }

        /// <summary>
        /// A string that identifies the characterized printing condition.
        /// </summary>
        /// <value>The output condition identifier.</value>
        public string OutputConditionIdentifier
        {
            get
            {
                return outputIntentObject.Dictionary.GetString("/OutputConditionIdentifier", null);
            }
            set
            {
                // Unlike the other string properties this one cannot be cleared, because a null or
                // empty value throws.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("OutputConditionIdentified", "The OutputConditionIdentifier cannot be null or empty.");
                
                outputIntentObject.Dictionary.SetString("/OutputConditionIdentifier", value);
            }
        }

        /// <summary>
        /// The URL of a registry (such as CGATS TR 001) in which the characterized printing 
        /// condition given by OutputConditionIdentifier is defined.
        /// </summary>
        /// <value>The name of the registry.</value>
        public string RegistryName
        {
            get
            {
                return outputIntentObject.Dictionary.GetString("/RegistryName", null);
            }
            set
            {
                if (value == null)
                {
                    outputIntentObject.Dictionary.RemoveObject("/RegistryName");
                    return;
                }

                outputIntentObject.Dictionary.SetString("/RegistryName", value);
            }
        }

        /// <summary>
        /// Custom string for additional human readable info
        /// </summary>
        /// <value>The info.</value>
        public string Info
        {
            get
            {
                return outputIntentObject.Dictionary.GetString("/Info", null);
            }
            set
            {
                if (value == null)
                {
                    outputIntentObject.Dictionary.RemoveObject("/Info");
                    return;
                }

                outputIntentObject.Dictionary.SetString("/Info", value);
            }
        }

        /// <summary>
        /// A stream defining the destination output intent
        /// </summary>
        /// <value>The destination output intent.</value>
        public PDFICCColorSpace DestinationOutputProfile
        {
            get 
            { 
                return destinationOutputProfile; 
            }
            set 
            { 
                destinationOutputProfile = value;
                
                //no value is needed for this property
                if (destinationOutputProfile == null)
                {
                    outputIntentObject.Dictionary.RemoveObject("/DestOutputProfile");
                    return;
                }

                PDFArray rawIccBasedArray = destinationOutputProfile.RawICCBasedColorSpace;
                // Only the second element of the ICCBased array (the profile stream) is stored. If
                // it is not an indirect object, the cast gives null and the indexer removes
                // /DestOutputProfile while the cached profile stays set.
                PDFCosObject rawIccBasedCosObject = rawIccBasedArray[1] as PDFCosObject;

                outputIntentObject.Dictionary["/DestOutputProfile"] = rawIccBasedCosObject;
            }
        }
        #endregion
    }
}
