/*
 * Holds the activation keys read from a licence XML, keeps the best key per module id, and answers
 * which modules are licensed, which edition applies and when it expires. A descriptor tuple given
 * at construction fixes the serial mode and the service flag. Each XML import rebuilds
 * fullModuleCollection and ends with Consolidate, which derives ExpiryDate, Edition and
 * LicenceeName. SerialNo is built once, lazily, from machine data, random numbers or the machine
 * name: it is hashed with SHA-1, mapped onto a 22-letter alphabet with a check letter, then
 * prefixed, and each ScanToPDFModule is created with it. Modules registered through AddModule fill
 * ModuleTable, which the unlicensed-module queries walk. Flag values added by LoadFromMessageList
 * count as licensed.
 */
using Vallator;
using Vallator.Core.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Linq;
using ScanToPDF.Plugin;

using ScanToPDF.Core.Kernel32;

namespace ScanToPDF.Core
{
	public sealed class ScanToPDFLicence: IXmlConvertable, ICloneable
	{
		/// <summary>
		/// Item1 and Item2 are the product and service flags, Item3 and Item4 choose random or
		/// name-based serials, Item5 is the creation time. Item6 is both TodaysDateSymb and, when
		/// one character long, the drive letter for the volume serial.
		/// </summary>
		private readonly Tuple<bool, bool, bool, bool, DateTime, string, object>lDescriptor;
		
		private ScanToPDFCore scanToPDFCore {
			get;
			set;
		}
		
		private ITracer Tracer
		{
			get;
			set;
		}
		
		bool _RandomSerial;
		bool _NameBasedSerial;
		string _SerialNo;
		Dictionary<string,ScanToPDFModule> fullModuleCollection {
			get;
			set;
		}
		Dictionary<ScanToPDFModule.ScanToPDFModuleID, ScanToPDFModule> consolidatedModuleCollection{
			get;
			set;
		}
		public DateTime ExpiryDate {
			get;
			private set;
		}
		
		Dictionary<string, ModuleInternalEventArgs> ModuleTable {
			get;
			set;
		}
		
		List<ScanToPDFModule.ScanToPDFModuleID> licList {
			get;
			set;
		}
		
        private const string V5Prefix = "SPV5";
		internal bool AcceptV4Keys{
			get;
			private set;
		}
		
		/// <summary>
		/// Matches the prefix followed by four hyphen-led groups of four letters from the same
		/// alphabet MakeValid uses, which is the shape SerialNo produces.
		/// </summary>
		private const string SerialNoRegExpression = "(" + V5Prefix + "(-[ABCDFGHJKLMNPQRTUVWXYZ]{4}){4})";
		/// <summary>
		/// When the pattern is found, the first five characters (prefix plus hyphen) are cut, e.g.
		/// "SPV5-ABCD-FGHJ-KLMN-PQRT" gives "ABCD-FGHJ-KLMN-PQRT". Otherwise the input is returned
		/// unchanged, including null.
		/// </summary>
		internal static string SN(string serial)
		{
			if(!string.IsNullOrEmpty(SerialNoRegExpression) && !string.IsNullOrEmpty(serial) && new System.Text.RegularExpressions.Regex(SerialNoRegExpression).IsMatch(serial))
			{
				return serial.Substring(V5Prefix.Length + 1);
			}
			return serial;
		}
		
		/// <summary>
		/// Tracer must be set before anything reads SerialNo, because the SerialNo getter traces
		/// through it.
		/// </summary>
		internal ScanToPDFLicence(ITracer tracer, Tuple<bool, bool, bool, bool, DateTime, string, object>descriptor)
		{
			this.Tracer = tracer;
			this.lDescriptor = descriptor;
			Initialise();
			if(Tracer.TraceSwitch.TraceInfo) Tracer.WriteLine("serialNo=" + SerialNo);
		}
		
