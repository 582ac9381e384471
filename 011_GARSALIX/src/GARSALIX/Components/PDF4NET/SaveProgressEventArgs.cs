using System;

namespace GARSALIX.Components.PDF4NET
{
	/// <summary>
	/// Provides data about the progress of a save operation.
	/// </summary>
	public class SaveProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the value exactly as passed in; nothing here limits its range or scale.
		/// </summary>
		float _progress;

		/// <summary>
		/// Initializes a new instance of the SaveProgressEventArgs object.
		/// </summary>
		/// <param name="progress">Save progress.</param>
		public SaveProgressEventArgs(float progress)
		{
			// Stored once, so a handler cannot change the progress that other handlers see.
			_progress = progress;
		}

		/// <summary>
		/// Gets the save progress.
		/// </summary>
		public float Progress
		{
			get
			{
				return _progress;
			}
		}
	}
}
