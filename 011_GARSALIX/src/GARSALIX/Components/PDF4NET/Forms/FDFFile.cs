/*
 * Reads an FDF stream into a flat list of fields plus the path of the PDF it refers to. FromFile
 * and FromStream create the instance, record the file name and call Load. Load parses the stream,
 * takes the /FDF dictionary from the catalog, and hands its /Fields array to GetFieldsFromArray.
 * That method walks the field tree recursively, building dotted names and adding one FDFField per
 * leaf to the shared Fields collection. The recorded file name also decides whether Load closes
 * the stream: only streams that this class opened from a path are closed.
 */
using System.IO;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the Form Data Format (FDF) file. FDF file can contains form field values and associated with it PDF document.
    /// </summary>
    public class FDFFile
    {
        string filename;
        FDFFieldCollection fields;
        string pdfFileName;
        
        protected FDFFile()
        {
            filename = "";
            // The collection is created with this file as its parent, so fields added while
            // loading belong to this instance.
            fields = new FDFFieldCollection(this);
        }

        internal string FileName
        {
            get { return filename; }
            set { filename = value; }            
        }

        /// <summary>
        /// Gets collections of fields.
        /// </summary>
        public FDFFieldCollection Fields
        {
            get { return fields; }
        }

        /// <summary>
        /// Gets the path to the associated PDF document.
        /// </summary>
        public string PDFFileName
        {
            get { return pdfFileName; }
        }

        /// <summary>
        /// Creates new FDFFile instance from a file.
        /// </summary>
        /// <param name="fileName">A complete file path.</param>
        /// <returns></returns>
        public static FDFFile FromFile(string fileName)
        {
            // The file is opened read-only with FileShare.Read, so other readers can open it at
            // the same time. The non-empty name passed on lets Load close this stream once parsing
            // is done.
            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            return FromStream(fileName, stream);
        }

        /// <summary>
        /// Creates new FDFFile instance from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns></returns>
        public static FDFFile FromStream(Stream stream)
        {
            // An empty file name tells Load not to close the stream, so the caller keeps ownership
            // of it.
            return FromStream("", stream);
        }

        internal static FDFFile FromStream(string filename, Stream stream)
        {
            FDFFile file = new FDFFile();
            file.FileName = filename;

            try
            {
                file.Load(stream);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (filename != null)
                {
                    file.Close();
                }
            }

            return file;
        }

        /// <summary>
        /// Closes the FDF file.
        /// </summary>
        public void Close()
        {
        }

        void Load(Stream stream)
        {
            GARSALIX.Components.PDF4NET.Parsers.Parser reader = new GARSALIX.Components.PDF4NET.Parsers.Parser();
            reader.Parse(stream);

            // The second argument of each Get call is the value returned when the key is missing,
            // here null.
            PDFDictionary catalog = reader.DocumentCatalog.Dictionary.GetDictionary("/FDF", null);
            PDFArray fields = catalog.GetArray("/Fields", null);
            if (fields != null)
            {
                GetFieldsFromArray(fields, "", this.fields);
            }

            // /F in the /FDF dictionary names the associated PDF. It defaults to an empty string,
            // so PDFFileName is never null after a successful load.
            pdfFileName = catalog.GetString("/F", "");

            // This closes only streams that FromFile opened. For a caller's stream the name is ""
            // and the stream is left open.
            if (filename != "")
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Recursively flattens a field array into the given collection. parentName is "" at the
        /// top level, so top-level names are used as they stand. For example, a parent with /T
        /// "person" whose kid has /T "city" produces one field named "person.city". A node whose
        /// /Kids array is non-empty is treated only as a container and never becomes an FDFField
        /// itself.
        /// </summary>
        internal void GetFieldsFromArray(PDFArray array, string parentName, FDFFieldCollection fields)
        {
            for (int i = 0; i < array.Length; i++)
            {
                PDFDictionary field = array.dictItem(i);
                string name = field.GetString("/T", "");
                if (parentName != "")
                {
                    name = parentName + "." + name;
                }

                PDFArray kids = field.GetArray("/Kids", null);

                // An empty /Kids array counts as no kids, so that node is stored as a leaf field.
                bool isParentField = (kids != null) && (kids.Length != 0);
                if (isParentField)
                {
                    GetFieldsFromArray(kids, name, fields);
                }
                else
                {
                    FDFField nf = new FDFField();
                    nf.Name = name;
                    nf.Value = field.GetString("/V", "");
                    // A missing flag key yields long.MaxValue as a double, which ToFlagValue maps
                    // back to the exact long.MaxValue marker.
                    nf.Ff = ToFlagValue(field.GetDouble("/Ff", long.MaxValue));
                    nf.SetFf = ToFlagValue(field.GetDouble("/SetFf", long.MaxValue));
                    nf.ClrFf = ToFlagValue(field.GetDouble("/ClrFf", long.MaxValue));
                    nf.F = ToFlagValue(field.GetDouble("/F", long.MaxValue));
                    nf.SetF = ToFlagValue(field.GetDouble("/SetF", long.MaxValue));
                    nf.ClrF = ToFlagValue(field.GetDouble("/ClrF", long.MaxValue));
                    fields.Add(nf);
                }
            }
        }

        static long ToFlagValue(double value)
        {
            // long.MaxValue converted to double rounds up to 2^63. That is out of range for a long
            // cast, so the comparison catches it and returns the marker directly. Smaller values,
            // for example 5.0, are truncated to 5.
            return value >= long.MaxValue ? long.MaxValue : (long)value;
        }
    }
}
