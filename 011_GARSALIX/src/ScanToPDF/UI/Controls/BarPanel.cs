/*
 * Paints the app's themed chrome in WinForms: a header or footer bar, tooltip bubbles, a
 * multi-style button and a scrollbar helper, with every color read from Theme when a control is
 * painted or restyled. FlatButton and FlatScroll keep hover, press and checked levels in AnimValue
 * instances tied to their owner control, and read each level's Value as a 0 to 1 blend factor
 * while painting. FlatScroll is not a control: its host must call Set with content, viewport and
 * value sizes, forward mouse events and call Paint. It reports a new position only through
 * ValueRequested, so the host must call Set again for that position to take effect.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScanToPDF.UI.Controls
{
    /// <summary>
    /// A themed container for header and footer bars, with optional
    /// hairline dividers at the top and bottom edge.
    /// Child labels in these bars are recolored on theme changes via their
    /// own Tag ("strong" = primary text, otherwise muted).
    /// </summary>
    internal class BarPanel : Panel
    {
        /// <summary>
        /// Read only in OnPaint, and setting either flag does not invalidate, so a change shows on
        /// the next repaint.
        /// </summary>
        public bool TopBorder { get; set; }
        public bool BottomBorder { get; set; }

        /// <summary>Use the window background instead of the panel tint.
        /// Changes apply on the next theme change.</summary>
        public bool UseWindowBack { get; set; }

        public BarPanel()
        {
            // With UserPaint and AllPaintingInWmPaint, OnPaint draws the whole surface and the
            // background erase is skipped. ResizeRedraw repaints everything on resize so the
            // bottom divider follows the new Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // UseWindowBack cannot be set yet at this point, so the panel always starts with the
            // panel tint until ApplyTheme runs.
            BackColor = Theme.PanelBack;
        }

        /// <summary>
        /// Only direct Label children are recolored; labels nested inside child containers keep
        /// their previous colors.
        /// </summary>
        public void ApplyTheme()
        {
            BackColor = UseWindowBack ? Theme.WindowBack : Theme.PanelBack;
            foreach (Control child in Controls)
            {
                Label l = child as Label;
                if (l != null)
                    l.ForeColor = (l.Tag as string) == "strong" ? Theme.Text : Theme.TextMuted;
            }
            // Passing true repaints the child controls as well as the panel.
            Invalidate(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Background erase is off, so Clear is what paints the panel color.
            e.Graphics.Clear(BackColor);
            using (Pen p = new Pen(Theme.Border))
            {
                if (TopBorder) e.Graphics.DrawLine(p, 0, 0, Width, 0);
                // The bottom line sits at Height - 1 because a line at Height would fall outside
                // the client area.
                if (BottomBorder) e.Graphics.DrawLine(p, 0, Height - 1, Width, Height - 1);
            }
        }
    }

    /// <summary>Owner-drawn, themed tooltips: text bubbles that follow the
    /// dark theme, otherwise #22252B with white text. Shorter delays make
    /// hints appear quicker.</summary>
    internal sealed class ThemedToolTip : ToolTip
    {
        public ThemedToolTip()
        {
            // Without OwnerDraw the Draw handler below is never raised and the system bubble is
            // shown.
            OwnerDraw = true;
            InitialDelay = 450;
            ReshowDelay = 100;
            Popup += delegate(object s, PopupEventArgs e)
            {
                // The bubble is the measured tip text plus Theme.S(18) across and Theme.S(12)
                // down. Where Theme.S returns its input, text measuring 100 by 15 gives a 118 by
                // 27 bubble, with 9 and 6 pixels of padding per side.
                Size t = TextRenderer.MeasureText(GetToolTip(e.AssociatedControl), Theme.SmallFont);
                e.ToolTipSize = new Size(t.Width + Theme.S(18), t.Height + Theme.S(12));
            };
            Draw += delegate(object s, DrawToolTipEventArgs e)
            {
                // In the light theme the fill and the border use the same fixed color, so the
                // outline does not show against the fill.
                using (var b = new SolidBrush(Theme.IsDark ? Theme.SurfaceDown : Color.FromArgb(0x22, 0x25, 0x2B)))
                    e.Graphics.FillRectangle(b, e.Bounds);
                // The rectangle stops at Width - 1 and Height - 1 so the 1px stroke stays inside
                // the bounds.
                using (var p = new Pen(Theme.IsDark ? Theme.BorderStrong : Color.FromArgb(0x22, 0x25, 0x2B)))
                    e.Graphics.DrawRectangle(p, 0, 0, e.Bounds.Width - 1, e.Bounds.Height - 1);
                TextRenderer.DrawText(e.Graphics, e.ToolTipText, Theme.SmallFont, e.Bounds,
                    Theme.IsDark ? Theme.Text : Color.White,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            };
        }
    }

    /// <summary>
    /// The app's one button: a 40px rounded rectangle with an optional
    /// leading glyph, in one of several themed styles. Every color
    /// re-resolves from the theme at paint time.
    ///
    /// Hover, press and checked state run over animated values:
    /// ~150ms hover, ~90ms press, 190ms checked. Focus is a solid ring
    /// inset from the face (gated by ShowFocusCues).
    /// </summary>
    internal class FlatButton : Control, IButtonControl
    {
        /// <summary>
        /// Hover, press and checked levels, each running from 0 to 1, which OnPaint uses as blend
        /// factors.
        /// </summary>
        private readonly AnimValue _hover;
        private readonly AnimValue _press;
        private readonly AnimValue _check;

        private IconKind _icon;
        private IconKind _trailing;
        private ButtonStyleKind _style;
        private bool _checked;
        private string _tip;
        /// <summary>
        /// Once set through ToolTipText, this stays true even after Text is assigned later.
        /// </summary>
        private bool _iconOnly;

        public FlatButton()
        {
            // Selectable lets the button take focus for the keyboard handling and the focus ring.
            // SupportsTransparentBackColor allows the Transparent BackColor set below.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
            Font = Theme.UiFont;
            Cursor = Cursors.Hand;
            Height = Theme.S(40);
            // StandardClick is turned off so the base control does not raise Click by itself.
            // OnMouseUp calls PerformClick instead, and only when the release lands inside the
            // button.
            SetStyle(ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, false);
            _hover = new AnimValue(this, 0f);
            _press = new AnimValue(this, 0f);
            _check = new AnimValue(this, 0f);
        }

        public IconKind Icon { get { return _icon; } set { _icon = value; Invalidate(); } }
        public IconKind TrailingIcon { get { return _trailing; } set { _trailing = value; Invalidate(); } }
        public ButtonStyleKind Kind
        {
            get { return _style; }
            // Each assignment overwrites Font, so a custom font must be set after Kind.
            set { _style = value; Font = value == ButtonStyleKind.Primary ? Theme.ActionFont : Theme.UiFont; Invalidate(); }
        }

        /// <summary>A button with a tooltip and no (or empty) label is an
        /// icon-only button.</summary>
        public string ToolTipText
        {
            get { return _tip; }
            set
            {
                _tip = value;
                // Order matters here. On a button with no label, setting ToolTipText to "Rotate"
                // copies it into Text and latches icon-only mode. The text is then used for the
                // accessible name but is never painted.
                if (string.IsNullOrEmpty(Text) || _iconOnly) { _iconOnly = true; Text = value; }
            }
        }
        /// <summary>
        /// Also true whenever Text is null or empty, even if no tooltip was set.
        /// </summary>
        public bool IconOnly { get { return _iconOnly || string.IsNullOrEmpty(Text); } }
        public DialogResult DialogResult { get; set; }
        public bool Round { get; set; }
        public int Radius { get; set; }
        public bool AlignLeft { get; set; }
        /// <summary>Right-aligned shortcut hint, drawn muted.</summary>
        public string ShortcutText { get; set; }
        /// <summary>Dims the idle label color without a style change.</summary>
        public bool Muted { get; set; }
        /// <summary>Transparent inset between the control bounds and the
        /// visible face.</summary>
        public int GlowPad { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                // Before the handle exists the level jumps straight to its end value, so a button
                // created already checked does not animate in.
                if (IsHandleCreated) _check.AnimateTo(value ? 1f : 0f, 190);
                else _check.Snap(value ? 1f : 0f);
                if (IsHandleCreated)
                    AccessibilityNotifyClients(AccessibleEvents.StateChange, -1);
            }
        }

        /// <summary>IButtonControl surface only; the button never paints a
        /// distinct default state.</summary>
        public void NotifyDefault(bool value) { }

        public void PerformClick()
        {
            // Mouse release, Space or Return, and the accessibility default action all reach Click
            // through this Enabled and Visible gate.
            if (Enabled && Visible) OnClick(EventArgs.Empty);
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new ButtonAccessible(this);
        }

        /// <summary>Exposes the checked state as a toggle role.</summary>
        private sealed class ButtonAccessible : ControlAccessibleObject
        {
            public ButtonAccessible(FlatButton b) : base(b) { }
            private FlatButton B { get { return (FlatButton)Owner; } }
            public override AccessibleRole Role
            {
                // The role follows the checked flag itself, not the animated checked level.
                get { return B._checked ? AccessibleRole.CheckButton : AccessibleRole.PushButton; }
            }
            public override string Name
            {
                // Falls back to Text; for icon-only buttons Text holds the tooltip.
                get { return string.IsNullOrEmpty(B.AccessibleName) ? B.Text : B.AccessibleName; }
                set { B.AccessibleName = value; }
            }
            public override string DefaultAction { get { return "Press"; } }
            public override string KeyboardShortcut { get { return B.ShortcutText; } }
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates s = base.State;
                    // Adds Checked and Unavailable on top of whatever state the base object
                    // reports.
                    if (B._checked) s |= AccessibleStates.Checked;
                    if (!B.Enabled) s |= AccessibleStates.Unavailable;
                    return s;
                }
            }
            public override void DoDefaultAction() { B.PerformClick(); }
        }

        private bool IsPrimary { get { return _style == ButtonStyleKind.Primary; } }
        private bool IsWindowButton
        {
            get { return _style == ButtonStyleKind.Window || _style == ButtonStyleKind.WindowClose; }
        }

        /// <summary>The displayed label: the primary style shows caps.</summary>
        private string Label { get { return IsPrimary ? (Text ?? "").ToUpperInvariant() : Text; } }

        /// <summary>Letter tracking of the primary label; zero for every
        /// other style.</summary>
        private float Tracking { get { return IsPrimary ? Theme.S(0.6f) : 0f; } }

        /// <summary>Glyph span: 22px for window buttons, 18px for text
        /// buttons and small icon-only buttons, 20px for icon-only buttons
        /// whose face is at least 34px high.</summary>
        private float IconSize
        {
            get
            {
                if (IsWindowButton) return Theme.S(22f);
                // The face height is Height minus twice GlowPad. Where Theme.S returns its input,
                // Height 40 with GlowPad 4 gives a 32px face, which is below 34, so the glyph is
                // 18. With GlowPad 0 the face is 40 and the glyph is 20.
                return !IconOnly || Height - 2 * GlowPad < Theme.S(34)
                    ? Theme.S(18f) : Theme.S(20f);
            }
        }

        /// <summary>Icon–label gap (the primary keeps an 8px gap).</summary>
        private float IconGap { get { return IsPrimary ? Theme.S(8f) : Theme.S(6f); } }

        /// <summary>Width of the displayed label: tracked for the primary,
        /// plain text width otherwise.</summary>
        private float LabelWidth(Font f)
        {
            return IsPrimary ? Theme.TrackedWidth(Label, f, Tracking) : Theme.TextWidth(Label, f);
        }

        /// <summary>Natural width: content plus 28px (primary) or 16px
        /// horizontal padding on each side.</summary>
        public int PreferredWidth()
        {
            // Icon-only buttons are square, so their natural width is their height.
            if (IconOnly) return Height;
            float content = LabelWidth(Font);
            if (_icon != IconKind.None) content += IconSize + IconGap;
            // A trailing glyph adds a fixed 16 plus one gap, whatever its kind.
            if (_trailing != IconKind.None) content += Theme.S(16) + IconGap;
            if (!string.IsNullOrEmpty(ShortcutText))
                content += Theme.TextWidth(ShortcutText, Theme.SmallFont) + Theme.S(16);
            int pad = IsPrimary ? Theme.S(28) : Theme.S(16);
            // For a non-primary button with a 60px label, an icon of 18 plus a 6 gap, and GlowPad
            // 0, content is 84, giving ceil(84) + 32 = 116.
            return (int)Math.Ceiling(content) + 2 * pad + 2 * GlowPad;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Hover drops to zero at once so a re-enabled button does not resume with a stale
            // hover blend; press is left as it was.
            _hover.Snap(0f);
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover.AnimateTo(1f, 150);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving the button also releases the press level, since no mouse up may arrive
            // inside it.
            _hover.AnimateTo(0f, 110);
            _press.AnimateTo(0f, 90);
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) _press.AnimateTo(1f, 90);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The press level relaxes for any button, but a click needs a left release inside
            // ClientRectangle. Pressing and then dragging out cancels the click.
            _press.AnimateTo(0f, 150);
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && ClientRectangle.Contains(e.Location))
                PerformClick();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Space and Return click on key down and are marked handled before the base handler
            // runs.
            if (e.KeyCode == Keys.Space || e.KeyCode == Keys.Return)
            {
                PerformClick();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Theme.HighQuality(g);
            float h = _hover.Value, p = _press.Value, c = _check.Value;
            bool en = Enabled;
            // The face is inset by GlowPad and shifted half a pixel so 1px strokes fall on pixel
            // centers. For example, a 100 by 40 button with GlowPad 0 gets a face of (0.5, 0.5,
            // 98.5, 38.5).
            RectangleF r = new RectangleF(GlowPad + 0.5f, GlowPad + 0.5f,
                Width - 2 * GlowPad - 1.5f, Height - 2 * GlowPad - 1.5f);
            // When the face is too small, nothing is drawn at all, including the icon and label.
            if (r.Width < 2f || r.Height < 2f) return;
            // Round gives a pill of half the shorter side. Otherwise a positive Radius wins over
            // the default of 10 for primary and 8 for other styles.
            float radius = Round ? Math.Min(r.Width, r.Height) / 2f
                : Theme.S(Radius > 0 ? Radius : IsPrimary ? 10 : 8);

            Color fill = Color.Transparent, edge = Color.Transparent, text = Theme.Text;
            switch (_style)
            {
                case ButtonStyleKind.Accent:
                case ButtonStyleKind.Primary:
                    // Each level is applied in turn: first hover moves the fill toward
                    // AccentHover, then press moves that result toward AccentDown.
                    fill = Theme.Blend(Theme.Blend(Theme.Accent, Theme.AccentHover, h), Theme.AccentDown, p);
                    text = Theme.OnAccent;
                    break;
                case ButtonStyleKind.Ghost:
                    // Transparent at rest; the hover fill fades in over it.
                    fill = Theme.Blend(Theme.WithAlpha(Theme.SurfaceHover, 0), Theme.SurfaceHover, h);
                    fill = Theme.Blend(fill, Theme.SurfaceDown, p);
                    text = Theme.Blend(Muted ? Theme.TextMuted : Theme.Text, Theme.Text, h);
                    break;
                case ButtonStyleKind.Danger:
                    fill = Theme.Blend(Theme.Blend(Theme.Surface, Theme.DangerTint, h), Theme.SurfaceDown, p);
                    // Hover moves the fill, edge and text toward the danger colors together.
                    edge = Theme.Blend(Theme.Border, Theme.Danger, h);
                    text = Theme.Blend(Theme.Text, Theme.Danger, h);
                    break;
                case ButtonStyleKind.DangerOutline:
                    fill = Theme.Blend(Theme.Blend(Theme.Surface, Theme.DangerTint, h), Theme.DangerTint, p);
                    // At rest the edge is already a 0.35 blend toward Danger; the text stays
                    // Danger in every state.
                    edge = Theme.Blend(Theme.Blend(Theme.Surface, Theme.Danger, 0.35f), Theme.Danger, h);
                    text = Theme.Danger;
                    break;
                case ButtonStyleKind.Donate:
                    // Transparent rest fill (see Ghost).
                    fill = Theme.Blend(Theme.WithAlpha(Theme.Donate, 0),
                        Theme.WithAlpha(Theme.Donate, Theme.IsDark ? 0x16 : 0x10), h);
                    edge = Theme.Blend(Theme.Border, Theme.Donate, h);
                    text = Theme.Blend(Theme.TextMuted, Theme.Donate, h);
                    break;
                case ButtonStyleKind.Window:
                    // Transparent rest fill so caption buttons float over
                    // the titlebar.
                    fill = Theme.Blend(Theme.WithAlpha(Theme.SurfaceHover, 0), Theme.SurfaceHover, h);
                    fill = Theme.Blend(fill, Theme.SurfaceDown, p);
                    text = Theme.Blend(Theme.TextMuted, Theme.Text, h);
                    break;
                case ButtonStyleKind.WindowClose:
                    // The close button uses fixed colors that do not come from the theme.
                    Color close = Color.FromArgb(0xE8, 0x11, 0x23);
                    fill = Theme.Blend(Theme.WithAlpha(close, 0), close, h);
                    fill = Theme.Blend(fill, Color.FromArgb(0xC4, 0x2B, 0x1C), p);
                    text = Theme.Blend(Theme.TextMuted, Color.White, h);
                    break;
                default:
                    // Handles every style not named above.
                    fill = Theme.Blend(Theme.Blend(Theme.Surface, Theme.SurfaceHover, h), Theme.SurfaceDown, p);
                    edge = Theme.Blend(Theme.Border, Theme.BorderStrong, h);
                    text = Theme.Blend(Muted ? Theme.TextMuted : Theme.Text, Theme.Text, h);
                    break;
            }
            // Checked state blends the face toward the accent color.
            if (c > 0.001f && (_style == ButtonStyleKind.Accent
                    || _style == ButtonStyleKind.Ghost))
            {
                Color done = Theme.Blend(Theme.Accent, Theme.AccentHover, h);
                fill = Theme.Blend(fill, done, c);
                // A transparent edge starts from the checked color at alpha 0, so the outline
                // fades in with the checked level.
                edge = Theme.Blend(edge.A == 0 ? Theme.WithAlpha(done, 0) : edge, done, c);
                text = Theme.Blend(text, Theme.OnAccent, c);
            }
            if (!en)
            {
                // Disabled: ghost, window and donate buttons lose their
                // surface; the others keep a surface, and the non-primary
                // ones a border, with disabled ink.
                bool keepSurface = _style != ButtonStyleKind.Ghost
                    && !IsWindowButton && _style != ButtonStyleKind.Donate;
                // Applied after the checked blend, so the disabled look replaces any hover, press
                // or checked coloring.
                fill = keepSurface ? (IsPrimary ? Theme.SurfaceDown : Theme.Surface) : Color.Transparent;
                edge = (keepSurface && !IsPrimary) ? Theme.Border : Color.Transparent;
                text = Theme.TextDisabled;
            }

            // A subtle press scale around center (1.00 -> 0.98); the
            // window caption buttons stay unscaled.
            GraphicsState gs = g.Save();
            if (!IsWindowButton)
            {
                // A full press gives scale 0.98. The translate, scale and translate-back sequence
                // shrinks the face around the control center, not around the origin.
                float scale = 1f - 0.02f * p;
                g.TranslateTransform(Width / 2f, Height / 2f);
                g.ScaleTransform(scale, scale);
                g.TranslateTransform(-Width / 2f, -Height / 2f);
            }
            using (GraphicsPath path = Theme.RoundRect(r, radius))
            {
                if (fill.A > 0)
                    using (SolidBrush b = new SolidBrush(fill)) g.FillPath(b, path);
                if (edge.A > 0)
                    using (Pen pen = new Pen(edge)) g.DrawPath(pen, path);
            }
            // Restoring here means only the fill and edge are scaled; the focus ring, glyphs and
            // label are drawn unscaled.
            g.Restore(gs);
            // The ring is inset 1px with its radius reduced to match, never below 1, and is drawn
            // with a 2px stroke.
            if (Focused && ShowFocusCues)
                using (GraphicsPath path = Theme.RoundRect(RectangleF.Inflate(r, -1f, -1f),
                    Math.Max(1f, radius - 1f)))
                using (Pen pen = new Pen(Theme.AccentText, Theme.S(2f)))
                    g.DrawPath(pen, path);

            float icon = IconSize;
            IconKind shown = _icon;
            // The heart switches to its filled form only past half hover, and only while the
            // button is enabled.
            if (_style == ButtonStyleKind.Donate && shown == IconKind.Heart && h > 0.5f && en)
                shown = IconKind.HeartFilled;

            if (IconOnly)
            {
                // Icon-only buttons draw the glyph centered in the face and stop here, so no
                // label, trailing icon or shortcut is drawn.
                Icons.Draw(g, shown, Theme.IconRect(r.X + r.Width / 2f, r.Y + r.Height / 2f, icon), text);
                return;
            }

            Font font = Font;
            float textW = LabelWidth(font);
            float gap = IconGap;
            float trail = Theme.S(16f);
            // AlignLeft uses a padding of 14 here, while PreferredWidth always budgets 16 for
            // non-primary buttons.
            float pad = IsPrimary ? Theme.S(28) : Theme.S(AlignLeft ? 14 : 16);
            // Holds the shortcut width plus a 12 gap, or 0; it serves both as the presence flag
            // and as the reserved width.
            float hasShortcut = string.IsNullOrEmpty(ShortcutText)
                ? 0f : Theme.TextWidth(ShortcutText, Theme.SmallFont) + Theme.S(12);

            // Content is centered on its ink edges, so optical insets of
            // the glyphs and the label don't count as spacing.
            float inkW = IsPrimary ? textW : Theme.TextAdvance(Label, font);
            float iconBox = shown != IconKind.None ? icon + gap : 0f;
            float labelBox = iconBox + inkW + gap;
            float iconLead;
            if (AlignLeft)
            {
                // Content starts at the padding.
                iconLead = (float)Math.Round(r.X + pad);
            }
            else
            {
                float[] inset = Theme.LabelInkSpan(Label, font, Tracking);
                // leadIn and trailIn are offsets from the content start to the first and last ink.
                // Subtracting half their sum from the face center centers the visible ink span.
                // For example, with no icons and insets of 2 and 50, a face centered at 49.75
                // starts the content at 23.75, which rounds to 24.
                float leadIn = shown != IconKind.None
                    ? Icons.InkInsetsX(shown)[0] * icon
                    : iconBox + inset[0];
                float trailIn = _trailing != IconKind.None
                    ? labelBox + trail * (1f - Icons.InkInsetsX(_trailing)[1])
                    : iconBox + inset[1];
                // The start is clamped to at least 8 inside the face, so wide content overflows to
                // the right and not past the left edge.
                iconLead = (float)Math.Round(Math.Max(r.X + Theme.S(8),
                    r.X + r.Width / 2f - (leadIn + trailIn) / 2f));
            }
            // One vertical center is shared by the leading glyph, the label and the trailing
            // glyph.
            float cy = Theme.TextCenterY(Label, font, r);

            if (shown != IconKind.None)
            {
                Icons.Draw(g, shown, Theme.IconRect(iconLead + icon / 2f, cy, icon), text);
                iconLead += icon + gap;
            }
            // The room left for the label after reserving the right margin, the shortcut, and a
            // trailing glyph with its gap.
            float maxLabel = r.Right - (AlignLeft ? pad : Theme.S(8))
                - hasShortcut - (_trailing != IconKind.None ? trail + gap : 0f) - iconLead;
            if (IsPrimary)
            {
                // The primary label is always drawn in full and never truncated.
                Theme.DrawTracked(g, Label, font, iconLead, r, text, Tracking);
            }
            else if (inkW <= maxLabel + 1f)
            {
                // The 1px tolerance avoids truncating a label that only just fits; the extra 4 in
                // the box width keeps the last glyph from being clipped.
                Theme.DrawLabel(g, Label, font,
                    new RectangleF(iconLead, r.Y, textW + Theme.S(4), r.Height), text);
            }
            else
            {
                // Narrowing inkW also moves the trailing glyph to just after the shortened label.
                inkW = Math.Max(0f, maxLabel);
                Theme.DrawLabel(g, Label, font,
                    new RectangleF(iconLead, r.Y, inkW, r.Height), text);
            }
            float x = iconLead + inkW + gap;
            if (_trailing != IconKind.None)
            {
                Icons.Draw(g, _trailing, Theme.IconRect(x + trail / 2f, cy, trail),
                    Theme.Blend(text, Theme.TextMuted, 0.4f));
            }
            if (hasShortcut > 0)
            {
                // Recovers the plain text width from the reserved width, then right-aligns the
                // shortcut against the padding.
                float shortW = hasShortcut - Theme.S(12);
                Color sc = !en ? Theme.TextDisabled
                    : _style == ButtonStyleKind.DangerOutline ? Theme.Danger : Theme.TextMuted;
                Theme.DrawLabel(g, ShortcutText, Theme.SmallFont, new RectangleF(
                    r.Right - pad - shortW, r.Y, shortW + Theme.S(4), r.Height), sc);
            }
        }
    }

    /// <summary>
    /// The modern flat scrollbar: a slim rounded thumb that floats over the
    /// content right edge and never paints a track. Idle strokes at low
    /// contrast, hover and drag brighten in 150ms; the owner applies value
    /// changes through the ValueRequested event. The thumb is at least
    /// 36px long.
    /// </summary>
    internal sealed class FlatScroll
    {
        /// <summary>
        /// The control whose client area, mouse capture and invalidation the scrollbar uses.
        /// </summary>
        private readonly Control _owner;
        private readonly AnimValue _hover;
        private bool _dragging;
        /// <summary>
        /// Pointer Y and value at the moment the thumb was grabbed; each move is measured from
        /// these, not step by step.
        /// </summary>
        private int _dragY;
        private int _dragValue;
        /// <summary>
        /// The value, content and viewport are all in pixels, and the value only changes through
        /// Set.
        /// </summary>
        private int _value;
        private int _content;
        private int _viewport;

        /// <summary>Owner-in-pixels value request; the owner clamps, sets,
        /// invalidates and raises its OnScroll.</summary>
        public event Action<int> ValueRequested;

        public FlatScroll(Control owner)
        {
            _owner = owner;
            _hover = new AnimValue(owner, 0f);
        }

        public int Value { get { return _value; } }
        public bool Dragging { get { return _dragging; } }
        /// <summary>
        /// The bar appears only when the content is taller than the viewport by more than 1 pixel.
        /// </summary>
        public bool Visible { get { return _content > _viewport + 1; } }
        public int Max { get { return Math.Max(0, _content - _viewport); } }

        public void Set(int content, int viewport, int value)
        {
            _content = content;
            _viewport = viewport;
            // Clamps to 0..Max. For example, content 1000, viewport 400 and value 700 gives Max
            // 600, so the value becomes 600.
            _value = Math.Max(0, Math.Min(Max, value));
        }

        private static int Thickness { get { return Theme.S(6); } }
        private static int Inset { get { return Theme.S(6); } }

        private Rectangle Track
        {
            get
            {
                Size cs = _owner.ClientSize;
                // The track is a 6px column inset 6 from the right, top and bottom; its height
                // never goes below zero.
                return new Rectangle(cs.Width - Inset - Thickness, Inset,
                    Thickness, Math.Max(0, cs.Height - 2 * Inset));
            }
        }

        private Rectangle Zone
        {
            get
            {
                Rectangle t = Track;
                // The hit zone runs from 4px left of the track to the right edge, over the full
                // height, so it is wider than the thumb.
                return new Rectangle(t.X - Theme.S(4), 0,
                    _owner.ClientSize.Width - t.X + Theme.S(4), _owner.ClientSize.Height);
            }
        }

        private RectangleF Thumb
        {
            get
            {
                Rectangle t = Track;
                // The thumb length scales with viewport over content, is at least 36 and at most
                // the track length. For example, a 400px client with viewport 400 and content 1000
                // gives a 388 track and a 155.2 thumb. At value 300 of 600 the thumb top is 6 +
                // 232.8 × 0.5 = 122.4.
                float th = Math.Max(Theme.S(36), (float)t.Height * _viewport / Math.Max(1, _content));
                th = Math.Min(th, t.Height);
                float y = t.Y + (t.Height - th) * (Max == 0 ? 0f : (float)_value / Max);
                return new RectangleF(t.X, y, t.Width, th);
            }
        }

        private void Request(int v)
        {
            // Only raises the event; the value stays unchanged until the owner calls Set again.
            v = Math.Max(0, Math.Min(Max, v));
            if (v == _value) return;
            Action<int> h = ValueRequested;
            if (h != null) h(v);
        }

        /// <summary>True if consumed (thumb drag, track page, or capture).</summary>
        public bool MouseDown(MouseEventArgs e)
        {
            if (!Visible || e.Button != MouseButtons.Left || !Zone.Contains(e.Location)) return false;
            RectangleF th = Thumb;
            // Only the Y position is tested, because the zone check above already covers X. A hit
            // on the thumb starts a drag with mouse capture; a press elsewhere in the zone pages
            // by the viewport minus 40, at least 1 (360 for a 400px viewport).
            if (e.Y >= th.Top && e.Y <= th.Bottom)
            {
                _dragging = true;
                _dragY = e.Y;
                _dragValue = _value;
                _owner.Capture = true;
            }
            else
                Request(_value + (e.Y < th.Top ? -1 : 1) * Math.Max(1, _viewport - Theme.S(40)));
            // Reports the press as consumed even when the page request changed nothing.
            _owner.Invalidate();
            return true;
        }

        /// <summary>True while the pointer is in the thumb zone or dragging.</summary>
        public bool MouseMove(MouseEventArgs e)
        {
            if (_dragging)
            {
                Rectangle t = Track;
                float span = Math.Max(1f, t.Height - Thumb.Height);
                // The pointer delta is scaled by Max over the free track span. With a span of
                // 232.8 and Max 600, a 50px drag requests 129 more (30000 / 232.8 ≈ 128.9,
                // rounded).
                Request(_dragValue + (int)Math.Round((e.Y - _dragY) * Max / span));
                return true;
            }
            bool over = Visible && Zone.Contains(e.Location);
            // The animation restarts only when the pointer crosses the zone boundary, not on every
            // move.
            if (over != _hover.Target > 0.5f)
                _hover.AnimateTo(over ? 1f : 0f, over ? 150 : 110);
            return over;
        }

        /// <summary>True if a drag ended.</summary>
        public bool MouseUp()
        {
            if (!_dragging) return false;
            _dragging = false;
            // Releases the capture taken when the drag began.
            _owner.Capture = false;
            _owner.Invalidate();
            return true;
        }

        public void MouseLeave()
        {
            // Ignored while dragging, because the captured drag keeps the thumb at full
            // brightness.
            if (!_dragging) _hover.AnimateTo(0f, 110);
        }

        public void Paint(Graphics g)
        {
            if (!Visible) return;
            float h = _dragging ? 1f : _hover.Value;
            // Idle the thumb color is a 0.25 blend toward TextMuted; at full hover or during a
            // drag it reaches 0.85.
            Color c = Theme.Blend(Theme.BorderStrong, Theme.TextMuted, 0.25f + 0.6f * h);
            // The content Graphics may be transformed; reset it so the
            // thumb lands on the real right edge.
            GraphicsState gs = g.Save();
            g.ResetTransform();
            Theme.HighQuality(g);
            // A radius of half the thickness gives the thumb fully rounded ends.
            using (GraphicsPath path = Theme.RoundRect(Thumb, Thickness / 2f))
            using (SolidBrush b = new SolidBrush(c))
                g.FillPath(b, path);
            g.Restore(gs);
        }
    }
}
