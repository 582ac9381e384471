/*
 * Implements a WinForms page-editing surface that shows one page's rendered bitmap and lets the
 * user add, move, resize, rotate, restyle and stack overlay objects, draw a crop box, and select
 * an area to copy, cut or erase, while zooming and panning the view. Load copies a page's edits
 * and crop into local state and renders a base bitmap, and Commit writes clones of the edits and a
 * normalized crop back to the page. Every visible position goes through one matrix from page
 * points to screen pixels, which UpdateMatrix rebuilds from zoom, pan and page rotation; its
 * inverse maps mouse input back to page points. The page image is drawn through a cached
 * downscaled level and a cached viewport bitmap, and vector pages are re-rendered sharper once
 * zooming settles. Mouse handlers run a drag state machine: the mode is chosen on mouse down,
 * applied on move and finalized on mouse up, with at most one undo snapshot per gesture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScanToPDF.Core;

namespace ScanToPDF.UI.Editor
{
    /// <summary>
    /// Works in the page's unrotated point space throughout: object bounds, the crop and the
    /// marquee are all stored in page points, and only painting and handle hit testing convert to
    /// screen pixels.
    /// </summary>
    internal sealed class EditorCanvas : Control
    {
        /// <summary>
        /// Zoom limits as zoom factors where 1 means 100%; ZoomTo multiplies them by UnitScale
        /// before clamping _s.
        /// </summary>
        public const float MinZoom = 0.1f;
        public const float MaxZoom = 8.0f;
        /// <summary>
        /// Largest side in pixels of the base bitmap for raster pages; Load renders at the page's
        /// own pixel size up to this bound.
        /// </summary>
        private const int MaxRasterSide = 7200;
        /// <summary>
        /// Upper bound for the longest side of a vector page's base bitmap, both on load and when
        /// RefineVectorBase re-renders after zooming in.
        /// </summary>
        private const int MaxVectorSide = 6000;
        /// <summary>
        /// Resolution passed to RenderBaseRegion when a marquee region is copied.
        /// </summary>
        private const float RegionCopyVectorDpi = 600f;
        private PageItem _page;
        private Bitmap _base;
        /// <summary>
        /// Incremented by SetBase so both viewport cache keys change whenever the base bitmap is
        /// replaced.
        /// </summary>
        private int _baseVersion;
        /// <summary>
        /// Downscaled copies of _base keyed by their divisor (2, 4, 8 up to 64); disposed and
        /// emptied each time the base changes.
        /// </summary>
        private readonly Dictionary<int, Bitmap> _mips = new Dictionary<int, Bitmap>();
        /// <summary>
        /// Client-sized bitmap holding the page image already transformed for the view;
        /// _viewportKey identifies the exact matrix it was drawn with and _viewportShapeKey the
        /// same matrix without its translation.
        /// </summary>
        private Bitmap _viewport;
        private string _viewportKey;
        private string _viewportShapeKey;
        /// <summary>
        /// Translation elements of the matrix the viewport was drawn with, used to work out how far
        /// to shift the cached image during a pan.
        /// </summary>
        private float _viewportE4;
        private float _viewportE5;
        /// <summary>
        /// Set by the refresh timer so the next paint redraws the viewport instead of shifting the
        /// old image.
        /// </summary>
        private bool _viewportForce;
        /// <summary>
        /// Fires 110 ms after the last shifted blit so the viewport is redrawn properly once
        /// panning pauses.
        /// </summary>
        private readonly Timer _viewportRefresh = new Timer { Interval = 110 };
        /// <summary>
        /// Overlay objects in back-to-front order: painted first to last and hit tested last to
        /// first.
        /// </summary>
        private List<EditObject> _objects = new List<EditObject>();
        /// <summary>
        /// Crop rectangle in page points; Empty means the page is not cropped.
        /// </summary>
        private RectangleF _crop = RectangleF.Empty;
        private EditorTool _tool = EditorTool.Select;
        private EditObject _selected;
        private RectangleF _marquee = RectangleF.Empty;
        /// <summary>
        /// _m maps page points to client pixels and _inv is its inverse; UpdateMatrix replaces both
        /// rather than changing them in place.
        /// </summary>
        private Matrix _m = new Matrix();
        private Matrix _inv = new Matrix();
        /// <summary>
        /// Screen pixels per page point, apart from rotation.
        /// </summary>
        private float _s = 1f;
        /// <summary>
        /// Offset in pixels of the displayed page's center from the control's center, kept within
        /// limits by ClampPan.
        /// </summary>
        private PointF _pan = PointF.Empty;
        /// <summary>
        /// While true, UpdateMatrix recomputes _s to fit the page and pins _pan at zero.
        /// </summary>
        private bool _fit = true;
        /// <summary>
        /// True while the space bar is held, turning left-button drags into pans.
        /// </summary>
        private bool _space;
        private DragMode _drag = DragMode.None;
        private PointF _dragStartPt;
        private EditObject _dragOrig;
        /// <summary>
        /// Index of the grabbed handle: 0-3 for object corners, or 0-7 for crop handles.
        /// </summary>
        private int _handle;
        private RectangleF _cropOrig;
        /// <summary>
        /// Debounce timer: 180 ms after the last zoom that outgrew the vector base,
        /// RefineVectorBase runs once.
        /// </summary>
        private readonly Timer _hiRes = new Timer { Interval = 180 };
        /// <summary>
        /// Makes a drag gesture push at most one undo snapshot; reset on every mouse down.
        /// </summary>
        private bool _snapshotTaken;
        private ShapeObject _newShape;
        private Point _panStartScreen;
        private PointF _panOrig;
        private TextBox _textBox;
        private Font _textBoxFont;
        private TextObject _editingText;
        private bool _editingIsNew;
        private readonly List<Snapshot> _undo = new List<Snapshot>();
        private readonly List<Snapshot> _redo = new List<Snapshot>();
        /// <summary>
        /// Counts snapshots dropped from the front of the undo list, so IsModified stays true after
        /// the list has been trimmed to its cap.
        /// </summary>
        private int _undoTrimmed;
        /// <summary>
        /// Selection pulse value that Select restarts from 0 and animates toward 1.
        /// </summary>
        private readonly AnimValue _selPulse;

        public event EventHandler StateChanged;
        public event EventHandler ZoomChanged;
        public event Action<Point> ContextMenuRequested;

        public string TextFont { get; set; }
        public float TextSize { get; set; }
        public Color TextColor { get; set; }
        public bool TextBold { get; set; }
        public bool TextItalic { get; set; }
        public bool TextUnderline { get; set; }
        public ShapeKind ShapeKind { get; set; }

        public EditorCanvas()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker, ResizeRedraw repaints
            // on every size change, and Selectable lets the control take keyboard focus for arrow
            // keys and the space bar.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
            _selPulse = new AnimValue(this, 0f);
            TextFont = "Arial";
            TextSize = 18f;
            TextColor = Color.Black;
            ShapeKind = ShapeKind.Rectangle;
            ShapeColor = Color.FromArgb(211, 47, 47);
            ShapeOutline = false;
            ShapeStroke = 3f;
            // Both timers are one-shot: each tick stops its timer before acting, so restarting a
            // timer is how callers postpone the work.
            _hiRes.Tick += (s, e) => { _hiRes.Stop(); RefineVectorBase(); };
            _viewportRefresh.Tick += (s, e) => { _viewportRefresh.Stop(); _viewportForce = true; Invalidate(); };
        }

        // ------------------------------------------------------------------ model

        public PageItem Page { get { return _page; } }
        public EditorTool Tool { get { return _tool; } set { SetTool(value); } }
        public EditObject SelectedObject { get { return _selected; } }
        /// <summary>
        /// A marquee only counts in the Area tool and only when it is larger than one point in both
        /// directions.
        /// </summary>
        public bool HasMarquee { get { return _tool == EditorTool.Area && _marquee.Width > 1 && _marquee.Height > 1; } }
        public bool CanUndo { get { return _undo.Count > 0; } }
        public bool CanRedo { get { return _redo.Count > 0; } }
        /// <summary>
        /// Reports false again once every step has been undone, unless snapshots were trimmed; redo
        /// entries do not count.
        /// </summary>
        public bool IsModified { get { return _undo.Count > 0 || _undoTrimmed > 0 || IsEditingText; } }
        public bool HasCrop { get { return !_crop.IsEmpty; } }

        public SizeF CropSizeMm
        {
            get
            {
                if (_page == null)
                {
                    return SizeF.Empty;
                }
                // Converts the crop, or the whole page when there is none, from points to
                // millimetres at 72 points and 25.4 mm per inch: a 595 x 842 pt page gives about
                // 209.9 x 297.0 mm. For 90 and 270 degree rotations the values are swapped to
                // match the displayed orientation.
                RectangleF r = _crop.IsEmpty ? new RectangleF(0, 0, PageW, PageH) : _crop;
                float wmm = (float)(r.Width / 72.0 * 25.4);
                float hmm = (float)(r.Height / 72.0 * 25.4);
                return Quarter ? new SizeF(hmm, wmm) : new SizeF(wmm, hmm);
            }
        }

        public int ObjectCount { get { return _objects.Count; } }
        /// <summary>
        /// Position in _objects, which is also the paint order, or -1 with no selection.
        /// </summary>
        public int SelectedLayer { get { return _selected == null ? -1 : _objects.IndexOf(_selected); } }

        public void Load(PageItem page)
        {
            // An open text edit belongs to the previous page, so it is committed first. Edits are
            // cloned so changes stay local until Commit, and history is reset because snapshots of
            // the old page would not apply.
            EndTextEdit(true);
            _hiRes.Stop();
            _page = page;
            _objects = page.Edits.Select(o => o.Clone()).ToList();
            // The page stores its crop as fractions of its size, but the editor works in points: a
            // crop X of 0.1 on a 612 pt wide page becomes 61.2 pt.
            _crop = page.HasCrop
                ? new RectangleF((float)(page.Crop.X * page.WidthPt), (float)(page.Crop.Y * page.HeightPt),
                                 (float)(page.Crop.Width * page.WidthPt), (float)(page.Crop.Height * page.HeightPt))
                : RectangleF.Empty;
            _selected = null;
            _marquee = RectangleF.Empty;
            _undo.Clear();
            _redo.Clear();
            _undoTrimmed = 0;
            _fit = true;
            // The matrix is computed before choosing the render size because the vector branch
            // uses the fit scale now held in _s.
            UpdateMatrix();
            int target;
            if (page.Kind == PageKind.Raster)
            {
                // Raster pages are rendered at their native pixel size, capped at MaxRasterSide.
                target = Math.Min(Math.Max(page.PixelWidth, page.PixelHeight), MaxRasterSide);
            }
            else
            {
                // Vector pages render at 1.5 times their on-screen size, at least 1800 and at most
                // 6000 pixels: a 792 pt tall page at _s = 1.0 gives 1188, which is raised to 1800.
                target = Math.Min(MaxVectorSide, Math.Max(1800, (int)Math.Ceiling(Math.Max(PageW, PageH) * _s * 1.5f)));
            }
            Bitmap img;
            try
            {
                img = page.RenderBase(target);
            }
            catch (Exception)
            {
                int w = Math.Max(1, (int)page.WidthPt);
                int h = Math.Max(1, (int)page.HeightPt);
                img = new Bitmap(w, h, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.Clear(Color.White);
                }
            }
            SetBase(img);
            Invalidate();
            RaiseState();
            RaiseZoom();
        }

        private void SetBase(Bitmap b)
        {
            // Replacing the base invalidates every mip level and the viewport. Clearing
            // _viewportKey forces EnsureViewport to redraw, and the version bump changes the shape
            // key so a shifted blit of the old image cannot be reused.
            foreach (var m in _mips.Values)
            {
                m.Dispose();
            }
            _mips.Clear();
            if (_base != null)
            {
                _base.Dispose();
            }
            _base = b;
            _baseVersion++;
            _viewportKey = null;
        }

        private Bitmap LevelFor(float pxPerPt)
        {
            // Picks the smallest power-of-two reduction of the base that still has at least
            // pxPerPt pixels per page point. Example: a 4800 px wide base of a 612 pt page has
            // about 7.84 px/pt; for 1.5 px/pt the loop accepts divisors 2 (3.92) and 4 (1.96),
            // stops before 8 (0.98), and returns a 1200 px wide level.
            float src = _base.Width / PageW;
            int div = 1;
            // The 0.999 factor tolerates rounding when the needed density equals a level exactly;
            // reduction also stops at 64 px per side and at a divisor of 64.
            while (div < 64 && src / (div * 2) >= pxPerPt * 0.999f && _base.Width / (div * 2) >= 64 && _base.Height / (div * 2) >= 64)
            {
                div *= 2;
            }
            if (div == 1)
            {
                return _base;
            }
            Bitmap mip;
            if (_mips.TryGetValue(div, out mip))
            {
                return mip;
            }
            // Each level is built from the full base, not from the previous level, and stays
            // cached under its divisor until SetBase.
            mip = new Bitmap(Math.Max(1, _base.Width / div), Math.Max(1, _base.Height / div), PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(mip))
            using (ImageAttributes ia = new ImageAttributes())
            {
                // TileFlipXY keeps border pixels from blending with the empty area outside the
                // source, which would otherwise darken the edges of the reduced image.
                ia.SetWrapMode(WrapMode.TileFlipXY);
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.DrawImage(_base, new Rectangle(0, 0, mip.Width, mip.Height), 0, 0, _base.Width, _base.Height, GraphicsUnit.Pixel, ia);
            }
            _mips[div] = mip;
            return mip;
        }

        /// <summary>Writes the edit list back into the page model.</summary>
        public bool Commit()
        {
            // An open text edit is finalized first so its text is included in what gets written
            // back.
            EndTextEdit(true);
            if (_page == null)
            {
                return false;
            }
            _page.Edits.Clear();
            _page.Edits.AddRange(_objects.Select(o => o.Clone()));
            // A crop within half a point of the full page size in both dimensions counts as no
            // crop; anything smaller is stored as fractions of the page, the inverse of the
            // conversion in Load.
            if (_crop.IsEmpty || (_crop.Width >= _page.WidthPt - 0.5 && _crop.Height >= _page.HeightPt - 0.5))
            {
                _page.Crop = RectangleF.Empty;
            }
            else
            {
                _page.Crop = new RectangleF(
                    (float)(_crop.X / _page.WidthPt), (float)(_crop.Y / _page.HeightPt),
                    (float)(_crop.Width / _page.WidthPt), (float)(_crop.Height / _page.HeightPt));
            }
            return true;
        }

        public void ApplyTheme()
        {
            Invalidate();
        }

        private void SetTool(EditorTool t)
        {
            // Leaving the Area tool drops the marquee, and the Crop, Area and Shape tools clear
            // the selection so no selection frame is drawn over their own drawing.
            EndTextEdit(true);
            _tool = t;
            if (t != EditorTool.Area)
            {
                _marquee = RectangleF.Empty;
            }
            if (t == EditorTool.Crop || t == EditorTool.Area || t == EditorTool.Shape)
            {
                _selected = null;
            }
            Cursor = ToolCursor();
            Invalidate();
            RaiseState();
        }

        private Cursor ToolCursor()
        {
            if (_tool == EditorTool.Text)
            {
                return Cursors.IBeam;
            }
            return _tool == EditorTool.Area || _tool == EditorTool.Crop || _tool == EditorTool.Shape ? Cursors.Cross : Cursors.Default;
        }

        private void RaiseState()
        {
            if (StateChanged != null)
            {
                StateChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseZoom()
        {
            if (ZoomChanged != null)
            {
                ZoomChanged(this, EventArgs.Empty);
            }
        }

        // ------------------------------------------------------------------ undo

        private void PushUndo()
        {
            // Records a deep copy of the objects, the crop and the selection's index before a
            // change. At most 60 snapshots are kept: the oldest is dropped and counted in
            // _undoTrimmed. A new change discards the redo list, because those states branched
            // from the older history.
            _undo.Add(new Snapshot
            {
                Objects = _objects.Select(o => o.Clone()).ToList(),
                Crop = _crop,
                SelectedIndex = _selected == null ? -1 : _objects.IndexOf(_selected),
            });
            if (_undo.Count > 60)
            {
                _undo.RemoveAt(0);
                _undoTrimmed++;
            }
            _redo.Clear();
        }

        private void Restore(Snapshot s)
        {
            // Takes over the snapshot's list directly; callers have already removed the snapshot
            // from its stack. The selection is recovered by index because the restored objects are
            // different instances.
            _objects = s.Objects;
            _crop = s.Crop;
            _selected = s.SelectedIndex >= 0 && s.SelectedIndex < _objects.Count ? _objects[s.SelectedIndex] : null;
            Invalidate();
            RaiseState();
        }

        private Snapshot Current()
        {
            // The present state, pushed onto the opposite stack so Undo and Redo can reverse each
            // other.
            return new Snapshot
            {
                Objects = _objects.Select(o => o.Clone()).ToList(),
                Crop = _crop,
                SelectedIndex = _selected == null ? -1 : _objects.IndexOf(_selected),
            };
        }

        public void Undo()
        {
            // Text editing ends first so that the edit's own snapshot is in the list before the
            // top entry is popped.
            EndTextEdit(true);
            if (_undo.Count == 0)
            {
                return;
            }
            _redo.Add(Current());
            Snapshot s = _undo[_undo.Count - 1];
            _undo.RemoveAt(_undo.Count - 1);
            Restore(s);
        }

        public void Redo()
        {
            EndTextEdit(true);
            if (_redo.Count == 0)
            {
                return;
            }
            _undo.Add(Current());
            Snapshot s = _redo[_redo.Count - 1];
            _redo.RemoveAt(_redo.Count - 1);
            Restore(s);
        }

        // ------------------------------------------------------------------ coordinates

        private float PageW { get { return _page == null ? 1 : (float)_page.WidthPt; } }
        private float PageH { get { return _page == null ? 1 : (float)_page.HeightPt; } }
        private int Rot { get { return _page == null ? 0 : _page.Rotation; } }
        private bool Quarter { get { return Rot == 90 || Rot == 270; } }
        /// <summary>
        /// Displayed size: width and height swap for quarter-turn rotations, so a 612 x 792 pt page
        /// at 90 degrees is laid out 792 wide and 612 tall.
        /// </summary>
        private float DispW { get { return Quarter ? PageH : PageW; } }
        private float DispH { get { return Quarter ? PageW : PageH; } }

        /// <summary>
        /// Preset zoom levels used by ZoomIn and ZoomOut, as zoom factors where 1 is 100%.
        /// </summary>
        private static readonly float[] ZoomSteps =
        {
            0.10f, 0.25f, 0.33f, 0.50f, 0.67f, 0.75f, 1.00f, 1.25f, 1.50f, 2.00f, 3.00f, 4.00f, 6.00f, 8.00f,
        };

        private static float UnitScale
        {
            // Pixels per point at 100% zoom: 96/72 (about 1.333) times the theme's scale factor.
            // With a factor of 1, 100% zoom gives _s = 1.333 and 200% gives 2.667.
            get { return Theme.ScaleFactor * 96f / 72f; }
        }

        private float FitScale()
        {
            float m = Theme.S(36);
            // Largest scale at which the displayed page, plus a margin of 36 theme-scaled units on
            // each side, fits the control; never below 0.02.
            return Math.Max(0.02f, Math.Min((Width - 2 * m) / DispW, (Height - 2 * m) / DispH));
        }

        private void UpdateMatrix()
        {
            // Builds the page-to-screen matrix as: translate to the page's top-left on screen,
            // scale by _s, then rotate about the page origin. GDI+ prepends each call, so a point
            // is rotated first, then scaled, then moved.
            if (_page == null)
            {
                return;
            }
            if (_fit)
            {
                _s = FitScale();
                _pan = PointF.Empty;
            }
            ClampPan();
            // ox and oy place the displayed page's top-left so that its center sits at the
            // control's center plus _pan.
            float ox = Width / 2f + _pan.X - DispW * _s / 2f;
            float oy = Height / 2f + _pan.Y - DispH * _s / 2f;
            _m.Dispose();
            _inv.Dispose();
            _m = new Matrix();
            _m.Translate(ox, oy);
            _m.Scale(_s, _s);
            switch (Rot)
            {
                // For 90 degrees, a page point (x, y) rotates to (-y, x), and the PageH shift
                // brings it to (PageH - y, x). The page then fills 0..PageH across and 0..PageW
                // down, matching DispW and DispH.
                case 90:
                    _m.Translate(PageH, 0);
                    _m.Rotate(90);
                    break;
                // 180 and 270 degrees work the same way: the translation moves the rotated page
                // back into the positive quadrant.
                case 180:
                    _m.Translate(PageW, PageH);
                    _m.Rotate(180);
                    break;
                case 270:
                    _m.Translate(0, PageW);
                    _m.Rotate(270);
                    break;
            }
            // The inverse is kept alongside, so each mouse event maps back to page points with one
            // transform.
            _inv = _m.Clone();
            _inv.Invert();
        }

        private void ClampPan()
        {
            // Allows panning only by however far the page plus margins exceeds the control on each
            // axis, split equally both ways. When the page fits, the limit is zero and the page
            // stays centered. Example: a 1000 px tall page with 36 px margins in a 600 px tall
            // control allows _pan.Y from -236 to 236.
            float margin = Theme.S(36);
            float maxX = Math.Max(0, (DispW * _s + 2 * margin - Width) / 2f);
            float maxY = Math.Max(0, (DispH * _s + 2 * margin - Height) / 2f);
            _pan = new PointF(
                Math.Max(-maxX, Math.Min(maxX, _pan.X)),
                Math.Max(-maxY, Math.Min(maxY, _pan.Y)));
        }

        private PointF ToPage(Point screen)
        {
            PointF[] p = { new PointF(screen.X, screen.Y) };
            _inv.TransformPoints(p);
            return p[0];
        }

        private PointF ToScreen(PointF page)
        {
            PointF[] p = { page };
            _m.TransformPoints(p);
            return p[0];
        }

        private PointF[] ObjectCornersScreen(EditObject o)
        {
            // Corners are defined around the object's center in its unrotated local frame and
            // mapped by the object's own ToPage, so they follow its rotation. The order top-left,
            // top-right, bottom-right, bottom-left matches handle indices 0-3 in HitHandle and
            // ResizeFromHandle.
            float hw = o.Bounds.Width / 2f;
            float hh = o.Bounds.Height / 2f;
            return new[]
            {
                ToScreen(o.ToPage(new PointF(-hw, -hh))),
                ToScreen(o.ToPage(new PointF(hw, -hh))),
                ToScreen(o.ToPage(new PointF(hw, hh))),
                ToScreen(o.ToPage(new PointF(-hw, hh))),
            };
        }

        private PointF RotateKnobScreen(EditObject o)
        {
            // Places the rotate knob 26 scaled pixels beyond the midpoint of the top edge,
            // continuing the direction from the center to that midpoint, so the knob turns with
            // the object.
            PointF[] c = ObjectCornersScreen(o);
            PointF top = new PointF((c[0].X + c[1].X) / 2f, (c[0].Y + c[1].Y) / 2f);
            PointF cen = ToScreen(o.Center);
            float dx = top.X - cen.X;
            float dy = top.Y - cen.Y;
            float n = (float)Math.Sqrt(dx * dx + dy * dy);
            // An object with no height has its top midpoint on its center, so the knob goes
            // straight up instead.
            if (n < 0.01f)
            {
                dx = 0;
                dy = -1;
                n = 1;
            }
            float stalk = Theme.S(26f);
            return new PointF(top.X + dx / n * stalk, top.Y + dy / n * stalk);
        }

        private static float Dist(PointF a, PointF b)
        {
            float dx = a.X - b.X;
            float dy = a.Y - b.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        private RectangleF ClampToPage(RectangleF r)
        {
            // Intersection with the page rectangle; a rectangle wholly outside the page gives an
            // empty result.
            return RectangleF.Intersect(r, new RectangleF(0, 0, PageW, PageH));
        }

        private RectangleF CropOrFull
        {
            get { return _crop.IsEmpty ? new RectangleF(0, 0, PageW, PageH) : _crop; }
        }

        private PointF[] CropHandlesPage(RectangleF r)
        {
            // Eight handles clockwise from the top-left: 0 top-left, 1 top middle, 2 top-right, 3
            // right middle, 4 bottom-right, 5 bottom middle, 6 bottom-left, 7 left middle.
            // OnMouseMove relies on this order to decide which edges each handle moves.
            float cx = r.X + r.Width / 2f;
            float cy = r.Y + r.Height / 2f;
            return new[]
            {
                new PointF(r.Left, r.Top), new PointF(cx, r.Top), new PointF(r.Right, r.Top),
                new PointF(r.Right, cy), new PointF(r.Right, r.Bottom), new PointF(cx, r.Bottom),
                new PointF(r.Left, r.Bottom), new PointF(r.Left, cy),
            };
        }

        private PointF VisibleCenter()
        {
            // Page point under the control's center, clamped into the crop or page, so inserted
            // content lands on visible page area even when the view is scrolled past an edge.
            PointF v = ToPage(new Point(Width / 2, Height / 2));
            RectangleF r = CropOrFull;
            return new PointF(Math.Max(r.Left, Math.Min(r.Right, v.X)), Math.Max(r.Top, Math.Min(r.Bottom, v.Y)));
        }

        // ------------------------------------------------------------------ zoom / pan

        protected override void OnResize(EventArgs e)
        {
            // In fit mode the scale follows the control size, so listeners get a zoom
            // notification; otherwise only the pan limits and the text box position need updating.
            base.OnResize(e);
            UpdateMatrix();
            PositionTextBox();
            Invalidate();
            if (_fit)
            {
                RaiseZoom();
            }
        }

        /// <summary>Current zoom level in percent.</summary>
        public float ZoomPercent { get { return _s / UnitScale * 100f; } }
        public bool IsFit { get { return _fit; } }

        public void ZoomIn()
        {
            // Chooses the first preset more than 1% above the current zoom. Past the last preset,
            // FirstOrDefault yields 0, which ZoomTo ignores.
            ZoomTo(ZoomSteps.FirstOrDefault(z => z > _s / UnitScale * 1.01f), CenterPoint());
        }

        public void ZoomOut()
        {
            float cur = _s / UnitScale;
            // Takes the next preset at least 1% below the current zoom, or 0 when there is none,
            // which does nothing. The 1% margins keep a zoom sitting just off a preset from
            // stepping to that same preset.
            float next = ZoomSteps.Where(z => z < cur * 0.99f).DefaultIfEmpty(0).Last();
            ZoomTo(next, CenterPoint());
        }

        public void ZoomActual()
        {
            // 100% means one point spans UnitScale pixels.
            ZoomTo(1, CenterPoint());
        }

        public void ZoomFit()
        {
            if (_page == null)
            {
                return;
            }
            // Setting _fit makes UpdateMatrix compute the fit scale and reset the pan.
            _fit = true;
            UpdateMatrix();
            AfterZoom();
        }

        private Point CenterPoint()
        {
            return new Point(Width / 2, Height / 2);
        }

        /// <param name="zoom">Target zoom, 1 = 100%.</param>
        public void ZoomTo(float zoom, Point anchor)
        {
            if (_page == null || zoom <= 0)
            {
                return;
            }
            // The lower bound drops below 10% when the fit scale is smaller, so the fitted view
            // stays reachable in a small window.
            float minZoom = Math.Min(MinZoom * UnitScale, FitScale());
            float maxZoom = MaxZoom * UnitScale;
            float target = Math.Max(minZoom, Math.Min(maxZoom, zoom * UnitScale));
            float oldS = _s;
            // An unchanged scale still goes ahead in fit mode, which takes the view out of fit
            // mode.
            if (Math.Abs(target - oldS) < 0.00001f && !_fit)
            {
                return;
            }
            // The new pan keeps the page point under the anchor fixed by scaling the anchor's
            // offset from the page center by the ratio. Example: anchor 100 px right of center,
            // pan 0 and ratio 2 give pan.X = 100 - 2 * 100 = -100, moving the page left so the
            // same point stays under the pointer. ClampPan may still limit it.
            float ratio = target / oldS;
            float cx = Width / 2f;
            float cy = Height / 2f;
            _pan = new PointF(
                anchor.X - cx - ratio * (anchor.X - cx - _pan.X),
                anchor.Y - cy - ratio * (anchor.Y - cy - _pan.Y));
            _fit = false;
            _s = target;
            UpdateMatrix();
            AfterZoom();
        }

        private void AfterZoom()
        {
            // Shared tail of every zoom change. The edit box font is sized in pixels, so it must
            // follow _s, and a sharper vector render may now be needed.
            if (_textBox != null)
            {
                StyleTextBox();
            }
            CheckVectorResolution();
            Invalidate();
            RaiseZoom();
        }

        public void PanBy(float dx, float dy)
        {
            // Does nothing in fit mode, where the page is pinned to the center. The new offset
            // goes through ClampPan inside UpdateMatrix, so a repaint is requested only if the
            // clamped pan actually moved.
            if (_page == null || _fit)
            {
                return;
            }
            PointF before = _pan;
            _pan = new PointF(_pan.X + dx, _pan.Y + dy);
            UpdateMatrix();
            if (_pan != before)
            {
                PositionTextBox();
                Invalidate();
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_page == null)
            {
                return;
            }
            if ((ModifierKeys & Keys.Control) != 0)
            {
                // Ctrl+wheel zooms by 1.15 per 120-unit notch around the pointer: one notch up
                // multiplies the zoom by 1.15 and one notch down divides it by 1.15.
                float step = (float)Math.Pow(1.15, e.Delta / 120.0);
                ZoomTo(_s * step / UnitScale, e.Location);
                return;
            }
            // A plain wheel scrolls vertically by 64 scaled pixels per notch, and Shift+wheel
            // scrolls horizontally; a positive delta increases the pan.
            float d = Theme.S(64f) * e.Delta / 120f;
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                PanBy(d, 0);
            }
            else
            {
                PanBy(0, d);
            }
        }

        // ------------------------------------------------------------------ raster mips

        private void CheckVectorResolution()
        {
            // Only vector pages are re-rendered, since raster pages already carry their native
            // pixels. The 10% slack skips re-rendering for small zoom changes, and restarting the
            // timer delays the work until zooming pauses.
            if (_page == null || _page.Kind != PageKind.PdfVector || _base == null)
            {
                return;
            }
            int needed = NeededVectorSide();
            if (needed > Math.Max(_base.Width, _base.Height) * 1.1f)
            {
                _hiRes.Stop();
                _hiRes.Start();
            }
        }

        private int NeededVectorSide()
        {
            // Longest page side at the current scale plus 15%, capped at MaxVectorSide. A 792 pt
            // page at _s = 3 needs 2733 pixels, which is more than 1.1 times an 1800 px base
            // (1980), so a re-render is scheduled.
            return (int)Math.Min(MaxVectorSide, Math.Ceiling(Math.Max(PageW, PageH) * _s * 1.15f));
        }

        private void RefineVectorBase()
        {
            // Runs from the hi-res timer and checks the need again, because the zoom may have
            // dropped back in the meantime. If the render fails, the current base is kept.
            if (_page == null || _page.Kind != PageKind.PdfVector || _base == null)
            {
                return;
            }
            int target = NeededVectorSide();
            if (target <= Math.Max(_base.Width, _base.Height) * 1.1f)
            {
                return;
            }
            Bitmap b;
            try
            {
                b = _page.RenderBase(target);
            }
            catch (Exception)
            {
                return;
            }
            SetBase(b);
            Invalidate();
        }

        private string ViewportShapeKey(float[] el, int w, int h)
        {
            // Identifies the viewport's size, the base version and the matrix's scale and rotation
            // elements, leaving out translation; two matrices with the same key differ only by a
            // shift.
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}|{2}|{3:F4},{4:F4},{5:F4},{6:F4}",
                w, h, _baseVersion, el[0], el[1], el[2], el[3]);
        }

        private void PaintPageImage(Graphics g)
        {
            // When only the translation changed since the viewport was drawn, the old image is
            // blitted at the rounded offset instead of being redrawn. The refresh timer restarts
            // so that a full redraw follows 110 ms after panning stops. Any other change, or a
            // forced refresh, redraws through EnsureViewport.
            int w = Math.Max(1, ClientSize.Width);
            int h = Math.Max(1, ClientSize.Height);
            float[] el = _m.Elements;
            if (_viewport != null && !_viewportForce && ViewportShapeKey(el, w, h) == _viewportShapeKey)
            {
                if (Math.Abs(el[4] - _viewportE4) > 0.01f || Math.Abs(el[5] - _viewportE5) > 0.01f)
                {
                    BlitViewport(g, (int)Math.Round(el[4] - _viewportE4), (int)Math.Round(el[5] - _viewportE5));
                    _viewportRefresh.Stop();
                    _viewportRefresh.Start();
                    return;
                }
            }
            _viewportForce = false;
            EnsureViewport();
            BlitViewport(g, 0, 0);
        }

        private void BlitViewport(Graphics g, int dx, int dy)
        {
            // Copies the cached image pixel for pixel: nearest-neighbour sampling with a
            // half-pixel offset adds no blur at 1:1. The caller's graphics settings are restored
            // afterwards.
            InterpolationMode im = g.InterpolationMode;
            PixelOffsetMode pm = g.PixelOffsetMode;
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.DrawImage(_viewport, new Rectangle(dx, dy, _viewport.Width, _viewport.Height),
                0, 0, _viewport.Width, _viewport.Height, GraphicsUnit.Pixel);
            g.InterpolationMode = im;
            g.PixelOffsetMode = pm;
        }

        private void EnsureViewport()
        {
            // Redraws the page image into the client-sized cache only when size, base version or
            // any matrix element differs from the last draw; the bitmap is reallocated only when
            // the size changes.
            int w = Math.Max(1, ClientSize.Width);
            int h = Math.Max(1, ClientSize.Height);
            float[] el = _m.Elements;
            string key = string.Format(CultureInfo.InvariantCulture, "{0}x{1}|{2}|{3:F4},{4:F4},{5:F4},{6:F4},{7:F2},{8:F2}",
                w, h, _baseVersion, el[0], el[1], el[2], el[3], el[4], el[5]);
            if (_viewport != null && key == _viewportKey)
            {
                return;
            }
            _viewportShapeKey = ViewportShapeKey(el, w, h);
            _viewportE4 = el[4];
            _viewportE5 = el[5];
            if (_viewport == null || _viewport.Width != w || _viewport.Height != h)
            {
                if (_viewport != null)
                {
                    _viewport.Dispose();
                }
                _viewport = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
            }
            // The level chosen for _s is mapped by a three-point parallelogram onto the page
            // rectangle in page points. Whichever level is used, it covers exactly 0..PageW by
            // 0..PageH, and the matrix then scales and rotates it.
            Bitmap level = LevelFor(_s);
            using (Graphics g = Graphics.FromImage(_viewport))
            using (ImageAttributes ia = new ImageAttributes())
            {
                // Clearing to transparent lets the canvas background show around the page when the
                // viewport is blitted.
                g.Clear(Color.Transparent);
                g.Transform = _m;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                ia.SetWrapMode(WrapMode.TileFlipXY);
                g.DrawImage(level,
                    new[] { new PointF(0, 0), new PointF(PageW, 0), new PointF(0, PageH) },
                    new RectangleF(0, 0, level.Width, level.Height), GraphicsUnit.Pixel, ia);
            }
            _viewportKey = key;
        }

        // ------------------------------------------------------------------ objects

        public void AddObject(EditObject o, bool select)
        {
            // The snapshot is taken before the object is added, so undo removes it again.
            PushUndo();
            _objects.Add(o);
            if (select)
            {
                Select(o);
            }
            Invalidate();
            RaiseState();
        }

        private void Select(EditObject o)
        {
            // Restarts the pulse for every selection, including reselecting the same object, and
            // raises StateChanged so dependent commands follow.
            _selected = o;
            _selPulse.Snap(0);
            if (o != null)
            {
                _selPulse.AnimateTo(1, 190);
            }
            Invalidate();
            RaiseState();
        }

        public void ClearSelection()
        {
            // Clears the marquee too, and adds no undo entry because the document itself did not
            // change.
            _selected = null;
            _marquee = RectangleF.Empty;
            Invalidate();
            RaiseState();
        }

        public void DeleteSelected()
        {
            if (_selected == null)
            {
                return;
            }
            // Snapshot first so undo can restore the deleted object in its former stacking
            // position.
            PushUndo();
            _objects.Remove(_selected);
            _selected = null;
            Invalidate();
            RaiseState();
        }

        public void RotateSelected(float degrees)
        {
            if (_selected == null)
            {
                return;
            }
            PushUndo();
            // Normalizes the angle into 0..360. Example: 10 plus -30 gives -20; -20 % 360 is -20,
            // and adding 360 then taking % 360 again gives 340.
            _selected.Angle = (float)(((_selected.Angle + degrees) % 360 + 360) % 360);
            Invalidate();
            RaiseState();
        }

        public void DuplicateSelected()
        {
            if (_selected == null)
            {
                return;
            }
            // The copy is shifted 12 points right and down so it does not sit exactly on the
            // original, then added with its own undo step and selected.
            EditObject c = _selected.Clone();
            c.Bounds.Offset(12, 12);
            AddObject(c, true);
        }

        public bool CanArrange(ArrangeCommand cmd)
        {
            // Forward commands need the object not already on top, and backward ones need it not
            // already at the bottom; with no selection, nothing applies.
            int i = SelectedLayer;
            if (i < 0)
            {
                return false;
            }
            return cmd == ArrangeCommand.BringToFront || cmd == ArrangeCommand.BringForward
                ? i < _objects.Count - 1 : i > 0;
        }

        /// <summary>Moves the selected object within the back-to-front paint order.</summary>
        public bool Arrange(ArrangeCommand cmd)
        {
            if (!CanArrange(cmd))
            {
                return false;
            }
            PushUndo();
            // Indices shift after removal, so i + 1 places the object one step above its old
            // neighbour. Example: [A, B, C] with A selected becomes [B, C], and A is inserted at
            // index 1, giving [B, A, C]. Any command other than the three named ones sends the
            // object to index 0, the back.
            int i = _objects.IndexOf(_selected);
            _objects.RemoveAt(i);
            int to;
            switch (cmd)
            {
                case ArrangeCommand.BringToFront: to = _objects.Count; break;
                case ArrangeCommand.BringForward: to = i + 1; break;
                case ArrangeCommand.SendBackward: to = i - 1; break;
                default: to = 0; break;
            }
            _objects.Insert(Math.Max(0, Math.Min(_objects.Count, to)), _selected);
            // Reselecting raises StateChanged so the arrange commands can re-evaluate CanArrange.
            Select(_selected);
            return true;
        }

        /// <summary>Applies font settings to the selected text (or the one being edited).</summary>
        public void ApplyTextStyle(string family, float size, Color color, bool bold, bool italic, bool underline)
        {
            // The values also become the defaults for text created later, even when no text is
            // selected.
            TextFont = family;
            TextSize = size;
            TextColor = color;
            TextBold = bold;
            TextItalic = italic;
            TextUnderline = underline;
            // Applies to the selected text object, or else to the one being edited. An object
            // under edit already has its snapshot from BeginTextEdit, so only a selected text that
            // is not being edited pushes a new one.
            TextObject t = _selected as TextObject ?? _editingText;
            if (t == null)
            {
                return;
            }
            if (!ReferenceEquals(t, _editingText))
            {
                PushUndo();
            }
            t.FontFamily = family;
            t.SizePt = size;
            t.Color = color;
            t.Bold = bold;
            t.Italic = italic;
            t.Underline = underline;
            // FitToText resizes the object's box for the new font, and an open edit box is
            // restyled to the new size and colour.
            t.FitToText();
            if (_textBox != null)
            {
                StyleTextBox();
            }
            Invalidate();
        }

        public Color ShapeColor { get; set; }
        public bool ShapeOutline { get; set; }
        public float ShapeStroke { get; set; }

        /// <summary>Applies shape styling to the selected shape.</summary>
        public void ApplyShapeStyle(Color color, bool outline, float stroke)
        {
            // The values also become defaults for shapes drawn later, even when no shape is
            // selected.
            ShapeColor = color;
            ShapeOutline = outline;
            ShapeStroke = stroke;
            if (!(_selected is ShapeObject s))
            {
                return;
            }
            // Returns before pushing a snapshot when nothing would change, so reapplying the same
            // style leaves no empty undo steps.
            if (s.Color == color && s.Outline == outline && Math.Abs(s.StrokeWidth - stroke) < 0.01f)
            {
                return;
            }
            PushUndo();
            s.Color = color;
            s.Outline = outline;
            s.StrokeWidth = stroke;
            s.FitLineBox();
            Invalidate();
            RaiseState();
        }

        // ------------------------------------------------------------------ content

        /// <summary>Inserts an encoded image (JPEG/PNG/…) centered in the visible area.</summary>
        public void InsertImageData(byte[] data, int pixelWidth, int pixelHeight, float dpiHint)
        {
            // Converts pixels to points at the given resolution, or 96 dpi without a usable hint,
            // then shrinks the result to at most 60% of the shorter page side without ever
            // enlarging it. Example: 1920 x 1080 px at 96 dpi is 1440 x 810 pt; on a 612 x 792 pt
            // page the limit is 367.2, the shrink factor is 0.255, and the image becomes about 367
            // x 207 pt.
            float dpi = dpiHint > 1 ? dpiHint : 96f;
            float wpt = pixelWidth / dpi * 72f;
            float hpt = pixelHeight / dpi * 72f;
            float maxFit = Math.Min(PageW, PageH) * 0.6f;
            float shrink = Math.Min(1f, maxFit / Math.Max(wpt, hpt));
            wpt *= shrink;
            hpt *= shrink;
            ImageObject io = new ImageObject(data);
            PointF c = VisibleCenter();
            io.Bounds = new RectangleF(c.X - wpt / 2f, c.Y - hpt / 2f, wpt, hpt);
            AddObject(io, true);
            // Switching to the Select tool and selecting again leaves the new image selected with
            // its handles ready, whatever tool was active.
            SetTool(EditorTool.Select);
            Select(io);
        }

        public void InsertImage(Bitmap bmp, float dpiHint)
        {
            // Encodes the bitmap through ImageObject.FromBitmap and reuses those bytes, so both
            // insert paths end in InsertImageData.
            ImageObject io = ImageObject.FromBitmap(bmp);
            InsertImageData(io.Data, bmp.Width, bmp.Height, dpiHint);
        }

        private Bitmap RenderRegion(ref RectangleF r)
        {
            // Snap to whole pixels of the source raster so an exact round-trip copy/paste
            // returns the identical pixels instead of a fractionally shifted resample.
            if (_page.Kind == PageKind.Raster)
            {
                // kx and ky are source pixels per point, and edges are rounded outward to pixel
                // boundaries. Example: 2550 px over 612 pt gives kx of about 4.167, so a left edge
                // at 10.1 pt (42.08 px) snaps to 42 px, which is 10.08 pt.
                double kx = _page.PixelWidth / _page.WidthPt;
                double ky = _page.PixelHeight / _page.HeightPt;
                float l = (float)(Math.Floor(r.Left * kx) / kx);
                float t = (float)(Math.Floor(r.Top * ky) / ky);
                float right = (float)(Math.Ceiling(r.Right * kx) / kx);
                float bot = (float)(Math.Ceiling(r.Bottom * ky) / ky);
                r = ClampToPage(RectangleF.FromLTRB(l, t, right, bot));
            }
            // Returns the base region with all edit objects drawn over it. Because r is passed by
            // reference, the caller receives the rectangle that was actually rendered.
            using (Bitmap baked = _page.RenderBaseRegion(r, RegionCopyVectorDpi))
            {
                // The rendered region is copied pixel for pixel into a 24-bit bitmap that keeps
                // the same resolution.
                Bitmap copy = new Bitmap(baked.Width, baked.Height, PixelFormat.Format24bppRgb);
                copy.SetResolution(baked.HorizontalResolution, baked.VerticalResolution);
                using (Graphics g = Graphics.FromImage(copy))
                {
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(baked, new Rectangle(0, 0, copy.Width, copy.Height));
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    // Scaling and then translating maps the page points of r onto the bitmap's
                    // pixels, so objects draw with unchanged page coordinates on top of the
                    // region.
                    g.ScaleTransform(copy.Width / r.Width, copy.Height / r.Height);
                    g.TranslateTransform(-r.X, -r.Y);
                    foreach (EditObject o in _objects)
                    {
                        o.Draw(g);
                    }
                }
                return copy;
            }
        }

        /// <summary>Copies the marquee region into the clipboard.</summary>
        public bool CopyMarquee()
        {
            if (!HasMarquee)
            {
                return false;
            }
            // r is a local copy passed by reference, so the snapped size goes to the clipboard
            // while _marquee itself is left unchanged.
            RectangleF r = _marquee;
            EditorClipboard.SetRegion(RenderRegion(ref r), r.Size);
            return true;
        }

        public bool CutMarquee()
        {
            // Erasing only happens when a marquee was actually copied.
            if (!CopyMarquee())
            {
                return false;
            }
            EraseMarquee();
            return true;
        }

        /// <summary>Removes the marquee region.</summary>
        public bool EraseMarquee()
        {
            if (!HasMarquee)
            {
                return false;
            }
            // Erasing does not alter the base image: an EraseObject covering the marquee is added
            // as an ordinary edit on top, so it can be undone like any other addition.
            AddObject(new EraseObject { Bounds = _marquee }, false);
            _marquee = RectangleF.Empty;
            Invalidate();
            RaiseState();
            return true;
        }

        public bool CopySelectedObject()
        {
            if (_selected == null)
            {
                return false;
            }
            // The preview covers the object's rotated extent cut to the page. An object with under
            // one point of visible extent gets no preview, but the object itself is still copied.
            RectangleF ext = ClampToPage(_selected.RotatedExtent());
            Bitmap render = null;
            if (ext.Width > 1 && ext.Height > 1)
            {
                // min(4, 300/72) evaluates to 4, so the preview has 4 pixels per point on a white
                // background.
                float scale = Math.Min(4f, 300f / 72f);
                render = new Bitmap(Math.Max(1, (int)(ext.Width * scale)), Math.Max(1, (int)(ext.Height * scale)),
                    PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(render))
                {
                    g.Clear(Color.White);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.ScaleTransform(scale, scale);
                    g.TranslateTransform(-ext.X, -ext.Y);
                    _selected.Draw(g);
                }
            }
            EditorClipboard.SetObject(_selected, render);
            return true;
        }

        /// <summary>Marquee → region; no marquee → the selected object.</summary>
        public bool Copy()
        {
            // A marquee takes precedence over a selected object.
            return HasMarquee ? CopyMarquee() : CopySelectedObject();
        }

        public bool Cut()
        {
            // With a marquee, the region is cut; otherwise the selected object is copied and then
            // deleted, and the deletion records the undo step.
            if (HasMarquee)
            {
                return CutMarquee();
            }
            if (!CopySelectedObject())
            {
                return false;
            }
            DeleteSelected();
            return true;
        }

        public bool Paste()
        {
            EndTextEdit(true);
            RectangleF area = CropOrFull;
            // Internal content is tried first, an object and then a region, but only while this
            // editor's data is still the clipboard owner; otherwise formats from other
            // applications are read.
            if (EditorClipboard.OwnsClipboard && EditorClipboard.Object != null)
            {
                EditObject clone = EditorClipboard.Object.Clone();
                // A clone that would extend past the page's right or bottom edge is moved to 10
                // points inside the crop's (or page's) top-left; otherwise it is offset 10 points
                // from its copied position.
                if (clone.Bounds.Right > PageW || clone.Bounds.Bottom > PageH)
                {
                    clone.Bounds.Location = new PointF(area.X + 10, area.Y + 10);
                }
                else
                {
                    clone.Bounds.Offset(10, 10);
                }
                // Storing the shifted clone back makes each further paste land another 10 points
                // down and to the right.
                EditorClipboard.Object = clone.Clone();
                SetTool(EditorTool.Select);
                AddObject(clone, true);
                return true;
            }
            if (EditorClipboard.OwnsClipboard && EditorClipboard.Region != null)
            {
                ImageObject io = ImageObject.FromBitmap(EditorClipboard.Region);
                SizeF box = EditorClipboard.RegionSizePt;
                PointF c = VisibleCenter();
                // A pasted region keeps the point size it had when copied, centered on the visible
                // area.
                io.Bounds = new RectangleF(c.X - box.Width / 2f, c.Y - box.Height / 2f, box.Width, box.Height);
                SetTool(EditorTool.Select);
                AddObject(io, true);
                return true;
            }
            // Foreign clipboard: PNG → file list → bitmap.
            try
            {
                IDataObject d = Clipboard.GetDataObject();
                if (d == null)
                {
                    return false;
                }
                // Content from other applications: a PNG stream is tried first, then the first
                // dropped file with an image extension that decodes, then any bitmap at an assumed
                // 96 dpi.
                if (d.GetDataPresent("PNG"))
                {
                    Stream s = d.GetData("PNG") as Stream;
                    if (s != null)
                    {
                        MemoryStream ms = new MemoryStream();
                        s.CopyTo(ms);
                        byte[] png = ms.ToArray();
                        if (InsertEncoded(png))
                        {
                            return true;
                        }
                    }
                }
                if (d.GetDataPresent(DataFormats.FileDrop))
                {
                    string[] files = d.GetData(DataFormats.FileDrop) as string[];
                    if (files != null)
                    {
                        foreach (string f in files)
                        {
                            string ext = (Path.GetExtension(f) ?? "").ToLowerInvariant();
                            if (ImageIngest.ImageExtensions.Contains(ext) && InsertEncoded(File.ReadAllBytes(f)))
                            {
                                return true;
                            }
                        }
                    }
                }
                if (Clipboard.ContainsImage())
                {
                    using (Image img = Clipboard.GetImage())
                    using (Bitmap b = new Bitmap(img))
                    {
                        InsertImage(b, 96f);
                    }
                    return true;
                }
            }
            catch
            {
                // Clipboard momentarily locked.
            }
            return false;
        }

        public bool InsertEncoded(byte[] bytes)
        {
            try
            {
                int pw, ph;
                float dpi;
                // ImageIngest.ForEmbedding converts arbitrary encoded bytes and also reports pixel
                // size and resolution. Any failure returns false and inserts nothing.
                byte[] jpeg = ImageIngest.ForEmbedding(bytes, out pw, out ph, out dpi);
                InsertImageData(jpeg, pw, ph, dpi);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // ------------------------------------------------------------------ crop

        public void ResetCrop()
        {
            // An uncropped page adds no undo entry.
            if (_crop.IsEmpty)
            {
                return;
            }
            PushUndo();
            _crop = RectangleF.Empty;
            Invalidate();
            RaiseState();
        }

        public RectangleF NormalizedCrop
        {
            get
            {
                // Crop as fractions of the page size, the same form Commit stores; Empty when
                // there is no crop.
                return _crop.IsEmpty ? RectangleF.Empty : new RectangleF(
                    _crop.X / PageW, _crop.Y / PageH, _crop.Width / PageW, _crop.Height / PageH);
            }
        }

        // ------------------------------------------------------------------ text editing

        private void BeginTextEdit(TextObject t, bool isNew)
        {
            // Text is edited in a borderless multiline TextBox hosted over the object, and every
            // change is written into the object immediately.
            EndTextEdit(true);
            // Existing text gets its snapshot here, so the whole editing session is one undo step;
            // new text was already snapshotted by the caller when it was added.
            if (!isNew)
            {
                PushUndo();
            }
            _editingText = t;
            _editingIsNew = isNew;
            _textBox = new TextBox
            {
                Multiline = true,
                BorderStyle = BorderStyle.None,
                AcceptsReturn = false,
                WordWrap = false,
                Text = t.Text,
            };
            StyleTextBox();
            // Each change refits the object's box to the text and moves the edit box to match.
            _textBox.TextChanged += (s, e) =>
            {
                if (_editingText == null)
                {
                    return;
                }
                _editingText.Text = _textBox.Text;
                _editingText.FitToText();
                PositionTextBox();
                Invalidate();
            };
            _textBox.KeyDown += (s, e) =>
            {
                // Enter ends the edit and returns focus to the canvas. Shift+Enter inserts a line
                // break by hand, because AcceptsReturn is false.
                if (e.KeyCode == Keys.Return && !e.Shift)
                {
                    e.SuppressKeyPress = true;
                    EndTextEdit(true);
                    Focus();
                }
                else if (e.KeyCode == Keys.Return && e.Shift)
                {
                    e.SuppressKeyPress = true;
                    int pos = _textBox.SelectionStart;
                    _textBox.Text = _textBox.Text.Insert(pos, Environment.NewLine);
                    _textBox.SelectionStart = pos + Environment.NewLine.Length;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    // Escape also keeps the typed text, the same as Enter.
                    e.SuppressKeyPress = true;
                    EndTextEdit(true);
                    Focus();
                }
            };
            // Losing focus ends the edit only after the message queue has settled, and only if
            // focus did not come back, so brief focus changes do not close the box.
            _textBox.LostFocus += (s, e) => BeginInvoke(new Action(() =>
            {
                if (_textBox != null && !_textBox.Focused)
                {
                    EndTextEdit(true);
                }
            }));
            Controls.Add(_textBox);
            PositionTextBox();
            _textBox.Focus();
            _textBox.SelectAll();
            Invalidate();
            RaiseState();
        }

        private void StyleTextBox()
        {
            if (_textBox == null || _editingText == null)
            {
                return;
            }
            TextObject t = _editingText;
            // The box font uses pixel units so text matches the on-screen scale: an 18 pt font at
            // _s = 2 becomes a 36 px font, clamped to 6..1000 px.
            float sz = Math.Max(6f, Math.Min(1000f, t.SizePt * _s));
            Font old = _textBoxFont;
            Font f = TextObject.CreateFont(t.FontFamily, sz, t.Style, GraphicsUnit.Pixel);
            _textBox.Font = f;
            _textBoxFont = f;
            // The previous font is disposed only after the text box has switched to the new one.
            if (old != null)
            {
                old.Dispose();
            }
            _textBox.ForeColor = t.Color;
            // A very light text colour gets a dark backing and anything else a pale one, so typed
            // text stays readable.
            _textBox.BackColor = t.Color.GetBrightness() > 0.7f ? Color.FromArgb(60, 64, 72) : Color.FromArgb(255, 255, 250, 225);
            PositionTextBox();
        }

        private void PositionTextBox()
        {
            if (_textBox == null || _editingText == null)
            {
                return;
            }
            // The box covers the axis-aligned bounds of the object's rotated corners; the control
            // itself is not rotated.
            PointF[] c = ObjectCornersScreen(_editingText);
            float x0 = c.Min(p => p.X);
            float y0 = c.Min(p => p.Y);
            float x1 = c.Max(p => p.X);
            float y1 = c.Max(p => p.Y);
            // Measuring the text plus one extra W leaves room for the next character, so the box
            // is never narrower than what is being typed.
            Size ts = TextRenderer.MeasureText(string.IsNullOrEmpty(_textBox.Text) ? "W" : _textBox.Text + "W", _textBox.Font);
            _textBox.SetBounds((int)x0, (int)y0, Math.Max((int)(x1 - x0), ts.Width + 8), Math.Max((int)(y1 - y0), ts.Height + 4));
        }

        public void EndTextEdit(bool keep)
        {
            // Returns at once when no edit is open, so every entry point can call it first without
            // checking.
            if (_textBox == null)
            {
                return;
            }
            TextBox tb = _textBox;
            TextObject t = _editingText;
            // The fields are cleared before the control is removed, so the TextChanged and
            // LostFocus handlers, which test them, do nothing during teardown.
            _textBox = null;
            _editingText = null;
            Controls.Remove(tb);
            tb.Dispose();
            if (_textBoxFont != null)
            {
                _textBoxFont.Dispose();
                _textBoxFont = null;
            }
            if (t != null)
            {
                // Empty or whitespace text, or keep set to false, removes the object. For a new
                // object, the snapshot pushed at creation is also dropped, so cancelling leaves no
                // undo step; existing text keeps its snapshot, so undo brings it back.
                if (string.IsNullOrWhiteSpace(t.Text) || !keep)
                {
                    _objects.Remove(t);
                    if (ReferenceEquals(_selected, t))
                    {
                        _selected = null;
                    }
                    if (_editingIsNew && _undo.Count > 0)
                    {
                        _undo.RemoveAt(_undo.Count - 1);
                    }
                }
                else
                {
                    Select(t);
                }
            }
            Invalidate();
            RaiseState();
        }

        public bool IsEditingText { get { return _textBox != null; } }

        // ------------------------------------------------------------------ mouse

        private int HitHandle(Point p, EditObject o)
        {
            // Returns 4 for the rotate knob, which is checked first within 9 scaled pixels; 0-3
            // for a corner handle within 8 pixels; and -1 otherwise. Distances are in screen
            // pixels, so handles keep the same size at any zoom.
            if (Dist(p, RotateKnobScreen(o)) <= Theme.S(9))
            {
                return 4;
            }
            PointF[] c = ObjectCornersScreen(o);
            for (int i = 0; i < 4; i++)
            {
                if (Dist(p, c[i]) <= Theme.S(8))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Hit radius in page points — lines get a generous grab zone.</summary>
        private float HitTolerance(EditObject o)
        {
            // Converts a screen distance to page points by dividing by _s: lines get 6 scaled
            // pixels and other objects 3, so at _s = 2 a line accepts clicks 3 points away.
            return ((o as ShapeObject)?.IsLineLike ?? false ? Theme.S(6f) : Theme.S(3f)) / _s;
        }

        private EditObject HitObject(PointF pt)
        {
            // Searches from the top of the stacking order, returning the object painted last under
            // the point.
            for (int i = _objects.Count - 1; i >= 0; i--)
            {
                if (_objects[i].HitTest(pt, HitTolerance(_objects[i])))
                {
                    return _objects[i];
                }
            }
            return null;
        }

        private EditObject HitObjectBelow(PointF pt)
        {
            // Collects every object under the point, topmost first, and returns the one after the
            // current selection, wrapping around. With hits [A, B, C], B selected gives C and C
            // selected gives A; a selection not among the hits gives A.
            List<EditObject> hits = new List<EditObject>();
            for (int i = _objects.Count - 1; i >= 0; i--)
            {
                if (_objects[i].HitTest(pt, HitTolerance(_objects[i])))
                {
                    hits.Add(_objects[i]);
                }
            }
            if (hits.Count == 0)
            {
                return null;
            }
            int cur = _selected == null ? -1 : hits.IndexOf(_selected);
            return hits[(cur + 1) % hits.Count];
        }

        private bool PageLargerThanView
        {
            // True when not fitted and the displayed page exceeds the control on at least one
            // axis, so a drag over empty space can pan.
            get { return !_fit && (DispW * _s > Width || DispH * _s > Height); }
        }

        private void BeginPan(Point p)
        {
            // Remembers the pointer and pan at the start, so each move sets the pan from the total
            // offset instead of summing increments.
            _drag = DragMode.Pan;
            _panStartScreen = p;
            _panOrig = _pan;
            Cursor = Cursors.SizeAll;
            Capture = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Chooses the drag mode for the gesture from the button, the space key and the active
            // tool; OnMouseMove applies the mode and OnMouseUp finalizes it.
            if (_page == null)
            {
                return;
            }
            if (_textBox != null)
            {
                EndTextEdit(true);
            }
            Focus();
            PointF pt = ToPage(e.Location);
            _dragStartPt = pt;
            // Cleared for each gesture so that the first real movement takes the one snapshot.
            _snapshotTaken = false;

            // The middle button, or the left button with space held, always pans, whatever the
            // tool.
            if (e.Button == MouseButtons.Middle || (e.Button == MouseButtons.Left && _space))
            {
                BeginPan(e.Location);
                base.OnMouseDown(e);
                return;
            }
            if (e.Button == MouseButtons.Right)
            {
                if (_tool == EditorTool.Select || _tool == EditorTool.Image || _tool == EditorTool.Shape || _tool == EditorTool.Text)
                {
                    EditObject hit = HitObject(pt);
                    // A right-click on an object selects it, and one on empty space clears the
                    // current selection, so the menu acts on what was clicked.
                    if (hit != null || (_selected != null && !_selected.HitTest(pt, HitTolerance(_selected))))
                    {
                        Select(hit);
                    }
                }
                Action<Point> menu = ContextMenuRequested;
                if (menu != null)
                {
                    menu(e.Location);
                }
                base.OnMouseDown(e);
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            switch (_tool)
            {
                case EditorTool.Select:
                case EditorTool.Image:
                    // Handles of the current selection take precedence over objects underneath, so
                    // a selected object can be resized or rotated even where another object
                    // overlaps its corner.
                    if (_selected != null)
                    {
                        int h = HitHandle(e.Location, _selected);
                        if (h == 4)
                        {
                            _drag = DragMode.Rotate;
                            _dragOrig = _selected.Clone();
                            break;
                        }
                        if (h >= 0)
                        {
                            _drag = DragMode.Resize;
                            _handle = h;
                            _dragOrig = _selected.Clone();
                            break;
                        }
                    }
                    {
                        // Alt-click cycles down through stacked objects instead of taking the
                        // topmost one.
                        EditObject hit = (ModifierKeys & Keys.Alt) != 0 ? HitObjectBelow(pt) : HitObject(pt);
                        Select(hit);
                        if (hit != null)
                        {
                            // A double-click on text opens it for editing and starts no drag.
                            if (e.Clicks == 2 && hit is TextObject t)
                            {
                                BeginTextEdit(t, false);
                                return;
                            }
                            _drag = DragMode.Move;
                            _dragOrig = hit.Clone();
                        }
                        else if (PageLargerThanView)
                        {
                            // A drag over empty space pans when the page overflows the view;
                            // otherwise the click only clears the selection.
                            BeginPan(e.Location);
                            base.OnMouseDown(e);
                            return;
                        }
                    }
                    break;

                case EditorTool.Text:
                {
                    TextObject hit = HitObject(pt) as TextObject;
                    if (hit != null)
                    {
                        Select(hit);
                        BeginTextEdit(hit, false);
                        return;
                    }
                    // Clicks outside the page do not create text.
                    if (pt.X < 0 || pt.Y < 0 || pt.X > PageW || pt.Y > PageH)
                    {
                        return;
                    }
                    TextObject t = new TextObject
                    {
                        Text = "",
                        FontFamily = TextFont,
                        SizePt = TextSize,
                        Color = TextColor,
                        Bold = TextBold,
                        Italic = TextItalic,
                        Underline = TextUnderline,
                    };
                    // The object first gets a placeholder box so FitToText can size it for the
                    // font. It is then moved so the click point sits at its vertical middle, 12%
                    // of the font size right of its left edge.
                    t.Bounds = new RectangleF(pt.X, pt.Y - TextSize * 0.7f, 10, 10);
                    t.FitToText();
                    t.Bounds.Location = new PointF(pt.X - TextSize * 0.12f, pt.Y - t.Bounds.Height / 2f);
                    // Snapshot before the object is added; if the new text ends up empty,
                    // EndTextEdit drops this entry again.
                    PushUndo();
                    _objects.Add(t);
                    _selected = t;
                    BeginTextEdit(t, true);
                    return;
                }

                case EditorTool.Shape:
                    // A shape may start up to one point outside the page, so a drag can begin
                    // right at the edge.
                    if (pt.X < -1 || pt.Y < -1 || pt.X > PageW + 1 || pt.Y > PageH + 1)
                    {
                        return;
                    }
                    // The shape object is created on the first real movement; a click without
                    // movement is handled by FinishNewShape.
                    _drag = DragMode.ShapeNew;
                    _newShape = null;
                    break;

                case EditorTool.Area:
                    _drag = DragMode.Marquee;
                    _marquee = new RectangleF(pt, SizeF.Empty);
                    break;

                case EditorTool.Crop:
                {
                    RectangleF r = CropOrFull;
                    PointF[] hs = CropHandlesPage(r);
                    // Handles are tested in screen space within 10 scaled pixels, and the first
                    // match wins.
                    for (int i = 0; i < hs.Length; i++)
                    {
                        if (Dist(e.Location, ToScreen(hs[i])) <= Theme.S(10))
                        {
                            _drag = DragMode.CropResize;
                            _handle = i;
                            _cropOrig = r;
                            break;
                        }
                    }
                    if (_drag == DragMode.None)
                    {
                        // Inside an existing crop the drag moves it; anywhere else it draws a new
                        // crop.
                        if (!_crop.IsEmpty && _crop.Contains(pt))
                        {
                            _drag = DragMode.CropMove;
                            _cropOrig = _crop;
                        }
                        else
                        {
                            _drag = DragMode.CropNew;
                            _cropOrig = r;
                        }
                    }
                    break;
                }
            }
            // Capture keeps mouse moves and the mouse-up coming to the canvas even if the pointer
            // leaves it mid-drag.
            Capture = _drag != DragMode.None;
            base.OnMouseDown(e);
        }

        private void EnsureSnapshot()
        {
            // Pushes the undo snapshot at most once per gesture and only when needed, so a click
            // that changes nothing adds no history.
            if (_snapshotTaken)
            {
                return;
            }
            _snapshotTaken = true;
            PushUndo();
        }

        private void UpdateNewShape(PointF pt)
        {
            // The first call adds the shape along with its snapshot; later calls only reshape it
            // from the drag start to the pointer.
            if (_newShape == null)
            {
                EnsureSnapshot();
                _newShape = new ShapeObject
                {
                    Kind = ShapeKind,
                    Color = ShapeColor,
                    Outline = ShapeOutline,
                    StrokeWidth = ShapeStroke,
                };
                _objects.Add(_newShape);
                _selected = _newShape;
            }
            PointF st = _dragStartPt;
            bool shift = (ModifierKeys & Keys.Shift) != 0;
            if (_newShape.IsLineLike)
            {
                // Drag the two end points; shift snaps to 15° increments.
                double dx = pt.X - st.X;
                double dy = pt.Y - st.Y;
                // Lines are stored as a horizontal box of the drag length, centered on the
                // segment's midpoint and rotated by Angle. Example: from (0, 0) to (30, 40) gives
                // length 50 at 53.13 degrees; with Shift the angle snaps to 60 and the center
                // becomes (12.5, 21.65).
                double len = Math.Max(1, Math.Sqrt(dx * dx + dy * dy));
                double ang = Math.Atan2(dy, dx) * 180d / Math.PI;
                if (shift)
                {
                    ang = Math.Round(ang / 15) * 15;
                }
                double rad = ang * Math.PI / 180d;
                float cx = (float)(st.X + Math.Cos(rad) * len / 2);
                float cy = (float)(st.Y + Math.Sin(rad) * len / 2);
                float boxH = _newShape.LineBoxHeight;
                _newShape.Bounds = new RectangleF((float)(cx - len / 2), cy - boxH / 2f, (float)len, boxH);
                _newShape.Angle = (float)(((ang % 360) + 360) % 360);
                return;
            }
            float dw = pt.X - st.X;
            float dh = pt.Y - st.Y;
            // Shift makes a square from the larger drag component while keeping each direction; a
            // zero component counts as positive.
            if (shift)
            {
                float m = Math.Max(Math.Abs(dw), Math.Abs(dh));
                dw = Math.Sign(dw == 0 ? 1 : dw) * m;
                dh = Math.Sign(dh == 0 ? 1 : dh) * m;
            }
            _newShape.Bounds = RectangleF.FromLTRB(
                Math.Min(st.X, st.X + dw), Math.Min(st.Y, st.Y + dh),
                Math.Max(st.X, st.X + dw), Math.Max(st.Y, st.Y + dh));
            _newShape.Angle = 0f;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_page == null)
            {
                return;
            }
            if (_drag == DragMode.Pan)
            {
                // The pan is set from the total pointer offset since mouse down, and ClampPan in
                // UpdateMatrix keeps it within limits.
                _pan = new PointF(_panOrig.X + e.X - _panStartScreen.X, _panOrig.Y + e.Y - _panStartScreen.Y);
                UpdateMatrix();
                PositionTextBox();
                Invalidate();
                base.OnMouseMove(e);
                return;
            }
            PointF pt = ToPage(e.Location);
            if (_drag == DragMode.None)
            {
                // With no drag running, the pointer only updates the hover cursor.
                UpdateHoverCursor(e.Location, pt);
                base.OnMouseMove(e);
                return;
            }
            float dx = pt.X - _dragStartPt.X;
            float dy = pt.Y - _dragStartPt.Y;
            // Movements under 2 screen pixels on both axes are ignored until the first snapshot,
            // so a plain click neither nudges nor snapshots anything. Marquee and new-crop drags
            // skip this check so they track from the first move.
            if (!_snapshotTaken && Math.Abs(dx) * _s < 2 && Math.Abs(dy) * _s < 2 && _drag != DragMode.Marquee && _drag != DragMode.CropNew)
            {
                return;
            }
            switch (_drag)
            {
                case DragMode.Move:
                    EnsureSnapshot();
                    // Each move places the object from its original bounds plus the total offset,
                    // so rounding never accumulates.
                    _selected.Bounds = new RectangleF(_dragOrig.Bounds.X + dx, _dragOrig.Bounds.Y + dy,
                                                      _dragOrig.Bounds.Width, _dragOrig.Bounds.Height);
                    break;
                case DragMode.Rotate:
                {
                    EnsureSnapshot();
                    PointF center = _selected.Center;
                    // Adding 90 degrees makes a pointer straight above the center (atan2 gives
                    // -90) mean 0, matching the knob's rest position above the top edge; a pointer
                    // to the right gives 90. Shift snaps to 15 degree steps.
                    double ang = Math.Atan2(pt.Y - center.Y, pt.X - center.X) * 180 / Math.PI + 90;
                    if ((ModifierKeys & Keys.Shift) != 0)
                    {
                        ang = Math.Round(ang / 15) * 15;
                    }
                    _selected.Angle = (float)(((ang % 360) + 360) % 360);
                    break;
                }
                case DragMode.Resize:
                    EnsureSnapshot();
                    ResizeFromHandle(pt);
                    break;
                case DragMode.ShapeNew:
                    UpdateNewShape(pt);
                    break;
                case DragMode.Marquee:
                    // The marquee is normalized so any drag direction works, and clipped to the
                    // page; RaiseState lets copy and erase commands update while it grows.
                    _marquee = ClampToPage(RectangleF.FromLTRB(
                        Math.Min(_dragStartPt.X, pt.X), Math.Min(_dragStartPt.Y, pt.Y),
                        Math.Max(_dragStartPt.X, pt.X), Math.Max(_dragStartPt.Y, pt.Y)));
                    RaiseState();
                    break;
                case DragMode.CropNew:
                    EnsureSnapshot();
                    _crop = ClampToPage(RectangleF.FromLTRB(
                        Math.Min(_dragStartPt.X, pt.X), Math.Min(_dragStartPt.Y, pt.Y),
                        Math.Max(_dragStartPt.X, pt.X), Math.Max(_dragStartPt.Y, pt.Y)));
                    break;
                case DragMode.CropMove:
                {
                    EnsureSnapshot();
                    // Moving keeps the crop's size and stops it at the page edges.
                    float nx = Math.Max(0, Math.Min(PageW - _cropOrig.Width, _cropOrig.X + dx));
                    float ny = Math.Max(0, Math.Min(PageH - _cropOrig.Height, _cropOrig.Y + dy));
                    _crop = new RectangleF(nx, ny, _cropOrig.Width, _cropOrig.Height);
                    break;
                }
                case DragMode.CropResize:
                {
                    EnsureSnapshot();
                    float l = _cropOrig.Left, t = _cropOrig.Top, ri = _cropOrig.Right, b = _cropOrig.Bottom;
                    // Handle indices from CropHandlesPage decide which edges follow the pointer:
                    // 0, 6 and 7 move the left edge, 2, 3 and 4 the right, 0, 1 and 2 the top, and
                    // 4, 5 and 6 the bottom. Min and max let a drag cross the opposite edge
                    // without producing a negative size.
                    if (_handle == 0 || _handle == 6 || _handle == 7)
                    {
                        l = pt.X;
                    }
                    if (_handle == 2 || _handle == 3 || _handle == 4)
                    {
                        ri = pt.X;
                    }
                    if (_handle == 0 || _handle == 1 || _handle == 2)
                    {
                        t = pt.Y;
                    }
                    if (_handle == 4 || _handle == 5 || _handle == 6)
                    {
                        b = pt.Y;
                    }
                    _crop = ClampToPage(RectangleF.FromLTRB(Math.Min(l, ri), Math.Min(t, b), Math.Max(l, ri), Math.Max(t, b)));
                    break;
                }
            }
            Invalidate();
            base.OnMouseMove(e);
        }

        private void ResizeFromHandle(PointF pt)
        {
            // Works from the original geometry captured at mouse down, holding the corner opposite
            // the grabbed one fixed in page space. The pointer vector from that anchor is rotated
            // by minus the angle into the object's own axes, giving the new width and height, each
            // at least 4 points.
            EditObject o = _dragOrig;
            float hw = o.Bounds.Width / 2f;
            float hh = o.Bounds.Height / 2f;
            PointF[] local = { new PointF(-hw, -hh), new PointF(hw, -hh), new PointF(hw, hh), new PointF(-hw, hh) };
            PointF drag = local[_handle];
            PointF anchor = local[(_handle + 2) % 4];
            PointF anchorPage = o.ToPage(anchor);
            // The signs record which side of the anchor the grabbed corner lies on: for handle 2
            // (bottom-right) the anchor is corner 0 and both signs are +1.
            float signX = Math.Sign(drag.X - anchor.X);
            float signY = Math.Sign(drag.Y - anchor.Y);
            double a = -o.Angle * Math.PI / 180d;
            double vx = pt.X - anchorPage.X;
            double vy = pt.Y - anchorPage.Y;
            float lx = (float)(vx * Math.Cos(a) - vy * Math.Sin(a));
            float ly = (float)(vx * Math.Sin(a) + vy * Math.Cos(a));
            float nw = Math.Max(4, lx * signX);
            float nh = Math.Max(4, ly * signY);
            ShapeObject line = _selected as ShapeObject;
            bool flatLine = line != null && line.IsLineLike;
            if (flatLine)
            {
                nh = o.Bounds.Height;
            }
            else if ((_selected.KeepAspect || (ModifierKeys & Keys.Shift) != 0) && !flatLine)
            {
                // Keeping the aspect ratio scales both sides by the larger of the two ratios, so
                // the box follows whichever direction was dragged further.
                float sc = Math.Max(nw / o.Bounds.Width, nh / o.Bounds.Height);
                nw = o.Bounds.Width * sc;
                nh = o.Bounds.Height * sc;
            }
            // The new center is the anchor plus half the new size, rotated back into page space.
            // Example at angle 0: anchor (100, 100), pointer (250, 180) and handle 2 give width
            // 150, height 80 and center (175, 140).
            double rad = o.Angle * Math.PI / 180d;
            float localX = signX * nw / 2f;
            float localY = signY * nh / 2f;
            PointF center = new PointF(
                (float)(anchorPage.X + localX * Math.Cos(rad) - localY * Math.Sin(rad)),
                (float)(anchorPage.Y + localX * Math.Sin(rad) + localY * Math.Cos(rad)));
            if (flatLine)
            {
                // Keep the center on the line axis between the two ends.
                double ax = anchorPage.X - signY * nh / 2f * Math.Sin(rad);
                double ay = anchorPage.Y + signY * nh / 2f * Math.Cos(rad);
                center = new PointF((float)(ax + signX * nw / 2f * Math.Cos(rad)),
                    (float)(ay + signX * nw / 2f * Math.Sin(rad)));
            }
            RectangleF old = _selected.Bounds;
            _selected.Bounds = new RectangleF(center.X - nw / 2f, center.Y - nh / 2f, nw, nh);
            // Text scales its font by the height ratio instead of stretching, then refits and
            // recenters its box on the computed center; other objects receive their previous
            // bounds through OnResized.
            if (_selected is TextObject t)
            {
                t.SizePt = Math.Max(4, ((TextObject)_dragOrig).SizePt * nh / o.Bounds.Height);
                t.FitToText();
                t.Bounds = new RectangleF(center.X - t.Bounds.Width / 2f, center.Y - t.Bounds.Height / 2f, t.Bounds.Width, t.Bounds.Height);
            }
            else
            {
                _selected.OnResized(old);
            }
        }

        private void UpdateHoverCursor(Point screen, PointF pt)
        {
            // Cursor priority in the select tools runs from rotate knob to corner handle, then the
            // body of the selection, then any other object. In the crop tool, handles and the
            // inside of an existing crop show the move cursor. The cursor is assigned only when it
            // changes.
            Cursor cur = _space ? Cursors.SizeAll : ToolCursor();
            if (!_space && (_tool == EditorTool.Select || _tool == EditorTool.Image))
            {
                if (_selected != null)
                {
                    int h = HitHandle(screen, _selected);
                    if (h == 4)
                    {
                        cur = Cursors.Hand;
                    }
                    else if (h >= 0)
                    {
                        cur = Cursors.SizeNWSE;
                    }
                    else if (_selected.HitTest(pt, HitTolerance(_selected)))
                    {
                        cur = Cursors.SizeAll;
                    }
                }
                if (cur == Cursors.Default && HitObject(pt) != null)
                {
                    cur = Cursors.SizeAll;
                }
            }
            if (!_space && _tool == EditorTool.Crop)
            {
                cur = Cursors.Cross;
                foreach (PointF p in CropHandlesPage(CropOrFull))
                {
                    if (Dist(screen, ToScreen(p)) <= Theme.S(10))
                    {
                        cur = Cursors.SizeAll;
                    }
                }
                if (!_crop.IsEmpty && _crop.Contains(pt) && cur == Cursors.Cross)
                {
                    cur = Cursors.SizeAll;
                }
            }
            if (Cursor != cur)
            {
                Cursor = cur;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The drag mode is cleared first, so later moves are not treated as part of the
            // finished gesture.
            DragMode finished = _drag;
            _drag = DragMode.None;
            Capture = false;
            if (finished == DragMode.Pan)
            {
                Cursor = _space ? Cursors.SizeAll : ToolCursor();
                base.OnMouseUp(e);
                return;
            }
            if (finished == DragMode.ShapeNew)
            {
                FinishNewShape();
            }
            // A marquee under 4 screen pixels on either side is treated as a click and dropped.
            if (finished == DragMode.Marquee && (_marquee.Width * _s < 4 || _marquee.Height * _s < 4))
            {
                _marquee = RectangleF.Empty;
            }
            if (finished == DragMode.CropNew || finished == DragMode.CropResize)
            {
                // A new or resized crop under 10 points on either side is discarded, leaving the
                // page uncropped.
                if (_crop.Width < 10 || _crop.Height < 10)
                {
                    _crop = RectangleF.Empty;
                }
            }
            Invalidate();
            RaiseState();
            base.OnMouseUp(e);
        }

        private void FinishNewShape()
        {
            // A click, or a drag under 6 screen pixels in both directions, gets a default size
            // instead: a 140 point line starting at the click, or a 140 x 90 ellipse or 110 x 110
            // shape centered on it. Afterwards the tool returns to Select with the new shape
            // selected.
            PointF st = _dragStartPt;
            if (_newShape == null || (_newShape.Bounds.Width * _s < 6 && _newShape.Bounds.Height * _s < 6))
            {
                if (_newShape == null)
                {
                    EnsureSnapshot();
                    _newShape = new ShapeObject { Kind = ShapeKind, Color = ShapeColor, Outline = ShapeOutline, StrokeWidth = ShapeStroke };
                    _objects.Add(_newShape);
                }
                if (_newShape.IsLineLike)
                {
                    float bh = _newShape.LineBoxHeight;
                    _newShape.Bounds = new RectangleF(st.X, st.Y - bh / 2f, 140, bh);
                    _newShape.Angle = 0;
                }
                else
                {
                    float w = _newShape.Kind == ShapeKind.Ellipse ? 140 : 110;
                    float h = _newShape.Kind == ShapeKind.Ellipse ? 90 : 110;
                    _newShape.Bounds = new RectangleF(st.X - w / 2f, st.Y - h / 2f, w, h);
                }
            }
            ShapeObject created = _newShape;
            _newShape = null;
            SetTool(EditorTool.Select);
            Select(created);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are claimed as input so they reach OnKeyDown instead of moving focus to
            // another control.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // While a text box is open, keys belong to it.
            if (_textBox != null)
            {
                base.OnKeyDown(e);
                return;
            }
            // Holding space switches to pan mode until key up or focus loss; the cursor changes
            // only if no drag is running.
            if (e.KeyCode == Keys.Space)
            {
                if (!_space)
                {
                    _space = true;
                    if (_drag == DragMode.None)
                    {
                        Cursor = Cursors.SizeAll;
                    }
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
                base.OnKeyDown(e);
                return;
            }
            // Arrow keys nudge the selection by 1 point, or 10 with Shift, and each press adds its
            // own undo step.
            float step = e.Shift ? 10f : 1f;
            if (_selected != null)
            {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    PushUndo();
                    RectangleF b = _selected.Bounds;
                    if (e.KeyCode == Keys.Left)
                    {
                        b.X -= step;
                    }
                    if (e.KeyCode == Keys.Right)
                    {
                        b.X += step;
                    }
                    if (e.KeyCode == Keys.Up)
                    {
                        b.Y -= step;
                    }
                    if (e.KeyCode == Keys.Down)
                    {
                        b.Y += step;
                    }
                    _selected.Bounds = b;
                    Invalidate();
                    e.Handled = true;
                    base.OnKeyDown(e);
                    return;
                }
            }
            // Without a selection, the arrows pan by 60 scaled pixels, or 200 with Shift; Left
            // adds to the pan and so moves the page right.
            if (_selected == null && !_fit && (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                float pan = Theme.S(e.Shift ? 200f : 60f);
                PanBy(e.KeyCode == Keys.Left ? pan : e.KeyCode == Keys.Right ? -pan : 0,
                      e.KeyCode == Keys.Up ? pan : e.KeyCode == Keys.Down ? -pan : 0);
                e.Handled = true;
                base.OnKeyDown(e);
                return;
            }
            // Enter on selected text opens it for editing.
            if (e.KeyCode == Keys.Return && _selected is TextObject st)
            {
                BeginTextEdit(st, false);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space && _space)
            {
                _space = false;
                if (_drag != DragMode.Pan)
                {
                    Cursor = ToolCursor();
                }
                e.Handled = true;
            }
            base.OnKeyUp(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // The space flag is cleared because its key-up would be missed while another control
            // has focus.
            _space = false;
            base.OnLostFocus(e);
        }

        // ------------------------------------------------------------------ paint

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint order: background, cached page image, a border around the page's screen
            // bounds, the objects in page coordinates clipped to the page, crop shading, then
            // screen-space chrome for the crop, marquee and selection.
            Graphics g = e.Graphics;
            g.Clear(Theme.CanvasBack);
            if (_page == null || _base == null)
            {
                return;
            }
            Theme.HighQuality(g);

            PaintPageImage(g);
            // The border uses the axis-aligned bounds of the transformed corners, so it also fits
            // rotated pages, and rounding aligns it to whole pixels.
            PointF[] sc = new[] { new PointF(0, 0), new PointF(PageW, 0), new PointF(PageW, PageH), new PointF(0, PageH) }
                .Select(ToScreen).ToArray();
            RectangleF pageScreen = RectangleF.FromLTRB(
                sc.Min(p => p.X), sc.Min(p => p.Y), sc.Max(p => p.X), sc.Max(p => p.Y));
            using (Pen bp = new Pen(Theme.IsDark ? Theme.Border : Theme.BorderStrong))
            {
                g.DrawRectangle(bp, (float)Math.Round(pageScreen.X) - 1, (float)Math.Round(pageScreen.Y) - 1,
                    (float)Math.Round(pageScreen.Width) + 1, (float)Math.Round(pageScreen.Height) + 1);
            }

            GraphicsState gs = g.Save();
            g.Transform = _m;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The clip is in page points because the transform is already set, so objects hanging
            // over the edge are cut off at the page border.
            g.SetClip(new RectangleF(0, 0, PageW, PageH));
            foreach (EditObject o in _objects)
            {
                o.Draw(g);
            }
            // When a crop exists or the crop tool is active, the page outside the crop is shaded,
            // darker in the crop tool (alpha 150) than otherwise (110).
            if (!_crop.IsEmpty || _tool == EditorTool.Crop)
            {
                RectangleF cr = CropOrFull;
                using (Region keep = new Region(new RectangleF(0, 0, PageW, PageH)))
                {
                    keep.Exclude(cr);
                    using (SolidBrush sh = new SolidBrush(Color.FromArgb(_tool == EditorTool.Crop ? 150 : 110, 10, 12, 16)))
                    {
                        g.FillRegion(sh, keep);
                    }
                }
            }
            g.Restore(gs);

            if (_tool == EditorTool.Crop)
            {
                PaintCropChrome(g);
            }
            else if (!_crop.IsEmpty)
            {
                PointF[] c = RectCorners(_crop).Select(ToScreen).ToArray();
                using (Pen wp = new Pen(Theme.WithAlpha(Color.White, 150), 1))
                {
                    wp.DashPattern = new[] { 4f, 3f };
                    g.DrawPolygon(wp, c);
                }
            }
            // The marquee is also drawn while it is being dragged, before it passes the one-point
            // minimum of HasMarquee.
            if (HasMarquee || (_tool == EditorTool.Area && _drag == DragMode.Marquee && _marquee.Width > 0))
            {
                PointF[] c = RectCorners(_marquee).Select(ToScreen).ToArray();
                using (SolidBrush fill = new SolidBrush(Theme.WithAlpha(Theme.Accent, 40)))
                {
                    g.FillPolygon(fill, c);
                }
                using (Pen p = new Pen(Theme.AccentText, Theme.S(1.5f)))
                {
                    p.DashPattern = new[] { 4f, 3f };
                    g.DrawPolygon(p, c);
                }
            }
            // The selection frame is hidden while the text box covers the object and while a shape
            // is being drawn; the Contains check skips a selection that is no longer in the list.
            if (_selected != null && _objects.Contains(_selected) && _textBox == null && _drag != DragMode.ShapeNew)
            {
                PaintSelection(g, _selected);
            }
        }

        private static PointF[] RectCorners(RectangleF r)
        {
            return new[]
            {
                new PointF(r.Left, r.Top), new PointF(r.Right, r.Top),
                new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom),
            };
        }

        private void PaintSelection(Graphics g, EditObject o)
        {
            // Draws the rotated outline, a stalk from the top-edge midpoint to the rotate knob,
            // square corner handles, and the round knob with its icon, all in screen pixels so
            // their size does not change with zoom.
            PointF[] c = ObjectCornersScreen(o);
            using (Pen p = new Pen(Theme.AccentText, Theme.S(1.5f)))
            {
                g.DrawPolygon(p, c);
            }
            PointF knob = RotateKnobScreen(o);
            PointF top = new PointF((c[0].X + c[1].X) / 2f, (c[0].Y + c[1].Y) / 2f);
            using (Pen p = new Pen(Theme.AccentText, Theme.S(1.5f)))
            {
                g.DrawLine(p, top, knob);
            }
            float hs = Theme.S(10f);
            foreach (PointF pt in c)
            {
                RectangleF h = new RectangleF(pt.X - hs / 2f, pt.Y - hs / 2f, hs, hs);
                g.FillRectangle(Brushes.White, h);
                using (Pen p = new Pen(Theme.Accent, Theme.S(1.5f)))
                {
                    g.DrawRectangle(p, h.X, h.Y, h.Width, h.Height);
                }
            }
            float kr = Theme.S(14f);
            RectangleF kn = new RectangleF(knob.X - kr / 2f, knob.Y - kr / 2f, kr, kr);
            g.FillEllipse(Brushes.White, kn);
            using (Pen p = new Pen(Theme.Accent, Theme.S(1.5f)))
            {
                g.DrawEllipse(p, kn);
            }
            Icons.Draw(g, IconKind.RotateRight, RectangleF.Inflate(kn, -Theme.S(2f), -Theme.S(2f)), Theme.Accent);
        }

        private void PaintCropChrome(Graphics g)
        {
            // Draws the crop, or the full page when there is none, with a white outline,
            // rule-of-thirds guide lines, eight rounded handles and a millimetre size badge below
            // the crop's lower-left screen corner.
            RectangleF r = CropOrFull;
            PointF[] c = RectCorners(r).Select(ToScreen).ToArray();
            using (Pen wp = new Pen(Color.White, Theme.S(2f)))
            {
                g.DrawPolygon(wp, c);
            }
            using (Pen gp = new Pen(Color.FromArgb(110, 255, 255, 255), 1f))
            {
                for (int i = 1; i <= 2; i++)
                {
                    float fx = r.X + r.Width * i / 3f;
                    g.DrawLine(gp, ToScreen(new PointF(fx, r.Top)), ToScreen(new PointF(fx, r.Bottom)));
                    float fy = r.Y + r.Height * i / 3f;
                    g.DrawLine(gp, ToScreen(new PointF(r.Left, fy)), ToScreen(new PointF(r.Right, fy)));
                }
            }
            float hs = Theme.S(12f);
            foreach (PointF pt in CropHandlesPage(r))
            {
                PointF s = ToScreen(pt);
                RectangleF h = new RectangleF(s.X - hs / 2f, s.Y - hs / 2f, hs, hs);
                using (GraphicsPath path = Theme.RoundRect(h, Theme.S(3f)))
                {
                    g.FillPath(Brushes.White, path);
                    using (Pen p = new Pen(Theme.Accent, Theme.S(1.5f)))
                    {
                        g.DrawPath(p, path);
                    }
                }
            }
            SizeF szMm = CropSizeMm;
            // Sizes are rounded to whole millimetres, so an A4 page shows 210 × 297 mm.
            string label = string.Format(CultureInfo.InvariantCulture, "{0:0} × {1:0} mm", szMm.Width, szMm.Height);
            Size ls = TextRenderer.MeasureText(label, Theme.SmallFont);
            float bx = c.Min(p => p.X);
            float by = c.Max(p => p.Y) + Theme.S(8);
            Rectangle badge = new Rectangle((int)bx, (int)by, ls.Width + Theme.S(14), ls.Height + Theme.S(6));
            using (GraphicsPath bg = Theme.RoundRect(badge, Theme.S(6f)))
            using (SolidBrush b = new SolidBrush(Color.FromArgb(220, 20, 22, 26)))
            {
                g.FillPath(b, bg);
            }
            TextRenderer.DrawText(g, label, Theme.SmallFont, badge, Color.White,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the timers, every cached bitmap, both matrices and the edit box font; these
            // are released only when disposing is true.
            if (disposing)
            {
                _hiRes.Dispose();
                _viewportRefresh.Dispose();
                foreach (var m in _mips.Values)
                {
                    m.Dispose();
                }
                _mips.Clear();
                if (_base != null)
                {
                    _base.Dispose();
                }
                if (_viewport != null)
                {
                    _viewport.Dispose();
                }
                _m.Dispose();
                _inv.Dispose();
                if (_textBoxFont != null)
                {
                    _textBoxFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // ------------------------------------------------------------------ types

        private sealed class Snapshot
        {
            /// <summary>
            /// Objects is a deep copy owned by the snapshot; SelectedIndex is -1 for no selection
            /// and is resolved against Objects on restore.
            /// </summary>
            public List<EditObject> Objects;
            public RectangleF Crop;
            public int SelectedIndex;
        }

        /// <summary>
        /// The active mouse gesture, None between gestures; OnMouseDown sets it and OnMouseUp
        /// clears it.
        /// </summary>
        private enum DragMode
        {
            None,
            Move,
            Resize,
            Rotate,
            Marquee,
            CropNew,
            CropMove,
            CropResize,
            ShapeNew,
            Pan,
        }
    }
}
