using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Vallator.ToolKit.PDF;
using ResourceTypes = ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes;

namespace ScanToPDF
{
    /// <summary>
    /// Read access to a set of named values (variables of the batch, of a document or of a page,
    /// or values captured by a plug-in).
    /// </summary>
    public interface IScanToPDFValueCollection
    {
        int Count { get; }
        List<string> VariableNameList { get; }
        object Read(string varName);
    }

    /// <summary>
    /// A writable set of variables, keyed by name.
    /// </summary>
    public interface IScanToPDFVariableCollection : IScanToPDFValueCollection
    {
        bool ContainsKey(string varName);
        void Write(ScanToPDFVariable var);
        void Write(string varName, object varValue);
        string ReadStringValue(string varName, bool defaultToEmpty);
        ScanToPDFVariable GetVariable(string varName);
        Dictionary<string, ScanToPDFVariable>.Enumerator GetEnumerator();
    }

    /// <summary>
    /// A piece of text found on a page or in an imported PDF, with its place in inches.
    /// </summary>
    public class TextToken : ScanToPDF.Plugin.IOCRToken
    {
        public string Text { get; private set; }
        public RectangleF Coordinates { get; private set; }
        public float Angle { get; private set; }
        public bool AbsoluteCoordinates { get; private set; }
        public string FontName { get; private set; }
        public float FontSize { get; private set; }
        public bool IsBoxed { get; set; }
        public bool IsEndOfLineMarker { get { return Text == "\n"; } }

        /// <summary>
        /// The standard face named by FontName (Helvetica for any other name) at FontSize.
        /// </summary>
        public GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFont Font
        {
            get
            {
                GARSALIX.Components.PDF4NET.Graphics.FontFace face;
                if (!Enum.TryParse(FontName, out face))
                    face = GARSALIX.Components.PDF4NET.Graphics.FontFace.Helvetica;
                return new GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFont(face, FontSize);
            }
        }

        public TextToken(string text, RectangleF coordinates, float angle, bool absoluteCoordinates, string fontName, float fontSize)
        {
            Text = text;
            Coordinates = coordinates;
            Angle = angle;
            AbsoluteCoordinates = absoluteCoordinates;
            FontName = fontName;
            FontSize = fontSize;
        }

