// Stand-in for Simple MAPI mail (outside code: MAPI32.dll's MAPISendMail and the mail client it opens), which the
// program calls as MAPI.SendMail(attachmentPath, toAddress) in MainFrame.GUI.cs (SendEmailUsingMapi), on Windows only
// (its IsWindows() check: elsewhere it reports "The mail program could not be started." without calling). Instead of
// opening a mail client's new message, it records the message it is handed -- To, Subject, Attachment, its size and body --
// as one file in the folder named by the environment variable SCANTOPDF_MAIL_FOLDER (the same record as the
// mailto: stand-in xdg-open.c writes). Returns the MAPI codes: 0 (SUCCESS_SUCCESS), 2 (MAPI_E_FAILURE: no mail
// folder set or it cannot be written), 11 (MAPI_E_ATTACHMENT_NOT_FOUND).
using System;
using System.IO;

namespace Vallator.Win32
{
    public static class MAPI
    {
        private const int SUCCESS_SUCCESS = 0;
        private const int MAPI_E_FAILURE = 2;
        private const int MAPI_E_ATTACHMENT_NOT_FOUND = 11;
        private static int count;

        /// <summary>Hands a new message to toAddress with the file attached to the mail client.</summary>
        public static int SendMail(string attachmentPath, string toAddress)
        {
            string folder = Environment.GetEnvironmentVariable("SCANTOPDF_MAIL_FOLDER");
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return MAPI_E_FAILURE;
            if (!string.IsNullOrEmpty(attachmentPath) && !File.Exists(attachmentPath)) return MAPI_E_ATTACHMENT_NOT_FOUND;
            try
            {
                string path;
                do path = Path.Combine(folder, string.Format("message-{0}-mapi-{1}.txt", DateTime.UtcNow.Ticks, System.Threading.Interlocked.Increment(ref count)));
                while (File.Exists(path));
                File.WriteAllText(path, string.Format("To: {0}\nSubject: \nAttachment: {1}\nAttachment size: {2}\n\n\n", toAddress ?? string.Empty, attachmentPath ?? string.Empty,
                    string.IsNullOrEmpty(attachmentPath) ? "none" : new FileInfo(attachmentPath).Length + " bytes"));
                return SUCCESS_SUCCESS;
            }
            catch (IOException)
            {
                return MAPI_E_FAILURE;
            }
            catch (UnauthorizedAccessException)
            {
                return MAPI_E_FAILURE;
            }
        }
    }
}
