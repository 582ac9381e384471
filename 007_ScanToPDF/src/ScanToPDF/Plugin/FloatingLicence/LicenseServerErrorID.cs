/*
 * Defines integer result codes for floating-licence server requests, where zero means success and
 * each other value names a distinct failure.
 */
namespace ScanToPDF.Plugin.FloatingLicence {
	public enum LicenseServerErrorID {
		OK = 0,
		NoConnectionWithServer = 1,
		SerialNoNotFound = 2,
		SerialNoLockedOut = 3,
		NoLicenseAvailable = 4,
		CommandUnknown = 5,
		DuplicateMetakey = 6,
		CorruptedMetakey = 7,
		WrongServerMetakey = 8,
		EmptyMetakey = 9,
		MissingInfoFromClient = 10,
		ClientProtocoleTooOld = 11,
		ClientProtocoleToRecent = 12,
	}
}