        public bool ContainedIn(RectangleF coordinates)
        {
            return coordinates.Contains(Coordinates);
        }
    }
}

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// A name that identifies the application or a plug-in in settings files and XPaths.
    /// </summary>
    public interface IInternalNamed
    {
        string InternalName { get; }
    }

    /// <summary>
    /// Product resources: strings, icons, bitmaps, streams and image lists.
    /// </summary>
    public interface IResourcer
    {
        object GetResource(ResourceTypes resourceType, string resourceKey);
        List<Image> GetImageList(string folder, Type resourceEnumType, Size size);
        System.Windows.Forms.ImageList GetImageList(System.Reflection.Assembly assembly, string nameSpace, string folder, Type resourceEnumType, Size size);
    }

    /// <summary>
    /// One link of the chain of resource suppliers the core asks in turn.
    /// </summary>
    public interface IResourceSupplier
    {
        bool SupplyResource(ResourceTypes resourceType, string resourceKey, out object result);
        bool SupplyImageList(string folder, Type resourceEnumType, Size size, out List<Image> result);
    }

    /// <summary>
    /// The host seen from the legacy parser and resource master: the plug-in host plus the
    /// members they use that the host contract does not carry.
    /// </summary>
    public interface IInternalScanToPDFInstance : IScanToPDF
    {
        void LoadExternalResource(LoadExternalResourceEventArgs evArgs);
        Dictionary<string, Vallator.Parsers.FunctionDefinition> FunctionDefinitions { get; }
        bool MailUI { get; }
        bool ResolveCondition(string condition, bool defaultValue, out bool resultCondition);
        object RunDynamicCode(string dynamicCodeScript);
        object EvaluateExternalFunction(string functionName, string unparsedFunctionParameters, List<object> funcParameters, ScanToPDFDocument document, ScanToPDFPage page);
        void UIDrawThumbnailListBoxItem(System.Windows.Forms.DrawItemEventArgs itemDrawEventArgs, Vallator.Gui.ThumbnailListBox.ThumbnailListBoxItem thumbnailListBoxItem);
    }

    /// <summary>
    /// The loaded plug-ins, keyed by id.
    /// </summary>
    public interface IScanToPDFPlugInCollection : IDictionary<string, ScanToPDF.Core.ScanToPDFPlugIn>
    {
    }

    /// <summary>
    /// A text token recognised on a page (OCR) or read from a PDF, placed as searchable text.
    /// </summary>
    public interface IOCRToken : IToken
    {
        bool IsEndOfLineMarker { get; }
        bool IsBoxed { get; }
        string FontName { get; }
        float FontSize { get; }
        GARSALIX.Components.PDF4NET.Graphics.Fonts.PDFFont Font { get; }
    }

    /// <summary>
    /// A barcode recognised on a page.
    /// </summary>
    public interface IBarcodeToken : IToken
    {
        object Read(string varName);
    }

    /// <summary>
    /// Builds an output file (PDF, TIF...) from a document.
    /// </summary>
    public interface IDocumentProducer : IDisposable
    {
        bool Initialize(BuildOutputDocumentEventArgs evArgs);
        bool ValidatePreferences(IScanToPDF scanToPDFInstance, PDFPreferences pdfPreferences, out string errorMsg);
        bool CreateAppendDoc(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out SaveCancellationReason cancellationReason);
        bool BuildTheDocument(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out SaveCancellationReason saveCancellationReason);
    }

    /// <summary>
    /// Common part of the document producers: Initialize takes the stamp, creator and the
    /// plug-in events from the build arguments.
    /// </summary>
    public abstract class DocumentProducerBase : IDocumentProducer
    {
        protected IScanToPDF scanToPDFInstance;
        protected PDFPreferences ActivePDFPreferences;
        protected bool CreatedByScanToPDF;
        protected bool StampProduct;
        protected string ProductionStamp;
        protected string ProductionURLStamp;
        protected string ProductionURLLink;
        protected string Creator;
        protected bool UseColorTransparency;
        protected Color TransparencyColorStart;
        protected Color TransparencyColorEnd;
        protected EventHandler<PDFProgressEventArgs> PDFProgressEvent;
        protected EventHandler<PDFStampingEventArgs> PDFStampingEvent;
        protected EventHandler<BookmarkingEventArgs> PDFBookmarkingEvent;
        protected EventHandler<PDFDigitalSignatureEventArgs> PDFDigitalSignatureEvent;

        public virtual bool Initialize(BuildOutputDocumentEventArgs evArgs)
        {
            if (evArgs == null)
                return false;
            scanToPDFInstance = evArgs.ScanToPDFInstance;
            StampProduct = evArgs.StampIt;
            ProductionStamp = evArgs.ProductionStamp;
            ProductionURLStamp = evArgs.ProductionUrlStamp;
            ProductionURLLink = evArgs.ProductionUrlLink;
            Creator = evArgs.Creator;
            UseColorTransparency = evArgs.UseColorTransparency;
            TransparencyColorStart = evArgs.TransparencyColorStart;
            TransparencyColorEnd = evArgs.TransparencyColorEnd;
            PDFProgressEvent = evArgs.PDFProgressEvent;
            PDFStampingEvent = evArgs.PDFStampingEvent;
            PDFBookmarkingEvent = evArgs.PDFBookmarkingEvent;
            PDFDigitalSignatureEvent = evArgs.PDFDigitalSignatureEvent;
            return true;
        }

        public virtual bool ValidatePreferences(IScanToPDF scanToPDFInstance, PDFPreferences pdfPreferences, out string errorMsg)
        {
            errorMsg = null;
            ActivePDFPreferences = pdfPreferences;
            return pdfPreferences != null;
        }

        public virtual bool CreateAppendDoc(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out SaveCancellationReason cancellationReason)
        {
            cancellationReason = SaveCancellationReason.None;
            return true;
        }

        public abstract bool BuildTheDocument(ScanToPDFDocument outputDocument, PDFPreferences pdfPreferences, out SaveCancellationReason saveCancellationReason);

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A document profile: a named set of plug-in settings, stored as one XML file in the
    /// DocumentType folder ("Default" is the default one).
    /// </summary>
    public class DocumentProfile
    {
        public string FilePath { get; private set; }
        public string Name { get; private set; }
        public string Description { get; set; }

        public bool IsDefault
        {
            get { return string.Compare(Name, "Default", true) == 0; }
        }

        public DocumentProfile(string filePathOrName, string description = null)
        {
            FilePath = filePathOrName;
            Name = Path.GetFileNameWithoutExtension(filePathOrName ?? string.Empty);
            Description = description ?? Name;
        }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// A control from which the user picks the document profile.
    /// </summary>
    public interface IDocumentProfileSelector
    {
        void LoadValues(List<DocumentProfile> profiles, string displayMember, IComparer<DocumentProfile> comparer);
        void SetSelectedValue(DocumentProfile profile);
    }

    /// <summary>
    /// Ends the save of a document; carries the reason.
    /// </summary>
    public class SaveCancellationException : Exception
    {
        public SaveCancellationReason SaveCancellationReason { get; private set; }

        public SaveCancellationException(SaveCancellationReason saveCancellationReason)
            : base(saveCancellationReason.ToString())
        {
            SaveCancellationReason = saveCancellationReason;
        }
    }

    /// <summary>
    /// How the current capture goes: insert position in the batch (-1 appends) and whether the
    /// batch is sent once saved.
    /// </summary>
    public class CaptureSettings
    {
        public int CaptureInsertPosition { get; set; }
        public bool ScanAndSend { get; set; }

        public CaptureSettings()
        {
            Set(false);
        }

        public void Set(bool scanAndSend, int captureInsertPosition = -1)
        {
            ScanAndSend = scanAndSend;
            CaptureInsertPosition = captureInsertPosition;
        }
    }

    /// <summary>
    /// How the current save goes: send only writes a temporary file that is mailed and deleted.
    /// </summary>
    public class OutputProperties
    {
        public bool SendOnly { get; set; }

        public bool ShouldUseTemporaryFile
        {
            get { return SendOnly; }
        }
    }
}
