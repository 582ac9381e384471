/*
 * Displays the pages of a PageCollection as a scrollable grid of cards and turns mouse and
 * keyboard input into selection, rotate, delete, edit and reorder operations on that collection.
 * All layout is computed on demand from the client width and the theme sizes, in content
 * coordinates that are offset by _scrollY; mouse points are converted with ToContent before
 * hit-testing. Changes to the collection come back through its Changed and SelectionChanged
 * events, which start per-page animations keyed by page Id and trigger a repaint. A left press
 * records the card, and crossing the system drag threshold turns it into a drag that captures the
 * mouse, auto-scrolls near the edges and moves the page on release. Deletion first fades the cards
 * out and only then removes them from the collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using ScanToPDF.Core;

namespace ScanToPDF.UI.Controls
{
    /// <summary>Card grid with multi-select, animated selection, drag and drop reordering, and
    /// a flat scrollbar.</summary>
    internal sealed class ThumbnailGrid : Control
    {
        /// <summary>
        /// Collection being shown; swapped only through the Pages setter so event handlers are
        /// moved along with it.
        /// </summary>
        private PageCollection _pages;
        /// <summary>
        /// Per-page animations keyed by PageItem.Id rather than index, so they stay attached to a
        /// page when pages are reordered.
        /// </summary>
        private readonly Dictionary<int, AnimValue> _hoverAnim = new Dictionary<int, AnimValue>();
        private readonly Dictionary<int, AnimValue> _selAnim = new Dictionary<int, AnimValue>();
        private readonly Dictionary<int, AnimValue> _appear = new Dictionary<int, AnimValue>();
        /// <summary>
        /// Ids already seen by OnPagesChanged; an id not in this set is treated as newly added and
        /// gets a fade-in.
        /// </summary>
        private readonly HashSet<int> _known = new HashSet<int>();
        /// <summary>
        /// Fade-out values for pages queued by DeleteAnimated; while an id is here, PaintCard
        /// multiplies its appear value by this one.
        /// </summary>
        private readonly Dictionary<int, AnimValue> _leaving = new Dictionary<int, AnimValue>();
        private int _hoverIndex = -1;
        private HoverPart _hoverPart = HoverPart.None;
        private Point _pressPoint;
        /// <summary>
        /// Index of the card under the last left press, or -1; it stays set through a drag and is
        /// cleared on release, double-click or lost capture.
        /// </summary>
        private int _pressIndex = -1;
        /// <summary>
        /// Modifiers held at press time; OnMouseUp only collapses a multi-selection when this is
        /// Keys.None.
        /// </summary>
        private Keys _pressModifiers;
        private bool _dragging;
        /// <summary>
        /// Drop slot between cards (0..Count) while dragging, or -1 when no drag is in progress.
        /// </summary>
        private int _dropIndex = -1;
        /// <summary>
        /// Last mouse position during a drag, in client coordinates; used by the ghost image and by
        /// AutoScrollTick, which has no mouse event of its own.
        /// </summary>
        private Point _dragMouse;
        /// <summary>
        /// Fires every 30 ms during a drag so the grid keeps scrolling while the mouse rests near
        /// the top or bottom edge.
        /// </summary>
        private readonly Timer _autoScroll = new Timer { Interval = 30 };
        private readonly FlatScroll _scroll;
        private int _scrollY;

        /// <summary>
        /// Raised on a right press over a card with the card index and the press point converted to
        /// screen coordinates.
        /// </summary>
        public event Action<int, Point> CardContextMenu;
        public event Action<PageItem> EditRequested;
        /// <summary>
        /// Raised with the number of pages actually removed once an animated delete finishes.
        /// </summary>
        public event Action<int> PagesDeleted;

        public ThumbnailGrid()
        {
            // OptimizedDoubleBuffer with AllPaintingInWmPaint avoids flicker from the frequent
            // animation repaints; Selectable lets the grid take focus for keyboard handling.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Theme.WindowBack;
            _scroll = new FlatScroll(this);
            // The flat scrollbar reports drag positions through ScrollTo, so clamping and
            // repainting happen in one place.
            _scroll.ValueRequested += ScrollTo;
            TabStop = true;
            _autoScroll.Tick += AutoScrollTick;
        }

        private int MinCardW => Theme.S(180);
        /// <summary>
        /// Spreads the width left after margins and gaps across the columns, never narrower than
        /// half the minimum card width. If Theme.S returned its argument, a 1000 px width gives 4
        /// columns and (1000 - 40 - 60) / 4 = 225 px per card.
        /// </summary>
        private int CardW { get { int cols = Columns; return Math.Max(MinCardW / 2, (ClientSize.Width - 2 * Margin0 - (cols - 1) * Gap) / cols); } }
        private int CardPad => Theme.S(12);
        private int ImageBoxH => (int)Math.Round((CardW - 2 * CardPad) * 1.414d); // A4 portrait proportions
        private int LabelH => Theme.S(18);
        /// <summary>
        /// Stacks top padding, image box, a 12 unit gap, the label row and bottom padding; every
        /// row of the grid has this height.
        /// </summary>
        private int CardH => CardPad + ImageBoxH + Theme.S(12) + LabelH + CardPad;
        private int Gap => Theme.S(20);
        private int Margin0 => Theme.S(20);
        private int ButtonSize => Theme.S(30);

        public PageCollection Pages
        {
            get => _pages;
            set
            {
                // Unhooks the old collection first so it no longer repaints this control after
                // being replaced.
                if (_pages != null)
                {
                    _pages.Changed -= OnPagesChanged;
                    _pages.SelectionChanged -= OnSelectionChanged;
                }
                _pages = value;
                if (_pages != null)
                {
                    _pages.Changed += OnPagesChanged;
                    _pages.SelectionChanged += OnSelectionChanged;
                }
                // Recomputes the scroll range for the new page count and clamps the current offset
                // into it.
                UpdateScrollSize();
                Invalidate();
            }
        }

        public void ApplyTheme()
        {
            BackColor = Theme.WindowBack;
            Invalidate();
        }

        private int Count => _pages?.Count ?? 0;

        /// <summary>
        /// Counts how many minimum-width cards plus trailing gaps fit; adding one Gap to the width
        /// accounts for the last card having no gap after it. Never less than 1, so index division
        /// in CardRect stays valid on a very narrow control.
        /// </summary>
        private int Columns =>
            Math.Max(1, (ClientSize.Width - 2 * Margin0 + Gap) / (MinCardW + Gap));

        private int OffsetX => Margin0;

        /// <summary>Rectangle of card <paramref name="i"/> in content (scroll-space) coordinates.</summary>
        private Rectangle CardRect(int i)
        {
            int cols = Columns;
            // Cards flow left to right, then wrap; with 4 columns, index 6 lands in row 1, column
            // 2.
            int row = i / cols, col = i % cols;
            return new Rectangle(OffsetX + col * (CardW + Gap), Margin0 + row * (CardH + Gap), CardW, CardH);
        }

        // Buttons stack right-to-left from the top-right corner: delete, edit, rotate.
        private Rectangle ButtonRect(Rectangle card, int slotFromRight)
        {
            int s = ButtonSize;
            int gap = Theme.S(6);
            // Slot 0 sits inset from the card's top-right padding, and each further slot moves one
            // button width plus a 6 unit gap to the left.
            return new Rectangle(card.Right - CardPad - Theme.S(4) - s - slotFromRight * (s + gap),
                                 card.Top + CardPad + Theme.S(4), s, s);
        }

        private Rectangle DeleteButtonRect(Rectangle card) => ButtonRect(card, 0);
        private Rectangle EditButtonRect(Rectangle card) => ButtonRect(card, 1);
        private Rectangle RotateButtonRect(Rectangle card) => ButtonRect(card, 2);

        private int ContentHeight
        {
            get
            {
                // An empty grid has no content height, so ScrollTo clamps the offset to 0.
                if (Count == 0) return 0;
                // Ceiling division: 5 pages in 4 columns make 2 rows.
                int rows = (Count + Columns - 1) / Columns;
                return 2 * Margin0 + rows * CardH + (rows - 1) * Gap;
            }
        }

        private void UpdateScrollSize()
        {
            // Passes the current offset to the scrollbar before ScrollTo so the thumb reflects the
            // new content height even when the clamped offset ends up unchanged.
            _scroll.Set(ContentHeight, ClientSize.Height, _scrollY);
            ScrollTo(_scrollY);
        }

        private void ScrollTo(int y)
        {
            // The largest offset that still fills the view with content; 0 when everything fits.
            int max = Math.Max(0, ContentHeight - ClientSize.Height);
            y = Math.Max(0, Math.Min(max, y));
            // The scrollbar is updated on every call, but the grid repaints only when the offset
            // actually changes.
            _scroll.Set(ContentHeight, ClientSize.Height, y);
            if (y == _scrollY) return;
            _scrollY = y;
            Invalidate();
        }

        /// <summary>
        /// Only Y is shifted because the grid scrolls vertically only.
        /// </summary>
        private Point ToContent(Point client) => new Point(client.X, client.Y + _scrollY);

        private int HitCard(Point content)
        {
            // Linear scan over all cards; returns -1 for the gaps, the margins and the space below
            // the last row.
            for (int i = 0; i < Count; i++)
                if (CardRect(i).Contains(content)) return i;
            return -1;
        }

        /// <summary>Drop slot (0..Count) for a content-space point.</summary>
        private int SlotAt(Point content)
        {
            if (Count == 0) return 0;
            int cols = Columns;
            // Shifting by half a gap makes a point in the gap below a row count toward the next
            // row.
            int row = Math.Max(0, (content.Y - Margin0 + Gap / 2) / (CardH + Gap));
            // Floor instead of integer division keeps points left of the first column negative
            // before they are clamped to column 0.
            int col = (int)Math.Floor((content.X - OffsetX + Gap / 2.0) / (CardW + Gap));
            col = Math.Max(0, Math.Min(cols - 1, col));
            int i = row * cols + col;
            // Points past the last card in a partly filled last row, or below all rows, drop at
            // the end.
            if (i >= Count) return Count;
            var r = CardRect(i);
            // The left half of a card means before it and the right half means after it; a point
            // at the right edge of card 2 gives slot 3.
            return content.X > r.Left + r.Width / 2 ? i + 1 : i;
        }

        /// <summary>Scrolls the grid just far enough to bring the given page card into view.</summary>
        public void EnsureVisible(int index)
        {
            if (index < 0 || index >= Count) return;
            var r = CardRect(index);
            int top = _scrollY, view = ClientSize.Height, margin = Theme.S(12);
            // Scrolls up so the card top sits one margin below the view top, or scrolls down just
            // enough to show its bottom plus the margin; a card that already fits leaves the
            // offset unchanged.
            if (r.Top - margin < top) ScrollTo(r.Top - margin);
            else if (r.Bottom + margin > top + view) ScrollTo(r.Bottom + margin - view);
            Invalidate();
        }

        /// <summary>Creates the animation on first use at its given starting value.</summary>
        private AnimValue Anim(Dictionary<int, AnimValue> map, int id, float initial)
        {
            // Later calls return the existing animation and ignore initial, so the first caller
            // decides where it starts.
            if (!map.TryGetValue(id, out var a)) { a = new AnimValue(this, initial); map[id] = a; }
            return a;
        }

        private void OnPagesChanged(object _, EventArgs __)
        {
            // Hover is cleared because the stored index may now point to a different page or be
            // past the end.
            _hoverIndex = -1;
            _hoverPart = HoverPart.None;
            var ids = new HashSet<int>(_pages.Items.Select(p => p.Id));
            foreach (var p in _pages.Items)
                if (_known.Add(p.Id)) Anim(_appear, p.Id, 0f).AnimateTo(1f, 220, Ease.Out);
            // ToList takes a snapshot so _known can be modified while removed ids are iterated;
            // this drops every animation of pages that left the collection.
            foreach (int id in _known.Where(i => !ids.Contains(i)).ToList())
            {
                _known.Remove(id);
                _hoverAnim.Remove(id); _selAnim.Remove(id); _appear.Remove(id); _leaving.Remove(id);
            }
            UpdateScrollSize();
            Invalidate();
        }

        private void OnSelectionChanged(object _, EventArgs __)
        {
            foreach (var p in _pages.Items)
                Anim(_selAnim, p.Id, 0f).AnimateTo(_pages.IsSelected(p) ? 1f : 0f, 190, Ease.Out);
            EnsureVisible(_pages.CurrentIndex);
            Invalidate();
        }

        // ---- animated removal (fade-scale-collapse, then Pages.Remove) ---------------------

        public void DeleteAnimated(IList<PageItem> pages)
        {
            // Ignores pages no longer in the collection.
            var items = pages.Where(p => _pages.IndexOf(p) >= 0).ToList();
            if (items.Count == 0) return;
            // If any requested page is already fading out, the whole request is ignored, so a
            // second delete key press during the animation does nothing.
            if (items.Any(p => _leaving.ContainsKey(p.Id))) return;
            AnimValue last = null;
            foreach (var p in items)
            {
                var v = new AnimValue(this, 1f);
                _leaving[p.Id] = v;
                last = v;
            }
            // Clears the fade entries before removing the pages, so the next OnPagesChanged starts
            // without stale leaving values.
            Action finish = () =>
            {
                foreach (var p in items) _leaving.Remove(p.Id);
                int n = _pages.Remove(items);
                if (n > 0) PagesDeleted?.Invoke(n);
            };
            bool done = false;
            // The completion check is attached only to the last item's animation, as all of them
            // start together with the same duration. The done flag makes sure finish runs once,
            // and BeginInvoke defers the removal out of the animation callback.
            last.Tick = () =>
            {
                if (done || last.IsRunning) return;
                done = true;
                BeginInvoke(finish);
            };
            foreach (var p in items)
                _leaving[p.Id].AnimateTo(0f, 150, Ease.In);
            // Handles an animation that is already finished right after AnimateTo returns; finish
            // then runs directly.
            if (!last.IsRunning && !done) { done = true; finish(); }
        }

        // ---- mouse -------------------------------------------------------------------------

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on any press makes keyboard shortcuts act on this grid and makes the
            // current card's buttons show.
            Focus();
            // The scrollbar gets the first chance at the press; when it claims it, no card logic
            // runs.
            if (_scroll.MouseDown(e)) return;
            var contentPt = ToContent(e.Location);
            int idx = HitCard(contentPt);
            if (e.Button == MouseButtons.Left)
            {
                if (idx >= 0)
                {
                    var card = CardRect(idx);
                    var page = _pages[idx];
                    // Corner buttons act right away and return before selection changes or a press
                    // is recorded, so pressing one never starts a drag.
                    if (DeleteButtonRect(card).Contains(contentPt)) { DeleteAnimated(new[] { page }); return; }
                    if (EditButtonRect(card).Contains(contentPt)) { EditRequested?.Invoke(page); return; }
                    if (RotateButtonRect(card).Contains(contentPt))
                    {
                        _pages.Rotate(new[] { page }, +90);
                        return;
                    }
                    var mods = ModifierKeys;
                    if ((mods & Keys.Control) != 0) _pages.Select(idx, SelectMode.Toggle);
                    else if ((mods & Keys.Shift) != 0) _pages.Select(idx, SelectMode.Range);
                    else if (!_pages.IsSelected(page) || e.Clicks > 1)
                        _pages.Select(idx, SelectMode.Replace);
                    _pressIndex = idx;
                    _pressPoint = e.Location;
                    _pressModifiers = ModifierKeys;
                    // A plain double-click opens the editor; clearing _pressIndex stops the second
                    // click from starting a drag or changing the selection on release.
                    if (e.Clicks == 2 && _pressModifiers == Keys.None)
                    {
                        _pressIndex = -1;
                        EditRequested?.Invoke(page);
                        return;
                    }
                }
                else if ((ModifierKeys & (Keys.Shift | Keys.Control)) == 0)
                    _pages.CollapseSelection(); // clicking the empty area collapses the selection
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (idx >= 0)
                {
                    // Right-clicking a card outside the selection selects just that card, so the
                    // menu acts on what was clicked; right-clicking inside a selection keeps it.
                    if (!_pages.IsSelected(_pages[idx])) _pages.Select(idx, SelectMode.Replace);
                    CardContextMenu?.Invoke(idx, PointToScreen(e.Location));
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The scrollbar gets move events only when no card press is active, so a card drag
            // over the scrollbar is not taken by it.
            if (_pressIndex < 0 && _scroll.MouseMove(e))
            {
                if (_hoverIndex >= 0 && _hoverIndex < Count) Anim(_hoverAnim, _pages[_hoverIndex].Id, 0f).AnimateTo(0f, 110);
                _hoverIndex = -1;
                _hoverPart = HoverPart.None;
                Cursor = Cursors.Default;
                return;
            }
            Point contentPt = ToContent(e.Location);
            // A drag starts only once the mouse moves beyond the system drag rectangle from the
            // press point in either axis, so small jitter during a click stays a click.
            if (_pressIndex >= 0 && !_dragging &&
                (Math.Abs(e.X - _pressPoint.X) > SystemInformation.DragSize.Width ||
                 Math.Abs(e.Y - _pressPoint.Y) > SystemInformation.DragSize.Height))
            {
                _dragging = true;
                Capture = true; // drag needs the mouse even outside this control
                Cursor = Cursors.SizeAll;
                _autoScroll.Start();
            }
            if (_dragging)
            {
                _dragMouse = e.Location;
                // The drop slot is computed from the current mouse position each move; the card
                // itself stays in place until release.
                _dropIndex = SlotAt(contentPt);
                Invalidate();
                return;
            }
            else
            {
                int idx = HitCard(contentPt);
                HoverPart part = HoverPart.None;
                if (idx >= 0)
                {
                    var card = CardRect(idx);
                    // The buttons are tested before the card body because they lie inside the card
                    // rectangle.
                    part = DeleteButtonRect(card).Contains(contentPt) ? HoverPart.Delete
                         : EditButtonRect(card).Contains(contentPt) ? HoverPart.Edit
                         : RotateButtonRect(card).Contains(contentPt) ? HoverPart.Rotate
                         : HoverPart.Card;
                }
                // State and repaint change only when the card or the part under the mouse changes,
                // so steady movement over one card costs nothing.
                if (idx != _hoverIndex || part != _hoverPart)
                {
                    if (idx != _hoverIndex)
                    {
                        if (_hoverIndex >= 0 && _hoverIndex < Count)
                            Anim(_hoverAnim, _pages[_hoverIndex].Id, 0f).AnimateTo(0f, 110);
                        if (idx >= 0) Anim(_hoverAnim, _pages[idx].Id, 0f).AnimateTo(1f, 150);
                    }
                    _hoverIndex = idx;
                    _hoverPart = part;
                    // The hand cursor marks the clickable corner buttons; the card body and empty
                    // space keep the default cursor.
                    Cursor = part == HoverPart.Card || part == HoverPart.None ? Cursors.Default : Cursors.Hand;
                    Invalidate();
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A scrollbar drag ends here without touching card state.
            if (_scroll.MouseUp()) { base.OnMouseUp(e); return; }
            if (_dragging)
            {
                int from = _pressIndex, slot = _dropIndex;
                EndDrag();
                if (slot >= 0)
                {
                    // Slots count positions before removal; moving forward past the page's own
                    // slot subtracts one because the page leaves its old place. Dragging index 1
                    // to slot 4 gives target 3; slots 1 and 2 both give no move for index 1.
                    int target = slot > from ? slot - 1 : slot;
                    if (target != from) _pages.Move(from, target);
                }
            }
            else if (_pressIndex >= 0 && _pressModifiers == Keys.None && _pages.SelectedCount > 1)
                _pages.Select(_pressIndex, SelectMode.Replace); // click without drag focuses the card
            _pressIndex = -1;
            base.OnMouseUp(e);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            // Losing capture, for example to another window, ends any drag without moving the page
            // and releases the scrollbar.
            if (!Capture)
            {
                _scroll.MouseUp();
                if (_dragging) EndDrag();
                _pressIndex = -1;
            }
            base.OnMouseCaptureChanged(e);
        }

        private void EndDrag()
        {
            _dragging = false;
            _dropIndex = -1;
            _pressIndex = -1;
            _autoScroll.Stop();
            // Releases the capture taken when the drag started; OnMouseCaptureChanged then only
            // clears values that are already reset.
            Capture = false;
            Cursor = Cursors.Default;
            Invalidate();
        }

        private void AutoScrollTick(object _, EventArgs __)
        {
            if (!_dragging) return;
            Point pt = _dragMouse;
            int zone = Theme.S(40);
            int step = 0;
            // Within 40 units of the top or bottom edge the view moves 14 units per tick;
            // elsewhere nothing happens.
            if (pt.Y < zone) step = -Theme.S(14);
            else if (pt.Y > ClientSize.Height - zone) step = Theme.S(14);
            if (step == 0) return;
            ScrollTo(_scrollY + step);
            // The content moved under a still mouse, so the drop slot is recomputed from the same
            // client point.
            _dropIndex = SlotAt(ToContent(pt));
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Hover is kept during a drag because the pointer may leave the control while capture
            // keeps the drag going.
            if (!_dragging)
            {
                if (_hoverIndex >= 0 && _hoverIndex < Count) Anim(_hoverAnim, _pages[_hoverIndex].Id, 0f).AnimateTo(0f, 110);
                _hoverIndex = -1;
                _hoverPart = HoverPart.None;
                Invalidate();
            }
            _scroll.MouseLeave();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // One standard wheel notch (Delta 120) scrolls 90 scaled units; a negative Delta
            // scrolls down.
            ScrollTo(_scrollY - e.Delta * Theme.S(90) / 120);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollSize();
            Invalidate();
        }

        /// <summary>
        /// Repaints on focus changes because the current card's buttons are shown only while the
        /// grid has focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        // ---- keyboard ----------------------------------------------------------------------

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down:
                case Keys.Home: case Keys.End:
                    // Home and End are included so they also stay with the grid and reach
                    // OnKeyDown.
                    return true; // arrow keys move the selection instead of moving focus off the grid
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (_pages == null || Count == 0) { base.OnKeyDown(e); return; }
            // With no current page, navigation starts from index 0.
            int cur = Math.Max(0, _pages.CurrentIndex);
            int step = 0;
            switch (e.KeyCode)
            {
                case Keys.Left: step = -1; break;
                case Keys.Right: step = 1; break;
                // Up and Down jump a full row; the result is clamped below, so Up on the first row
                // goes to index 0.
                case Keys.Up: step = -Columns; break;
                case Keys.Down: step = Columns; break;
                case Keys.Home:
                    // Ctrl+Home and Ctrl+End move the current page to the start or end instead of
                    // selecting.
                    if (e.Control) _pages.Move(cur, 0);
                    else _pages.Select(0, e.Shift ? SelectMode.Extend : SelectMode.Replace);
                    e.Handled = true;
                    break;
                case Keys.End:
                    if (e.Control) _pages.Move(cur, Count - 1);
                    else _pages.Select(Count - 1, e.Shift ? SelectMode.Extend : SelectMode.Replace);
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    DeleteAnimated(_pages.SelectedPages);
                    e.Handled = true;
                    break;
                case Keys.R:
                    // Shift+R rotates the selected pages the other way.
                    _pages.Rotate(_pages.SelectedPages, e.Shift ? -90 : +90);
                    e.Handled = true;
                    break;
                case Keys.A:
                    if (e.Control) { _pages.SelectAll(); e.Handled = true; }
                    break;
                case Keys.Escape:
                    _pages.CollapseSelection();
                    e.Handled = true;
                    break;
                case Keys.Return:
                    if (_pages.Current != null) EditRequested?.Invoke(_pages.Current);
                    e.Handled = true;
                    break;
            }
            if (step != 0)
            {
                // Clamped to the valid range so arrows at either end stay on the first or last
                // page. With Ctrl the current page is moved, with Shift the selection is extended,
                // and otherwise the selection is replaced.
                int target = Math.Max(0, Math.Min(Count - 1, cur + step));
                if (e.Control) _pages.Move(cur, target);
                else _pages.Select(target, e.Shift ? SelectMode.Extend : SelectMode.Replace);
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        // ---- painting ----------------------------------------------------------------------

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(Theme.WindowBack);
            Theme.HighQuality(g);
            // The empty-state panel is drawn in client coordinates, so it returns before the
            // scroll transform is applied.
            if (Count == 0) { PaintEmpty(g); return; }
            // Cards are laid out in content coordinates; this translation maps them onto the
            // visible area.
            g.TranslateTransform(0, -_scrollY);
            int viewTop = _scrollY, viewBot = _scrollY + ClientSize.Height;
            for (int i = 0; i < Count; i++)
            {
                var r = CardRect(i);
                // Cards fully above or below the view are skipped, so paint cost depends on the
                // visible rows, not the page count.
                if (r.Bottom < viewTop || r.Top > viewBot) continue;
                PaintCard(g, i, r);
            }
            if (_dragging && _dropIndex >= 0) PaintDropMarker(g);
            g.ResetTransform();
            // The ghost follows the mouse in client coordinates, so it is drawn after the
            // transform is reset; the scrollbar is painted last so it stays on top.
            if (_dragging && _pressIndex >= 0 && _pressIndex < Count) PaintGhost(g);
            _scroll.Paint(g);
        }

        private void PaintEmpty(Graphics g)
        {
            var r = new Rectangle(Theme.S(24), Theme.S(24), ClientSize.Width - Theme.S(48), ClientSize.Height - Theme.S(48));
            // Skips the whole panel when the control is too small for the dashed frame and text to
            // fit.
            if (r.Width < 50 || r.Height < 50) return;
            using (var path = Theme.RoundRect(r, Theme.S(16f)))
            using (var pen = new Pen(Theme.BorderStrong, Theme.S(1.5f)) { DashPattern = new float[] { 4, 3 } })
                g.DrawPath(pen, path);
            int ic = Theme.S(56);
            // The icon is placed above the vertical center so that the icon and the three text
            // lines together look centered.
            var icRect = new RectangleF(r.Left + (r.Width - ic) / 2f, r.Top + r.Height / 2f - ic - Theme.S(24), ic, ic);
            Icons.Draw(g, IconKind.Pages, icRect, Theme.TextSubtle);
            var title = new Rectangle(r.Left, (int)icRect.Bottom + Theme.S(14), r.Width, Theme.S(34));
            TextRenderer.DrawText(g, "No pages yet", Theme.EmptyFont, title, Theme.Text,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            var sub = new Rectangle(r.Left, title.Bottom + Theme.S(4), r.Width, Theme.S(24));
            TextRenderer.DrawText(g, "Scan a document, or drop PDFs and images here (JPG, PNG, TIFF, WebP)", Theme.UiFont, sub,
                Theme.TextMuted, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            var hint = new Rectangle(r.Left, sub.Bottom + Theme.S(2), r.Width, Theme.S(22));
            TextRenderer.DrawText(g, "F5 scans · Ctrl+O adds files", Theme.SmallFont, hint,
                Theme.TextMuted, TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private void PaintCard(Graphics g, int i, Rectangle r)
        {
            var page = _pages[i];
            bool selected = _pages.IsSelected(page), current = page == _pages.Current;
            // Hover highlight is suppressed during a drag so the card under the pointer does not
            // light up.
            float hover = _dragging ? 0f : Anim(_hoverAnim, page.Id, 0f).Value;
            float selV = Anim(_selAnim, page.Id, selected ? 1f : 0f).Value;
            // A page that never got a fade-in animation is drawn fully visible.
            float appear = Anim(_appear, page.Id, 1f).Value;
            if (_leaving.TryGetValue(page.Id, out var leave)) appear *= leave.Value;
            bool dragging = _dragging && i == _pressIndex;
            // Nearly invisible cards are skipped, which also hides a card in the last moments of
            // its delete fade.
            if (appear <= 0.01f) return;

            // Fade the whole card in with a subtle pop, scaling about the card's center.
            var saved = g.Save();
            // Scale goes from 0.94 at appear 0 to 1.0 at appear 1; translating to the center,
            // scaling and translating back keeps the card centered while it grows.
            float scale = 0.94f + 0.06f * appear;
            float cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f;
            g.TranslateTransform(cx, cy);
            g.ScaleTransform(scale, scale);
            g.TranslateTransform(-cx, -cy);

            var card = new RectangleF(r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
            float radius = Theme.S(10f);
            using (var path = Theme.RoundRect(card, radius))
            {
                // The fill goes from panel color toward surface with hover, and selection pulls it
                // to a fixed halfway mix, so a selected card looks the same whether hovered or
                // not.
                var baseCol = Theme.Blend(Theme.Blend(Theme.PanelBack, Theme.Surface, hover),
                                          Theme.Blend(Theme.PanelBack, Theme.Surface, 0.5f), selV);
                using (var fill = new SolidBrush(Theme.WithAlpha(baseCol, (int)(255 * appear))))
                    g.FillPath(fill, path);
                // The border is transparent at rest, shows the border color on hover and moves to
                // the accent color when selected; its width grows from 1 to 2 units with
                // selection.
                var edge = Theme.Blend(Theme.Blend(Theme.WithAlpha(Theme.Border, 0), Theme.Border, hover), Theme.Accent, selV);
                if (edge.A > 2)
                    using (var pen = new Pen(Theme.WithAlpha(edge, (int)(edge.A * appear)), Theme.S(1f) + Theme.S(1f) * selV))
                        g.DrawPath(pen, path);
            }

            // thumbnail — A4 aspect, contained within the image box, 1 px hairline
            var imgBox = new Rectangle(r.X + CardPad, r.Y + CardPad, r.Width - 2 * CardPad, ImageBoxH);
            var bmp = page.Thumbnail;
            // Contain-fit: the smaller ratio keeps the whole thumbnail inside the box. A 200x100
            // bitmap in a 177x250 box gives sc = 0.885, so it is drawn 177x88.5 and centered
            // vertically.
            float sc = Math.Min((float)imgBox.Width / bmp.Width, (float)imgBox.Height / bmp.Height);
            float w = bmp.Width * sc, h = bmp.Height * sc;
            var dest = new RectangleF(imgBox.X + (imgBox.Width - w) / 2f, imgBox.Y + (imgBox.Height - h) / 2f, w, h);
            // The page being dragged is drawn at 35 percent opacity so the ghost at the pointer is
            // clearly the moving copy.
            DrawImageAlpha(g, bmp, dest, dragging ? 0.35f * appear : appear);
            using (var lp = new Pen(Theme.WithAlpha(Theme.Border, (int)(255 * appear))))
                g.DrawRectangle(lp, dest.X, dest.Y, dest.Width, dest.Height);

            // labels
            var labelR = new Rectangle(r.X + CardPad + Theme.S(2), imgBox.Bottom + Theme.S(12) - _scrollY, r.Width - 2 * CardPad - Theme.S(4), LabelH);
            // Labels appear only once the card is mostly faded in.
            if (appear > 0.6f)
            {
                int badgeW = Theme.TextWidth(page.Badge, Theme.SmallFont);
                var label = g.Save();
                g.ResetTransform(); // text is screen-space; labelR is already content-shifted for scroll
                // The page label gets the width left after the badge and a 6 unit gap, but at
                // least 10 units.
                Theme.DrawLabel(g, "Page " + (i + 1),
                    Theme.UiFont, new RectangleF(labelR.X, labelR.Y, Math.Max(10, labelR.Width - badgeW - Theme.S(6)), labelR.Height), Theme.Text);
                Theme.DrawLabel(g, page.Badge, Theme.SmallFont,
                    new RectangleF(labelR.Right - badgeW, labelR.Y, badgeW + Theme.S(2), labelR.Height), Theme.TextMuted);
                g.Restore(label);
            }

            // selection check badge — a circular fill on the thumbnail's top-left corner,
            // only when more than one page is selected
            if (_pages.SelectedCount > 1 && selV > 0.01f)
            {
                // The check badge grows from 60 to 100 percent of its size as the selection
                // animation runs.
                float badge = Theme.S(22f) * (0.6f + 0.4f * selV);
                var badgeRect = new RectangleF(imgBox.X + Theme.S(6), imgBox.Y + Theme.S(6), badge, badge);
                using (var b = new SolidBrush(Theme.WithAlpha(Theme.Accent, (int)(255 * selV))))
                    g.FillEllipse(b, badgeRect);
                using (var rim = new Pen(Color.White, Theme.S(1.5f)))
                    g.DrawEllipse(rim, badgeRect);
                Icons.Draw(g, IconKind.Check, RectangleF.Inflate(badgeRect, -badge * 0.16f, -badge * 0.16f), Color.White);
            }

            // corner buttons (dark translucent circles)
            float btnAlpha = Math.Max(hover, current && Focused && !_dragging ? 1f : 0f) * appear;
            if (btnAlpha > 0.02f)
            {
                PaintCircleButton(g, RotateButtonRect(r), IconKind.RotateRight, _hoverIndex == i && _hoverPart == HoverPart.Rotate ? Theme.Accent : Color.Empty, btnAlpha);
                PaintCircleButton(g, EditButtonRect(r), IconKind.Edit, _hoverIndex == i && _hoverPart == HoverPart.Edit ? Theme.Accent : Color.Empty, btnAlpha);
                PaintCircleButton(g, DeleteButtonRect(r), IconKind.Trash, _hoverIndex == i && _hoverPart == HoverPart.Delete ? Color.FromArgb(201, 69, 69) : Color.Empty, btnAlpha);
            }
            g.Restore(saved);
        }

        private static void PaintCircleButton(Graphics g, Rectangle r, IconKind icon, Color hot, float alpha)
        {
            // Without a hot color the button uses a near-opaque dark fill; its alpha is then
            // scaled by the fade.
            var back = hot.IsEmpty ? Color.FromArgb(225, 22, 24, 28) : hot;
            using (var b = new SolidBrush(Theme.WithAlpha(back, (int)(back.A * alpha))))
                g.FillEllipse(b, r);
            using (var ring = new Pen(Color.FromArgb((int)(70 * alpha), 255, 255, 255)))
                g.DrawEllipse(ring, r);
            float pad = r.Width * 0.24f;
            Icons.Draw(g, icon, new RectangleF(r.X + pad, r.Y + pad, r.Width - 2 * pad, r.Height - 2 * pad),
                Color.FromArgb((int)(255 * alpha), 255, 255, 255));
        }

        private void PaintDropMarker(Graphics g)
        {
            Rectangle neighbor;
            float x;
            if (_dropIndex < Count)
            {
                neighbor = CardRect(_dropIndex);
                // The marker sits in the middle of the gap before the card at the slot; slot Count
                // puts it after the last card, whose row is used for the line's height.
                x = neighbor.Left - Gap / 2f;
            }
            else
            {
                neighbor = CardRect(Count - 1);
                x = neighbor.Right + Gap / 2f;
            }
            using (var pen = new Pen(Theme.AccentText, Theme.S(3f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                g.DrawLine(pen, x, neighbor.Top + Theme.S(6), x, neighbor.Bottom - Theme.S(6));
        }

        private void PaintGhost(Graphics g)
        {
            var bmp = _pages[_pressIndex].Thumbnail;
            float max = Theme.S(96f);
            // Fits the thumbnail inside a 96 unit square, keeping its aspect ratio.
            float sc = Math.Min(max / bmp.Width, max / bmp.Height);
            // Offset from the pointer so the ghost does not sit under the cursor.
            var dest = new RectangleF(_dragMouse.X + Theme.S(12), _dragMouse.Y + Theme.S(12), bmp.Width * sc, bmp.Height * sc);
            DrawImageAlpha(g, bmp, dest, 0.9f);
            using (var pen = new Pen(Theme.AccentText, Theme.S(2f)))
                g.DrawRectangle(pen, dest.X, dest.Y, dest.Width, dest.Height);
        }

        /// <summary>DrawImage with a whole-image alpha via color matrix.</summary>
        private static void DrawImageAlpha(Graphics g, Image img, RectangleF dest, float alpha)
        {
            // Full opacity skips building a color matrix and image attributes.
            if (alpha >= 0.999f) { g.DrawImage(img, dest); return; }
            // Matrix33 scales each pixel's alpha, fading the whole image by the same factor;
            // negative values are clamped to 0.
            var matrix = new ColorMatrix { Matrix33 = Math.Max(0f, alpha) };
            using (var attrs = new ImageAttributes())
            {
                attrs.SetColorMatrix(matrix);
                // The three points give the top-left, top-right and bottom-left corners, which is
                // the overload that accepts image attributes together with a float destination.
                g.DrawImage(img, new[] { dest.Location, new PointF(dest.Right, dest.Top), new PointF(dest.Left, dest.Bottom) },
                    new RectangleF(0, 0, img.Width, img.Height), GraphicsUnit.Pixel, attrs);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The auto-scroll timer is created by this control and is not in its Controls or a
            // container, so it is disposed here.
            if (disposing) _autoScroll.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Which part of a card the mouse is over; it chooses the cursor and which corner button is
        /// drawn in its hot color.
        /// </summary>
        private enum HoverPart { None, Card, Rotate, Edit, Delete }
    }
}
