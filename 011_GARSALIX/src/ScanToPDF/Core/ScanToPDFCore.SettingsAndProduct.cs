/*
 * Saves and reloads application settings, user preferences and the current profile to XML files,
 * and supplies embedded images, icons and strings through a chain of resource suppliers with this
 * class as the fallback. Usage counters and the last device name are kept through
 * GetApplicationData/SaveApplicationData at paths built by GetUsageStatsXMLPath, and a background
 * task sends them to a usage web service. The licence file is written with its read-only attribute
 * cleared for the write and set again afterwards. A diagnostic text lists the versions, the
 * environment and the licence state of each plug-in. CheckForChangedSnapShot only reports a change
 * after GetSettingsSnapShot has stored a baseline in cSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Win32;



using ScanToPDF.Plugin;

using System.Runtime.Versioning;

namespace ScanToPDF.Core
{
    using ResourceTypes = ScanToPDF.Plugin.LoadExternalResourceEventArgs.ResourceTypes;
	public partial class ScanToPDFCore : IScanToPDF
	{
		public static TraceSwitch StaticTraceSwitch =
			new TraceSwitch("General", "ScanToPDF Trace");

		/// <summary>
		/// Save current settings to 'last saved' settings
		/// </summary>
		public void SaveSettings()
		{
			// A service instance saves nothing and broadcasts nothing.
			if (IsService)
			{
				return;
			}

			// The selected device is copied into the preferences before they are written, so the
			// saved file records it.
			CoreSettings.CapturePreferences.CaptureDeviceDescriptor =
					SelectedDevice;

			var appSettingsPath = AppSettingsFilePath;

			FileInfo finfo = new FileInfo(appSettingsPath);
			// A read-only settings file is left as it is. Write failures are swallowed so that the
			// user preferences below are still saved.
			if (finfo.Exists && finfo.IsReadOnly)
			{
				if (TraceSwitch.TraceVerbose)
					WriteLine("AppSettingsFilePath is readonly - do not overwrite");
			}
			else
			{
				if (TraceSwitch.TraceVerbose)
					WriteLine($"SaveSettings(AppSettingsFilePath  = {appSettingsPath})");

				try
				{
					AppSettings.SaveToXMLFile(appSettingsPath);
				}
				catch
				{
				}
			}

			var userPreferencesPath = LocateUserPreferencesFilePath(true);

			if (TraceSwitch.TraceVerbose)
				WriteLine($"SaveSettings(UserPreferencesFilePath  = {userPreferencesPath})");

			finfo = new FileInfo(userPreferencesPath);
			// If the folder cannot be created the user is told, and the Directory.Exists check
			// below then skips the write.
			if (!finfo.Exists)
			{
				try
				{
					Directory.CreateDirectory(finfo.DirectoryName);
				}
				catch (Exception ex)
				{
					if (TraceSwitch.TraceError)
						WriteLine($"An exception has been thrown trying to " +
											$"CreateDirectory {finfo.DirectoryName}\n{ex.Message}");

					var msg = Localiser.ResourceString("Error.CannotSavePreferences", userPreferencesPath, ex.Message);
					MessageBox(MessageBoxType.Error, msg);
				}
			}

			// The profile value is written after the preferences XML. A failure in either shows
			// one error that names the preferences path.
			if (Directory.Exists(finfo.DirectoryName))
			{
				try
				{
					CoreSettings.SaveToXMLFile(userPreferencesPath);

					SaveCurrentProfileValueToFile(DocumentProfile);
				}
				catch (Exception ex)
				{
					if (TraceSwitch.TraceError)
						WriteLine($"An exception has been thrown trying to " +
											$"UserPreferences.SaveToXMLFile {userPreferencesPath}\n{ex.Message}");

					var msg = Localiser.ResourceString("Error.CannotSavePreferences", userPreferencesPath, ex.Message);
					MessageBox(MessageBoxType.Error, msg);
				}
			}

			// The broadcast is sent whether or not the saves above succeeded.
			BroadcastUICommand(UICommand.SavePreferences);
		}

		#region Current Profile
		/// <summary>
		/// For an internal name "X" this gives "/X/Profiles/Current".
		/// </summary>
		string XMLCurrentProfilePath => $"/{InternalName}/Profiles/Current";

		/// <summary>
		/// Both profile methods use the path located with false and return the success flag of the
		/// underlying store or read.
		/// </summary>
		public bool SaveCurrentProfileValueToFile(string profileValue)
		{
			string filePath = LocateUserPreferencesFilePath(false);
			return SaveApplicationData(filePath, XMLCurrentProfilePath, profileValue);
		}

		public bool LoadCurrentProfileValueFromFile(out string profileValue)
		{
			string filePath = LocateUserPreferencesFilePath(false);
			return GetApplicationData(filePath, XMLCurrentProfilePath, out profileValue);
		}
		#endregion

		#region Product Information
		public string LogProductName
		{
			get
			{
				if (IsService)
					return "ScanToPDFService";
				else
					return VallatorProductName;
			}
		}

		public string ProductUrlTextKey => (IsScanToEmail) ? "Product.UrlText.ScanToEmail" : "Product.UrlText.ScanToPDF";

		public string ProductUrlKey => (IsScanToEmail) ? "Product.Url.ScanToEmail" : "Product.Url.ScanToPDF";

		public string PurchaseUrlKey => (IsScanToEmail) ? "Product.Url.ScanToEmailPurchase" : "Product.Url.ScanToPDFPurchase";

		/// <summary>
		/// The email variant gets an empty key instead of a resource key.
		/// </summary>
		public string UpdateUrlKey
		{
			get
			{
				if (IsScanToEmail)
					return "";
				else
					return "Product.Url.ScanToPDFUpdate";
			}
		}

		public string HelpFileKey => (IsScanToEmail) ? "Product.ChmFile.ScanToEmail" : "Product.ChmFile.ScanToPDF";
		#endregion
		#region Resources
		/// <summary>
		/// Suppliers are asked in list order, and the first that returns true ends the search. When
		/// none supplies, the list is whatever the last supplier set in its out argument.
		/// </summary>
		public List<Image> GetImageList(string folder, Type resourceEnumType, Size size)
		{
			List<Image> list = null;
			foreach (IResourceSupplier rs in ResourceSuppliers)
			{
				if (rs.SupplyImageList(folder, resourceEnumType, size, out list))
					break;
			}

			return list;
		}

		/// <summary>
		/// Suppliers are asked from last to first, so the most recently added one takes precedence.
		/// With suppliers [A, B], B is asked before A. With no suppliers, this class answers
		/// itself.
		/// </summary>
		public object GetResource(ResourceTypes resourceType, string resourceKey)
		{
			object result = null;

			if (ResourceSuppliers != null &&
				ResourceSuppliers.Count > 0)
			{
				for (int item = ResourceSuppliers.Count - 1; item >= 0; item--)
				{
					if (ResourceSuppliers[item].SupplyResource(resourceType, resourceKey, out result))
						break;
				}
			}
			else
			{
				SupplyResource(resourceType, resourceKey, out result);
			}

			return result;
		}

		/// <summary>
		/// Binary resources use the manifest name "ScanToPDF.Resources.{key}", while strings pass
		/// the bare key to the localiser. Exceptions are swallowed, and the method returns true
		/// only for a non-null result.
		/// </summary>
		public bool SupplyResource(ResourceTypes resourceType, string resourceKey, out object result)
		{
			result = null;
			Assembly assembly = Assembly.GetExecutingAssembly();

			var id = $"ScanToPDF.Resources.{resourceKey}";

			try
			{
				switch (resourceType)
				{
					case ResourceTypes.Stream: result = assembly.GetManifestResourceStream(id); break;
					case ResourceTypes.Icon: result = Vallator.Core.ResourceHelper.LoadIcon(assembly, id); break;
					case ResourceTypes.Cursor: result = Vallator.Core.ResourceHelper.GetManifestResourceStream(assembly, null, id); break;
					case ResourceTypes.Bitmap: result = Vallator.Core.ResourceHelper.LoadBitmap(assembly, id); break;
					case ResourceTypes.String:
						id = resourceKey;
						result = Localiser.ResourceString(id);
						break;

					default:
						result = null;
						break;
				}
			}
			catch
			{
			}

			return result != null;
		}


		/// <summary>
		/// Folder "Toolbar" at 16x16 with enum name "Save" loads
		/// "{Namespace}.Resources.Toolbar16x16.Save-16x16.png". Missing bitmaps are skipped, so
		/// list positions may not match enum values. Without any bitmap the result stays null and
		/// the method returns false.
		/// </summary>
		public bool SupplyImageList(string folder, Type resourceEnumType, Size size, out List<Image> result)
		{
			bool supplied = false;
			result = null;

			Assembly assembly = Assembly.GetExecutingAssembly();

			// The nested {"{0}"} inserts a literal "{0}" placeholder, which string.Format fills
			// with each enum name below.
			var path = $"{Namespace}.Resources.{folder}" + $"{size.Width}x{size.Height}.{"{0}"}-{size.Width}x{size.Height}.png";

			foreach (string name in Enum.GetNames(resourceEnumType))
			{
				var bitmap = Vallator.Core.ResourceHelper.LoadBitmap(assembly, string.Format(path, name));

				if (bitmap != null)
				{
					if (result == null)
						result = new List<Image>();

					result.Add(bitmap);
					supplied = true;
				}
			}

			return supplied;
		}

		public string ProductIconResourceId => "ScanToPDF.ico";
		#endregion

		/// <summary>
		/// A missing value gives false; text that is not a boolean makes Convert.ToBoolean throw.
		/// </summary>
		private bool TWAINBlindness => Convert.ToBoolean(CommandLineArguments["twainblindness"]);

		/// <summary>
		/// The snapshot in cSettings is the baseline that CheckForChangedSnapShot compares against.
		/// </summary>
		public void GetSettingsSnapShot()
		{

			cSettings = new AppSettings(this);

			cSettings.LoadFromXMLFile(AppSettingsFilePath);
		}

		/// <summary>
		/// The file is re-read on every call. Only the number of plug-in paths is compared, so
		/// replacing one path with another reports no change.
		/// </summary>
		public bool CheckForChangedSnapShot()
		{
			var newSettings = new AppSettings(this);
			newSettings.LoadFromXMLFile(AppSettingsFilePath);

			if (cSettings == null)
				return false;

			return (cSettings.PlugInPaths.Count != newSettings.PlugInPaths.Count) ? true:false;
		}

		/// <summary>
		/// The UI returns a boxed IntPtr; a null result maps to IntPtr.Zero.
		/// </summary>
		IntPtr MainFormHandle
		{
			get
			{
				var result = ScanToPDFUI.GetUIElement(UIElement.MainFormHandle);

				if (result != null)
					return (IntPtr)result;

				return IntPtr.Zero;
			}
		}

		/// <summary>
		/// Plug-ins are asked through the GetVariableValue event. Null comes back when no handler
		/// exists, the event is not handled, or the value has another type.
		/// </summary>
		public IDocumentProfileSelector GetDocumentSelectorFrame()
		{
			if (plugInGetVariableValue != null)
			{
				var result = new GetVariableValueEventArgs(this,"_documentProfileSettingsFrame");

				if (TriggerPlugInEvent<GetVariableValueEventArgs>
					(nameof(plugInGetVariableValue), plugInGetVariableValue, null
					, result, EventTriggerId.GetVariableValue))
				{
					if (result.HasValue && result.Value is IDocumentProfileSelector)
						return result.Value as IDocumentProfileSelector;
				}
			}

			return null;
		}

		public object GetInternalValue(string internalValue)
		{
			if (plugInGetVariableValue != null)
			{
				var result = new GetVariableValueEventArgs(this, internalValue);

				if (TriggerPlugInEvent<GetVariableValueEventArgs>
					(nameof(plugInGetVariableValue), plugInGetVariableValue, null
					, result, EventTriggerId.GetVariableValue))
				{
					if (result.HasValue)
						return result.Value;
				}
			}

			return null;
		}
		#region Product usage stats
		enum UsageStatMode
		{
			PageCaptureCount = 0,
			PageSavedCount,
			DocumentSavedCount,
			DeviceName
		}

		/// <summary>
		/// DocumentSavedCount with the default class name gives
		/// "/{InternalName}/UsageStats/OutputCount". A mode without a case leaves prop null and an
		/// empty last segment.
		/// </summary>
		string GetUsageStatsXMLPath(UsageStatMode mode, string className = "UsageStats")
		{
			var sXPath = @"/{0}/{1}/{2}";

			string prop = null;
			switch (mode)
			{
				case UsageStatMode.DocumentSavedCount: prop = "OutputCount"; break;
				case UsageStatMode.PageCaptureCount: prop = "CaptureCount"; break;
				case UsageStatMode.PageSavedCount: prop = "OutputPageCount"; break;
				case UsageStatMode.DeviceName: prop = "Device"; break;
			}

			return string.Format(sXPath,InternalName, className, prop);
		}
			

		/// <summary>
		/// Returns true only when none of the three counters can be read; the device name entry is
		/// not checked.
		/// </summary>
		bool NoUsageCountersPresent()
		{
			long temp;

			if ((GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageCaptureCount, "UsageStats"), out temp) == false) &&
			(GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageSavedCount, "UsageStats"), out temp) == false) &&
				(GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.DocumentSavedCount, "UsageStats"), out temp) == false))
				return true;

			return false;
		}

		public long OverallCaptureCount
		{
			get
			{
				long res = 0L;

				GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageCaptureCount, "UsageStats"), out res);

				return res;
			}
		}


		public long OverallOutputPageCount
		{
			get
			{
				long res=0L;

				GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.PageSavedCount, "UsageStats"), out res);

				return res;
			}
		}

		public long OverallOutputDocumentCount
		{
			get
			{
				long res = 0L;

				GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.DocumentSavedCount, "UsageStats"), out res);

				return res;
			}
		}

		/// <summary>
		/// Storage failures are ignored.
		/// </summary>
		void StoreDeviceNameToUsageStats(string deviceName)
		{
			try
			{
				SaveApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.DeviceName, "UsageStats"), deviceName);
			}
			catch
			{
			}
		}

		/// <summary>
		/// An empty string is returned when the name is missing or the read throws.
		/// </summary>
		string StoredDeviceName
		{
			get
			{
				try
				{
					string name;
					if (GetApplicationData(DataType.Data, GetUsageStatsXMLPath(UsageStatMode.DeviceName, "UsageStats"), out name))
						return name;
				}
				catch
				{
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Read, add, write. A stored 0 with incCount 1 saves 1 and returns true, while a stored 5
		/// saves 6 and returns false. A negative incCount lowers the count. On an exception the
		/// flag computed so far is returned.
		/// </summary>
		bool IncrementUsageStats(UsageStatMode mode, int incCount = 1)
		{
			bool firstTime = false;

			try
			{
				var path = GetUsageStatsXMLPath(mode, "UsageStats");

				long count = 0;
				GetApplicationData(DataType.Data, path, out count);
				if (count == 0 && incCount > 0)
					firstTime = true;

				count += incCount;

				SaveApplicationData(DataType.Data, path, count);
			}
			catch
			{
			}

			return firstTime;
		}


		/// <summary>
		/// The request is started without being awaited. The response body is discarded and errors
		/// are swallowed, so callers get no result.
		/// </summary>
		public void ExportTelemetry()
		{
			string domain = @"http://www.usage-service.example";

			var popularDevice = Uri.EscapeDataString(StoredDeviceName);

			// Everything except the serial number is interpolated now; @"{0}" stays as a
			// placeholder for String.Format below. The device name is URL-escaped, commas in the
			// language name become hyphens, and the module masks are printed as signed 64-bit
			// numbers through the ulong-to-long casts.
			var serviceFmt = $@"{domain}/" +
				$"sitefinity/public/services/usage/usageservice.svc/log/" +
				@"{0}?" +
				$@"idate={InstallDate.ToUniversalTime():yyyy/MM/dd HH:mm}&" +
				$@"version={ProductVersion}&" +
				$@"osversion={Environment.OSVersion}&" +
				$@"framework={Environment.Version}&" +
				$@"x64={(Environment.Is64BitProcess ? 64 : 32)}&" +
				$@"capturecount={OverallCaptureCount}&" +
				$@"pageoutputcount={OverallOutputPageCount}&" +
				$@"outputcount={OverallOutputDocumentCount}&" +
				$@"language={ Localiser.Language.EnglishName.Replace(',','-')}&" +
				$@"devicename={popularDevice}&" +
				$@"pluginsrequested={(long)(ulong)ActivationEventArgs.ModulesToLicense}&" +
				$@"pluginsunlicensed={(long)(ulong)ScanToPDFLicence.GetUnlicensedModuleIDs()}";

			var serviceUrl = String.Format(serviceFmt, ActivationEventArgs.SerialNo);

			if (TraceSwitch.TraceVerbose) WriteLine("ExportUsageStats");

			TelemetryUploadTask =
			new Task(() =>
			{
				try
				{
					using (WebClient webClient = new WebClient())
					{
						var json = webClient.DownloadString(serviceUrl);
					}
				}
				catch (Exception ex)
				{
				}
			});

			TelemetryUploadTask.Start();
		}

		/// <summary>
		/// The service body is parsed as an integer count. -99 means the body was not an integer
		/// and -98 means the request threw, so callers can tell these apart from real counts.
		/// </summary>
		public async Task<int> ValidateUKeyAsync(string key)
		{
			string domain = @"http://www.usage-service.example";
			Uri url = new Uri($@"{domain}/" +
				$"sitefinity/public/services/usage/usageservice.svc/usekey/" +
				$"{ActivationEventArgs.SerialNo}" + $@"?key={key}");

			if (TraceSwitch.TraceVerbose) WriteLine("ValidateUKey");

			try
			{
				using (WebClient webClient = new WebClient())
				{
					int count;
                    var result = await webClient.DownloadStringTaskAsync(url);

					if (int.TryParse(result, out count))
						return count;

					return -99;
                }
			}
			catch (Exception ex)
			{
				return -98;
			}
		}

		#endregion

		#region Licencing


		static string _GlobalLicenceFilePath = null;

		/// <summary>
		/// Returns false with msg set when saving throws, and also when no file exists at path
		/// afterwards.
		/// </summary>
		public bool SaveLicenceData(string path, out string msg)
		{
			msg = string.Empty;

			bool allsaved = true;

			try
			{
				SaveLicenceInfo(path);
			}
			catch (Exception ex)
			{
				msg = ex.Message;
				allsaved = false;
			}

			if (!File.Exists(path))
				allsaved = false;

			return allsaved;
		}

		/// <summary>
		/// The folder is created if needed, and FileMode.Create truncates any old file. The write
		/// is exclusive, and every failure is logged and rethrown to SaveLicenceData.
		/// </summary>
		void SaveLicenceInfo(string licPath)
		{
			string licDir = Path.GetDirectoryName(licPath);

			if (!Directory.Exists(licDir))
			{
				try
				{
					Directory.CreateDirectory(licDir);
				}
				catch (Exception ex)
				{
					if (TraceSwitch.TraceError)
						WriteLine("SaveLicenceInfo Error - Cannot create folder : " + licDir + "\r\n" + ex.Message);
					throw;
				}
			}

			if (Directory.Exists(licDir))
			{
				FileInfo finfo = new FileInfo(licPath);
				// The read-only flag must be cleared first, or Open fails with
				// UnauthorizedAccessException.
				if (finfo.Exists && finfo.IsReadOnly)
					SetAttributesFlagsOnLicFile(finfo, false);

				try
				{
					using (FileStream stream = finfo.Open(FileMode.Create, FileAccess.Write, FileShare.None))
					{
						ScanToPDFLicence.SaveToXMLFile(stream);
						stream.Flush();
					}
				}
				catch (DirectoryNotFoundException dnfex)
				{
					if (TraceSwitch.TraceError)
						WriteLine("SaveLicenceInfo Error - DirectoryNotFoundException on : " + licDir + "\r\n" + dnfex.Message);
					throw;

				}
				catch (UnauthorizedAccessException noaex)
				{
					if (TraceSwitch.TraceError)
						WriteLine("SaveLicenceInfo Error - UnauthorizedAccessException on : " + licPath + "\r\n" + noaex.Message);
					throw;

				}
				catch (Exception ex)
				{
					if (TraceSwitch.TraceError)
						WriteLine("SaveLicenceInfo Error - Cannot save : " + licPath + "\r\n" + ex.Message);
					throw;
				}
				finally
				{
					// Runs even when the write failed, so an existing file ends up read-only
					// again.
					SetAttributesFlagsOnLicFile(finfo, true);
				}
			}
			else
			{
				var msg = $"SaveLicenceInfo Error - Folder not found: {licDir}";

				if (TraceSwitch.TraceError) WriteLine(msg);
				throw new DirectoryNotFoundException(msg);
			}
		}

		/// <summary>
		/// This replaces all attributes: Normal clears hidden or archive flags as well as
		/// read-only. Failures are logged and rethrown.
		/// </summary>
		void SetAttributesFlagsOnLicFile(FileInfo fi, bool readOnlyFlag)
		{
			try
			{
				if (readOnlyFlag)
					fi.Attributes = FileAttributes.ReadOnly;
				else
					fi.Attributes = FileAttributes.Normal;
			}
			catch (Exception ex)
			{
				if (TraceSwitch.TraceError)
					WriteLine("SaveLicenceInfo Error - Cannot change " + fi.FullName +
						" access Request is Read-only flag= " + readOnlyFlag.ToString() + "\r\n" + ex.Message);
				throw;
			}
		}
		#endregion


		/// <summary>
		/// The product's own unlicensed line is keyed by Namespace, while plug-ins are matched by
		/// Id, with one line per non-null plug-in.
		/// </summary>
		public string BuildApplicationInfoText(out string productVersion)
		{
			string message = null;

			var prodName = LogProductName;
			var version = ProductVersion;
			productVersion = $"{prodName} v{version}";

			var userMessage = $"{prodName} v{version}\n" +
									$"{Assembly.GetEntryAssembly().Location} {CommandLineArguments.CommandLine}\n" +
									$"Trace level={StaticTraceSwitch.Level}\n" +
									$"Log file={StaticLogFilePath}\n" +
									$"OS {Environment.OSVersion}\n" +
									$"Framework {Environment.Version} ({CPUX86OrX64String})\n" +
									$"PDF Engine {Vallator.ToolKit.PDF.PDFEngine.GetVersion()}\n" +
									$"Serial number: {ActivationEventArgs.SerialNo}\n" +
									$"User: {Environment.UserDomainName} {Environment.UserName}\n" +
									$"Current folder: {Environment.CurrentDirectory}\n" +
									$"RDS: {ScanToPDFUI.IsTerminalServerSession}\n" +
									$"Captured pages: {OverallCaptureCount}\n" +
									$"Saved pages: {OverallOutputPageCount}\n" +
									$"Created documents: {OverallOutputDocumentCount}";

			if (!string.IsNullOrEmpty(SystemName))
				message = userMessage + $"\nSystem={SystemName}\n\n";
			else
				message = userMessage + "\n";


			List<string> unlicensed = ScanToPDFLicence.GetUnlicensedModuleNames();


			if (unlicensed.Contains(Namespace))
			{
				userMessage = $"{LogProductName} v{ProductVersion} - unlicensed\n";

				message += userMessage;
            }

			foreach (var plugIn in PlugInCollection.Values)
			{
				if (plugIn != null)
				{
					message += GetPluginMessage(plugIn.Name, plugIn.Version, plugIn.ActivatedInstance, !unlicensed.Contains(plugIn.Id));
				}
			}

			

			return message;
		}

		/// <summary>
		/// Name "A", version "2.1", comment "trial" and not activated give "A v2.1 (trial) -
		/// unlicensed\n". A Comment getter that throws leaves the comment empty.
		/// </summary>
		private string GetPluginMessage(string name, string version, IScanToPDFPlugIn instance, bool activated)
		{
			string comment = string.Empty;

			try
			{
				if (instance != null)
					comment = instance.Comment;
			}
			catch
			{

			}
			// Doubled braces produce literal {0} and {1} placeholders for the string.Format below.
			string fmt = $"{{0}} v{{1}}";
			if (!string.IsNullOrWhiteSpace(comment))
				fmt += $" ({{2}})";
			if (!activated)
				fmt += $" - unlicensed";

			fmt += $"\n";

			return string.Format(fmt, name, version, comment);
		}

		/// <summary>
		/// The resource is chosen by the largest nonzero component, and all four components are
		/// passed. 1 min 5 s picks the Min text. Days are not checked, so 1 day 2 h picks Hour with
		/// Hours=2. Any non-empty format returns span.ToString().
		/// </summary>
		public string FormatTimeSpan(TimeSpan span, string format = null)
		{
			if (string.IsNullOrEmpty(format))
			{
				string sId;

				if (span.Hours > 0)
					sId = "Standard.FormatTimeSpan.Hour";
				else if (span.Minutes > 0)
					sId = "Standard.FormatTimeSpan.Min";
				else if (span.Seconds > 0)
					sId = "Standard.FormatTimeSpan.Sec";
				else
					sId = "Standard.FormatTimeSpan.Msec";

				return Localiser.ResourceString(sId, span.Milliseconds, span.Seconds, span.Minutes, span.Hours);
			}
			else
			{
				return span.ToString();
			}
		}

		public bool SplitPDFFile(string srcFilePath, string destFolder, string pattern, bool deleteSource, bool overwrite)
		{
			return Vallator.ToolKit.PDF.PDFEngine.SplitPDFFile(srcFilePath, destFolder, pattern, deleteSource, overwrite);
		}

		/// <summary>
		/// Without a UI, as in a service, the message is dropped.
		/// </summary>
		public void MessageBox(MessageBoxType msgType, string msg, string caption = null)
		{
			if ((ScanToPDFUI != null) &&
				(ScanToPDFUI.HasUI == true))
			{
				ScanToPDFUI.MessageBox(msgType, msg, caption);
			}
		}

		/// <summary>
		/// The static, unnamed Mutex serialises file access between instances in this process only.
		/// The constructor waits and then opens the file, and Dispose closes it and releases the
		/// mutex. Because a Mutex is owned by a thread, Dispose must run on the constructing
		/// thread.
		/// </summary>
		private class SynchronizedXMLAccess : IDisposable
		{
			private static readonly Mutex _access = new Mutex();

			internal FileStream IOStream
			{
				get;
				private set;
			}

			internal SynchronizedXMLAccess(string path, FileMode mode = FileMode.Open,
				FileAccess access = FileAccess.ReadWrite, FileShare sharing = FileShare.None)
			{
				_access.WaitOne();

				// If File.Open throws, Dispose is never reached: the mutex is released here.
				try { IOStream = File.Open(path, mode, access, sharing); }
				catch { _access.ReleaseMutex(); throw; }
			}

			public void Dispose()
			{
				if (IOStream != null)
				{
					IOStream.Close();
					IOStream.Dispose();
				}

				_access.ReleaseMutex();
			}
		}
	}
}
