using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Vallator.Core.Security.Cryptography
{
    public class SymmetricEncryption : IDisposable
    {
        private SymmetricAlgorithm _symmetricAlgorithm = null;
        private string _initialIV = "12345678";
        private string _passPhrase = "PASSPHRASE_PLACEHOLDER";

        public string InitialIV
        {
            get { return _initialIV; }
            set { _initialIV = value; }
        }

        public SymmetricEncryption(EncryptionType Type, string passPhrase)
        {
            switch (Type)
            {
                case EncryptionType.DES:
                    _symmetricAlgorithm = new DESCryptoServiceProvider();
                    break;
                case EncryptionType.RC2:
                    _symmetricAlgorithm = new RC2CryptoServiceProvider();
                    break;

                case EncryptionType.Rijndael:
                    _symmetricAlgorithm = new RijndaelManaged();
                    break;
                case EncryptionType.TripleDES:
                    _symmetricAlgorithm = new TripleDESCryptoServiceProvider();
                    break;
            }

            if (!string.IsNullOrEmpty(passPhrase))
            {
                _passPhrase = passPhrase;
            }
        }

        public SymmetricEncryption(EncryptionType Type, string passPhrase, int blockSize)
            : this(Type, passPhrase)
        {
            _symmetricAlgorithm.BlockSize = blockSize;
        }


        public byte[] EncryptToByteArray(byte[] buffer)
        {
            using (MemoryStream memStreamEncryptedData = new MemoryStream())
            {
                _symmetricAlgorithm.Key = GetLegalKey(_passPhrase);
                _symmetricAlgorithm.IV = GetLegalIV();
                using (ICryptoTransform transform = _symmetricAlgorithm.CreateEncryptor())
                {
                    using (CryptoStream cryptoStream =
                        new CryptoStream(memStreamEncryptedData, transform, CryptoStreamMode.Write))
                    {
                        //convert unencrypted data to a byte array
                        cryptoStream.Write(buffer, 0, buffer.Length);

                        //flush the contents of the crypto stream to the memory stream
                        cryptoStream.FlushFinalBlock();

                        //return the contents of the memory stream as an array of bytes
                        return memStreamEncryptedData.ToArray();
                    }
                }
            }
        }


        //decrypt from an array of bytes
        public byte[] DecryptFromByteArray(byte[] contents)
        {
            byte[] decryptedData = null;

            //declare a memory stream to hold the encrypted data
            using (MemoryStream memStreamEncryptedData = new MemoryStream(contents, 0, contents.Length))
            {
                _symmetricAlgorithm.Key = GetLegalKey(_passPhrase);
                _symmetricAlgorithm.IV = GetLegalIV();
                CryptoStream cryptoStreamMethod = null;
                try
                {
                    using (ICryptoTransform transform = _symmetricAlgorithm.CreateDecryptor())
                    {
                        //declare a new crypto stream to write data to the memory stream containing the unencrypted data
                        cryptoStreamMethod = new CryptoStream(memStreamEncryptedData, transform, CryptoStreamMode.Read);

                        //the stream was valid
                        if (cryptoStreamMethod != null)
                        {
                            using (BinaryReader srEncryptedData = new BinaryReader(cryptoStreamMethod, Encoding.UTF8))
                            {
                                //read the entire unencrypted data from the stream into a byte array
                                decryptedData = srEncryptedData.ReadBytes(contents.Length);
                            }
                            cryptoStreamMethod = null;
                        }
                    }
                    //return the decrypted data to the calling method
                    return decryptedData;
                }
                catch
                {
                    //there was an error decrypting the data
                    return decryptedData;
                }
                finally
                {
                    if (cryptoStreamMethod != null)
                        cryptoStreamMethod.Dispose();
                }
            }
        }


        //get a key from a string passed as an input argument
        private byte[] GetLegalKey(string Key)
        {
            string sTemp = Key;

            _symmetricAlgorithm.GenerateKey();

            int keyLength = _symmetricAlgorithm.Key.Length;

            //if the key is longer than the maximum length, then truncate it to that length
            if (sTemp.Length > keyLength)
                sTemp = sTemp.Substring(0, keyLength);
            //if the key is shorter than the maximum length, the pad the rest with extra characters
            else if (sTemp.Length < keyLength)
                sTemp = sTemp.PadRight(keyLength, ' ');

            //convert the secret key to an array of bytes and then return that
            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }

        private byte[] GetLegalIV()
        {
            string sTemp = _initialIV;
            _symmetricAlgorithm.GenerateIV();
            int IVLength = _symmetricAlgorithm.IV.Length;
            if (sTemp.Length > IVLength)
                sTemp = sTemp.Substring(0, IVLength);
            else if (sTemp.Length < IVLength)
                sTemp = sTemp.PadRight(IVLength, ' ');

            return ASCIIEncoding.ASCII.GetBytes(sTemp);
        }

        #region IDisposable Support

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_symmetricAlgorithm != null)
                    {
                        _symmetricAlgorithm.Dispose();
                        _symmetricAlgorithm = null;
                    }
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
