namespace ScanToPDF.Plugin
{
	/// <summary>
	/// This attribute can be used on plugins which implement ScanToPDF.Plugin.IScanToPDFPlugIn.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class,AllowMultiple=false)]
	public sealed class ScanToPDFPlugInAttribute : System.Attribute
	{
		/// <summary>
		/// A marker with no data. Only one may be applied per class.
		/// </summary>
		public ScanToPDFPlugInAttribute() 
		{
		}
	}
}
