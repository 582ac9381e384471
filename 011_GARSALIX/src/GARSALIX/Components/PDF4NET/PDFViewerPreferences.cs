using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents viewer preferences of PDF document.
    /// </summary>
    /// <remarks>Non-full-screen mode refers to display of the document in a conforming 
    /// viewer application as a window on the desktop, in the absence of 
    /// any specific directive to display it as a full-screen window. The 
    /// non-full-screen mode is the usual one used when the viewer application 
    /// is started to display a local PDF file in response to a file.open action 
    /// submitted by a user via a Web browser. </remarks>
    public class PDFViewerPreferences
    {
        private PDFDictionary mViewerPreferencesDictionary;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFViewerPreferences()
            : this(new PDFDictionary())
        {
        }
        /// <summary>
        /// Class internal constructor.
        /// </summary>
        internal PDFViewerPreferences(PDFDictionary viewerPreferencesDictionary)
        {
            // The given dictionary is wrapped directly, so changes here write into it.
            this.mViewerPreferencesDictionary = viewerPreferencesDictionary;
        }
        /// <summary>
        /// Gets the viewer preferences dictionary.
        /// </summary>
        public PDFDictionary Dictionary
        {
            get
            {
                return this.mViewerPreferencesDictionary;
            }
        }
        /// <summary>
        /// Gets or sets whether to hide the viewer application’s tool bars when the document is active.
        /// </summary>
        public bool HideToolbar
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/HideToolbar", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/HideToolbar", value);
            }
        }
        /// <summary>
        /// Gets or sets whether to hide the viewer application’s menu bar when the document is active.
        /// </summary>
        public bool HideMenubar
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/HideMenubar", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/HideMenubar", value);
            }
        }
        /// <summary>
        /// Gets or sets whether to hide user interface elements in the document’s window.
        /// </summary>
        /// <remarks>Such as scroll bars and navigation controls, leaving only the document’s contents displayed.</remarks>
        public bool HideWindowUI
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/HideWindowUI", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/HideWindowUI", value);
            }
        }
        /// <summary>
        /// Gets or sets whether to resize the document’s window to fit the size of the first displayed page.
        /// </summary>
        public bool FitWindow
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/FitWindow", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/FitWindow", value);
            }
        }
        /// <summary>
        /// Gets or sets whether to position the document’s window in the center of the screen.
        /// </summary>
        public bool CenterWindow
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/CenterWindow", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/CenterWindow", value);
            }
        }
        /// <summary>
        /// Gets or sets whether the window’s title bar should display the document title taken from the 
        /// Title entry of the document information dictionary.
        /// </summary>
        public bool DisplayDocTitle
        {
            get
            {
                return mViewerPreferencesDictionary.GetBoolean("/DisplayDocTitle", false);
            }
            set
            {
                mViewerPreferencesDictionary.SetBoolean("/DisplayDocTitle", value);
            }
        }
        /// <summary>
        /// Gets or sets the page layout mode to be used when the document is opened.
        /// </summary>
        /// <remarks>The default value is PDFDisplayMode.UseNone.</remarks>
        public PDFDisplayMode NonFullScreenPageMode
        {
            get
            {
                PDFDisplayMode displayMode = PDFDisplayMode.UseNone;
                try
                {
                    // The leading slash is removed and the rest parsed without case; an unknown or
                    // malformed value falls back to UseNone.
                    string displayModeString = mViewerPreferencesDictionary.GetString("/NonFullScreenPageMode", "/UseNone").Substring(1);
                    displayMode = (PDFDisplayMode)System.Enum.Parse(typeof(PDFDisplayMode), displayModeString, true);
                }
                catch
                { }
                return displayMode;
            }
            set
            {
                // The name is written only on a change, so an absent entry is left absent when the
                // default is assigned.
                if (NonFullScreenPageMode != value)
                {
                    mViewerPreferencesDictionary.SetName("/NonFullScreenPageMode", "/" + value.ToString());
                }
            }
        }
        /// <summary>
        /// Gets or sets the page scaling option that shall be selected when a print dialog is displayed for this document.
        /// </summary>
        /// <remarks>The default value is PDFPrintScaling.AppDefault.</remarks>
        public PDFPrintScaling PrintScaling
        {
            get
            {
                PDFPrintScaling printScaling = PDFPrintScaling.AppDefault;
                try
                {
                    // Parsed the same way as the page mode; unknown values fall back to
                    // AppDefault.
                    string printScalingString = mViewerPreferencesDictionary.GetString("/PrintScaling", "/AppDefault").Substring(1);
                    printScaling = (PDFPrintScaling)System.Enum.Parse(typeof(PDFPrintScaling), printScalingString, true);
                }
                catch
                { }
                return printScaling;
            }
            set
            {
                // Assigning the value that is already in effect writes nothing.
                if (PrintScaling != value)
                {
                    mViewerPreferencesDictionary.SetName("/PrintScaling", "/" + value.ToString());
                }
            }
        }
    }
}
