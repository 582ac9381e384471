/*
 * Native half of the AxBar32 barcode engine stand-in (outside code: AxBar32.dll): the one native entry point that
 * 010_VallatorToolKitBarcode's BarcodeEngine still calls itself, AxBarGetVersion32, through which its
 * IsEngineAvailable checks that the engine is installed. The reading and writing of barcodes is done in
 * BarcodeEngine.AxBar32.cs (ZXing.Net). Built with gcc as libAxBar32.so beside Vallator.ToolKit.Barcode.dll.
 */
int AxBarGetVersion32(void)
{
    return 1;   /* engine version 1, the version the library's declarations are written for */
}
