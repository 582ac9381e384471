using System;
using Vallator.Core;

namespace ScanToPDF.Translators
{
	/// <summary>
	/// This class holds Vallator.Core.EnumHelper objects.
	/// Each EnumHelper determines which xml attribute values are allowed and what their
	/// internal data type should be after conversion. The instances are stored
	/// statically, preventing duplication of instances, and are constructed
	/// by calling the ConstructEnumHelpers() method.
	/// </summary>
	public sealed class TranslatorSingletons
	{
		/// <summary>
		/// All fields stay null until ConstructEnumHelpers runs, and GetEnumHelper returns null
		/// before that.
		/// </summary>
		private static Vallator.Core.EnumHelper			appendChoiceTranslator = null;
		private static Vallator.Core.EnumHelper			saveModeTranslator = null;
		private static Vallator.Core.EnumHelper			languageTranslator = null;
		private static Vallator.Core.EnumHelper			displayModeTranslator = null;
		private static Vallator.Core.EnumHelper			pageLayoutTranslator = null;
		private static Vallator.Core.EnumHelper			fileCompareModeTranslator = null;
		private static Vallator.Core.EnumHelper			pdfVersionTranslator = null;

		/// <summary>
		/// Returns null for any type not listed here.
		/// </summary>
		public static Vallator.Core.EnumHelper GetEnumHelper(System.Type enumType)
		{
			if(enumType == typeof(AppendChoice))
			{
				return appendChoiceTranslator;
			}
			else if(enumType == typeof(SaveMode))
			{
				return saveModeTranslator;
			}
			else if(enumType == typeof(Language))
			{
				return languageTranslator;
			}
			else if(enumType == typeof(GARSALIX.Components.PDF4NET.DisplayMode))
			{
				return displayModeTranslator;
			}
			else if(enumType == typeof(GARSALIX.Components.PDF4NET.PageLayout))
			{
				return pageLayoutTranslator;
			}
			else if(enumType == typeof(FileCompareMode))
			{
				return fileCompareModeTranslator;
			}
			else if(enumType == typeof(GARSALIX.Components.PDF4NET.PDFVersion))
			{
				return pdfVersionTranslator;
			}
			return null;
		}
		
		/// <summary>
		/// Must run after the resources are available. Calling it again rebuilds every helper in
		/// the current language.
		/// </summary>
		public static void ConstructEnumHelpers()
		{
			// construct the AppendChoice enum to/from string helper
			string[] appendChoiceStrings = new string[]
										   {
											   ResourceMaster.LoadResourceString("AppendChoice.InsertAtStart.DisplayString", true),
											   ResourceMaster.LoadResourceString("AppendChoice.InsertAtEnd.DisplayString", true),
											   ResourceMaster.LoadResourceString("AppendChoice.InsertAfterPage.DisplayString", true),
											   ResourceMaster.LoadResourceString("AppendChoice.OverWrite.DisplayString", true) 
										   };
			appendChoiceTranslator = new EnumHelper(typeof(AppendChoice), appendChoiceStrings);

			// construct the SaveMode enum to/from string helper
			string[] saveModeStrings = new string[]
									   {
										   ResourceMaster.LoadResourceString("SaveMode.OnePDFFilePerBatch.DisplayString", true),
										   ResourceMaster.LoadResourceString("SaveMode.MultiplePDFFilePerBatch.DisplayString", true) 
									   };
			saveModeTranslator = new EnumHelper(typeof(SaveMode), saveModeStrings);

			// construct the DisplayMode enum to/from string helper
			string[] displayModeStrings = new string[]
									   {
										   ResourceMaster.LoadResourceString("DisplayMode.DisplayFullScreen.DisplayString", true),
										   ResourceMaster.LoadResourceString("DisplayMode.DisplayOutlines.DisplayString", true),
										   ResourceMaster.LoadResourceString("DisplayMode.DisplayThumbs.DisplayString", true),
										   ResourceMaster.LoadResourceString("DisplayMode.DisplayNone.DisplayString", true) 
									   };
			displayModeTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.DisplayMode), displayModeStrings);

			// construct the PageLayout enum to/from string helper
			string[] pageLayoutStrings = new string[]
									   {
										   ResourceMaster.LoadResourceString("PageLayout.SinglePage.DisplayString", true),
										   ResourceMaster.LoadResourceString("PageLayout.OneColumn.DisplayString", true),
										   ResourceMaster.LoadResourceString("PageLayout.TwoColumnLeft.DisplayString", true),
										   ResourceMaster.LoadResourceString("PageLayout.TwoColumnRight.DisplayString", true) 
									   };
			pageLayoutTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.PageLayout), pageLayoutStrings);

			// construct the FileCompareMode enum to/from string helper
			string[] fileCompareModeStrings = new string[]
										   {
											   ResourceMaster.LoadResourceString("FileCompareMode.None.DisplayString", true),
											   ResourceMaster.LoadResourceString("FileCompareMode.Name.DisplayString", true),
											   ResourceMaster.LoadResourceString("FileCompareMode.Size.DisplayString", true),
											   ResourceMaster.LoadResourceString("FileCompareMode.CreationDate.DisplayString", true),
											   ResourceMaster.LoadResourceString("FileCompareMode.LastAccessDate.DisplayString", true),
											   ResourceMaster.LoadResourceString("FileCompareMode.LastWriteDate.DisplayString", true),
										   };
			fileCompareModeTranslator = new EnumHelper(typeof(FileCompareMode), fileCompareModeStrings);

			// construct the PDFVersion enum to string helper
			string[] version = new string[]
							   {
								   "PDF 1.3 - Adobe Acrobat 4",
								   "PDF 1.4 - Adobe Acrobat 5",
								   "PDF 1.5 - Adobe Acrobat 6",
								   "PDF 1.6 - Adobe Acrobat 7",
							   };
			pdfVersionTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.PDFVersion), version);

			// construct the Language enum to/from string helper
			languageTranslator = new EnumHelper(typeof(Language), Enum.GetNames(typeof(Language)));
		}

		/// <summary>
		/// The lookup is done by EnumHelper directly rather than through the helpers stored here.
		/// </summary>
		public static object GetInternalValueFromText(Type enumType, string valueText)
		{
			return EnumHelper.GetInternalValueFromText(enumType, valueText);
		}
	}
}
