/*
 * Builds a modal, theme-coloured message dialog with one to three buttons and offers it through
 * the static helpers Info, Confirm and Ask. The private constructor measures the wrapped message,
 * sizes the client area to fit either the label or the button row, and places the buttons: primary
 * at the right, cancel to its left, secondary at the left edge. Each button's click records its
 * choice in _choice, which Confirm and Ask read after ShowDialog returns. Unless reduced motion is
 * on, the form fades in over 220 ms, driven by a timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ScanToPDF.UI.Controls;

namespace ScanToPDF.UI
{
    /// <summary>Theme-coloured replacement for MessageBox.</summary>
    internal sealed class ThemedDialog : Form
    {
        private readonly Timer _fade = new Timer { Interval = 15 };
        private DateTime _start;
        /// <summary>
        /// Stays Cancel unless a button is clicked, so closing the window by other means counts as
        /// cancel.
        /// </summary>
        private DialogChoice _choice = DialogChoice.Cancel;

        private ThemedDialog(string title, string message, string primary, string cancel,
                             string secondary, bool danger)
        {
            Text = title;
            Font = Theme.UiFont;
            BackColor = Theme.PanelBack;
            ForeColor = Theme.Text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = AutoScaleMode.None;

            int pad = Theme.S(24);
            int contentW = Theme.S(440);
            // The height is measured against a fixed wrap width, so long messages grow the dialog
            // downward rather than sideways.
            Size textSize = TextRenderer.MeasureText(message, Font, new Size(contentW, int.MaxValue),
                                                     TextFormatFlags.WordBreak);
            var lbl = new Label
            {
                Text = message, AutoSize = false,
                Location = new Point(pad, pad),
                Size = new Size(Math.Max(textSize.Width, Theme.S(320)), textSize.Height + Theme.S(6)),
                ForeColor = Theme.Text, BackColor = Color.Transparent,
                Font = Theme.UiFont, UseMnemonic = false,
            };
            Controls.Add(lbl);

            int buttonsY = lbl.Bottom + Theme.S(24);

            var btnPrimary = MakeButton(primary, danger ? ButtonStyleKind.Danger : ButtonStyleKind.Accent,
                                        DialogChoice.Primary);
            var btnCancel = cancel != null ? MakeButton(cancel, ButtonStyleKind.Normal, DialogChoice.Cancel) : null;
            var btnSecondary = secondary != null ? MakeButton(secondary, ButtonStyleKind.Danger,
                                                              DialogChoice.Secondary) : null;

            int gap = Theme.S(8);
            // For example, a 100-wide primary button plus a 100-wide cancel button and an 8 gap
            // makes a 208-wide row; a secondary button adds its own width plus S(24) of
            // separation.
            int buttonsWidth = btnPrimary.Width
                + (btnCancel != null ? btnCancel.Width + gap : 0)
                + (btnSecondary != null ? btnSecondary.Width + Theme.S(24) : 0);
            // The wider of the label and the button row sets the content width, so neither one is
            // clipped.
            int width = Math.Max(lbl.Width, buttonsWidth);
            ClientSize = new Size(width + pad * 2, buttonsY + btnPrimary.Height + pad);

            btnPrimary.Location = new Point(ClientSize.Width - pad - btnPrimary.Width, buttonsY);
            Controls.Add(btnPrimary);
            if (btnCancel != null)
            {
                btnCancel.Location = new Point(btnPrimary.Left - gap - btnCancel.Width, buttonsY);
                Controls.Add(btnCancel);
                CancelButton = btnCancel;
            }
            else
            {
                // With no cancel button, Escape triggers the primary button, which records the
                // Primary choice.
                CancelButton = btnPrimary;
            }
            if (btnSecondary != null)
            {
                btnSecondary.Location = new Point(pad, buttonsY);
                Controls.Add(btnSecondary);
            }

            AcceptButton = btnPrimary;
            // Destructive prompts start with focus on Cancel; all others start on the primary
            // button.
            ActiveControl = danger && btnCancel != null ? (Control)btnCancel : btnPrimary;

            _fade.Tick += delegate
            {
                // Progress p runs from 0 at load to 1 at 220 ms; at 110 ms, p is 0.5 and opacity
                // is Ease.Out(0.5), clamped to at most 1.
                double p = (DateTime.UtcNow - _start).TotalMilliseconds / 220.0;
                Opacity = Math.Min(1.0, Ease.Out((float)Math.Min(1, p)));
                if (p >= 1) _fade.Stop();
            };
        }

        private FlatButton MakeButton(string text, ButtonStyleKind kind, DialogChoice choice)
        {
            var b = new FlatButton
            {
                Text = text, Kind = kind,
                DialogResult = choice == DialogChoice.Cancel ? DialogResult.Cancel : DialogResult.OK,
            };
            // Buttons are never narrower than S(100), even for short labels.
            b.Width = Math.Max(Theme.S(100), b.PreferredWidth());
            b.Click += delegate
            {
                _choice = choice;
                // Primary and Secondary both map to OK, so _choice is the only way to tell them
                // apart after the dialog closes.
                DialogResult = choice == DialogChoice.Cancel ? DialogResult.Cancel : DialogResult.OK;
            };
            return b;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Runs once the native window exists, because the call needs a real handle.
            Native.ApplyTitleBar(Handle);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!Theme.ReducedMotion)
            {
                Opacity = 0;
                _start = DateTime.UtcNow;
                _fade.Start();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The timer belongs to the form and is released with it.
            if (disposing) _fade.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>Simple message box with a single OK button.</summary>
        public static void Info(IWin32Window owner, string title, string message)
        {
            using (var d = new ThemedDialog(title, message, "OK", null, null, false))
                d.ShowDialog(owner);
        }

        /// <summary>Confirmation dialog; returns true when the primary action was chosen.</summary>
        public static bool Confirm(IWin32Window owner, string title, string message,
                                   string yes, string no, bool danger)
        {
            using (var d = new ThemedDialog(title, message, yes, no, null, danger))
                return d.ShowDialog(owner) == DialogResult.OK && d._choice == DialogChoice.Primary;
        }

        /// <summary>Three-way dialog: primary, secondary or cancel.</summary>
        public static DialogChoice Ask(IWin32Window owner, string title, string message,
                                       string primary, string secondary, string cancel)
        {
            using (var d = new ThemedDialog(title, message, primary, cancel, secondary, false))
            {
                // The DialogResult is ignored here; _choice already separates all three outcomes.
                d.ShowDialog(owner);
                return d._choice;
            }
        }
    }
}
