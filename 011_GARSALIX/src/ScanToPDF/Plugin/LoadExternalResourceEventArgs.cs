using System.Reflection;
using System.IO;

namespace ScanToPDF.Plugin
{
	/// <summary>
	/// Classifies the resource from its id: ids starting with "&lt;=" are Other, and four-character
	/// extensions such as ".ico" pick Icon, Cursor, Bitmap or Stream. Any other extension length,
	/// including none, is treated as a string resource name.
	/// </summary>
	public class LoadExternalResourceEventArgs : ScanToPDFBaseEventArgs
	{
		public LoadExternalResourceEventArgs(IScanToPDF ScanToPDFInstance, string resourceId) :
			base(ScanToPDFInstance)
		{
			this.ResourceId = resourceId;


			if (resourceId.StartsWith(@"<="))
			{
				this.ResourceType = ResourceTypes.Other;

			}//if is a magic tag
			else 
			{
				// Lower-casing makes matching case-insensitive, so "A.PNG" is treated as a Bitmap.
				string fileExt = Path.GetExtension(resourceId).ToLower();
				if (fileExt.Length == 4)
				{
					switch (fileExt)
					{
						case ".ico":
							this.ResourceType = ResourceTypes.Icon;
							break;

						case ".cur":
							this.ResourceType = ResourceTypes.Cursor;
							break;

						case ".jpg":
						case ".png":
						case ".bmp":
						case ".gif":
						case ".tif":
							this.ResourceType = ResourceTypes.Bitmap;
							break;

						default:
							this.ResourceType = ResourceTypes.Stream;
							break;
					}//switch
				}//if 
				else
				{
					this.ResourceType = ResourceTypes.String;

					//indicate that neither the assembly, nor resource manager object are supplied in return
					this.ResourceManageStringBaseName = "ScanToPDF.Resources.Strings";
				}//else

			}//else
			//defaults
			this.SuppliedResource = ResourceSupplyMode.None;
		}

		public string ResourceId {get;set;}
		
		public ResourceTypes ResourceType {get;private set;}
		
		public enum ResourceSupplyMode
		{
			None,
			Assembly,
			Resource
		}
		
		public ResourceSupplyMode SuppliedResource {get;set;}
		
		public Assembly Assembly {get;set;}
		
		/// <summary>
		/// for internal plugin the resource is located in ScanToPDF host exe file.
		/// usually the resource reside in ScanToPDF assembly, so this setting should have no effect.
		/// however if you want this property neither is null, you'll have to set this property 
		/// so that it is the same with the base name specified in your strings resource file.
		/// </summary>
		public string ResourceManageStringBaseName {get;set;}

		public object Resource {get;set;}

		public enum ResourceTypes
		{
			String,
			Bitmap,
			Icon,
			Cursor,
			Stream,
			Other
		}

	}//class
}//ns
