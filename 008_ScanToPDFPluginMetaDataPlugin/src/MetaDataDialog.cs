/*
 * Builds an indexing dialog from a per-document-type XML definition and returns what the user
 * enters as metadata. The constructor reads the window attributes and one DynaField per element
 * under Fields. It then creates an optional prompt label and an IDynaControl for each field,
 * stacks them in rows, and can restore window and field bounds from a positions file. When the
 * dialog closes with OK, it saves positions, checks mandatory fields and routes each value either
 * to the PDF document-info preferences or into the MetaData table. WindowMode decides resizing,
 * field moving, validation and which positions are read or written, and a timer fades the form
 * while the cursor is outside it.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;
using Vallator.Core;
using Vallator.Core.Serialization;

namespace ScanToPDF.Plugin.MetaDataPlugin
{
    public class MetaDataDialog : System.Windows.Forms.Form
    {
        private const int fieldHeight = 20;

        /// <summary>
        /// Read from the definition's displaymode attribute and used outside this class.
        /// </summary>
        internal enum DisplayModes { ShowForEachDocument, ShowAtStart };
        /// <summary>
        /// Locked: fixed field sizes, positions loaded, nothing saved, fixed border. DesignMode:
        /// fixed sizes, fields and buttons movable, no validation, positions loaded and saved.
        /// HorizontalResizing: fields stretch, height pinned, positions loaded and saved.
        /// FullResizing: fields stretch, saved positions never loaded.
        /// </summary>
        enum WindowModes{Locked, DesignMode, HorizontalResizing, FullResizing};

        private System.ComponentModel.IContainer components;
        private Button cmdOK;
        private Timer opacityTimer;
        private PlugInMain plugInMain = null;
        private Hashtable metaData = new Hashtable();
        private int tabIndex = 0;

        /// <summary>
        /// One entry per element child of the definition's Fields node, in document order. This
        /// order is also the row order on the form.
        /// </summary>
        private DynaField[] fieldArray = null;

        /// <summary>
        /// The controls the last layout pass added, kept so a new pass can remove them before
        /// adding fresh ones.
        /// </summary>
        private Control[] lastAddedControls = null;

        private bool ReturnMovesToNextField = false;

        /// <summary>
        /// Extra pixels between rows, added to the fixed 20-pixel row step in LoadField.
        /// </summary>
        private int InterFldSpacing = 1;

        private WindowModes WindowMode = WindowModes.HorizontalResizing;

        internal DisplayModes DisplayMode = DisplayModes.ShowForEachDocument;

        private int startingHeight = 0;

        /// <summary>
        /// Stays true until the constructor finishes, so Resize events raised while the form is
        /// being built are ignored.
        /// </summary>
        private bool loading = true;

        /// <summary>
        /// Opacity used while the cursor is outside the form. The default of 1.0 means no fading
        /// unless the definition sets an opacity.
        /// </summary>
        private double fadeOpacity = 1.0;

        private CSharpRectTracker.RectTracker CSharpTracker = null;

        /// <summary>
        /// Rebuilt by each read of EnteredValues. It holds the controls of mandatory fields left
        /// empty, and stays null when there are none.
        /// </summary>
        private ArrayList mandatoryUnfilledFields = null;

        private Hashtable enteredValues = null;

        private bool OKpressed = false;

        /// <summary>
        /// Top pixel of the first field row. Both the initial layout and the resize re-layout start
        /// here.
        /// </summary>
        private int fldStartPosition = 8;
        private Button cmdCancel;

        private float lastFontSize = 9.75F;

        internal MetaDataDialog(PlugInMain plugInMain)
        {
            this.plugInMain = plugInMain;

            InitializeComponent();

            // The fallback is written back to plugInMain, so the positions file path computed
            // later uses the same name.
            if (plugInMain.plugInDocumentType == string.Empty)
                plugInMain.plugInDocumentType = "Default";

            // Fails for a missing definition file, for example when Default.xml is absent.
            if (!LoadDocumentType(plugInMain.plugInDocumentType))
                throw new Exception("No such doctype");

            // This has to follow LoadDocumentType, because ReturnMovesToNextField is only read
            // from the definition there. When that flag is on, Enter moves between fields instead
            // of pressing OK.
            if (!ReturnMovesToNextField)
                AcceptButton = cmdOK;

            // The Resize handler compares against this height, so the fields are only re-laid out
            // once the height really changes after construction.
            startingHeight = ClientRectangle.Height;

            loading = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// On OK, every entered value except the four docinfo_ keys is merged into this table. A
        /// table assigned beforehand keeps the entries whose keys are not entered.
        /// </summary>
        internal Hashtable MetaData
        {
            get
            {
                return metaData;
            }
            set
            {
                metaData = value;
            }
        }

        private bool FixedSizedFields
        {
            get { return WindowMode == WindowModes.DesignMode || WindowMode == WindowModes.Locked; }
        }

        private bool CanMoveFields
        {
            get { return WindowMode == WindowModes.DesignMode; }
        }

        private bool ShouldPerformFieldValidation
        {
            get { return !CanMoveFields; }
        }

        private bool ShouldFlushWindowPositions
        {
            get { return WindowMode == WindowModes.DesignMode || WindowMode == WindowModes.HorizontalResizing || WindowMode == WindowModes.FullResizing; }
        }

        private bool ShouldLoadWindowPositions
        {
            get { return WindowMode == WindowModes.DesignMode || WindowMode == WindowModes.HorizontalResizing || WindowMode == WindowModes.Locked; }
        }

        private bool SizableWindow
        {
            get { return WindowMode == WindowModes.DesignMode || WindowMode == WindowModes.HorizontalResizing || WindowMode == WindowModes.FullResizing; }

        }

        private bool CanMoveOKCancel
        {
            get{return  WindowMode == WindowModes.DesignMode;}
        }

#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MetaDataDialog));
            this.cmdCancel = new System.Windows.Forms.Button();
            this.opacityTimer = new System.Windows.Forms.Timer(this.components);
            this.cmdOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmdCancel
            // 
            this.cmdCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdCancel.CausesValidation = false;
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(282, 134);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.TabIndex = 1;
            this.cmdCancel.Text = "Cancel";
            // 
            // opacityTimer
            // 
            this.opacityTimer.Enabled = true;
            this.opacityTimer.Interval = 1000;
            this.opacityTimer.Tick += new System.EventHandler(this.OpacityTimerTick);
            // 
            // cmdOK
            // 
            this.cmdOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmdOK.Location = new System.Drawing.Point(202, 134);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.TabIndex = 0;
            this.cmdOK.Text = "OK";
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // MetaDataDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(362, 159);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MetaDataDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Indexing";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MetaDataDialogClosing);
            this.Resize += new System.EventHandler(this.MetaDataDialogResize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MetaDataDialogMouseUp);
            this.MouseEnter += new System.EventHandler(this.MetaDataDialogMouseEnter);
            this.MouseLeave += new System.EventHandler(this.MetaDataDialogMouseLeave);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Closing does not rely on this flag: it checks DialogResult and resets the flag itself.
        /// </summary>
        private void cmdOK_Click(object sender, System.EventArgs e)
        {
            this.OKpressed = true;
        }

        #endregion

        /// <summary>
        /// Walks the form's controls and collects name/value pairs from every IDynaControl whose
        /// field has a non-empty name. Plain prompt labels are skipped. As a side effect it
        /// rebuilds mandatoryUnfilledFields, in Controls order.
        /// </summary>
        Hashtable EnteredValues
        {
            get
            {
                mandatoryUnfilledFields = null;

                Hashtable ht = new Hashtable(fieldArray.Length);

                foreach (Control ctrl in this.Controls)
                {
                    IDynaControl fc = ctrl as IDynaControl;
                    if (fc != null)
                    {
                        string key = fc.DynaField.name;
                        if (key.Length > 0)
                        {
                            object val = fc.Value;
                            if (fc.DynaField.mandatory)
                            {
                                // A mandatory field counts as unfilled when its value is null or
                                // its text is empty.
                                if (val == null || val.ToString() == string.Empty)
                                {
                                    if (mandatoryUnfilledFields == null)
                                        mandatoryUnfilledFields = new ArrayList();

                                    mandatoryUnfilledFields.Add(ctrl);
                                }
                            }
                            // Hashtable.Add throws ArgumentException if two controls carry the
                            // same field name.
                            ht.Add(key, val);
                        }
                    }
                }

                return ht;
            }
        }

        /// <summary>
        /// Takes metaData by ref so that a null table can be replaced with a new one visible to the
        /// caller.
        /// </summary>
        void FlushMetadaData(Hashtable enteredValues, ref Hashtable metaData)
        {
            if(metaData == null)
                metaData = new Hashtable();

            foreach (System.Collections.DictionaryEntry de in enteredValues)
            {
                // Keys are lower-cased only for this comparison, so DocInfo_Title also matches.
                // Keys stored in metaData keep their original case.
                string key = de.Key.ToString().ToLower();
                if (key == "docinfo_author")
                {
                    this.plugInMain.mainForm.CoreSettings.PDFPreferences.author = (string)de.Value;
                }
                else if (key == "docinfo_title")
                {
                    this.plugInMain.mainForm.CoreSettings.PDFPreferences.title = (string)de.Value;
                }
                else if (key == "docinfo_subject")
                {
                    this.plugInMain.mainForm.CoreSettings.PDFPreferences.subject = (string)de.Value;
                }
                else if (key == "docinfo_keywords")
                {
                    this.plugInMain.mainForm.CoreSettings.PDFPreferences.keywords = (string)de.Value;
                }
                else
                {
                    // An existing key is overwritten and a new key is added, so entering the same
                    // field twice never throws here.
                    if (metaData.ContainsKey(de.Key))
                        metaData[de.Key] = de.Value;
                    else
                        metaData.Add(de.Key, de.Value);
                }
            }
        }

        #region Event Handlers

        void fld_Validating(object sender, CancelEventArgs e)
        {
            // DesignMode skips validation so fields can be dragged around without being forced to
            // valid values.
            if (ShouldPerformFieldValidation)
            {
                // Cancelling Validating keeps the focus in the invalid field. cmdCancel has
                // CausesValidation set to false, so it can still be clicked.
                if (!ValidateField((IDynaControl)sender))
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns true when the field has no pattern, when it is empty and optional, or when the
        /// pattern cannot be compiled. Otherwise it returns whether the text matches.
        /// </summary>
        bool ValidateField(IDynaControl ctrl)
        {
            DynaField fld = ctrl.DynaField;

            if (fld.validationPattern != string.Empty)
            {
                // An empty optional field passes even if its pattern would reject an empty string.
                if (ctrl.StringValue == string.Empty && (!fld.mandatory))
                    return true;

                try
                {
                    Regex vr = new Regex(fld.validationPattern);
                    if (!vr.IsMatch(ctrl.StringValue))
                    {
                        // Shows the field's own validationError text, with the dialog caption as
                        // the title.
                        MessageBox.Show(fld.validationError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    return vr.IsMatch(ctrl.StringValue);
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Attached only when ReturnMovesToNextField is set. Marking the key as handled stops the
        /// TextBox from processing the Enter character itself.
        /// </summary>
        void fld_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this.MoveToNextFld((Control)sender);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focuses the first control whose TabIndex is one higher than the sender's. If no control
        /// has that index, focus stays where it is. Since OK and Cancel get the indices after all
        /// fields, Enter in the last field moves to OK.
        /// </summary>
        void MoveToNextFld(Control ctrlField)
        {
            int nextTabIndex = ctrlField.TabIndex + 1;

            foreach (Control child in this.Controls)
            {
                if (child.TabIndex == nextTabIndex)
                {
                    child.Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// Each window attribute is read in its own try block. A missing Window element, a missing
        /// attribute or an unparsable value therefore only leaves that setting at its default.
        /// </summary>
        void LoadWindowDefinition(string definitionFilePath)
        {
            //Load the definition file
            if (File.Exists(definitionFilePath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(definitionFilePath);

                XmlElement root = xmlDoc.DocumentElement;

                // GetElementsByTagName searches all descendants and takes the first Window element
                // found.
                XmlElement wndNode = (XmlElement)root.GetElementsByTagName("Window").Item(0);

                //Caption
                try { this.Text = wndNode.Attributes["caption"].InnerText; }
                catch { }

                //ReturnMovesToNextField
                try { this.ReturnMovesToNextField = Convert.ToBoolean(wndNode.Attributes["returnmovestonextfield"].InnerText); }
                catch { }

                //Inter-field spacing
                try { this.InterFldSpacing = Convert.ToInt16(wndNode.Attributes["interfld"].InnerText); }
                catch { }

                //Window mode
                try
                {
                    // Enum.Parse is case-sensitive here, so "designmode" fails and the mode stays
                    // HorizontalResizing.
                    WindowMode = (WindowModes)Enum.Parse(typeof(WindowModes), wndNode.Attributes["windowmode"].InnerText);
                }
                catch { }


                //Display mode
                try
                {
                    DisplayMode = (DisplayModes)Enum.Parse(typeof(DisplayModes), wndNode.Attributes["displaymode"].InnerText);
                }
                catch { }


                //Opacity
                try
                {
                    string opacityString = wndNode.Attributes["opacity"].InnerText;
                    // The invariant culture makes "0.5" parse the same under any locale setting.
                    double opacity = double.Parse(opacityString, System.Globalization.CultureInfo.InvariantCulture);
                    this.fadeOpacity = opacity;
                }
                catch { }


                //Fields
                XmlElement fldsNode = (XmlElement)root.GetElementsByTagName("Fields").Item(0);

                // Only the element children of Fields are fields; a comment inside Fields is
                // skipped.
                XmlNodeList fldNodes = fldsNode.SelectNodes("*");
                // SelectNodes("*") returns only elements, so the XmlElement cast in the loop
                // cannot fail. A missing Fields node makes SelectNodes throw, and LoadDocumentType
                // catches that.
                fieldArray = new DynaField[fldNodes.Count];

                int i = 0;
                foreach (XmlElement fldNode in fldNodes)
                {
                    fieldArray[i++] = new DynaField(fldNode);
                }
            }
        }

        void WindowSetup()
        {
            int formWidth = 200;
            // The content height plus 40 pixels for the window frame. For example, three fields
            // with spacing 1 end at 71, adding a 23-pixel OK button gives 94, and the form height
            // becomes 134.
            int formHeight = SetupIndexingFields() + 40;

            this.FormBorderStyle = this.SizableWindow ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;


            // Saved bounds are applied first. The resizing modes below then override the height,
            // so only the saved width and location survive in HorizontalResizing.
            if (this.ShouldLoadWindowPositions)
            {
                this.LoadWindowPositions();
            }

            if(WindowMode == WindowModes.FullResizing)
            {
                // FullResizing lets the form shrink to half the computed height. The resize
                // handler shrinks text box fonts when the fields no longer fit.
                this.MinimumSize = new System.Drawing.Size(formWidth, formHeight / 2);
                this.Height = formHeight;
            }
            else if(WindowMode == WindowModes.HorizontalResizing)
            {
                int maxWidth = 3000;
                // Equal minimum and maximum heights pin the height, so only the width can change,
                // up to 3000 pixels.
                this.MinimumSize = new System.Drawing.Size(formWidth, formHeight);
                this.MaximumSize = new System.Drawing.Size(maxWidth, formHeight);
                this.Height = formHeight;
            }

            this.Refresh();
        }

        /// <summary>
        /// Creates every field's controls, replaces the previous dynamic controls, and places OK
        /// and Cancel. It returns the vertical position just below the last row plus one button
        /// height.
        /// </summary>
        int SetupIndexingFields()
        {
            ArrayList controlArrayList = new ArrayList();

            Control[] ctrlArray = null;
            int vPos = fldStartPosition;

            //Create the form fields
            foreach (DynaField fld in this.fieldArray)
            {
                LoadField(fld, ref vPos, ref controlArrayList);
            }

            //Delete previously added dynamic controls
            if (this.lastAddedControls != null && this.lastAddedControls.Length > 0)
            {
                // Removing the earlier set first means that running layout again does not leave
                // duplicate fields on the form.
                foreach (Control ctrl in this.lastAddedControls)
                    this.Controls.Remove(ctrl);
                this.lastAddedControls = null;
            }

            //Add the just created controls to the form
            if (controlArrayList.Count > 0)
            {
                ctrlArray = new Control[controlArrayList.Count];
                controlArrayList.CopyTo(ctrlArray);
                this.Controls.AddRange(ctrlArray);
                this.lastAddedControls = ctrlArray;
            }

            vPos += this.cmdOK.Height;

            // In DesignMode the buttons get the drag handler and a top-left anchor, so their saved
            // absolute positions are not shifted by resizing.
            if (this.CanMoveOKCancel)
            {
                this.cmdCancel.MouseDown += new MouseEventHandler(this.fld_MouseDown);
                this.cmdOK.MouseDown += new MouseEventHandler(this.fld_MouseDown);
                this.cmdCancel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.cmdOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            else
            {
                // Cancel goes 5 pixels from the right and bottom edges and OK 5 pixels to its
                // left. The Bottom|Right anchor is applied after the move, so the buttons keep
                // these margins when the form is resized.
                int okButtonVertPos = this.ClientRectangle.Height - 5 - this.cmdCancel.Height;
                this.cmdCancel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.cmdCancel.Location = new System.Drawing.Point(this.ClientRectangle.Width - 5 - this.cmdCancel.Width, okButtonVertPos);
                this.cmdCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                this.cmdOK.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                this.cmdOK.Location = new System.Drawing.Point(this.cmdCancel.Left - 5 - this.cmdOK.Width, okButtonVertPos);
                this.cmdOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            }

            //Adjust form height
            return vPos;
        }

        /// <summary>
        /// Appends an optional prompt label and the field control to controlArrayList, then
        /// advances position by one row. Every row takes 20 pixels plus InterFldSpacing, whatever
        /// the control's real height.
        /// </summary>
        void LoadField(DynaField fld, ref int position, ref ArrayList controlArrayList)
        {
            const int fieldHeight = 20;

            //sizes with full Width
            Size lblSize = new Size(90, fieldHeight);
            Size ctrlSizeWithLabel = new Size(250, fieldHeight);
            Size ctrlSize = new Size(600, fieldHeight);

            string fieldPrompt = string.Empty;
            Point fldPoint = Point.Empty;
            Size fldSize = Size.Empty;

            //Form the prompt label if required
            if (fld.RequiresPromptLabel)
            {
                Label lblFldPrompt = new Label();
                // The name+"label" name is what lets the positions file store and restore the
                // label's bounds.
                lblFldPrompt.Name = fld.name + "label";
                lblFldPrompt.AutoSize = true;
                lblFldPrompt.Location = new Point(10, position);
                lblFldPrompt.Text = fld.prompt;
                lblFldPrompt.TabIndex = 0;

                if (CanMoveFields)
                    lblFldPrompt.MouseDown += new MouseEventHandler(fld_MouseDown);

                // In the fixed modes labels keep their size. Otherwise they anchor to all four
                // sides and stretch with the form.
                if (this.FixedSizedFields)
                    lblFldPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                else
                    lblFldPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                controlArrayList.Add(lblFldPrompt);

                fld.FormLabel = lblFldPrompt;

                // With a label, the control starts at x=100 and is 250 wide. Without one, it
                // starts at x=10, is 600 wide and shows the prompt as its initial text.
                fldPoint = new Point(100, position);
                fldSize = ctrlSizeWithLabel;
            }
            else
            {
                fieldPrompt = fld.prompt;
                fldPoint = new Point(10, position);
                fldSize = ctrlSize;
            }

            // tabIndex advances for every field, including Label fields, whose controls do not
            // take the index.
            Control fldControl = GetNewControlInstance(fld, fld.name, fld.fieldType, fieldPrompt, fldPoint, fldSize, tabIndex++);

            controlArrayList.Add(fldControl);

            InitialiseDynaControl(fld, (IDynaControl)fldControl);

            // For example, with spacing 1 the rows start at 8, 29 and 50.
            int fieldHeightTotal = ctrlSize.Height + this.InterFldSpacing;
            position = position + fieldHeightTotal;
        }

        /// <summary>
        /// Links the field and its control both ways, hooks validation and optional Enter
        /// navigation, then loads the expanded default value and value list.
        /// </summary>
        private void InitialiseDynaControl(DynaField fld, IDynaControl dynaControl)
        {
            dynaControl.DynaField = fld;
            // The resize code reaches the controls through fld.FormControl, so this back link must
            // be set for every field.
            fld.FormControl = dynaControl;

            dynaControl.Validating += new CancelEventHandler(fld_Validating);

            if (this.ReturnMovesToNextField)
                dynaControl.KeyPress += new KeyPressEventHandler(this.fld_KeyPress);

            if (this.CanMoveFields)
                ((Control)dynaControl).MouseDown += new MouseEventHandler(this.fld_MouseDown);

            //Initialise the current value
            string valueText = String.Empty;
            // If the expression cannot be expanded, the field starts empty instead of showing
            // partial output.
            if (!this.plugInMain.mainForm.ExpandVariableExpression(fld.defaultValueFormat, out valueText))
            {
                valueText = String.Empty;
            }

            //Initialise the list
            string valueListText = String.Empty;
            if(this.plugInMain.mainForm.ExpandVariableExpression(fld.defaultValueListFormat, out valueListText))
            {
                // The list is split on commas without trimming, so "A, B" gives "A" and " B".
                String[] valueList = valueListText.Split(",".ToCharArray());
                dynaControl.ValueList = valueList;
            }

            // The value is set after the list, so controls that use items already have them when
            // the value arrives.
            dynaControl.Value = valueText;
            dynaControl.CharacterCasing = fld.characterCasing;
        }

        /// <summary>
        /// Picks the control class from the field type and then applies location and prompt text. A
        /// field type outside the switch gives a null result.
        /// </summary>
        private Control GetNewControlInstance(DynaField fld, string fieldName, DynaField.FieldType fieldType, string fieldPrompt, Point fldLocation, Size fldSize, int tabIndex)
        {
            const int dateFieldSize = 250;

            Control fldControl = null;

            switch (fieldType)
            {
                case DynaField.FieldType.Label:
                    fldControl = new DynaLabel(this.FixedSizedFields);
                    break;
                case DynaField.FieldType.TextBox:
                    fldControl = new DynaTextBox(this.FixedSizedFields);
                    break;
                case DynaField.FieldType.CheckBox:
                    fldControl = new DynaCheckBox(this.FixedSizedFields);
                    break;
                case DynaField.FieldType.DropDownList:
                    fldControl = new DynaDropdownList(this.FixedSizedFields, ComboBoxStyle.DropDownList);
                    break;
                case DynaField.FieldType.DropDownCombo:
                    fldControl = new DynaDropdownList(this.FixedSizedFields, ComboBoxStyle.DropDown);
                    break;
                case DynaField.FieldType.DropDownSimple:
                    fldControl = new DynaDropdownList(this.FixedSizedFields, ComboBoxStyle.Simple);
                    break;
                case DynaField.FieldType.Date:
                    fldControl = new DynaDate(this.FixedSizedFields);
                    // Date controls are always 250 wide, even in the 600-wide no-label layout.
                    fldSize.Width = dateFieldSize;
                    break;
            }

            IDynaControl dynaControl = fldControl as IDynaControl;
            if (dynaControl != null)
            {
                fldControl.Location = fldLocation;
                dynaControl.StringValue = fieldPrompt;
                // Label-type fields keep their default name, size and tab index. Because they have
                // no name, they are also left out of the positions file.
                if (fieldType != DynaField.FieldType.Label)
                {
                    fldControl.Name = fieldName;
                    fldControl.Size = fldSize;
                    fldControl.TabIndex = tabIndex;
                }
            }

            return fldControl;
        }

        private string GetDefinitionFilePath(string docType)
        {
            // For example, docType "Default" gives DefinitionsFolder followed by Default.xml.
            return this.plugInMain.DefinitionsFolder + Path.DirectorySeparatorChar + docType + ".xml";
        }

        private string GetWindowPositionsFilePath(string docType)
        {
            // Positions are kept per document type in a Positions subfolder of the plug-in folder.
            return PlugInMain.PlugInFolder + Path.DirectorySeparatorChar + "Positions" + Path.DirectorySeparatorChar + docType + ".xml";
        }

        private bool LoadDocumentType(string docType)
        {
            try
            {
                //Load the definition file
                string xmlFile = GetDefinitionFilePath(docType);
                // This returns false only for an empty docType or a missing file, which makes the
                // constructor throw.
                if (docType == string.Empty || !File.Exists(xmlFile))
                    return false;
                
                // The definition must be loaded before WindowSetup, because layout reads
                // fieldArray, WindowMode and the spacing it sets.
                LoadWindowDefinition(xmlFile);

                WindowSetup();

                // Finally make sure that the Accept and Cancel buttons have been added as
                // the last two fields.
                this.cmdOK.TabIndex = this.tabIndex++;
                this.cmdCancel.TabIndex = this.tabIndex++;
            }
            catch (Exception)
            {

            }
            // Exceptions raised while loading or laying out are caught, and true is still
            // returned.
            return true;
        }

        #endregion

        private void MetaDataDialogClosing(object sender, CancelEventArgs e)
        {
            // Positions and values are only processed when the dialog is closed through OK. Cancel
            // and the close box leave the metadata unchanged. OK's DialogResult tells it, as on
            // Mono the form closes before OK's Click (which sets OKpressed) runs.
            if (this.DialogResult == DialogResult.OK)
            {
                // Positions are written before the mandatory check, so they are saved even when
                // the close is cancelled below.
                if (this.ShouldFlushWindowPositions)
                    this.FlushWindowPositions();

                this.OKpressed = false;

                //Collect metadata
                this.enteredValues = this.EnteredValues;

                //Check that mandatory fields are not empty
                if (this.mandatoryUnfilledFields != null && this.mandatoryUnfilledFields.Count > 0)
                {
                    // Only the first unfilled field is reported and focused. Setting e.Cancel
                    // keeps the dialog open so the user can fill it.
                    IDynaControl fld = (IDynaControl)this.mandatoryUnfilledFields[0];
                    this.plugInMain.mainForm.ScanToPDFUI.MessageBoxError(string.Format(this.plugInMain.GetResourceString("MandatoryField.Error"), fld.DynaField.name));
                    fld.Focus();
                    e.Cancel = true;
                    return;
                }

                // Reached only when every mandatory field has a value, so metadata is never
                // updated with required fields missing.
                this.FlushMetadaData(this.enteredValues, ref this.metaData);
            }
        }

        #region FieldLayoutStuff

        /// <summary>
        /// Spreads the fields down the new client height, with equal gaps between them. For
        /// example, a 200-pixel client and three 20-pixel fields leave 140 free, giving gaps of 46
        /// and tops at 8, 74 and 140.
        /// </summary>
        private void MetaDataDialogResize(object sender, EventArgs e)
        {
            if (loading || FixedSizedFields)
                return;

            if (ClientRectangle.Height != this.startingHeight)
            {
                SuspendLayout();

                //determine minimum size
                int totalFieldHeight = this.TotalFieldsSize;

                if (totalFieldHeight > ClientRectangle.Height)
                {
                    // When the fields overflow, text box fonts drop to 7 points and the heights
                    // are measured again. Nothing grows the fonts back afterwards.
                    ChangeFontSizes(7.0F);
                    totalFieldHeight = this.TotalFieldsSize;
                }

                int freeSpace = ClientRectangle.Height - totalFieldHeight;

                if (freeSpace < 0)//sanity
                    freeSpace = 0;

                // The gap is the free space divided by the field count, with the remainder
                // discarded.
                int spacerHeight = freeSpace / fieldArray.Length;
                int currentVertPos = fldStartPosition;

                foreach (DynaField fld in fieldArray)
                {
                    //Reposition
                    if (fld.FormLabel != null)
                        fld.FormLabel.Top = currentVertPos;
                    // Labels and controls share a row top, so the gap comes only from control
                    // heights, not label heights.
                    fld.FormControl.Top = currentVertPos;

                    //prepare for next iteration
                    currentVertPos += fld.FormControl.Height + spacerHeight;

                }
                ResumeLayout();
            }
        }

        /// <summary>
        /// Sums only the field controls' heights; prompt labels are not counted.
        /// </summary>
        int TotalFieldsSize
        {
            get
            {
                int totSize = 0;

                foreach (DynaField fld in fieldArray)
                {
                    totSize += fld.FormControl.Height;
                }
                return totSize;
            }
        }

        /// <summary>
        /// Only TextBox-based controls get the new font, built from each one's current font family
        /// at the given size.
        /// </summary>
        void ChangeFontSizes(float fontSize)
        {
            foreach (DynaField fld in fieldArray)
            {
                if (fld.FormControl is TextBox)
                {

                    Font newFont = new Font(fld.FormControl.Font.Name, fontSize);
                    fld.FormControl.Font = newFont;
                }
            }
            this.lastFontSize = fontSize;

        }

        /// <summary>
        /// Attached only in DesignMode. It brings the pressed control to the front, releases mouse
        /// capture and wraps the control in a fresh tracker, replacing any earlier one.
        /// </summary>
        void fld_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Control currentControl = (Control)sender;
            currentControl.BringToFront();
            currentControl.Capture = false;

            if (this.Controls.Contains(CSharpTracker))
            {
                this.Controls.Remove(CSharpTracker);
            }


            this.CSharpTracker = new CSharpRectTracker.RectTracker(currentControl);
            this.Controls.Add(this.CSharpTracker);
            this.CSharpTracker.BringToFront();
            this.CSharpTracker.Draw();

            // Pressing OK in DesignMode saves positions on mouse down, before the button's click
            // closes the form.
            if (sender is Button)
            {
                if ((Button)sender == cmdOK)
                {
                    if (ShouldFlushWindowPositions)
                        FlushWindowPositions();
                }
            }
        }

        /// <summary>
        /// Releasing the mouse over the form takes the tracker away again.
        /// </summary>
        private void MetaDataDialogMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Controls.Remove(this.CSharpTracker);
        }

        /// <summary>
        /// Writes a Window element with the serialized form bounds. In the fixed-size modes it also
        /// adds a Fields element holding one child per named control, with serialized bounds. Since
        /// Locked never saves, field bounds are in practice only written in DesignMode.
        /// </summary>
        private void FlushWindowPositions()
        {
            string winPositionFilePath = this.GetWindowPositionsFilePath(this.plugInMain.plugInDocumentType);

            XmlDocument xmlDoc = new XmlDocument();

            Rectangle wndPosition = new Rectangle(this.Location, this.Size);
            XmlElement root = xmlDoc.CreateElement("Window");
            XmlAttribute wndPositionAttr = xmlDoc.CreateAttribute("position");
            wndPositionAttr.InnerText = Vallator.Core.Serialization.SerializationHelper.SerializeToXML(wndPosition);
            root.Attributes.Append(wndPositionAttr);

            //Only store field positions if we are going to reposition them
            if (FixedSizedFields)
            {
                //Prepare a node to store fields
                XmlElement fldsNode = xmlDoc.CreateElement("Fields");
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl != null && ctrl.Name != null && ctrl.Name != string.Empty)
                    {
                        // The control name becomes the element name. A name that is not a valid
                        // XML name makes CreateElement throw.
                        XmlElement fldNode = xmlDoc.CreateElement(ctrl.Name);

                        Rectangle fldPosition = ctrl.Bounds;
                        wndPositionAttr = xmlDoc.CreateAttribute("position");
                        wndPositionAttr.InnerText = Vallator.Core.Serialization.SerializationHelper.SerializeToXML(fldPosition);
                        fldNode.Attributes.Append(wndPositionAttr);

                        fldsNode.AppendChild(fldNode);
                    }
                }
                root.AppendChild(fldsNode);
            }


            xmlDoc.AppendChild(root);

            //Save the positions file
            Directory.CreateDirectory(Path.GetDirectoryName(winPositionFilePath));
            // Any old file is deleted before saving, so the new document fully replaces it.
            GlobalHelper.DeleteFile(winPositionFilePath);
            xmlDoc.Save(winPositionFilePath);
        }

        /// <summary>
        /// Restores window bounds from the positions file and, in the fixed-size modes, field
        /// bounds as well. Unreadable data leaves the layout defaults in place.
        /// </summary>
        private void LoadWindowPositions()
        {
            string winPositionFilePath = this.GetWindowPositionsFilePath(this.plugInMain.plugInDocumentType);
            if (File.Exists(winPositionFilePath))
            {
                SuspendLayout();

                XmlDocument xmlDoc = new XmlDocument();
                try
                {
                    // A malformed file is caught below, and ResumeLayout still runs after the
                    // catch.
                    xmlDoc.Load(winPositionFilePath);

                    XmlElement root = xmlDoc.DocumentElement;

                    //Positions

                    try
                    {
                        //Window
                        Rectangle wndPosition = SerializationHelper.DeSerializeFromXML(root.Attributes["position"].InnerText);
                        this.Location = wndPosition.Location;
                        this.Size = wndPosition.Size;
                    }
                    catch
                    {
                        //Do nothing, use the defaults
                    }

                    // In the stretching modes saved field bounds are ignored, so rows keep their
                    // computed layout.
                    if (FixedSizedFields)
                        this.PositionAndSizeFields(root);
                }
                catch { }  //Do nothing - use default values

                ResumeLayout();
            }
        }

        /// <summary>
        /// Matches each child of the Fields element to the control with the same name and applies
        /// its bounds. Names with no matching control are skipped.
        /// </summary>
        void PositionAndSizeFields(XmlElement root)
        {
            foreach(XmlNode positionNode in root.ChildNodes)
            {
                if (positionNode.LocalName == "Fields")
                {
                    foreach (XmlNode fldNode in positionNode.ChildNodes)
                    {
                        Control ctrl = GetControlFromName(fldNode.Name);
                        if (ctrl != null)
                        {
                            // A node without a position attribute throws here. The caller's catch
                            // stops the loop, so the remaining fields keep their computed
                            // positions.
                            Rectangle fldPosition = SerializationHelper.DeSerializeFromXML(fldNode.Attributes["position"].InnerText);
                            ctrl.Location = fldPosition.Location;
                            ctrl.Size = fldPosition.Size;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first direct child control with this name, or null.
        /// </summary>
        Control GetControlFromName(string ctrlName)
        {
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl.Name == ctrlName)
                    return ctrl;
            }
            return null;
        }

        #endregion

        /*
         * Methods to do with making the meta data dialog visible when the user
         * hovers the mouse over it.
        */
        private void MakeVisible()
        {
            // Full opacity while the cursor is over the form.
            SetOpacity(1);
        }

        private void MakeInvisible()
        {
            // Applies the faded opacity from the definition.
            SetOpacity(fadeOpacity);
        }

        private void SetOpacity(double opacity)
        {
            // The timer calls this every second, so an unchanged value is not assigned again.
            if (this.Opacity != opacity)
            {
                this.Opacity = opacity;
            }
        }

        private bool CheckMouseInBounds(Point cPos)
        {
            // Form Bounds and Cursor.Position are both in screen coordinates, so they can be
            // compared directly.
            return this.Bounds.Contains(cPos);
        }

        private void MetaDataDialogMouseEnter(object sender, EventArgs e)
        {
            MakeVisible();
        }

        private void MetaDataDialogMouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the cursor moves onto a child control, so the form only
            // fades when the cursor is really outside its bounds.
            if(!CheckMouseInBounds(Cursor.Position))
            {
                MakeInvisible();
            }
        }

        /// <summary>
        /// Once a second, this corrects the opacity in case an enter or leave event was missed.
        /// </summary>
        private void OpacityTimerTick(object sender, EventArgs e)
        {
            if(CheckMouseInBounds(Cursor.Position))
            {
                MakeVisible();
                return;
            }
            MakeInvisible();
        }
    }
}
