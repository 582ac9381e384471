/*
 * Wraps one AcroForm field dictionary and exposes its name, value, flags, tooltip, JavaScript
 * actions and widgets. Setting FieldObject attaches the dictionary, rebuilds the full dotted name
 * from the /Parent chain and loads the existing /AA actions. EnumWidgets then creates one widget
 * per annotation, choosing the widget class from Type, so Type must be set before it runs. Most
 * setters write straight into the field dictionary, and the read-only, required and no-export
 * flags all share the /Ff bit field. The Apply methods copy settings imported from FDF, XFDF or
 * XFA data, and UpdateXFA pushes changes back to the form's XFA data.
 */
using System;
using System.Collections.Generic;

using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Forms.XFA;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents a PDF form field. This is base class for all type of
    /// PDF fields.
    /// </summary>
    public class PDFField: IDisposable
    {
        /// <summary>
        /// The field dictionary that every property reads and writes. Dispose sets it to null,
        /// after which those properties can no longer be used.
        /// </summary>
        PDFCosObject fieldObject;
        PDFCosObject topParentObject;
        /// <summary>
        /// While this is true, UpdateXFA does not synchronize the field with the XFA form.
        /// </summary>
        protected bool updateInProgress;
        PDFForm form;
        PDFFieldWidgetCollection widgets;
        PDFFieldType type;
        protected string name;
        protected object value;
        PDFJavaScriptAction keyPressAction;
        PDFJavaScriptAction formatAction;
        PDFJavaScriptAction validateAction;
        PDFJavaScriptAction calculateAction;

        /// <summary>
        /// The constructor gives the field an empty dictionary object, so properties work before
        /// FieldObject is assigned. The type stays Unknown until it is set, and CreateWidget uses
        /// the type.
        /// </summary>
        internal PDFField(string name)
        {
            this.name = name;
            widgets = new PDFFieldWidgetCollection(this);
            type = PDFFieldType.Unknown;
            fieldObject = new PDFCosObject();
        }

        internal PDFCosObject FieldObject
        {
            get { return fieldObject; }
            // The full name is built by walking up /Parent links and prepending each /T. For
            // example, a leaf "city" under "addr" under "person" gives "person.addr.city". The
            // starting object's /T may be empty, as with a bare widget kid, and it then adds
            // nothing. An empty /T on any ancestor stops the walk there.
            set
            {
                fieldObject = value;

                //Find full field name
                string fullName = "";
                PDFCosObject obj = fieldObject;
                bool first = true;
                while (true)
                {
                    string partialName = obj.Dictionary.GetString("/T", "");
                    if (partialName == "" && !first)
                    {
                        break;
                    }

                    if (fullName != "")
                    {
                        fullName = partialName + "." + fullName;
                    }
                    else
                    {
                        fullName = partialName;
                    }

                    PDFCosObject parent = obj.Dictionary.GetCosObject("/Parent", null);
                    first = false;
                    if (parent == null)
                    {
                        break;
                    }
                    else
                    {
                        obj = parent;
                    }
                }

                name = fullName;
                
                // The actions are read only here, so the action properties show only what the
                // dictionary held when it was assigned, plus later changes made through their
                // setters.
                GetFieldActions();
            }
        }

        internal PDFCosObject TopParentObject
        {
            get { return topParentObject; }
            set { topParentObject = value; }
        }

        /// <summary>
        /// Returns the dictionaries from the outermost field ancestor down to this field, with this
        /// field last. The walk stops at a parent that holds a /Fields array, and that parent is
        /// not added to the list. Each further ancestor is inserted at index 0, which keeps the
        /// top-down order.
        /// </summary>
        internal List<PDFCosObject> FieldChain
        {
            get
            {
                List<PDFCosObject> fieldChain = new List<PDFCosObject>();
                fieldChain.Add(fieldObject);

                PDFCosObject obj = fieldObject;
                while (true)
                {
                    PDFCosObject parent = obj.Dictionary.GetCosObject("/Parent", null);
                    if (parent == null)
                    {
                        break;
                    }
                    else
                    {
                        obj = parent;
                        PDFArray fields = obj.Dictionary.GetArray("/Fields", null);
                        if (fields != null)
                        {
                            break;
                        }
                        else
                        {
                            fieldChain.Insert(0, obj);
                        }
                    }
                }

                return fieldChain;
            }
        }

        internal int Flags
        {
            // A missing /Ff reads as 0, meaning no flags are set. The boolean flag properties
            // below depend on this.
            get { return fieldObject.Dictionary.GetInt("/Ff", 0); }
            set { fieldObject.Dictionary.SetValue("/Ff", value); }
        }

        internal bool UpdateInProgress
        {
            get { return updateInProgress; }
            set { updateInProgress = value; }
        }

        /// <summary>
        /// Gets the dictionary of the field.
        /// </summary>
        public PDFDictionary  Dictionary
        {
            get { return fieldObject.Dictionary; }
        }

        /// <summary>
        /// Gets the <see cref="PDFForm"/>, to which the field belongs.
        /// </summary>
        public PDFForm Form
        {
            get { return form; }
            internal set { form = value; }
        }

        /// <summary>
        /// Gets a collection of associated widgets.
        /// </summary>
        public PDFFieldWidgetCollection Widgets
        {
            get { return widgets; }
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public PDFFieldType Type
        {
            get { return type; }
            internal set { type = value; }
        }

        /// <summary>
        /// Gets or sets the name of the field.
        /// </summary>
        public string Name
        {
            get { return name; }
            // Renaming first checks the name. If another field already has the new name, this
            // field is removed from the form and from every page's field list. It is then taken
            // out of the form, its /T is rewritten and its top parent is recomputed. Finally
            // AddOrMergeField puts it back under the new name. The name field is updated last, so
            // the form calls above still see the old name.
            set
            {
                ValidateFieldName(value);
                if (Form != null)
                {
                    if (Form.Fields[value] != null)
                    {
                        Form.Fields.Remove(this);
                        for (int i = 0; i < Form.Document.Pages.Count; i++)
                        {
                            Form.Document.Pages[i].Fields.Remove(this);
                        }
                    }

                    Form.RemoveField(this);
                }

                fieldObject.Dictionary.SetString("/T", value);
                topParentObject = XFAFieldHelper.GetTopParent(fieldObject);

                if (Form != null)
                {
                    Form.AddOrMergeField(this, value);
                }

                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        public object Value
        {
            get { return GetFieldValue(); }
            set { SetFieldValue(value); }
        }


        /// <summary>
        /// Gets or sets the text that shown when the mouse hovering the field.
        /// </summary>
        public virtual string Tooltip
        {
            get { return fieldObject.Dictionary.GetString("/TU", ""); }
            set
            {
                // A null value is stored as an empty /TU string, and the getter returns "" when
                // /TU is missing, so callers never get null.
                if (value != null)
                {
                    fieldObject.Dictionary.SetString("/TU", value);
                }
                else
                {
                    fieldObject.Dictionary.SetString("/TU", "");
                }
            }
        }

        /// <summary>
        /// Gets or sets the mapping name of the field. When exporting form data to XML format, the value
        /// of this property is used as the name of the field.
        /// </summary>
        public string MappingName
        {
            get { return fieldObject.Dictionary.GetString("/TM", ""); }
            set
            {
                // Null is stored as an empty /TM string, the same as Tooltip.
                if (value != null)
                {
                    fieldObject.Dictionary.SetString("/TM", value);
                }
                else
                {
                    fieldObject.Dictionary.SetString("/TM", "");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the field is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // This and the two similar properties below do a read-modify-write of the same /Ff
                // integer, so changing one flag keeps the other bits. For example, with /Ff 0,
                // setting Required true leaves only the Required bit set.
                int ff = Flags;
                return (ff & (int)PDFFieldFlags.ReadOnly) == (int)PDFFieldFlags.ReadOnly;
            }
            set
            {
                int ff = Flags;
                if (value)
                {
                    ff |= (int)PDFFieldFlags.ReadOnly;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.ReadOnly;
                }
                Flags = ff;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the field is required.
        /// </summary>
        public bool Required
        {
            get
            {
                int ff = Flags;
                return (ff & (int)PDFFieldFlags.Required) == (int)PDFFieldFlags.Required;
            }
            set
            {
                int ff = Flags;
                if (value)
                {
                    ff |= (int)PDFFieldFlags.Required;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.Required;
                }
                Flags = ff;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the field should exported when submitting the form.
        /// </summary>
        public bool NoExport
        {
            get
            {
                int ff = Flags;
                return (ff & (int)PDFFieldFlags.NoExport) == (int)PDFFieldFlags.NoExport;
            }
            set
            {
                int ff = Flags;
                if (value)
                {
                    ff |= (int)PDFFieldFlags.NoExport;
                }
                else
                {
                    ff &= ~(int)PDFFieldFlags.NoExport;
                }
                Flags = ff;
            }
        }

        /// <summary>
        /// Gets or sets the key pressed <see cref="PDFJavaScriptAction"/> of the field.
        /// </summary>
        public PDFJavaScriptAction KeyPressAction
        {
            get { return keyPressAction; }
            set
            {
                keyPressAction = value;
                // Assigning null removes the /K entry from /AA through SetAction, instead of
                // storing a null.
                SetAction("/K", keyPressAction);
            }
        }

        /// <summary>
        /// Gets or sets the format <see cref="PDFJavaScriptAction"/> of the field.
        /// </summary>
        public PDFJavaScriptAction FormatAction
        {
            get { return formatAction; }
            set
            {
                formatAction = value;
                SetAction("/F", formatAction); 
            }
        }

        /// <summary>
        /// Gets or sets the validate <see cref="PDFJavaScriptAction"/> of the field.
        /// </summary>
        public PDFJavaScriptAction ValidateAction
        {
            get { return validateAction; }
            set
            {
                validateAction = value;
                SetAction("/V", validateAction); 
            }
        }

        /// <summary>
        /// Gets or sets the calculate <see cref="PDFJavaScriptAction"/> of the field.
        /// </summary>
        public PDFJavaScriptAction CalculateAction
        {
            get { return calculateAction; }
            set
            {
                calculateAction = value;
                SetAction("/C", calculateAction); 
            }
        }
        
        /// <summary>
        /// Retrieves a field value. This method is overridden by various field types in order
        /// to achieve specific behavior.
        /// </summary>
        /// <returns>Object representing the field value.</returns>
        protected virtual object GetFieldValue()
        {
            // The base value is the /V entry as a string, or "" when /V is missing.
            return fieldObject.Dictionary.GetString("/V", "");
        }

        /// <summary>
        /// Sets the field value. This method is overridden by various field types in order
        /// to achieve specific behavior.
        /// </summary>
        /// <param name="value">An object representing the field value.</param>
        protected virtual void SetFieldValue(object value)
        {
            // A null value is written as an empty /V string. Other values are stored through
            // ToString.
            if (value != this.Value)
            {
                string strValue = value != null ? value.ToString() : "";
                fieldObject.Dictionary.SetString("/V", strValue);
            }
        }

        /// <summary>
        /// Creates the field appearance.
        /// </summary>
        protected internal virtual void CreateAppearance()
        {
        }

        /// <summary>
        /// Applies only when the field dictionary is itself a widget, meaning field and annotation
        /// share one dictionary. The first widget's position in its page's annotation list is found
        /// before anything changes. FieldHelper.ExtractWidget then supplies a separate annotation
        /// object, which becomes the widget's object and replaces the entry at that same index in
        /// the page's /Annots array. When the page or its annotation list is missing, index stays
        /// -1 and /Annots is not touched.
        /// </summary>
        internal void ReplaceAnnotationObject()
        {
            if (fieldObject.Dictionary.GetString("/Subtype", "") == "/Widget")
            {
                int index = -1;
                if (widgets[0].Page != null && widgets[0].Page.Annotations != null)
                {
                    index = widgets[0].Page.Annotations.IndexOf(widgets[0]);
                }

                PDFCosObject annotObject = global::PdfForms.FieldHelper.ExtractWidget(fieldObject);
                if (annotObject != null)
                {
                    widgets[0].AnnotationObject = annotObject;
                    if (index != -1)
                    {
                        PDFArray annotArray = widgets[0].Page.Dictionary.GetArray("/Annots", null);
                        annotArray[index] = annotObject;
                    }
                }
            }
        }

        internal void ValidateFieldName(string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "Name cannot be null or empty.");
            }

            // Each dot-separated part must contain more than whitespace. For example, "a..b",
            // ".a", "a." and "a. .b" all throw, while "a.b" passes.
            string[] split = name.Split(new char[]{'.'});
            foreach (string s in split)
            {
                if (s.Trim() == "")
                {
                    throw new ArgumentException("Invalid field name \"" + name + "\". Empty string is not allowed between dots (.)", "name");
                }
            }            
        }

        /// <summary>
        /// A field whose own dictionary has /Subtype /Widget gets exactly one widget, built from
        /// that dictionary. Any other field treats every /Kids entry as a widget, and a field with
        /// no /Kids gets none.
        /// </summary>
        internal void EnumWidgets()
        {
            //Handle widget
            string subtype = fieldObject.Dictionary.GetString("/Subtype", "");
            if (subtype == "/Widget")
            {
                PDFFieldWidget widget = CreateWidget(fieldObject);
                widgets.Add(widget);
            }
            else
            {            
                //Handle non-terminal field
                PDFArray kids = fieldObject.Dictionary.GetArray("/Kids", null);
                if (kids != null)
                {
                    for (int i = 0; i < kids.Length; i++)
                    {
                        PDFCosObject widgetObject = kids.cosObjectItem(i);
                        PDFFieldWidget widget = CreateWidget(widgetObject);
                        widgets.Add(widget);
                    }
                }
            }
        }

        PDFFieldWidget CreateWidget(PDFCosObject widgetObject)
        {
            PDFFieldWidget widget = null;
            // Widget classes are matched to Type. A type value that no case matches leaves widget
            // null, and that null is what gets added to the collection.
            switch (type)
            {
                case PDFFieldType.TextBox:
                    widget = new PDFTextBoxWidget(widgetObject);
                    break;
                case PDFFieldType.PushButton:
                    widget = new PDFPushButtonWidget(widgetObject);
                    break;
                case PDFFieldType.CheckBox:
                    widget = new PDFCheckBoxWidget(widgetObject);
                    break;
                case PDFFieldType.RadioButton:
                    widget = new PDFRadioButtonItem(widgetObject);
                    break;
                case PDFFieldType.DropDownList:
                    widget = new PDFDropDownListWidget(widgetObject);
                    break;
                case PDFFieldType.ListBox:
                    widget = new PDFListBoxWidget(widgetObject);
                    break;
                case PDFFieldType.Signature:
                    widget = new PDFSignatureWidget(widgetObject);
                    break;
                case PDFFieldType.Unknown:
                    widget = new PDFFieldWidget(widgetObject);
                    break;
            }

            return widget;
        }

        void GetFieldActions()
        {
            // Each of /C, /F, /V and /K under /AA is read only when present. Keys that are missing
            // leave the matching action field unchanged.
            PDFDictionary actionDict = fieldObject.Dictionary.GetDictionary("/AA", null);
            if (actionDict != null)
            {
                PDFDictionary calcDict = actionDict.GetDictionary("/C", null);
                if (calcDict != null)
                {
                    this.calculateAction = new PDFJavaScriptAction(calcDict);
                }

                PDFDictionary formDict = actionDict.GetDictionary("/F", null);
                if (formDict != null)
                {
                    this.formatAction = new PDFJavaScriptAction(formDict);
                }

                PDFDictionary validateDict = actionDict.GetDictionary("/V", null);
                if (validateDict != null)
                {
                    this.validateAction = new PDFJavaScriptAction(validateDict);
                }

                PDFDictionary keyPressDict = actionDict.GetDictionary("/K", null);
                if (keyPressDict != null)
                {
                    this.keyPressAction = new PDFJavaScriptAction(keyPressDict);
                }
            }
        }

        /// <summary>
        /// A non-null action gets its dictionary stored under actionType, and /AA is created on
        /// demand. A null action removes that key, and when /AA is left empty it is removed as
        /// well, so no empty additional-actions dictionary is written.
        /// </summary>
        void SetAction(string actionType, PDFAction action)
        {
            if (action != null)
            {
                PDFDictionary actionDict = fieldObject.Dictionary.GetDictionary("/AA", null);
                if (actionDict == null)
                {
                    actionDict = new PDFDictionary();
                    fieldObject.Dictionary.SetValue("/AA", actionDict);
                }

                actionDict.SetValue(actionType, action.Dictionary);
            }
            else
            {
                PDFDictionary actionDict = fieldObject.Dictionary.GetDictionary("/AA", null);
                if(actionDict != null)
                {
                    actionDict.RemoveObject(actionType);
                    if(actionDict.Count == 0)
                    {
                        fieldObject.Dictionary.RemoveObject("/AA");
                    }
                }
            }
        }

        /// <summary>
        /// A present Ff replaces all three flags at once. For example, Ff 5 gives ReadOnly true,
        /// Required false and NoExport true. Only when Ff is absent are SetFf and ClrFf used, and
        /// they change just the bits they contain. Absence is the long.MaxValue marker that FDFFile
        /// stores for a missing key.
        /// </summary>
        internal virtual void ApplyFDFSettings(FDFField field)
        {
            if (field.Ff != long.MaxValue)
            {
                ReadOnly = (field.Ff & 1) == 1;
                Required = (field.Ff & 2) == 2;
                NoExport = (field.Ff & 4) == 4;
            }
            else
            {
                if (field.SetFf != long.MaxValue)
                {
                    if ((field.SetFf & 1) == 1) ReadOnly = true;
                    if ((field.SetFf & 2) == 2) Required = true;
                    if ((field.SetFf & 4) == 4) NoExport = true;
                }

                if (field.ClrFf != long.MaxValue)
                {
                    // ClrFf is applied after SetFf, so it decides the outcome: a bit that is
                    // set in ClrFf turns that flag off.
                    if ((field.ClrFf & 1) == 1) ReadOnly = false;
                    if ((field.ClrFf & 2) == 2) Required = false;
                    if ((field.ClrFf & 4) == 4) NoExport = false;
                }
            }
        }

        internal virtual void ApplyXFDFSettings(XFDFField field)
        {
            this.Value = field.Value;
        }

        internal virtual void ApplyXFASettings(string data)
        {
            this.Value = data;
        }
        
        internal void UpdateXFA()
        {
            // Synchronization happens only while no update is in progress and the field belongs to
            // a form that has raw XFA data.
            if (!updateInProgress && this.Form != null && Form.XFAForm.RawXFAData != null)
            {
                this.Form.XFAForm.Synchronize(this);
            }
        }

        /// <summary>
        /// Returns true when any one widget matches rc within 4 units in left and top and within 2
        /// units in width and height. For example, a widget at left 100 with width 50 matches rc at
        /// left 103 with width 51, but not at left 105.
        /// </summary>
        internal bool IsApproximatelyEqual(DisplayRectangle rc)
        {
            for (int i = 0; i < this.Widgets.Count; i++)
            {
                DisplayRectangle rc1 = this.Widgets[i].DisplayRectangle;

                const float delta = 4;
                const float sizeDelta = 2;

                bool leftEqual = (Math.Abs(rc1.Left - rc.Left) <= delta);
                bool topEqual = (Math.Abs(rc1.Top - rc.Top) <= delta);
                bool widthEqual = (Math.Abs(rc1.Width - rc.Width) <= sizeDelta);
                bool heightEqual = (Math.Abs(rc1.Height - rc.Height) <= sizeDelta);
                if (leftEqual && topEqual && widthEqual && heightEqual)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Release all resources used by this <see cref="PDFField"/> instance.        
        /// </summary>
        public void Dispose()
        {
            form = null;
            fieldObject = null;
        }

    }
}
