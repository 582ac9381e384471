/*
 * Edits the barcode recognition settings of the parent plugin on an options-dialog page. The
 * constructor takes the plugin's settings object, fills the script editor's highlighting lists and
 * creates the two enum-to-text dictionaries. OnInit first loads the localised texts and then calls
 * LoadData, which copies each setting into its control. On apply, FlushData copies the controls
 * back into the same settings object, turning checked list items into combined flag values, and
 * the object is handed to the parent to save. DataLoaded and DataChanged record which of these
 * steps have run, and AdvancedMode keeps the advanced group's visibility and button text in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Vallator.Core;
using ScanToPDF.Core;
using Vallator.Gui.OptionsDialog;
using System.Xml.Serialization;

using DTKBarReader;
using ScanToPDF;
using Vallator.Core.Localisation;
using Vallator.Gui;
using Vallator.Parsers;

namespace ScanToPDF.Plugin.BarcodeRecognition
{
    public partial class BarcodeRecognitionSettingsPage : Vallator.Gui.OptionsDialog.PropertyPage, IScanToPDFPropertyPage, ILocalisable
    {
        #region Parameters to access the localiser

        /// <summary>
        /// The plugin that owns this page. It supplies the settings object, the folder, the profile
        /// dependence flag and the shared list-loading helpers.
        /// </summary>
        private PlugInMain ParentInstance { get; set; }

        private ILocaliser Localiser { get; set; }

        #endregion


        #region Private members

        /// <summary>
        /// The plugin's own settings object, not a copy made here. LoadData reads it and FlushData
        /// writes straight back into it.
        /// </summary>
        BarcodeRecognitionSettings editedSettings = null;
        /// <summary>
        /// Backing field for AdvancedMode. SetAdvancedModeButton reads it directly to pick the
        /// button text.
        /// </summary>
        bool _AdvancedMode = false;

        #region ValueDictionary declaration
        /// <summary>
        /// Maps each timeout action to its localised display text. The keys are fixed in the
        /// constructor and only the texts change when the language changes.
        /// </summary>
        private System.Collections.Generic.IDictionary<OnTimeoutProceedWithAction, string> onTimeoutProceedWithActionValueDictionary;
        private System.Collections.Generic.IDictionary<DTKBarReader.QuietZoneSizeEnum, string> quietZoneSizeValueDictionary;
        #endregion

        #endregion

        #region AdvancedMode property
        /// <summary>
        /// Setting this also shows or hides the advanced group and relabels the button, so callers
        /// never update those controls themselves.
        /// </summary>
        private bool AdvancedMode
        {
            get
            {
                return _AdvancedMode;
            }
            set
            {
                this._AdvancedMode = value;
                // These null checks let the setter run even when the designer did not create the
                // controls, since the constructor carries on if InitializeComponent throws.
                if (advancedOptions != null)
                {
                    advancedOptions.Visible = this._AdvancedMode;
                }
                if (advancedModeButton != null)
                {
                    SetAdvancedModeButton(this.Localiser);
                }
            }
        }
        #endregion AdvancedMode property


        /// <summary>
        /// Order matters here: the controls must exist before the editor lists are filled, and the
        /// dictionaries are created with empty texts that LoadLanguageDependentResources later
        /// overwrites through the indexer.
        /// </summary>
        public BarcodeRecognitionSettingsPage(PlugInMain plugInMain)
        {
            this.ParentInstance = plugInMain;
           this.Localiser = ParentInstance.ScanToPDFInstance.Localiser;

            this.DataLoaded = false;
            this.DataChanged = false;
            try
            {
                this.InitializeComponent();
            }
            catch
            {
            }

            // The page edits this same instance, so any change made by FlushData is visible to the
            // plugin even before SaveEditSettings is called.
            this.editedSettings = plugInMain.PlugInSettings;


            // Loads the page icon from a resource embedded in this assembly, looked up by its full
            // manifest name.
            this.Image = Vallator.Core.ResourceHelper.LoadBitmap(this.GetType(),
                "ScanToPDF.Plugin.BarcodeRecognition.Resources.barcode-48x48.png");


            // Each host variable name becomes a keyword in the action script editor, and each
            // function name is added as a method with "()" appended, so both are highlighted.
            foreach (VariableDefinition variableDefinition in plugInMain.ScanToPDFInstance.VariableDefinitions.Values)
            {
                this.actionScriptTextBox.Settings.Keywords.Add(variableDefinition.Name);
            }
            foreach (FunctionDefinition functionDefinition in plugInMain.ScanToPDFInstance.FunctionDefinitions.Values)
            {
                this.actionScriptTextBox.Settings.Methods.Add(functionDefinition.Name + "()");
            }
            // This runs after both lists are filled, so the token set it builds includes every
            // name added above.
            this.actionScriptTextBox.CompileTokens();

            #region QuietZoneSizeEnum value dictionary
            // All four keys are added with empty texts. The indexer writes in
            // LoadLanguageDependentResources need the keys to exist already, and a second Add of
            // the same key would throw.
            quietZoneSizeValueDictionary = new System.Collections.Generic.Dictionary<DTKBarReader.QuietZoneSizeEnum, string>();
            quietZoneSizeValueDictionary.Add(QuietZoneSizeEnum.QZ_NORMAL, string.Empty);
            quietZoneSizeValueDictionary.Add(QuietZoneSizeEnum.QZ_LARGE, string.Empty);
            quietZoneSizeValueDictionary.Add(QuietZoneSizeEnum.QZ_SMALL, string.Empty);
            quietZoneSizeValueDictionary.Add(QuietZoneSizeEnum.QZ_EXTRASMALL, string.Empty);
            #endregion

            #region OnTimeoutProceedWith action value dictionary
            onTimeoutProceedWithActionValueDictionary = new System.Collections.Generic.Dictionary<OnTimeoutProceedWithAction, string>();
            onTimeoutProceedWithActionValueDictionary.Add(OnTimeoutProceedWithAction.DoNothing, string.Empty);
            onTimeoutProceedWithActionValueDictionary.Add(OnTimeoutProceedWithAction.ErrorCase, string.Empty);
            onTimeoutProceedWithActionValueDictionary.Add(OnTimeoutProceedWithAction.TryAgainWithExtraImageCleaning, string.Empty);
            #endregion
        }

        /// <summary>
        /// Gives an empty string instead of failing when no parent plugin was supplied.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (this.ParentInstance != null)
                {
                    return this.ParentInstance.Name;
                }
                else
                {
                    return string.Empty;
                }

            }
        }

        /// <summary>
        /// Comes straight from the parent plugin. It assumes ParentInstance is not null.
        /// </summary>
        public string SettingsFolder
        {
            get
            {
                return this.ParentInstance.PlugInDataFolder;
            }
        }

        #region IScanToPDFPropertyPage Members

        public bool CanBeDocumentProfileDependent
        {
            get { return true; }
        }

        /// <summary>
        /// The page itself always allows profile dependence, but the current state is held by the
        /// plugin.
        /// </summary>
        public bool IsDocumentProfileDependent
        {
            get { return this.ParentInstance.IsDocumentProfileDependent; }
        }

        /// <summary>
        /// Each read returns a new delegate bound to GlobalCheckChange, for the host to attach to
        /// its global-option check box.
        /// </summary>
        public EventHandler RepondToGlobalOptionCheckChange
        {
            get
            {
                return new EventHandler(this.GlobalCheckChange);
            }
        }

        /// <summary>
        /// Ticking the global box makes the plugin profile-independent, and clearing it makes it
        /// depend on the profile again. In both cases the plugin then reloads its document profile.
        /// </summary>
        private void GlobalCheckChange(object sender, EventArgs e)
        {
            this.ParentInstance.IsDocumentProfileDependent = !((CheckBox)sender).Checked;
            this.ParentInstance.ReloadDocumentProfile();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the control's own IsDisposed.
        /// </summary>
        bool IScanToPDFPropertyPage.IsDisposed
        {
            get
            {
                return base.IsDisposed;
            }
        }
        #endregion

        /// <summary>
        /// Language texts are loaded before the data so the list controls have their localised
        /// entries before LoadData selects values in them.
        /// </summary>
        public override void OnInit()
        {
            // Force first language load
            this.LoadLanguageDependentResources(this.ParentInstance.ScanToPDFInstance.Localiser);

            // Load data
            try
            {
                // Any exception while loading leaves DataLoaded false, so OnApply skips FlushData
                // and saves the settings unchanged. For example, a stored timeout above the spin
                // box maximum of 60 makes the Value setter throw.
                this.LoadData();
            }
            catch
            {
                this.DataLoaded = false;
            }
        }

        /// <summary>
        /// Each time the page becomes active it asks the host to set up help topics for it.
        /// </summary>
        public override void OnSetActive()
        {
            this.ParentInstance.ScanToPDFInstance.InitialiseHelpTopics(this);
        }

        /// <summary>
        /// When the data has loaded, the controls are copied into the edited settings before they
        /// are handed to the parent to save.
        /// </summary>
        public override void OnApply()
        {
            if (this.DataLoaded)
            {
                this.FlushData();
            }
            this.ParentInstance.SaveEditSettings(editedSettings);
        }

        #region ILocalisable Members

        /// <summary>
        /// This can run again after a language change. The whole block is skipped when localiser is
        /// null, so the control texts stay as they were.
        /// </summary>
        public override void LoadLanguageDependentResources(ILocaliser localiser)
        {
            base.LoadLanguageDependentResources(localiser);

            if (localiser != null)
            {
                #region General
                disableCheckBox.Text = localiser.ResourceString("BarcodeRecognition.Disabled.Text");
                #endregion

                #region Main Tabs
                bcParamsTabPage.Text = localiser.ResourceString("BarcodeRecognition.Recognition.Text");
                regexCaptureTabPage.Text = localiser.ResourceString("BarcodeRecognition.RegexCapture.Text");
                noRequestedLabel.Text = localiser.ResourceString("BarcodeRecognition.NumberOfBarcodeRequested.Text");
                advancedTabPage.Text = localiser.ResourceString("BarcodeRecognition.AdvancedTab.Text");
                #endregion

                #region Barcodes and Options tab page
                labelBarcodeTypes.Text = localiser.ResourceString("BarcodeRecognition.BarcodeTypes.Text");
                labelBarCodeDirection.Text = localiser.ResourceString("BarcodeRecognition.BarCodeDirection.Text");
                #endregion

                #region Advanced options Tab page
                labelGranularity.Text = localiser.ResourceString("BarcodeRecognition.Granularity.Text");

                thresholdAutomaticRadioButton.Text = localiser.ResourceString("BarcodeRecognition.AutomaticThreshold.Text");
                thresholdAdaptiveRadioButton.Text = localiser.ResourceString("BarcodeRecognition.AdaptiveThreshold.Text");
                thresholdFixedRadioButton.Text = localiser.ResourceString("BarcodeRecognition.FixedThreshold.Text");

                #region Load QuietZoneSizeEnum string to culture dependent values and load into combo box.
                // Overwrites the display texts of the existing keys, so the dictionary keeps its
                // four entries and only their captions change.
                this.quietZoneSizeValueDictionary[QuietZoneSizeEnum.QZ_NORMAL] = localiser.ResourceString("BarcodeRecognition.QuietZoneSize.Normal");
                this.quietZoneSizeValueDictionary[QuietZoneSizeEnum.QZ_LARGE] = localiser.ResourceString("BarcodeRecognition.QuietZoneSize.Large");
                this.quietZoneSizeValueDictionary[QuietZoneSizeEnum.QZ_SMALL] = localiser.ResourceString("BarcodeRecognition.QuietZoneSize.Small");
                this.quietZoneSizeValueDictionary[QuietZoneSizeEnum.QZ_EXTRASMALL] = localiser.ResourceString("BarcodeRecognition.QuietZoneSize.ExtraSmall");

                this.quietZoneSizeLabel.Text = localiser.ResourceString("BarcodeRecognition.QuietZoneSize.Text");

                // The current selection is read here with NORMAL as the fallback, but the list
                // reload below selects the stored settings value instead.
                QuietZoneSizeEnum specifiedQuietZoneSizeValue = QuietZoneSizeEnum.QZ_NORMAL;
                if (quietZoneSizeComboBox.SelectedValue != null)
                {
                    try
                    {
                        specifiedQuietZoneSizeValue = (QuietZoneSizeEnum)quietZoneSizeComboBox.SelectedValue;
                    }
                    catch
                    {
                        // We use a default value if nothing is configured
                    }
                }
                this.ParentInstance.ScanToPDFInstance.LoadListControl(quietZoneSizeComboBox,
                    quietZoneSizeValueDictionary, this.editedSettings.QuietZoneSize);
                #endregion Load QuietZoneSizeEnum string to culture dependent values and load into combo box.

                errorCheckCheckBox.Text = localiser.ResourceString("BarcodeRecognition.ErrorCheck.Text");

                #endregion

                #region Timeout and action page

                labelTimeOut.Text = localiser.ResourceString("BarcodeRecognition.RecognitionTimout.Text");
                actionScriptTabPage.Text = localiser.ResourceString("BarcodeRecognition.ActionScript.Text");

                #region Load OnTimeoutProceedWithAction values to culture dependent values and load into combo box.
                onTimeoutProceedWithLabel.Text = localiser.ResourceString("BarcodeRecognition.ProceedWithActionLabel.Text");
                onTimeoutProceedWithActionValueDictionary[OnTimeoutProceedWithAction.DoNothing] = localiser.ResourceString("BarcodeRecognition.ProceedWithAction.DoNothing");
                onTimeoutProceedWithActionValueDictionary[OnTimeoutProceedWithAction.ErrorCase] = localiser.ResourceString("BarcodeRecognition.ProceedWithAction.ErrorCase");
                onTimeoutProceedWithActionValueDictionary[OnTimeoutProceedWithAction.TryAgainWithExtraImageCleaning] = localiser.ResourceString("BarcodeRecognition.ProceedWithAction.TryAgainWithExtraImageCleaning");

                // Keeps the user's current, possibly unsaved choice across a language reload. It
                // falls back to DoNothing when nothing is selected or the selected value is not
                // this enum.
                OnTimeoutProceedWithAction specifiedOnTimeoutProceedWithActionValue =
                     OnTimeoutProceedWithAction.DoNothing;
                if (this.onTimeoutProceedWithComboBox.SelectedValue != null)
                {
                    try
                    {
                        specifiedOnTimeoutProceedWithActionValue =
                            (OnTimeoutProceedWithAction)this.onTimeoutProceedWithComboBox.SelectedValue;
                    }
                    catch
                    {
                        // We use a default value if nothing is configured
                    }
                }
                // Rebuilds the combo from the newly localised dictionary and selects the value
                // found above.
                this.ParentInstance.ScanToPDFInstance.LoadListControl(onTimeoutProceedWithComboBox,
                    onTimeoutProceedWithActionValueDictionary, specifiedOnTimeoutProceedWithActionValue);
                #endregion Load OnTimeoutProceedWithAction values to culture dependent values and load into combo box.

                #endregion

                #region Advanced options
                advancedOptions.Text = localiser.ResourceString("BarcodeRecognition.AdvancedOptions.Text");
                cbDilate.Text = localiser.ResourceString("BarcodeRecognition.ImageDilate.Text");
                cbDespeckle.Text = localiser.ResourceString("BarcodeRecognition.ImageDespekle.Text");
                cbErode.Text = localiser.ResourceString("BarcodeRecognition.ImageErode.Text");
                cbSharp.Text = localiser.ResourceString("BarcodeRecognition.ImageSharpen.Text");
                #endregion

                // The button text depends on both the language and the current mode, so it is set
                // again here after any language change.
                SetAdvancedModeButton(localiser);

            }
        }

        /// <summary>
        /// Chooses the "on" or "off" resource key from the backing field. It assumes localiser is
        /// not null.
        /// </summary>
        void SetAdvancedModeButton(ILocaliser localiser)
        {
            string buttonTextKey = this._AdvancedMode
                ? "BarcodeRecognition.AdvancedButtonOn.Text"
                : "BarcodeRecognition.AdvancedButtonOff.Text";
            this.advancedModeButton.Text = localiser.ResourceString(buttonTextKey);
        }
        #endregion

        #region Accessors
        private bool DataLoaded { get; set; }

        private bool DataChanged { get; set; }

        /// <summary>
        /// True once LoadData has started, and reset by OnInit if loading failed. The host uses it
        /// to decide whether to flush.
        /// </summary>
        public bool ShouldFlush
        {
            get { return this.DataLoaded; }
        }

        /// <summary>
        /// Becomes true only after FlushData has run. It is never reset on this page.
        /// </summary>
        public bool ShouldSave
        {
            get { return this.DataChanged; }
        }

        public void LoadData()
        {
            // DataLoaded is set first, so ShouldFlush reports true even if a later step of the
            // load throws, until OnInit clears it on failure.
            this.DataLoaded = true;
            // The check box means "disabled", so it holds the negation of Enabled.
            this.disableCheckBox.Checked = !this.editedSettings.Enabled;
            // The tab control follows the check box here too, because setting Checked raises
            // CheckedChanged only when the value actually changes.
            this.SetGroup(!this.disableCheckBox.Checked);

            // Barcode types
            Array values;
            try
            {
                // Adds one item per BarcodeType name, with nothing preselected. A failure is
                // ignored, and the check loop below then sees whatever items exist.
                this.ParentInstance.ScanToPDFInstance.LoadListControl(this.barcodeTypeComboBox, Enum.GetNames(typeof(BarcodeType)), string.Empty);
            }
            catch
            {
            }

            // The check loop pairs item index i with the i-th value of Enum.GetValues, so it
            // relies on the items being added in the same order as the enum values.
            values = Enum.GetValues(typeof(BarcodeType));
            for (int lNIndex = 0; lNIndex < this.barcodeTypeComboBox.Items.Count; lNIndex++)
            {
                // An item is checked when its flag is present in the stored mask. For example,
                // with a mask of 0x5, the items whose values are 0x1 and 0x4 are checked and one
                // with value 0x2 is not.
                this.barcodeTypeComboBox.SetItemChecked(lNIndex, (this.editedSettings.BarCodeType & (BarcodeType)values.GetValue(lNIndex)) != (BarcodeType)0);
            }

            // The 2D items are removed only after the check loop, so the index pairing above still
            // holds. A CheckedListBox keeps the check state of the remaining items when others are
            // removed.
            if (!ParentInstance.CanDo2DBarcode)
            {
                this.barcodeTypeComboBox.Items.Remove(Enum.GetName(typeof(BarcodeType), BarcodeType.BT_2D_DETECT));
                this.barcodeTypeComboBox.Items.Remove(Enum.GetName(typeof(BarcodeType), BarcodeType.BT_2D_QR));
                this.barcodeTypeComboBox.Items.Remove(Enum.GetName(typeof(BarcodeType), BarcodeType.BT_2D_DATAMATRIX));
            }
            // Number of barcodes requested
            this.noRequestedNumericUpDown.Value = editedSettings.NumberOfBarcodeRequested;

            // Barcode directions
            try
            {
                // The direction list is filled and checked the same way as the barcode types, with
                // item order matched to Enum.GetValues.
                this.ParentInstance.ScanToPDFInstance.LoadListControl(this.barcodeDirectionComboBox,
                    Enum.GetNames(typeof(BarcodeDirection)), editedSettings.BarCodeDirection.ToString());
            }
            catch
            {
            }
            values = Enum.GetValues(typeof(BarcodeDirection));
            for (int lNIndex = 0; lNIndex < this.barcodeDirectionComboBox.Items.Count; lNIndex++)
            {
                // A direction is checked when its bit is set in the stored direction mask.
                this.barcodeDirectionComboBox.SetItemChecked(lNIndex, (((editedSettings.BarCodeDirection & (BarcodeDirection)values.GetValue(lNIndex)) != 0
                                                            ? true
                                                            : false)));
            }

            // Selects the stored quiet zone size among the localised entries.
            this.ParentInstance.ScanToPDFInstance.LoadListControl(this.quietZoneSizeComboBox,
                this.quietZoneSizeValueDictionary, this.editedSettings.QuietZoneSize);

            // Check checksum
            errorCheckCheckBox.Checked = editedSettings.ErrorCheck;
            // Recognition  timeout
            this.timeoutNumericUpDown.Value = editedSettings.RecognitionTimeout;
            this.ParentInstance.ScanToPDFInstance.LoadListControl(this.onTimeoutProceedWithComboBox,
                this.onTimeoutProceedWithActionValueDictionary, this.editedSettings.OnTimeoutProceedWithAction);
            // Advanced Mode
            this.AdvancedMode = this.editedSettings.AdvancedModeEnabled;

            // The three threshold flags come from the settings. If none is true, no radio button
            // is checked and FlushData later falls into the fixed branch.
            this.thresholdAutomaticRadioButton.Checked = this.editedSettings.IsUsingAutomaticThresholdMode;
            this.thresholdFixedRadioButton.Checked = this.editedSettings.IsUsingFixedThresholdMode;
            this.thresholdAdaptiveRadioButton.Checked = this.editedSettings.IsUsingAdaptiveThresholdMode;

            this.cbDilate.Checked = editedSettings.ImageDilate;
            this.cbDespeckle.Checked = editedSettings.ImageDespekle;
            this.cbErode.Checked = editedSettings.ImageErode;
            this.cbSharp.Checked = editedSettings.ImageSharpen;
            // Granularity
            this.granularityNumericUpDown.Value = editedSettings.Granularity;

            // RegexCaptureScript
            this.regexCaptureTextBox.Text = editedSettings.RegexCaptureScript;

            // ActionScript
            this.actionScriptTextBox.Text = editedSettings.ActionScript;
            // Reapplies syntax highlighting to the script text just loaded. Setting Text is done
            // first.
            this.actionScriptTextBox.ProcessAllLines();
        }

        /// <summary>
        /// Writes every control back into editedSettings. It expects both combo boxes to have a
        /// selection, because casting a null SelectedValue to an enum throws.
        /// </summary>
        public void FlushData()
        {
            // Marked before any copy, so ShouldSave is true even if a later step throws.
            this.DataChanged = true;
            this.editedSettings.Enabled = !this.disableCheckBox.Checked;
            // Starts from 0 and ORs in the value of each checked item, so with no item checked the
            // mask stays 0. For example, items mapping to 0x1 and 0x4 give 0x5.
            BarcodeType calculatedBarcodeType = 0;
            for (int index = 0; index < this.barcodeTypeComboBox.Items.Count; index++)
            {
                if (this.barcodeTypeComboBox.GetItemChecked(index))
                {
                    // The value is looked up from the item's text, not from its index, so the 2D
                    // items removed in LoadData do not shift the mapping.
                    BarcodeType checkBarcodeType = (BarcodeType)EnumHelper.GetInternalValueFromText(typeof(ScanToPDF.BarcodeType), this.barcodeTypeComboBox.Items[index].ToString());
                    calculatedBarcodeType |= checkBarcodeType;
                }
            }
            editedSettings.BarCodeType = calculatedBarcodeType;
            // Built the same way as the type mask: the OR of all checked directions, or 0 when
            // none is checked.
            BarcodeDirection calculatedBarcodeDirection = (BarcodeDirection)0;
            for (int index = 0; index < this.barcodeDirectionComboBox.Items.Count; index++)
            {
                if (this.barcodeDirectionComboBox.GetItemChecked(index))
                {
                    BarcodeDirection checkBarcodeDirection = (BarcodeDirection)EnumHelper.GetInternalValueFromText(typeof(ScanToPDF.BarcodeDirection), this.barcodeDirectionComboBox.Items[index].ToString());
                    calculatedBarcodeDirection |= checkBarcodeDirection;
                }
            }
            editedSettings.BarCodeDirection = calculatedBarcodeDirection;
            // NumericUpDown holds a decimal, and its range of 0 to 10 keeps the int cast exact.
            editedSettings.NumberOfBarcodeRequested = (int)this.noRequestedNumericUpDown.Value;

            editedSettings.RecognitionTimeout = (int)this.timeoutNumericUpDown.Value;
            editedSettings.OnTimeoutProceedWithAction = (OnTimeoutProceedWithAction)this.onTimeoutProceedWithComboBox.SelectedValue;

            // Stores the mode that is in effect now, including any toggles made since LoadData.
            editedSettings.AdvancedModeEnabled = this.AdvancedMode;

            // Maps the radio buttons to a number: automatic gives -1 and adaptive gives -2.
            // Anything else, including no button checked, gives the fixed value 128.
            if (this.thresholdAutomaticRadioButton.Checked)
            {
                editedSettings.Threshold = -1;
            }
            else if (this.thresholdAdaptiveRadioButton.Checked)
            {
                editedSettings.Threshold = -2;
            }
            else
            {
                // thresholdFixedRadioButton.Checked
                editedSettings.Threshold = 128;
            }

            // Booleans and spin box values are copied directly. Granularity is limited to 0 to 10
            // by its control.
            editedSettings.ErrorCheck = this.errorCheckCheckBox.Checked;
            editedSettings.Granularity = (int)this.granularityNumericUpDown.Value;
            // Unboxes the selected key of the quiet zone dictionary, which is set through
            // LoadListControl in LoadData and in LoadLanguageDependentResources.
            editedSettings.QuietZoneSize = (QuietZoneSizeEnum)this.quietZoneSizeComboBox.SelectedValue;
            editedSettings.ImageDilate = this.cbDilate.Checked;
            editedSettings.ImageDespekle = this.cbDespeckle.Checked;
            editedSettings.ImageErode = this.cbErode.Checked;
            editedSettings.ImageSharpen = this.cbSharp.Checked;

            editedSettings.RegexCaptureScript = this.regexCaptureTextBox.Text;
            editedSettings.ActionScript = this.actionScriptTextBox.Text;

            // Called last, after every field has been assigned, so it works on the complete set of
            // new values.
            editedSettings.ReactivateValues();
        }
        #endregion

        private void zoneSelectButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disabling recognition greys out the whole tab control. The check box sits outside it, so
        /// it stays usable.
        /// </summary>
        private void disableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.SetGroup(!this.disableCheckBox.Checked);
        }

        /// <summary>
        /// Acts on the tab control as a whole, so every page and control inside it is enabled or
        /// disabled together.
        /// </summary>
        private void SetGroup(bool enable)
        {
            bcOptionsTabControl.Enabled = enable;
        }


        #region properties on main tab
        /// <summary>
        /// Each click inverts the mode. The property setter updates the group's visibility and the
        /// button text, and FlushData later stores the result.
        /// </summary>
        private void advancedModeButton_Click(object sender, EventArgs e)
        {
            this.AdvancedMode = !AdvancedMode;
        }
        #endregion
    }
}
