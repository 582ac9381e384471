/*
 * Holds the options of a batch-separation plugin, decides whether a scanned page counts as a
 * separator, and saves and loads those options as XML. The constructor stores the owning
 * PlugInMain and applies defaults; SetDefaults in turn needs that owner for its localiser, so the
 * owner must be set first. IsSeparatorPage checks each enabled separator flag in SeparatorType
 * against page brightness or barcode text. LoadFromXMLFile resets to defaults and then overlays
 * what ImportFromXmlElement finds. SaveToXMLFile writes a DocumentDef root with a Batch child and
 * a BatchVisualisation child built by ExportToXmlElement, which are the two child names
 * ImportFromXmlElement reads back.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using Vallator.Win32;
using System.Windows.Forms;
using Vallator.Core;
using System.Drawing;
using ScanToPDF;
using ScanToPDF.Plugin.BatchSeparation;
using System.Text.RegularExpressions;
using Vallator.Core.Localisation;


namespace ScanToPDF.Plugin.BatchSeparation
{
    /// <summary>
    /// Mutable settings object; every property is a plain auto-property, so the only logic lives in
    /// the separator tests and the XML round trip.
    /// </summary>
    public class BatchSeparationSettings : IPlugInSettings
    {
        #region constructor

        public BatchSeparationSettings(PlugInMain plugInMain)
        {
            // Must be assigned before SetDefaults, which reads
            // PlugInMain.ScanToPDFInstance.Localiser; a null plugInMain therefore fails right here
            // in the constructor.
            PlugInMain = plugInMain;
            SetDefaults();
        }

        #endregion

        #region XML Constant values

        /// <summary>
        /// XML element names; existing settings files are matched on these exact strings, so
        /// renaming one stops older files from loading that section.
        /// </summary>
        private const string cstDocumentType = "DocumentType";
        private const string cstDocumentDef = "DocumentDef";
        private const string cstBatch = "Batch";
        private const string cstBatchVisualisation = "BatchVisualisation";

        /// <summary>
        /// Attribute names on the Batch element. The string values, not the constant names, are
        /// what sits in saved files, including the spelling of "includesparatorpage".
        /// </summary>
        private const string STR_Savemode = "savemode";
        private const string STR_Selectfirstpage = "selectfirstpage";
        private const string STR_Promotevars = "promotevars";
        private const string STR_Expression = "expression";
        private const string STR_Barcodevalue = "barcodevalue";
        private const string STR_Fixedpages = "fixedpages";
        private const string STR_Concatenationcount = "concatenationcount";
        private const string STR_Separatormarksstartofdocument = "separatormarksstartofdocument";
        private const string STR_Includesparatorpage = "includesparatorpage";
        private const string STR_SeparatorType = "SeparatorType";
        private const string STR_Includeblankpage = "includeblankpage";
        private const string STR_DisplayErrorOnEmptyDocument = "DisplayErrorOnEmptyDocument";
        private const string STR_MinBrightnessThresholdForBlankPage = "MinBrightnessThresholdForBlankPage";
        private const string STR_MaxBrightnessThresholdForBlackPage = "MaxBrightnessThresholdForBlackPage";

        /// <summary>
        /// Attribute names on the BatchVisualisation element; property names differ in places, e.g.
        /// VisualisationColor is stored as "bracketcolor" and PageFooterExpression as
        /// "pageexpression".
        /// </summary>
        private const string STR_Visualisation = "visualisation";
        private const string STR_DocumentHeaderExpression = "documentexpression";
        private const string STR_DocumentHeaderExpressionColor = "docexpcolor";
        private const string STR_DocumentFooterExpression = "documentftrexpression";
        private const string STR_DocumentFooterExpressionColor = "docexpftrcolor";
        private const string STR_PageExpression = "pageexpression";
        private const string STR_BracketColor = "bracketcolor";
        private const string STR_PageExpressionColor = "pageexpcolor";
        private const string STR_StatusBarExpression = "statusbarmsg";
        private const string STR_PreviewOutputFileName = "previewoutputfilename";

        #endregion

        #region public properties

        /// <summary>
        /// Owner used for trace switches, the localiser, the error dialog and the plugin name in
        /// log lines.
        /// </summary>
        private PlugInMain PlugInMain { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Running unattended, a settings file that cannot be read gives way to the defaults.
        /// </summary>
        public bool CanBeDefaultedInUnattendedMode { get { return true; } }

        public SaveMode SaveMode { get; set; }

        /// <summary>
        /// Page sizes will be normalised to fixed sizes.
        /// </summary>
        public bool FixedPages { get; set; }

        /// <summary>
        /// Stored as int but read back through Convert.ToInt16, so a saved value above 32767 makes
        /// the import fail.
        /// </summary>
        public int ConcatenationCount { get; set; }

        /// <summary>
        /// Including separator page.
        /// </summary>
        public bool IncludeSeparatorPage { get; set; }

        /// <summary>
        /// Start new document with separator page.
        /// </summary>
        public bool SeparatorMarksStartOfDocument { get; set; }

        /// <summary>
        /// Determines whether a blank page will separate and appear in a document.
        /// </summary>
        public bool IncludeBlankPage { get; set; }

        /// <summary>
        /// If no documents follow the parameters, throw an error.
        /// </summary>
        public bool DisplayErrorOnEmptyDocument { get; set; }

        /// <summary>
        /// Types of separators (can be a Bitmap, Barcoded or Blank).
        /// </summary>
        public SeparatorType SeparatorType { get; set; }
        /// <summary>
        /// Thresholds are integers scaled by 10000 and compared with PageBrightness as fractions:
        /// 9800 becomes 0.98 and 200 becomes 0.02.
        /// </summary>
        public int MinBrightnessThresholdForBlankPage { get; set; }
        public int MaxBrightnessThresholdForBlackPage { get; set; }

        /// <summary>
        /// Semicolon-separated list of exact values or "!"-prefixed regular expressions, evaluated
        /// by TestBarcodeWithPatterns.
        /// </summary>
        public string BarcodeValue { get; set; }
        public string Expression { get; set; }

        /// <summary>
        /// Promote document level token variables to page level.
        /// </summary>
        public bool PromoteVariables { get; set; }

        /// <summary>
        /// Select the first page in a document.
        /// </summary>
        public bool SelectFirstPageBeforeSave { get; set; }

        public bool BatchVisualisationEnabled { get; set; }
        /// <summary>
        /// Serialized as a hex ARGB string under the "bracketcolor" attribute.
        /// </summary>
        public Color VisualisationColor { get; set; }

        public string DocumentHeaderExpression { get; set; }
        public Color DocumentHeaderExpressionColor { get; set; }
        public string DocumentFooterExpression { get; set; }
        public Color DocumentFooterExpressionColor { get; set; }

        public string PageFooterExpression { get; set; }
        public Color PageExpressionColor { get; set; }

        public string StatusBarExpression { get; set; }

        public bool PreviewOutputFileName { get; set; }
        #endregion

        #region private methods

        /// <summary>
        /// Returns a fresh instance with defaults and the same owner; current values are not
        /// copied.
        /// </summary>
        public IPlugInSettings Create()
        {
            return new BatchSeparationSettings(PlugInMain);
        }

        /// <summary>
        /// SeparatorType is a flags value, so this and the other Use... properties can be true
        /// together; each tests one bit.
        /// </summary>
        public bool UseBlankPageAsSeparator
        {
            get
            {
                return ((SeparatorType & ScanToPDF.Plugin.BatchSeparation.SeparatorType.Blank) != 0);
            }
        }

        public bool UseBlackPageAsSeparator
        {
            get
            {
                return ((SeparatorType & ScanToPDF.Plugin.BatchSeparation.SeparatorType.Black) != 0);
            }
        }

        public bool UseBarcodedPageAsSeparator
        {
            get
            {
                return ((SeparatorType & ScanToPDF.Plugin.BatchSeparation.SeparatorType.Barcoded) != 0);
            }
        }

        /// <summary>
        /// Not consulted by IsSeparatorPage; a page-level check here covers only blank, black and
        /// barcoded pages.
        /// </summary>
        public bool UseChangingExpressionAsSeparator
        {
            get
            {
                return ((SeparatorType & ScanToPDF.Plugin.BatchSeparation.SeparatorType.ChangingExpression) != 0);
            }
        }

        internal bool IsBlackPage(ScanToPDFPage page)
        {
            // A PageBrightness of -1 is treated as having no brightness value, so such a page is
            // never classed as black.
            if (page == null || page.PageBrightness == -1) { return false; }
            // With the default 200 the limit is 200 / 10000 = 0.02, so a page with brightness
            // 0.015 is black and one with 0.03 is not.
            return (page.PageBrightness <= (MaxBrightnessThresholdForBlackPage / 10000f));
        }

        internal bool IsBlankPage(ScanToPDFPage page)
        {
            // Same -1 guard as IsBlackPage; a page without a brightness value is never blank.
            if (page == null || page.PageBrightness == -1) { return false; }
            // With the default 9800 the limit is 0.98, so a brightness of 0.985 counts as blank
            // and 0.97 does not.
            return (page.PageBrightness >= (MinBrightnessThresholdForBlankPage / 10000f));
        }

        public bool IsBarcodedSeparatorPage(ScanToPDFPage page)
        {
            // Pages without barcodes are rejected before BarcodeList is touched.
            if (page == null || !(page.HasBarcode)) { return false; }
            foreach (IBarcodeToken barcode in page.BarcodeList)
            {
                // The page is a separator as soon as any one of its barcodes matches the pattern
                // list.
                if (TestBarcodeWithPatterns(barcode.Text, BarcodeValue))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when barcodeValue matches at least one entry of the semicolon-separated
        /// patterns. Example: patterns "SEP;!^DOC\d+$" and barcode "DOC42": "SEP" is not equal,
        /// then the regex matches, so true.
        /// </summary>
        private bool TestBarcodeWithPatterns(string barcodeValue, string patterns)
        {
            // A barcode with no text never matches, even when no patterns are configured.
            if (String.IsNullOrEmpty(barcodeValue))
                return false;

            // No patterns configured means any non-empty barcode marks a separator.
            if (String.IsNullOrEmpty(patterns))
                return true;

            // Split keeps empty entries, so "A;" yields "A" and an empty entry.
            string[] splittedPatterns = patterns.Split(";".ToCharArray());

            foreach(string pattern in splittedPatterns)
            {
                // An empty entry accepts everything: with "A;" the barcode "B" fails "A" and then
                // hits the empty entry, returning true.
                if (pattern == String.Empty)
                    return true;

                // A leading "!" marks the rest of the entry as a regular expression; without it
                // the entry must equal the barcode exactly, case included.
                if (pattern.StartsWith("!"))
                {
                    string regexp = pattern.Substring(1);
                    try
                    {
                        // The Regex is built on every call for every barcode; IsMatch finds a
                        // match anywhere in the text unless the pattern anchors it.
                        Regex reg = new Regex(regexp);
                        if (!reg.IsMatch(barcodeValue))
                        {
                            Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[BatchSeparation] sep barcode rejected:" + barcodeValue + " does not match " + regexp);
                            // A non-matching regex moves on to the next entry rather than
                            // rejecting the barcode outright.
                            continue;
                        }
                        else
                        {
                            Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[BatchSeparation] sep barcode accepted:" + barcodeValue + " matches " + regexp);
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An invalid regular expression is logged and skipped, so the remaining
                        // entries are still tried.
                        Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, "[BatchSeparation] " + ex.Message + " (BarcodeSepPattern=" + regexp + ")");
                        continue;
                    }
                }
                else if (barcodeValue == pattern)
                    return true;
            }
            // Reached only when every entry failed, e.g. "SEP" against barcode "DOC1".
            return false;
        }

        internal bool IsSeparatorPage(ScanToPDFPage page)
        {
            // Checks run blank, then black, then barcode; the first enabled one that fires wins,
            // and disabled kinds are never evaluated. With SeparatorType 0 this always returns
            // false.
            if (UseBlankPageAsSeparator && IsBlankPage(page))
                return true;
            if (UseBlackPageAsSeparator && IsBlackPage(page))
                return true;
            if (UseBarcodedPageAsSeparator && IsBarcodedSeparatorPage(page))
                return true;
            return false;
        }

        public void SetDefaults()
        {
            // Every setting is reset here, so values from an earlier load do not survive into the
            // next LoadFromXMLFile.
            SaveMode = SaveMode.PDFFilePerBatch;
            FixedPages = true;

            ConcatenationCount = 0;

            IncludeSeparatorPage = true;

            SeparatorMarksStartOfDocument = true;

            IncludeBlankPage = true;

            DisplayErrorOnEmptyDocument = false;

            // No flag set: no page is treated as a separator until a type is chosen.
            SeparatorType = 0;

            MinBrightnessThresholdForBlankPage = 9800; // Nearly 99% of bitmap must be white
            MaxBrightnessThresholdForBlackPage = 200; // Nearly 2% of bitmap must be white

            BarcodeValue = String.Empty;

            Expression = String.Empty;

            PromoteVariables = true;

            SelectFirstPageBeforeSave = true;

            BatchVisualisationEnabled = false;

            // Visualisation defaults come from the owner's localiser, which is why PlugInMain must
            // already be set.
            SetVisualisationDefaults(PlugInMain.ScanToPDFInstance.Localiser);
        }

        public void SetVisualisationDefaults(ILocaliser localiser)
        {
            VisualisationColor = Color.SeaGreen;
            DocumentHeaderExpressionColor = Color.SeaGreen;
            DocumentFooterExpressionColor = Color.SeaGreen;
            PageExpressionColor = Color.RoyalBlue;
            // A localised header template is used when the resource exists; a null result falls
            // back to the built-in English template below.
            DocumentHeaderExpression = localiser.ResourceString("BatchSeparation.DocumentHeaderExpressionDefault");
            if (DocumentHeaderExpression == null)
                DocumentHeaderExpression = "Doc {DocumentNumber}: {DocumentIncludedPageCount} page(s)";
            DocumentFooterExpression = String.Empty;
            PageFooterExpression = String.Empty;
            StatusBarExpression = String.Empty;
            PreviewOutputFileName = false;
        }

        public bool LoadFromXMLFile(string xmlFilePath)
        {
            Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] xmlFile: {1}", PlugInMain.Name, xmlFilePath));

            // Defaults first, so any attribute missing from the file, or a missing file, leaves
            // the default value in place.
            SetDefaults();

            // Create a XmlDocument and load the xml document.
            XmlDocument doc = new XmlDocument();
            // File-not-found is not an exception: it skips to return false with defaults applied.
            // Parse errors and exceptions escaping ImportFromXmlElement are logged and also give
            // false.
            try
            {
                // check if the settings file exists
                if (System.IO.File.Exists(xmlFilePath))
                {
                    // load the settings fiel
                    doc.Load(xmlFilePath);
                    XmlElement e = doc.DocumentElement;
                    // The root element's name is not checked; only its Batch and
                    // BatchVisualisation children are read.
                    ImportFromXmlElement(e);

                    // True means the file loaded, not that every attribute was present; the import
                    // swallows most per-attribute failures.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to load file: {1}\n{2}", PlugInMain.Name, xmlFilePath, ex.Message));
            }
            return false;
        }

        public bool SaveToXMLFile(string xmlFilePath)
        {
            // For a file that does not exist yet, its directory is created first; a failure there
            // is ignored and surfaces later as a save error.
            FileInfo fileInfo = new FileInfo(xmlFilePath);
            if (!fileInfo.Exists)
            {
                try
                {
                    Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] creating: {1}", PlugInMain.Name, fileInfo.DirectoryName));
                    Directory.CreateDirectory(fileInfo.DirectoryName);
                }
                catch { }
            }

            XmlDocument doc = new XmlDocument();

            // The exported DocumentDef element becomes the document root.
            XmlElement element = ExportToXmlElement(doc);
            doc.AppendChild(element);

            try
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] saving: {1}", PlugInMain.Name, xmlFilePath));
                // Overwrites any existing file at the path.
                doc.Save(xmlFilePath);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to save file: {1}\n{2}", PlugInMain.Name, xmlFilePath, ex.Message));

                // The localised message is used as a format string with the file path as its first
                // argument before being shown in an error dialog.
                String message = PlugInMain.ScanToPDFInstance.Localiser.ResourceString("Error.XMLFileAccess");
                message = String.Format(message, xmlFilePath);
                PlugInMain.ScanToPDFInstance.ScanToPDFUI.MessageBoxError(message);
            }
            return false;
        }

        public void ImportFromXmlElement(XmlElement element)
        {
            // A null element leaves all current values unchanged.
            if (element != null)
            {
                // Children with other names are ignored; if a name appears twice, the later
                // element's values overwrite the earlier ones.
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node.LocalName == cstBatch)
                    {
                        try
                        {
                            try
                            {
                                // A missing or unrecognised save mode keeps the current value.
                                // Export writes the enum's name and import maps text back through
                                // EnumHelper.
                                this.SaveMode = (SaveMode)EnumHelper.GetInternalValueFromText(typeof(SaveMode), node.Attributes[STR_Savemode].InnerText);
                            }
                            catch{ }

                            // These attributes are read without an inner try: a missing attribute
                            // (null indexer result) or bad text throws to the outer catch, which
                            // abandons every Batch attribute after it, so those keep their earlier
                            // values.
                            this.FixedPages = Convert.ToBoolean(node.Attributes[STR_Fixedpages].InnerText);

                            // Int16 conversion: "40000" overflows and, like a missing attribute,
                            // ends the Batch import at this point.
                            this.ConcatenationCount = Convert.ToInt16(node.Attributes[STR_Concatenationcount].InnerText);

                            this.SeparatorMarksStartOfDocument = Convert.ToBoolean(node.Attributes[STR_Separatormarksstartofdocument].InnerText);

                            this.IncludeSeparatorPage = Convert.ToBoolean(node.Attributes[STR_Includesparatorpage].InnerText);
                            
                            // fix for pre v.1.0.5 when this property didnt exist
                            try
                            {
                                this.DisplayErrorOnEmptyDocument = Convert.ToBoolean(node.Attributes[STR_DisplayErrorOnEmptyDocument].InnerText);
                            }catch{ }
                            
                            this.IncludeBlankPage = Convert.ToBoolean(node.Attributes[STR_Includeblankpage].InnerText);
                            // Stored as the integer flag sum, e.g. Barcoded plus Blank is 2 + 8 =
                            // 10, cast back to the flags enum.
                            this.SeparatorType = (SeparatorType)Convert.ToInt16(node.Attributes[STR_SeparatorType].InnerText);

                            try
                            {
                                // The thresholds are optional; missing or unparseable values keep
                                // the current setting.
                                this.MinBrightnessThresholdForBlankPage = Convert.ToInt16(node.Attributes[STR_MinBrightnessThresholdForBlankPage].InnerText);
                            }
                            catch { }

                            try
                            {
                                this.MaxBrightnessThresholdForBlackPage = Convert.ToInt16(node.Attributes[STR_MaxBrightnessThresholdForBlackPage].InnerText);
                            }
                            catch { }

                            try
                            {
                                // BarcodeValue is only exported when non-empty, so its absence is
                                // normal and keeps the empty default.
                                this.BarcodeValue = node.Attributes[STR_Barcodevalue].InnerText;
                            }
                            catch { }

                            try
                            {
                                this.Expression = node.Attributes[STR_Expression].InnerText;
                            }
                            catch { }

                            try
                            {
                                this.PromoteVariables = Convert.ToBoolean(node.Attributes[STR_Promotevars].InnerText);
                            }
                            catch { }

                            try
                            {
                                this.SelectFirstPageBeforeSave = Convert.ToBoolean(node.Attributes[STR_Selectfirstpage].InnerText);
                            }
                            catch { }
                        }
                        catch { }
                    }

                    // Separate if, not else-if, though one node can only match one of the two
                    // names.
                    if (node.LocalName == cstBatchVisualisation)
                    {
                        try
                        {
                            BatchVisualisationEnabled = Convert.ToBoolean(node.Attributes[STR_Visualisation].InnerText);
                        }
                        catch { }
                        // This color read and the two similar ones below sit outside any try, so a
                        // missing attribute throws out of ImportFromXmlElement; LoadFromXMLFile
                        // then logs it and returns false, with the values already imported left in
                        // place.
                        string colorStr = node.Attributes[STR_BracketColor].InnerText;
                        if (!String.IsNullOrEmpty(colorStr))
                        {
                            try
                            {
                                // Colors are hex ARGB: "FFFF0000" parses with AllowHexSpecifier to
                                // the int -65536, which Color.FromArgb turns back into opaque red.
                                int colorInt = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                                VisualisationColor = Color.FromArgb(colorInt);
                            }
                            catch{ }
                        }

                        try
                        {
                            DocumentHeaderExpression = node.Attributes[STR_DocumentHeaderExpression].InnerText;
                        }
                        catch { }
                        colorStr = node.Attributes[STR_DocumentHeaderExpressionColor].InnerText;
                        if (!String.IsNullOrEmpty(colorStr))
                        {
                            try
                            {
                                int colorInt = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                                DocumentHeaderExpressionColor = Color.FromArgb(colorInt);
                            }
                            catch { }
                        }

                        try
                        {
                            DocumentFooterExpression = node.Attributes[STR_DocumentFooterExpression].InnerText;
                        }
                        catch { }
                        colorStr = node.Attributes[STR_DocumentFooterExpressionColor].InnerText;
                        if (!String.IsNullOrEmpty(colorStr))
                        {
                            try
                            {
                                int colorInt = int.Parse(colorStr, System.Globalization.NumberStyles.AllowHexSpecifier);
                                DocumentFooterExpressionColor = Color.FromArgb(colorInt);
                            }
                            catch { }
                        }

                        try { PageFooterExpression = node.Attributes[STR_PageExpression].InnerText; }
                        catch { }

                        try
                        {
                            // Unlike the other colors, parse and lookup share one try, so a
                            // missing page color attribute just keeps the current color.
                            int colorInt = int.Parse(node.Attributes[STR_PageExpressionColor].InnerText, System.Globalization.NumberStyles.AllowHexSpecifier);
                            PageExpressionColor = Color.FromArgb(colorInt);
                        }
                        catch { }

                        try { StatusBarExpression = node.Attributes[STR_StatusBarExpression].InnerText; }
                        catch { }

                        // The remaining visualisation attributes are each optional and keep the
                        // current value when absent or invalid.
                        try { PreviewOutputFileName = Convert.ToBoolean(node.Attributes[STR_PreviewOutputFileName].InnerText); }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the element tree in the given document without attaching it; the caller decides
        /// where it goes. Attribute names and formats must stay in step with ImportFromXmlElement.
        /// </summary>
        public XmlElement ExportToXmlElement(XmlDocument doc)
        {
            // Root element name; import does not check it.
            XmlElement documentDefElement = doc.CreateElement(cstDocumentDef);

            XmlAttribute attribute;
            XmlElement batchElement = doc.CreateElement(cstBatch);

            attribute = doc.CreateAttribute(STR_Savemode);
            attribute.InnerText = SaveMode.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Fixedpages);
            attribute.InnerText = FixedPages.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Concatenationcount);
            attribute.InnerText = ConcatenationCount.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Separatormarksstartofdocument);
            attribute.InnerText = SeparatorMarksStartOfDocument.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Includesparatorpage);
            attribute.InnerText = IncludeSeparatorPage.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Includeblankpage);
            attribute.InnerText = IncludeBlankPage.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_DisplayErrorOnEmptyDocument);
            attribute.InnerText = DisplayErrorOnEmptyDocument.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_SeparatorType);
            // Written as the numeric flag sum rather than enum names, matching the Int16 parse on
            // import.
            attribute.InnerText = ((int)SeparatorType).ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_MinBrightnessThresholdForBlankPage);
            attribute.InnerText = MinBrightnessThresholdForBlankPage.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_MaxBrightnessThresholdForBlackPage);
            attribute.InnerText = MaxBrightnessThresholdForBlackPage.ToString();
            batchElement.Attributes.Append(attribute);

            // Skipped when empty; import then keeps its empty default.
            if (!String.IsNullOrEmpty(BarcodeValue))
            {
                attribute = doc.CreateAttribute(STR_Barcodevalue);
                attribute.InnerText = BarcodeValue.ToString();
                batchElement.Attributes.Append(attribute);
            }

            // Expression and the visualisation strings below call ToString on the property, so
            // they must not be null when exporting; SetDefaults makes them empty strings.
            attribute = doc.CreateAttribute(STR_Expression);
            attribute.InnerText = Expression.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Promotevars);
            attribute.InnerText = PromoteVariables.ToString();
            batchElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_Selectfirstpage);
            attribute.InnerText = SelectFirstPageBeforeSave.ToString();
            batchElement.Attributes.Append(attribute);

            documentDefElement.AppendChild(batchElement);

            XmlElement visualisationElement = doc.CreateElement(cstBatchVisualisation);

            attribute = doc.CreateAttribute(STR_Visualisation);
            attribute.InnerText = BatchVisualisationEnabled.ToString();
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_BracketColor);
            // ToArgb includes alpha; "X" gives uppercase hex without prefix, e.g. "FFFF0000", the
            // form the import parses.
            attribute.InnerText = VisualisationColor.ToArgb().ToString("X");
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_DocumentHeaderExpression);
            attribute.InnerText = DocumentHeaderExpression.ToString();
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_DocumentHeaderExpressionColor);
            attribute.InnerText = DocumentHeaderExpressionColor.ToArgb().ToString("X");
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_DocumentFooterExpression);
            attribute.InnerText = DocumentFooterExpression.ToString();
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_DocumentFooterExpressionColor);
            attribute.InnerText = DocumentFooterExpressionColor.ToArgb().ToString("X");
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_PageExpression);
            attribute.InnerText = PageFooterExpression.ToString();
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_PageExpressionColor);
            attribute.InnerText = PageExpressionColor.ToArgb().ToString("X");
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_StatusBarExpression);
            attribute.InnerText = StatusBarExpression.ToString();
            visualisationElement.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(STR_PreviewOutputFileName);
            attribute.InnerText = PreviewOutputFileName.ToString();
            visualisationElement.Attributes.Append(attribute);

            documentDefElement.AppendChild(visualisationElement);
            // Holds the Batch child and the BatchVisualisation child, in that order.
            return documentDefElement;
        }

        #endregion
    }
}
