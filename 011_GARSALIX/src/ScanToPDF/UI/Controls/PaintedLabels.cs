using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScanToPDF.UI.Controls
{
    // Non-interactive text canvases. The base class pins them transparent over their
    // parent and exposes the text to automation; subclasses only paint.
    internal abstract class PaintedText : Control
    {
        protected PaintedText()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            // Turning Selectable off keeps these labels from ever taking focus on click, together
            // with TabStop = false.
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
            TabStop = false;
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }

        /// <summary>
        /// Reporting the StaticText role lets screen readers announce the text as a label rather
        /// than as a generic client area.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance() { return new TextAccessible(this); }

        private sealed class TextAccessible : ControlAccessibleObject
        {
            public TextAccessible(Control c) : base(c) { }
            public override AccessibleRole Role { get { return AccessibleRole.StaticText; } }
        }
    }

    // Tracked uppercase caption.
    internal sealed class CaptionLabel : PaintedText
    {
        public CaptionLabel() { Font = Theme.CaptionFont; Height = Theme.S(16); }

        /// <summary>Draws in the bold UI font and the body text colour instead of the small muted caption.</summary>
        public bool Large { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            var font = Large ? Theme.UiFontBold : Theme.CaptionFont;
            var color = Large ? Theme.Text : Theme.TextMuted;
            // Text is upper-cased at draw time, so the stored Text keeps its original case for
            // accessibility. Large uses tighter tracking (0.4 instead of 0.8).
            Theme.DrawTracked(e.Graphics, (Text ?? "").ToUpperInvariant(), font, 0,
                              new RectangleF(0, 0, Width, Height), color, Theme.S(Large ? 0.4f : 0.8f));
        }
    }

    // Muted wrapping hint line that reports its height for its width.
    internal sealed class HintText : PaintedText
    {
        private const TextFormatFlags Flags = TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak |
                                              TextFormatFlags.NoPadding;

        public HintText() { Font = Theme.TextFont; }

        /// <summary>Laid-out height of the hint at the given width (0 when empty).</summary>
        public int MeasureHeight(int width)
        {
            // An empty hint reports 0, so the layout can collapse it completely.
            if (string.IsNullOrEmpty(Text)) return 0;
            return TextRenderer.MeasureText(
                Text, Font, new Size(Math.Max(10, width), int.MaxValue), Flags).Height + Theme.S(2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Theme.TextMuted, Flags);
        }
    }

    // A bold value readout, dimmed when disabled.
    internal sealed class ValueLabel : PaintedText
    {
        public ValueLabel() { Font = Theme.UiFontBold; Height = Theme.S(20); }

        /// <summary>Left-aligned vertically centred text; centred on its cell by default.</summary>
        public bool AlignLeft { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            var color = Enabled ? Theme.Text : Theme.TextDisabled;
            if (AlignLeft) Theme.DrawLabel(e.Graphics, Text, Font, new RectangleF(0, 0, Width, Height), color);
            else Theme.DrawCenteredText(e.Graphics, Text, Font, new RectangleF(0, 0, Width, Height), color);
        }
    }

    // A rounded card: an optional dim lead sentence, then key/value entries with the
    // key in a small raised chip, flowed onto as many lines as needed.
    internal sealed class InfoCard : PaintedText
    {
        private readonly List<KeyValuePair<string, string>> _items =
            new List<KeyValuePair<string, string>>();

        public InfoCard() { Font = Theme.TextFont; }

        /// <summary>The dim opening sentence (empty to omit it).</summary>
        public string Lead { get; set; }

        /// <summary>Replaces the key/value entries; Text reports them as "KEY value"
        /// clauses for automation and measuring.</summary>
        public void SetItems(params string[] keyLabelPairs)
        {
            _items.Clear();
            // Entries are read as key,value pairs. A trailing unpaired key is ignored, and an
            // empty array clears all entries.
            for (int i = 0; i + 1 < keyLabelPairs.Length; i += 2)
                _items.Add(new KeyValuePair<string, string>(keyLabelPairs[i], keyLabelPairs[i + 1]));
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(Lead)) parts.Add(Lead);
            foreach (var kv in _items) parts.Add(kv.Key + " " + kv.Value);
            // For example, a lead "Shortcuts" with pairs ("F5","Scan") gives "Shortcuts, F5 Scan".
            Text = string.Join(", ", parts);
            Invalidate();
        }

        private int PadX { get { return Theme.S(16); } }
        private int PadY { get { return Theme.S(14); } }
        private int LineH { get { return Theme.S(28); } }
        private int ChipH { get { return Theme.S(20); } }
        private int Sep { get { return Theme.S(14); } }

        private int ItemWidth(KeyValuePair<string, string> kv)
        {
            return ChipWidth(kv.Key) + Theme.S(6) + Theme.TextWidth(kv.Value, Theme.TextFont);
        }

        // The key chip is a label-font pill, wide enough for its text but never
        // narrower than a round chip.
        private int ChipWidth(string key)
        {
            return Math.Max(ChipH, Theme.TextWidth(key, Theme.CaptionFont) + Theme.S(12));
        }

        // Where each entry lands — flowed onto more lines if the card is narrow.
        private List<Point> Flow(int width, out int lines)
        {
            var pos = new List<Point>();
            int innerW = width - 2 * PadX;
            int x = 0, line = 0;
            foreach (var kv in _items)
            {
                int w = ItemWidth(kv);
                // The x > 0 check means the first entry on a line is always placed, even if it is
                // wider than the card. Only later entries wrap.
                if (x > 0 && x + w > innerW) { line++; x = 0; }
                pos.Add(new Point(x, line));
                x += w + Sep;
            }
            // With no entries there are zero lines, so MeasureHeight adds no line height and no
            // trailing 4-unit trim.
            lines = _items.Count == 0 ? 0 : line + 1;
            return pos;
        }

        private int LeadHeight(int width)
        {
            if (string.IsNullOrEmpty(Lead)) return 0;
            return TextRenderer.MeasureText(
                Lead, Theme.TextFont, new Size(width - 2 * PadX, int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.NoPadding).Height + Theme.S(8);
        }

        public int MeasureHeight(int width)
        {
            int lines;
            Flow(width, out lines);
            // The last line gives back 4 units. For example, one lead-less line gives 28 + 28 - 4
            // = 52 unscaled.
            return 2 * PadY + LeadHeight(width) + lines * LineH - (lines > 0 ? Theme.S(4) : 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Theme.HighQuality(g);
            // Inset by half a pixel and shrunk by 1.5 so the antialiased border stays fully inside
            // the client area.
            using (var card = Theme.RoundRect(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f),
                                              Theme.S(8f)))
            using (var fill = new SolidBrush(Theme.Blend(Theme.PanelBack, Theme.Surface, 0.6f)))
            using (var border = new Pen(Theme.Border))
            {
                g.FillPath(fill, card);
                g.DrawPath(border, card);
            }
            int y = PadY;
            int leadH = LeadHeight(Width);
            if (leadH > 0)
            {
                TextRenderer.DrawText(g, Lead, Theme.TextFont,
                    new Rectangle(PadX, y, Width - 2 * PadX, leadH),
                    Theme.TextMuted, TextFormatFlags.WordBreak | TextFormatFlags.NoPadding);
                y += leadH;
            }
            int lines;
            List<Point> pos = Flow(Width, out lines);
            for (int i = 0; i < _items.Count; i++)
            {
                var kv = _items[i];
                float x = PadX + pos[i].X;
                // The line centre sits in the top 24 of each 28-unit row, matching the 4 units
                // trimmed in MeasureHeight.
                float cy = y + pos[i].Y * LineH + (LineH - Theme.S(4)) / 2f;
                int cw = ChipWidth(kv.Key);
                var chip = new RectangleF(x, cy - ChipH / 2f, cw, ChipH);
                using (var path = Theme.RoundRect(chip, Theme.S(4f)))
                using (var fill = new SolidBrush(Theme.PanelBack))
                using (var border = new Pen(Theme.BorderStrong))
                {
                    g.FillPath(fill, path);
                    g.DrawPath(border, path);
                }
                // A slightly heavier underline on the key gives it a raised-key look.
                using (var under = new Pen(Theme.BorderStrong, Theme.S(1.5f)))
                    g.DrawLine(under, chip.X + Theme.S(3), chip.Bottom - 0.5f,
                        chip.Right - Theme.S(3), chip.Bottom - 0.5f);
                Theme.DrawCenteredText(g, kv.Key, Theme.CaptionFont, chip, Theme.Text);
                float vx = chip.Right + Theme.S(6);
                Theme.DrawLabel(g, kv.Value, Theme.TextFont,
                    new RectangleF(vx, chip.Y, Theme.TextWidth(kv.Value, Theme.TextFont) + Theme.S(4), chip.Height),
                    Theme.Text);
            }
        }
    }
}
