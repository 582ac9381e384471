// Stand-in for the RectTracker control (namespace CSharpRectTracker, outside code) that the MetaData plug-in (008)
// puts around a field of its dialog in design mode. It is a frame around the field: dragging the frame moves the
// field, dragging the dark square in its lower right corner resizes it. Only the members the plug-in calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CSharpRectTracker
{
    public class RectTracker : UserControl
    {
        private const int Border = 6;
        private readonly Control target;
        private Point grab;
        private bool sizing;

        public RectTracker(Control target)
        {
            this.target = target;
            SetBounds(target.Left - Border, target.Top - Border, target.Width + 2 * Border, target.Height + 2 * Border);
        }

        /// <summary>
        /// Shows the frame only, so the field stays visible inside it.
        /// </summary>
        public void Draw()
        {
            Region frame = new Region(new Rectangle(0, 0, Width, Height));
            frame.Exclude(new Rectangle(Border, Border, Width - 2 * Border, Height - 2 * Border));
            Region = frame;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(Brushes.DarkGray, ClientRectangle);
            e.Graphics.FillRectangle(Brushes.Black, Width - Border, Height - Border, Border, Border);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            grab = e.Location;
            sizing = e.X >= Width - Border && e.Y >= Height - Border;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (sizing)
                Size = new Size(Math.Max(3 * Border, e.X + 1), Math.Max(3 * Border, e.Y + 1));
            else
                Location = new Point(Left + e.X - grab.X, Top + e.Y - grab.Y);
            target.SetBounds(Left + Border, Top + Border, Width - 2 * Border, Height - 2 * Border);
            Draw();
        }
    }
}
