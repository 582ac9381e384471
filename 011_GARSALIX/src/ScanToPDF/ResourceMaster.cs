using System;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using Vallator;
using ScanToPDF.Plugin;
using Vallator.Core;

namespace ScanToPDF
{
	/// <summary>
	/// An implementation of <see cref="IResourcer"/> suitable for plugins wishing to use scan-to-pdf resources.
	/// </summary>
	public class ResourceMaster : IResourcer
	{
		/// <summary>
		/// Constructor taking the scan-to-pdf instance used to resolve resources.
		/// </summary>
		internal ResourceMaster (IInternalScanToPDFInstance internalScanToPDFInstance)
		{
			InternalScanToPDFInstance = internalScanToPDFInstance;
		}

		#region private dev
		private IInternalScanToPDFInstance InternalScanToPDFInstance {
			get;
			set; 
		}
		/// <summary>
		/// The Namespace is used as reference when generically attempting to load assembly resources. NOTE: this should ALWAYS be the String value for ResourceMaster
		/// namespace.
		/// </summary>
		private static string Namespace {
			get {
				return string.Format ("{0}", typeof(ResourceMaster).Namespace);
			}
		}
		#endregion private dev

		#region public dev
		internal static string StaticProductName {
			get {
				return ResourceMaster.ProductNameKey;
			}
		}
		internal static string ProductNameAndVersion {
			get {
				// With ScanToEmail mode off this yields "ScanToPDF_4".
				return string.Format ("{0}_4", ResourceMaster.StaticProductName);
			}
		}
		/// <summary>
		/// Product name as supplied by an external resource provider, if any, otherwise the default product name.
		/// See also <see cref="StaticProductName"/>.
		/// </summary>
		public string ProductName {
			get {
				// A resource that is null or not a string falls back to the default name, so this
				// never returns null or empty; the fallback ignores the ScanToEmail mode.
				string productName = GetResource (ProductNameKey) as string;
				if (string.IsNullOrEmpty (productName)) {
					productName = "ScanToPDF";
				}
				return productName;
			}
		}
		/// <summary>
		/// The key to be used when requesting Product Name from this ResourceMaster.
		/// </summary>
		/// <value>"ScanToPDF" or "ScanToEmail"</value>
		public static string ProductNameKey {
			get {
				// Every key below switches on MainFrame.IsScanToEmail at each read, so a key must
				// not be cached across a mode change.
				return ( ! MainFrame.IsScanToEmail) ? "ScanToPDF" : "ScanToEmail";
			}
		}
		/// <summary>
		/// The key to be used when requesting the product link text from this ResourceMaster.
		/// </summary>
		internal static string ProductUrlTextKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.UrlText.ScanToPDF" : "Product.UrlText.ScanToEmail";
			}
		}
		/// <summary>
		/// The key to be used when requesting the product url from this ResourceMaster.
		/// </summary>
		internal static string ProductUrlKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.Url.ScanToPDF" : "Product.Url.ScanToEmail";
			}
		}
		/// <summary>
		/// The key to be used when requesting the purchase url from this ResourceMaster.
		/// </summary>
		internal static string PurchaseUrlKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.Url.ScanToPDFPurchase" : "Product.Url.ScanToEmailPurchase";
			}
		}
		/// <summary>
		/// The key to be used when requesting first-run product welcome webpage url from this ResourceMaster.
		/// </summary>
		public static string FirstRunWebPageUrlKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.Url.ScanToPDFFirstRun" : "Product.Url.ScanToEmailFirstRun";
			}
		}
		/// <summary>
		/// The key to be used when requesting the find-plugins link text from this ResourceMaster.
		/// </summary>
		internal static string FindPluginsUrlTextKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.UrlText.ScanToPDFFindPlugins" : "Product.UrlText.ScanToEmailFindPlugins";
			}
		}
		/// <summary>
		/// The key to be used when requesting the find-plugins url from this ResourceMaster.
		/// </summary>
		internal static string FindPluginsUrlKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.Url.ScanToPDFFindPlugins" : "Product.Url.ScanToEmailFindPlugins";
			}
		}
		/// <summary>
		/// The key to be used when requesting the help file from this ResourceMaster.
		/// </summary>
		internal static string HelpFileKey {
			get {
				return ( ! MainFrame.IsScanToEmail) ? "Product.ChmFile.ScanToPDF" : "Product.ChmFile.ScanToEmail";
			}
		}
		/// <summary>
		/// The main product icon (not to be confused with <see cref="ResourceMaster.ProductPreferencesIconResourceId"/>).
		/// </summary>
		public Icon ProductIcon {
			get {
				// Returns null when the resolved resource is not an Icon, including when a loader
				// failed and was swallowed.
				return GetResource (ResourceMaster.ProductIconResourceId) as Icon;
			}
		}
		/// <summary>
		/// Generic loader of <see cref="ImageList"/> from specified resource details.
		/// </summary>
		/// <param name="assembly">The <see cref="Assembly" /> that contains the Resource.</param>
		/// <param name="nameSpace">The <b>namespace</b> that contains the Resource.
		/// If <c>null</c> or empty the <b>ScanToPDF</b> namespace will be used.</param>
		/// <param name="folder">An optional folder, _relative_ to the namespace, that contains the Resource, ending in the
		/// folder separator character.</param>
		/// <param name="size">The image size.</param>
		/// <param name="resourceEnumType">The type of the enum that provides the values. This enum should map 1-1 with the
		/// resources in the supplied folder and namespace.</param>
		public ImageList GetImageList (Assembly assembly, string nameSpace, string folder, Type resourceEnumType, Size size)
		{
			if (string.IsNullOrEmpty (nameSpace)) {
				// Namespace, not the caller's assembly name, forms the resource prefix, so an
				// external assembly must embed resources under the ScanToPDF namespace when none
				// is given.
				nameSpace = Namespace;
			}
			ImageList imageList = new ImageList ();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = new Size (size.Width, size.Height);
			// The trailing "{0}" is passed as an argument so it survives this format call as a
			// slot for the enum name, e.g. folder "Menu." and size 16x16 give
			// "ScanToPDF.Resources.Menu.16x16.{0}-16x16.png".
			var fileFormat = string.Format ("{0}.Resources.{1}{2}x{3}.{4}-{2}x{3}.png", nameSpace, folder, size.Width, size.Height, "{0}");
			// GetNames returns names in order of underlying value, so image indexes match the enum
			// values only while the enum keeps default numbering with no gaps or duplicates.
			var names = Enum.GetNames (resourceEnumType);
			foreach (var name in names) {
				// No catch here, so one missing image stops the whole list from loading.
				imageList.Images.Add (ResourceHelper.LoadBitmap (assembly, string.Format (fileFormat, name)));
			}
			return imageList;
		}
		/// <summary>
		/// The product icon (specific for Preferences form) that is assigned to the Preferences form,
		/// and used in its handler methods to set the owner form icons. No other scan-to-pdf forms are affected.
		/// </summary>
		public static string ProductPreferencesIconResourceId {
			get {
				return string.Format ("{0}.Resources.{1}.ico", Namespace, "PreferencesForm");
			}
		}
		/// <summary>
		/// The main system tray icon.
		/// </summary>
		public static string ProductIconResourceId {
			get {
				return string.Format ("{0}.Resources.{1}.ico", Namespace, "ScanToPDF");
			}
		}
		/// <summary>
		/// The main product logo
		/// </summary>
		public static string ProductLogoResourceId {
			get {
				return ( ! MainFrame.IsScanToEmail) ? (Namespace + ".Resources.ScanToPDFAboutLogo.png") : (Namespace + ".Resources.ScanToEmailAboutLogo.png");
			}
		}
		/// <summary>
		/// The help table contents id.
		/// </summary>
		public static string HelpTableResourceId {
			get {
				return string.Format ("{0}.Resources.{1}.xml", Namespace, "hlptable");
			}
		}
		/// <summary>
		/// The ICC profile for the RGB space.
		/// </summary>
		internal static string RGBICCResourceId {
			get {
				return string.Format ("{0}.Resources.{1}.icc", Namespace, "AdobeRGB1998");
			}
		}
		/// <summary>
		/// Plug-in file extension.
		/// </summary>
		internal static string PlugInExtension {
			get {
				return "xtm";
			}
		}
		/// <summary>
		/// Plug-in file wildcard filter. See <see cref="PlugInExtension"/>.
		/// </summary>
		internal static string InternalPluginFilter {
			get {
				return string.Format ("*.{0}", ResourceMaster.PlugInExtension);
			}
		}
		/// <summary>
		/// External plug-in file wildcard filter.
		/// </summary>
		internal static string ExternalPluginFilter {
			get {
				return "stpe-*.dll";
			}
		}
		#endregion public dev

		#region IResourcer
		#region public
		/// <summary>
		/// UpDown glyphs.
		/// </summary>
		public enum ArrowsUpDowEnum
		{
			arrowdown,
			arrowup
		}
		/// <summary>
		/// Menu glyphs.
		/// </summary>
		public enum MenuIconsIndexEnum
		{
			menuAbout,
			menuOpenSaveFolder,
			menuSave,
			menuScan,
			menuSend,
			menuOptions,
			menuShowHelp,
			menuActivateLicences,
			menuViewLastSavedFile,
			menuImportFile,
			menuImportFolder
		}
		/// <summary>
		/// Options Tree Icons
		/// </summary>
		public enum OptionsResourcesIndexEnum
		{
			slider_control,
			file_import,
			reader,
			save,
			plugin
		}
		/// <summary>
		/// Toolbar icons
		/// </summary>
		public enum ToolbarBitmapStripIndexEnum
		{
			scanner,
			folderimport,
			abandon,
			show_twain_ui,
			show_twain_ui_no,
			save,
			launch_email,
			launch_email_no,
			sendonly,
			scanandsend
		}
		/// <summary>
		/// Form Wrong and OK icons
		/// </summary>
		public enum WrongOKEnum
		{
			wrong,
			ok
		}
		/// <summary>
		/// Get the scan-to-pdf-specific resource for the supplied key.
		/// </summary>
		/// <param name="resourceKey">A <b>String</b>. The requested resource key.</param>
		public object GetResource (string resourceKey)
		{
			bool search = false;
			// Listeners get the first chance to supply the resource; the event args carry back the
			// mode, type and id used for the lookup.
			LoadExternalResourceEventArgs le = new LoadExternalResourceEventArgs (InternalScanToPDFInstance, resourceKey);
			InternalScanToPDFInstance.LoadExternalResource (le);
			if ( le.SuppliedResource == LoadExternalResourceEventArgs.ResourceSupplyMode.Resource ) {
				// A directly supplied resource is returned as is, even if null.
				return le.Resource;
			}
			Assembly assembly = null;
			// supply mode is assembly : search the supplied assembly, otherwise load from internal.
			if ( le.SuppliedResource == LoadExternalResourceEventArgs.ResourceSupplyMode.Assembly ) {
				assembly = le.Assembly;
				// Only a non-null supplied assembly turns on the ResourceManager string search
				// below; a null one falls back to the internal lookup.
				search = (assembly != null) ;
			}
			if ( assembly == null ) {
				assembly = System.Reflection.Assembly.GetExecutingAssembly ();
			}
			object returnedObject = null;
			// An empty id yields null rather than an exception.
			if (!string.IsNullOrEmpty (le.ResourceId)) {
				if (le.ResourceType == LoadExternalResourceEventArgs.ResourceTypes.Stream) {
					try {
						// Stream, icon, bitmap and cursor loads swallow every failure and return
						// null, so callers must check the result and its type.
						returnedObject = assembly.GetManifestResourceStream (le.ResourceId);
					} catch {
					}
				} else if (le.ResourceType == LoadExternalResourceEventArgs.ResourceTypes.Icon) {
					try {
						returnedObject = ResourceHelper.LoadIcon (assembly, le.ResourceId);
					} catch {
					}
				} else if (le.ResourceType == LoadExternalResourceEventArgs.ResourceTypes.Bitmap) {
					try {
						returnedObject = ResourceHelper.LoadBitmap (assembly, le.ResourceId);
					} catch {
					}
				} else if (le.ResourceType == LoadExternalResourceEventArgs.ResourceTypes.Cursor) {
					try {
						returnedObject = ResourceHelper.LoadCursor (assembly, le.ResourceId);
					} catch {
					}
				} else if (le.ResourceType != LoadExternalResourceEventArgs.ResourceTypes.Other) {
					if (search) {
						// search external assembly :: first load ResourceManager, then search resource strings
						try {
							// The base name comes from the event args; a failed lookup yields
							// null, and ReleaseAllResources is skipped when GetString throws.
							ResourceManager rm = new ResourceManager (le.ResourceManageStringBaseName, assembly);
							returnedObject = rm.GetString (le.ResourceId);
							rm.ReleaseAllResources ();
						} catch {
						}
					} else {
						// Without a supplied assembly, strings come from the localiser rather than
						// the executing assembly's manifest.
						returnedObject = InternalScanToPDFInstance.Localiser.ResourceString (le.ResourceId);
					}
				}
			}
			return returnedObject;
		}
		/// <summary>
		/// The resource for the key; its kind follows from the key (see LoadExternalResourceEventArgs).
		/// </summary>
		public object GetResource (LoadExternalResourceEventArgs.ResourceTypes resourceType, string resourceKey)
		{
			return GetResource (resourceKey);
		}

		/// <summary>
		/// The images of the program's image list for the folder and size.
		/// </summary>
		public System.Collections.Generic.List<Image> GetImageList (string folder, Type resourceEnumType, Size size)
		{
			ImageList imageList = GetImageList (Assembly.GetExecutingAssembly (), "ScanToPDF", folder, resourceEnumType, size);
			if ( imageList == null ) {
				return null;
			}
			System.Collections.Generic.List<Image> images = new System.Collections.Generic.List<Image> ();
			foreach ( Image image in imageList.Images ) {
				images.Add (image);
			}
			return images;
		}
		#endregion // public members
		#endregion // iResourcer
	}
}
