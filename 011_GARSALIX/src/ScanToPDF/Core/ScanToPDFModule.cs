using System;
using System.Collections.Generic;
using ScanToPDF.Core;
using ScanToPDF.Messages;
using ScanToPDF.Plugin;

namespace ScanToPDF
{
    /// <summary>
    /// One activation of the licence file: the key, decoded by ScanToPDFMsgData, names the
    /// serial number it was issued for, the licensed modules, the creation and expiry dates and
    /// the fixed languages. A key that cannot be decoded, was issued for another serial number,
    /// or has expired is not valid.
    /// </summary>
    public class ScanToPDFModule
    {
        /// <summary>
        /// Licensed parts of the product; one key may hold several.
        /// </summary>
        [Flags]
        public enum ScanToPDFModuleID : ulong
        {
            None = 0,
            ScanToPDF = 1,
            ScanToEmail = 2,
            ScanToPDFAPI = 4,
            ScanToPDFService = 8,
            VersionSupport = 16,
            AutoFileImport = 32,
            BarCodeRecognition = 64,
            BarCodeRecognition2D = 128,
            BatchSeparation = 256,
            DocumentProfileSelector = 512,
            OCRPlugIn = 1024,
            PlugInFileNamer = 2048
        }

        private ScanToPDFLicence licence;
        private ScanToPDFMsgData msgData;

        public string SerialNo { get; private set; }
        public string LicenseeName { get; private set; }
        public string ModuleActivation { get; private set; }
        public string EncryptedModuleDateCheck { get; private set; }

        internal ScanToPDFModule(ScanToPDFLicence licence, string serialNo, string licenseeName, string activationKey, string checkKeyDate)
        {
            this.licence = licence;
            SerialNo = serialNo;
            LicenseeName = licenseeName;
            ModuleActivation = activationKey;
            EncryptedModuleDateCheck = checkKeyDate;
            try
            {
                msgData = string.IsNullOrEmpty(activationKey) ? null : ScanToPDFMsgData.Create(activationKey);
            }
            catch
            {
                msgData = null;
            }
        }

        /// <summary>
        /// The modules the key holds; None when the key cannot be decoded.
        /// </summary>
        public ScanToPDFModuleID ModuleIds
        {
            get { return msgData == null ? ScanToPDFModuleID.None : (ScanToPDFModuleID)msgData.MIDs; }
        }

        public bool ContainsModuleId(ScanToPDFModuleID moduleID)
        {
            return moduleID != ScanToPDFModuleID.None && (ModuleIds & moduleID) == moduleID;
        }

        public List<string> ModuleNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (ScanToPDFModuleID id in Enum.GetValues(typeof(ScanToPDFModuleID)))
                {
                    if (ContainsModuleId(id))
                        names.Add(id.ToString());
                }
                return names;
            }
        }

        public DateTime CreationDateTime
        {
            get { return msgData == null ? DateTime.MinValue : msgData.CrDateTime; }
        }

        /// <summary>
        /// Expiry date; DateTime.MaxValue for a permanent key.
        /// </summary>
        public DateTime ExpDateTime
        {
            get { return msgData == null ? DateTime.MinValue : msgData.ExpDateTime; }
        }

        public List<int> FixedLIDs
        {
            get { return msgData == null ? new List<int>() : msgData.LIDs; }
        }

        public bool IsTemporary
        {
            get { return ExpDateTime != DateTime.MaxValue; }
        }

        public int DaysRemaining
        {
            get { return IsTemporary ? (int)Math.Floor((ExpDateTime - DateTime.Today).TotalDays) : int.MaxValue; }
        }

        /// <summary>
        /// The key decodes, holds modules and names this serial number (without its prefix).
        /// </summary>
        private bool IsIssuedForThisSerial
        {
            get
            {
                return msgData != null && ModuleIds != ScanToPDFModuleID.None && !string.IsNullOrEmpty(msgData.Message) &&
                       !string.IsNullOrEmpty(SerialNo) && SerialNo.EndsWith(msgData.Message, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// True when the key decodes, was issued for this serial number and has not expired.
        /// </summary>
        public bool IsValidKey
        {
            get
            {
                if (!IsIssuedForThisSerial)
                    return false;
                return !IsTemporary || DaysRemaining >= 0;
            }
        }

        /// <summary>
        /// A temporary key is a Demo; a permanent valid key is Professional; anything else None.
        /// </summary>
        public ScanToPDFEdition Edition
        {
            get
            {
                if (!IsIssuedForThisSerial)
                    return ScanToPDFEdition.None;
                return IsTemporary ? ScanToPDFEdition.Demo : ScanToPDFEdition.Professional;
            }
        }

        /// <summary>
        /// A module the licence keeps (one per module ID): its key is valid.
        /// </summary>
        public bool IsValidProfessionalModule
        {
            get { return IsValidKey; }
        }

        public bool IsAPIEnabled
        {
            get { return IsValidKey && ContainsModuleId(ScanToPDFModuleID.ScanToPDFAPI); }
        }

        /// <summary>
        /// The first module of the collection that holds the id, or null.
        /// </summary>
        public static ScanToPDFModule GetModule(IEnumerable<ScanToPDFModule> modules, ScanToPDFModuleID moduleID)
        {
            foreach (ScanToPDFModule module in modules)
            {
                if (module.ContainsModuleId(moduleID))
                    return module;
            }
            return null;
        }
    }
}
