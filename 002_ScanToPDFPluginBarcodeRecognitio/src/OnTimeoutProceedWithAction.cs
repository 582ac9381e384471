namespace ScanToPDF.Plugin.BarcodeRecognition {
	/// <summary>
	/// What to do in the case that the BC Engine times out.
	/// </summary>
	public enum OnTimeoutProceedWithAction {
		DoNothing, // i.e proceed with the next page.
		/// <summary>
		/// Shows a message box; the engine returns -1, as for DoNothing.
		/// </summary>
		ErrorCase,
		/// <summary>
		/// Retries the read once with dilation at level 3.
		/// </summary>
		TryAgainWithExtraImageCleaning
	}
}
