using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Represents a JavaScript
	/// </summary>
	public class PDFJavaScript
	{
		#region Private Fields

		/// <summary>
		/// JavaScript action object.
		/// </summary>
		private PDFCosObject m_JavaScriptObject;

		/// <summary>
		/// Java-Script name.
		/// </summary>
		private string name = null;

		#endregion

		#region Construct/Destruct

		/// <summary>
		/// Create a new JavaScript.
		/// </summary>
		public PDFJavaScript()
		{
			// An empty stream is placed under /JS so that Script can always fetch it as a COS
			// object.
			PDFCosObject javaScriptStream = new PDFCosObject();
			m_JavaScriptObject = new PDFCosObject();
			m_JavaScriptObject.Dictionary.SetName("/S", "/JavaScript");
			m_JavaScriptObject.Dictionary.SetValue("/JS", javaScriptStream);
		}

		/// <summary>
		/// Create a new JavaScript with the given script.
		/// </summary>
		public PDFJavaScript(string javaScript) : this()
		{
			Script = javaScript;
		}

		/// <summary>
		/// Wrap an existing JavaScript.
		/// </summary>
		internal PDFJavaScript(PDFCosObject javaScriptObject)
			: this()
		{
			// Determine how to treate the JavaScript component object.
			Cos.PDFObject jsEntry = javaScriptObject.Dictionary.GetValue("/JS");

			// Null js entry.
			if (jsEntry == null)
			{
				// Only contain the container needless to copy.
				jsEntry = new PDFCosObject();
				this.m_JavaScriptObject.Dictionary.SetValue("/JS", jsEntry);
				return;
			}

			// String js entry. Extract the pure js code to write to the container.
			PDFString jsStr = jsEntry as PDFString;
			if (jsStr != null)
			{
				// A string-form script is converted into a stream so that Script's getter, which
				// reads a stream, works for every entry type.
				jsEntry = new PDFCosObject();
				this.m_JavaScriptObject.Dictionary.SetValue("/JS", jsEntry);
				Script = jsStr.Value;
				return;
			}

			// Stream js entry.
			this.m_JavaScriptObject.Dictionary.SetValue("/JS", jsEntry);
		}

		#endregion

		#region Properties

		/// <summary>
		/// JavaScript action as PDF Cos Object object.
		/// </summary>
		internal PDFCosObject JavaScriptObject
		{
			get { return m_JavaScriptObject; }
		}

		/// <summary>
		/// Gets or sets the name of the JavaScript.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				// An empty name is refused because the collection uses an empty Name as the sign
				// to generate a key.
				if (String.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("Name");
				}
				name = value;
			}
		}

		/// <summary>
		/// Gets or sets the JavaScript text.
		/// </summary>
		public string Script
		{
			get
			{
				string script = "";
				PDFCosObject jsAction = m_JavaScriptObject.Dictionary.GetCosObject("/JS", null);

				// Get Java-Script stream.
				script = PDFDate.GetUtf8String(jsAction.DecodedStream);
				return script;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("Script", "script cannot be null.");
				}

				// Create the Java-Script stream.
				byte[] scriptbytes = System.Text.Encoding.BigEndianUnicode.GetBytes("\uFEFF" + value);
				PDFCosObject jsAction = m_JavaScriptObject.Dictionary.GetCosObject("/JS", null);
				// Enhance performance by compressed stream.
				if (scriptbytes.Length > 32)
				{
					scriptbytes = PDFIO.FlateEncode(scriptbytes);
					jsAction.Dictionary.SetName("/Filter", "/FlateDecode");
				}
				else
				{
					jsAction.Dictionary.RemoveObject("/Filter");
				}
				jsAction.Stream = scriptbytes;
			}
		}

		#endregion
	}
}