		public static ScanToPDFLicence LoadFromFile(ITracer tracer, string licenseFilePath)
		{
			ScanToPDFLicence licence = null;
			if(!string.IsNullOrEmpty(licenseFilePath) && File.Exists(licenseFilePath)){
				// Product licence, not a service, hardware-derived serial, empty Item6, so the
				// volume serial comes from the first ready fixed drive.
				Tuple<bool, bool, bool, bool, DateTime, string, object>descriptor = new Tuple<bool, bool, bool, bool, DateTime, string, object>(true, false, false, false, DateTime.Now, string.Empty, null);
				
				// Returns null when the path is empty or the file is absent. Load errors are only
				// traced, so a returned licence may hold no modules.
				licence = new ScanToPDFLicence(tracer, descriptor);
				licence.LoadFromXMLFile(licenseFilePath);
			}
			return licence;
		}

		
		internal bool IsScanToPDF
		{
			get {
				return lDescriptor.Item1;
			}
		}
		internal bool IsService
		{
			get {
				return lDescriptor.Item2;
			}
		}
		internal DateTime LicCreationTime
		{
			get {
				return lDescriptor.Item5;
			}
		}
		internal string TodaysDateSymb
		{
			get {
				return lDescriptor.Item6;
			}
		}


		/// <summary>
		/// Creates empty collections and copies the serial mode flags, so SerialNo must not be read
		/// before this runs.
		/// </summary>
		internal void Initialise()
		{
			fullModuleCollection = new Dictionary<string, ScanToPDFModule>();
			ModuleTable = new Dictionary<string, ModuleInternalEventArgs>();
			licList = new List<ScanToPDFModule.ScanToPDFModuleID>();
			_RandomSerial = lDescriptor.Item3;
			_NameBasedSerial = lDescriptor.Item4;
			Consolidate();
		}
		
		internal void Reset()
		{
			AcceptV4Keys = true;
		}

		
		public void Consolidate()
		{
			consolidatedModuleCollection = new Dictionary<ScanToPDFModule.ScanToPDFModuleID, ScanToPDFModule>();
			foreach(var module in fullModuleCollection)
			{
				ScanToPDFModule m1 = module.Value;
				// Only modules passing IsValidProfessionalModule take part. For a repeated module
				// id, the one with the later ExpDateTime wins: keys for one id expiring on day 10
				// and day 40 keep the day-40 key.
				if(m1.IsValidProfessionalModule)
				{
					if(!consolidatedModuleCollection.ContainsKey(m1.ModuleIds))
					{
						consolidatedModuleCollection.Add(m1.ModuleIds, m1);
					}
					else
					{
						var m2 = consolidatedModuleCollection[m1.ModuleIds];
						if(m1.ExpDateTime > m2.ExpDateTime)
						{
							consolidatedModuleCollection[m1.ModuleIds] = m1;
						}
					}
				}
			}
			// ExpiryDate is the earliest expiry among the kept modules. With none kept it stays
			// DateTime.MaxValue, which the expiry properties treat as never expiring.
			ExpiryDate = DateTime.MaxValue;
			foreach(ScanToPDFModule k2 in consolidatedModuleCollection.Values){
				if(k2.ExpDateTime < ExpiryDate){
					ExpiryDate = k2.ExpDateTime;
				}
			}	
		}
		
		public bool IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID moduleID)
		{
			// None and VersionSupport are always licensed; every other id goes through
			// InnerIsModuleLicensed.
			if(moduleID == ScanToPDFModule.ScanToPDFModuleID.None || moduleID == ScanToPDFModule.ScanToPDFModuleID.VersionSupport) return true;
			return InnerIsModuleLicensed(moduleID);
		}

		
		public IEnumerable<ModuleEventArgs> GetModules()
		{
			foreach (var module in ModuleTable.Values)
			{
				yield return module;
			}
		}
		
		public IEnumerable<ModuleEventArgs> GetUnlicensedModules()
		{
			foreach(var m in ModuleTable.Values){
				if(!IsModuleLicensed(m.LicenseRequirementModuleIDs)){
					yield return m;
				}
			}
		}
		
