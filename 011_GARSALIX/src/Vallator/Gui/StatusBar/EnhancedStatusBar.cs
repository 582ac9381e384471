using System.Windows.Forms;

namespace Vallator.Gui.StatusBar
{
	public class EnhancedStatusBar : System.Windows.Forms.StatusBar
	{
		public EnhancedStatusBar()
		{
		}
	
		/// <summary>
		/// Registers a progress bar with the status bar.
		/// </summary>
		/// <param name="panel">The panel owning the progress bar.</param>
		/// <param name="progBar">The progress bar to register.</param>
		internal void RegisterProgressBar(ProgressBarStatusBarPanel panel, Control progBar)
		{
			// Hide it.
			progBar.Hide();
			base.Controls.Add( progBar );
		}

		// Raises the DrawItem event.
		protected override void OnDrawItem(StatusBarDrawItemEventArgs sbdievent)
		{
			// Owner-drawn progress panels position their bar; all other panels are drawn as usual.
			if (sbdievent.Panel is ProgressBarStatusBarPanel)
			{
				((ProgressBarStatusBarPanel) sbdievent.Panel).DrawPanel ( sbdievent );
			}
			else
				base.OnDrawItem (sbdievent);
		}
	}
}
