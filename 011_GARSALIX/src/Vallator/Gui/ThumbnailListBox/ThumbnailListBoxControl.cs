using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScanToPDF.Plugin;

namespace Vallator.Gui.ThumbnailListBox
{
    /// <summary>
    /// A list of page thumbnails: owner-drawn items with selection, reordering of the pages by
    /// dragging them, and dropping of image files on it.
    /// </summary>
    public class ThumbnailListBox : ListBox
    {
        private const int ItemPadding = 6;
        private readonly Dictionary<ThumbnailListBoxItem, Image> thumbnails = new Dictionary<ThumbnailListBoxItem, Image>();
        private readonly ToolTip toolTip = new ToolTip();
        private int toolTipIndex = -1;
        private int mouseDownIndex = -1;
        private Rectangle dragBox = Rectangle.Empty;
        private ThumbnailListBoxDragData currentDragData = null;
        private int hoverBarIndex = -1;

        public ThumbnailListBox()
        {
            base.DrawMode = DrawMode.OwnerDrawFixed;
            base.ItemHeight = 120;
            this.DoubleBuffered = true;
        }

        #region Properties

        /// <summary>
        /// The host that paints its own marks on the items (plug-ins) after the thumbnail is drawn.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IInternalScanToPDFInstance InternalScanToPDFInstance { get; set; }

        /// <summary>
        /// Items can be moved by dragging them within the list.
        /// </summary>
        public bool AllowRowReorder { get; set; }

        /// <summary>
        /// Files dropped on the list raise FileDrop.
        /// </summary>
        public bool AllowDropFile { get; set; }

        /// <summary>
        /// ShowToolTip is raised when the mouse moves onto an item.
        /// </summary>
        public bool DisplayToolTips { get; set; }

        /// <summary>
        /// The position (1, 2, ...) of each page is drawn on its thumbnail.
        /// </summary>
        public bool DrawImagePosition { get; set; }

        /// <summary>
        /// Width in pixels of a margin left free on the left of the thumbnails, where the host draws
        /// its batch marks.
        /// </summary>
        public int DrawBatchVisualisationMargin { get; set; }

