using System.Drawing;
using Vallator.ToolKit.Barcode;
using Xunit;

namespace ScanToPDF.Tests
{
    // 010: Vallator.ToolKit.Barcode.dll (with its AxBar32 stand-in) writes a Code 128 barcode into a
    // bitmap and reads it back, as the README's example.
    public class ToolKitBarcodeTests
    {
        [Fact]
        public void WrittenCode128IsReadBack()
        {
            using (var bmp = new Bitmap(400, 200))
            {
                using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                Assert.Equal(0L, BarcodeEngine.WriteBarCode(bmp, "SCAN-0042", BarcodeEngine.BarCodeWriteType.CODE_128,
                    BarcodeEngine.BarCodeFlags.All, new Rectangle(20, 20, 360, 120), true));
                string text;
                Assert.Equal(0L, BarcodeEngine.GetBarCode(bmp, out text, BarcodeEngine.BarCodeType.All, BarcodeEngine.BarCodeDirection.All,
                    1, 10, 1, false, BarcodeEngine.BarCodeFlags.All, Rectangle.Empty, 1, ";"));
                Assert.Equal("SCAN-0042", text);
            }
        }
    }
}
