using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace pdf4net_symbol021
{
    /// <summary>
    /// The public key that licences are checked with (read from the key resource as an RSA key
    /// in XML form). A serial number is the licence's AbsoluteSerialNumber followed by the
    /// hexadecimal RSA/SHA-1 signature of that number made with the matching private key.
    /// </summary>
    internal class pdf4net_symbol031
    {
        private readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();

        internal pdf4net_symbol031(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
                rsa.FromXmlString(reader.ReadToEnd());
        }

        /// <summary>True when the rest of the serial number after the licence's number is its valid signature.</summary>
        internal bool pdf4net_symbol00(pdf4net_symbol051 license, string serialNumber)
        {
            string signatureText = serialNumber.Substring(license.AbsoluteSerialNumber.Length).Trim('-', ' ');
            if (signatureText.Length == 0 || signatureText.Length % 2 != 0)
                return false;
            byte[] signature = new byte[signatureText.Length / 2];
            for (int i = 0; i < signature.Length; i++)
            {
                if (!byte.TryParse(signatureText.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out signature[i]))
                    return false;
            }
            try
            {
                return rsa.VerifyData(Encoding.ASCII.GetBytes(license.AbsoluteSerialNumber), new SHA1CryptoServiceProvider(), signature);
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
