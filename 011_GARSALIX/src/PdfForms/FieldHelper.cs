/*
 * Static helpers that read and reshape form field dictionaries in the COS object model. LoadFields
 * walks a field array and descends into /Kids until it reaches terminal fields. It hands each
 * terminal field to CreateField, which reads /FT and the /Ff flags through GetFieldType to pick a
 * typed wrapper. ExtractWidget splits widget entries off a field into a new kid, CloneField
 * flattens a field's ancestry into a standalone copy with a dotted full name, and
 * BuildFieldHierarchy turns a dotted name back into a parent chain. GetDefaultAppearance and
 * ExtractFont resolve inherited /DA and font resources by climbing /Parent links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Forms;

namespace PdfForms
{
    class FieldHelper
    {
        /// <summary>
        /// Extracts widget annotation from the specified dictionary.
        /// </summary>
        /// <param name="field">The Widget Dictionary.</param>
        /// <returns>Extracted Widget dictionary.</returns>
        internal static PDFCosObject ExtractWidget(PDFCosObject field)
        {
            string subtype = field.Dictionary.GetValue("/Subtype", "");
            string fieldType = field.Dictionary.GetValue("/FT", "");
            PDFCosObject widget = null;

            PDFArray kids = field.Dictionary.GetValue("/Kids", (PDFArray)null);
            // A dictionary with no /Kids, /Subtype /Widget and no /FT is already a bare widget
            // annotation, so it is returned as is; anything else gets a separate widget kid.
            if (kids == null && subtype == "/Widget" && fieldType == "")
                widget = field;
            else
            {
                // Existing kids are kept, so a field that already has kids gets one more widget
                // appended to its array.
                if (kids == null)
                    kids = new PDFArray();

                field.Dictionary.SetArray("/Kids", kids);
                widget = new PDFCosObject();
                // The /Type and /Subtype set here are defaults: the MoveEntry calls below replace
                // them with the field's own values when the field has them.
                widget.Dictionary.SetName("/Type", "/Annot");

                widget.Dictionary.SetName("/Subtype", "/Widget");
                widget.Dictionary.SetCosObject("/Parent", field);

                kids.Add(widget);

                // Annotation entries move from the field to the widget; keys the field lacks stay
                // unset on the widget.
                MoveEntry("/Type", field, widget);
                MoveEntry("/Subtype", field, widget);
                MoveEntry("/Rect", field, widget);

                MoveEntry("/AP", field, widget);
                MoveEntry("/AA", field, widget);
                MoveEntry("/AS", field, widget);

                MoveEntry("/F", field, widget);
                MoveEntry("/MK", field, widget);
                MoveEntry("/BS", field, widget);
                MoveEntry("/P", field, widget);
            }
            return widget;
        }
              
       private static void MoveEntry(string key, PDFCosObject source,PDFCosObject target)
        {
            // An absent key gives null and nothing changes; otherwise the key is removed from the
            // source and its value set on the target.
            PDFObject value = source.Dictionary.GetObject(key);

            if (value != null)
            {
                source.Dictionary.RemoveObject(key);
                target.Dictionary.SetValue(key, value);
            }
        }

        /// <summary>
        /// Clones the object without parent, kids
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The cloned object.</returns>
        internal static PDFCosObject CloneWithoutHierarchy(PDFCosObject source)
        {
            PDFDictionary dictionary = new PDFDictionary();
            // A single table is passed to every CloneObject call for this dictionary rather than
            // one per key.
            Hashtable clonedObjects = new Hashtable();


            string[] keys = source.Dictionary.Keys;
            foreach (string key in keys)
            {
                // /Parent, /Kids and /P are left out so the copy has no link to the field tree or
                // to a page; every other value is cloned.
                if (key != "/" + "Parent" && key != "/" + "Kids" && key != "/P")
                {
                    PDFObject value = source.Dictionary.GetObject(key);
                    dictionary.SetValue(key, value.CloneObject(clonedObjects));
                }
            }

            PDFCosObject clone = new PDFCosObject(dictionary);
            return clone;
        }


        /// <summary>
        /// Returns the effective default appearance of the field.
        /// </summary>
        /// <param name="field">The fields dictionary</param>
        internal static string GetDefaultAppearance(PDFDictionary field)
        {
            PDFCosObject parent = field.GetValue("/Parent", (PDFCosObject)null);
            string appearance = field.GetValue("/DA", "");

            // While no /DA has been found, each step reads the current parent's /DA and then moves
            // to that parent's parent. Example: a widget without /DA under a parent whose /DA is
            // "/Helv 0 Tf 0 g" returns that string; with no /DA anywhere in the chain the result
            // is an empty string.
            for (; appearance == "" && parent != null; appearance = parent.Dictionary.GetValue("/DA", ""), parent = parent.Dictionary.GetValue("/Parent", (PDFCosObject)null)) ;


            return appearance;
        }


        /// <summary>
        /// Extracts the font for annotation.
        /// </summary>
        /// <param name="widget">The Widget Dictionary.</param>
        /// <param name="fontName">The font name.</param>
        /// <returns> Extracted font resource for annotation.</returns>
        internal static PDFCosObject ExtractFont(PDFCosObject widget, string fontName)
        {

            PDFCosObject font = null;

            // First choice is fontName in the normal appearance's /Resources /Font; any missing
            // level leaves font null.
            PDFDictionary dictAP = widget.Dictionary.GetValue("/AP", (PDFDictionary)null);
            if (dictAP != null)
            {
                PDFDictionary dictN = dictAP.GetValue("/N", (PDFDictionary)null);
                if (dictN != null)
                {
                    PDFDictionary dictNResources = dictN.GetValue("/Resources", (PDFDictionary)null);
                    if (dictNResources != null)
                    {
                        PDFDictionary dictNResourcesFont = dictNResources.GetValue("/Font", (PDFDictionary)null);
                        if (dictNResourcesFont != null)
                        {
                            font = dictNResourcesFont.GetValue(fontName, (PDFCosObject)null);
                        }
                    }
                }
            }


            // Fallback order: the requested name, then /Helv, then /Helvetica, each tried through
            // the whole /DR chain before the next name.
            string[] candidateNames = { fontName, "/Helv", "/Helvetica" };
            int index = 0;

            do
            {
                // For each candidate the search restarts at the widget and climbs /Parent links,
                // stopping at the first /DR /Font that holds the name.
                PDFCosObject current = widget;
                if (font == null)
                {
                    while (current != null)
                    {
                        PDFDictionary dictR = current.Dictionary.GetValue("/DR", (PDFDictionary)null);
                        if (dictR != null)
                        {
                            PDFDictionary dictResourcesFont = dictR.GetValue("/Font", (PDFDictionary)null);
                            if (dictResourcesFont != null)
                            {
                                font = dictResourcesFont.GetValue(candidateNames[index], (PDFCosObject)null);
                            }
                        }

                        if (font != null)
                            break;
                        current = current.Dictionary.GetValue("/Parent", (PDFCosObject)null);
                    }
                }

                if (font != null)
                    break;

                index++;

            } while (index != candidateNames.Length);

            // Reached only when no candidate matched. Helvetica or Courier names get a new Type1
            // font with WinAnsiEncoding; any other name returns null. Example: for /Cour with
            // /Helv present in an ancestor's /DR, the /Helv font is returned and this branch is
            // not used.
            if (font == null)
            {
                switch (fontName)
                {
                    case "/Helv":
                    case "/Helvetica":
                        font = new PDFCosObject();
                        font.Dictionary.SetName("/Type", "/Font");
                        font.Dictionary.SetName("/Subtype", "/Type1");
                        font.Dictionary.SetName("/Encoding", "/WinAnsiEncoding");
                        font.Dictionary.SetName("/BaseFont", "/Helvetica");
                        break;
                    case "/Cour":
                    case "/Courier":
                        font = new PDFCosObject();
                        font.Dictionary.SetName("/Type", "/Font");
                        font.Dictionary.SetName("/Subtype", "/Type1");
                        font.Dictionary.SetName("/Encoding", "/WinAnsiEncoding");
                        font.Dictionary.SetName("/BaseFont", "/Courier");
                        break;
                }
            }

            return font;
        }

        /// <summary>
        /// Clones the field.
        /// </summary>
        /// <param name="source">The source PDF cos object.</param>
        /// <returns>Cloned source</returns>
        internal static PDFCosObject CloneField(PDFCosObject source)
        {
            if (source == null)
                return null;

            // The copy starts from the field's own entries without its /Parent link; inherited
            // values are filled in from ancestors below.
            PDFCosObject clone = new PDFCosObject(source.Dictionary.CopyObject() as PDFDictionary);
           
            clone.Dictionary.RemoveObject("/Parent");

            string fullName = source.Dictionary.GetValue("/T", "");
            string fieldType = source.Dictionary.GetValue("/FT", "");

            // Ancestors are visited nearest first, stopping at the first one with an empty /T.
            // Example: /T city under address under form gives form.address.city; an empty own /T
            // just takes the parent's name.
            for (PDFCosObject parent = source.Dictionary.GetValue("/Parent", (PDFCosObject)null); parent != null;
                parent = parent.Dictionary.GetValue("/Parent", (PDFCosObject)null))
            {
                // /FT comes from the nearest ancestor that has one.
                if (fieldType == "")
                    fieldType = parent.Dictionary.GetValue("/FT", "");

                string parentName = parent.Dictionary.GetValue("/T", "");

                if (parentName == "")
                    break;

                if (fieldType == "")
                    fieldType = parent.Dictionary.GetValue("/FT", "");

                fullName = fullName != "" ? parentName + "." + fullName : parentName;

                string[] keys = parent.Dictionary.Keys;
                foreach (string key in keys)
                {
                    if (key != "/Kids" && key != "/Parent")
                    {
                        // Keys the clone lacks are copied from the parent; nearer ancestors are
                        // visited first, so their values win.
                        if (clone.Dictionary[key] == null)
                            clone.Dictionary[key] = parent.Dictionary[key].CopyObject();
                        else
                            if (key == "/AA" || parent.Dictionary["/AA"] != null)
                            {
                                // When the clone already has the key and the parent has /AA, the
                                // parent's action entries are copied into the clone's /AA,
                                // overwriting entries with the same key.
                                PDFDictionary actions = clone.Dictionary.GetValue("/AA", (PDFDictionary)null);
                                if (actions == null)
                                    actions = new PDFDictionary();

                                PDFDictionary parentActions = parent.Dictionary.GetValue("/AA", (PDFDictionary)null);
                                string[] actionKeys = parentActions.Keys;
                                foreach (string actionKey in actionKeys)
                                    actions[actionKey] = parentActions[actionKey].CopyObject();

                                if (actions.Count > 0)
                                    clone.Dictionary["/AA"] = actions;
                            }
                    }
                }
            }

            // With no /FT anywhere in the chain the result is null, so callers must handle a null
            // clone; otherwise /T becomes the dotted full name.
            if (fieldType != "")
                clone.Dictionary.SetString("/T", fullName);
            else
                clone = null;


            return clone;
        }




        internal static void LoadFields(PDFArray fields, PDFFieldCollection collection)
        {
            // Starts with an empty visited set shared through the whole recursion.
            LoadFields(fields, collection, new HashSet<PDFCosObject>());
        }

        private static void LoadFields(PDFArray fields, PDFFieldCollection collection, HashSet<PDFCosObject> visited)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                PDFCosObject field = fields.cosObjectItem(i);
                // Null items are skipped, and HashSet.Add returns false for a field already in the
                // set, so that field is not processed again.
                if (field != null && visited.Add(field))
                {
                    PDFArray kids = field.Dictionary.GetValue("/Kids", (PDFArray)null);
                    bool hasChildFields = kids != null && kids.Length > 0;
                    if (hasChildFields)
                    {
                        // Only the first kid decides: a widget without /T means the kids are this
                        // field's widget annotations, so the field itself is terminal.
                        PDFCosObject firstKid = kids.cosObjectItem(0);
                        string subtype = firstKid.Dictionary.GetValue("/Subtype", "");
                        string name = firstKid.Dictionary.GetValue("/T", "");
                        if (subtype == "/Widget" && name.Length == 0)
                            hasChildFields = false;
                    }

                    // Fields with child fields are recursed into and not added themselves; only
                    // terminal fields reach the collection.
                    if (hasChildFields)
                        LoadFields(kids, collection, visited);
                    else
                    {
                        PDFField pdfField = CreateField(field, false);
                        collection.InternalAdd(pdfField);
                    }
                }
            }
        }

        internal static PDFCosObject BuildFieldHierarchy(PDFCosObject field)
        {
            string fullName = field.Dictionary.GetValue("/T", "");
            // Example: /T a.b.c leaves the field with /T c, creates b as its parent and a as b's
            // parent, each with a one-item /Kids, and returns a. A name without dots creates no
            // parents and returns the field itself.
            string[] parts = fullName.Split('.');

            PDFCosObject current = field;
            field.Dictionary.SetString("/T", parts[parts.Length - 1]);

            for (int i = parts.Length - 2; i >= 0; i--)
            {
                PDFCosObject parent = new PDFCosObject();
                parent.Dictionary.SetString("/T", parts[i]);
                current.Dictionary.SetCosObject("/Parent", parent);

                PDFArray kids = new PDFArray();
                kids.Add(current);
                parent.Dictionary.SetArray("/Kids", kids);

                current = parent;

            }

            return current;
        }

        internal static PDFField CreateField(PDFCosObject field, bool isNew)
        {
            string fieldTypeName = field.Dictionary.GetValue("/FT", "");
            // /Ff defaults to 0 when absent, which makes a /Btn a check box and a /Ch a list box.
            int flags = field.Dictionary.GetValue("/Ff", 0);
            PDFFieldType fieldType = GetFieldType(fieldTypeName, flags);
            string name = field.Dictionary.GetValue("/T", "");
            PDFField result = null;


            switch (fieldType)
            {
                case PDFFieldType.TextBox:
                    result = new PDFTextBoxField(name, field, isNew);
                    break;
                case PDFFieldType.PushButton:
                    result = new PDFPushButtonField(name, field, isNew);
                    break;
                case PDFFieldType.CheckBox:
                    result = new PDFCheckBoxField(name, field, isNew);
                    break;
                case PDFFieldType.RadioButton:
                    result = new PDFRadioButtonListField(name, field, isNew);
                    break;
                case PDFFieldType.DropDownList:
                    result = new PDFDropDownListField(name, field, isNew);                    
                    break;
                case PDFFieldType.ListBox:
                    result = new PDFListBoxField(name, field, isNew);
                    break;
                case PDFFieldType.Signature:
                    result = new PDFSignatureField(name, field, isNew);
                    break;
                // Unknown types get a plain PDFField built from the name only, without the COS
                // object or isNew.
                case PDFFieldType.Unknown:
                    result = new PDFField(name);
                    break;
            }

            return result;
        }
    


        /// <summary>
        /// Determines the PDF field type.
        /// </summary>
        /// <param name="fieldTypeName">The FT attribute.</param>
        /// <param name="flags">Ff attribute.</param>
        /// <returns> PDF field type.</returns>
        private static PDFFieldType GetFieldType(string fieldTypeName, int flags)
        {
            // The checks exclude one another, so at most one assignment applies and an unmatched
            // /FT stays Unknown. For /Btn, flag 65536 means push button whatever 32768 holds;
            // otherwise 32768 chooses radio button over check box. Example: Ff 49152 has 32768 set
            // and 65536 clear, giving a radio button.
            PDFFieldType fieldType = PDFFieldType.Unknown;

            if (fieldTypeName == "/Tx")
                fieldType = PDFFieldType.TextBox;
            if (fieldTypeName == "/Btn" && (flags & 65536) == 65536)
                fieldType = PDFFieldType.PushButton;
            if (fieldTypeName == "/Btn" && (flags & 65536) != 65536 && (flags & 32768) != 32768)
                fieldType = PDFFieldType.CheckBox;
            if (fieldTypeName == "/Btn" && (flags & 65536) != 65536 && (flags & 32768) == 32768)
                fieldType = PDFFieldType.RadioButton;
            // For /Ch, flag 131072 selects drop-down list, otherwise list box.
            if (fieldTypeName == "/Ch" && (flags & 131072) == 131072)
                fieldType = PDFFieldType.DropDownList;
            if (fieldTypeName == "/Ch" && (flags & 131072) != 131072)
                fieldType = PDFFieldType.ListBox;
            if (fieldTypeName == "/Sig")
                fieldType = PDFFieldType.Signature;

            return fieldType;
        }
    }
}