		public bool HasUnlicensedModules {
			get {
				
				foreach(var m in ModuleTable.Values){
					if(!IsModuleLicensed(m.LicenseRequirementModuleIDs)){
						return true;
					}
				}
				return false;
			}
		}
		
		public List<string> GetUnlicensedModuleNames()
		{
			List<string> list = new List<string>();
			foreach(var m in ModuleTable.Values){
				if(!IsModuleLicensed(m.LicenseRequirementModuleIDs)){
					list.Add(m.Name);
				}
			}
			return list;
		}
		
		public ScanToPDFModule.ScanToPDFModuleID GetUnlicensedModuleIDs()
		{
			// Flags of every unlicensed module are ORed together, so unlicensed modules needing A
			// and B give A|B. The result is None when all are licensed.
			ScanToPDFModule.ScanToPDFModuleID unlicensed = ScanToPDFModule.ScanToPDFModuleID.None;
			foreach(var m in ModuleTable.Values){
				if(!IsModuleLicensed(m.LicenseRequirementModuleIDs)){
					unlicensed = unlicensed | m.LicenseRequirementModuleIDs;
				}
			}
			return unlicensed;
		}
		
		
		internal bool FixedSerial {
			get
			{
				return !_RandomSerial;
			}
		}
		
		//Summary: Create or Load a computer-specific serial no.
		public string SerialNo {
			// Built on first read and cached. A throwing LoadN is retried once and a second
			// failure propagates. The result looks like SPV5-XXXX-XXXX-XXXX-XXXX, and in random
			// mode it differs between licence instances.
			get
			{
				if(_SerialNo == null)
				{
					try{
						_SerialNo = LoadN(_RandomSerial, _NameBasedSerial);
					}catch{
						_SerialNo = LoadN(_RandomSerial, _NameBasedSerial);
					}
					_SerialNo = V5Prefix + "-" + _SerialNo;
					if(Tracer.TraceSwitch.TraceInfo) Tracer.WriteLine(string.Format("serialNo={0}",SerialNo));
				}
				return _SerialNo;
			}
		}
		
