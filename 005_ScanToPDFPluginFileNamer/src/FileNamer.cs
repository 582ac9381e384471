/*
 * Holds one set of file-naming settings and turns a naming pattern into a full save path for a
 * scanned document. GetSuggestionFilePath picks the main or post pattern and advances the
 * increment and version counters. It writes both counters to the host's global variables before
 * each parse, so the expression parser can substitute them. It retries until no file exists at the
 * resulting path, or until uniqueness is not needed at all. The parent settings object supplies
 * the counter reset limits and the host instance. ImportFromXmlElement and ExportToXmlElement use
 * the same attribute names, so settings can be written out and read back.
 */
using System;
using System.IO;

using ScanToPDF;
using Vallator.Core;
using System.Xml;

namespace ScanToPDF.Plugin.FileNamer
{
    /// <summary>
    /// The values set in the constructor stay in effect until ImportFromXmlElement or
    /// FileNamerUserControl.SaveToFilenamer overwrites them.
    /// </summary>
    public class FileNamer
    {
        #region Settings
        /// <summary>
        /// Supplies the auto-reset limits (AutomaticReset, AutomaticResetMin, AutomaticResetMax)
        /// and, through PlugInMain, the host instance whose global variables and parser
        /// GetSuggestionFilePath uses; it must be non-null before that method runs.
        /// </summary>
        FileNamerSettings Parent { get; set; }
        #endregion

        public string FileNameFormat { get; set; }
        /// <summary>
        /// Set this to False to create sub folders if need be
        /// </summary>
        public bool OnlySubFolders { get; set; }
        public bool AutoCreateFolder { get; set; }
        public bool ShowFileSaveDialog { get; set; }
        /// <summary>
        /// Set to true by the constructor; the import, export and user-control code read and write
        /// ShowAppendChoiceDialog, not this property.
        /// </summary>
        public bool ShowAppendChoiceDiaog { get; set; }
        public AppendChoice AppendChoice { get; set; }
        /// <summary>
        /// The constructor does not set this, so it is false until ImportFromXmlElement or the user
        /// control assigns it.
        /// </summary>
        public bool ShowAppendChoiceDialog { get; set; }
        public bool FileNamePostFormatEnabled { get; set; }
        public string FileNamePostFormat { get; set; }
        /// <summary>
        /// Defaults to CancelSave; it is stored in XML as the enum name and parsed back by name.
        /// </summary>
        public ProceedWithAction OnErrorProceedWith { get; set; }

        public FileNamer(FileNamerSettings parent)
        {
            this.Parent = parent;

            this.OnlySubFolders = true;
            this.FileNameFormat = String.Empty;

            this.AutoCreateFolder = true;
            this.ShowFileSaveDialog = true;

            this.AppendChoice = AppendChoice.InsertAtEnd;
            this.ShowAppendChoiceDiaog = true;

            this.FileNamePostFormatEnabled = false;
            this.FileNamePostFormat = String.Empty;
            this.OnErrorProceedWith = ProceedWithAction.CancelSave;
        }

        #region formatting-related properties
        /// <summary>
        /// True when the pattern contains the version or increment token; only then does
        /// GetSuggestionFilePath check for an existing file and try another name.
        /// </summary>
        public bool NeedFileUniqueness(string formatString)
        {
            return DoVersion(formatString) || DoIncrement(formatString);
        }

        public bool DoIncrement(string formatString)
        {
            // The token may appear anywhere in the pattern; a null pattern throws.
            return formatString.IndexOf(PlugInMain.STR_Increment) > -1;
        }
        public bool DoVersion(string formatString)
        {
            return formatString.IndexOf(PlugInMain.STR_Version) > -1;
        }
        public bool DoPostReformat
        {
            // Post-formatting applies only when it is enabled and the post pattern is non-empty;
            // an enabled but empty pattern counts as off.
            get { return this.FileNamePostFormatEnabled && !string.IsNullOrEmpty(FileNamePostFormat); }
        }
        #endregion

