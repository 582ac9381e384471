/*
 * Holds a date, time, or date-and-time field value as a DateTime, and the field's value type
 * decides which part is kept and how it is written. SetInternalValue normalizes incoming values,
 * GetCanonicalValue writes fixed invariant formats for storage, GetFormattedValue writes
 * culture-specific formats for display, and SetCanonicalValue parses stored text back through
 * Value.
 */
using System;
using System.Globalization;


namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// Represents a XFA date and time field.
	/// </summary>
	public class XFADateTimeEditField : XFAField
	{
		/// <summary>
		/// Gets or sets the field value as date.
		/// </summary>
		public DateTime DateTimeValue
		{
			get {
				// An empty field reads as DateTime.MinValue.
				if (GetInternalValue() == null)
					return DateTime.MinValue;
				return (DateTime)GetInternalValue();
			}
			set {
				SetInternalValue(value);
			}
		}

		protected override void SetInternalValue(object internalValue)
		{
			if (access == XFAContentAccess.ReadOnly || access == XFAContentAccess.Protected)
				return;

			if ( internalValue == null )
			{
				this.internalValue = internalValue;
			}
			else if ( internalValue is DateTime )
			{
				DateTime dtValue = (DateTime)internalValue;
				// A Date keeps only the calendar day; a Time keeps only the time of day, placed on
				// DateTime.MinValue, so 14:30:00 on any day is stored as 14:30:00 on that minimum
				// date.
				if ( valueType == XFAContentType.Date )
					dtValue = dtValue.Date;
				if ( valueType == XFAContentType.Time )
				{
					DateTime noon = DateTime.MinValue;
					dtValue = noon + dtValue.TimeOfDay;
				}
				this.internalValue = dtValue; 
				UpdateXmlNode();
				SynchronizeAcroFormField();
			}
			else 
			{
				throw new ArgumentException("The field accepts only datetime values.", "Value");
			}
		}

		protected internal override string GetFormattedValue()
		{
			try
			{

				// Any failure here, such as a locale name the runtime does not recognize, lands in
				// the catch and uses the base formatting.
				CultureInfo ci = new CultureInfo(PrevailingLocale);
				if ( internalValue != null )
				{
					if ( valueType == XFAContentType.Date )
					{
						DateTime dt = DateTimeValue;
						return dt.ToString(ci.DateTimeFormat.ShortDatePattern);
					}
					if ( valueType == XFAContentType.DateTime )
					{
						DateTime dt = DateTimeValue;
						return dt.ToString(ci.DateTimeFormat.SortableDateTimePattern);
					}
					if ( valueType == XFAContentType.Time )
					{
						return DateTimeValue.ToString(ci.DateTimeFormat.ShortTimePattern);
					}
				}
				return "";
			}
			catch
			{
				return base.GetFormattedValue();
			}
		}

		protected internal override string GetCanonicalValue()
		{
			// Invariant-culture patterns keep the stored text independent of the user's culture;
			// for example, a time of 9:05:07 becomes "09:05:07".
			if ( internalValue != null )
			{
				if ( valueType == XFAContentType.Date )
				{
					DateTime dt = DateTimeValue;
					return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				}
				if ( valueType == XFAContentType.DateTime )
				{
					DateTime dt = DateTimeValue;
					return dt.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
				}
				if ( valueType == XFAContentType.Time )
				{
					return DateTimeValue.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
				}
			}
			return "";
		}

		protected internal override void SetCanonicalValue(string canonicalValue)
		{
			DateTime dt = DateTime.MinValue;
			if ( valueType == XFAContentType.Date )
				dt = XFAHelper.ParseDate(canonicalValue);
			if ( valueType == XFAContentType.Time )
				dt = XFAHelper.ParseTime(canonicalValue);
			if ( valueType == XFAContentType.DateTime )
				dt = XFAHelper.ParseDateTime(canonicalValue);

			// A DateTime.MinValue result from the parsers is taken as no value, so the field is
			// cleared.
			if ( dt != DateTime.MinValue )
				Value = dt;
			else
				Value = null;
		}

		internal XFADateTimeEditField()
		{
			// DateTime is the default type; the parser replaces it from the value element's
			// content type.
			valueType = XFAContentType.DateTime;
		}
	}
}
