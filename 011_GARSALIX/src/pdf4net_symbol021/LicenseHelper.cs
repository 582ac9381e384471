/*
 * Checks a serial number against license records stored as manifest resources of the executing
 * assembly, and reads a registered serial number from the local machine registry.
 * ValidateSerialNumber builds a key object from one resource and parses license text from another.
 * It accepts the serial when a license's AbsoluteSerialNumber is its prefix and that license's key
 * check passes.
 */
using System;
using System.Globalization;
using pdf4net_symbol02;
using pdf4net_symbol03;


namespace pdf4net_symbol021
{
	/// <summary>
	/// Contains utility functions for license managment operations.
	/// </summary>
	internal class LicenseHelper
	{
		#region Constructors

		/// <summary>
		/// The constructor is protected and every member is static.
		/// </summary>
		protected LicenseHelper()
		{
		}

		#endregion

		#region Operations
		/// <summary>
		/// Validates given serial number.
		/// </summary>
		/// <param name="serialNumber">Serial number to be validated.</param>
		/// <param name="licenses">License collection.</param>
		/// <param name="publicKeyFileName">Public key file path.</param>
		/// <returns><b>True</b> if serial number is valid. Otherwise, <b>false</b>.</returns>
		public static bool ValidateSerialNumber(string serialNumber, string licenses, string publicKeyFileName)
		{
			bool result = false;
			pdf4net_symbol031 publicKey = null;

			System.IO.Stream stream;

			stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(publicKeyFileName);
			// Any failure while building the key is swallowed, which leaves publicKey null so
			// validation returns false.
			try
			{
				if ( stream != null )
				{
					publicKey = new pdf4net_symbol031(stream);				
				}
			}
			catch{}


			stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(licenses);
			// If either resource is missing, the licenses are never read and the result stays
			// false.
			if ( stream != null && publicKey != null )
			{
				System.IO.StreamReader sr = new System.IO.StreamReader(stream);

				string licensesBinary = sr.ReadToEnd();
				sr.Close();
			
				pdf4net_symbol01 licenseCollection = new pdf4net_symbol01();
				licenseCollection.pdf4net_symbol03(licensesBinary);
				licenseCollection.boi = publicKey;

				foreach ( pdf4net_symbol051 license in licenseCollection )
				{
					license.pdf4net_symbol063 = publicKey;

					// A null serial never matches. Only the first license that passes both the
					// prefix test and the key check is used, because the loop breaks on it.
					if ( serialNumber != null && 
						serialNumber.StartsWith(license.AbsoluteSerialNumber) && 
						license.PublicKey.pdf4net_symbol00(license, serialNumber) )
					{
						result = true;
						break;
					}
				}
			}

			return result;
		}

				
		public static string GetRegisteredSerialNumber(string productId, string productVersion)
		{
			// The result stays empty when the key cannot be opened or any exception occurs. If the
			// key exists but has no SerialNumber value, the result is null.
			string result = "";
			try
			{
				Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
				// The subkey ends in productId.productVersion and is opened read-only, so "A" and
				// "2" open a key ending in A.2.
				Microsoft.Win32.RegistryKey regKey = hklm.OpenSubKey(string.Format(CultureInfo.InvariantCulture, @"SOFTWARE\TaltaRo\PDFView4NET\{0}.{1}", productId, productVersion), false);
				if (regKey != null)
				{
					result = (string) regKey.GetValue("SerialNumber");
				}
			}
			catch
			{
			}
			return result;
		}		

		#endregion
	}
}
