using System;

namespace Vallator.Core
{
	/// <summary>
	/// Translates the values of an enumeration to display texts and back. The display strings are
	/// given in the order of the enumeration's values.
	/// </summary>
	public class EnumHelper
	{
		private readonly Type enumType;
		private readonly Array values;
		private readonly string[] displayStrings;

		public EnumHelper(Type enumType, string[] displayStrings)
		{
			this.enumType = enumType;
			this.values = Enum.GetValues(enumType);
			this.displayStrings = displayStrings;
		}

		/// <summary>
		/// The display texts, in the order of the enumeration's values.
		/// </summary>
		public string[] DisplayStrings
		{
			get { return displayStrings; }
		}

		/// <summary>
		/// The enumeration value shown by the given display text; throws when the text is not one of them.
		/// </summary>
		public object GetInternalValueFromDisplayText(string displayText)
		{
			int index = Array.IndexOf(displayStrings, displayText);
			if (index < 0 || index >= values.Length)
				throw new ArgumentException(string.Format("'{0}' is not a display text of {1}", displayText, enumType.Name));
			return values.GetValue(index);
		}

		/// <summary>
		/// The display text of an enumeration value.
		/// </summary>
		public string GetDisplayTextFromInternalValue(object internalValue)
		{
			int index = GetIndexFromInternalValue(internalValue);
			return index > -1 && index < displayStrings.Length ? displayStrings[index] : internalValue.ToString();
		}

		/// <summary>
		/// The position of an enumeration value among the display texts, -1 when it is not there.
		/// </summary>
		public int GetIndexFromInternalValue(object internalValue)
		{
			return Array.IndexOf(values, Enum.ToObject(enumType, internalValue));
		}

		/// <summary>
		/// The enumeration value written as text (its name, names joined by commas, or its number); the
		/// case of the name is ignored.
		/// </summary>
		public static object GetInternalValueFromText(Type enumType, string valueText)
		{
			return Enum.Parse(enumType, valueText.Trim(), true);
		}
	}
}
