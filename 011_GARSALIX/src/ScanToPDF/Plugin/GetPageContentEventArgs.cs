namespace ScanToPDF.Plugin
{
  /// <summary>
  /// Event taking page as attribute
  /// </summary>
  public class GetPageContentEventArgs : DocumentJobEventArgs
  {
    /// <summary>
    /// Gets the page concerned by action.
    /// </summary>
    /// <value>The page.</value>
    public ScanToPDFPage Page { get; private set; }

    /// <summary>
    /// Gets or sets the content associated to page.
    /// </summary>
    /// <value>The content.</value>
    public object Value { get; set; }

    /// <summary>
    /// Determines whether or not text layering (i.e. OCR) is allowed.
    /// </summary>
    /// <value><c>true</c> if allow OCR content; otherwise, <c>false</c>.</value>
    public bool AllowOCRContent { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GetPageContentEventArgs"/> class.
    /// </summary>
    /// <param name="scanToPDFInstance">The scan to PDF instance.</param>
    /// <param name="document">The document.</param>
    /// <param name="page">The page.</param>
    public GetPageContentEventArgs(ScanToPDF.Plugin.IScanToPDF scanToPDFInstance, ScanToPDFDocument document, ScanToPDFPage page)
      : base(scanToPDFInstance, document)
    {
      // Page is fixed at construction, while Value and AllowOCRContent may be changed by event
      // handlers.
      Page = page;
      // Be default, OCR is allowed
      AllowOCRContent = true;
    }
  }
}
