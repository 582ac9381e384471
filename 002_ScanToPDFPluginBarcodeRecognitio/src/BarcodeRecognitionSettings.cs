/*
 * Holds the plug-in's barcode-recognition settings, sets their defaults, and writes them to and
 * reads them from an XML file. LoadFromXMLFile first resets to defaults, then parses the file and
 * passes its root to ImportFromXmlElement, and finally calls ReactivateValues so CaptureRegex is
 * rebuilt from the loaded RegexCaptureScript. SaveToXMLFile wraps the three elements from
 * ExportToXmlElement in a BarcodeRecognition root. The engine receives the instance as
 * IBarcodeRecognitionParameters and reads the recognition values from it, while the regex and
 * action scripts stay here. The PlugInMain given at construction is passed to each
 * RegexCaptureVars built and supplies the trace switch.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Vallator.Core;
using Vallator.Core.Serialization;
using ScanToPDF;
using ScanToPDF.Plugin.BarcodeRecognition;
using System.IO;
using System.Xml;
namespace ScanToPDF.Plugin.BarcodeRecognition {
    public class BarcodeRecognitionSettings : IPlugInSettings, IBarcodeRecognitionParameters {

        /// <summary>
        /// These are the element and attribute names of the XML layout. Renaming one stops that
        /// value from loading out of existing files, and for the unguarded attributes it also stops
        /// every attribute after it.
        /// </summary>
        private const string STR_Enabled = "enabled";
        private const string STR_Barcode = "Barcode";
        private const string STR_Minlength = "minlength";
        private const string STR_Errorcheck = "errorcheck";
        private const string STR_Numberofbarcoderequested = "numberofbarcoderequested";
        private const string STR_Recognitionrectangle = "recognitionrectangle";
        private const string STR_Advancedmode = "advancedmode";
        private const string STR_Granularity = "granularity";
        private const string STR_WhiteLines = "whiteLines";
        private const string STR_Threshold = "threshold";
        private const string STR_Imagedilate = "imagedilate";
        private const string STR_Imagedespeskle = "imagedespeskle";
        private const string STR_Imagesharpen = "imagesharpen";
        private const string STR_Imageerode = "imageerode";
        private const string STR_Quietzonesize = "quietzonesize";
        private const string STR_Timeout = "timeout";
        private const string STR_Ontimeoutproceedwith = "ontimeoutproceedwith";
        private const string STR_RegexCapture = "RegexCapture";
        private const string STR_ActionScript = "ActionScript";
        private const string STR_Type = "type";
        private const string STR_Direction = "direction";

        /// <summary>
        /// This is the upper bound, in seconds, that the RecognitionTimeout getter applies. The
        /// engine multiplies the clamped value by 1000.
        /// </summary>
        private const int maxTimeout = 30;

        private PlugInMain PlugInMain { get; set; }

        #region construction

        public BarcodeRecognitionSettings(PlugInMain plugInMain) {
            PlugInMain = plugInMain;
            SetDefaults();
        }

        /// <summary>
        /// Returns a fresh instance with defaults that shares the same PlugInMain. No values of
        /// this instance are copied.
        /// </summary>
        public IPlugInSettings Create() {
            return new BarcodeRecognitionSettings(PlugInMain);
        }

        #endregion construction

        #region public properties

        #region IPlugInSettings

        public bool Enabled { get; set; }

        /// <summary>
        /// Running unattended, a settings file that cannot be read gives way to the defaults.
        /// </summary>
        public bool CanBeDefaultedInUnattendedMode { get { return true; } }

        #endregion

        #region IBarcodeRecognitionParameters

        public BarcodeType BarCodeType { get; set; }

        public BarcodeDirection BarCodeDirection { get; set; }


        public bool ErrorCheck { get; set; }

        public int MinLength { get; set; }

        public int NumberOfBarcodeRequested { get; set; }

        public Rectangle RecognitionRectangle { get; set; }

        public bool AdvancedModeEnabled { get; set; }

        public int Granularity { get; set; }

        public int WhiteLines { get; set; }

        /// <summary>
        /// True for Threshold values 1 through 257. This property is not part of
        /// IBarcodeRecognitionParameters. The engine treats any value other than -1 or -2 as fixed
        /// mode, so 0 or 300 also end up in fixed mode there.
        /// </summary>
        public bool IsUsingFixedThresholdMode {
            get {
                return Threshold > 0 && Threshold < 258;
            }
        }
        public bool IsUsingAutomaticThresholdMode {
            get {
                // -1 is the automatic value, and it is the one SetDefaults applies.
                return Threshold == -1;
            }
        }
        public bool IsUsingAdaptiveThresholdMode {
            get {
                return Threshold == -2;
            }
        }

        public int Threshold {
            get;
            set;
        }

        public DTKBarReader.QuietZoneSizeEnum QuietZoneSize { get; set; }

        public bool ImageDilate { get; set; }

        public bool ImageDespekle { get; set; }

        public bool ImageSharpen { get; set; }

        public bool ImageErode { get; set; }
        /// <summary>
        /// The setter stores any assigned value as it is; clamping happens only when the value is
        /// read.
        /// </summary>
        private int _RecognitionTimeout = maxTimeout; // 30s

        public int RecognitionTimeout {
            // Clamps the value to 0..maxTimeout: -5 reads as 0, 45 as 30 and 12 as 12.
            // ExportToXmlElement writes this clamped value, so an out-of-range setting is saved
            // already clamped.
            get {
                if (_RecognitionTimeout < 0) {
                    return 0;
                } else {
                    return Math.Min(maxTimeout, _RecognitionTimeout);
                }
            }
            set {
                _RecognitionTimeout = value;
            }
        }

        public OnTimeoutProceedWithAction OnTimeoutProceedWithAction { get; set; }

        #endregion

        public string RegexCaptureScript { get; set; }

        public RegexCaptureVars CaptureRegex { get; set; }

        public string ActionScript { get; set; }

        #endregion public properties

        #region Settings Functions

        /// <summary>
        /// Restores the values listed below and then rebuilds CaptureRegex. AdvancedModeEnabled,
        /// OnTimeoutProceedWithAction and ActionScript are not touched here, so on a reloaded
        /// instance they keep their earlier values unless the file supplies them.
        /// </summary>
        public void SetDefaults() {
            Enabled = true;
            BarCodeType = BarcodeType.Code39;
            BarCodeDirection = BarcodeDirection.All;

            Granularity = 0;
            WhiteLines = 0;
            MinLength = 0;
            Threshold = -1;
            QuietZoneSize = DTKBarReader.QuietZoneSizeEnum.Normal;

            ErrorCheck = false;
            NumberOfBarcodeRequested = 1;
            // Rectangle.Empty means no region; the engine then clears its scan rectangle so the
            // whole page is read.
            RecognitionRectangle = Rectangle.Empty;

            ImageDilate = false;
            ImageDespekle = false;
            ImageSharpen = false;
            ImageErode = false;
            RecognitionTimeout = maxTimeout;

            RegexCaptureScript = String.Empty;

            ReactivateValues();
        }

        /// <summary>
        /// CaptureRegex is derived from RegexCaptureScript and is not stored in the XML, so it has
        /// to be rebuilt after any change to the script. A null or empty script gives the instance
        /// built without a script.
        /// </summary>
        public void ReactivateValues() {
            if (!String.IsNullOrEmpty(RegexCaptureScript)) {
                CaptureRegex = new RegexCaptureVars(PlugInMain, RegexCaptureScript);
            } else {
                CaptureRegex = new RegexCaptureVars(PlugInMain);
            }
        }

        /// <summary>
        /// Defaults are applied first, so any attribute the file omits or fails to parse falls back
        /// to them. A missing file returns false with the defaults in place.
        /// </summary>
        public bool LoadFromXMLFile(string xmlFilePath) {
            Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] xmlFile: {1}", PlugInMain.Name, xmlFilePath));
            this.SetDefaults();
            XmlDocument doc = new XmlDocument();

            try {
                if (File.Exists(xmlFilePath)) {
                    doc.Load(xmlFilePath);

                    XmlElement element = doc.DocumentElement;
                    ImportFromXmlElement(element);
                } else {
                    return false;
                }
            }
            catch (Exception ex) {
                // On this failure path the method returns before ReactivateValues. Values imported
                // before the failure remain, while CaptureRegex still reflects the defaults' empty
                // script.
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to load file: {1}\n{2}", PlugInMain.Name, xmlFilePath, ex.Message));
                return false;
            }
            // Runs only after a successful import, turning the loaded script into CaptureRegex.
            this.ReactivateValues();
            return true;
        }

        /// <summary>
        /// Writes a document whose BarcodeRecognition root holds the Barcode, RegexCapture and
        /// ActionScript children. It returns false only when saving throws.
        /// </summary>
        public bool SaveToXMLFile(string xmlFilePath) {
            FileInfo fi = new FileInfo(xmlFilePath);
            if (!fi.Exists) {
                // create directory
                try {
                    Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] creating: {1}", PlugInMain.Name, fi.DirectoryName));
                    // Errors while creating the folder are swallowed. If the folder is still
                    // missing, doc.Save throws below and the method returns false.
                    Directory.CreateDirectory(fi.DirectoryName);
                } catch {
                    // ignore error here
                }
            }
            XmlDocument doc = new XmlDocument();
            XmlElement rootElement = doc.CreateElement("BarcodeRecognition");
            XmlElement[] elements = ExportToXmlElement(doc);
            if (elements != null) {
                foreach (XmlElement element in elements) {
                    rootElement.AppendChild(element);
                }
            }
            doc.AppendChild(rootElement);

            // save xml in place
            try {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceVerbose, String.Format("[{0}] saving: {1}", PlugInMain.Name, xmlFilePath));
                doc.Save(xmlFilePath);
            }
            catch (Exception ex) {
                Trace.WriteLineIf(PlugInMain.ScanToPDFInstance.TraceSwitch.TraceError, String.Format("[{0}]  An unhandled exception has been thrown by trying to save file: {1}\n{2}", PlugInMain.Name, xmlFilePath, ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the direct children of element without checking the root's name. Children with
        /// other names are ignored, a null element does nothing, and a later child with the same
        /// name overwrites an earlier one.
        /// </summary>
        public void ImportFromXmlElement(XmlElement element) {
            if (element != null) {
                foreach (XmlNode elem in element) {
                    if (elem.Name == STR_Barcode) {
                        try {
                            try {
                                // For a missing attribute the indexer yields null and the
                                // InnerText access throws. Guarded reads like this one then simply
                                // keep the current value.
                                this.Enabled = Boolean.Parse(elem.Attributes[STR_Enabled].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                // Type and direction share one guard, so a failure on type also
                                // leaves direction unread.
                                this.BarCodeType = (BarcodeType)Vallator.Core.EnumHelper.GetInternalValueFromText(
                                        typeof(BarcodeType),
                                        elem.Attributes[STR_Type].InnerText);
                                this.BarCodeDirection = (BarcodeDirection)Vallator.Core.EnumHelper.GetInternalValueFromText(
                                        typeof(BarcodeDirection),
                                        elem.Attributes[STR_Direction].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            // MinLength, ErrorCheck and NumberOfBarcodeRequested have no guard of
                            // their own. A missing or unparsable value jumps to the outer catch
                            // and skips every attribute after it, and those keep their current
                            // values.
                            this.MinLength = int.Parse(elem.Attributes[STR_Minlength].InnerText);
                            this.ErrorCheck = Convert.ToBoolean(elem.Attributes[STR_Errorcheck].InnerText);
                            // Convert.ToInt16 throws for values above 32767 or below -32768, which
                            // cuts off the rest of the element in the same way.
                            this.NumberOfBarcodeRequested = Convert.ToInt16(elem.Attributes[STR_Numberofbarcoderequested].InnerText);
                            try {
                                string converted =
                                    elem.Attributes[STR_Recognitionrectangle].InnerText;
                                this.RecognitionRectangle =
                                    (System.Drawing.Rectangle)SerializationHelper.DeSerializeFromXML(converted);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                this.AdvancedModeEnabled =
                                    Boolean.Parse(elem.Attributes[STR_Advancedmode].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            // Granularity, WhiteLines and Threshold are also unguarded. A bad
                            // threshold, for example, leaves the image flags, quiet zone, timeout
                            // and timeout action unread.
                            this.Granularity = int.Parse(elem.Attributes[STR_Granularity].InnerText);
                            this.WhiteLines = int.Parse(elem.Attributes[STR_WhiteLines].InnerText);
                            this.Threshold = int.Parse(elem.Attributes[STR_Threshold].InnerText);
                            try {
                                this.ImageDilate = Convert.ToBoolean(elem.Attributes[STR_Imagedilate].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                this.ImageDespekle = Convert.ToBoolean(elem.Attributes[STR_Imagedespeskle].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                this.ImageSharpen = Convert.ToBoolean(elem.Attributes[STR_Imagesharpen].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                this.ImageErode = Convert.ToBoolean(elem.Attributes[STR_Imageerode].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                // Enum.Parse accepts either the name written by ExportToXmlElement
                                // or a numeric string.
                                this.QuietZoneSize = (DTKBarReader.QuietZoneSizeEnum)System.Enum.Parse(typeof(DTKBarReader.QuietZoneSizeEnum), elem.Attributes[STR_Quietzonesize].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                // Stored unclamped; the getter clamps the value when it is used.
                                this.RecognitionTimeout =
                                    Convert.ToInt32(elem.Attributes[STR_Timeout].InnerText);
                            } catch {
                                // ignore any error here
                            }
                            try {
                                this.OnTimeoutProceedWithAction =
                                    (OnTimeoutProceedWithAction)System.Enum.Parse(
                                        typeof(OnTimeoutProceedWithAction),
                                        elem.Attributes[STR_Ontimeoutproceedwith].InnerText);
                            } catch {
                                // ignore any error here
                            }

                        } catch {
                            // ignore any error here
                        }
                    } else if (elem.Name == STR_RegexCapture) {
                        // Only the script text is stored here. LoadFromXMLFile turns it into
                        // CaptureRegex afterwards, so a direct caller has to call ReactivateValues
                        // itself.
                        this.RegexCaptureScript = elem.InnerText;
                    }
                    else if (elem.Name == STR_ActionScript) {
                        this.ActionScript = elem.InnerText;
                    }
                }
            }
        }

        /// <summary>
        /// Returns three elements in a fixed order: Barcode, which carries every recognition value
        /// as an attribute, then RegexCapture and ActionScript as text elements. They are created
        /// on doc but not attached; the caller appends them.
        /// </summary>
        public XmlElement[] ExportToXmlElement(XmlDocument doc) {

            XmlElement elem = doc.CreateElement(STR_Barcode);
            XmlAttribute attr = doc.CreateAttribute(STR_Enabled); attr.InnerText = this.Enabled.ToString();
            elem.Attributes.Append(attr);
            // Type and direction are written as numbers, while the quiet zone and the timeout
            // action further down are written as enum names.
            attr = doc.CreateAttribute(STR_Type); attr.InnerText = ((int)(this.BarCodeType)).ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Direction); attr.InnerText = ((int)(this.BarCodeDirection)).ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Minlength); attr.InnerText = this.MinLength.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Errorcheck); attr.InnerText = this.ErrorCheck.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Numberofbarcoderequested); attr.InnerText = this.NumberOfBarcodeRequested.ToString();
            elem.Attributes.Append(attr);
            // SerializationHelper writes the rectangle into the attribute text, and
            // ImportFromXmlElement reads it back with DeSerializeFromXML.
            attr = doc.CreateAttribute(STR_Recognitionrectangle); attr.InnerText = SerializationHelper.SerializeToXML(this.RecognitionRectangle);
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Advancedmode); attr.InnerText = this.AdvancedModeEnabled.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Granularity); attr.InnerText = this.Granularity.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_WhiteLines); attr.InnerText = this.WhiteLines.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Threshold); attr.InnerText = this.Threshold.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Quietzonesize); attr.InnerText = this.QuietZoneSize.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Imagedilate); attr.InnerText = this.ImageDilate.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Imagedespeskle); attr.InnerText = this.ImageDespekle.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Imagesharpen); attr.InnerText = this.ImageSharpen.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Imageerode); attr.InnerText = this.ImageErode.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Timeout); attr.InnerText = this.RecognitionTimeout.ToString();
            elem.Attributes.Append(attr);
            attr = doc.CreateAttribute(STR_Ontimeoutproceedwith); attr.InnerText = this.OnTimeoutProceedWithAction.ToString();
            elem.Attributes.Append(attr);


            XmlElement elemRegex = doc.CreateElement(STR_RegexCapture);
            elemRegex.InnerText = this.RegexCaptureScript;
            XmlElement elemAction = doc.CreateElement(STR_ActionScript);
            elemAction.InnerText = this.ActionScript;

            return new XmlElement[] { elem, elemRegex, elemAction };
        }
        #endregion Settings Functions
    }
}
