/*
 * Loads and saves a scan document profile as XML and answers per-page questions during a scan.
 * LoadSettings reads an existing file through LoadFromXMLFile and ImportFromXmlElement, and the
 * result sets saveAllowed, which SaveSettings checks before writing through SaveToXMLFile and
 * ExportToXmlElement. The page tests look up brightness and barcode values that plugInMain keeps
 * per file path, and compare them with thresholds and separator values loaded from the XML.
 * GetBarcode runs the barcode engine on a bitmap and passes results through a regex filter and an
 * ordered list of regex replacements. All settings live in inherited DocumentSettingsData fields,
 * and plugInMain must be assigned before the page tests or the error paths run.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;

using Vallator.ToolKit.Barcode;
using Vallator.Core;
using Vallator.Core.Trace;

namespace  ScanToPDF.Plugin.FileNamer
{
	/// <summary>
	/// contains document settings
	/// </summary>
	public class DocumentSettings:DocumentSettingsData
	{
		/// <summary>
		/// Local names of the XML elements. Import checks the root against cstDocumentType, but
		/// export writes its root as cstDocumentDef.
		/// </summary>
		private const string cstDocumentType="DocumentType";
		private const string cstDocumentDef="DocumentDef";
		private const string cstDestination="Destination";
		private const string cstDestinationError="DestinationError";
		private const string cstFile="File";
		private const string cstAppend="Append";
		private const string cstCounter="Counter";
		private const string cstBarcode="Barcode";
		private const string cstBatch="Batch";

		/// <summary>
		/// Stays false until LoadSettings runs. It becomes true when the file is absent or loads
		/// without error. SaveSettings writes only when it is true, so a file that failed to load
		/// is not overwritten with defaults.
		/// </summary>
		private bool saveAllowed = false;
		/// <summary>
		/// Values read from the Destination and File elements are held here during import. They are
		/// applied only at the end, and only when the root element is DocumentType.
		/// </summary>
		private ScanToPDF.AppendChoice tmpAppendChoice =
			ScanToPDF.AppendChoice.AlwaysYes;
		private bool tmpShowAppendChoiceDialog=true;
		private string  tmpFileFormat = string.Empty;

		#region methodes
		//properties for easy use in scanPlugin.CS
		#region property for easy use

		internal bool DoBarcode
		{
			get
			{
				// True for every page mode except DoNotPerformBarcodeRecognition.
				return BarcodeReaderPageMode!=
					BarcodeReaderPageMode.DoNotPerformBarcodeRecognition;
			}
		}

		internal bool UseBlankPageAsSeparator
		{
			get{
				// SeparatorType is a flag set, so several separator kinds can be active at once,
				// for example Blank and Barcoded together.
				return (SeparatorType&SeparatorType.Blank)!=0;
			}
		}

		internal bool UseBlackPageAsSeparator
		{
			get{
				return (SeparatorType&SeparatorType.Black)!=0;
			}
		}

		internal bool UseBarcodedPageAsSeparator
		{
			get{
				return (SeparatorType&SeparatorType.Barcoded)!=0;
			}
		}

		/// <summary>
		/// A page with no cached brightness, or with the marker -1, is never black. The int
		/// threshold is scaled by 10000: the default 200 gives 0.02, so a page counts as black at
		/// brightness 0.02 or below. The float cast comes before the division, so 200/10000 does
		/// not truncate to 0.
		/// </summary>
		internal bool IsBlackPage(string filePath)
		{
			
			if(!plugInMain.BrightnessValues.ContainsKey(filePath)) return false;
			float brightness=(float)plugInMain.BrightnessValues[filePath];
			if(brightness==-1) return false;
			return (brightness<=(float)MaxBrightnessThresholdForBlackPage/10000);
		}

		/// <summary>
		/// Same lookup as IsBlackPage but with the lower bound. The default 9800 gives 0.98, so a
		/// page at brightness 0.98 or above is blank.
		/// </summary>
		internal bool IsBlankPage(string filePath)
		{
			
			if(!plugInMain.BrightnessValues.ContainsKey(filePath)) return false;
			float brightness=(float)plugInMain.BrightnessValues[filePath];
			if(brightness==-1) return false;
			return (brightness>=(float)MinBrightnessThresholdForBlankPage/10000);
		}

		/// <summary>
		/// The cached barcode value is a string for one barcode or a string[] for several, and any
		/// other type returns false. With SeparatorValue empty, any non-empty barcode marks a
		/// separator. Otherwise it must exactly equal one entry of the semicolon list: "SEP;END"
		/// matches "END" but not "end" or "SEP;".
		/// </summary>
		internal bool IsBarcodedSeparatorPage(string filePath)
		{
			
			if(!plugInMain.BarcodeValues.ContainsKey(filePath)) return false;
			object barCodeObjectValue=plugInMain.BarcodeValues[filePath];
			if(barCodeObjectValue == null) return false;
			
			if (barCodeObjectValue is string)
			{
				if((string)barCodeObjectValue==string.Empty)
				{
					return false;
				}
				if(SeparatorValue!=string.Empty)
				{
					string[] f=SeparatorValue.Split(";".ToCharArray());
					ArrayList list=new ArrayList(f);
					return list.Contains(barCodeObjectValue);
				}
				return true;
			}
			if (barCodeObjectValue is string[])
			{
				if(((string[])barCodeObjectValue).Length<0)
				{
					return false;
				}
			// For an array, the page is a separator as soon as one element qualifies under the
			// same rules as the single-string case.
			foreach (string barCodeValue in (string[])barCodeObjectValue)
			{
				if(SeparatorValue!=string.Empty)
				{
					string[] f=SeparatorValue.Split(";".ToCharArray());
					ArrayList list=new ArrayList(f);
					if(list.Contains(barCodeValue))
					{
						return true;
					}
					continue;
				}
				if(barCodeValue!=string.Empty)
				{
					return true;
				}
			}
			return false;
			}
			return false;
		}


		//if one of  them  is separator  page 
		internal bool IsSeparatorPage(string filePath)
		{
			// Each detection test runs only when its separator kind is enabled, because &&
			// short-circuits.
			return (UseBlankPageAsSeparator  && IsBlankPage(filePath)) ||
				   (UseBlackPageAsSeparator && IsBlackPage(filePath))||
				   (UseBarcodedPageAsSeparator && IsBarcodedSeparatorPage(filePath));
		}
		#endregion
		//---------------------LOAD--------------

		internal void LoadSettings(string xmlSettingsFilePath)
		{
			// A missing file is not an error: saveAllowed becomes true so that defaults can be
			// written later. A load that fails or throws shows the localized access-error message,
			// formatted with the path.
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose,
				"[FileNamer] xmlSettingsFilePath:"+xmlSettingsFilePath);
			
				if (File.Exists(xmlSettingsFilePath))
				{
					try
					{
						saveAllowed=LoadFromXMLFile(xmlSettingsFilePath);
					}
					catch(Exception ex)
					{
						saveAllowed=false;
						TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Error ,
							"[FileNamer] An unhandled exception has been thrown by trying to load file "+
							xmlSettingsFilePath + "\n"+ex.Message );
					}
				}
				else
				{
					saveAllowed = true;
				}
			

			if (!saveAllowed)
			{
				
				string strMessage=plugInMain.GetResourceString("XMLFileAccessError");
				strMessage = string.Format(strMessage,xmlSettingsFilePath);
				PlugInMain.ScanToPDFInstance.MessageBoxError(strMessage);
			}
		}
		internal void SaveSettings(string xmlSettingsFilePath)
		{
			// When the target file does not exist, its parent directory is created first. A
			// failure there is ignored because SaveToXMLFile reports the failed save itself.
			if (saveAllowed)
			{
				FileInfo fi = new FileInfo(xmlSettingsFilePath);
				if (!fi.Exists)
				{
					try
					{
						Directory.CreateDirectory(fi.DirectoryName);
					}
					catch
					{
					}
				}
				SaveToXMLFile(xmlSettingsFilePath);
			}
		}


		/// <summary>
		/// Returns true after a full import, and also on FileNotFoundException, which matches how
		/// LoadSettings treats a missing file. Any other exception is traced and returns false.
		/// This includes one that escapes ImportFromXmlElement.
		/// </summary>
		private bool LoadFromXMLFile(string xmlFilePath)
		{
			XmlDocument xmlDoc= new XmlDocument();
			bool success=false; 
			try
			{
				xmlDoc.Load(xmlFilePath);
				XmlElement rootNode= xmlDoc.DocumentElement;

				this.ImportFromXmlElement(rootNode);
				success=true;
			}
			catch (FileNotFoundException)
			{
				success=true;
			}
			catch (Exception ex)
			{
				success=false;
				TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Error ,
					"[FileNamer] An unhandled exception has been thrown by trying to load file "+
					xmlFilePath + "\n"+ex.Message );
			}
			return success;
		}



		//Export in a file as XML

		/// <summary>
		/// Save actual source model to XML file
		/// </summary>
		public bool SaveToXMLFile(string xmlFilePath)
		{
			// An exception while building the tree is swallowed, so the saved document can lack
			// its root. Only a failure of the write itself shows a message and returns false.
			XmlDocument xmlDoc= new XmlDocument();
			try
			{
				XmlElement el = ExportToXmlElement( xmlDoc);
				xmlDoc.AppendChild(el);

			}
			catch
			{
			}
			try
			{
				xmlDoc.Save(xmlFilePath);
			}
			catch
			{
				string strError=plugInMain.GetResourceString("XMLFileAccessError");
				strError =string.Format(strError,xmlFilePath);
				PlugInMain.ScanToPDFInstance.MessageBoxError(strError);
				return false;
			}
			return true;
		}
		/// <summary>
		/// A null element is ignored. Each child is matched by local name and parsed inside its own
		/// try. Inside one block, the first missing or bad attribute skips every later assignment
		/// in that block, and those fields keep their previous values.
		/// </summary>
		public void ImportFromXmlElement(XmlElement element)
		{
			if(element == null )return;

			foreach(XmlNode subElement in element.ChildNodes)
			{
				if(subElement.LocalName==cstDestination)
				{
					try
					{
						// Active is set only when the destination namer imported without throwing.
						fileNamer.ImportFromXmlElement((XmlElement)subElement);
						fileNamer.Active=true;
					}
					catch{}
					try
					{
						// These go to the tmp fields rather than AppendChoice and
						// ShowAppendChoiceDialog, so they take effect only for a DocumentType
						// root.
						tmpAppendChoice=(ScanToPDF.AppendChoice)
							Vallator.Core.EnumHelper.GetInternalValueFromText(
							typeof (ScanToPDF.AppendChoice),
							subElement.Attributes["appendchoice"].InnerText);

						tmpShowAppendChoiceDialog=Convert.ToBoolean(
							subElement.Attributes["showappendchoicedialog"].InnerText);
					}
					catch{}
					
				}
				else if (subElement.LocalName==cstFile)
				{
					try
					{
						this.tmpFileFormat=Convert.ToString(
							subElement.Attributes["format"].InnerText) ;
					}
					catch{}
				}
					// pour  le  cas  d'echec  de la  props  ou  du  barcode
				else if (subElement.LocalName==cstDestinationError)
				{
					try
					{
						fileNamerAlt.ImportFromXmlElement((XmlElement)subElement);
					}
					catch{}
				}

				// load  saved options
				else if (subElement.LocalName==cstAppend)
				{
					try
					{
						AppendChoice=(ScanToPDF.AppendChoice)
							Vallator.Core.EnumHelper.GetInternalValueFromText(
							typeof (ScanToPDF.AppendChoice),
							subElement.Attributes["appendchoice"].InnerText);
					}
					catch{}
					// This conversion sits outside the try. A missing or non-boolean attribute
					// throws out of ImportFromXmlElement, and LoadFromXMLFile then reports the
					// whole load as failed.
					ShowAppendChoiceDialog=Convert.ToBoolean(
						subElement.Attributes["showappendchoicedialog"].InnerText);
				}
				else if (subElement.LocalName==cstCounter)
				{
					try
					{
						incrementValue=Convert.ToInt64(
							subElement.Attributes["value"].InnerText);
						TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose,
							"[FileNamer] load Counter value=" + incrementValue );
					}
					catch{}
				}
				else
					//load DecodeBarcode
					if (subElement.LocalName==cstBarcode)
				{
					try
					{
						// If pagemode is missing or unreadable, the whole Barcode block is
						// skipped. The nested try lets type, direction and flag fail while the
						// rest still loads.
						BarcodeReaderPageMode=(BarcodeReaderPageMode)
							Vallator.Core.EnumHelper.GetInternalValueFromText(
							typeof (BarcodeReaderPageMode),
							subElement.Attributes["pagemode"].InnerText);

						try
						{		
							BarCodeType = (BarcodeEngine.BarCodeType)
								Vallator.Core.EnumHelper.GetInternalValueFromText(
								typeof(BarcodeEngine.BarCodeType),
								subElement.Attributes["type"].InnerText);
												
							BarCodeDirection = (BarcodeEngine.BarCodeDirection)
								Vallator.Core.EnumHelper.GetInternalValueFromText(
								typeof(BarcodeEngine.BarCodeDirection),
								subElement.Attributes["direction"].InnerText);
							BarCodeFlags = (BarcodeEngine.BarCodeFlags)
								Vallator.Core.EnumHelper.GetInternalValueFromText(
								typeof(BarcodeEngine.BarCodeFlags),
								subElement.Attributes["flag"].InnerText);
						}
						catch{}
					
						// A missing attribute from here to barcodepattern stops the block, so the
						// remaining barcode fields and the replacement lists are not read.
						Granularity =Convert.ToInt16(subElement.Attributes["granularity"].InnerText);
						WhiteLines =Convert.ToInt16(subElement.Attributes["whiteLines"].InnerText);
						MinLength =Convert.ToInt16(subElement.Attributes["minlength"].InnerText);
						ErrorCheck =Convert.ToBoolean(subElement.Attributes["errorcheck"].InnerText);

						NumberOfBarcodeRequested =Convert.ToInt16(
							subElement.Attributes["numberofbarcoderequested"].InnerText);
						try
						{
							// The rectangle is stored as an XML string produced by SerializeToXML
							// in ExportToXmlElement.
							string recognitionZone=subElement.Attributes["recognitionrectangle"].InnerText;
							this.RecognitionRectangle=Vallator.Core.Serialization.SerializationHelper.DeSerializeFromXML(recognitionZone);
							this.RecognitionZoneTemplatePath=subElement.Attributes["recognitionzonetemplatepath"].InnerText;
						}
						catch{}
					
						BarcodePattern=
							subElement.Attributes["barcodepattern"].InnerText;


						// if  it's an old default description
						if(subElement.Attributes["barcodereplacefrom"]!=null)
						{
							BarcodeReplaceFroms= 
								new string[1]{subElement.Attributes["barcodereplacefrom"].InnerText} ;
							if(subElement.Attributes["barcodereplaceto"]!=null)
							{
								BarcodeReplaceTos= 
									new string[1]{subElement.Attributes["barcodereplaceto"].InnerText} ;
							}
							
						}
						else
							if(subElement.HasChildNodes)
						{
							ArrayList listFroms=new ArrayList();
							ArrayList listTos=new ArrayList();

							foreach(XmlNode node in subElement.ChildNodes)
							{
								if(node.LocalName=="BCReplace")
								{
									string from=node.Attributes["from"].InnerText;
									string to=node.Attributes["to"].InnerText;

									listFroms.Add(from);
									listTos.Add(to);
								}
							}

							// Both arrays take listFroms.Count. Each BCReplace adds to both lists
							// together, so the counts are equal.
							this.BarcodeReplaceFroms= new string[listFroms.Count];
							listFroms.CopyTo(this.BarcodeReplaceFroms);

							this.BarcodeReplaceTos= new string[listFroms.Count];
							listTos.CopyTo(this.BarcodeReplaceTos);
						}
					}
					catch{}
				}
					// load saved optionption
				else	if (subElement.LocalName==cstBatch)
				{
					try
					{
						try
						{
							SaveMode=(ScanToPDF.SaveMode)
								Vallator.Core.EnumHelper.GetInternalValueFromText(
								typeof (ScanToPDF.SaveMode),
								subElement.Attributes["savemode"].InnerText);
						}
						catch{}

						// A failure from here on leaves the later batch fields at their previous
						// values.
						FixedPages =Convert.ToBoolean(subElement.Attributes["fixedpages"].InnerText);
						ConcatenationCount =Convert.ToInt16(subElement.Attributes["concatenationcount"].InnerText);
						SeparatorMarksStartOfDocument =
							Convert.ToBoolean(subElement.Attributes["separatormarksstartofdocument"].InnerText);
						// The attribute name "includesparatorpage" must match the spelling written
						// in ExportToXmlElement.
						IncludeSeparatorPage =
							Convert.ToBoolean(subElement.Attributes["includesparatorpage"].InnerText);
						IncludeBlankPage =
							Convert.ToBoolean(subElement.Attributes["includeblankpage"].InnerText);
						// SeparatorType is read as a number because export writes it as its int
						// value.
						this.SeparatorType =
							(SeparatorType) Convert.ToInt16(subElement.Attributes["SeparatorType"].InnerText);
						try
						{
							// Each threshold has its own try, so a file without these attributes
							// keeps the defaults of 9800 and 200.
							this.MinBrightnessThresholdForBlankPage =
								Convert.ToInt16(subElement.Attributes["MinBrightnessThresholdForBlankPage"].InnerText);
						}
						catch
						{
						}
						try
						{
							this.MaxBrightnessThresholdForBlackPage =
								Convert.ToInt16(subElement.Attributes["MaxBrightnessThresholdForBlackPage"].InnerText);
						}
						catch
						{
						}
						SeparatorValue =
							Convert.ToString(subElement.Attributes["separatorvalue"].InnerText);
					}
					catch{}
				}
			}
			
			// if file is for specific document type
			//HAs to be at the end
			if (element.LocalName==cstDocumentType)
			{
				// This runs after every child has been read. The Destination and File values
				// therefore override the Append element for DocumentType roots, whatever the child
				// order.
				fileNamer.FileNameFormat = tmpFileFormat;
				AppendChoice = tmpAppendChoice;
				ShowAppendChoiceDialog=tmpShowAppendChoiceDialog;
			}

		}

		private void ImportReplaces(XmlNode subElement)
		{
		}


		//EXPORT
		

		public XmlElement ExportToXmlElement(XmlDocument doc)
		{
			// The root is DocumentDef. Importing this output skips the DocumentType step, and
			// AppendChoice comes from the Append element instead.
			XmlElement element = doc.CreateElement(cstDocumentDef);

			XmlElement  subElement=doc.CreateElement(cstDestination);
			fileNamer.ExportToXmlElement(doc,subElement);
			element.AppendChild(subElement);

			subElement=doc.CreateElement(cstDestinationError);
			fileNamerAlt.ExportToXmlElement(doc,subElement);
			element.AppendChild(subElement);

			subElement=doc.CreateElement(cstAppend);
			XmlAttribute attr=doc.CreateAttribute("appendchoice");
			attr.InnerText=AppendChoice.ToString();
			subElement.Attributes.Append(attr);
			attr=doc.CreateAttribute("showappendchoicedialog");
			attr.InnerText=ShowAppendChoiceDialog.ToString();
			subElement.Attributes.Append(attr);
			element.AppendChild(subElement);

			
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose,
				"[FileNamer] save Counter=" + incrementValue.ToString() );

			subElement=doc.CreateElement(cstCounter);
			attr=doc.CreateAttribute("value");
			attr.InnerText=incrementValue.ToString() ;
			subElement.Attributes.Append(attr);
			element.AppendChild(subElement);


			subElement=doc.CreateElement(cstBarcode);
			attr=doc.CreateAttribute("pagemode");
			attr.InnerText=BarcodeReaderPageMode.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("type");
			attr.InnerText=BarCodeType.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("direction");
			attr.InnerText=BarCodeDirection.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("granularity");
			attr.InnerText=Granularity.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("whiteLines");
			attr.InnerText=WhiteLines.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("minlength");
			attr.InnerText=MinLength.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("errorcheck");
			attr.InnerText=ErrorCheck.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("flag");
			// Flags are written as their int value, while type and direction are written as enum
			// names.
			attr.InnerText=((int)BarCodeFlags).ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("numberofbarcoderequested");
			attr.InnerText=NumberOfBarcodeRequested.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("recognitionrectangle");
			attr.InnerText=Vallator.Core.Serialization.SerializationHelper.SerializeToXML(RecognitionRectangle);
			subElement.Attributes.Append(attr);
			attr=doc.CreateAttribute("recognitionzonetemplatepath");
			attr.InnerText=RecognitionZoneTemplatePath;
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("barcodepattern");
			attr.InnerText=BarcodePattern.ToString();
			subElement.Attributes.Append(attr);


			// i pairs each from with the to at the same index. A null or shorter BarcodeReplaceTos
			// writes an empty "to".
			int i=0;
			if(this.BarcodeReplaceFroms!=null)
			{
				foreach(string from in this.BarcodeReplaceFroms)
				{
					XmlElement subElementSub=doc.CreateElement("BCReplace");

					attr=doc.CreateAttribute("from");
					attr.InnerText=from.ToString();
					subElementSub.Attributes.Append(attr);

					attr=doc.CreateAttribute("to");
					string to=string.Empty;
					try
					{
						to=this.BarcodeReplaceTos[i];
					}catch{}
					attr.InnerText=to.ToString();
					subElementSub.Attributes.Append(attr);
				
					subElement.AppendChild(subElementSub);
					i++;
				}
			}
			element.AppendChild(subElement);

			subElement=doc.CreateElement(cstBatch);
			attr=doc.CreateAttribute("savemode");
			attr.InnerText=SaveMode.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("fixedpages");
			attr.InnerText=FixedPages.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("concatenationcount");
			attr.InnerText=ConcatenationCount.ToString();
			subElement.Attributes.Append(attr);
			
			attr=doc.CreateAttribute("separatormarksstartofdocument");
			attr.InnerText=SeparatorMarksStartOfDocument.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("includesparatorpage");
			attr.InnerText=IncludeSeparatorPage.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("includeblankpage");
			attr.InnerText=IncludeBlankPage.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("SeparatorType");
			attr.InnerText=((int)this.SeparatorType).ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("MinBrightnessThresholdForBlankPage");
			attr.InnerText=this.MinBrightnessThresholdForBlankPage.ToString();
			subElement.Attributes.Append(attr);

			attr=doc.CreateAttribute("MaxBrightnessThresholdForBlackPage");
			attr.InnerText=this.MaxBrightnessThresholdForBlackPage.ToString();
			subElement.Attributes.Append(attr);


			attr=doc.CreateAttribute("separatorvalue");
			attr.InnerText=SeparatorValue.ToString();
			subElement.Attributes.Append(attr);
			element.AppendChild(subElement);


			return element;
		}

		//BARCODE  READER METHODS
		internal bool BarcodeEngineDllHere
		{
			get
			{
				// Any exception from the availability check counts as unavailable.
				bool barcodeEngineDllHere=false;
				try
				{
					barcodeEngineDllHere=Vallator.ToolKit.Barcode.BarcodeEngine.IsEngineAvailable();
				}
				catch
				{
					barcodeEngineDllHere=false;
				}
				return barcodeEngineDllHere  ;
			}
		}
		/// <summary>
		/// Returns null when the engine is unavailable or throws, a string for one result, and a
		/// string[] when the engine output contains the comma separator. More than one result comes
		/// from NumberOfBarcodeRequested above 1.
		/// </summary>
		internal object GetBarcode(ref Bitmap bm)
		{
			string  val=string.Empty;
			object result=null;
			if (BarcodeEngineDllHere)
			{
				try
				{
					Vallator.ToolKit.Barcode.BarcodeEngine.GetBarCode(bm,out val,
						BarCodeType,BarCodeDirection,Granularity,WhiteLines,MinLength,ErrorCheck,
						BarCodeFlags,RecognitionRectangle,NumberOfBarcodeRequested,",");
					
					//if more than one  barcode
					if(val.IndexOf(",")>-1)
					{
						string [] tabVal=val.Split(",".ToCharArray());
						
						// With several results, validation and replacement run only when
						// BarcodePattern is set. With pattern "^\d+$", "123,ABC" becomes ["123",
						// ""]. A single result always goes through ValidateAndConvertBarcode.
						if(BarcodePattern!=string.Empty)
						{
							for(int j=0;j<tabVal.Length;j++)
							{
								tabVal[j] =  this.ValidateAndConvertBarcode(tabVal[j]) ;
							}
						}
						result=tabVal;
					}
					else
					{
						result=this.ValidateAndConvertBarcode(val);
					}


				}
				catch
				{	}
			}
			TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose,
				"[FileNamer] ->" + result );
			return result;
		}
		/// <summary>
		/// A barcode rejected by the pattern comes back empty and skips the replacements. Each
		/// replacement works on the output of the previous one. From "^0+" to "" turns "00123" into
		/// "123". A missing "to" becomes empty, so its match is deleted.
		/// </summary>
		private string ValidateAndConvertBarcode(string barcode)
		{
			string result=string.Empty;
			result = this.ValidateBarcodeWithPattern(barcode);

			if(result!=string.Empty && BarcodeReplaceFroms!=null &&BarcodeReplaceFroms.GetLength(0)>0)
			{
				int i=0;
				foreach(string barcodeReplaceFrom in this.BarcodeReplaceFroms)
				{
					string barcodeReplaceTo=string.Empty;
					try{
						try
						{
							barcodeReplaceTo=this.BarcodeReplaceTos[i];
						}
						catch{}
						i++;
						// i advances before Replace, so an invalid pattern is traced and skipped
						// without shifting the from/to pairing.
						result=Regex.Replace(result,barcodeReplaceFrom,barcodeReplaceTo);
					}
					catch(Exception ex)
					{
						TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Error ,
							"[FileNamer] "+ex.Message +" (BarcodeReplace="+barcodeReplaceFrom+" -> "+
							barcodeReplaceTo +")" );
					}
				}
			}
			return result;
		}
		/// <summary>
		/// An empty pattern accepts every barcode. An invalid pattern is traced and the barcode is
		/// returned unchanged. IsMatch searches anywhere in the string, so "\d{3}" accepts
		/// "AB1234"; anchors are needed to match the whole barcode.
		/// </summary>
		private string ValidateBarcodeWithPattern(string barcode)
		{
			string result=barcode;
			if(BarcodePattern!=string.Empty)
			{
				try
				{
					Regex reg=new Regex(BarcodePattern);
					if(!reg.IsMatch(barcode))
					{
						TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Verbose,
							"[FileNamer] barcode rejected:"+barcode + " does not match "+ BarcodePattern );
						result=string.Empty;
					}
				}
				catch(Exception ex)
				{
					TraceHelper.WriteLineIf(System.Diagnostics.TraceLevel.Error ,
						"[FileNamer] "+ex.Message +" (BarcodePattern="+BarcodePattern+")" );
				}
			}
			return result;
		}
		#endregion
	}
}
