using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Walks the field tree of the interactive form.
    /// </summary>
    internal static class XFAFieldHelper
    {
        /// <summary>
        /// The widget entries (annotation and widget annotation keys) that move to a separate
        /// annotation object when a merged field/widget dictionary is split.
        /// </summary>
        private static readonly string[] widgetKeys = { "/Type", "/Subtype", "/Rect", "/Contents", "/P", "/NM", "/M", "/F",
            "/AP", "/AS", "/Border", "/C", "/StructParent", "/OC", "/H", "/MK", "/A", "/BS" };

        /// <summary>
        /// Returns the top-level field of the tree that holds <paramref name="fieldObject"/>: the last
        /// ancestor below the form dictionary (the one with /Fields).
        /// </summary>
        internal static PDFCosObject GetTopParent(PDFCosObject fieldObject)
        {
            PDFCosObject obj = fieldObject;
            while (true)
            {
                PDFCosObject parent = obj.Dictionary.GetCosObject("/Parent", null);
                if (parent == null || parent.Dictionary.GetArray("/Fields", null) != null)
                {
                    break;
                }
                obj = parent;
            }
            return obj;
        }

        /// <summary>
        /// Splits a field dictionary merged with its widget: the widget entries move to a new
        /// annotation object that becomes the only kid of the field. Returns that annotation object,
        /// or null when the field has no widget entries of its own.
        /// </summary>
        internal static PDFCosObject GetAnnotationObject(PDFCosObject fieldObject)
        {
            PDFDictionary fieldDictionary = fieldObject.Dictionary;
            if (fieldDictionary.GetString("/Subtype", "") != "/Widget")
            {
                return null;
            }

            PDFCosObject annotObject = new PDFCosObject();
            foreach (string key in widgetKeys)
            {
                Cos.PDFObject value = fieldDictionary[key];
                if (value != null)
                {
                    annotObject.Dictionary.SetValue(key, value);
                    fieldDictionary.RemoveObject(key);
                }
            }
            annotObject.Dictionary.SetValue("/Parent", fieldObject);

            PDFArray kids = new PDFArray();
            kids.Add(annotObject);
            fieldDictionary.SetArray("/Kids", kids);

            return annotObject;
        }
    }
}
