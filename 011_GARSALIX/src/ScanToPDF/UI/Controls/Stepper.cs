/*
 * Builds a rounded, bordered box with a square icon button at each end and a value cell between
 * them. The cell is a ValueLabel or a FlatButton, depending on the constructor flag. Only the
 * chosen cell is created, and ValueText reads and writes whichever one exists. The control itself
 * paints only the rounded surface and border; the children paint themselves, and OnLayout sizes
 * all three to the current height and width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScanToPDF.UI.Controls
{
    // A bordered value control: a ghost button on each side of a central value cell,
    // which is either a read-only label or a clickable button.
    internal sealed class Stepper : Control
    {
        public readonly FlatButton Down;
        public readonly FlatButton Up;
        public readonly ValueLabel Value;  // read-only readout
        /// <summary>
        /// Exactly one of Value and ValueButton is non-null, chosen by clickableValue, so code
        /// using these fields directly must check which one exists.
        /// </summary>
        public readonly FlatButton ValueButton; // clickable readout

        public Stepper(IconKind down, string downTip, IconKind up, string upTip, bool clickableValue)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            // Setting Height here runs layout before the children exist, which is why OnLayout
            // checks for null.
            Height = Theme.S(40);
            Down = new FlatButton { Icon = down, Kind = ButtonStyleKind.Ghost, Muted = true,
                                    ToolTipText = downTip, Radius = 6 };
            Up = new FlatButton { Icon = up, Kind = ButtonStyleKind.Ghost, Muted = true,
                                  ToolTipText = upTip, Radius = 6 };
            Controls.Add(Down);
            if (clickableValue)
            {
                // The button starts with a single space as its text instead of an empty string.
                ValueButton = new FlatButton { Text = " ", Kind = ButtonStyleKind.Ghost, Radius = 6 };
                Controls.Add(ValueButton);
            }
            else { Value = new ValueLabel(); Controls.Add(Value); }
            Controls.Add(Up);
        }

        public string ValueText
        {
            get { return ValueButton != null ? ValueButton.Text : Value.Text; }
            set { if (ValueButton != null) ValueButton.Text = value; else Value.Text = value; }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            Control value = ValueButton != null ? (Control)ValueButton : Value;
            if (Down == null || Up == null || value == null) return;
            int pad = Theme.S(3);
            // With Height 40 at scale 1, the pad is 3 and each button cell is a 34-pixel square.
            int includes = Height - 2 * pad;   // square button cells spanning the height
            Down.SetBounds(pad, pad, includes, includes);
            Up.SetBounds(Width - pad - includes, pad, includes, includes);
            // The value cell fills the space between the buttons with 2-pixel margins. With Width
            // 200 and Height 40, Down spans 3 to 37, Up spans 163 to 197, and the cell starts at
            // 39 with width 122. Math.Max keeps the width non-negative when the control is
            // narrower than both buttons.
            value.SetBounds(Down.Right + Theme.S(2), pad,
                            Math.Max(0, Up.Left - Down.Right - Theme.S(4)), includes);
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); PerformLayout(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Theme.HighQuality(g);
            // The rectangle is inset by half a pixel, so the anti-aliased border stays inside the
            // bounds and lands on whole pixels.
            using (var path = Theme.RoundRect(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), Theme.S(8f)))
            using (var fill = new SolidBrush(Theme.Surface))
            using (var border = new Pen(Theme.Border))
            {
                g.FillPath(fill, path);
                g.DrawPath(border, path);
            }
        }
    }
}
