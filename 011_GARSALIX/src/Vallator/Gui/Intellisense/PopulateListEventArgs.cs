/*
 * Event data for filling a keyword popup list for TopicalWord. Handlers add strings to Items,
 * which starts as an empty list, and may set Cancel or Sorted. HasItems is false when Items is
 * null or empty, so a handler may also replace Items with null.
 */
using System;
using System.Collections.Generic;

namespace Vallator.Gui.Intellisense
{
	/// <summary>
	/// event argumnet of keyword list popup
	/// </summary>
	public class PopulateListEventArgs : EventArgs
	{
		#region properties

		public bool Cancel { get; set; }

		public string TopicalWord { get; private set; }

		public List<string> Items { get; set; }

		public bool Sorted { get; set; }

		public bool HasItems
		{
			get
			{
				return this.Items != null && (this.Items.Count > 0);
			}
		}

		#endregion

		#region constructor

		public PopulateListEventArgs(string topicalWord)
		{
			this.Cancel = false;
			this.TopicalWord = topicalWord;
			this.Items = new List<string>();
			this.Sorted = false;
		}

		#endregion
	}
}
