using System;
using System.Drawing;
using System.Windows.Forms;

namespace Vallator.Gui
{
	/// <summary>
	/// Panel above the thumbnail list where plug-ins put their controls, stacked top to bottom.
	/// Its height follows what it holds: MeasuredHeight is the height its visible controls need.
	/// </summary>
	public class ClientAreaPanel : Panel
	{
		public ClientAreaPanel()
		{
			Height = 0;
		}

		/// <summary>
		/// The height the visible controls take, from the top to the bottom of the lowest one.
		/// </summary>
		public int MeasuredHeight { get; private set; }

		/// <summary>
		/// Adds controls below the ones already there, each as wide as the panel.
		/// </summary>
		public void AddClientControls(params Control[] controls)
		{
			foreach (Control control in controls)
			{
				control.Location = new Point(0, MeasureHeight());
				control.Width = Width;
				control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				Controls.Add(control);
			}
			RecalulateSize();
		}

		/// <summary>
		/// Measures the visible controls again and takes their height.
		/// </summary>
		public void RecalulateSize()
		{
			MeasuredHeight = MeasureHeight();
			Height = MeasuredHeight;
		}

		private int MeasureHeight()
		{
			int bottom = 0;
			foreach (Control control in Controls)
			{
				if (control.Visible)
				{
					bottom = Math.Max(bottom, control.Bottom);
				}
			}
			return bottom;
		}
	}
}
