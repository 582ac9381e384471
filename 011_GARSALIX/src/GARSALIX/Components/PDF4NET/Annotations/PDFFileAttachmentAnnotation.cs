/*
 * Embeds a file in a markup annotation and exposes its bytes, name, description and icon. A new
 * annotation builds a file specification under /FS whose /EF entry holds a stream object /F; that
 * stream carries /Params (size and dates) and a FlateDecode filter. Data, FileName, Description
 * and Save all walk that chain. Writes to Data compress the bytes and refresh /Params, while reads
 * decode the bytes with whatever /Filter the stream declares. The icon is kept as a name in /Name,
 * read back either as an enum member or as a raw name, and reset to /PushPin when a custom
 * appearance is cleared.
 */
using System;
using System.IO;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDFFileAttachmentAnnotation : PDFBaseMarkupAnnotation
    {
        #region Constructors

        public PDFFileAttachmentAnnotation()
            : base()
        {
            // A fresh attachment declares /Size 0 until Data is set.
            Cos.PDFDictionary paramDictionary = new Cos.PDFDictionary();
            paramDictionary.SetDate("/CreationDate", DateTime.Now);
            paramDictionary.SetDate("/ModDate", DateTime.Now);
            paramDictionary.SetInt("/Size", 0);

            Cos.PDFDictionary efResource = new Cos.PDFDictionary();
            efResource.SetDictionary("/Params", paramDictionary);
            // The filter is declared up front so the Data getter decodes with FlateDecode, which
            // matches what the Data setter writes.
            efResource.SetName("/Filter", "/FlateDecode");
            Cos.PDFCosObject fCosObject = new Cos.PDFCosObject(efResource);

            Cos.PDFDictionary efDictionary = new Cos.PDFDictionary();
            efDictionary.SetValue("/F", fCosObject);

            Cos.PDFDictionary fsResource = new Cos.PDFDictionary();
            fsResource.SetName("/Type", "/Filespec");
            fsResource.SetDictionary("/EF", efDictionary);

            RawAnnotation.SetName("/Subtype", "/FileAttachment");
            RawAnnotation.SetName("/Name", "/PushPin");
            RawAnnotation.SetDictionary("/FS", fsResource);

            annotationType = PDFAnnotationType.FileAttachment;
            UpdateAppearance();
        }

        public PDFFileAttachmentAnnotation(String author, String contents)
            : this()
        {
            Author = author;
            Contents = contents;
        }

        internal PDFFileAttachmentAnnotation(Cos.PDFCosObject rawAnnotation)
            : base(rawAnnotation)
        {
            annotationType = PDFAnnotationType.FileAttachment;
        }

        #endregion

        public PDFFileAttachmentAnnotationIcon Icon
        {
            get
            {
                PDFFileAttachmentAnnotationIcon icon = PDFFileAttachmentAnnotationIcon.Custom;
                // Names are stored with a leading slash, which is stripped before a
                // case-insensitive parse. A missing name, or one that matches no enum member,
                // leaves the result as Custom.
                String name = (String)RawAnnotation.GetValue("/Name", "");
                if (name.Length > 0)
                {
                    name = name.Substring(1);
                    try
                    {
                        icon = (PDFFileAttachmentAnnotationIcon)Enum.Parse(typeof(PDFFileAttachmentAnnotationIcon),
                            name, true);
                    }
                    catch
                    {
                    }
                }
                return icon;
            }
            set
            {
                if (value != Icon)
                {
                    RawAnnotation.SetName("/Name", "/" + value);
                    // Selecting Custom writes /Custom but leaves the current appearance in place.
                    if (value != PDFFileAttachmentAnnotationIcon.Custom)
                    {
                        UpdateAppearance();
                    }
                }
            }
        }

        public String IconName
        {
            get
            {
                // Without /Name this returns Custom. Stored names are name-escaped, so they are
                // unescaped after the slash is dropped.
                string name = RawAnnotation.GetValue("/Name", "/Custom").Substring(1);
                return GARSALIX.Components.PDF4NET.PDFIO.UnescapeName(name);
            }
            set
            {
                if (value == null || value == "")
                    throw new ArgumentNullException("IconName cannot be null or empty.");

                if (value != IconName)
                {
                    // The known-name check uses the file attachment icon enum; other names are
                    // stored name-encoded and keep the current appearance.
                    if (Enum.IsDefined(typeof(PDFFileAttachmentAnnotationIcon), value) && value != "Custom")
                    {
                        // Enum.IsDefined matches names case-sensitively, so a different
                        // capitalisation of a member name goes to the escaped branch like any
                        // unknown name.
                        RawAnnotation.SetName("/Name", "/" + value);
                        UpdateAppearance();
                    }
                    else
                    {
                        RawAnnotation.SetName("/Name", "/" + GARSALIX.Components.PDF4NET.PDFIO.EscapeName(value));
                    }
                }
            }
        }

        public override PDFAnnotationAppearance Appearance
        {
            get
            {
                return base.Appearance;
            }
            set
            {
                if (Appearance != value)
                {
                    base.Appearance = value;
                    // Once the custom appearance is removed, the icon name is reset to /PushPin,
                    // so the annotation again names a standard icon.
                    if (base.Appearance == null)
                    {
                        RawAnnotation.SetName("/Name", "/PushPin");
                    }
                }
            }
        }


        public byte[] Data
        {
            get
            {
                byte[] data = null;

                // Each link of /FS, /EF and /F is optional here; a break anywhere yields null
                // rather than an empty array.
                Cos.PDFDictionary fs = RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);
                if (fs != null)
                {
                    Cos.PDFDictionary ef = fs.GetValue("/EF", (Cos.PDFDictionary)null);
                    if (ef != null)
                    {
                        Cos.PDFCosObject f = ef.GetValue("/F", (Cos.PDFCosObject)null);
                        if (f != null)
                        {
                            // The stream is decoded with the filter it declares, which the setter
                            // always sets to FlateDecode.
                            string filter = (String)f.Dictionary.GetValue("/Filter", "");
                            data = GARSALIX.Components.PDF4NET.PDFIO.DecodeFilters(f.Stream, filter);
                        }
                    }
                }

                return data;
            }
            set
            {
                // The setter expects /FS to exist, as the public constructor creates it; /EF and
                // /F are created when missing.
                Cos.PDFDictionary fs = (Cos.PDFDictionary)RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);

                Cos.PDFDictionary ef = (Cos.PDFDictionary)fs.GetValue("/EF", (Cos.PDFDictionary)null);
                if (ef == null)
                {
                    ef = new Cos.PDFDictionary();
                    fs.SetDictionary("/EF", ef);
                }

                Cos.PDFCosObject f = (Cos.PDFCosObject)ef.GetValue("/F", (Cos.PDFCosObject)null);
                if (f == null)
                {
                    Cos.PDFDictionary fDic = new Cos.PDFDictionary();
                    fDic.SetName("/Filter", "/FlateDecode");
                    f = new Cos.PDFCosObject(fDic);
                    ef.SetValue("/F", f);
                }

                // /Filter is rewritten after compressing, so a stream that previously declared
                // another filter still decodes correctly through the getter.
                f.Stream = GARSALIX.Components.PDF4NET.PDFIO.FlateEncode(value);
                f.Dictionary.SetName("/Filter", "/FlateDecode");

                Cos.PDFDictionary paramDic = (Cos.PDFDictionary)f.Dictionary.GetValue("/Params", (Cos.PDFDictionary)null);
                if (paramDic == null)
                {
                    paramDic = new Cos.PDFDictionary();
                    f.Dictionary.SetDictionary("/Params", paramDic);
                }
                // /Size records the uncompressed length. For example, 10,000 input bytes give
                // /Size 10000, whatever the length of the compressed stream.
                paramDic.SetInt("/Size", value.Length);
                paramDic.SetDate("/CreationDate", DateTime.Now);
                paramDic.SetDate("/ModDate", DateTime.Now);
            }
        }

        public String FileName
        {
            get
            {
                Cos.PDFDictionary fs = (Cos.PDFDictionary)RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);
                return (String)fs.GetValue("/F", "");
            }
            set
            {
                if (value != FileName)
                {
                    Cos.PDFDictionary fs = (Cos.PDFDictionary)RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);
                    fs.SetString("/F", value);
                }
            }
        }

        public Int32 Size
        {
            get
            {
                // Computed by decoding Data rather than read from /Params /Size, so each call
                // decompresses the stream.
                return Data.Length;
            }
        }

        public String Description
        {
            get
            {
                Cos.PDFDictionary fs = (Cos.PDFDictionary)RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);
                return (String)fs.GetValue("/Desc", "");
            }
            set
            {
                if (value != Description)
                {
                    Cos.PDFDictionary fs = (Cos.PDFDictionary)RawAnnotation.GetValue("/FS", (Cos.PDFDictionary)null);
                    fs.SetString("/Desc", value);
                }
            }
        }

        public void Save(String fileName)
        {
            // FileMode.Create truncates an existing file. The bytes written are the decoded
            // attachment, not the compressed stream.
            FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
            Save(stream);
            stream.Flush();
            stream.Close();
        }

        public void Save(Stream stream)
        {
            byte[] bytes = Data;
            // The caller keeps ownership of the stream; it is written to but not flushed or closed
            // here.
            stream.Write(bytes, 0, bytes.Length);
        }

        internal override void OnMove(double deltaX, double deltaY)
        {
            // Only a custom appearance is resized to the annotation rectangle; the standard
            // appearance is not touched here.
            if (!isStandardAppearance
                && Appearance != null)
            {
                Appearance.Width = PDFRectangle.Width;
                Appearance.Height = PDFRectangle.Height;
            }
        }

    }
}
