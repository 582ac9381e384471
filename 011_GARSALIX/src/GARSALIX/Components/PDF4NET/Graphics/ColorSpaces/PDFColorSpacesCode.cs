using GARSALIX.Components.PDF4NET.PDFFile;

namespace GARSALIX.Components.PDF4NET.Graphics.ColorSpaces
{
	/// <summary>
	/// Represents a base color space.
	/// </summary>
	public abstract class PDFBaseColorSpace: PDFObject
	{
		/// <summary>
		/// Each instance gets a new generated name, used as its resource name.
		/// </summary>
		protected string uniqueID = "CS_" + PDFObject.GetNextGeneratedID();
		public PDFBaseColorSpace()
		{
		}
		/// <summary>
		/// Gets the color space name.
		/// </summary>
		internal string Name
		{
			get 
			{
				return uniqueID;
			}
		}
	}
	/// <summary>
	/// Represents an imported separation color space.
	/// </summary>
	public class PDFImportedSeparationColorSpace: PDFSeparationColorSpace
	{
		private string csname;
		private PDFArray colorspace;

		internal PDFImportedSeparationColorSpace(string name, string colorSpaceID, PDFArray baseColorSpace)
		{
			csname = name;
			// colorSpaceID must start with '/'; an empty string throws here.
			uniqueID = colorSpaceID.Substring(1); // remove the '/' from the name.
			this.colorspace = baseColorSpace;
		}

		/// <summary>
		/// Gets the name of the imported color space.
		/// </summary>
		public string Name
		{
			get
			{
				return csname;
			}
		}
		/// <summary>
		/// Returns the array as imported, or null if none was given.
		/// </summary>
		internal PDFArray GetArray()
		{
			return colorspace;
		}
		/// <summary>
		/// Gets the function used for this imported color space.
		/// </summary>
		public  GARSALIX.Components.PDF4NET.Functions.PDFFunction TintTransformation
		{
			get 
			{
				// Without an imported array there is no tint transform, so null is returned.
				if (colorspace == null)
					return null;
				return colorspace.TintTransformation;
			}
		}
		protected internal override void AssignObjectToFirstPage(int firstPageID)
		{
			base.AssignObjectToFirstPage(firstPageID);
			if (colorspace != null)
			{
				// The imported array is also assigned to the first page, together with this
				// object.
				colorspace.AssignObjectToFirstPage(firstPageID);
			}
		}
	}
}
