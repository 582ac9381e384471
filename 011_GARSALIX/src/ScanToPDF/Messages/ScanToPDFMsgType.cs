namespace ScanToPDF.Messages
{
    /// <summary>
    /// Kind of message carried by an activation key: Type1 holds a serial number, Type2 a name.
    /// </summary>
    internal enum ScanToPDFMsgType : byte { Type1 = 0, Type2 = 1 }
}