        #region non-property methods
        /// <summary>
        /// incrementValue is passed by ref so the caller keeps the advanced counter between
        /// documents. It is advanced at least once per call whenever the pattern uses it. Returns
        /// an empty string when the pattern is empty, the first parse fails, or the counter comes
        /// back round to its first value without finding a free name.
        /// </summary>
        internal string GetSuggestionFilePath(string defaultSaveFolder, ScanToPDFDocument document, ref long incrementValue, bool reformatting)
        {
            //use post format or standard format?
            string fileFormat = reformatting ? this.FileNamePostFormat : this.FileNameFormat;

            // Stays empty and is returned as-is when the chosen pattern is null or empty.
            string fileName = String.Empty;

            if (!String.IsNullOrEmpty(fileFormat))
            {
                // The version restarts at 0 on every call, so the first candidate uses version 1;
                // the increment instead continues from the caller's value.
                int versionValue = 0;
                // Records the first counter value used in this call, so the loop can tell when the
                // counter has wrapped round.
                long? firstIncrement = null;
                bool parserSuccessful = true;
                do
                {
                    if (DoIncrement(fileFormat))
                    {
                        incrementValue++;
                        // if auto-reset is required, first make sure we haven't exceeded the max
                        if (Parent.AutomaticReset && incrementValue > Parent.AutomaticResetMax && Parent.AutomaticResetMax > 0)
                        {
                            // reset to min
                            long nextIncrement = Parent.AutomaticResetMin;
                            // also just check we haven't reset it to the max as well
                            if (nextIncrement >= Parent.AutomaticResetMax)
                            {
                                // Example: with Min 5 and Max 5, resetting to 5 would exceed Max
                                // again on the next step, so the counter restarts at 0 instead.
                                nextIncrement = 0;
                            }
                            incrementValue = nextIncrement;
                        }
                        if (firstIncrement == null)
                        {
                            firstIncrement = incrementValue;
                        }
                        else if (incrementValue == firstIncrement && !DoVersion(fileFormat))
                        {
                            // Every value in the cycle has been tried. Example: Min 1, Max 3,
                            // incoming 0 gives candidates 1, 2 and 3; the next step becomes 4,
                            // resets to 1, equals firstIncrement, and stops. With a version token
                            // the loop goes on, because the version number still changes the name.
                            fileName = String.Empty;
                            break;
                        }
                        // Written before parsing so that the parser sees the value for this
                        // attempt.
                        Parent.PlugInMain.ScanToPDFInstance.GlobalVars.Write(PlugInMain.STR_Increment, incrementValue);
                    }
                    if (DoVersion(fileFormat))
                    {
                        versionValue++;
                        // Written before parsing so that the parser sees the value for this
                        // attempt.
                        Parent.PlugInMain.ScanToPDFInstance.GlobalVars.Write(PlugInMain.STR_Version, versionValue);
                    }

                    string filenamePreFix = string.Empty;

                    // A parser is built on each pass because the counters it reads change between
                    // attempts; it is given the document being named.
                    Vallator.Parsers.ExpressionParser parser = Parent.PlugInMain.ScanToPDFInstance.GetExpressionParser(fileFormat);
                    parser.ContextualDocument = document;
                    // If the very first parse fails, the loop ends and the empty fileName is
                    // returned.
                    parserSuccessful = parser.TryParseExpression(out filenamePreFix);
                    if (parserSuccessful)
                    {
                        bool needToAddFolder = false;
                        string folderRoot = null;
                        try
                        {
                            // An exception from GetPathRoot counts as a failed parse, which ends
                            // the loop.
                            folderRoot = Path.GetPathRoot(filenamePreFix);
                        }
                        catch (Exception)
                        {
                            parserSuccessful = false;
                        }
                        // A result without a root is placed under defaultSaveFolder. For example,
                        // "Scan1.pdf" with folder C:\Out becomes C:\Out\Scan1.pdf, while a rooted
                        // "D:\x.pdf" is used as it stands.
                        needToAddFolder = parserSuccessful && string.IsNullOrEmpty(folderRoot);
                        if (needToAddFolder)
                        {
                            try
                            {
                                fileName = Path.Combine(defaultSaveFolder, filenamePreFix);
                            }
                            catch (Exception)
                            {
                                parserSuccessful = false;
                            }
                        }
                        else
                        {
                            fileName = filenamePreFix;
                        }
                        //parser may be fine but we need to protect against UNC-type problems here                        
                        if (!parserSuccessful || !NeedFileUniqueness(fileFormat) || !File.Exists(fileName)) break;
                    }
                } while (parserSuccessful);
            }
            // This is the last candidate built, or empty when the pattern was empty, the first
            // parse failed, or the counter wrapped round.
            return fileName;
        }
        #endregion

