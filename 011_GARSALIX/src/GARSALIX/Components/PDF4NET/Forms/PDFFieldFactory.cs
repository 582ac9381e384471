using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Builds the field objects of a loaded form from their dictionaries.
    /// </summary>
    internal static class PDFFieldFactory
    {
        // Button and choice flags of /Ff that choose the field class.
        private const int RadioFlag = 1 << 15;
        private const int PushButtonFlag = 1 << 16;
        private const int ComboFlag = 1 << 17;

        /// <summary>
        /// Returns the terminal field that owns a widget annotation: the annotation itself when it is
        /// merged with its field (it carries /T or /FT), else its /Parent; null for a widget without a field.
        /// </summary>
        internal static PDFCosObject GetPDFField(PDFCosObject annotationObject)
        {
            PDFDictionary dictionary = annotationObject.Dictionary;
            if (dictionary["/T"] != null || dictionary["/FT"] != null)
            {
                return annotationObject;
            }
            return dictionary.GetCosObject("/Parent", null);
        }

        /// <summary>
        /// Creates the field object of the class that matches the (inherited) /FT and /Ff entries of
        /// <paramref name="fieldObject"/>, with its widgets.
        /// </summary>
        internal static PDFField GetPDFField(PDFCosObject fieldObject, bool isPageExtraction)
        {
            string fieldType = GetInheritedValue(fieldObject, "/FT") as string;
            object flagsValue = GetInheritedValue(fieldObject, "/Ff");
            int flags = flagsValue != null ? (int)flagsValue : 0;
            string name = GetFullName(fieldObject);

            PDFField field;
            switch (fieldType)
            {
                case "/Tx":
                    field = new PDFTextBoxField(name, fieldObject, isPageExtraction);
                    break;
                case "/Btn":
                    if ((flags & PushButtonFlag) != 0)
                    {
                        field = new PDFPushButtonField(name, fieldObject, isPageExtraction);
                    }
                    else if ((flags & RadioFlag) != 0)
                    {
                        field = new PDFRadioButtonListField(name, fieldObject, isPageExtraction);
                    }
                    else
                    {
                        field = new PDFCheckBoxField(name, fieldObject, isPageExtraction);
                    }
                    break;
                case "/Ch":
                    if ((flags & ComboFlag) != 0)
                    {
                        field = new PDFDropDownListField(name, fieldObject, isPageExtraction);
                    }
                    else
                    {
                        field = new PDFListBoxField(name, fieldObject, isPageExtraction);
                    }
                    break;
                case "/Sig":
                    field = new PDFSignatureField(name, fieldObject, isPageExtraction);
                    break;
                default:
                    // A field of no known type keeps its dictionary and widgets as they are.
                    field = new PDFField(name);
                    field.FieldObject = fieldObject;
                    field.EnumWidgets();
                    break;
            }
            return field;
        }

        /// <summary>
        /// Adds a field for every terminal field below the given /Fields (or /Kids) array.
        /// </summary>
        internal static void ParseFields(this PDFArray fieldsArray, PDFFieldCollection fields)
        {
            for (int i = 0; i < fieldsArray.Length; i++)
            {
                PDFCosObject fieldObject = fieldsArray.cosObjectItem(i);
                if (fieldObject == null)
                {
                    continue;
                }

                PDFArray kids = fieldObject.Dictionary.GetArray("/Kids", null);
                if (kids != null && HasFieldKids(kids))
                {
                    // A non-terminal field: its kids are fields of their own.
                    kids.ParseFields(fields);
                }
                else
                {
                    fields.InternalAdd(GetPDFField(fieldObject, false));
                }
            }
        }

        /// <summary>
        /// True when the kids are fields (they carry a partial name) rather than widgets only.
        /// </summary>
        private static bool HasFieldKids(PDFArray kids)
        {
            for (int i = 0; i < kids.Length; i++)
            {
                PDFCosObject kid = kids.cosObjectItem(i);
                if (kid != null && kid.Dictionary["/T"] != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads an inheritable field entry (/FT as its name, /Ff as an int) from the field or the
        /// nearest ancestor that has it; null when none has.
        /// </summary>
        private static object GetInheritedValue(PDFCosObject fieldObject, string key)
        {
            PDFCosObject obj = fieldObject;
            while (obj != null)
            {
                if (obj.Dictionary[key] != null)
                {
                    if (key == "/Ff")
                    {
                        return obj.Dictionary.GetInt(key, 0);
                    }
                    return obj.Dictionary.GetString(key, "");
                }
                obj = obj.Dictionary.GetCosObject("/Parent", null);
            }
            return null;
        }

        /// <summary>
        /// The fully qualified field name: the partial names (/T) from the top-level field down,
        /// joined by dots.
        /// </summary>
        private static string GetFullName(PDFCosObject fieldObject)
        {
            List<string> names = new List<string>();
            PDFCosObject obj = fieldObject;
            while (obj != null)
            {
                string partialName = obj.Dictionary.GetString("/T", "");
                if (partialName != "")
                {
                    names.Insert(0, partialName);
                }
                obj = obj.Dictionary.GetCosObject("/Parent", null);
            }
            return string.Join(".", names.ToArray());
        }
    }
}
