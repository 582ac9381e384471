/*
 * Builds toolbar contents and finds or toggles items by name, where a name is the string kept in a
 * button's or hosted control's Tag. AddControlInToolbar reserves room for a control by adding
 * blank push buttons until they span its width, then lays the control over them. Lookups by name
 * try the Buttons collection first and fall back to the Controls collection.
 */
using System;
using System.Windows.Forms;

namespace Vallator.Gui
{
	public class ToolBarHelper
	{
		/// <summary>
		/// A null button is ignored. A negative image index, or a null name, tooltip or text,
		/// leaves that property as it was. The name goes into Tag so GetButton can find the button
		/// later.
		/// </summary>
		public static void AddSimpleToolbarButton(ToolBar toolBar, string Name, ToolBarButton tbButton,
			string text, int imageIndex, ToolBarButtonStyle style,
			string toolTipText, bool buttonEnabled)
		{
			if (tbButton != null)
			{
				tbButton.Enabled = buttonEnabled;
				if (imageIndex >= 0)
				{
					tbButton.ImageIndex = imageIndex;
				}
				if (Name != null)
				{
					tbButton.Tag = Name;
				}
				if (toolTipText != null)
				{
					tbButton.ToolTipText = toolTipText;
				}
				tbButton.Style = style;
				if (text != null)
				{
					tbButton.Text = text;
				}
				toolBar.Buttons.Add(tbButton);
			}
		}

		public static void AddSpeparatorInToolBar(ToolBar toolBar)
		{
			ToolBarButton tbarButton = new ToolBarButton();
			tbarButton.Style = ToolBarButtonStyle.Separator;
			toolBar.Buttons.Add(tbarButton);
		}
		public static void AddControlInToolbar(ToolBar toolBar, Control ctr)
		{
			int leftMargin = 0;
			int topMargin = 0;
			int rightMargin = 0;
			int bottomMargin = 0;

			// Keeps the placeholder buttons on one row, so each new one extends the measured span
			// to the right.
			toolBar.Wrappable = false;

			bool isFirstTimePass = true;

			// Runs at least once; the span is the last button's Right minus the first button's
			// Left plus one. With buttons 23 pixels wide starting at 0, a 60-pixel control needs
			// three: the spans are 24, 47, then 70.
			do
			{
				ToolBarButton tbarButton = new ToolBarButton();
				tbarButton.Style = ToolBarButtonStyle.PushButton;
				toolBar.Buttons.Add(tbarButton);
				if (isFirstTimePass == true)
				{
					leftMargin = tbarButton.Rectangle.Left;
					topMargin = tbarButton.Rectangle.Top;
					isFirstTimePass = false;
				}

				rightMargin = Convert.ToInt32(tbarButton.Rectangle.Right);
				bottomMargin = tbarButton.Rectangle.Bottom;
			}
			while (rightMargin - leftMargin + 1 < ctr.Width);

			// A non-Panel control is wrapped in a new Panel that takes the control's Tag, so
			// GetControl returns the panel and enabling by name acts on the panel; BringToFront
			// draws it over the placeholder buttons.
			if (ctr is Panel == false)
			{
				//if the control is not a Container, place it in panel
				Panel pnl = new Panel();
				pnl.Tag = ctr.Tag;
				toolBar.Controls.Add(pnl);
				pnl.SetBounds(leftMargin, topMargin - 1, rightMargin - leftMargin + 1, bottomMargin - topMargin + 1);
				pnl.BringToFront();
				pnl.Controls.Add(ctr);
				ctr.Dock = DockStyle.Fill;
			}
			else
			{
				toolBar.Controls.Add(ctr);
				ctr.SetBounds(leftMargin, topMargin, rightMargin - leftMargin + 1, bottomMargin - topMargin + 1);
				ctr.BringToFront();
			}
		}

		public static ToolBarButton GetButton(ToolBar toolBar, string buttonName)
		{
			foreach (ToolBarButton tb in toolBar.Buttons)
			{
				// A Tag that is not a string makes the cast throw; a null buttonName matches the
				// first button with no Tag, such as a separator or a placeholder.
				if (((string)tb.Tag) == buttonName)
				{
					return tb;
				}
			}
			return null;
		}

		public static Control GetControl(ToolBar toolBar, string ctrlName)
		{
			foreach (Control ctr in toolBar.Controls)
			{
				if (((string)ctr.Tag) == ctrlName)
				{
					return ctr;
				}
			}
			return null;
		}

		public static void EnableAllToolbarItems(ToolBar toolBar, bool flag)
		{
			foreach (ToolBarButton tb in toolBar.Buttons)
			{
				tb.Enabled = flag;
			}

			foreach (Control ctrl in toolBar.Controls)
			{
				ctrl.Enabled = flag;
			}
		}

		/// <summary>
		/// False is returned both for a disabled item and for a name that matches nothing.
		/// </summary>
		public static bool IsToolbarItemEnabled(ToolBar toolBar, string itemName)
		{
			ToolBarButton b = GetButton(toolBar, itemName);
			if (b != null)
			{
				return b.Enabled;
			}
			else
			{
				Control c = GetControl(toolBar, itemName);
				if (c != null)
				{
					return c.Enabled;
				}
			}
			return false;
		}

		public static void EnableToolbarItem(ToolBar toolBar, string itemName, bool flag)
		{
			ToolBarButton b = GetButton(toolBar, itemName);
			if (b != null)
			{
				b.Enabled = flag;
			}
			else
			{
				Control c = GetControl(toolBar, itemName);
				if (c != null)
				{
					c.Enabled = flag;
				}
			}
		}
	}
}
