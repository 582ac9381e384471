using System;
using System.Drawing;
using System.Windows.Forms;

namespace ScanToPDF.UI
{
    /// <summary>A borderless, owned overlay that fades out a snapshot of the host's client area.</summary>
    internal sealed class FadeTransition : Form
    {
        private DateTime _start;
        private readonly int _duration;
        private readonly Timer _timer = new Timer { Interval = 15 };

        private FadeTransition(Bitmap snapshot, int duration)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackgroundImage = snapshot;            // First visible frame is drawn by Windows.
            BackgroundImageLayout = ImageLayout.None;
            _duration = duration;
            _timer.Tick += delegate
            {
                double t = (DateTime.UtcNow - _start).TotalMilliseconds / _duration;
                if (t >= 1) { _timer.Stop(); Close(); return; }
                Opacity = 1f - Ease.InOut((float)t);
            };
        }

        /// <summary>Never activate: the app must keep keyboard focus while fading.</summary>
        protected override bool ShowWithoutActivation { get { return true; } }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x08000080;   // WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW
                return cp;
            }
        }

        /// <summary>
        /// Show a snapshot over <paramref name="host"/>, run <paramref name="change"/> once
        /// so only one re-layout happens, then let the overlay fade out.
        /// </summary>
        public static void Run(Form host, Action change, int durationMs)
        {
            // With no visible fade possible, apply the change directly with no overlay.
            if (Theme.ReducedMotion || !host.Visible || host.WindowState == FormWindowState.Minimized
                || host.ClientSize.Width < 10)
            {
                change();
                return;
            }

            Bitmap snap = null;
            FadeTransition overlay;
            try
            {
                snap = new Bitmap(host.ClientSize.Width, host.ClientSize.Height);
                host.DrawToBitmap(snap, new Rectangle(0, 0, snap.Width, snap.Height));

                // When the client area is offset from the window origin, redraw the
                // snapshot from a full-window capture shifted by that offset so it
                // shows exactly the old client area.
                Point origin = host.PointToScreen(Point.Empty);
                // The gap is the client origin on screen minus the window's top-left. A client at
                // (108,131) in a window at (100,100) gives (8,31), and the full capture is drawn
                // shifted up-left by that much.
                int gapX = origin.X - host.Left;
                int gapY = origin.Y - host.Top;
                if (gapX != 0 || gapY != 0)
                {
                    Bitmap full = new Bitmap(host.Width, host.Height);
                    host.DrawToBitmap(full, new Rectangle(0, 0, full.Width, full.Height));
                    using (Graphics g = Graphics.FromImage(snap))
                        g.DrawImage(full, -gapX, -gapY);
                    full.Dispose();
                }
            }
            catch
            {
                if (snap != null) snap.Dispose();
                // If capturing fails, the change still happens, just without a fade.
                change();
                return;
            }

            // Place the overlay exactly over the host's client area.
            overlay = new FadeTransition(snap, durationMs);
            // Screen coordinates matching the host's client area.
            overlay.Bounds = new Rectangle(host.PointToScreen(Point.Empty), host.ClientSize);
            // As an owned form, it stays in front of the host and closes with it.
            overlay.Owner = host;
            overlay.Show();
            // Paint the snapshot synchronously so it already covers the host before the re-layout
            // starts.
            overlay.Refresh();
            try
            {
                change();
            }
            finally
            {
                // Runs even if change throws, so the overlay still fades and closes. Update paints
                // the new layout underneath before the fade begins.
                host.Update();
                // The clock starts after change, so a slow change does not eat into the fade.
                overlay._start = DateTime.UtcNow;
                overlay._timer.Start();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
                // Detach the snapshot before base disposal, then dispose it, because this form is
                // the bitmap's only owner.
                Image snap = BackgroundImage;
                BackgroundImage = null;
                base.Dispose(disposing);
                if (snap != null) snap.Dispose();
            }
            else base.Dispose(disposing);
        }
    }
}
