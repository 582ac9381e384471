using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Vallator.Gui.PictureViewer
{
    /// <summary>
    /// How the image is fitted in the display. The first eight values are listed, in this order,
    /// in the viewer's rendering box; Zoomed is any other zoom factor.
    /// </summary>
    public enum ImageRendering
    {
        WholeImage,
        Width,
        Height,
        Zoom200,
        Zoom100,
        Zoom75,
        Zoom50,
        Zoom25,
        Zoomed
    }

    /// <summary>
    /// What a rubber band drawn with the mouse does: zoom on the framed part, or select it.
    /// </summary>
    public enum SelectionMode
    {
        Zoom,
        Zone
    }

    public delegate void RenderingEventHandler(object sender, RenderingEventArgs e);

    /// <summary>
    /// The zoom factor the display now shows the image at.
    /// </summary>
    public class RenderingEventArgs : EventArgs
    {
        public float zoomFactor;

        public RenderingEventArgs(float zoomFactor)
        {
            this.zoomFactor = zoomFactor;
        }
    }

    /// <summary>
    /// The part of the image (in image pixels) framed with the mouse.
    /// </summary>
    public class RubberBandSelectEventArgs : EventArgs
    {
        public Rectangle selectedImagePixels;

        public RubberBandSelectEventArgs(Rectangle selectedImagePixels)
        {
            this.selectedImagePixels = selectedImagePixels;
        }
    }

    /// <summary>
    /// The rotation the viewer was asked for.
    /// </summary>
    public class ImageRotateEventArgs : EventArgs
    {
        public RotateFlipType RotateFlipType { get; private set; }

        public ImageRotateEventArgs(RotateFlipType rotateFlipType)
        {
            RotateFlipType = rotateFlipType;
        }
    }

    /// <summary>
    /// Shows an image fitted to the page, the width or the height, or at a zoom factor, with scroll
    /// bars; a rubber band drawn with the left mouse button zooms on a part of the image or selects it.
    /// </summary>
    public class ImageDisplay : UserControl
    {
        private Image image;
        private ImageRendering imageRendering = ImageRendering.WholeImage;
        private float zoom = 1f;
        private Point rubberBandStart;
        private Rectangle rubberBand = Rectangle.Empty;
        private bool rubberBanding = false;

        public ImageDisplay()
        {
            this.DoubleBuffered = true;
            this.AutoScroll = true;
            this.ResizeRedraw = true;
            SmoothingMode = SmoothingMode.AntiAlias;
            CompositingQuality = CompositingQuality.Default;
            InterpolationMode = InterpolationMode.Default;
        }

        /// <summary>
        /// Raised when the zoom factor changes.
        /// </summary>
        public event RenderingEventHandler Zooming;

        /// <summary>
        /// Raised when a part of the image is selected (SelectionMode.Zone).
        /// </summary>
        public event EventHandler<RubberBandSelectEventArgs> ImageSelect;

        #region Properties

        [DefaultValue(null)]
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                SelectionImagePixelRectangle = Rectangle.Empty;
                ApplyRendering();
            }
        }

        public ImageRendering ImageRendering
        {
            get { return imageRendering; }
            set
            {
                imageRendering = value;
                ApplyRendering();
            }
        }

        /// <summary>
        /// Scale of the image on screen (1 = one screen pixel per image pixel).
        /// </summary>
        public float Zoom
        {
            get { return zoom; }
            set
            {
                if (value > 0) zoom = value;
                UpdateScrollSize();
                Invalidate();
            }
        }

        /// <summary>
        /// A rubber band can be drawn with the mouse.
        /// </summary>
        public bool Selectable { get; set; }

        public SelectionMode SelectionMode { get; set; }

        public SmoothingMode SmoothingMode { get; set; }

        public CompositingQuality CompositingQuality { get; set; }

        public InterpolationMode InterpolationMode { get; set; }

        /// <summary>
        /// The selected part of the image, in image pixels (empty when nothing is selected).
        /// </summary>
        public Rectangle SelectionImagePixelRectangle { get; set; }

        /// <summary>
        /// The part of the image, in image pixels, last zoomed on with the rubber band.
        /// </summary>
        public Rectangle ZoomedInPixelRectangle { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Rotates (or flips) the shown image itself.
        /// </summary>
        public void Rotate(RotateFlipType rotateFlipType)
        {
            if (image == null) return;
            image.RotateFlip(rotateFlipType);
            SelectionImagePixelRectangle = Rectangle.Empty;
            ApplyRendering();
        }

        /// <summary>
        /// Copies a part of the image (in image pixels) to the clipboard; with an empty rectangle and
        /// wholeImageIfEmpty the whole image is copied.
        /// </summary>
        public void CopyToClipBoard(Rectangle imagePixelRectangle, bool wholeImageIfEmpty)
        {
            if (image == null) return;
            Rectangle bounds = new Rectangle(Point.Empty, image.Size);
            Rectangle part = Rectangle.Intersect(imagePixelRectangle, bounds);
            if (part.Width <= 0 || part.Height <= 0)
            {
                if (!wholeImageIfEmpty) return;
                part = bounds;
            }
            using (Bitmap copy = new Bitmap(part.Width, part.Height))
            {
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.DrawImage(image, new Rectangle(Point.Empty, part.Size), part, GraphicsUnit.Pixel);
                }
                Clipboard.SetImage(copy);
            }
        }

        /// <summary>
        /// Shows the image at the given zoom factor; with raiseEvent the Zooming event tells it.
        /// </summary>
        public void ZoomOnRatio(float ratio, bool raiseEvent)
        {
            if (ratio <= 0) return;
            imageRendering = ImageRendering.Zoomed;
            Zoom = ratio;
            if (raiseEvent) OnZooming();
        }

        /// <summary>
        /// Disposes the display (the viewer disposes it before its own controls).
        /// </summary>
        public new void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Layout and painting

        /// <summary>
        /// The zoom factor the rendering gives for the current image and display size.
        /// </summary>
        private void ApplyRendering()
        {
            if (image != null)
            {
                Size area = this.ClientSize;
                float widthRatio = area.Width > 0 ? (float)area.Width / image.Width : 1f;
                float heightRatio = area.Height > 0 ? (float)area.Height / image.Height : 1f;
                switch (imageRendering)
                {
                    case ImageRendering.WholeImage: zoom = Math.Min(widthRatio, heightRatio); break;
                    case ImageRendering.Width: zoom = widthRatio; break;
                    case ImageRendering.Height: zoom = heightRatio; break;
                    case ImageRendering.Zoom200: zoom = 2f; break;
                    case ImageRendering.Zoom100: zoom = 1f; break;
                    case ImageRendering.Zoom75: zoom = 0.75f; break;
                    case ImageRendering.Zoom50: zoom = 0.5f; break;
                    case ImageRendering.Zoom25: zoom = 0.25f; break;
                }
                if (zoom <= 0) zoom = 1f;
            }
            UpdateScrollSize();
            Invalidate();
        }

        private void UpdateScrollSize()
        {
            if (image == null)
            {
                this.AutoScrollMinSize = Size.Empty;
                return;
            }
            Size scaled = new Size((int)(image.Width * zoom), (int)(image.Height * zoom));
            // A fitted image gets no scroll bar in the direction it is fitted to
            if (imageRendering == ImageRendering.WholeImage) scaled = Size.Empty;
            else if (imageRendering == ImageRendering.Width) scaled.Width = 0;
            else if (imageRendering == ImageRendering.Height) scaled.Height = 0;
            this.AutoScrollMinSize = scaled;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (imageRendering == ImageRendering.WholeImage || imageRendering == ImageRendering.Width || imageRendering == ImageRendering.Height)
            {
                ApplyRendering();
            }
        }

        /// <summary>
        /// Where the image is drawn on the control (centred when smaller than the display).
        /// </summary>
        private Rectangle ImageScreenRectangle
        {
            get
            {
                if (image == null) return Rectangle.Empty;
                int width = (int)(image.Width * zoom);
                int height = (int)(image.Height * zoom);
                int x = width < this.ClientSize.Width ? (this.ClientSize.Width - width) / 2 : this.AutoScrollPosition.X;
                int y = height < this.ClientSize.Height ? (this.ClientSize.Height - height) / 2 : this.AutoScrollPosition.Y;
                return new Rectangle(x, y, width, height);
            }
        }

        private Point ScreenToImage(Point p)
        {
            Rectangle r = ImageScreenRectangle;
            return new Point((int)((p.X - r.X) / zoom), (int)((p.Y - r.Y) / zoom));
        }

        private Rectangle ImageToScreen(Rectangle pixels)
        {
            Rectangle r = ImageScreenRectangle;
            return new Rectangle(r.X + (int)(pixels.X * zoom), r.Y + (int)(pixels.Y * zoom),
                                 (int)(pixels.Width * zoom), (int)(pixels.Height * zoom));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image == null) return;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode;
            g.CompositingQuality = CompositingQuality;
            g.InterpolationMode = InterpolationMode;
            g.DrawImage(image, ImageScreenRectangle);

            if (!SelectionImagePixelRectangle.IsEmpty)
            {
                using (Pen pen = new Pen(Color.Red, 1))
                {
                    g.DrawRectangle(pen, ImageToScreen(SelectionImagePixelRectangle));
                }
            }
            if (rubberBanding && !rubberBand.IsEmpty)
            {
                using (Pen pen = new Pen(Color.Blue, 1))
                {
                    pen.DashStyle = DashStyle.Dash;
                    g.DrawRectangle(pen, rubberBand);
                }
            }
        }

        #endregion

        #region Rubber band

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (Selectable && image != null && e.Button == MouseButtons.Left)
            {
                rubberBanding = true;
                rubberBandStart = e.Location;
                rubberBand = Rectangle.Empty;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (rubberBanding)
            {
                rubberBand = Rectangle.FromLTRB(Math.Min(rubberBandStart.X, e.X), Math.Min(rubberBandStart.Y, e.Y),
                                                Math.Max(rubberBandStart.X, e.X), Math.Max(rubberBandStart.Y, e.Y));
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!rubberBanding) return;
            rubberBanding = false;
            Rectangle band = rubberBand;
            rubberBand = Rectangle.Empty;
            if (band.Width < 2 || band.Height < 2 || image == null)
            {
                Invalidate();
                return;
            }
            Point topLeft = ScreenToImage(band.Location);
            Point bottomRight = ScreenToImage(new Point(band.Right, band.Bottom));
            Rectangle pixels = Rectangle.Intersect(Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y),
                                                   new Rectangle(Point.Empty, image.Size));
            if (pixels.Width <= 0 || pixels.Height <= 0)
            {
                Invalidate();
                return;
            }

            if (SelectionMode == SelectionMode.Zone)
            {
                SelectionImagePixelRectangle = pixels;
                Invalidate();
                if (ImageSelect != null) ImageSelect(this, new RubberBandSelectEventArgs(pixels));
            }
            else
            {
                // Zoom so that the framed part fills the display, and scroll to it
                ZoomedInPixelRectangle = pixels;
                float ratio = Math.Min((float)this.ClientSize.Width / pixels.Width, (float)this.ClientSize.Height / pixels.Height);
                ZoomOnRatio(ratio, true);
                this.AutoScrollPosition = new Point((int)(pixels.X * zoom), (int)(pixels.Y * zoom));
            }
        }

        private void OnZooming()
        {
            if (Zooming != null) Zooming(this, new RenderingEventArgs(zoom));
        }

        #endregion
    }
}
