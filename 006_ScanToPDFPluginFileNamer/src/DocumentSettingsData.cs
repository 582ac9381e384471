namespace ScanToPDF.Plugin.FileNamer
{
	/// <summary>
	/// Summary description for DocumentSettingsData.
	/// </summary>
	public class DocumentSettingsData
	{
		public DocumentSettingsData()
		{
			// on init la methode de recognition comme all
			try
			{
				// Resets the barcode options to recognise every type in every direction; any
				// exception thrown while setting them is swallowed, so the field initializers
				// still apply.
				BarCodeType = Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType.All;
				BarCodeDirection = Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection.All;
				BarCodeFlags = Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeFlags.UPCE154AsUPCA ;
			}
			catch {}
		}

		/// <summary>
		/// Primary file namer, filled from the Destination element and marked active when that
		/// element loads.
		/// </summary>
		internal FileNamer fileNamer = new FileNamer();
		// en  cas d'erreur utilise   un autre  file namer
		internal bool useAltFileNamer=false;
		/// <summary>
		/// Filled from the DestinationError element; the flag above chooses it over the primary
		/// namer.
		/// </summary>
		internal FileNamer fileNamerAlt = new FileNamer();


		internal ScanToPDF.AppendChoice AppendChoice =
			ScanToPDF.AppendChoice.AlwaysYes;
		internal bool ShowAppendChoiceDialog=true;

		internal BarcodeReaderPageMode BarcodeReaderPageMode =
			BarcodeReaderPageMode.GetBarcodeOnFirstPage;

		//-----[BARCODE PARAM]-------------
		// the barcode engine
		internal Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType BarCodeType =
			Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeType.All;
		internal Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection BarCodeDirection =
			Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeDirection.All;
		internal Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeFlags BarCodeFlags =
			( Vallator.ToolKit.Barcode.BarcodeEngine.BarCodeFlags.UPCE154AsUPCA ) ;
		/// <summary>
		/// Granularity, WhiteLines and MinLength go to the barcode engine unchanged; loading parses
		/// them as Int16, so values above 32767 fail to load.
		/// </summary>
		internal int Granularity = 0;
		internal int WhiteLines = 0;
		internal int MinLength = 0;
		internal bool ErrorCheck = false;   //digit control

		
		// 1 is the first encountered
		// 2 the first 2 encountered, coma separated
		// if this parameter>1 the we will have an array of string
		internal int NumberOfBarcodeRequested = 1;

		// limit to a given rectangle zone
		internal System.Drawing.Rectangle RecognitionRectangle=System.Drawing.Rectangle.Empty;
		// may be better to use this
		internal string RecognitionZoneTemplatePath=string.Empty;

		/// <summary>
		/// Regular expression a read barcode must match; an empty string turns the check off.
		/// </summary>
		internal string BarcodePattern = string.Empty;
		//to replace a  barcode string to something  else
		internal string[] BarcodeReplaceFroms=null
			;
		/// <summary>
		/// Matched to BarcodeReplaceFroms by index; a missing entry is read as an empty
		/// replacement.
		/// </summary>
		internal string[] BarcodeReplaceTos=null;

		//-----[Batch]-------------
		internal ScanToPDF.SaveMode SaveMode =
			ScanToPDF.SaveMode.EachPageSeparately;
		internal bool FixedPages = true;
		/// <summary>
		/// Parsed as Int16 on load, like the other batch counts.
		/// </summary>
		internal int ConcatenationCount = 0;

		//[separator]
		//whether the separator page is kept or removed from final doc;
		internal bool IncludeSeparatorPage = true;//by default keep separator page in doc
		internal bool SeparatorMarksStartOfDocument =true;
		internal bool IncludeBlankPage = true;//by default keep blank page in doc
		//can be  barcode or blank
		internal SeparatorType SeparatorType = 0;
		// default threshold for blank page detection
		internal int MinBrightnessThresholdForBlankPage = 9800;
		// default threshold for black page detection
		internal int MaxBrightnessThresholdForBlackPage = 200;

		/// <summary>
		/// Semicolon-separated list of barcode values that mark a separator page; empty means any
		/// non-empty barcode does.
		/// </summary>
		internal string SeparatorValue=string.Empty;

		//used to stabilize the increment value with  docType
		internal long incrementValue = 0;
		/// <summary>
		/// Must be set before any page test or load error message, because those read it without a
		/// null check.
		/// </summary>
		internal PlugInMain plugInMain = null;
	}
}
