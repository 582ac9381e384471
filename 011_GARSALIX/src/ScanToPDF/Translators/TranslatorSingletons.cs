/*
 * Keeps one static EnumHelper per enum used in the settings, each pairing an enum type with the
 * display strings for its values. GetEnumHelper maps an enum Type to its helper and returns null
 * for any other type. Helpers stay null until ConstructEnumHelpers has run, so it has to be called
 * before any lookup. Most display strings come from resources; the PDF version strings are fixed
 * literals and the Language helper uses the enum's own member names.
 */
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
		/// All seven stay null until ConstructEnumHelpers assigns them; each call replaces them
		/// with new instances built from the resource strings of that moment.
		/// </summary>
		private static Vallator.Core.EnumHelper			appendChoiceTranslator = null;
		private static Vallator.Core.EnumHelper			saveModeTranslator = null;
		private static Vallator.Core.EnumHelper			languageTranslator = null;
		private static Vallator.Core.EnumHelper			displayModeTranslator = null;
		private static Vallator.Core.EnumHelper			pageLayoutTranslator = null;
		private static Vallator.Core.EnumHelper			fileCompareModeTranslator = null;
		private static Vallator.Core.EnumHelper			pdfVersionTranslator = null;

		/// <summary>
		/// Compares by exact Type, so an enum not listed here, or an integer type underlying one of
		/// them, gets null; so does every listed type before ConstructEnumHelpers.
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
		/// Each array lists its resource keys in the same order as the member names in those keys,
		/// e.g. InsertAtStart, InsertAtEnd, InsertAfterPage, OverWrite; keep that order in step
		/// when an enum or its keys change.
		/// </summary>
		public static void ConstructEnumHelpers()
		{
			// construct the AppendChoice enum to/from string helper
			string[] appendChoiceStrings = new string[]
										   {
											   ResourceMaster.StaticResourceString("AppendChoice.InsertAtStart.DisplayString"),
											   ResourceMaster.StaticResourceString("AppendChoice.InsertAtEnd.DisplayString"),
											   ResourceMaster.StaticResourceString("AppendChoice.InsertAfterPage.DisplayString"),
											   ResourceMaster.StaticResourceString("AppendChoice.OverWrite.DisplayString") 
										   };
			appendChoiceTranslator = new EnumHelper(typeof(AppendChoice), appendChoiceStrings);

			// construct the SaveMode enum to/from string helper
			string[] saveModeStrings = new string[]
									   {
										   ResourceMaster.StaticResourceString("SaveMode.OnePDFFilePerBatch.DisplayString"),
										   ResourceMaster.StaticResourceString("SaveMode.MultiplePDFFilePerBatch.DisplayString") 
									   };
			saveModeTranslator = new EnumHelper(typeof(SaveMode), saveModeStrings);

			// construct the DisplayMode enum to/from string helper
			string[] displayModeStrings = new string[]
									   {
										   ResourceMaster.StaticResourceString("DisplayMode.DisplayFullScreen.DisplayString"),
										   ResourceMaster.StaticResourceString("DisplayMode.DisplayOutlines.DisplayString"),
										   ResourceMaster.StaticResourceString("DisplayMode.DisplayThumbs.DisplayString"),
										   ResourceMaster.StaticResourceString("DisplayMode.DisplayNone.DisplayString") 
									   };
			displayModeTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.DisplayMode), displayModeStrings);

			// construct the PageLayout enum to/from string helper
			string[] pageLayoutStrings = new string[]
									   {
										   ResourceMaster.StaticResourceString("PageLayout.SinglePage.DisplayString"),
										   ResourceMaster.StaticResourceString("PageLayout.OneColumn.DisplayString"),
										   ResourceMaster.StaticResourceString("PageLayout.TwoColumnLeft.DisplayString"),
										   ResourceMaster.StaticResourceString("PageLayout.TwoColumnRight.DisplayString") 
									   };
			pageLayoutTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.PageLayout), pageLayoutStrings);

			// construct the FileCompareMode enum to/from string helper
			string[] fileCompareModeStrings = new string[]
										   {
											   ResourceMaster.StaticResourceString("FileCompareMode.None.DisplayString"),
											   ResourceMaster.StaticResourceString("FileCompareMode.Name.DisplayString"),
											   ResourceMaster.StaticResourceString("FileCompareMode.Size.DisplayString"),
											   ResourceMaster.StaticResourceString("FileCompareMode.CreationDate.DisplayString"),
											   ResourceMaster.StaticResourceString("FileCompareMode.LastAccessDate.DisplayString"),
											   ResourceMaster.StaticResourceString("FileCompareMode.LastWriteDate.DisplayString"),
										   };
			// The trailing comma after the last entry is allowed in a C# array initializer and
			// adds no element, so this array holds six strings.
			fileCompareModeTranslator = new EnumHelper(typeof(FileCompareMode), fileCompareModeStrings);

			// construct the PDFVersion enum to string helper
			string[] version = new string[]
							   {
								   "PDF 1.3 - Adobe Acrobat 4",
								   "PDF 1.4 - Adobe Acrobat 5",
								   "PDF 1.5 - Adobe Acrobat 6",
								   "PDF 1.6 - Adobe Acrobat 7",
							   };
			// These four texts are not looked up in resources, so they read the same in every
			// language; as above, the trailing comma adds no element.
			pdfVersionTranslator = new EnumHelper(typeof(GARSALIX.Components.PDF4NET.PDFVersion), version);

			// construct the Language enum to/from string helper
			languageTranslator = new EnumHelper(typeof(Language), Enum.GetNames(typeof(Language)));
		}

		/// <summary>
		/// Forwards directly to the static EnumHelper method and does not read any of the helpers
		/// held in this class.
		/// </summary>
		public static object GetInternalValueFromText(Type enumType, string valueText)
		{
			return EnumHelper.GetInternalValueFromText(enumType, valueText);
		}
	}
}
