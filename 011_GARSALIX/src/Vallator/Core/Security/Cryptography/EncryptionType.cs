namespace Vallator.Core.Security.Cryptography
{
    /// <summary>
    /// The symmetric algorithm a SymmetricEncryption uses.
    /// </summary>
    public enum EncryptionType
    {
        DES,
        RC2,
        Rijndael,
        TripleDES
    }
}
