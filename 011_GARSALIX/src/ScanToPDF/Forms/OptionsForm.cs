using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Vallator.Gui.OptionsDialog;
using Vallator.ToolKit.PDF;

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
            // CapturePreferences.Clone shares its settings objects: the edited copy gets its own,
            // so that Cancel leaves them as they were.
            var capture = editedPreferences.CapturePreferences;
            capture.FixedSavedOptions = (FixedSaveOptions)capture.FixedSavedOptions.Clone();
            capture.ImportSourceDefinition = (ImportSourceDefinition)capture.ImportSourceDefinition.Clone();
            capture.SaveOptionsDefinition = (SaveOptionsDefinition)capture.SaveOptionsDefinition.Clone();

            Text = mainFrame.Text;
            Icon = mainFrame.Icon;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // Room for the plug-in pages as they are laid out (the widest, Barcode recognition, 707 wide).
            ClientSize = new Size(740, 560);

            tabControl = new TabControl();
            tabControl.Location = new Point(8, 8);
            tabControl.Size = new Size(724, 508);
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
            okButton.Location = new Point(576, 526);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Enabled = settingsUpdatable;
            okButton.Click += new EventHandler(okButton_Click);

            cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point(657, 526);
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
            // A grid shows properties alone: the settings' fields and nested settings come in
            // through SettingsConverter.
            TypeDescriptor.AddAttributes(settings, new TypeConverterAttribute(typeof(SettingsConverter)));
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
            // The XML form leaves out some PDF fields (the encryption's key size, algorithm, metadata).
            foreach (var field in typeof(PDFPreferences).GetFields())
            {
                field.SetValue(userPreferences.PDFPreferences, field.GetValue(editedPreferences.PDFPreferences));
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

        /// <summary>
        /// Shows a settings object in the grid by its public fields and properties (a property
        /// without a public setter read-only, one that stands for a field of its name, as Author for
        /// author, left out); a member holding a settings object expands to its own.
        /// </summary>
        private class SettingsConverter : ExpandableObjectConverter
        {
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                var fields = value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
                var members = fields.Cast<MemberInfo>().Concat(value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && !fields.Any(f => string.Equals(f.Name, p.Name, StringComparison.OrdinalIgnoreCase))));
                return new PropertyDescriptorCollection(members.Select(m => new SettingDescriptor(m)).ToArray());
            }
        }

        /// <summary>
        /// A public field or property of a settings object, as the grid reads and sets it.
        /// </summary>
        private class SettingDescriptor : PropertyDescriptor
        {
            private readonly FieldInfo field;
            private readonly PropertyInfo property;

            public SettingDescriptor(MemberInfo member) : base(member.Name, null)
            {
                field = member as FieldInfo;
                property = member as PropertyInfo;
            }

            public override Type ComponentType => field != null ? field.DeclaringType : property.DeclaringType;
            public override Type PropertyType => field != null ? field.FieldType : property.PropertyType;
            public override bool IsReadOnly => field != null ? field.IsInitOnly : property.GetSetMethod() == null;
            public override TypeConverter Converter => PropertyType.IsClass && PropertyType != typeof(string) ? new SettingsConverter() : base.Converter;
            public override object GetValue(object component) => field != null ? field.GetValue(component) : property.GetValue(component);

            public override void SetValue(object component, object value)
            {
                if (field != null)
                {
                    field.SetValue(component, value);
                }
                else
                {
                    property.SetValue(component, value);
                }
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
