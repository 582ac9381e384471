/*
 * Builds and wraps the /Sig dictionary of a PDF digital signature. A new instance sets the type,
 * filter, subfilter and signing time, and reserves placeholder /ByteRange and /Contents values.
 * The positions of those placeholders are read back through the offset properties. The internal
 * constructor adopts an existing signature object instead. The descriptive string properties map
 * directly to dictionary entries, and assigning a certificate also fills /Name.
 */
using GARSALIX.Components.PDF4NET.Cos;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GARSALIX.Components.PDF4NET.Security
{
	public class PDFDigitalSignature : PDFObject
	{
		private PDFCosObject signatureObject;

		private X509Certificate2 certificate;

		/// <summary>
		/// Number of bytes reserved for /Contents. The constructor writes a hex placeholder built
		/// from this many bytes, so the dictionary already holds a value of the full size.
		/// </summary>
		private int contentsLength = 3072;

		public PDFDigitalSignature()
		{
			this.signatureObject = new PDFCosObject(new PDFSignatureDictionary());
			// Stored as raw data so the bracketed run of spaces is written as is, giving
			// /ByteRange a fixed width before its numbers are known.
			this.signatureObject.Dictionary.SetStringAsData("/ByteRange", "[                                ]");
			this.signatureObject.Dictionary.SetName("/Type", "/Sig");
			this.signatureObject.Dictionary.SetName("/Filter", "/Adobe.PPKMS");
			this.signatureObject.Dictionary.SetName("/SubFilter", "/adbe.pkcs7.sha1");
			this.signatureObject.Dictionary.SetDate("/M", DateTime.Now);
			string text = PDFStringHelper.BytesToHexToken(new byte[this.contentsLength]);
			this.signatureObject.Dictionary.SetStringAsData("/Contents", text);
		}

		/// <summary>
		/// Adopts a signature object that already exists, such as one read from a file.
		/// </summary>
		internal PDFDigitalSignature(PDFCosObject signatureObject)
		{
			// The dictionary is rebuilt as a PDFSignatureDictionary so the casts in the offset
			// properties succeed.
			PDFSignatureDictionary dictionary = new PDFSignatureDictionary(signatureObject.Dictionary);
			this.signatureObject = signatureObject;
			signatureObject.Dictionary = dictionary;
			// Both Modified flags are cleared so that adopting the object is not itself recorded
			// as a change.
			signatureObject.Dictionary.Modified = false;
			signatureObject.Modified = false;
		}

		internal PDFCosObject SignatureObject
		{
			get
			{
				return this.signatureObject;
			}
		}

		internal int ContentsLength
		{
			get
			{
				return this.contentsLength;
			}
		}

		internal long ContentsStartOffset
		{
			get
			{
				// The cast depends on both constructors having installed a PDFSignatureDictionary.
				// If another dictionary type is assigned later, the cast gives null and this line
				// throws a NullReferenceException.
				PDFSignatureDictionary dictionary = this.signatureObject.Dictionary as PDFSignatureDictionary;
				return dictionary.ContentsStartOffset;
			}
		}

		internal long ContentsEndOffset
		{
			get
			{
				PDFSignatureDictionary dictionary = this.signatureObject.Dictionary as PDFSignatureDictionary;
				return dictionary.ContentsEndOffset;
			}
		}

		internal long ByteRangeOffset
		{
			get
			{
				PDFSignatureDictionary dictionary = this.signatureObject.Dictionary as PDFSignatureDictionary;
				return dictionary.ByteRangeOffset;
			}
		}

		public string Location
		{
			get
			{
				// Passes an empty string as the fallback value. The setter removes the entry when
				// given null and writes a string otherwise, and the other string properties follow
				// the same pattern.
				return this.signatureObject.Dictionary.GetValue("/Location", "");
			}
			set
			{
				if (value == null)
				{
					this.signatureObject.Dictionary.RemoveObject("/Location");
				}
				else
				{
					this.signatureObject.Dictionary.SetString("/Location", value);
				}
			}
		}

		public string Reason
		{
			get
			{
				return this.signatureObject.Dictionary.GetValue("/Reason", "");
			}
			set
			{
				if (value == null)
				{
					this.signatureObject.Dictionary.RemoveObject("/Reason");
				}
				else
				{
					this.signatureObject.Dictionary.SetString("/Reason", value);
				}
			}
		}

		public string Name
		{
			get
			{
				return this.signatureObject.Dictionary.GetValue("/Name", "");
			}
			set
			{
				if (value == null)
				{
					this.signatureObject.Dictionary.RemoveObject("/Name");
				}
				else
				{
					this.signatureObject.Dictionary.SetString("/Name", value);
				}
			}
		}

		public string ContactInfo
		{
			get
			{
				return this.signatureObject.Dictionary.GetValue("/ContactInfo", "");
			}
			set
			{
				if (value == null)
				{
					this.signatureObject.Dictionary.RemoveObject("/ContactInfo");
				}
				else
				{
					this.signatureObject.Dictionary.SetString("/ContactInfo", value);
				}
			}
		}

		public X509Certificate2 Certificate
		{
			get
			{
				return this.certificate;
			}
			set
			{
				this.certificate = value;
				if (this.certificate != null)
				{
					// Overwrites /Name with the e-mail name from the certificate's subject, since
					// false selects the subject rather than the issuer. Assigning null clears only
					// the field and leaves /Name unchanged.
					this.Name = this.certificate.GetNameInfo(X509NameType.EmailName, false);
				}
			}
		}
	}
}
