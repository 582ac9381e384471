using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

using ScanToPDF;

namespace ScanToPDF.Plugin.FileNamer
{

	/// <summary>
	/// Describe the type of barcode inserted in a document file to be co-sented with other barcodes
	/// </summary>
	internal enum BarcodeReaderPageMode
	{
		/// <summary>
		/// Do not perform barcode recognition
		/// </summary>
		DoNotPerformBarcodeRecognition=0,
		/// <summary>
		/// Get a barcode from the first page of each document
		/// </summary>
		GetBarcodeOnFirstPage=1,
		/// <summary>
		/// Get a barcode from the first page where is possible to recognize it on each document
		/// </summary>
		GetFirstAvailableBarcodeOnAnyPAge=2,
		/// <summary>
		/// Get a barcode from the last page of each document
		/// </summary>
		GetBarcodeOnLastPage=3,
		/// <summary>
		/// Get a barcode from every page of each document
		/// </summary>
		GetBarcodeOnEveryPage=4
	}

	/// <summary>
	/// Insertion separator type
	/// </summary>
	[Flags]
	internal enum SeparatorType
	{
		/// <summary>
		/// A barcoded separator
		/// </summary>
		Barcoded=2,
		/// <summary>
		/// A black separator
		/// </summary>
		Black=4,
		/// <summary>
		/// A blank separator
		/// </summary>
		Blank=8
	}

	/// <summary>
	/// The Filenamer object
	/// </summary>
	public class FileNamer
	{
		#region private modifiers
		/// <summary>
		/// Increment string template
		/// </summary>
		private const string incrementString = "%increment%";
		#endregion

		#region Local Vars

		internal bool Active=false;
		internal string SaveFolder=string.Empty;
		internal bool OnlySubFolders=true;
		internal string FileNameFormat=string.Empty;
		internal bool AutoCreateFolder=true;
		internal bool ShowFileSaveDialog=true;

		/// <summary>
		/// True when the name format contains the increment placeholder; it decides whether the
		/// counter advances while a suggestion is built.
		/// </summary>
		internal bool DoIncrement
		{
			get
			{
				return this.FileNameFormat.IndexOf(FileNamer.incrementString)>-1;
			}
		}

		internal bool IsBarcodeUsedInTheName
		{
			get
			{
				return this.FileNameFormat.IndexOf(PlugInMain.BarcodeString)>-1;
			}
		}

		#endregion


		#region Import from declared XmlElement
		/// <summary>
		/// Initialize from XMLElement
		/// </summary>
		/// <param name="element">The XmlElement</param>
		public void ImportFromXmlElement(XmlElement element)
		{
			//Get values
			try
			{
				// A missing or unreadable "active" attribute leaves Active at its current value.
				this.Active=System.Convert.ToBoolean(element.Attributes["active"].InnerText);
			}
			catch
			{
				;
			}
			// "path", "onlysubfolders", "autocreatefolder" and "showfilesavedialog" are required;
			// a missing one throws out of the import.
			this.SaveFolder=System.Convert.ToString(element.Attributes["path"].InnerText);
			// Settings without a "format" attribute keep the current FileNameFormat.
			try
			{
				//Catching for very old format
				this.FileNameFormat=System.Convert.ToString(element.Attributes["format"].InnerText);
			}
			catch
			{
				;
			}
			this.OnlySubFolders=System.Convert.ToBoolean(element.Attributes["onlysubfolders"].InnerText);
			this.AutoCreateFolder=System.Convert.ToBoolean(element.Attributes["autocreatefolder"].InnerText);
			this.ShowFileSaveDialog=System.Convert.ToBoolean(element.Attributes["showfilesavedialog"].InnerText);
		}
		#endregion
		#region Export to declared XmlElement
		/// <summary>
		/// Return the object as an XMLElement
		/// </summary>
		/// <param name="doc">Xml document</param>
		/// <param name="subElement">The element receiving the attributes</param>
		public void ExportToXmlElement(XmlDocument doc, XmlElement subElement)
		{
			//Set Active
			XmlAttribute att;
			// Attribute names here must match the ones read in ImportFromXmlElement, and booleans
			// are written as "True"/"False" so Convert.ToBoolean reads them back.
			att = doc.CreateAttribute("active");
			att.InnerText = this.Active.ToString();
			subElement.Attributes.Append(att);
			//Set SaveFolder
			att = doc.CreateAttribute("path");
			att.InnerText = this.SaveFolder.ToString();
			subElement.Attributes.Append(att);
			//Set FileNameFormat
			att = doc.CreateAttribute("format");
			att.InnerText = this.FileNameFormat.ToString();
			subElement.Attributes.Append(att);
			//Set OnlySubFolders
			att = doc.CreateAttribute("onlysubfolders");
			att.InnerText = this.OnlySubFolders.ToString();
			subElement.Attributes.Append(att);
			//Set AutoCreateFolder
			att = doc.CreateAttribute("autocreatefolder");
			att.InnerText = this.AutoCreateFolder.ToString();
			subElement.Attributes.Append(att);
			//Set ShowFileSaveDialog
			att = doc.CreateAttribute("showfilesavedialog");
			att.InnerText = this.ShowFileSaveDialog.ToString();
			subElement.Attributes.Append(att);
		}
		#endregion


