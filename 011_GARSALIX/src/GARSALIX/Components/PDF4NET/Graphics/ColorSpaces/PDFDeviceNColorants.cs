using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// PDF DeviceN colorants dictionary
	/// </summary>
	public class PDFDeviceNColorants
	{				
		/// <summary>
		/// Keys are PDF names with a leading slash; values are raw Separation color space arrays.
		/// </summary>
		private PDFDictionary colorants;

        internal PDFDeviceNColorants(PDFDictionary rawColorants)
        {
            this.colorants = rawColorants;
        }

        /// <summary>
        /// Initializes a new instance of the PDFDeviceNColorants class.
        /// </summary>
        public PDFDeviceNColorants() : this (new PDFDictionary())
        {
        }
		
		internal PDFDictionary RawColorants
		{
			get
			{
				return this.colorants;
			}
			set
			{
				this.colorants = value;
			}
		}

		/// <summary>
		/// Add a colorant to the dictionary.  Its name becomes the key of the entry, and its color space is the associated value.
		/// </summary>
		/// <param name="colorant">The colorant to add.</param>
        public void AddColorant(PDFSeparationColorSpace colorant) 
        {
            // The name is encoded and prefixed with a slash so it forms a valid PDF name key;
            // adding a colorant whose name already exists replaces the earlier entry.
            this.colorants["/" + PDFEncoder.EncodeString(colorant.Colorant)] = colorant.RawSeparationColorSpace;
		}

		/// <summary>
		/// Remove a given colorant from the dictionary.
		/// </summary>
		/// <param name="colorantName">The name of the colorant to remove.</param>
		public void RemoveColorant(string colorantName)
		{
            this.colorants.RemoveObject("/" + PDFEncoder.EncodeString(colorantName));
		}

		/// <summary>
		/// Get a colorant in the dictionary by name.
		/// </summary>
		/// <param name="colorantName">The colorant name.</param>
		/// <returns>The colorant's color space, or Null if no colorant is found with the given name.</returns>
		public PDFSeparationColorSpace GetColorant(string colorantName)
        {
			PDFSeparationColorSpace separation = null;
            // A missing key or an entry that is not an array gives null, so the method then
            // returns null instead of throwing.
            PDFArray cses = (PDFArray)colorants.GetValue("/" + PDFEncoder.EncodeString(colorantName), (PDFArray)null);
			if (cses != null)
			{
				// The "as" cast yields null when the stored array describes some other kind of
				// color space.
				separation = PDFColorSpace.CreateColorSpace(cses) as PDFSeparationColorSpace;
			}
			return separation;
		}

		/// <summary>
		/// Returns the list of colorant names.
		/// </summary>
		/// <returns>An array of strings holding the name of every colorant.</returns>
        public string[] GetColorantNames()
        {
			string[] keys = colorants.Keys;
			string[] result = new string[keys.Length];
			for (int i = 0; i < keys.Length; ++i)
			{
				// Substring(1) drops the leading slash of the name key before decoding, so the
				// returned names match what AddColorant and RemoveColorant take.
				result[i] = PDFEncoder.DecodeString(keys[i].Substring(1));
			}
			return result;
		}
	}
}
