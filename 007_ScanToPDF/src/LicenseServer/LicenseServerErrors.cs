/*
 * Defines the integer result codes of licence-server commands; zero means success, and the client
 * switches on the number it gets back.
 */
namespace LicenseServer {
  internal class LicenseServerErrors
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public LicenseServerErrors()
    {
    }

    /// <summary>
    /// This enum type defines the error codes.
    /// </summary>
    public enum ErrorID
    {
      OK = 0,
      /// <summary>
      /// The client also returns this code itself when a server call throws, so it covers local
      /// failures as well as server replies.
      /// </summary>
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
      ClientProtocoleToRecent = 12
    }
  }
}