        /// <summary>
        /// Several items can be selected (with Ctrl and Shift).
        /// </summary>
        public bool Multiselect
        {
            get { return this.SelectionMode == SelectionMode.MultiExtended || this.SelectionMode == SelectionMode.MultiSimple; }
            set { this.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        /// <summary>
        /// The largest size a thumbnail is drawn at.
        /// </summary>
        [Browsable(false)]
        public Size MaximumThumbNailSize
        {
            get
            {
                int width = this.ClientSize.Width - DrawBatchVisualisationMargin - 2 * ItemPadding;
                int height = this.ItemHeight - 2 * ItemPadding;
                return new Size(Math.Max(width, 1), Math.Max(height, 1));
            }
        }

        /// <summary>
        /// The item at the given position.
        /// </summary>
        public ThumbnailListBoxItem this[int index]
        {
            get { return (ThumbnailListBoxItem)this.Items[index]; }
        }

        #endregion

        #region Events

        /// <summary>
        /// An item was clicked with the right mouse button (after being selected).
        /// </summary>
        public event EventHandler<ListClickEventArgs> ItemRightClick;

        /// <summary>
        /// Files were dropped on the list; Index is the position they were dropped at.
        /// </summary>
        public event EventHandler<FileDropEventArgs> FileDrop;

        /// <summary>
        /// The mouse moved onto an item; the handler may give its tool tip.
        /// </summary>
        public event EventHandler<ThumnailListBoxItemToolTipEventArgs> ShowToolTip;

        /// <summary>
        /// Items were moved by dragging; the event data is a ThumbnailListBoxDragData.
        /// </summary>
        public event DragEventHandler ImageDragDrop;

        #endregion

        #region Public methods

        /// <summary>
        /// A new item showing the given page.
        /// </summary>
        public ThumbnailListBoxItem CreateItem(ScanToPDF.ScanToPDFPage page)
        {
            return new ThumbnailListBoxItem(page, this.MaximumThumbNailSize);
        }

        /// <summary>
        /// Selects every item.
        /// </summary>
        public void SelectAll()
        {
            this.BeginUpdate();
            try
            {
                for (int i = 0; i < this.Items.Count; i++) this.SetSelected(i, true);
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Redraws an item from its page (after the page changed, for example was rotated).
        /// </summary>
        public void RefreshItem(int index)
        {
            if (index < 0 || index >= this.Items.Count) return;
            ForgetThumbnail(this[index]);
            this.Invalidate(this.GetItemRectangle(index));
        }

        /// <summary>
        /// Draws (or removes) the insertion bar at the item boundary nearest to the given point of the
        /// list, showing where pages would be inserted.
        /// </summary>
        public void DrawHoverBar(Point point, bool draw)
        {
            int index = draw ? GetInsertionIndex(point) : -1;
            if (index != hoverBarIndex)
            {
                hoverBarIndex = index;
                this.Invalidate();
            }
        }

        #endregion

        #region Drawing

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= this.Items.Count)
            {
                base.OnDrawItem(e);
                return;
            }
            ThumbnailListBoxItem item = this[e.Index];
            item.ItemIndex = e.Index;
            Graphics g = e.Graphics;
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            using (Brush background = new SolidBrush(this.BackColor))
            {
                g.FillRectangle(background, e.Bounds);
            }
            Rectangle cell = new Rectangle(e.Bounds.X + DrawBatchVisualisationMargin, e.Bounds.Y,
                                           Math.Max(e.Bounds.Width - DrawBatchVisualisationMargin, 1), e.Bounds.Height);
            if (selected)
            {
                using (Brush highlight = new SolidBrush(SystemColors.Highlight))
                {
                    g.FillRectangle(highlight, Rectangle.Inflate(cell, -2, -2));
                }
            }

            Image thumbnail = GetThumbnail(item);
            if (thumbnail != null)
            {
                Rectangle target = new Rectangle(cell.X + (cell.Width - thumbnail.Width) / 2,
                                                 cell.Y + (cell.Height - thumbnail.Height) / 2,
                                                 thumbnail.Width, thumbnail.Height);
                g.DrawImage(thumbnail, target);
                g.DrawRectangle(Pens.Gray, target);
                if (DrawImagePosition)
                {
                    string position = (e.Index + 1).ToString();
                    SizeF textSize = g.MeasureString(position, this.Font);
                    RectangleF textBox = new RectangleF(target.Right - textSize.Width - 2, target.Bottom - textSize.Height - 2, textSize.Width, textSize.Height);
                    g.FillRectangle(Brushes.White, textBox);
                    g.DrawString(position, this.Font, Brushes.Black, textBox.Location);
                }
            }
            else
            {
                g.DrawRectangle(Pens.Gray, Rectangle.Inflate(cell, -ItemPadding, -ItemPadding));
            }

            if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(cell, -1, -1));
            }

            if (hoverBarIndex == e.Index || (hoverBarIndex == this.Items.Count && e.Index == this.Items.Count - 1))
            {
                int y = hoverBarIndex == e.Index ? e.Bounds.Top + 1 : e.Bounds.Bottom - 2;
                using (Pen bar = new Pen(SystemColors.HotTrack, 3))
                {
                    g.DrawLine(bar, cell.Left, y, cell.Right, y);
                }
            }

            if (InternalScanToPDFInstance != null)
            {
                InternalScanToPDFInstance.UIDrawThumbnailListBoxItem(e, item);
            }
        }

