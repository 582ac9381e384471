/*
 * Turns a plugin WriteBarcodeType value into a newly built PDF library barcode object through a
 * single switch, keeping no state between calls. Most cases only construct the matching class and
 * keep the constructor's defaults. The DataMatrix, PDF417, MicroPDF417, CodablockF and Code16K
 * cases also preset encoding, layout or module sizes before the object is returned. The result is
 * typed as the PDFBarcode base class, so a caller that needs type-specific settings must cast it
 * back.
 */
namespace Vallator.ToolKit.PDF {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    
    using GARSALIX.Components.PDF4NET;
    using GARSALIX.Components.PDF4NET.PDFA;
    using GARSALIX.Components.PDF4NET.Actions;
    using GARSALIX.Components.PDF4NET.Text;
    using GARSALIX.Components.PDF4NET.PageObjects;
    using GARSALIX.Components.PDF4NET.PDFFile;
    using GARSALIX.Components.PDF4NET.Annotations;
    using GARSALIX.Components.PDF4NET.Security;
    using GARSALIX.Components.PDF4NET.Graphics;
    using GARSALIX.Components.PDF4NET.Graphics.Fonts;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes;
    using GARSALIX.Components.PDF4NET.Graphics.Shapes.Transparency;
    using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
    using GARSALIX.Components.PDF4NET.Graphics.Barcodes;
    using GARSALIX.Components.PDF4NET.Forms;
    using PDF4NET = GARSALIX.Components.PDF4NET;

    using ScanToPDF;
    using ScanToPDF.Plugin;
    using ScanToPDF.Core;
    using Vallator.Core;
    using Vallator.Parsers;
    using ExpressionParser = Vallator.Parsers.ExpressionParser;
    using SaveCancellationReason = ScanToPDF.Plugin.SaveCancellationReason;
    using PDFRectangle = GARSALIX.Components.PDF4NET.PDFRectangle;