		/// <summary>
		/// Get file path suggestion 
		/// </summary>
		internal string GetSuggestionFilePath(string defaultSaveFolder, ref long tempIncrementValue)
		{
			
			// With neither a folder nor a format configured, an empty string means no suggestion.
			if(this.FileNameFormat==string.Empty && this.SaveFolder==string.Empty)
				return string.Empty;

			// A configured save folder, after placeholder expansion, replaces the folder passed
			// in.
			if(this.SaveFolder!=string.Empty)
				defaultSaveFolder=this.GetDefaultSaveFolder(); //We have to change the suggested save folder

			// With only a folder set, the result ends in a separator so the caller can append its
			// own file name.
			if(this.FileNameFormat==string.Empty)
				return defaultSaveFolder+System.IO.Path.DirectorySeparatorChar;

			string suggestedFilePath=string.Empty;
			string suggestedFolder=defaultSaveFolder;

			//enter the main cycle if increment activated
			bool mainCycle=true;
			// Each pass advances the temporary counter by one and rebuilds the name until it names
			// a file that does not exist; starting at 4 with files 5 and 6 present, it stops at 7
			// and the caller's value becomes 7.
			do
			{
				//Write increment if we are using it
				if(this.DoIncrement)
					//We do not advance the real incremente every time
					tempIncrementValue++;

				// The counter is published as a global variable before expansion so the increment
				// placeholder in the format resolves to it.
				PlugInMain.ScanToPDFInstance.WriteGlobalVar(FileNamer.incrementString,tempIncrementValue);
			
				//Make the suggested name
				string formattedStr=string.Empty;
				// When expansion fails the loop ends and the path from the previous pass, or an
				// empty string on the first, is returned.
				mainCycle=PlugInMain.ScanToPDFInstance.ExpandFormatString(this.FileNameFormat,out formattedStr);

				if(mainCycle==true)
				{
					suggestedFilePath=suggestedFolder + System.IO.Path.DirectorySeparatorChar + formattedStr;

					//If an increment is declared in the nameformat we cycle to this point until the final file name make sense (it doesn't exist!)
					if(this.DoIncrement && System.IO.File.Exists(suggestedFilePath))
						mainCycle=true;
					else
						break;
				}
			}while(mainCycle==true);
			

			return suggestedFilePath;
		}

		/// <summary>
		/// Expands placeholders in SaveFolder through the host; the return value of the expansion
		/// is ignored.
		/// </summary>
		internal string GetDefaultSaveFolder()
		{
			string defaultSaveFolder=string.Empty;
			PlugInMain.ScanToPDFInstance.ExpandFormatString(this.SaveFolder,out defaultSaveFolder);

			return defaultSaveFolder;
		}
	}
}
