/*
 * Paints context menus and dropdowns in theme colours. A ToolStripProfessionalRenderer subclass
 * sets text and arrow colours per item, and its nested colour table maps each
 * professional-renderer colour slot to a Theme colour, read at the moment of drawing. CreateMenu
 * builds a ContextMenuStrip that uses this renderer and swaps in a fresh renderer each time the
 * menu opens.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ScanToPDF.UI
{
    /// <summary>Context menus and dropdowns with theme colours.</summary>
    internal sealed class ThemedMenuRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Turning off RoundedEdges gives square corners.
        /// </summary>
        public ThemedMenuRenderer() : base(new Colors()) { RoundedEdges = false; }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // The disabled check comes first, so a disabled item tagged "danger" still draws in
            // the disabled colour; any Tag other than the string "danger", including null, falls
            // through to normal text.
            e.TextColor = !e.Item.Enabled ? Theme.TextDisabled
                        : Equals(e.Item.Tag, "danger") ? Theme.Danger
                        : Theme.Text;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            e.ArrowColor = Theme.TextMuted;
            base.OnRenderArrow(e);
        }

        /// <summary>
        /// Gradient begin and end colours are set equal, so hover and pressed states draw as flat
        /// fills.
        /// </summary>
        private sealed class Colors : ProfessionalColorTable
        {
            public override Color ToolStripDropDownBackground { get { return Theme.Surface; } }
            public override Color MenuBorder { get { return Theme.BorderStrong; } }
            public override Color MenuItemBorder { get { return Theme.SurfaceDown; } }
            public override Color MenuItemSelected { get { return Theme.SurfaceHover; } }
            public override Color MenuItemSelectedGradientBegin { get { return Theme.SurfaceHover; } }
            public override Color MenuItemSelectedGradientEnd { get { return Theme.SurfaceHover; } }
            public override Color MenuItemPressedGradientBegin { get { return Theme.SurfaceDown; } }
            public override Color MenuItemPressedGradientEnd { get { return Theme.SurfaceDown; } }
            public override Color ImageMarginGradientBegin { get { return Theme.Surface; } }
            public override Color ImageMarginGradientMiddle { get { return Theme.Surface; } }
            public override Color ImageMarginGradientEnd { get { return Theme.Surface; } }
            public override Color SeparatorDark { get { return Theme.Border; } }
            public override Color SeparatorLight { get { return Theme.Surface; } }
            public override Color CheckBackground { get { return Theme.AccentTint; } }
        }

        public static ContextMenuStrip CreateMenu()
        {
            var menu = new ContextMenuStrip
            {
                Renderer = new ThemedMenuRenderer(),
                Font = Theme.UiFont, ShowImageMargin = true, DropShadowEnabled = false,
                Padding = new Padding(0, 4, 0, 4),
            };
            // Background, text colour and renderer are reassigned before every display, so a menu
            // built under one theme shows the current one when opened later.
            menu.Opening += delegate
            {
                menu.BackColor = Theme.Surface;
                menu.ForeColor = Theme.Text;
                menu.Renderer = new ThemedMenuRenderer();   // pick up theme changes on each opening
            };
            return menu;
        }
    }
}
