/*
 * Provides the options-dialog page for the floating-licence plug-in; it shows only the plug-in
 * name and icon and has no editable controls. Its load and flush steps only set flags:
 * initialising marks the data as loaded, so ShouldFlush becomes true, and applying marks it as
 * changed, so ShouldSave becomes true. The page is never tied to a document profile and takes its
 * settings folder from the plug-in.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Vallator.Core.Localisation;
using Vallator.Core;
using Vallator.Gui.OptionsDialog;


namespace ScanToPDF.Plugin.FloatingLicence {
  public class FloatingLicenceSettingsPage : PropertyPage, IScanToPDFPropertyPage, ILocalisable {
    #region Private properties
    private PlugInMain plugInMain { get; set; }
    private FloatingLicenceSettings EditedSettings { get; set; }
    #endregion

    #region Constructor, Inititialisation, Load and Flush data
    public FloatingLicenceSettingsPage(PlugInMain plugInMain) {
      this.plugInMain = plugInMain;
      this.DataLoaded = false;
      this.DataChanged = false;
      try {
        InitializeComponent();
      }
      catch {
      }
      // The icon is found by its full embedded-resource name, so moving or renaming the image file
      // breaks this lookup.
      this.Image = ResourceHelper.LoadBitmap(this.GetType(), "ScanToPDF.Plugin.FloatingLicence.Resources.floatinglicence_48x48.png");
    }

    public override string DisplayName {
      get {
        // A page built without a plug-in shows an empty title instead of throwing.
        if (plugInMain == null) {
          return string.Empty;
        }
        return plugInMain.Name;
      }
    }

    public string SettingsFolder {
      get {
        return plugInMain.PlugInDataFolder;
      }
    }

    public bool CanBeDocumentProfileDependent {
      get {
        return false;
      }
    }

    public bool IsDocumentProfileDependent {
      get {
        return false;
      }
    }

    // Respond to a change in the general Enable checkbokx.
    public EventHandler RepondToGlobalOptionCheckChange {
      // Returning null means the page does not react to the global enable checkbox.
      get { return null;}
    }

    /// <summary>
    /// Called for intialising the page
    /// </summary>
    public override void OnInit() {
      this.LoadLanguageDependentResources(plugInMain.ScanToPDFInstance.Localiser);
      try {
        // If loading threw, DataLoaded would stay false, and so would ShouldFlush.
        LoadData();
      }
      catch {
      }
    }

    public override void LoadLanguageDependentResources(ILocaliser localiser) {
      base.LoadLanguageDependentResources(localiser);
    }

    /// <summary>
    /// Called when page becomes active.
    /// </summary>
    public override void OnSetActive() {
      plugInMain.ScanToPDFInstance.ScanToPDFUI.InitialiseHelpTopics(this, null, plugInMain.HelpTableResourceStream);
    }

    /// <summary>
    /// Called when the user clicks on Apply button or switches to another property page.
    /// </summary>
    public override void OnApply() {
      // Apply only sets the changed flag; this page writes nothing itself.
      FlushData();
    }

    bool IScanToPDFPropertyPage.IsDisposed {
      get { return this.IsDisposed; }
    }

    private IContainer components;
    private bool DataLoaded { get; set; }
    private bool DataChanged { get; set; }

    public bool ShouldFlush {
      get { return DataLoaded; }
    }

    public bool ShouldSave {
      get { return DataChanged; }
    }

    public void LoadData() {
      this.DataLoaded = true;
    }

    public void FlushData() {
      this.DataChanged = true;
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.SuspendLayout();
      // 
      // FloatingLicenceSettingsPage
      // 
      this.Name = "FloatingLicenceSettingsPage";
      this.Size = new System.Drawing.Size(263, 211);
      this.ResumeLayout(false);
    }

    #endregion

    #endregion
  }
}
