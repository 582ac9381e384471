using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Vallator.Core.Localisation;

namespace Vallator.Gui.OptionsDialog
{
	/// <summary>
	/// A page of the Options dialog (a plug-in's settings page). The dialog shows it in a tab named
	/// DisplayName, calls OnInit once before showing it, OnSetActive each time its tab is selected and
	/// OnApply when the user confirms.
	/// </summary>
	public class PropertyPage : UserControl, ILocalisable
	{
		/// <summary>
		/// The name of the page's tab.
		/// </summary>
		[Browsable(false)]
		public virtual string DisplayName
		{
			get { return this.Text; }
		}

		/// <summary>
		/// The page's picture.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image { get; set; }

		/// <summary>
		/// The user may remove (hide) the page.
		/// </summary>
		[Browsable(false)]
		public bool Removable { get; set; }

		/// <summary>
		/// Called once, before the page is first shown; the page fills its controls.
		/// </summary>
		public virtual void OnInit()
		{
		}

		/// <summary>
		/// Called each time the page's tab is selected.
		/// </summary>
		public virtual void OnSetActive()
		{
		}

		/// <summary>
		/// Called when the user confirms the dialog; the page keeps its settings.
		/// </summary>
		public virtual void OnApply()
		{
		}

		/// <summary>
		/// Sets the page's texts from the current language.
		/// </summary>
		public virtual void LoadLanguageDependentResources(ILocaliser localiser)
		{
		}
	}
}
