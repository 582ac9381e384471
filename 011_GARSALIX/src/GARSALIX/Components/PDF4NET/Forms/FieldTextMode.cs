namespace GARSALIX.Components.PDF4NET.Forms 
{
	#region FieldTextMode
	/// <summary> 
	/// This enumeration specifies the types of the editable text fields 
	/// Names are self explanatory
	/// </summary>
	public enum FieldTextMode
	{
		/// <summary>
		/// The numeric values are given explicitly, so existing values must keep their numbers if
		/// members are added.
		/// </summary>
		SingleLine = 0,
		MultiLine = 1,
		Password = 2,
	}
	#endregion
}
