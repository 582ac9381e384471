/*
 * Carries the settings and callbacks a handler needs to build the output PDF for one scanned
 * document. These are the producer to use, whether and what to stamp, the creator text, an
 * optional colour-transparency range, and handlers for progress, stamping, bookmarking and digital
 * signature. Copy produces a second instance for the same host instance and document with the same
 * property values.
 */
using System;
using System.Drawing;

using Vallator.ToolKit.PDF;

namespace ScanToPDF.Plugin
{
    public class BuildOutputDocumentEventArgs : DocumentJobEventArgs {
        public IDocumentProducer DocumentProducer { get; set; }
        public bool StampIt { get; set; }
        public string ProductionStamp { get; set; }
        public string ProductionUrlStamp { get; set; }
        public string ProductionUrlLink { get; set; }
        public string Creator { get; set; }
        public bool UseColorTransparency { get; set; }
        public Color TransparencyColorStart { get; set; }
        public Color TransparencyColorEnd { get; set; }
        public EventHandler<PDFProgressEventArgs> PDFProgressEvent { get; set; }
        public EventHandler<PDFStampingEventArgs> PDFStampingEvent { get; set; }
        public EventHandler<BookmarkingEventArgs> PDFBookmarkingEvent { get; set; }
        public EventHandler<PDFDigitalSignatureEventArgs> PDFDigitalSignatureEvent { get; set; }

        public BuildOutputDocumentEventArgs(IScanToPDF scanToPDFInstance, ScanToPDFDocument document) : base(scanToPDFInstance, document) { }

        /// <summary>
        /// Copy is shallow: the producer and the four handler delegates are shared with the
        /// original, not duplicated. A property added to this class must also be added to the
        /// initialiser below, or copies will silently lose it.
        /// </summary>
        public BuildOutputDocumentEventArgs Copy() {
            return new BuildOutputDocumentEventArgs(ScanToPDFInstance, Document) {
                      DocumentProducer = DocumentProducer,
                      StampIt = StampIt,
                      ProductionStamp = ProductionStamp,
                      ProductionUrlStamp = ProductionUrlStamp,
                      ProductionUrlLink = ProductionUrlLink,
                      Creator = Creator,
                      PDFProgressEvent = PDFProgressEvent,
                      PDFStampingEvent = PDFStampingEvent,
                      PDFBookmarkingEvent = PDFBookmarkingEvent,
                      PDFDigitalSignatureEvent = PDFDigitalSignatureEvent,
                      UseColorTransparency = UseColorTransparency,
                      TransparencyColorStart = TransparencyColorStart,
                      TransparencyColorEnd = TransparencyColorEnd
                    };
        }
    }
}
