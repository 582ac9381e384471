/*
 * Defines what a recognition engine offers: a check that it can run, and a call that reads one
 * page's barcodes using given parameters and returns a status code.
 */
using System;
using System.Collections.Generic;
using ScanToPDF.Plugin;
using ScanToPDF.Plugin.BarcodeRecognition;

namespace ScanToPDF.Plugin.BarcodeRecognition
{
    interface IBarcodeRecognitionEngine : IDisposable
    {
        bool IsEngineAvailable();

        int DoRecognizeBarCodes(
            ScanToPDF.ScanToPDFPage page,
            IBarcodeRecognitionParameters parameters,
            out List<IBarcodeToken> returnedBarcodes);
    }
}
