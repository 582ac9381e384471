using GARSALIX.Components.PDF4NET.Cos;

using System.Text;

namespace GARSALIX.Components.PDF4NET.Actions
{
    /// <summary>
    /// Executes a script that is written in the JavaScript programming language.
    /// </summary>
    public class PDFJavaScriptAction : PDFAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PDFJavaScriptAction"/> class.
        /// </summary>
        public PDFJavaScriptAction()
        {
            this.Dictionary.SetName("/S", "/JavaScript");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFJavaScriptAction"/> class.
        /// </summary>
        /// <param name="rawAction">A PDFDictionary that encapsulates the JavaScript action.</param>
        internal PDFJavaScriptAction(PDFDictionary rawAction) : base(rawAction)
        {  
            // /JS may be stored as a string or as a stream; it is normalized to a stream here so
            // that the Script getter can always read a DecodedStream.
            PDFCosObject cos = rawAction.GetCosObject("/JS", null);
            if (cos == null)
            {
                cos = new PDFCosObject();

                string javaScriptCode = rawAction.GetString("/JS", "");
                if (javaScriptCode != "")
                {
                    // The text is encoded as UTF-16BE with a leading byte-order mark, so the
                    // decoder can recognize it as Unicode text.
                    byte[] data = UnicodeEncoding.BigEndianUnicode.GetBytes("\uFEFF" + javaScriptCode);

                    // Payloads of 64 bytes or less are stored uncompressed. Example: with the
                    // 2-byte mark, a script of up to 31 characters stays raw.
                    if (data.Length > 64)
                    {
                        cos.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(data);

                        cos.Dictionary["/Filter"] = new PDFName("/FlateDecode");
                    }
                    else
                    {
                        cos.Stream = data;
                    }
                }
                // The conversion is marked unmodified, so loading a document alone does not count
                // as an edit.
                cos.Dictionary.Modified = false; 
                cos.Modified = false;

                rawAction.SetValue("/JS", cos);
                rawAction.Modified = false; 
            }                                                                                
        }

        /// <summary>
        /// The JavaScript code to be executed.
        /// </summary>
        public string Script
        {
            get
            {
                PDFCosObject cos = this.Dictionary.GetCosObject("/JS", null);

                // Throws if /JS is not a stream; actions loaded or created by this class always
                // have one.
                return GARSALIX.Components.PDF4NET.PDFStringHelper.BytesToText(cos.DecodedStream);
            }
            set
            {
                // A null script is stored as an empty one, which is just the byte-order mark.
                if(value == null)
                {
                    value = "";
                }

                PDFCosObject cos = this.Dictionary.GetCosObject("/JS", null);
                if (cos == null)
                {
                    cos = new PDFCosObject();
                    this.Dictionary.SetValue("/JS", cos);
                }

                byte[] data = UnicodeEncoding.BigEndianUnicode.GetBytes("\uFEFF" + value);

                // A script short enough to be stored uncompressed removes the /Filter left behind
                // by an earlier, longer script.
                if (data.Length > 64)
                {
                    cos.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(data);

                    cos.Dictionary["/Filter"] = new PDFName("/FlateDecode");
                }
                else
                {
                    cos.Stream = data;
                    cos.Dictionary.RemoveObject("/Filter");
                }
            }
        }  
    }
}
