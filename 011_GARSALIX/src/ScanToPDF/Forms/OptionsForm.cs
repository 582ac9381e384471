using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Vallator.Gui.OptionsDialog;

namespace ScanToPDF
{
    /// <summary>
    /// Options: the capture, PDF and user preferences, and the settings pages of the plug-ins.
    /// The preferences are edited on a copy; OK copies them back and raises ParametersChange,
    /// on which the main window saves them. With locked settings nothing can be changed.
    /// </summary>
    public class OptionsForm : Form
    {
        private readonly MainFrame mainFrame;
        private readonly bool settingsUpdatable;
        private readonly CoreSettings userPreferences;
        private readonly CoreSettings editedPreferences;
        private readonly EventHandler<ParametersManagementEventArgs> parametersManagement;
        private readonly List<PropertyPage> activatedPages = new List<PropertyPage>();

        private TabControl tabControl;
        private Button okButton;
        private Button cancelButton;

        public OptionsForm(MainFrame mainFrame, bool settingsUpdatable, CoreSettings userPreferences, EventHandler<ParametersManagementEventArgs> parametersManagement)
        {
            this.mainFrame = mainFrame;
            this.settingsUpdatable = settingsUpdatable;
            this.userPreferences = userPreferences;
            this.parametersManagement = parametersManagement;
            editedPreferences = (CoreSettings)userPreferences.Clone();

            Text = mainFrame.Text;
            Icon = mainFrame.Icon;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ClientSize = new Size(560, 480);

            tabControl = new TabControl();
            tabControl.Location = new Point(8, 8);
            tabControl.Size = new Size(544, 428);
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.SelectedIndexChanged += new EventHandler(tabControl_SelectedIndexChanged);

            AddGridPage("Scan", editedPreferences.CapturePreferences);
            AddGridPage("PDF", editedPreferences.PDFPreferences);
            AddGridPage("User", editedPreferences.UserSettings);

            var plugInCollection = mainFrame.PlugInCollection;
            if (plugInCollection != null)
            {
                foreach (ScanToPDFPlugIn plugIn in plugInCollection.Values)
                {
                    var settings = plugIn.ActivatedInstance as IScanToPDFPlugInSettings;
                    if (settings == null || settings.PropertyPages == null)
                    {
                        continue;
                    }
                    foreach (var iPage in settings.PropertyPages)
                    {
                        var page = iPage as PropertyPage;
                        if (page == null)
                        {
                            continue;
                        }
                        page.OnInit();
                        page.LoadLanguageDependentResources(mainFrame.Localiser);
                        page.Enabled = settingsUpdatable;
                        page.Dock = DockStyle.Fill;
                        var tabPage = new TabPage(page.DisplayName);
                        tabPage.Controls.Add(page);
                        tabControl.TabPages.Add(tabPage);
                    }
                }
            }

            okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(396, 446);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Enabled = settingsUpdatable;
            okButton.Click += new EventHandler(okButton_Click);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point(477, 446);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { tabControl, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void AddGridPage(string title, object settings)
        {
            var grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.SelectedObject = settings;
            grid.Enabled = settingsUpdatable;
            var tabPage = new TabPage(title);
            tabPage.Controls.Add(grid);
            tabControl.TabPages.Add(tabPage);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tabPage = tabControl.SelectedTab;
            if (tabPage != null && tabPage.Controls.Count > 0 && tabPage.Controls[0] is PropertyPage)
            {
                var page = (PropertyPage)tabPage.Controls[0];
                page.OnSetActive();
                if (!activatedPages.Contains(page))
                {
                    activatedPages.Add(page);
                }
            }
        }

        /// <summary>
        /// Copies the edited preferences back (through their XML form), lets each plug-in page
        /// that was shown apply its settings, and signals the change.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            string tempFile = Path.GetTempFileName();
            try
            {
                editedPreferences.SaveToXMLFile(tempFile);
                userPreferences.LoadFromXMLFile(tempFile);
            }
            finally
            {
                File.Delete(tempFile);
            }

            foreach (var page in activatedPages)
            {
                page.OnApply();
            }

            if (parametersManagement != null)
            {
                parametersManagement(this, new ParametersManagementEventArgs(mainFrame.ScanToPDFCore, EventTriggerId.ParametersChange, mainFrame.DocumentProfile));
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
