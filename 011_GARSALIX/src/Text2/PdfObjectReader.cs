namespace Text2 {
	using System;
	using System.Text;
	using System.IO;


	/// <summary>
	/// This class encapsulates work with the PDF file
	/// </summary>
	internal class PdfObjectReader
	{
		/// <summary>PDF objects body</summary>
		protected System.Text.StringBuilder buffer;

		/// <summary>Number of the object</summary>
		protected int objectNumber;

		/// <summary>Start position of the object</summary>
		protected int offset;

		protected int generation;

		private string filterName;
		
		/// <summary>
		/// Initializes object
		/// </summary>
		internal PdfObjectReader()
		{
			this.buffer = new StringBuilder();
		}

		/// <summary>
		/// Gets or sets object body
		/// </summary>
		public StringBuilder ObjectBody
		{
			get
			{
				return this.buffer;
			}
			set
			{
				this.buffer = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of the object
		/// </summary>
		public int ObjectNumber
		{
			get
			{
				return this.objectNumber;
			}
			set
			{
				this.objectNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets positions of start of the object
		/// </summary>
		internal int StartPosition
		{
			get
			{
				return this.offset;
			}
			set
			{
				if(value > this.offset)
				{
					this.offset = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the generation value of the object
		/// </summary>
		public int Generation
		{
			get
			{
				return this.generation;
			}
			set
			{
				this.generation = value;
			}
		}

		/// <summary>
		/// Get or sets name of the filter
		/// </summary>
		public string FilterName
		{
			get
			{
				return this.filterName;
			}
			set
			{
				this.filterName = value;
			}
		}

		/// <summary>
		/// Read the PDF Object from the PDF file
		/// </summary>
		/// <param name="pdfReader">Reader to the opened PDF file</param>
		/// <param name="dictionaryOnly">True - to read only Dictionary to the 'stream'
		/// key, False - to read all object with 'stream' keyword and the data</param>
		public void ReadObject(BinaryReader pdfReader, bool dictionaryOnly)
		{
			pdfReader.BaseStream.Seek(this.offset, SeekOrigin.Begin);

			byte[] buffer = new byte[1024];
			int index;
			int i;
			string subString;
			do
			{
				for(index=0; index<buffer.Length; index++)
				{
					buffer[index] = pdfReader.ReadByte();
					if(buffer[index]==13 || 
						buffer[index] == 10)
					{
						for(i=pdfReader.PeekChar(); i==10 || i==13; i=pdfReader.PeekChar())
						{
							pdfReader.ReadByte();
						}
						break;
					}
				}
				subString = Encoding.ASCII.GetString(buffer, 0, index);
				this.buffer.Append(subString);
				this.buffer.Append("\n");
			} while(!subString.StartsWith("endobj"));
		}
		
		/// <summary>
		/// Read object data from the PDF file
		/// </summary>
		/// <param name="pdfReader">PDF file</param>
		/// <returns>Object data</returns>
		public byte[] ReadObjectData(BinaryReader pdfReader)
		{
			return ReadRawObject(pdfReader, false);
		}

		/// <summary>
		/// Read object data from the PDF file
		/// </summary>
		/// <param name="pdfReader">PDF file</param>
		/// <param name="dictionaryOnly">True - to read only object dictionary,
		/// False - to read all object</param>
		/// <returns>Object data</returns>
		public byte[] ReadRawObject(BinaryReader pdfReader, bool dictionaryOnly)
		{
			pdfReader.BaseStream.Seek(this.offset, SeekOrigin.Begin);

			MemoryStream objectStream=new MemoryStream();
			byte[] objectData;
			int objectDataLength;
			byte currentByte;
			byte[] endobjMarker;
			int endobjMarkerAppendIndex;
			int endobjMarkerCheckIndex;
			string endobjString;
			
			if(!dictionaryOnly)
			{
				currentByte = 0xFF;
				endobjMarker = new byte[7]; //Length of word 'endobj'
				endobjMarkerAppendIndex = 0;
				try
				{
					while(true)
					{
						currentByte = pdfReader.ReadByte();
						objectStream.WriteByte(currentByte);
						if(endobjMarkerAppendIndex == endobjMarker.Length)
						{
							endobjMarkerAppendIndex--;
							for(endobjMarkerCheckIndex=1; endobjMarkerCheckIndex < endobjMarker.Length; endobjMarkerCheckIndex++)
							{
								endobjMarker[endobjMarkerCheckIndex-1] = endobjMarker[endobjMarkerCheckIndex];
							}
						}
						endobjMarker[endobjMarkerAppendIndex] = currentByte;
						endobjMarkerAppendIndex++;

						endobjString = Encoding.ASCII.GetString(endobjMarker).Trim();
						//Check if we reach endobj. 
						//If yes, check if it really endobj or some usual text
						if(endobjString.ToLower().EndsWith("endobj"))
						{
							if(PdfStringWriter.IsWhitespace(endobjMarker[0]) ||
								PdfStringWriter.IsDelimiter(endobjMarker[0]))
							{
								break;
							}
						}
					}
				}
				catch(Exception exc)
				{
					objectData = objectStream.ToArray();
					objectDataLength = objectData.Length>512 ? 512 : objectData.Length;
					throw new GARSALIX.Components.PDF4NET.PDFParserException("Can not read object from file. Exception: " + exc.Message +
						"\r\nObject data: "+Encoding.ASCII.GetString(objectStream.ToArray(), 0, objectDataLength));
				}
			}
			else
			{
				//Read only dictionary 
				currentByte = 0xFF;
				byte[] dictionaryMarker = new byte[2];
				int dictionaryCounter = 0;
				int dictionaryMarkerIndex = 0;
				bool hexString = false;
				try
				{
					while(true)
					{
						currentByte = pdfReader.ReadByte();
						objectStream.WriteByte(currentByte);
						if(dictionaryMarkerIndex==dictionaryMarker.Length)
						{
							dictionaryMarkerIndex--;
							dictionaryMarker[0] = dictionaryMarker[1];
						}
						dictionaryMarker[dictionaryMarkerIndex] = currentByte;
						dictionaryMarkerIndex++;

						//A lone '<' opens a hex string: its closing '>' does not start a marker ('<ab>>>' closes one dictionary)
						if(dictionaryMarker[0]==0x3C && currentByte!=0x3C)
						{
							hexString = true;
						}
						if(hexString && PdfStringWriter.IsDelimiter(currentByte))
						{
							hexString = false;
							if(currentByte==0x3E)
							{
								dictionaryMarker[1] = 0;
							}
						}
						string dictionaryString = Encoding.ASCII.GetString(dictionaryMarker);
						//A counted marker's bytes do not start the next one ('>>>>' is two markers)
						if(dictionaryString == "<<")
						{
							dictionaryCounter++;
							dictionaryMarker[1] = 0;
						}
						if(dictionaryString == ">>")
						{
							dictionaryCounter--;
							if(dictionaryCounter==0)
							{
								break;
							}
							dictionaryMarker[1] = 0;
						}
					}
				}
				catch(Exception exc)
				{
					objectData = objectStream.ToArray();
					objectDataLength = objectData.Length>512 ? 512 : objectData.Length;
					throw new GARSALIX.Components.PDF4NET.PDFParserException("Can not read object from file. Exception: " + exc.Message +
						"\r\nObject data: "+Encoding.ASCII.GetString(objectStream.ToArray(), 0, objectDataLength));
				}
			}

			return objectStream.ToArray();
		}

		/// <summary>
		/// Gets object content from array of bytes
		/// </summary>
		/// <param name="objectData">Object bytes</param>
		/// <returns>Content of the object</returns>
		public static byte[] GetObjectContent(byte[] objectData)
		{
			int objStart = 0;
			int objEnd = 0;
			//Find start of the object
			for(int i=0; i<objectData.Length-3; i++)
			{
				if(objectData[i]=='o' &&
					objectData[i+1]=='b' &&
					objectData[i+2]=='j')
				{
					objStart = i + 3;
					break;
				}
			}

			objEnd = objectData.Length - 8;	//endobj
			byte[] returnValue = new byte[objEnd - objStart + 1];
			Array.Copy(objectData, objStart, returnValue, 0, objEnd-objStart+1);
			return returnValue;
		}

		/// <summary>
		/// Gets object dictionary from array of bytes
		/// </summary>
		/// <param name="objectData">Object bytes</param>
		/// <returns>Object dictionary</returns>
		public static byte[] GetDictionaryArray(byte[] objectData)
		{
			int openMarkersCounter = 0;
			int dictStart = 0;
			int dictEnd = 0;

			for(int i=0; i<objectData.Length-1; i++)
			{
				//A lone '<' opens a hex string: its closing '>' is no marker ('<ab>>>' closes one dictionary)
				if(objectData[i]==0x3C && objectData[i+1]!=0x3C)
				{
					for(i++; i<objectData.Length-1 && !PdfStringWriter.IsDelimiter(objectData[i]); i++)
					{
					}
					if(objectData[i]!=0x3E)
					{
						i--;	//a delimiter that closes no hex string is read as usual
					}
					continue;
				}
				// '<'
				if(objectData[i]==0x3C && objectData[i+1]==0x3C)
				{
					if(openMarkersCounter==0)
					{
						dictStart = i;
					}
					openMarkersCounter++;				
					i++;	//a marker's second byte does not start the next one ('>>>>' is two markers)
				}
				// '>'
				if(objectData[i]==0x3E && objectData[i+1]==0x3E)
				{
					openMarkersCounter--;
					if(openMarkersCounter==0)
					{
						dictEnd = i+1;
						break;
					}
					i++;
				}
			}
			if(dictEnd==0)
				return null;

			byte[] returnValue = new byte[dictEnd - dictStart + 1];
			Array.Copy(objectData, dictStart, returnValue, 0, dictEnd-dictStart+1);
			return returnValue;
		}

		/// <summary>
		/// Gets object stream from array of bytes
		/// </summary>
		/// <param name="objectData">Object bytes</param>
		/// <param name="streamLength">Length of the stream</param>
		/// <returns>Object stream</returns>
		public static byte[] GetStreamArray(byte[] objectData, int streamLength)
		{
			int pos=1;
			int streamStart=0;
			for(; pos < objectData.Length-8; pos++)
			{
				//'stream'
				if(objectData[pos]=='s' &&
					objectData[pos+1]=='t' &&
					objectData[pos+2]=='r' &&
					objectData[pos+3]=='e' &&
					objectData[pos+4]=='a' &&
					objectData[pos+5]=='m')
				{
					if(PdfStringWriter.IsDelimiter(objectData[pos-1]) ||
						PdfStringWriter.IsWhitespace(objectData[pos-1]))
					{
						streamStart = pos+6;
						if(objectData[streamStart]==0x0A)
						{
							streamStart++;
						}
						else if(objectData[streamStart]==0x0D)
						{
							streamStart++;
							if(objectData[streamStart]==0x0A)
							{
								streamStart++;
							}
						}
						if(streamLength < 0 || streamLength > objectData.Length - streamStart)
						{
							throw new GARSALIX.Components.PDF4NET.PDFParserException(string.Format("Invalid stream length: {0}; available data: {1}",
								streamLength, objectData.Length - streamStart));
						}
						byte[] returnValue = new byte[streamLength];
						Array.Copy(objectData, streamStart, returnValue, 0, streamLength);
						return returnValue;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Gets Hashtable object with dictionary keys and values
		/// </summary>
		/// <param name="dictionary">Array of bytes stored to dictionary</param>
		/// <returns>Hashtable object with dictionary keys and values</returns>
		public static System.Collections.Hashtable ParseDictionary(byte[] dictionary)
		{
			System.Collections.Hashtable returnValue = new System.Collections.Hashtable(
				8,
				new System.Collections.CaseInsensitiveHashCodeProvider(System.Globalization.CultureInfo.InvariantCulture),
				new System.Collections.CaseInsensitiveComparer(System.Globalization.CultureInfo.InvariantCulture));
			int pos=0;
			StringBuilder dictionaryKey = new StringBuilder();
			while(pos<dictionary.Length)
			{
				//Here key name begins
				if(dictionary[pos]=='/')
				{
					dictionaryKey.Append((char)dictionary[pos]);
					pos++;
					while(!PdfStringWriter.IsWhitespace(dictionary[pos]) &&
						!PdfStringWriter.IsDelimiter(dictionary[pos]))
					{
						dictionaryKey.Append((char)dictionary[pos]);
						pos++;
					}
					while(PdfStringWriter.IsWhitespace(dictionary[pos]))
					{
						pos++;
					}
					switch(dictionary[pos])
					{
						case (byte)'n':
						case (byte)'N':
							//Key value 'null'
							dictionaryKey.Remove(0,dictionaryKey.Length);
							continue;
						case(byte)'/':
							//Key value is name
							int start=pos;
							pos++;
							while(!PdfStringWriter.IsWhitespace(dictionary[pos]) &&
								!PdfStringWriter.IsDelimiter(dictionary[pos]))
							{
								pos++;
							}
							int end = pos;

							byte[] newName = new byte[end-start];
							Array.Copy(dictionary, start, newName, 0, end-start);
							returnValue[dictionaryKey.ToString()]=newName;
							dictionaryKey.Remove(0,dictionaryKey.Length);
							continue;
						case (byte)'[':
							//Key type is array. Get all array from the dictionary
							int arrayStart = pos;
							int arrayEnd = pos;
							int openMarkersCounter = 0;
							for(; pos<dictionary.Length; pos++)
							{
								if(dictionary[pos]=='[')
								{
									openMarkersCounter++;
								}
								if(dictionary[pos]==']')
								{
									openMarkersCounter--;
									if(openMarkersCounter==0)
									{
										arrayEnd = pos;
										break;
									}
								}	
							}
							
							byte[] arrayData = new byte[arrayEnd - arrayStart+1];
							Array.Copy(dictionary, arrayStart, arrayData, 0, arrayEnd-arrayStart+1);

							for(int i=0; i<arrayData.Length; i++)
							{
								if(arrayData[i]==13 || arrayData[i]==10)
								{
									arrayData[i] = 32;
								}
							}

							returnValue[dictionaryKey.ToString()]=arrayData;
							dictionaryKey.Remove(0,dictionaryKey.Length);
							continue;
						case (byte)'(':
							{
								//Key type is string value
								int start1=pos;
								int end1=pos;
								int openParentheses = 0;
								for(; pos < dictionary.Length; pos++)
								{
									// '(' or ')': unescaped ones nest, the string ends at the one that closes the first
									if(dictionary[pos]==0x28 || dictionary[pos]==0x29)
									{
										if((dictionary[pos-1]!=0x5C) || //'\'
											(dictionary[pos-1]==0x5C && dictionary[pos-2]==0x5C)) //'\\'
										{
											openParentheses += dictionary[pos]==0x28 ? 1 : -1;
											if(openParentheses==0)
											{
												end1=pos;
												break;
											}
										}
									}
								}

								byte[] keyValue = new byte[end1-start1+1];
								Array.Copy(dictionary, start1, keyValue, 0, end1-start1+1);
								returnValue[dictionaryKey.ToString()]=keyValue;
								dictionaryKey.Remove(0,dictionaryKey.Length);
								continue;
							}
						case (byte)'<':
							{
								//Key value type may be a hex string or a dictionary
								int start2=pos;
								int end2=pos;
								int openMarkersCounter2 = 0;
								//Key type is string
								if(dictionary[(pos+1)]!=0x3C)
								{
									for(; pos < dictionary.Length; pos++)
									{
										// '>'
										if(dictionary[pos]==0x3E)
										{
											end2=pos;
											break;
										}
									}
								}
								else
								{
									//Key value type is dictionary
									while(pos<dictionary.Length)
									{
										//A lone '<' opens a hex string: its closing '>' is no marker ('<ab>>>' closes one dictionary)
										if(dictionary[pos]==0x3C && dictionary[pos+1]!=0x3C)
										{
											for(pos++; pos<dictionary.Length-1 && !PdfStringWriter.IsDelimiter(dictionary[pos]); pos++)
											{
											}
											if(dictionary[pos]==0x3E)
											{
												pos++;	//past the hex string; a delimiter that closes none is read as usual
											}
											continue;
										}
										// '<'
										if(dictionary[pos]==0x3C && dictionary[pos+1]==0x3C)
										{
											openMarkersCounter2++;				
											pos++;	//a marker's second byte does not start the next one ('>>>>' is two markers)
										}
										// '>'
										if(dictionary[pos]==0x3E && dictionary[pos+1]==0x3E)
										{
											openMarkersCounter2--;
											if(openMarkersCounter2==0)
											{
												end2=pos+1;
												break;
											}
											pos++;
										}
										pos++;
									}
								}
	
								byte[] keyValue1 = new byte[end2-start2+1];
								Array.Copy(dictionary, start2, keyValue1, 0, end2-start2+1);
								returnValue[dictionaryKey.ToString()]=keyValue1;
								dictionaryKey.Remove(0,dictionaryKey.Length);
							}
							continue;
						case (byte)'-':
						case (byte)'0':
						case (byte)'1':
						case (byte)'2':
						case (byte)'3':
						case (byte)'4':
						case (byte)'5':
						case (byte)'6':
						case (byte)'7':
						case (byte)'8':
						case (byte)'9':
							{	//Number
								int numberStart = pos;
								int numberEnd = pos;
								for(; pos<dictionary.Length; pos++)
								{
									//'R'
									if(dictionary[pos]==0x52 || dictionary[pos]==0x72)
									{
										numberEnd = pos;
										break;
									}
									if(dictionary[pos]==0x2F)
									{
										numberEnd = pos - 1;
										pos--;
										break;
									}
									//']'
									if(dictionary[pos]==0x5D)
									{
										numberEnd = pos - 1;
										break;
									}
									//'>'
									if(dictionary[pos]==0x3E)
									{
										numberEnd = pos - 1;
										break;
									}
								}
								byte[] numberValue = new byte[numberEnd-numberStart+1];
								Array.Copy(dictionary, numberStart, numberValue, 0, numberEnd-numberStart+1);
								returnValue[dictionaryKey.ToString()]=numberValue;
								dictionaryKey.Remove(0,dictionaryKey.Length);
							}
							continue;
						case (byte)'T':
						case (byte)'t':
						case (byte)'F':
						case (byte)'f':
							{
								int boolStart = pos;
								int boolEnd = pos;
								if(dictionary[pos]==0x74 || dictionary[pos]==0x54)
								{
									//true
									boolEnd = pos+3;
									pos+=4;
								}
								if(dictionary[pos]==0x66 || dictionary[pos]==0x46)
								{
									//false
									boolEnd = pos+4;
									pos+=5;
								}
								byte[] boolValue = new byte[boolEnd-boolStart+1];
								Array.Copy(dictionary, boolStart, boolValue, 0, boolEnd-boolStart+1);
								returnValue[dictionaryKey.ToString()]=boolValue;
								dictionaryKey.Remove(0,dictionaryKey.Length);
							}
							continue;
						default:
							throw new GARSALIX.Components.PDF4NET.PDFParserException(string.Format("Unknown key value. Key name: {0}; Key value start: {1}",
								dictionaryKey.ToString(), (char)dictionary[pos]));
					}
				}
				pos++;
			}
			
			return returnValue;
		}

		/// <summary>
		/// Gets string value from the dictionary with applying default value
		/// </summary>
		/// <param name="dictionary">Dictionary</param>
		/// <param name="keyName">Key name</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns>String value from the dictionary</returns>
		public static string GetStringValue(System.Collections.Hashtable dictionary, string keyName, string defaultValue)
		{
			byte[] dictValue = (byte[])dictionary[keyName];
			if(dictValue!=null)
			{
				return Encoding.ASCII.GetString(dictValue);
			}
			return defaultValue;
		}

		/// <summary>
		/// Gets integer value from the dictionary with applying default value
		/// </summary>
		/// <param name="dictionary">Dictionary</param>
		/// <param name="keyName">Key name</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns>Integer value from the dictionary</returns>
		public static int GetIntValue(System.Collections.Hashtable dictionary, string keyName, int defaultValue)
		{
			byte[] dictValue = (byte[])dictionary[keyName];
			if(dictValue!=null)
			{
				return Int32.Parse(Encoding.ASCII.GetString(dictValue));
			}
			return defaultValue;
		}

		/// <summary>
		/// Gets float value from the dictionary with applying default value
		/// </summary>
		/// <param name="dictionary">Dictionary</param>
		/// <param name="keyName">Key name</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns>Float value from the dictionary</returns>
		public static float GetFloatValue(System.Collections.Hashtable dictionary, string keyName, float defaultValue)
		{
			byte[] dictValue = (byte[])dictionary[keyName];
			if(dictValue!=null)
			{
				return (float)Single.Parse(Encoding.ASCII.GetString(dictValue), System.Globalization.CultureInfo.InvariantCulture);
			}
			return defaultValue;
		}

		/// <summary>
		/// Gets imported object from the container with indirect reference
		/// </summary>
		/// <param name="indirectReference">Indirect reference</param>
		/// <param name="pdfObjects">Container with objects</param>
		/// <returns>Imported object</returns>
		public static GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject GetImportedObject(byte[] indirectReference, System.Collections.Hashtable pdfObjects)
		{
			//If indirectReference is not an indirect reference exit from the function
			if(!PdfStringWriter.IsIndirectReference(indirectReference))
				return null;

			string dictionaryValueSubString = Encoding.ASCII.GetString(indirectReference);
			PdfObjects.DictionaryValue dictionaryValueObj = new PdfObjects.DictionaryValue(dictionaryValueSubString);
			int objectNumber = Int32.Parse(dictionaryValueObj.KeyName);

			object[] objectParams = (object[])pdfObjects[objectNumber.ToString()];
			GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject returnValue = (GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject)objectParams[2];

			return returnValue;
		}

		/// <summary>
		/// Sets value of the indirect reference
		/// </summary>
		/// <param name="indirectReference">Indirect reference to object</param>
		/// <param name="pdfObjects">Container with objects</param>
		/// <param name="importedObject">Imported object</param>
		public static void SetImportedObject(byte[] indirectReference, System.Collections.Hashtable pdfObjects, GARSALIX.Components.PDF4NET.PDFFile.PDFImportedObject importedObject)
		{
			if(PdfStringWriter.IsIndirectReference(indirectReference))
			{
				string dictionaryValueSubString = Encoding.ASCII.GetString(indirectReference);
				PdfObjects.DictionaryValue dictionaryValueObj = new PdfObjects.DictionaryValue(dictionaryValueSubString);
				int objectNumber = Int32.Parse(dictionaryValueObj.KeyName);

				object[] objectParams = (object[])pdfObjects[objectNumber.ToString()];
				objectParams[2] = importedObject;
			}
		}

		/// <summary>
		/// Gets dictionary for the PDF object
		/// </summary>
		/// <param name="objectData">PDF object</param>
		/// <param name="pdfObjects">Container with objects from the document</param>
		/// <param name="pdfReader">Reader of the document</param>
		/// <returns>Dictionary</returns>
		public static System.Collections.Hashtable GetObjectDictionary(byte[] objectData, System.Collections.Hashtable pdfObjects, BinaryReader pdfReader)
		{
			if(objectData==null || objectData.Length==0)
			{
				return new System.Collections.Hashtable();
			}
			int index=objectData.Length-1;
			for(; index >= 0; index--)
			{
				if(!PdfStringWriter.IsWhitespace(objectData[index]))
				{
					//'r'=0x72, 'R'=0x52
					if(objectData[index]==0x52 || objectData[index]==0x72)
					{
						//It is indirect reference. Get object string, and of it the dictionary only (not a stream's bytes)
						objectData = ResolveReference(objectData, pdfObjects, pdfReader);
						objectData = GetDictionaryArray(objectData) ?? objectData;
					}
					break;
				}
			}
			return ParseDictionary(objectData);
		}

		/// <summary>
		/// Gets object body from the indirect reference
		/// </summary>
		/// <param name="indirectReference">Indirect reference</param>
		/// <param name="pdfObjects">Container with objects</param>
		/// <param name="pdfReader">Document reader</param>
		/// <returns>Object body</returns>
		public static byte[] ResolveReference(byte[] indirectReference, System.Collections.Hashtable pdfObjects, BinaryReader pdfReader)
		{
			string dictionaryValueSubString = Encoding.ASCII.GetString(indirectReference);
			PdfObjects.DictionaryValue dictionaryValueObj = new PdfObjects.DictionaryValue(dictionaryValueSubString);
			int objectNumber = Int32.Parse(dictionaryValueObj.KeyName);

			object[] objectParams = (object[])pdfObjects[objectNumber.ToString()];

			PdfObjectReader pdfObject = new PdfObjectReader();
			pdfObject.ObjectNumber = objectNumber;
			pdfObject.StartPosition = (int)objectParams[0];
			pdfObject.Generation = (int)objectParams[1];
			byte[] newData = pdfObject.ReadObjectData(pdfReader);

			return newData;
		}
	}
}
