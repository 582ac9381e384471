/*
 * Tokenizes a content stream and pushes each operand token onto a stack. Each operator goes to the
 * virtual OnOperator, whose default just clears the operands; subclasses override it and Pop what
 * they need. After an ID operator the inline image bytes are skipped up to EI. The constructor
 * pushes one default graphics state. The caller's shared cache and a local cache are kept for
 * subclasses. Any exception ends the walk silently.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using PDF.NET.Contents.Operators;
using GraphicState = PDF.NET.Contents.Processing.GraphicsState;

namespace PDF.NET.Contents.Processing
{
	/// <summary>
	/// Base class for content stream processors
	/// </summary>
	internal class ContentStreamProcessor : System.IDisposable
	{
		protected Stack<GraphicState> graphicStates;
		private bool disposed;
		private byte[] streamData;
		protected PDFDictionary pageResources;
		protected Hashtable sharedCache;
		protected Hashtable localCache;
		/// <summary>
		/// Operands are raw token bytes in stream order, so the top is the last operand and Pop
		/// reads them right to left.
		/// </summary>
		protected Stack operandStack;

		#region Constructor
		public ContentStreamProcessor(byte[] contentStream, 
						   PDFDictionary resources,
						   Hashtable globalCache)
		{
			pageResources = resources;
			streamData = contentStream;
			sharedCache = globalCache;
			operandStack = new Stack(8);
			localCache = new Hashtable();
			graphicStates = new Stack<GraphicState>();
			GraphicState activeGS = new GraphicState();
			graphicStates.Push(activeGS);
		}
		#endregion

		public GraphicState ActiveGraphicState
		{
			get
			{
				return graphicStates.Peek();
			}
		}

        
		#region Methods
		internal void Process()
		{
			try
			{
				int i = 0;
				// i is the read position; ExtractObjectOfType returns the token and moves i past
				// it.
				PDFTokenType type = CosParserHelper.GetNextSimpleToken(streamData, i);
				while (type != PDFTokenType.None)
				{
					byte[] token = CosParserHelper.ExtractObjectOfType(type, streamData, i, out i);
					if (type == PDFTokenType.Literal)
					{
						StreamOperator operatorCode = ContentOperatorParser.ParseOperator(token);
						object[] operands = operatorCode == StreamOperator.ID ? operandStack.ToArray() : null;
						OnOperator(operatorCode);
						if (operatorCode == StreamOperator.ID)
						{
							// The ID operator is handed the inline image dictionary on the operand
							// stack, or, where OnOperator cleared the stack, it is parsed here from
							// the operands (keys and values); its data must be skipped by hand,
							// because lexing raw image bytes as tokens would go wrong.
							PDFDictionary dict = operandStack.Count > 0 ? operandStack.Peek() as PDFDictionary : null;
							if (dict == null)
							{
								StringBuilder text = new StringBuilder("<<");
								// ToArray lists the top first, so walking backwards restores
								// stream order: tokens /W 4 /H 2 give <</W 4 /H 2 >>.
								for (int k = operands.Length - 1; k >= 0; k--)
									text.Append(Encoding.GetEncoding(28591).GetString((byte[])operands[k])).Append(' ');
								dict = (PDFDictionary)new PDFFileParser().ParseObject(Encoding.GetEncoding(28591).GetBytes(text.Append(">>").ToString()), 0, 0, false);
							}
							SkipInlineImageData(dict, streamData, ref i);
						}
					}
					else if (type != PDFTokenType.Comment)
					{
						operandStack.Push(token);
					}

					type = CosParserHelper.GetNextSimpleToken(streamData, i);
				}
			}
			catch
			{
			}
		}

		protected internal virtual void OnOperator(StreamOperator operatorCode)
		{
			operandStack.Clear();
		}

		void SkipInlineImageData(PDFDictionary imageDictionary, byte[] contentStream, ref int pos)
		{
			// /Filter is tried before the short key /F. Lower-casing plus IndexOf lets
			// /ASCII85Decode or /A85 match in any case, even inside a filter array.
			string filter = imageDictionary.GetValue("/Filter", "").ToLower();
			if (filter.Length==0)
				filter = imageDictionary.GetValue("/F", "").ToLower();

			bool isDecode85Available = (filter.IndexOf("/ascii85decode") != -1 || filter.IndexOf("/a85") != -1);

			// Skips the single white-space byte after ID and treats a CR LF pair as one.
			pos++;
			if (contentStream[pos] == 10 && contentStream[pos - 1] == 13)
				pos++;

			while (pos < contentStream.Length - 1)
			{
				// EI followed by space, CR or LF ends the data and leaves pos on the E, so the
				// main loop next reads EI as an operator. For ASCII85 data with a space before EI,
				// it ends only if the last non-white byte is > or ~; otherwise scanning goes on.
				// If no EI is found, pos stops at the last byte.
				if (contentStream[pos] == 69 && contentStream[pos + 1] == 73 && pos + 2 < contentStream.Length)
				{
					if (contentStream[pos + 2] == 32 || contentStream[pos + 2] == 13 || contentStream[pos + 2] == 10)
					{
						if (contentStream[pos - 1] == 10)
							break;
						else if (contentStream[pos - 1] == 13)
							break;
						else if (contentStream[pos - 1] == 32 && isDecode85Available)
						{
							int j = pos - 2;
							for (; CosParserHelper.IsWhiteSpace(contentStream[j]); j--) ;

							if (contentStream[j] == 0x3E)
								break;
							else if (contentStream[j] == 0x7E)
								return; //In this case it is also end, but due to - Image data characters
						}
						else
							break;
					}
				}

				pos++;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// A second call does nothing; graphicStates and sharedCache are left untouched.
		/// </summary>
		public void Dispose()
		{
			if (!disposed)
			{
				localCache.Clear();
				localCache = null;
				streamData = null;
				pageResources = null;
				operandStack.Clear();
				operandStack = null;
				disposed = true;
			}
		}

		#endregion

		#endregion
	}
}