    /// <summary>
    /// PDFEngine's barcode factory: it names barcode classes that the PDF library does not hold
    /// (PDFCode93ExtendedBarcode, PDFCode32Barcode, PDF417Barcode, PDFCOOP25Barcode, PDFMicroPDF417Barcode, PDFCodablockFBarcode,
    /// PDFCode16KBarcode), so this piece stays out of the build.
    /// </summary>
    public partial class PDFEngine {
        /// <summary>
        /// Every case, the default included, assigns a freshly constructed object, so the result is
        /// never null and each call returns a separate instance. Settings a caller changes on one
        /// barcode therefore never carry over to later calls. The enum parameter is matched by
        /// value only; nothing here validates the text a barcode will later encode.
        /// </summary>
        public static PDFBarcode CreatePDFBarcodeObject(ScanToPDF.Plugin.WriteBarcodeType barcodeType) {
            // The null start only lasts until the switch runs, because no branch leaves the
            // variable unassigned.
            PDFBarcode barcode = null;
            switch (barcodeType) {
                case ScanToPDF.Plugin.WriteBarcodeType.Code11:
                barcode = new PDFCode11Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Codabar:
                barcode = new PDFCodabarBarcode();
                break;

                // Because this case and Code128a build the same class, the returned object's type
                // cannot tell a caller which of the two values was asked for.
                case ScanToPDF.Plugin.WriteBarcodeType.Code128:
                // Plain Code128 is produced with the Code 128 A set.
                barcode = new PDFCode128ABarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code128a:
                barcode = new PDFCode128ABarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code128b:
                barcode = new PDFCode128BBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code128c:
                barcode = new PDFCode128CBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code25:
                barcode = new PDFCode25Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code25interleaved:
                barcode = new PDFCode25InterleavedBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code39:
                barcode = new PDFCode39Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code39Extended:
                barcode = new PDFCode39ExtendedBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code93:
                barcode = new PDFCode93Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code93Extended:
                barcode = new PDFCode93ExtendedBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Coop25:
                barcode = new PDFCOOP25Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Ean13:
                barcode = new PDFEAN13Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Ean8:
                barcode = new PDFEAN8Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Iata25:
                barcode = new PDFIATA25Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Isbn:
                barcode = new PDFISBNBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Ismn:
                barcode = new PDFISMNBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Issn:
                barcode = new PDFISSNBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Jan13:
                barcode = new PDFJAN13Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.MsiPlessey:
                barcode = new PDFMSIPlesseyBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Planet:
                barcode = new PDFPlanetBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Postnet:
                barcode = new PDFPostNetBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Rm4scc:
                barcode = new PDFRM4SCCBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Scc14:
                barcode = new PDFSCC14Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Scc18:
                barcode = new PDFSSCC18Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Upca:
                barcode = new PDFUPCABarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Upce:
                barcode = new PDFUPCEBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.SingaporePost:
                barcode = new PDFSingaporePostBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Kix:
                barcode = new PDFKixBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Pzn:
                barcode = new PDFPZNBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Identcode:
                barcode = new PDFIdentcodeBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Leitcode:
                barcode = new PDFLeitcodeBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Uspsfim:
                barcode = new PDFUSPSFIMBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Uspshorizontal:
                barcode = new PDFUSPSHorizontalBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Uspspi:
                barcode = new PDFUSPSPICBarcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.FedexGround96:
                barcode = new PDFFedExGround96Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Pharmacode:
                barcode = new PDFPharmacodeBarcode();
                break;

// 2D
                case ScanToPDF.Plugin.WriteBarcodeType.Code32:
                barcode = new PDFCode32Barcode();
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Ean128:
                barcode = new PDFEAN128Barcode();
                break;

                // Each "as" cast below always succeeds, because the object was created with that
                // exact type on the line above. Without the casts, the type-specific properties
                // could not be reached through the PDFBarcode variable.
                case ScanToPDF.Plugin.WriteBarcodeType.DataMatrix:
                // ASCII encoding is fixed here, and Auto leaves the symbol size for the library to
                // choose. The XDimension line scales whatever module width the constructor set
                // rather than setting a value of its own, so a default of 1 would become 2.
                // Changing the library default changes the result as well.
                barcode = new PDFDataMatrixBarcode();
                (barcode as PDFDataMatrixBarcode).Encoding = DataMatrixEncoding.ASCII;
                (barcode as PDFDataMatrixBarcode).SymbolSize = DataMatrixSymbolSize.Auto;
                (barcode as PDFDataMatrixBarcode).XDimension *= 2;
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.PDF417:
                // The symbol is fixed at 5 rows by 5 columns with text compaction and error
                // correction level 2. Since YDimension is 10.0 against an XDimension of 1.0, each
                // row is drawn ten times as tall as a module is wide. Data that does not fit a 5
                // by 5 grid is left for the library to handle.
                barcode = new PDF417Barcode();
                (barcode as PDF417Barcode).CompactionMode = PDF417DataCompactionMode.Text;
                (barcode as PDF417Barcode).Rows = 5;
                (barcode as PDF417Barcode).Columns = 5;
                (barcode as PDF417Barcode).XDimension = 1.0;
                (barcode as PDF417Barcode).YDimension = 10.0;
                (barcode as PDF417Barcode).ErrorCorrectionLevel = PDF417ErrorCorrectionLevel.Level2;
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.MicroPDF417:
                // Unlike the PDF417 case, no row or column counts are set; the fixed Size20x4
                // symbol size decides the layout instead. With YDimension 2.5 and XDimension 1.0,
                // rows come out 2.5 times as tall as a module is wide, a quarter of the PDF417
                // ratio of 10.
                barcode = new PDFMicroPDF417Barcode();
                (barcode as PDFMicroPDF417Barcode).CompactionMode = PDF417DataCompactionMode.Text;
                (barcode as PDFMicroPDF417Barcode).XDimension = 1.0;
                (barcode as PDFMicroPDF417Barcode).YDimension = 2.5;
                (barcode as PDFMicroPDF417Barcode).SymbolSize = MicroPDF417SymbolSize.Size20x4;
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.CodablockF:
                // The grid is fixed at 5 rows by 7 columns, whatever length of data is later given
                // to it.
                barcode = new PDFCodablockFBarcode();
                (barcode as PDFCodablockFBarcode).Rows = 5;
                (barcode as PDFCodablockFBarcode).Columns = 7;
                break;

                case ScanToPDF.Plugin.WriteBarcodeType.Code16K:
                // Only Rows is preset here and no column count is set; any other settings stay at
                // the constructor's defaults.
                barcode = new PDFCode16KBarcode();
                (barcode as PDFCode16KBarcode).Rows = 0;
                break;

                // Unknown barcode types fall back to Codabar.
                default:
                // This branch also catches any integer cast to WriteBarcodeType that matches no
                // named member, so an out-of-range value still yields a usable barcode instead of
                // an exception. A newly added enum member that is not given its own case lands
                // here too.
                barcode = new PDFCodabarBarcode();
                break;
            }
            // The object is handed back unattached to any page, with no data or position set by
            // this method.
            return barcode;
        }
    }
}
