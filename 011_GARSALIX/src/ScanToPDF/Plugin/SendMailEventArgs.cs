#region Using directives
using ScanToPDF;
#endregion

namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Event data for sending a document by mail.
    /// </summary>
    public class SendMailEventArgs : DocumentDialogEventArgs
    {
        /// <summary>
        /// Defaults to true, so a send counts as successful unless something sets it false.
        /// </summary>
        public bool MailSentOK = true;

        public SendMailEventArgs(IScanToPDF scanToPDFInstance, ScanToPDF.ScanToPDFDocument document) : base(scanToPDFInstance, document)
        {
            EventTriggerId = ScanToPDF.Plugin.EventTriggerId.SendMail;
        }
    }
}
