using System;

namespace ScanToPDF
{
    /// <summary>
    /// Barcode symbologies the recognition looks for, as a bit set. The values are those of the
    /// reader's DTKBarReader.BarcodeTypeEnum, so the engine passes them on with a cast.
    /// BT_2D_DETECT stands for the stacked 2D symbology (PDF417).
    /// </summary>
    [Flags]
    public enum BarcodeType
    {
        Code128 = 0x1,
        Code39 = 0x2,
        Code93 = 0x4,
        Codabar = 0x8,
        Interleaved2of5 = 0x10,
        EAN13 = 0x20,
        EAN8 = 0x40,
        UPCA = 0x80,
        UPCE = 0x100,
        BT_2D_DETECT = 0x200,
        BT_2D_QR = 0x400,
        BT_2D_DATAMATRIX = 0x800,
    }

    /// <summary>
    /// Reading directions of a barcode, as a bit set; the values are those of the reader's
    /// DTKBarReader.BarcodeOrientationEnum.
    /// </summary>
    [Flags]
    public enum BarcodeDirection
    {
        LeftToRight = 1,
        RightToLeft = 2,
        TopToBottom = 4,
        BottomToTop = 8,
        All = 15,
    }
}
