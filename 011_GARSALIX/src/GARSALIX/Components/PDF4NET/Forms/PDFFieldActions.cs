using System.Text;
using System.IO;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Annotations;
using GARSALIX.Components.PDF4NET.Actions;
using GARSALIX.Components.PDF4NET.Forms.XFA;

namespace GARSALIX.Components.PDF4NET.Forms
{
    /// <summary>
    /// Represents the field level action for a form field.
    /// </summary>
    public class PDFFieldActions : PDFObject
    {
        /// <summary>
        /// The field whose widgets receive the mouse and focus actions; never reassigned after
        /// construction.
        /// </summary>
        private PDFField owner;
        /// <summary>
        /// Must be set before saving, since each JavaScript action is bound to this document in
        /// SaveResourceNames.
        /// </summary>
        private PDFDocument document;

        /// <summary>
        /// The six annotation-level actions below are copied to every widget when set, so widgets
        /// added later do not get them.
        /// </summary>
        private PDFAction mouseEnter = null;
        private PDFAction mouseExit = null;
        private PDFAction mouseDown = null;
        private PDFAction mouseUp = null;
        private PDFAction focus = null;
        private PDFAction blur = null;
        /// <summary>
        /// The four JavaScript actions below live only on the field and are written into the
        /// additional-actions dictionary with the keys /K, /F, /V and /C.
        /// </summary>
        private PDFJavaScriptAction keyPress = null;
        private PDFJavaScriptAction format = null;
        private PDFJavaScriptAction validate = null;
        private PDFJavaScriptAction calculate = null;



        /// <summary>
        /// The field must be non-null because every annotation-level setter walks its widget list.
        /// </summary>
        internal PDFFieldActions(PDFField field)
        {
            this.owner = field;
        }



        /// <summary>
        /// Gets or sets the parent PDF document.
        /// </summary>
        public PDFDocument Document
        {
            get { return this.document; }
            set { this.document = value; }
        }