        #region import/export methods
        /// <summary>
        /// The attributes format, onlysubfolders, autocreatefolder and showfilesavedialog are
        /// required: if one is missing or holds an invalid boolean, this method throws, leaving
        /// earlier fields already changed. Every other attribute sits in its own try block and
        /// keeps its current value on any failure.
        /// </summary>
        public void ImportFromXmlElement(XmlElement element)
        {
            try
            {
                // The value is parsed by enum name, matching the ToString text that
                // ExportToXmlElement writes.
                this.OnErrorProceedWith = (ProceedWithAction)Enum.Parse(typeof(ProceedWithAction), element.Attributes["onerrorproceedwith"].InnerText);
            }
            catch
            {
                //do nothing here
            }
            this.FileNameFormat = Convert.ToString(element.Attributes["format"].InnerText);
            this.OnlySubFolders = Convert.ToBoolean(element.Attributes["onlysubfolders"].InnerText);
            this.AutoCreateFolder = Convert.ToBoolean(element.Attributes["autocreatefolder"].InnerText);
            this.ShowFileSaveDialog = Convert.ToBoolean(element.Attributes["showfilesavedialog"].InnerText);
            try
            {
                this.AppendChoice = (AppendChoice)EnumHelper.GetInternalValueFromText(typeof(AppendChoice), element.Attributes["appendchoice"].InnerText);
            }
            catch
            {
                //do nothing here
            }
            try
            {
                this.ShowAppendChoiceDialog = Convert.ToBoolean(element.Attributes["showappendchoicedialog"].InnerText);
            }
            catch
            {
                //do nothing here
            }
            try
            {
                this.FileNamePostFormatEnabled = Convert.ToBoolean(element.Attributes["postformatenabled"].InnerText);
            }
            catch
            {
                //do nothing here
            }
            try
            {
                this.FileNamePostFormat = Convert.ToString(element.Attributes["postformat"].InnerText);
            }
            catch
            {
                //do nothing here
            }
        }

        /// <summary>
        /// Writes all nine settings as attributes of subElement. Booleans are written as
        /// "True"/"False", which Convert.ToBoolean reads back on import. Appending an attribute
        /// whose name already exists replaces the old one.
        /// </summary>
        public void ExportToXmlElement(XmlDocument doc, XmlElement subElement)
        {
            XmlAttribute proceedWithAttribute = doc.CreateAttribute("onerrorproceedwith");
            proceedWithAttribute.InnerText = this.OnErrorProceedWith.ToString();
            subElement.Attributes.Append(proceedWithAttribute);
            XmlAttribute fileNameFormatAttribute = doc.CreateAttribute("format");
            fileNameFormatAttribute.InnerText = this.FileNameFormat.ToString();
            subElement.Attributes.Append(fileNameFormatAttribute);
            XmlAttribute onlySubFoldersAttribute = doc.CreateAttribute("onlysubfolders");
            onlySubFoldersAttribute.InnerText = this.OnlySubFolders.ToString();
            subElement.Attributes.Append(onlySubFoldersAttribute);
            XmlAttribute autoCreateFolderAttribute = doc.CreateAttribute("autocreatefolder");
            autoCreateFolderAttribute.InnerText = this.AutoCreateFolder.ToString();
            subElement.Attributes.Append(autoCreateFolderAttribute);
            XmlAttribute showFileSaveDialogAttribute = doc.CreateAttribute("showfilesavedialog");
            showFileSaveDialogAttribute.InnerText = this.ShowFileSaveDialog.ToString();
            subElement.Attributes.Append(showFileSaveDialogAttribute);
            XmlAttribute appendChoiceAttribute = doc.CreateAttribute("appendchoice");
            appendChoiceAttribute.InnerText = this.AppendChoice.ToString();
            subElement.Attributes.Append(appendChoiceAttribute);
            XmlAttribute showAppendChoiceDialogAttribute = doc.CreateAttribute("showappendchoicedialog");
            showAppendChoiceDialogAttribute.InnerText = this.ShowAppendChoiceDialog.ToString();
            subElement.Attributes.Append(showAppendChoiceDialogAttribute);
            XmlAttribute postFormatEnabledAttribute = doc.CreateAttribute("postformatenabled");
            postFormatEnabledAttribute.InnerText = this.FileNamePostFormatEnabled.ToString();
            subElement.Attributes.Append(postFormatEnabledAttribute);
            XmlAttribute postFormatAttribute = doc.CreateAttribute("postformat");
            postFormatAttribute.InnerText = this.FileNamePostFormat.ToString();
            subElement.Attributes.Append(postFormatAttribute);
        }
        #endregion
    }
}
