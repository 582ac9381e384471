using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Launches an application or document.
    /// </summary>
    public class PDFLaunchAction : PDFAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFLaunchAction"/> class.
        /// </summary>
        public PDFLaunchAction()
        {
            this.Dictionary.SetName("/S", "/Launch");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFLaunchAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the Launch action.</param>
        internal PDFLaunchAction(PDFDictionary rawAction) : base(rawAction)
        {
        }

        /// <summary>
        /// The target of the action. This property must be specified for launching an application.
        /// </summary>
        public string FileName
        {
            get
            {
                // When /F is absent in both of its forms, the result is an empty string.
                string fileName = "";

                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d != null)
                {
                    fileName = d.GetString("/F", "");
                }
                else
                {
                    fileName = this.Dictionary.GetString("/F", "");
                }

                return fileName;
            }
            set
            {
                PDFDictionary d = this.Dictionary.GetDictionary("/F", null);
                if (d == null)
                {
                    d = new PDFDictionary();
                    d.SetName("/Type", "/Filespec");

                    this.Dictionary.SetValue("/F", d);
                }
                // The same path is written both to the generic /F specification and to the /Win
                // dictionary.
                d.SetString("/F", value);

                PDFDictionary win = this.Dictionary.GetDictionary("/Win", null);
                if (win == null)
                {
                    win = new PDFDictionary();

                    this.Dictionary.SetValue("/Win", win);
                }
                win.SetString("/F", value);
            }
        }

        /// <summary>
        /// The launch parameters.
        /// </summary>
        public string Parameters
        {
            get
            {
                string parameters = "";

                PDFDictionary win = this.Dictionary.GetDictionary("/Win", null);
                if (win != null)
                {
                    // Parameters are read only from /Win; with no /Win dictionary the result is an
                    // empty string.
                    parameters = win.GetString("/P", "");
                }

                return parameters;
            }
            set
            {
                PDFDictionary win = this.Dictionary.GetDictionary("/Win", null);
                if (win == null)
                {
                    win = new PDFDictionary();

                    // Creating /Win here leaves /Win /F unset until FileName is assigned.
                    this.Dictionary.SetValue("/Win", win);
                }
                win.SetString("/P", value);
            }
        }

        /// <summary>
        /// Determines whether the target document is opened in a new window or not. Default value: false.
        /// </summary>
        /// <remarks>This property is only used for document targets, it is ignored when launching applications.</remarks>
        public bool NewWindow
        {
            get
            {
                return this.Dictionary.GetBoolean("/NewWindow", false);
            }
            set
            {
                this.Dictionary.SetBoolean("/NewWindow", value);
            }
        }
    }
}