        /// <summary>
        /// Gets or sets a PDF action to be performed when the cursor enters the annotation's active area.
        /// </summary>
        public PDFAction MouseEnter
        {
            get
            {
                return this.mouseEnter;
            }
            set
            {
                // Setting null is also propagated, so it clears the action on every widget.
                this.mouseEnter = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.MouseEnter = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a PDF action to be performed when the cursor exits the annotation's active area.
        /// </summary>
        public PDFAction MouseExit
        {
            get
            {
                return this.mouseExit;
            }
            set
            {
                this.mouseExit = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.MouseExit = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a PDF action to be performed when the mouse button is pressed inside the annotation's active area.
        /// </summary>
        public PDFAction MouseDown
        {
            get
            {
                return this.mouseDown;
            }
            set
            {
                this.mouseDown = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.MouseDown = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a PDF to be performed when the mouse button is released inside the annotation's active area.
        /// </summary>
        public PDFAction MouseUp
        {
            get
            {
                return this.mouseUp;
            }
            set
            {
                this.mouseUp = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.MouseUp = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a PDF action to be performed when the annotation receives the input focus.
        /// </summary>
        public PDFAction Focus
        {
            get
            {
                return this.focus;
            }
            set
            {
                this.focus = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.Focus = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a PDF action to be performed when the annotation loses the input focus.
        /// </summary>
        public PDFAction Blur
        {
            get
            {
                return this.blur;
            }
            set
            {
                this.blur = value;

                // propagate action to all relevant widget annotations.
                for (int i = 0; i < this.owner.Widgets.Count; i++)
                {
                    PDFWidgetAnnotation widget = this.owner.Widgets[i] as PDFWidgetAnnotation;
                    if (widget != null)
                    {
                        // set actions
                        widget.Actions.Blur = value;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a javascript action to be performed when the user types a keystroke into a text field.
        /// </summary>
        public PDFJavaScriptAction KeyPress
        {
            get
            {
                return this.keyPress;
            }
            set
            {
                // Unlike the mouse and focus actions, this one is not pushed to the widgets.
                this.keyPress = value;
            }
        }

        /// <summary>
        /// Gets or sets a javascript action to be performed when a field is about to be displayed.
        /// </summary>
        public PDFJavaScriptAction Format
        {
            get
            {
                return this.format;
            }
            set
            {
                this.format = value;
            }
        }

        /// <summary>
        /// Gets or sets a javascript action to be performed when field's value is changed.
        /// </summary>
        public PDFJavaScriptAction Validate
        {
            get
            {
                return this.validate;
            }
            set
            {
                this.validate = value;
            }
        }

        /// <summary>
        /// Gets or sets a javscript action to be performed when the field recalculate its value based on another field's value.
        /// </summary>
        public PDFJavaScriptAction Calculate
        {
            get
            {
                return this.calculate;
            }
            set
            {
                this.calculate = value;

                // assign the calculation order index, if the field's value is calculated.
                if (this.calculate != null && this.owner.CalcOrderIndex <= 0)
                    this.owner.CalcOrderIndex = 1;
            }
        }


        /// <summary>
        /// Only the four JavaScript actions count, so a field with just mouse or focus actions
        /// still reports empty.
        /// </summary>
        internal bool IsEmpty()
        {
            return (this.KeyPress == null && this.Format == null && this.Validate == null && this.Calculate == null);
        }


        /// <summary>
        /// Referenced actions are written first so their object IDs exist before this dictionary
        /// refers to them.
        /// </summary>
        internal override void SaveResourceNames(Stream pdfStream, ref int nameLength)
        {
            if (this.keyPress != null)
            {
                this.keyPress.SetDocument(this.document);
                this.keyPress.SaveResourceNames(pdfStream, ref nameLength);
            }

            if (this.format != null)
            {
                this.format.SetDocument(this.document);
                this.format.SaveResourceNames(pdfStream, ref nameLength);
            }

            if (this.validate != null)
            {
                this.validate.SetDocument(this.document);
                this.validate.SaveResourceNames(pdfStream, ref nameLength);
            }
            if (this.calculate != null)
            {
                this.calculate.SetDocument(this.document);
                this.calculate.SaveResourceNames(pdfStream, ref nameLength);
            }

            StringBuilder buffer = new StringBuilder();
            // The base call has to run before objectID is formatted into the header below.
            base.SaveResourceNames(pdfStream, ref nameLength);

            buffer.AppendFormat("{0} 0 obj\n<<", this.objectID);
            if (this.keyPress != null)
                buffer.AppendFormat("/K {0} 0 R ", this.keyPress.ObjectID);
            if (this.format != null)
                buffer.AppendFormat("/F {0} 0 R ", this.format.ObjectID);
            if (this.validate != null)
                buffer.AppendFormat("/V {0} 0 R ", this.validate.ObjectID);
            if (this.calculate != null)
                buffer.AppendFormat("/C {0} 0 R ", this.calculate.ObjectID);
            // When no action is set, this still writes an empty dictionary "<< >>".
            buffer.Append(">>\nendobj\n");
            this.writeStringToStream(pdfStream, buffer.ToString());
        }



        // saves references to external objects if the current object has any external reference.
        // this method is for incremental saving to original PDF
        internal override void SaveResourceReferences(Stream pdfStream)
        {
            if (this.keyPress != null)
                this.keyPress.SaveResourceReferences(pdfStream);

            if (this.format != null)
                this.format.SaveResourceReferences(pdfStream);

            if (this.validate != null)
                this.validate.SaveResourceReferences(pdfStream);

            if (this.calculate != null)
                this.calculate.SaveResourceReferences(pdfStream);

            // Referenced actions are handled before this object, in the same order as in the other
            // save methods.
            base.SaveResourceReferences(pdfStream);
        }



        // assigns object IDs to the referenced actions and to this object
        protected internal override void AssignObjectID(int saveSessionID, ref long pdfObjectID, int assignMode)
        {
            // IDs are taken from the shared counter in the order keyPress, format, validate,
            // calculate, then this object. With the counter at 10 and only format and calculate
            // set, they get 10 and 11 and this object gets 12.
            if (this.keyPress != null)
                this.keyPress.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

            if (this.format != null)
                this.format.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

            if (this.validate != null)
                this.validate.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

            if (this.calculate != null)
                this.calculate.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);

            base.AssignObjectID(saveSessionID, ref pdfObjectID, assignMode);
        }



        protected internal override void SaveObject(PDFDocument doc, Stream pdfStream)
        {
            // This guard stops the object, and the actions it refers to, from being written twice
            // in one session.
            if (this.IsSaved(doc.Session))
                return;

            if (this.keyPress != null)
                this.keyPress.SaveObject(doc, pdfStream);

            if (this.format != null)
                this.format.SaveObject(doc, pdfStream);

            if (this.validate != null)
                this.validate.SaveObject(doc, pdfStream);

            if (this.calculate != null)
                this.calculate.SaveObject(doc, pdfStream);

            base.SaveObject(doc, pdfStream);

            StringBuilder buffer = new StringBuilder();

            buffer.AppendFormat("{0} 0 obj\n<<", this.objectID);
            if (this.keyPress != null)
                buffer.AppendFormat("/K {0} 0 R ", this.keyPress.ObjectID);
            if (this.format != null)
                buffer.AppendFormat("/F {0} 0 R ", this.format.ObjectID);
            if (this.validate != null)
                buffer.AppendFormat("/V {0} 0 R ", this.validate.ObjectID);
            if (this.calculate != null)
                buffer.AppendFormat("/C {0} 0 R ", this.calculate.ObjectID);
            buffer.Append(">>\nendobj\n");
            
            // The byte length written, end position minus start position, is recorded in the
            // document cache under this object's ID.
            long startingPos = pdfStream.Position;
            this.WriteObjectToStream(pdfStream, buffer);
            long endingPos = pdfStream.Position;

            doc.AddToCache(this.objectID, endingPos - startingPos);
        }
    }
}
