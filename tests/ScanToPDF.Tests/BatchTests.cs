using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ScanToPDF.Core;
using ScanToPDF.Plugin;
using Vallator.Gui.PictureViewer;
using Vallator.Gui.ThumbnailListBox;
using Xunit;

namespace ScanToPDF.Tests
{
    /// <summary>
    /// The batch jobs on a batch of imported pages, with the core made as Program.cs makes
    /// it and its MainFrame attached; the thumbnail list and the viewer are the window's own
    /// controls. Each page is told apart by its width (40, 50, 60, ...).
    /// </summary>
    public class BatchTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "BatchTests_" + Path.GetRandomFileName());
        ScanToPDFCore core;
        MainFrame mf;
        ThumbnailListBox list;
        PictureViewer viewer;

        public BatchTests() { Directory.CreateDirectory(dir); }

        public void Dispose()
        {
            if (mf != null) mf.Dispose();
            if (core != null) core.Dispose();
            Directory.Delete(dir, true);
        }

        // Pictures of the given widths, 60 high, white with a red band along the top, RGB as a
        // scanner's pages.
        string[] Pictures(params int[] widths)
        {
            return widths.Select(w =>
            {
                string path = Path.Combine(dir, "p" + w + ".png");
                using (var bmp = new Bitmap(w, 60, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                        g.FillRectangle(Brushes.Red, 0, 0, w, 10);
                    }
                    bmp.Save(path, ImageFormat.Png);
                }
                return path;
            }).ToArray();
        }

        void Start(params string[] args)
        {
            core = new ScanToPDFCore(ScanToPDFMode.Default, new[] { "/noplugins", "/tmp=" + dir }.Concat(args).ToArray());
            Directory.CreateDirectory(core.ScanToPDFCommonApplicationDataFolder);
            mf = new MainFrame(core, null);
            core.ResourceSuppliers.Add(mf);
            // After MainFrame, which loads the saved preferences: no save after the capture.
            core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = false;
            mf.MailUI = false;
            Assert.True(core.AttachUI(mf, true));
            list = (ThumbnailListBox)mf.Controls.Find("capturedPagesthumbnailList", true)[0];
            viewer = (PictureViewer)mf.Controls.Find("pictureViewer", true)[0];
        }

        void Import(int index, params int[] widths)
        {
            core.ImportFileList(index, Pictures(widths));
            Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
            Application.DoEvents();
        }

        // The widths of the batch's pages, and of the pages its thumbnails show, in order.
        int[] Pages() { return core.CapturedPageCollection.Select(p => p.Bitmap.Width).ToArray(); }
        int[] Thumbnails() { return Enumerable.Range(0, list.Items.Count).Select(i => list[i].Page.Bitmap.Width).ToArray(); }

        void Select(params int[] indices)
        {
            list.ClearSelected();
            foreach (int i in indices) list.SetSelected(i, true);
            Application.DoEvents();
        }

        // Review: the last page captured is the only one selected, and the thumbnail clicked is the
        // page the viewer shows.
        [Fact]
        public void SelectingAThumbnailShowsItsPageInTheViewer()
        {
            Start();
            Import(-1, 40, 50, 60);
            Assert.Equal(new[] { 2 }, list.SelectedIndices.Cast<int>().ToArray());
            Select(1);
            Assert.Same(core.CapturedPageCollection[1].Bitmap, viewer.Image);
        }

        // Rotate with the viewer's button: the page itself turns a quarter clockwise (the red band
        // goes from the top to the right edge), and its thumbnail shows that page.
        [Fact]
        public void RotatingInTheViewerTurnsThePage()
        {
            Start();
            Import(-1, 40, 50, 60);
            Select(1);
            viewer.ButtonClick("tbRotateClockwise");
            Bitmap page = core.CapturedPageCollection[1].Bitmap;
            Assert.Equal(new Size(60, 50), page.Size);
            Assert.Equal(Color.Red.ToArgb(), page.GetPixel(55, 25).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(5, 25).ToArgb());
            Assert.Same(core.CapturedPageCollection[1], list[1].Page);
            viewer.ButtonClick("tbRotateAntiClockwise");
            Assert.Equal(new Size(50, 60), core.CapturedPageCollection[1].Bitmap.Size);
        }

        // Delete: the page leaves the batch and the thumbnail list together.
        [Fact]
        public void DeletingAPageRemovesItAndItsThumbnail()
        {
            Start();
            Import(-1, 40, 50, 60);
            Assert.True(mf.DeletePageFromThumbnailListbox(1));
            Assert.Equal(new[] { 40, 60 }, Pages());
            Assert.Equal(new[] { 40, 60 }, Thumbnails());
        }

        // Reorder: the batch takes the order a drag gives the thumbnails (the first and third page
        // dropped before the last one).
        [Fact]
        public void DraggedPagesMoveInTheBatch()
        {
            Start();
            Import(-1, 40, 50, 60, 70);
            core.CapturedPageCollection.MoveItems(new[] { 0, 2 }, 3);
            Assert.Equal(new[] { 50, 40, 60, 70 }, Pages());
            core.CapturedPageCollection.MoveItems(new[] { 3 }, 0);
            Assert.Equal(new[] { 70, 50, 40, 60 }, Pages());
        }

        // Save selected pages (the context menu's two items): the PDF holds the selected pages; with
        // "keep" the batch stays whole, otherwise the saved pages leave the batch and the list.
        [Fact]
        public void SavingSelectedPagesWritesThemAndKeepsOrRemovesThem()
        {
            string pdf = Path.Combine(dir, "selected.pdf");
            Start("/pdfpath=" + pdf);
            Import(-1, 40, 50, 60, 70);
            foreach (bool keep in new[] { true, false })
            {
                File.Delete(pdf);
                Select(0, 2);
                core.ActiveOutputDocument = mf.GetSelectedPageCollection();
                mf.SavePDFGroupOfPages(true, keep);
                Application.DoEvents();
                Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                Application.DoEvents();
                string images = Run("pdfimages", "-list \"" + pdf + "\"");
                Assert.Contains("   40    60  rgb", images);
                Assert.Contains("   60    60  rgb", images);
                Assert.DoesNotContain("   50    60  rgb", images);
                Assert.Equal(keep ? new[] { 40, 50, 60, 70 } : new[] { 50, 70 }, Pages());
                Assert.Equal(Pages(), Thumbnails());
            }
        }

        // Clear: the confirmation is answered by /silent (its default, Yes); the batch, the list and
        // the viewer are emptied.
        [Fact]
        public void ClearingTheBatchEmptiesItAfterItsConfirmation()
        {
            Start("/silent");
            Import(-1, 40, 50);
            Assert.False(core.AbandonBatchCommand());
            Assert.Empty(core.CapturedPageCollection);
            Assert.Empty(list.Items);
            Assert.Null(viewer.Image);
        }

        // The automatic save (on by default) of a batch that scrolls the shown list, its
        // pages added while the list is not redrawn (eco mode, the default), empties the list
        // without an error in its painting.
        [Fact]
        public void AutomaticSaveOfABatchThatScrollsEmptiesTheList()
        {
            string pdf = Path.Combine(dir, "auto.pdf");
            Start("/pdfpath=" + pdf);
            core.CoreSettings.CapturePreferences.FixedSavedOptions.AutomaticSave = true;
            var errors = new List<Exception>();
            ThreadExceptionEventHandler onError = (s, e) => errors.Add(e.Exception);
            Application.ThreadException += onError;
            try
            {
                mf.Show();
                Import(-1, 40, 50, 60, 70, 80, 90);
            }
            finally { Application.ThreadException -= onError; }
            Assert.Empty(errors);
            Assert.Empty(list.Items);
            Assert.Contains("Pages:           6", Run("pdfinfo", "\"" + pdf + "\""));
        }

        // Save selected that leaves pages in the batch, from the thumbnail menu and as the
        // core's command: the viewer shows a page that stays, not the saved one (its image disposed).
        [Fact]
        public void SavingSelectedPagesLeavesTheViewerOnAPageThatStays()
        {
            string pdf = Path.Combine(dir, "selected.pdf");
            Start("/pdfpath=" + pdf);
            Import(-1, 40, 50, 60, 70, 80);
            foreach (Action save in new Action[] {
                () => { core.ActiveOutputDocument = mf.GetSelectedPageCollection(); mf.SavePDFGroupOfPages(true, false); },
                () => core.QueueCommand(ScanToPDFCommand.SaveSelectedImages) })
            {
                File.Delete(pdf);
                Select(0, 1);
                save();
                Application.DoEvents();
                Assert.True(core.WaitUntilApplicationIsIdleOrTimeOut(30));
                Application.DoEvents();
                Assert.Contains(viewer.Image, core.CapturedPageCollection.Select(p => (Image)p.Bitmap));
            }
            Assert.Equal(new[] { 80 }, Pages());
        }

        // Rotating a page the shown viewer has painted (an RGB page, as a scanner's)
        // shows it turned there (libgdiplus ended the program turning it in place).
        [Fact]
        public void RotatingAPageShownInTheViewerShowsItTurned()
        {
            Start();
            mf.Show();
            Import(-1, 40, 50);
            Select(1);
            viewer.ButtonClick("tbRotateClockwise");
            Application.DoEvents();
            Assert.Same(core.CapturedPageCollection[1].Bitmap, viewer.Image);
            Assert.Equal(new Size(60, 50), viewer.Image.Size);
        }

        static string Run(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
