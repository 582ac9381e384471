using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Vallator.Core.Security.Cryptography
{
    #region Symmetric cryptography Helpers 

    /// <summary>
    /// Encrypts and decrypts strings with the AES symmetric algorithm
    /// using a key derived from a passphrase.
    /// </summary>
    public static class SymCryptography
    {
        /// <summary>
        /// Encrypts specified plaintext using AES symmetric key algorithm.
        /// </summary>
        /// <param name="plainText">
        /// Plaintext value to be encrypted.
        /// </param>
        /// <param name="passPhrase">
        /// Passphrase from which a pseudo-random password will be derived. 
        /// The derived password will be used to generate the encryption key. 
        /// Passphrase can be any string. 
        /// </param>
        /// <param name="saltValue">
        /// Salt value used along with passphrase to generate password. Salt 
        /// can be any string. 
        /// </param>
        /// <param name="hashAlgorithm">
        /// Hash algorithm used to generate password.
        /// </param>
        /// <param name="passwordIterations">
        /// Number of iterations used to generate password.
        /// </param>
        /// <param name="initVector"> 
        /// Initialization vector (or IV). This value is required to 
        /// encrypt the first block of plaintext data. For AES the IV
        /// must be exactly 16 ASCII characters long. 
        /// </param>
        /// <param name="keySize"> 
        /// Size of encryption key in bits. Allowed values are: 128, 192,
        /// and 256. 
        /// </param>
        /// <returns> 
        /// Encrypted value formatted as a base64-encoded string. 
        /// </returns>
        public static string Encrypt
        (
            string plainText,
            string passPhrase,
            string saltValue,
            string hashAlgorithm,
            int passwordIterations,
            string initVector,
            int keySize
        )
        {
            // Convert the IV and salt as ASCII and the plaintext as UTF8.
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            // Derive the password from the passphrase and salt value using
            // the specified hash algorithm and number of iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes
            (
                passPhrase,
                saltValueBytes,
                hashAlgorithm,
                passwordIterations
            );

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            byte[] keyBytes = password.GetBytes(keySize / 8);

            AesCryptoServiceProvider symmetricKey = null;
            try
            {
                // Create uninitialized AES encryption object.
                symmetricKey = new AesCryptoServiceProvider();
            }
            catch (System.InvalidOperationException)
            {
            }

            // Use Cipher Block Chaining (CBC) mode.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate encryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor
            (
                keyBytes,
                initVectorBytes
            );

            // Define memory stream which will be used to hold 
            // encrypted data.
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream
            (
                memoryStream,
                encryptor,
                CryptoStreamMode.Write
            );

            // Start encrypting.
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

            // Finish encrypting.
            cryptoStream.FlushFinalBlock();
            // Convert our encrypted data from a memory stream into a byte array.
            byte[] cipherTextBytes = memoryStream.ToArray();

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert encrypted data into a base64-encoded string.
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            // Return encrypted string.
            return cipherText;
        }

        /// <summary>
        /// Decrypts specified ciphertext using AES symmetric key algorithm.
        /// </summary>
        /// <param name="cipherText">
        /// Base64-encoded ciphertext value to be decrypted.
        /// </param>
        /// <param name="passPhrase">
        /// Passphrase from which a pseudo-random password will be derived. 
        /// The derived password will be used to generate the encryption key.
        /// </param>
        /// <param name="saltValue">
        /// Salt value used along with passphrase to generate password. The
        /// salt is read as an ASCII string. 
        /// </param>
        /// <param name="hashAlgorithm">
        /// Hash algorithm used to generate password.
        /// </param>
        /// <param name="passwordIterations">
        /// Number of iterations used to generate password.
        /// </param>
        /// <param name="initVector"> 
        /// Initialization vector (or IV). For AES the IV must be exactly
        /// 16 ASCII characters long. 
        /// </param>
        /// <param name="keySize"> 
        /// Size of encryption key in bits. Allowed values are: 128, 192,
        /// and 256. 
        /// </param>
        /// <returns> 
        /// Decrypted string value. 
        /// </returns>
        public static string Decrypt
        (
            string cipherText,
            string passPhrase,
            string saltValue,
            string hashAlgorithm,
            int passwordIterations,
            string initVector,
            int keySize
        )
        {
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

            PasswordDeriveBytes password = new PasswordDeriveBytes
            (
                passPhrase,
                saltValueBytes,
                hashAlgorithm,
                passwordIterations
            );

            byte[] keyBytes = password.GetBytes(keySize / 8);

            AesCryptoServiceProvider symmetricKey = null;
            try
            {
                symmetricKey = new AesCryptoServiceProvider();
            }
            catch (System.InvalidOperationException)
            {
            }

            symmetricKey.Mode = CipherMode.CBC;

            ICryptoTransform decryptor = symmetricKey.CreateDecryptor
            (
                keyBytes,
                initVectorBytes
            );

            byte[] plainTextBytes = new byte[cipherTextBytes.Length];
            int decryptedByteCount = 0;
            using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
            {
                using (CryptoStream cryptoStream = new CryptoStream
                (
                    memoryStream,
                    decryptor,
                    CryptoStreamMode.Read
                ))
                {
                    int bytesRead;
                    while ((bytesRead = cryptoStream.Read
                    (
                        plainTextBytes,
                        decryptedByteCount,
                        plainTextBytes.Length - decryptedByteCount
                    )) > 0)
                    {
                        decryptedByteCount += bytesRead;
                    }
                }
            }

            string plainText = Encoding.UTF8.GetString
            (
                plainTextBytes,
                0,
                decryptedByteCount
            );

            return plainText;
        }
    }
    #endregion
}
