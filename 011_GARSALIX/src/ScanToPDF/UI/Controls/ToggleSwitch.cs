/*
 * Draws an animated on/off switch with a label while keeping a checkbox-like contract. Checked is
 * the single state. It flips on a left click released inside the control, on the Space key, or
 * through the accessibility default action. Each real change raises CheckedChanged and moves the
 * thumb. Two animated values, thumb position and hover, both running from 0 to 1, drive the
 * thumb's x and every color in OnPaint by blending theme colors. SwitchAccessible exposes the same
 * state to assistive tools as a check button.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScanToPDF.UI.Controls
{
    /// <summary>
    /// An on/off switch that still behaves as a checkbox: fires CheckedChanged,
    /// exposes Checked/Text, and reports itself to accessibility tools as a check button.
    /// </summary>
    internal class ToggleSwitch : Control
    {
        public event EventHandler CheckedChanged;

        private bool _checked;
        /// <summary>
        /// Thumb position from 0 (off) to 1 (on), read by OnPaint.
        /// </summary>
        private readonly AnimValue _pos;
        /// <summary>
        /// Hover amount from 0 to 1, which brightens the track and the label.
        /// </summary>
        private readonly AnimValue _hover;

        public ToggleSwitch()
        {
            // User painting with double buffering avoids flicker while animating; the transparent
            // back color lets the parent show around the rounded track.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                     ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Font = Theme.UiFont;
            Height = Theme.S(40);
            Cursor = Cursors.Hand;
            _pos = new AnimValue(this, 0f);
            _hover = new AnimValue(this, 0f);
        }

        public string ToolTipText { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Setting the current value does nothing and raises no event.
                if (_checked == value) return;
                _checked = value;
                // Before the handle exists nothing is on screen to animate, so the position jumps
                // straight to its end value.
                if (IsHandleCreated)
                    _pos.AnimateTo(value ? 1f : 0f, 190, Ease.InOut);
                else
                    _pos.Snap(value ? 1f : 0f);
                // Copying the delegate to a local keeps it from turning null between the check and
                // the call if a handler unsubscribes.
                var h = CheckedChanged;
                // The event fires for programmatic changes as well as user ones.
                if (h != null) h(this, EventArgs.Empty);
            }
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new SwitchAccessible(this);
        }

        /// <summary>Width for auto flow layouts: track + gap + the label + a little room.</summary>
        public int PreferredWidth()
        {
            // The 53 scaled units cover the 3-unit left inset, the 40-unit track and the 10-unit
            // gap drawn in OnPaint.
            return Theme.S(53) + Theme.TextWidth(Text, Font) + Theme.S(6);
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnMouseEnter(EventArgs e) { _hover.AnimateTo(1f, 150); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { _hover.AnimateTo(0f, 110); base.OnMouseLeave(e); }
        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing the button outside the bounds cancels the toggle.
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
            {
                // Takes focus first so the focus ring moves to the clicked switch.
                Focus();
                Checked = !Checked;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space) { Checked = !Checked; e.Handled = true; }
            base.OnKeyDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Theme.HighQuality(g);
            float p = _pos.Value;
            float hv = _hover.Value;

            float trackW = Theme.S(40f);
            float trackH = Theme.S(22f);
            // The track is centered vertically and inset 3 scaled units from the left edge.
            RectangleF track = new RectangleF(Theme.S(3), (Height - trackH) / 2f, trackW, trackH);

            // Off state: gray well; on state: accent.
            Color offDeep = Theme.IsDark ? Theme.BorderStrong : Theme.Blend(Theme.BorderStrong, Theme.TextMuted, 0.45f);
            // Hover moves the off fill 35% toward muted text. The track color then blends from off
            // to on by p, so mid-animation shows a mix of both.
            Color offFill = Theme.Blend(offDeep, Theme.Blend(offDeep, Theme.TextMuted, 0.35f), hv);
            Color onFill = Theme.Blend(Theme.Accent, Theme.AccentHover, hv);
            // When disabled, both fills are overridden, and hover and accent no longer show.
            if (!Enabled)
            {
                offFill = Theme.Border;
                onFill = Theme.SurfaceDown;
            }

            using (GraphicsPath trackPath = Theme.RoundRect(track, trackH / 2f))
            using (SolidBrush track_b = new SolidBrush(Theme.Blend(offFill, onFill, p)))
                g.FillPath(track_b, trackPath);

            if (Focused && ShowFocusCues)
            {
                // The focus ring is 3 units larger on every side, and its radius grows by the same
                // 3 so the curve stays concentric.
                RectangleF glow = new RectangleF(track.X - 3f, track.Y - 3f, track.Width + 6f, track.Height + 6f);
                using (GraphicsPath gp = Theme.RoundRect(glow, (trackH / 2f) + 3f))
                using (Pen gpen = new Pen(Theme.AccentText, Theme.S(2f)))
                    g.DrawPath(gpen, gp);
            }

            // Thumb.
            float d = Theme.S(18f);
            // Leaves a 2-unit margin at each end. In unscaled units, 40 − 18 − 4 = 18, so the
            // thumb's x runs from track.X + 2 to track.X + 20.
            float travel = trackW - d - Theme.S(4f);
            float thumbX = track.X + Theme.S(2f) + travel * p;
            float thumbY = track.Y + (trackH - d) / 2f;
            using (SolidBrush th = new SolidBrush(Enabled ? Color.White : Theme.TextDisabled))
                g.FillEllipse(th, thumbX, thumbY, d, d);

            // Label — settles toward text colour as the switch turns on.
            RectangleF textRc = new RectangleF(track.Right + Theme.S(10), track.Y,
                                               Width - track.Right - Theme.S(10), track.Height);
            // Hover moves the label from muted toward text color, and turning on moves it halfway
            // further toward full text color.
            Color label = Enabled
                ? Theme.Blend(Theme.Blend(Theme.TextMuted, Theme.Text, hv), Theme.Text, p * 0.5f)
                : Theme.TextDisabled;
            Theme.DrawLabel(g, Text, Font, textRc, label);
        }

        /// <summary>
        /// Reports the switch as a check button named by its text, with the
        /// Checked state and a toggling default action.
        /// </summary>
        private sealed class SwitchAccessible : ControlAccessibleObject
        {
            private readonly ToggleSwitch _t;
            public SwitchAccessible(ToggleSwitch t) : base(t) { _t = t; }
            public override AccessibleRole Role { get { return AccessibleRole.CheckButton; } }
            /// <summary>
            /// The setter is empty, so the accessible name always follows Text.
            /// </summary>
            public override string Name { get { return _t.Text; } set { } }
            public override string DefaultAction { get { return _t.Checked ? "Turn off" : "Turn on"; } }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates s = base.State;
                    if (_t.Checked) s |= AccessibleStates.Checked;
                    return s;
                }
            }

            /// <summary>
            /// Goes through the Checked setter, so assistive tools trigger the same event and
            /// animation as a click.
            /// </summary>
            public override void DoDefaultAction() { _t.Checked = !_t.Checked; }
        }
    }
}