		/// <summary>
		/// Returns the first non-empty licensee name in the consolidated dictionary's enumeration
		/// order, or an empty string.
		/// </summary>
		public string LicenceeName {
			get {
				foreach(var module in consolidatedModuleCollection.Values){
					if(!string.IsNullOrEmpty(module.LicenseeName)){
						return module.LicenseeName;
					}
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Concatenates the lists of all consolidated modules; duplicates are kept.
		/// </summary>
		internal List<int> FixedLIDs {
			get {
				List<int> allLIDs = new List<int>();
				foreach(var module in consolidatedModuleCollection.Values){
					allLIDs.AddRange(module.FixedLIDs);
				}
				return allLIDs;
			}
		}
				
		/// <summary>
		/// Takes the highest edition by enum order among the consolidated modules. If there is none
		/// but the ScanToPDF module counts as licensed (for example through licList or a demo),
		/// Standard is reported.
		/// </summary>
		public ScanToPDFEdition Edition {
			get {
				ScanToPDFEdition maxEdition = ScanToPDFEdition.None;
				foreach(var module in consolidatedModuleCollection.Values){
					var moduleEdition = module.Edition;
					if(moduleEdition > maxEdition){
						maxEdition = moduleEdition;
					}
				}
				if(maxEdition == ScanToPDFEdition.None && IsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID.ScanToPDF)){
					maxEdition = ScanToPDFEdition.Standard;
				}
				return maxEdition;
			}
		}
		/// <summary>
		/// Reads from the full collection, not the consolidated one, returning the first Demo
		/// module's days or 0 when there is no demo key.
		/// </summary>
		public int DaysRemaining {
			get {
				int remaining = 0;
				foreach(var module in  fullModuleCollection.Values){
					if(module.Edition == ScanToPDFEdition.Demo){
						remaining = module.DaysRemaining;
						break;
					}
				}
				return remaining;
			}
		}
		#region Internal Methods
		internal bool InnerIsModuleLicensed(ScanToPDFModule.ScanToPDFModuleID moduleID)
		{
			
			// Flags from LoadFromMessageList are checked first and override key checks.
			if(F3(moduleID)){
				if(Tracer.TraceSwitch.TraceVerbose) Tracer.WriteLine(string.Format("F3 moduleID={0}", moduleID));
				return true;
			}
			ScanToPDFModule matchedModule = ScanToPDFModule.GetModule(fullModuleCollection.Values, moduleID);
			if(matchedModule == null){
				ScanToPDFModule.ScanToPDFModuleID generalModuleID = ScanToPDFModule.ScanToPDFModuleID.ScanToPDF;
				// With no key for the id, the answer falls back to the base product (or service)
				// key. A demo base licenses everything, and any other base licenses nothing extra.
				if(lDescriptor.Item2) //is service
				{
					generalModuleID = ScanToPDFModule.ScanToPDFModuleID.ScanToPDFService;
				}
				ScanToPDFModule generalModule = ScanToPDFModule.GetModule(fullModuleCollection.Values, generalModuleID);
				if(generalModule == null){
					return false;
				}else if(generalModule.Edition == ScanToPDFEdition.Demo){
					return true;
				}else{
					return false; //!If the base license is not a demo, than any missing license is not a licensce. The application will not run
				}
			}else{
				return matchedModule.IsValidKey;
			}

		}
		
		/// <summary>
		/// Any shared bit counts: an entry A|B licenses a query for B. A null or empty list gives
		/// false.
		/// </summary>
		internal bool F3(ScanToPDFModule.ScanToPDFModuleID moduleID){
			if(licList != null){
				foreach(ScanToPDFModule.ScanToPDFModuleID item in licList){
					if((item & moduleID) != 0){
						return true;
					}
				}
			}
			return false;
		}

		#endregion
		
		#region IXmlConvertable
		public void ImportFromXmlElement(XmlElement element) {
			string licenceeName = string.Empty;
			XmlAttribute licenceeNameAttribute = element.Attributes["licenceeName"];
			if(licenceeNameAttribute != null){
				licenceeName = licenceeNameAttribute.InnerText;
			}
						
			XmlAttribute licenceNoAttribute = element.Attributes["licenceNo"];
			string activationNo = string.Empty;
			fullModuleCollection.Clear();
			
			
			// Without a licenceNo attribute the root is read as a list of Activation children with
			// Name, Key and Check. Other child names are ignored.
			if(licenceNoAttribute == null){
				foreach(XmlNode licenceNode in element.ChildNodes){
					string checkKeyDate = string.Empty;
					if(licenceNode.Name == "Activation"){
						activationNo = string.Empty;
						string name = string.Empty;
						foreach(XmlNode innerNode in licenceNode.ChildNodes){
							if(innerNode.Name == "Name"){
								name = innerNode.InnerText;
							}else if(innerNode.Name == "Key"){
								activationNo = innerNode.InnerText;
							}else if(innerNode.Name == "Check"){
								checkKeyDate = innerNode.InnerText;
							}
						}
						// A duplicate key or a failing module constructor is traced and that
						// activation skipped; the info trace below runs either way.
						try{
							fullModuleCollection.Add(activationNo, new ScanToPDFModule(this, SerialNo, name, activationNo, checkKeyDate));
						}catch(Exception seee){
							if(Tracer.TraceSwitch.TraceError) Tracer.WriteLine(string.Format("Exception loading activationNo={0}, licenceeName={1}, dateCreated={2} {3}",activationNo, name, checkKeyDate,seee.Message));
						}
						if(Tracer.TraceSwitch.TraceInfo) Tracer.WriteLine(string.Format("activationNo={0}, licenceeName={1}, dateCreated={2}",activationNo, name, checkKeyDate));
					}
				}
			}else{
				//Vallator license
				activationNo = element.Attributes["licenceNo"].InnerText;
				// Single-key format: the licenceNo attribute is the key and TodaysDateSymb stands
				// in as the check value. This Add is outside a try, so a failure reaches the
				// caller.
				fullModuleCollection.Add(activationNo, new ScanToPDFModule(this, SerialNo, licenceeName, activationNo, TodaysDateSymb));
				if(Tracer.TraceSwitch.TraceInfo) Tracer.WriteLine(string.Format("activationNo={0},licenceeName={1}",activationNo, licenceeName));
			}
			// ModuleTable is not touched here; only the key collection and the consolidated values
			// are rebuilt.
			Consolidate();
		}
		
		public XmlElement ExportToXmlElement(XmlDocument doc) {
			
			XmlElement license = doc.CreateElement("Licence");
			XmlAttribute serialNoAttribute = doc.CreateAttribute("serialNo");
			serialNoAttribute.InnerText = SerialNo;
			license.Attributes.Append(serialNoAttribute);

			
			foreach(ScanToPDFModule module in fullModuleCollection.Values){
				XmlNode activation = doc.CreateElement("Activation");
				
				string f = "<Name>{0}</Name><Key>{1}</Key><Check>{2}</Check>";
				// Name and Key are escaped, while the check value is inserted into InnerXml as-is.
				// The resulting layout is the one ImportFromXmlElement reads back; it ignores the
				// serialNo attribute.
				activation.InnerXml = string.Format(f, EscapeXml(doc, module.LicenseeName), EscapeXml(doc, module.ModuleActivation), module.EncryptedModuleDateCheck);
				license.AppendChild(activation);
			}
			return license;
		}
		
		/// <summary>
		/// Setting InnerText on a detached temporary element and reading InnerXml back turns
		/// characters such as &amp; and &lt; into entities.
		/// </summary>
		static string EscapeXml(XmlDocument doc, string s)
		{
			XmlElement temp = doc.CreateElement("temp");
			temp.InnerText = s;
			
			return temp.InnerXml;
		}
		#endregion
		
		#region XML Settings File Utilities ==========================
		/// <summary>
		/// Load and parse errors are traced, not thrown, leaving the previous state if parsing
		/// failed before import.
		/// </summary>
		public void LoadFromXMLFile(string xmlFilePath) {
			try{
				XmlDocument doc = new XmlDocument();
				doc.Load(xmlFilePath);
				XmlElement license = doc.DocumentElement;
				this.ImportFromXmlElement(license);
			}catch(Exception seee){
				if(Tracer.TraceSwitch.TraceError) Tracer.WriteLine("Licence LoadFromXMLFile=" + seee.Message);
			}
		}
		
		public void LoadFromXML(string xmlString) {
			try{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(xmlString);
				XmlElement license = doc.DocumentElement;
				ImportFromXmlElement(license);
			}catch(Exception seee){
				if(Tracer.TraceSwitch.TraceError) Tracer.WriteLine("Licence LoadFromXML=" + seee.Message);
			}
		}
		
		/// <summary>
		/// Unlike the loaders, this lets exceptions propagate. The caller owns the stream and must
		/// dispose it.
		/// </summary>
		public void SaveToXMLFile(Stream xmlSaveStream) {
			XmlDocument doc = new XmlDocument();
			XmlElement xmlElement = this.ExportToXmlElement(doc);
			doc.AppendChild(xmlElement);
			doc.Save(xmlSaveStream);
		}
		#endregion XML Settings File Utilities ===================================================================
		
		#region Serial No. and Key String utilities
		
		private string GetProcessorId()
		{
			string oProcessorId = string.Empty;
			ManagementClass mo = new ManagementClass("Win32_Processor");
			if (mo != null){
				try	{
					// Only the first instance's ProcessorId is used. A WMI failure or null value
					// leaves an empty string.
					foreach (ManagementObject managementObj in mo.GetInstances()){
						if(oProcessorId.Length != 0) break;
						oProcessorId = managementObj.Properties["ProcessorId"].Value.ToString();
					}
				}catch{
					//eg, no permission
				}
			}
			return oProcessorId.Trim();
		}
		
		private string GetVolumeSerialNumber()
		{
			string D = null;
			DriveInfo[] dd = null;
			try{
				dd = DriveInfo.GetDrives();
			}catch {
				//do nothing
			}
			if(dd != null){
				foreach(DriveInfo d in dd){
					if(d.IsReady && d.DriveType == DriveType.Fixed){
						D = d.Name;
						break;
					}
				}
			}
			
			// A one-character Item6 replaces the detected drive letter.
			object boundObj = lDescriptor.Item6;
			if(boundObj != null){
				string T = boundObj as string;
				if(T.Length == 1){
					D = T;
				}
			}
			

			// Falls back to drive c. The letter is completed to a root path, so "D" becomes "D:\".
			if(string.IsNullOrEmpty(D)){
				D = "c";
			}
			if(!D.EndsWith(@":\")){
				D += @":\";
			}
			
			int S = 0;
			int F = 0;
			string b = new string('\0', 256);
			int M = 0;
			string n = new string('\0', 256);
			// The volume serial arrives in S as a signed int and is returned in decimal, so it may
			// carry a minus sign.
			NativeMethods.GetVolumeInformationA(D, b, 256, ref S, ref F, ref M, n, 256);

			return Convert.ToString(S).Trim();
		}
		
		
		private string LoadN(bool flag, bool nameBase)
		{
			string p1 = string.Empty;
			string p2 = string.Empty;
			// Name-based mode wins over random mode, and hardware ids are used only when neither
			// flag is set. There, a failing part stays empty.
			if(nameBase){
				p1 = Environment.MachineName;
				p2 = "2020202020";
			}else if(flag){
				// The seed is the current millisecond, so the two numbers come from one of 1000
				// sequences.
				Random rand = new Random(DateTime.Now.Millisecond);
				p1 = rand.Next().ToString();
				p2 = rand.Next().ToString();
			}else{
				try{
					p2 = GetProcessorId();
				}catch{
					//do nothing
				}
				try{
					p1= GetVolumeSerialNumber();
				}catch{
					//do nothing
				}
			}

			
			return FormatN(p1 + p2, nameBase);
		}
		
		private string FormatN(string inpN, bool nameBase)
		{
			string keyNo = string.Empty;
			keyNo = inpN.ToUpper().Trim();
			// A fixed suffix lengthens inputs under 10 characters, for example when both hardware
			// ids came back empty.
			if(keyNo.Length < 10){
				keyNo += "600-FAFB12G";
			}
			keyNo = F77(keyNo, true, nameBase);
			// A SHA-1 hash gives 20 bytes, MakeValid uses 16 of them (15 letters plus a check
			// letter), and the 16 characters are grouped as XXXX-XXXX-XXXX-XXXX.
			if(keyNo.Length > 11)
			{
				keyNo = string.Format("{0}-{1}-{2}-{3}", keyNo.Substring(0, 4), keyNo.Substring(4, 4), keyNo.Substring(8, 4), keyNo.Substring(12, 4));
			}
			return keyNo;
		}
		
		/// <summary>
		/// Hashes the ASCII bytes of the input. If hashing fails the raw bytes are mapped instead,
		/// and any other failure returns the input unchanged.
		/// </summary>
		internal static string F77(string inpN, bool useCryptoService, bool nameBase)
		{
			string stringResult = inpN;
			try{
				byte[] receivedBytes;
				var textConverter = new ASCIIEncoding();
				
				receivedBytes = textConverter.GetBytes(inpN);
				if(useCryptoService)
				{
					SHA1CryptoServiceProvider cryptoServiceProvider = null;
					try{
						cryptoServiceProvider = new SHA1CryptoServiceProvider();
					}catch{
						//do nothing
					}
					try{
						receivedBytes = cryptoServiceProvider.ComputeHash(receivedBytes);
					}catch{
						
					}
				}
				
				stringResult = MakeValid(receivedBytes, nameBase);
			}catch{
				
			}
			
			return stringResult;
		}
		
		
		const string validc = "ABCDFGHJKLMNPQRTUVWXYZ";
		
		static string MakeValid(byte[] data, bool nameBase)
		{
				int zbase = validc.Length;
				string result = string.Empty;
			    
				int max = data.Length < 16? data.Length : 16;
				if(nameBase)
				{
					// Name-based serials overwrite the first two bytes with a fixed value before
					// mapping; this changes the caller's array.
					data[0] = (byte)0x46;
					data[1] = (byte)0x46;
				}
				// Each of the first max-1 bytes becomes validc[byte % 22]; byte 200 gives 200 % 22
				// = 2, i.e. 'C'.
				for(int i=0;i<max - 1;i++)
				{
					var mod40 = data[i] % zbase;
					string r = validc.Substring(0,1);
					try
					{
						r = validc.Substring(mod40, 1);
					}
					catch {   }
					result += r;
				}
				
				// The check letter indexes validc with the sum of each letter's ASCII code mod 22,
				// taken mod 22. For "AB": 65%22=21, 66%22=0, total 21, giving 'Z'.
				byte[] ret = Encoding.ASCII.GetBytes(result);
				long total = 0;
				for(int i = 0; i < ret.Length; i++){
					var mod40 = ret[i] % zbase;
					total += mod40;
				}
				var check = (int) (total % zbase);
				result += validc.Substring(check, 1);
				return result;
		}
		#endregion
		
		#region Add Remove
		/// <summary>
		/// These edit the key collection directly without calling Consolidate, so ExpiryDate,
		/// Edition and LicenceeName stay stale until Consolidate runs. Add throws on a duplicate
		/// key.
		/// </summary>
		public bool ContainsKey(string activationKey){
			return fullModuleCollection.ContainsKey(activationKey);
		}
		public void Add(string activationKey, ScanToPDFModule module){
			fullModuleCollection.Add(activationKey, module);
		}
		public void Remove(string activationKey){
			fullModuleCollection.Remove(activationKey);
		}
		
		/// <summary>
		/// Eg: use in Edit Organisation Windows
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, ScanToPDFModule>.ValueCollection DisplayActivationModules{
			get{
				return fullModuleCollection.Values;
			}
		}
		#endregion
			
		/// <summary>
		/// MemberwiseClone is shallow: the clone shares all dictionaries, the list and the tracer
		/// with the original.
		/// </summary>
		public object Clone(){
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Parsed non-None values are appended to licList; duplicates are kept and the list is
		/// never cleared here.
		/// </summary>
		internal void LoadFromMessageList(List<string> list)
		{
			foreach(string s in list){
				ScanToPDFModule.ScanToPDFModuleID sid = GetMsg(s);
				if(sid != ScanToPDFModule.ScanToPDFModuleID.None){
					licList.Add(sid);
				}
			}
		}
		private ScanToPDFModule.ScanToPDFModuleID GetMsg(string szValue)
		{
			ulong ucMsg = 0;
			if(System.Text.RegularExpressions.Regex.IsMatch(szValue, "[0-9A-F]{16}"))
			{
				// Needs 16 uppercase hex digits somewhere in the string, then parses everything
				// after the first character. For "#0000000000000004" that gives 4. Text that
				// doesn't parse yields None and is skipped.
				ulong.TryParse(szValue.Substring(1), System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out ucMsg);
				return (ScanToPDFModule.ScanToPDFModuleID)ucMsg;
				
			}
			return (ScanToPDFModule.ScanToPDFModuleID)ucMsg;
		}
		

		public bool IsInvalid 
		{
			get
			{
				return DoesNotContainAPermanentValidLicenceNorAValidTemporaryOne || AtLeastOneModuleLicenseIsMissing;
			}
		}
			
		/// <summary>
		/// A demo counts only while DaysRemaining &gt; 0. Standard, Professional, Service and
		/// Universal are always accepted, and None or any other edition is not.
		/// </summary>
		public bool DoesNotContainAPermanentValidLicenceNorAValidTemporaryOne
		{
			get
			{
				var edition = Edition;
				
				switch(edition)
				{
					case ScanToPDFEdition.Demo:
						if(DaysRemaining > 0)
						{
							return false;
						}
						break;
					case ScanToPDFEdition.Standard:
						return false;
					case ScanToPDFEdition.Professional:
						return false;
					case ScanToPDFEdition.Service:
						return false;
					case ScanToPDFEdition.Universal:
						return false;
					default:
						break;
				}
				
				return true;
			}
		}
					private bool AtLeastOneModuleLicenseIsMissing
		{
			get
			{
				foreach(var m in ModuleTable)
				{	
					// Modules needing exactly ScanToPDF are judged only by the edition check
					// above.
					if(m.Value.LicenseRequirementModuleIDs == ScanToPDFModule.ScanToPDFModuleID.ScanToPDF)
					{
						if(DoesNotContainAPermanentValidLicenceNorAValidTemporaryOne){
							return true;
						}else{
							//A valid for permanent license overrides all other modules
							continue;
						}
					}
					// Goes straight to InnerIsModuleLicensed, so a VersionSupport requirement does
					// not get the shortcut IsModuleLicensed gives it.
					if(m.Value.LicenseRequirementModuleIDs != ScanToPDFModule.ScanToPDFModuleID.None && !InnerIsModuleLicensed(m.Value.LicenseRequirementModuleIDs))
					{
					    return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// True as soon as any registered module reports IsAPIEnabled.
		/// </summary>
		public bool IsAPIEnabled{
			get{
				foreach(var m in ModuleTable)
				{	
					if(m.Value.IsAPIEnabled){
						return true;
					}
				}
				return false;
			}
		}
		
		public object ScanToPDFModuleID{
			get;
			private set;
		}

		#region expiry
		/// <summary>
		/// True from 30 days before ExpiryDate onward, including after expiry: 20 days left gives
		/// true. Never-expiring licences give false.
		/// </summary>
		public bool ExpiryDateSoonToExpire
		{
			get
			{
				if(ExpiryDate == DateTime.MaxValue)
				{
					return false;
				}
				DateTime oneMontheFromNow = ExpiryDate.AddDays(-30);
				bool soonToExpire =	oneMontheFromNow < DateTime.Now;
				return 	soonToExpire;
			}
		}
		
		/// <summary>
		/// TimeSpan.Days truncates toward zero, so 1.5 days past expiry gives -1. Never-expiring
		/// licences give int.MaxValue.
		/// </summary>
		public int DaysLeftUntilExpiryDateExpires
		{
			get
			{
				if(ExpiryDate == DateTime.MaxValue)
				{
					return int.MaxValue;
				}
				return (int)(ExpiryDate - DateTime.Now).Days;
			}
		}
		#endregion
		
		/// <summary>
		/// Keyed by module name; registering the same name twice makes Dictionary.Add throw.
		/// </summary>
		internal void AddModule(ModuleEventArgs module){
			ModuleTable.Add(module.Name, new ModuleInternalEventArgs(module));
		}
		
		/// <summary>
		/// Builds an indented Activations/Activation document with the serial as an attribute. Each
		/// key is preceded by an XML comment listing its module names when it has any.
		/// </summary>
		public string GetXMLRepresentation()
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			StringBuilder builder = new StringBuilder();
			using(XmlWriter writer = XmlWriter.Create(builder, settings)){
				writer.WriteStartElement("Activations");
				writer.WriteStartElement("Activation");
				writer.WriteAttributeString("serial", SerialNo);
				foreach(ScanToPDFModule module in fullModuleCollection.Values){
					List<string> moduleNames = module.ModuleNames;
					if(moduleNames != null && moduleNames.Count > 0){
						writer.WriteComment(string.Join(",", moduleNames));
					}
					writer.WriteElementString("Key", module.ModuleActivation);
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.Flush();
			}
			return builder.ToString();
		}
    }
}
