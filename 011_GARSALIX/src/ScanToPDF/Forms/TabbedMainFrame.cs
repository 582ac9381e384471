using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ScanToPDF.Core;

namespace ScanToPDF.UI
{
    /// <summary>
    /// Frame that holds MainFrame as its first tab and further tabs that plug-ins add. Program
    /// uses it on Vista or later with visual styles; otherwise MainFrame is shown on its own.
    /// </summary>
    public class TabbedMainFrame : Form
    {
        private const string MainTabKey = "MainFrame";
        private const int DWMWA_DISALLOW_PEEK = 11;

        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int value, int size);

        private readonly ScanToPDFCore scanToPDFCore;
        private readonly TabControl tabControl;
        private MainFrame mainFrame;
        private bool aeroPeekEnabled;
        private bool closingMainFrame;

        public TabbedMainFrame(ScanToPDFCore scanToPDFCore)
        {
            this.scanToPDFCore = scanToPDFCore;
            tabControl = new TabControl();
            tabControl.Dock = DockStyle.Fill;
            Controls.Add(tabControl);
            ClientSize = new Size(979, 690);
            MinimumSize = new Size(400, 400);
            FormClosing += new FormClosingEventHandler(TabbedMainFrame_FormClosing);
        }

        /// <summary>
        /// Whether Windows shows the desktop peek preview for this window.
        /// </summary>
        public bool AeroPeekEnabled
        {
            get { return aeroPeekEnabled; }
            set
            {
                aeroPeekEnabled = value;
                ApplyAeroPeek();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ApplyAeroPeek();
        }

        private void ApplyAeroPeek()
        {
            if (IsHandleCreated && EnvironmentHelper.IsVistaOrHigher() && EnvironmentHelper.PInvokeOK)
            {
                int disallowPeek = aeroPeekEnabled ? 0 : 1;
                try
                {
                    DwmSetWindowAttribute(Handle, DWMWA_DISALLOW_PEEK, ref disallowPeek, sizeof(int));
                }
                catch (Exception)
                {
                    // no desktop window manager: nothing to set
                }
            }
        }

        /// <summary>
        /// Puts the main window into the first tab; its title and icon become the frame's.
        /// </summary>
        public void AddMainTab(MainFrame mf)
        {
            mainFrame = mf;
            mf.FormClosed += new FormClosedEventHandler(MainFrame_FormClosed);
            mf.TextChanged += new EventHandler(MainFrame_TextChanged);
            AddTab(MainTabKey, mf, true);
            MainFrame_TextChanged(mf, EventArgs.Empty);
        }

        public bool ContainsTab(string key)
        {
            return tabControl.TabPages.ContainsKey(key);
        }

        public object GetTab(string key)
        {
            var page = tabControl.TabPages[key];
            return (page != null && page.Controls.Count > 0) ? page.Controls[0] : null;
        }

        public bool SelectTab(string key)
        {
            if (!ContainsTab(key))
            {
                return false;
            }
            tabControl.SelectedTab = tabControl.TabPages[key];
            return true;
        }

        /// <summary>
        /// Adds a form or control as a tab under the key; a form is shown without its border.
        /// </summary>
        public void AddTab(string key, object tab, bool selectIt)
        {
            var control = tab as Control;
            if (control == null || ContainsTab(key))
            {
                return;
            }
            var page = new TabPage(control.Text);
            page.Name = key;
            var form = control as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabControl.TabPages.Add(page);
            control.Visible = true;
            if (selectIt)
            {
                tabControl.SelectedTab = page;
            }
        }

        private void MainFrame_TextChanged(object sender, EventArgs e)
        {
            Text = mainFrame.Text;
            Icon = mainFrame.Icon;
            if (tabControl.TabPages.ContainsKey(MainTabKey))
            {
                tabControl.TabPages[MainTabKey].Text = mainFrame.Text;
            }
        }

        /// <summary>
        /// Closing the frame closes the main window first, which may refuse (e.g. unsaved pages).
        /// </summary>
        private void TabbedMainFrame_FormClosing(object sender, FormClosingEventArgs e)
        {
            var mf = mainFrame;
            if (mf != null && !mf.IsDisposed)
            {
                closingMainFrame = true;
                mf.Close();
                closingMainFrame = false;
                e.Cancel = !mf.IsDisposed;
            }
        }

        /// <summary>
        /// The main window closed on its own (Exit): the frame closes too.
        /// </summary>
        private void MainFrame_FormClosed(object sender, FormClosedEventArgs e)
        {
            mainFrame = null;
            if (!closingMainFrame)
            {
                Close();
            }
        }
    }
}
