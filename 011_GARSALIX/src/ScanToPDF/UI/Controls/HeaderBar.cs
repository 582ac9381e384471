/*
 * Draws the window's top bar, with the logo mark and title on the left, a status chip that fades
 * in, and a right-aligned group of a theme switch, a donate button and three window buttons.
 * OnLayout places the child controls from right to left, starting at the right edge. OnPaint reads
 * ThemeSwitch.Left to size the status chip, so the chip only fits its gap correctly once layout
 * has run. SetStatus stores the text and kind and restarts a fade value, which OnPaint uses to
 * blend the chip's colours in from the panel background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScanToPDF.UI.Controls
{
    internal sealed class HeaderBar : Control
    {
        private string _status = "";
        private StatusKind _statusKind;
        /// <summary>
        /// Animated blend factor between 0 and 1; after each status change it runs from 0 to 1 over
        /// 220 ms and tints the chip border, dot and text.
        /// </summary>
        private readonly AnimValue _statusFade;
        private string _title = "ScanToPDF";

        /// <summary>
        /// These button fields are public and read-only, and this class attaches no click handlers
        /// to any of them.
        /// </summary>
        public readonly FlatButton DonateButton = new FlatButton
        { Text = "Donate", Icon = IconKind.Heart, Kind = ButtonStyleKind.Donate };
        public readonly FlatButton MinimizeButton = new FlatButton
        { Icon = IconKind.WinMinimize, Kind = ButtonStyleKind.Window, ToolTipText = "Minimize", Radius = 6 };
        public readonly FlatButton MaximizeButton = new FlatButton
        { Icon = IconKind.WinMaximize, Kind = ButtonStyleKind.Window, ToolTipText = "Maximize", Radius = 6 };
        public readonly FlatButton CloseButton = new FlatButton
        { Icon = IconKind.WinClose, Kind = ButtonStyleKind.WindowClose, ToolTipText = "Close", Radius = 6 };
        public readonly SegmentedControl ThemeSwitch;

        public HeaderBar()
        {
            // User-painted and double-buffered with ResizeRedraw, so the whole bar repaints on
            // every size change.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Theme.PanelBack;
            Height = Theme.S(64);
            // Starts at 1, so a status counts as fully faded in until the first SetStatus restarts
            // the fade.
            _statusFade = new AnimValue(this, 1f);
            // Both segment labels are empty strings, so the segments show only their moon and sun
            // icons, with the text given by ToolTips.
            ThemeSwitch = new SegmentedControl
            {
                Items = new[] { "", "" },
                Icons = new[] { IconKind.Moon, IconKind.Sun },
                ToolTips = new[] { "Dark theme", "Light theme" },
                AccessibleName = "Theme", Text = "Theme",
                Height = Theme.S(36)
            };

            DonateButton.Font = Theme.UiFontBold;
            DonateButton.ToolTipText = "Support the project (opens donationalerts.com in your browser)";
            DonateButton.Text = "Donate";
            DonateButton.AccessibleName = "Donate";
            Controls.Add(ThemeSwitch);
            Controls.Add(DonateButton);
            Controls.Add(MinimizeButton);
            Controls.Add(MaximizeButton);
            Controls.Add(CloseButton);
            // The window buttons leave the tab order, so keyboard focus moves only between the
            // theme switch and the donate button.
            foreach (FlatButton b in new[] { MinimizeButton, MaximizeButton, CloseButton }) b.TabStop = false;
        }

        public string Title { get { return _title; } set { _title = value; Invalidate(); } }
        public string StatusText { get { return _status; } }
        public StatusKind StatusKind { get { return _statusKind; } }

        public void SetStatus(string text, StatusKind kind)
        {
            // Null becomes empty, and OnPaint treats an empty status as nothing to draw.
            text = text ?? "";
            // An unchanged text and kind returns early, so repeated identical calls do not restart
            // the fade.
            if (text == _status && kind == _statusKind) return;
            _status = text; _statusKind = kind;
            // Snapping to 0 before animating makes every change fade in from invisible, even if an
            // earlier fade was still running.
            _statusFade.Snap(0f);
            _statusFade.AnimateTo(1f, 220);
            // The status also goes to AccessibleDescription, so it stays readable by automation
            // when the chip is hidden for lack of room.
            AccessibleDescription = text;
            Invalidate();
        }

        public void SetMaximized(bool maximized)
        {
            MaximizeButton.Icon = maximized ? IconKind.WinRestore : IconKind.WinMaximize;
            MaximizeButton.ToolTipText = maximized ? "Restore" : "Maximize";
        }

        public void ApplyTheme()
        {
            BackColor = Theme.PanelBack;
            // Passing true also invalidates the child controls so they repaint with the current
            // theme colours.
            Invalidate(true);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Setting Height in the constructor triggers a resize and layout before ThemeSwitch is
            // assigned, so this null check skips that early pass.
            if (ThemeSwitch == null) return;
            int s = Theme.S(34);
            int y = (Height - s) / 2;
            // x is a cursor moving left. Each control is placed at x minus its width, then x moves
            // past it plus a gap. At scale 1 with Width 1000, the buttons land at 952, 914 and
            // 876, and x reaches 856 for the donate button.
            int x = Width - Theme.S(14);
            CloseButton.SetBounds(x - s, y, s, s); x -= s + Theme.S(4);
            MaximizeButton.SetBounds(x - s, y, s, s); x -= s + Theme.S(4);
            MinimizeButton.SetBounds(x - s, y, s, s); x -= s + Theme.S(20);
            DonateButton.Height = s;
            // The donate button gets its preferred width less 4 scaled pixels.
            int dw = DonateButton.PreferredWidth() - Theme.S(4);
            DonateButton.SetBounds(x - dw, y, dw, s); x -= dw + Theme.S(12);
            ThemeSwitch.Width = ThemeSwitch.PreferredWidth();
            // The switch is centred on its own 36-pixel height, not the 34-pixel size of the
            // square buttons.
            ThemeSwitch.Location = new Point(x - ThemeSwitch.Width, (Height - ThemeSwitch.Height) / 2);
        }

        protected override void OnResize(EventArgs e) { base.OnResize(e); PerformLayout(); }

        protected override void WndProc(ref Message m)
        {
            // Hit-tests on the bar itself pass through to the window underneath.
            if (m.Msg == Native.WM_NCHITTEST) { m.Result = (IntPtr)Native.HTTRANSPARENT; return; }
            base.WndProc(ref m);
        }

        // Brand row: the scanner mark followed by the wordmark.
        private int LogoSize { get { return Theme.S(26); } }
        private int LogoGap { get { return Theme.S(7); } }

        /// <summary>
        /// Right edge of the title's visible ink: the 20-pixel margin, plus the logo and gap, plus
        /// the measured ink width, rounded up. It is the left bound of the status area.
        /// </summary>
        private int TitleRight
        {
            get
            {
                float[] ink = Theme.LabelInkSpan(_title, Theme.LogoFont, 0);
                return Theme.S(20) + LogoSize + LogoGap + (int)Math.Ceiling(ink[1] - ink[0]);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Theme.PanelBack);
            Theme.HighQuality(g);
            using (var line = new Pen(Theme.Border))
                g.DrawLine(line, 0, Height - 1, Width, Height - 1);

            // Brand — the mark and the wordmark (placed by its measured ink edge) on a shared centre line.
            int x = Theme.S(20);
            Icons.DrawLogoMark(g, new RectangleF(x, (Height - LogoSize) / 2f, LogoSize, LogoSize));
            x += LogoSize + LogoGap;
            Size ts = TextRenderer.MeasureText(_title, Theme.LogoFont, new Size(int.MaxValue, int.MaxValue),
                                               TextFormatFlags.NoPadding);
            // The label rectangle is shifted left by the ink's left offset, so the first visible
            // glyph pixel starts exactly at x.
            float inkLeft = Theme.LabelInkSpan(_title, Theme.LogoFont, 0)[0];
            Theme.DrawLabel(g, _title, Theme.LogoFont,
                new RectangleF(x - inkLeft, 0, ts.Width + Theme.S(4), Height - 1),
                Theme.Text);

            // Status sits in the gap between the title and the segmented theme switch,
            // and is skipped when that gap is too narrow.
            int statusX = TitleRight + Theme.S(20);
            int statusRight = ThemeSwitch.Left - Theme.S(20);
            // No chip is drawn when there is no status or the free gap is under 90 scaled pixels.
            if (_status.Length == 0 || statusRight - statusX < Theme.S(90)) return;

            float a = _statusFade.Value;
            int dotSize = Theme.S(8);
            int innerPad = Theme.S(14);
            int chipH = Theme.S(30);
            Font font = Theme.TextFont;
            // Text room is what is left after both inner pads, the dot and the 8-pixel dot gap.
            // For example, a 300-pixel gap leaves 300 − 28 − 8 − 8 = 256.
            int maxText = statusRight - statusX - 2 * innerPad - dotSize - Theme.S(8);
            int textW = (int)Math.Ceiling(Theme.LabelInkSpan(_status, font, 0)[1]);
            // Wider text caps both the chip and the text rectangle at maxText. Otherwise the
            // rectangle gets the full text width plus 4 pixels.
            bool truncate = textW > maxText;
            int textDraw = Math.Min(maxText, textW);
            // The half-pixel offsets centre the 1-pixel anti-aliased border on whole pixels.
            var chip = new RectangleF(statusX + 0.5f, (int)((Height - chipH) / 2f) + 0.5f,
                innerPad + dotSize + Theme.S(8) + textDraw + innerPad, chipH);
            // Warning shares the danger colour with Error, and any kind not listed falls back to
            // the muted text colour.
            Color dotColor = _statusKind == StatusKind.Success ? Theme.Success
                : _statusKind == StatusKind.Error || _statusKind == StatusKind.Warning ? Theme.Danger
                : _statusKind == StatusKind.Busy ? Theme.AccentText
                : Theme.TextMuted;
            using (var path = Theme.RoundRect(chip, Theme.S(8f)))
            using (var border = new Pen(Theme.Blend(Theme.PanelBack, Theme.Border, a)))
                g.DrawPath(border, path);
            var textRect = new RectangleF(chip.X + innerPad + dotSize + Theme.S(8), chip.Y,
                truncate ? textDraw : (Theme.TextWidth(_status, font) + Theme.S(4)), chip.Height);
            // The dot is centred on the text's computed vertical centre rather than the chip's,
            // rounded to a whole pixel.
            float ty = Theme.TextCenterY(_status, font, textRect);
            using (var dot = new SolidBrush(Theme.Blend(Theme.PanelBack, dotColor, a)))
                g.FillEllipse(dot, chip.X + innerPad, (float)Math.Round(ty - dotSize / 2f), dotSize, dotSize);
            Theme.DrawLabel(g, _status, font, textRect, Theme.Blend(Theme.PanelBack, Theme.TextMuted, a));
        }
    }
}
