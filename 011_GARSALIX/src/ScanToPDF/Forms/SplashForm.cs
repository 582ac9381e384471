/*
 * Sizes a borderless, centred form to its content: to the logo when one is given, else to a fixed
 * 400 by 150 box with the product name; CloseIt may be called from any thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Vallator.Core.Localisation;

namespace ScanToPDF
{
    /// <summary>
    /// Shown while the main window is being built: the product logo, or the product name when
    /// no logo is available. OnStarted closes it.
    /// </summary>
    public class SplashForm : Form
    {
        private PictureBox logoPictureBox;
        private Label productLabel;

        public SplashForm(MainFrame mainFrame, ILocaliser localiser, Bitmap productLogo)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = SystemColors.Window;

            if (productLogo != null)
            {
                logoPictureBox = new PictureBox();
                logoPictureBox.Image = productLogo;
                logoPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
                logoPictureBox.Location = new Point(0, 0);
                Controls.Add(logoPictureBox);
                // AutoSize has already sized the picture box to the image, so the form takes the
                // logo's exact size.
                ClientSize = logoPictureBox.Size;
            }
            else
            {
                productLabel = new Label();
                productLabel.Text = Application.ProductName;
                productLabel.Font = new Font(SystemFonts.DefaultFont.FontFamily, 20, FontStyle.Bold);
                productLabel.TextAlign = ContentAlignment.MiddleCenter;
                productLabel.Dock = DockStyle.Fill;
                Controls.Add(productLabel);
                ClientSize = new Size(400, 150);
            }
        }

        /// <summary>
        /// Closes the splash from whichever thread asks.
        /// </summary>
        public void CloseIt()
        {
            // Once the form is closed and disposed, Invoke or Close would fail, so a late call
            // does nothing.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // Invoke runs Close on the thread that owns the form and waits for it, so the
                // splash is gone when CloseIt returns.
                Invoke((MethodInvoker)Close);
            }
            else
            {
                Close();
            }
        }
    }
}
