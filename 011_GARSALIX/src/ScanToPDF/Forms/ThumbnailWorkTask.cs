using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Vallator.Gui.ThumbnailListBox;

namespace ScanToPDF
{
	/// <summary>
	/// An asynchronous WaitCallback task that redraws one thumbnail at a new size from its page
	/// file, after the list was resized.
	/// </summary>
	internal class ThumbnailWorkTask
	{
		private ThumbnailListBox thumbnailListBox;
		private int index;
		private string filePath;
		private Size thumbnailSize;

		internal ThumbnailWorkTask(ThumbnailListBox thumbnailListBox, int index, string filePath, Size thumbnailSize)
		{
			this.thumbnailListBox = thumbnailListBox;
			this.index = index;
			this.filePath = filePath;
			this.thumbnailSize = thumbnailSize;
		}

		/// <summary>
		/// The item is redrawn on the UI thread, if it still shows the same page file by then.
		/// </summary>
		public object DoWork(object state)
		{
			if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath) || thumbnailListBox.IsDisposed)
			{
				return null;
			}
			thumbnailListBox.BeginInvoke((MethodInvoker)delegate
			{
				if (index < thumbnailListBox.Items.Count)
				{
					ThumbnailListBoxItem item = thumbnailListBox[index];
					if (item != null && item.Page != null && item.Page.FilePath == filePath)
					{
						item.Page.ThumbnaillSize = thumbnailSize;
						thumbnailListBox.RefreshItem(index);
					}
				}
			});
			return 1;
		}
	}
}
