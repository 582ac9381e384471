/*
 * Holds background content as a form XObject that pages share, and marks it as optional content so
 * a viewer can show it, hide it, or leave it out when printing. Both constructors build a usage
 * dictionary inside an optional content membership dictionary whose first group is named
 * Background. That usage dictionary has export, print and view states of ON and a page-element
 * subtype of BG. Display and Print read these states through GetViewDictionary, which creates
 * nothing, and write them through GetOCMDUsageDictionary, which adds any missing level first.
 * Changing Location or Orientation calls SetBackground on each page in the Pages list, while
 * Opacity is only clamped and stored.
 */
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.PDFFile;
using System.Collections.Generic;

namespace GARSALIX.Components.PDF4NET
{
    /// <summary>
    /// Represents a Background of a PDF document.
    /// </summary>
    /// <example>
    /// <para>C#</para>
    /// <code lang="C#">
    /// PDFDocument doc = new PDFDocument(@"c:\test.pdf");
    /// PDFPageBackground background = doc.GetOrCreateBackground(0);
    /// background.Graphics.StrokeText(PDFBrushes.Red, PDFFonts.HelveticaBold32, new PDFPoint(100, 100), "Draft");
    /// doc.Save();
    /// </code>
    /// <para>VB.NET</para>
    /// <code lang="VB.NET">
    /// Dim doc As PDFDocument = New PDFDocument("c:\test.pdf")
    /// Dim background As PDFPageBackground = doc.GetOrCreateBackground(0)
    /// background.Graphics.StrokeText(PDFBrushes.Red, PDFFonts.HelveticaBold32, New PDFPoint(100, 100), "Draft")
    /// doc.Save()
    /// </code>
    /// </example>
    public class PDFPageBackground : PDFFormXObject
    {
        /// <summary>
        /// Pages that use this background, exposed through the internal Pages property; the
        /// Location and Orientation setters walk this list, so only pages in it are told to
        /// refresh.
        /// </summary>
        private List<PDFPage> mPages;
        /// <summary>
        /// Where the background is drawn; stored as given, with no validation.
        /// </summary>
        private DisplayRectangle mLocation;
        /// <summary>
        /// Orientation value stored as given; a change to it refreshes the pages in mPages.
        /// </summary>
        private double mOrientation;
        /// <summary>
        /// Kept between 0 and 100 by the Opacity setter; it stays at the default 0 until that
        /// setter runs.
        /// </summary>
        private double mOpacity;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFPageBackground()
        {
            mPages = new List<PDFPage>();
            // The optional content entries are set up at construction, so Display and Print read
            // true on a new background before anything else touches it.
            InitOCInfo();
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public PDFPageBackground(PDFImportedContent importedContent)
            : base(importedContent)
        {
            mPages = new List<PDFPage>();
            // InitOCInfo runs here as well, so any Export, Print, View and PageElement entries
            // already found in the imported usage dictionary are replaced by the ON defaults.
            InitOCInfo();
        }

        /// <summary>
        /// The pages using the background.
        /// </summary>
        internal List<PDFPage> Pages
        {
            get
            {
                return this.mPages;
            }
        }
        /// <summary>
        /// Gets or sets the displaying location of the background.
        /// </summary>
        public DisplayRectangle Location
        {
            get
            {
                return this.mLocation;
            }
            set
            {
                this.mLocation = value;
                // Every page is refreshed on each set, even when the new location equals the old
                // one.
                for (int i = 0; i < mPages.Count; ++i)
                {
                    mPages[i].SetBackground();
                }
            }
        }
        /// <summary>
        /// Gets or sets the orientation of the background.
        /// </summary>
        public double Orientation
        {
            get
            {
                return this.mOrientation;
            }
            set
            {
                // Pages are refreshed only when the value actually differs, using exact double
                // comparison, so setting the same angle again does nothing.
                if (this.mOrientation != value)
                {
                    this.mOrientation = value;
                    for (int i = 0; i < mPages.Count; ++i)
                    {
                        mPages[i].SetBackground();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether to display the background in the viewer.
        /// </summary>
        public bool Display
        {
            get
            {
                // Reads true when the usage dictionary or its /View entry is missing; any
                // ViewState other than /ON, such as /OFF, reads as false.
                bool display = true;
                // GetViewDictionary returns the /Usage dictionary of the first optional content
                // group, or null at the first missing level, so a read never changes the object.
                PDFDictionary viewDictionary = GetViewDictionary();
                if (viewDictionary != null)
                {
                    PDFDictionary dictionary = viewDictionary.GetDictionary("/View", null);
                    if (dictionary != null)
                    {
                        display = dictionary.GetString("/ViewState", "/ON") == "/ON";
                    }
                }
                return display;
            }
            set
            {
                // The setter goes through GetOCMDUsageDictionary so that the /OC, /OCGs and /Usage
                // levels exist before /View is written, even on a background whose entries were
                // stripped.
                PDFDictionary ocmdUsageDictionary = GetOCMDUsageDictionary();
                PDFDictionary viewDictionary = ocmdUsageDictionary.GetDictionary("/View", null);
                if (viewDictionary == null)
                {
                    viewDictionary = new PDFDictionary();
                    ocmdUsageDictionary.SetDictionary("/View", viewDictionary);
                }
                viewDictionary.SetName("/ViewState", value ? "/ON" : "/OFF");
            }
        }
        /// <summary>
        /// Gets or sets whether to print or export the background with the document.
        /// </summary>
        public bool Print
        {
            get
            {
                bool print = true;
                PDFDictionary viewDictionary = GetViewDictionary();
                if (viewDictionary != null)
                {
                    PDFDictionary dictionary = viewDictionary.GetDictionary("/Print", null);
                    if (dictionary != null)
                    {
                        // Only PrintState decides the result; ExportState is not consulted.
                        print = dictionary.GetString("/PrintState", "/ON") == "/ON";
                    }
                }
                return print;
            }
            set
            {
                PDFDictionary ocmdUsageDictionary = GetOCMDUsageDictionary();
                PDFDictionary printDictionary = ocmdUsageDictionary.GetDictionary("/Print", null);
                if (printDictionary == null)
                {
                    printDictionary = new PDFDictionary();
                    ocmdUsageDictionary.SetDictionary("/Print", printDictionary);
                }
                // One boolean drives two entries: setting Print to false writes /OFF to both
                // PrintState and ExportState.
                printDictionary.SetName("/PrintState", value ? "/ON" : "/OFF");

                PDFDictionary exportDictionary = ocmdUsageDictionary.GetDictionary("/Export", null);
                if (exportDictionary == null)
                {
                    exportDictionary = new PDFDictionary();
                    ocmdUsageDictionary.SetDictionary("/Export", exportDictionary);
                }
                exportDictionary.SetName("/ExportState", value ? "/ON" : "/OFF");
            }
        }
        /// <summary>
        /// The opacity (0-100).
        /// </summary>
        public double Opacity
        {
            get
            {
                return this.mOpacity;
            }
            set
            {
                // The value is clamped after it is stored, so 150 ends up as 100 and -5 as 0;
                // pages are not refreshed here.
                this.mOpacity = value;
                if (mOpacity < 0d)
                {
                    mOpacity = 0d;
                }
                if (mOpacity > 100d)
                {
                    mOpacity = 100d;
                }
            }
        }
        /// <summary>
        /// Writes the four usage entries: export, print and view states all /ON, plus a page
        /// element of subtype /BG, which marks the content as a background.
        /// </summary>
        private void InitOCInfo()
        {
            PDFDictionary export = new PDFDictionary();
            export.SetName("/ExportState", "/ON");

            PDFDictionary print = new PDFDictionary();
            print.SetName("/PrintState", "/ON");

            PDFDictionary view = new PDFDictionary();
            view.SetName("/ViewState", "/ON");

            PDFDictionary psElement = new PDFDictionary();
            psElement.SetName("/Subtype", "/BG");

            PDFDictionary ocmdUsageDictionary = GetOCMDUsageDictionary();
            ocmdUsageDictionary.SetDictionary("/Export", export);
            ocmdUsageDictionary.SetDictionary("/Print", print);
            ocmdUsageDictionary.SetDictionary("/View", view);
            ocmdUsageDictionary.SetDictionary("/PageElement", psElement);
        }
        /// <summary>
        /// Each call first replaces /Group with a new transparency group whose /K (knockout) flag
        /// is true, then ensures /OC holds an /OCMD with an /OCGs array, and returns the first
        /// group's /Usage dictionary, creating any level that is missing.
        /// </summary>
        private PDFDictionary GetOCMDUsageDictionary()
        {
            PDFDictionary usageDictionary = null;
            //Create Group dictionary
            PDFCosObject group = new PDFCosObject();
            group.Dictionary.SetName("/Type", "/Group");
            group.Dictionary.SetName("/S", "/Transparency");
            group.Dictionary.SetBoolean("/K", true);
            GraphicsContainerObject.Dictionary.SetCosObject("/Group", group);

            PDFDictionary oc = GraphicsContainerObject.Dictionary.GetDictionary("/OC", null);
            if (oc == null)
            {
                PDFCosObject ocObject = new PDFCosObject();
                GraphicsContainerObject.Dictionary.SetCosObject("/OC", ocObject);
                ocObject.Dictionary.SetName("/Type", "/OCMD");
                oc = ocObject.Dictionary;
            }

            // When /OC already has an /OCGs array, it is used as found and no Background group is
            // added.
            PDFArray ocgs = oc.GetArray("/OCGs", null);
            if (ocgs == null)
            {
                PDFCosObject ocgObject = new PDFCosObject();
                // The group name is stored as the ASCII bytes of Background.
                ocgObject.Dictionary.SetStringAsBytes("/Name", System.Text.Encoding.ASCII.GetBytes("Background"));
                ocgObject.Dictionary.SetName("/Type", "/OCG");

                ocgs = new PDFArray();
                ocgs.Add(ocgObject);
                oc.SetArray("/OCGs", ocgs);
            }

            // Only the first group in /OCGs is used, even when the array holds more than one.
            PDFDictionary ocg = ocgs.dictItem(0);
            usageDictionary = ocg.GetDictionary("/Usage", null);
            if (usageDictionary == null)
            {
                usageDictionary = new PDFDictionary();
                ocg.SetDictionary("/Usage", usageDictionary);
            }

            return usageDictionary;
        }

        private PDFDictionary GetViewDictionary()
        {
            PDFDictionary result = null;
            PDFDictionary oc = GraphicsContainerObject.Dictionary.GetDictionary("/OC", null);
            if (oc != null)
            {
                PDFArray ocgs = oc.GetArray("/OCGs", null);
                if (ocgs != null)
                {
                    PDFDictionary ocg = ocgs.dictItem(0);
                    if (ocg != null)
                    {
                        result = ocg.GetDictionary("/Usage", null);
                    }
                }
            }
            return result;
        }
    }
}
