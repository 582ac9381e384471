namespace ScanToPDF.Plugin.FileNamer
{
    /// <summary>
    /// the save file name dialog events enumeration
    /// etc. <see href="http://msdn.microsoft.com/en-us/library/windows/desktop/ms646857">http://msdn.microsoft.com/en-us/library/windows/desktop/ms646857</see> for more details
    /// </summary>
    public enum DialogChangeStatus
    {
        /// <summary>
        /// first common dialog notification code.
        /// </summary>
        CDN_FIRST = unchecked((int)0xFFFFFDA7), // -601
        /// <summary>
        /// The system has finished processing the dialog box.
        /// </summary>
        CDN_INITDONE = CDN_FIRST,
        /// <summary>
        /// Sent when the selection changes in the list box that displays the contents of the currently opened folder.
        /// </summary>
        CDN_SELCHANGE = unchecked((int)0xFFFFFDA6), // -602
        /// <summary>
        /// Sent when the user changes the current folder.
        /// </summary>
        CDN_FOLDERCHANGE = unchecked((int)0xFFFFFDA5), // -603
        /// <summary>
        /// Sent when a file sharing violation occurs.
        /// </summary>
        CDN_SHAREVIOLATION = unchecked((int)0xFFFFFDA4), // -604
        /// <summary>
        /// Sent when the user chooses the Help button.
        /// </summary>
        CDN_HELP = unchecked((int)0xFFFFFDA3), // -605
        /// <summary>
        /// Sent when the user chooses the OK button.
        /// </summary>
        CDN_FILEOK = unchecked((int)0xFFFFFDA2), // -606
        /// <summary>
        /// Sent when the user changes the file type.
        /// </summary>
        CDN_TYPECHANGE = unchecked((int)0xFFFFFDA1), // -607
        /// <summary>
        /// <para>Sent by a custom template dialog box to request the parent to display (include) controls relative to the active Places bar icon. </para>
        /// <para>The dialog box procedure should return nonzero.</para>
        /// </summary>
        CDN_INCLUDEITEM = unchecked((int)0xFFFFFDA0), // -608
        /// <summary>
        /// last common dialog notification code.
        /// </summary>
        CDN_LAST = unchecked((int)0xFFFFFD45), // -699
    }

    /// <summary>
    /// events enumeration for proceeding with SaveAs action.
    /// </summary>
    public enum ProceedWithAction
    {
        /// <summary>
        /// an error occurred during a save operation, return to the normal callback process
        /// </summary>
        ErrorCase = 0,
        /// <summary>
        /// proceed with save as dialog
        /// </summary>
        SaveAsDialog = 1,
        /// <summary>
        /// cancel the save process before the save as dialog has been initiated
        /// </summary>
        CancelSave = 2,
    }
}
