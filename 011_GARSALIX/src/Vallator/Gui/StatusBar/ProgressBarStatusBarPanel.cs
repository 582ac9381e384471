using System.Windows.Forms;
using System.Drawing;

namespace Vallator.Gui.StatusBar
{
	public class ProgressBarStatusBarPanel : StatusBarPanel
	{
		/// <summary>
		/// The progress bar.
		/// </summary>
		public ProgressBar ProgressBar = null;
  
		// The status bar parent.
		private EnhancedStatusBar parentEnhancedStatusBar = null;
		private bool visible = false;

		public ProgressBarStatusBarPanel(EnhancedStatusBar parentEnhancedStatusBar)
		{
			this.parentEnhancedStatusBar = parentEnhancedStatusBar;
			ProgressBar = new ProgressBar();
			this.parentEnhancedStatusBar.RegisterProgressBar( this, ProgressBar );
			base.Style = StatusBarPanelStyle.OwnerDraw;
			base.BorderStyle = StatusBarPanelBorderStyle.None;
		}

		/// <summary>
		/// Gets or sets value indicating if the progress bar is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				bool ret = visible;
				return ret;
			}
			// Setting this records the flag and resets progress to 0; the next draw shows or
			// hides the bar.
			set
			{
				visible = value;
				ProgressBar.Value = 0;
			}
		}

		/// <summary>
		/// Draws the panel.
		/// </summary>
		/// <param name="sbdievent">The draw item event data.</param>
		public void DrawPanel(StatusBarDrawItemEventArgs sbdievent)
		{
			// The bar is one pixel larger on each side so it covers the panel edges.
			ProgressBar.Bounds = new Rectangle(new Point(sbdievent.Bounds.Location.X - 1, 
				sbdievent.Bounds.Location.Y - 1), 
				new Size(sbdievent.Bounds.Size.Width + 2, sbdievent.Bounds.Size.Height + 2));
			ProgressBar.Visible = visible;
		}
	}
}
