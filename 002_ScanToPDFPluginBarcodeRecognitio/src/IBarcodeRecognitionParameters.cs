/*
 * Lists the recognition values an engine reads; BarcodeRecognitionSettings implements them and
 * BarcodeEngine consumes them. Threshold carries both the mode and the level. -1 means automatic
 * and -2 adaptive, exposed by the two read-only predicates, and BarcodeEngine treats every other
 * value as fixed mode. RecognitionTimeout is given in seconds.
 */
using DTKBarReader;
using System.Drawing;

namespace ScanToPDF.Plugin.BarcodeRecognition { 
    public interface IBarcodeRecognitionParameters {
 
        bool Enabled { get; set; }
        BarcodeDirection BarCodeDirection {get;set;}
        /// <summary>
        /// Passed to the reader by a numeric cast, so its values must match the reader's own type
        /// flags.
        /// </summary>
        BarcodeType BarCodeType {get;set;}
        bool ErrorCheck { get; set; }
        int NumberOfBarcodeRequested { get; set; }
        int Granularity{get;set;}
        int MinLength { get; set; }
        bool AdvancedModeEnabled { get; set; }
        bool IsUsingAutomaticThresholdMode { get; }
        bool IsUsingAdaptiveThresholdMode { get; }
        int Threshold {get;set;}
        int WhiteLines { get; set; }
        DTKBarReader.QuietZoneSizeEnum QuietZoneSize { get; set; }
        bool ImageDilate { get; set; }
        bool ImageDespekle { get; set; }
        bool ImageSharpen { get; set; }
        bool ImageErode { get; set; }
        /// <summary>
        /// Rectangle.Empty selects the whole page. A rectangle that is not Empty but has zero width
        /// and zero height makes the engine skip the page.
        /// </summary>
        Rectangle RecognitionRectangle { get; set; }
        int RecognitionTimeout { get; set; }
        OnTimeoutProceedWithAction OnTimeoutProceedWithAction { get; set; }
    }
}
