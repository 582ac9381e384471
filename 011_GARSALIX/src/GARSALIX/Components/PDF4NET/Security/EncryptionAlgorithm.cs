namespace GARSALIX.Components.PDF4NET.Security
{
    /// <summary>
    /// The cipher used to encrypt the document. The order matches ScanToPDF.Plugin.PDFEncryptionAlgorithm,
    /// which is converted to this type with a numeric cast.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>AES (128-bit key: revision 4; 256-bit key: revision 5).</summary>
        Aes,
        /// <summary>AES with a 256-bit key and the revision 6 password hash.</summary>
        AesEnhanced,
        /// <summary>RC4 (40-bit key: revision 2; 128-bit key: revision 3).</summary>
        RC4
    }

    /// <summary>
    /// The length of the encryption key. Each member's value is its length in bits.
    /// </summary>
    public enum EncryptionKeySize
    {
        Use40BitKey = 40,
        Use128BitKey = 128,
        Use256BitKey = 256
    }
}