        /// <summary>
        /// The thumbnail of an item, made from its page's file (or image) on first use.
        /// </summary>
        private Image GetThumbnail(ThumbnailListBoxItem item)
        {
            Image thumbnail;
            if (thumbnails.TryGetValue(item, out thumbnail)) return thumbnail;
            if (item.Page == null) return null;

            Size maximum = this.MaximumThumbNailSize;
            Image source = null;
            bool ownsSource = false;
            try
            {
                if (!string.IsNullOrEmpty(item.Page.FilePath) && System.IO.File.Exists(item.Page.FilePath))
                {
                    source = Vallator.Images.ImageHelper.ImageFromFile(item.Page.FilePath);
                    ownsSource = true;
                }
                else
                {
                    source = item.Page.Bitmap;
                }
                if (source == null) return null;
                double scale = Math.Min((double)maximum.Width / source.Width, (double)maximum.Height / source.Height);
                Size size = new Size(Math.Max((int)(source.Width * scale), 1), Math.Max((int)(source.Height * scale), 1));
                thumbnail = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage(thumbnail))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(source, new Rectangle(Point.Empty, size));
                }
                item.EstimatedBitmapSize = size;
                item.Page.ThumbnaillSize = size;
            }
            catch (Exception)
            {
                thumbnail = null;
            }
            finally
            {
                if (ownsSource && source != null) source.Dispose();
            }
            thumbnails[item] = thumbnail;
            return thumbnail;
        }

        private void ForgetThumbnail(ThumbnailListBoxItem item)
        {
            Image thumbnail;
            if (thumbnails.TryGetValue(item, out thumbnail))
            {
                thumbnails.Remove(item);
                if (thumbnail != null) thumbnail.Dispose();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Thumbnails are made again at the new width
            foreach (Image thumbnail in thumbnails.Values)
            {
                if (thumbnail != null) thumbnail.Dispose();
            }
            thumbnails.Clear();
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Image thumbnail in thumbnails.Values)
                {
                    if (thumbnail != null) thumbnail.Dispose();
                }
                thumbnails.Clear();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Mouse, drag and drop

        /// <summary>
        /// The position an item dropped at the point would take: the index of the item whose upper half
        /// holds the point, the next index in its lower half, Count below the last item.
        /// </summary>
        private int GetInsertionIndex(Point point)
        {
            if (this.Items.Count == 0) return 0;
            int index = this.IndexFromPoint(point);
            if (index < 0 || index >= this.Items.Count)
            {
                return point.Y < 0 ? this.TopIndex : this.Items.Count;
            }
            Rectangle bounds = this.GetItemRectangle(index);
            return point.Y > bounds.Top + bounds.Height / 2 ? index + 1 : index;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = this.IndexFromPoint(e.Location);
            if (index < 0 || index >= this.Items.Count) index = -1;

            if (e.Button == MouseButtons.Right)
            {
                if (index > -1 && !this.GetSelected(index))
                {
                    if (this.Multiselect) this.ClearSelected();
                    this.SetSelected(index, true);
                }
                base.OnMouseDown(e);
                if (ItemRightClick != null)
                {
                    ItemRightClick(this, new ListClickEventArgs(index, index > -1 ? this[index].Page : null, e));
                }
                return;
            }

            base.OnMouseDown(e);
            mouseDownIndex = index;
            if (e.Button == MouseButtons.Left && index > -1)
            {
                Size dragSize = SystemInformation.DragSize;
                dragBox = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
            }
            else
            {
                dragBox = Rectangle.Empty;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            dragBox = Rectangle.Empty;
            mouseDownIndex = -1;
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (AllowRowReorder && e.Button == MouseButtons.Left && dragBox != Rectangle.Empty && !dragBox.Contains(e.Location) && mouseDownIndex > -1)
            {
                dragBox = Rectangle.Empty;
                if (!this.GetSelected(mouseDownIndex)) this.SetSelected(mouseDownIndex, true);
                int[] draggedIndices = new int[this.SelectedIndices.Count];
                this.SelectedIndices.CopyTo(draggedIndices, 0);
                Array.Sort(draggedIndices);
                currentDragData = new ThumbnailListBoxDragData(draggedIndices.Length, -1, draggedIndices);
                try
                {
                    this.DoDragDrop(currentDragData, DragDropEffects.Move);
                }
                finally
                {
                    currentDragData = null;
                    DrawHoverBar(Point.Empty, false);
                }
                return;
            }

            if (DisplayToolTips && e.Button == MouseButtons.None)
            {
                int index = this.IndexFromPoint(e.Location);
                if (index >= this.Items.Count) index = -1;
                if (index != toolTipIndex)
                {
                    toolTipIndex = index;
                    string text = null;
                    if (index > -1 && ShowToolTip != null)
                    {
                        var args = new ThumnailListBoxItemToolTipEventArgs(index, this[index].Page, e);
                        ShowToolTip(this, args);
                        if (args.SetToolTip) text = args.ToolTip;
                    }
                    toolTip.SetToolTip(this, text);
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            toolTipIndex = -1;
            base.OnMouseLeave(e);
        }

        private bool IsFileDrop(DragEventArgs e)
        {
            return AllowDropFile && e.Data != null && e.Data.GetDataPresent(DataFormats.FileDrop);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            OnDragOver(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            if (currentDragData != null)
            {
                e.Effect = DragDropEffects.Move;
                DrawHoverBar(this.PointToClient(new Point(e.X, e.Y)), true);
            }
            else if (IsFileDrop(e))
            {
                e.Effect = DragDropEffects.Copy;
                DrawHoverBar(this.PointToClient(new Point(e.X, e.Y)), true);
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            DrawHoverBar(Point.Empty, false);
            base.OnDragLeave(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            Point point = this.PointToClient(new Point(e.X, e.Y));
            int dropIndex = GetInsertionIndex(point);
            DrawHoverBar(Point.Empty, false);

            if (currentDragData != null)
            {
                ThumbnailListBoxDragData dragData = currentDragData;
                dragData.indexOfItemUnderMouseToDrop = dropIndex;
                int newFirst = MoveItems(dragData.draggedIndices, dropIndex);
                if (ImageDragDrop != null)
                {
                    ImageDragDrop(this, new DragEventArgs(dragData, e.KeyState, e.X, e.Y, e.AllowedEffect, DragDropEffects.Move));
                }
                this.ClearSelected();
                for (int i = 0; i < dragData.draggedIndices.Length; i++)
                {
                    this.SetSelected(newFirst + i, true);
                }
            }
            else if (IsFileDrop(e))
            {
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null && files.Length > 0 && FileDrop != null)
                {
                    FileDrop(this, new FileDropEventArgs(dropIndex, files));
                }
            }
        }

        /// <summary>
        /// Moves the items at the given positions (in that order) to stand before the item that was at
        /// dropIndex (at the end when dropIndex is Count); returns the new position of the first one.
        /// </summary>
        private int MoveItems(int[] indices, int dropIndex)
        {
            var moved = new List<object>();
            foreach (int index in indices) moved.Add(this.Items[index]);
            int insertAt = dropIndex;
            foreach (int index in indices)
            {
                if (index < dropIndex) insertAt--;
            }
            this.BeginUpdate();
            try
            {
                var sorted = (int[])indices.Clone();
                Array.Sort(sorted);
                for (int i = sorted.Length - 1; i >= 0; i--) this.Items.RemoveAt(sorted[i]);
                for (int i = 0; i < moved.Count; i++) this.Items.Insert(insertAt + i, moved[i]);
            }
            finally
            {
                this.EndUpdate();
            }
            return insertAt;
        }

        #endregion
    }

    /// <summary>
    /// Files dropped on a thumbnail list.
    /// </summary>
    public class FileDropEventArgs : EventArgs
    {
        /// <summary>
        /// The position the files were dropped at (Count: after the last item).
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// The paths of the dropped files and folders.
        /// </summary>
        public string[] DropFiles { get; private set; }

        public FileDropEventArgs(int index, string[] dropFiles)
        {
            Index = index;
            DropFiles = dropFiles;
        }
    }
}
