namespace PdfObjects
{

	/// <summary>
	/// A named entry with a scale factor.
	/// </summary>
	internal struct NamedScale
	{
		/// <summary>
		/// Plain field holder; nothing here checks Scale or keeps Id unique.
		/// </summary>
		public int Id;
		public float Scale;
		public string Name;
	}

	/// <summary>
	/// The kinds of resources held by a resource dictionary.
	/// </summary>
	internal enum ResourceType
	{
		/// <summary>
		/// FindResource picks the list to search from this value; Image maps to the XObject list.
		/// </summary>
		ColorSpace = 0,
		ExtGState = 1,
		Font = 2,
		Image = 3,
		Pattern = 4,
		Property = 5,
		Shading = 6,
	}
}
