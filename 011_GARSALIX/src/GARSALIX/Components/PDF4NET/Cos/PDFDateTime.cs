using System;
using System.Globalization;
using System.Security;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos 
{
	/// <summary>Instances of PDFDateTime class represent PDF <a href="General.htm#COS_objects_table">COS object entities from the PDF specification</a>.
	/// </summary>
	public class PDFDateTime : PDFObject 
	{
		#region Members
		private DateTime m_value; // a date time value
		#endregion

		#region Public Methods
		/// <summary>Creates a new PDFDateTime.</summary>
		public PDFDateTime() :base()
		{
		}

		/// <summary>Creates a new PDFDateTime with the specified value.</summary>
		/// <param name="value">Value of the PDFDateTime</param>
		public PDFDateTime(DateTime value) :base()
		{
			m_value	= value;
		}
		#endregion Public Methods

		#region Public Properties
		/// <summary>Returns/sets the value of the PDFDateTime.</summary>
		public DateTime Value
		{
			get
			{
				return m_value;
			}
			set
			{
				m_value	= value;
			}
		}
		#endregion Public Properties

		#region Internal/private Methods
		internal override void WriteObject(PDFWriterContext context, PDFSecurityManager securityManager, Int64 objID)
		{
			string date		= ToString();
			// The date string is converted to bytes, then encoded for objID at generation 0 before
			// it is escaped.
			byte[] byteData	= GARSALIX.Components.PDF4NET.PDFStringHelper.TextToBytes(date);
			byteData		= GARSALIX.Components.PDF4NET.PDFIO.EncryptData(securityManager, (int)objID, 0, byteData);
			// The bytes are written as a literal string in parentheses; line feed, return, tab,
			// backspace, form feed, backslash and parentheses are escaped with a backslash so
			// encoded bytes cannot end the string early.
			context.DestinationStream.WriteByte(0x28);
			for (int i=0; i < byteData.Length; i++)
			{
				if (byteData[i] == 0x0A)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x6E);
				}
				else if (byteData[i] == 0x0D)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x72);
				}
				else if (byteData[i] == 0x09)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x74);
				}
				else if (byteData[i] == 0x08)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x62);
				}
				else if (byteData[i] == 0x0C)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x66);
				}
				else if (byteData[i] == 0x5C)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x5C);
				}
				else if (byteData[i] == 0x28)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x28);
				}
				else if (byteData[i] == 0x29)
				{
					context.DestinationStream.WriteByte(0x5C);
					context.DestinationStream.WriteByte(0x29);
				}
				else context.DestinationStream.WriteByte(byteData[i]);
			}
			context.DestinationStream.WriteByte(0x29);
		}

        /// <summary>Clones this PDFObject.</summary>
        /// <param name="cloningCache">Cache to use for preventing infinite cyclic references</param>
        /// <returns>Returns the clone</returns>
        protected internal override PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            // Only the date value is copied; the cache is not needed because the object holds no
            // references.
            return new PDFDateTime() { Value = this.Value };
        }

        /// <summary>Returns true if given object is a logical match with this object.</summary>
        /// <param name="objectToMatch">Object to match.</param>
        /// <returns>true when logical match.</returns>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFDateTime other = objectToMatch as PDFDateTime;
            if (other == null) return false;

            // DateTime equality compares ticks only, not Kind.
            return other.Value == Value;
        }
		#endregion Internal/private Methods

		#region Public Methods
		/// <summary>Returns string representation for date and time of PDFDateTime.</summary>
		/// <returns>A string representation of a PDFDateTime.</returns>
		public override string ToString() 
		{
			// D:199812231952-08'00'
			string sRes = "D:" + m_value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);

			// The offset comes from the machine's local time zone at this date, whatever the
			// value's Kind. For example, UTC−8 gives "-08'00'".
			TimeSpan localToUTC = TimeZone.CurrentTimeZone.GetUtcOffset(m_value);
			
			string sign = localToUTC.Ticks < 0 ? "-" : "+";

			// The hours and minutes parts are both negative for western zones, so their absolute
			// values are used and the sign is kept apart. A zero offset prints "+00'00'".
			int hours = localToUTC.Hours < 0 ? -localToUTC.Hours : localToUTC.Hours;
			int minutes = localToUTC.Minutes < 0 ? -localToUTC.Minutes : localToUTC.Minutes;

			sRes += sign + hours.ToString("00",CultureInfo.InvariantCulture) + "'" + minutes.ToString("00",CultureInfo.InvariantCulture) + "'";

			return sRes;
		}
		#endregion Public Methods

		#region Protected Methods

		internal override PDFObject CopyObject()
		{
			return new PDFDateTime(m_value);
		}
		#endregion Protected Methods
	}
}
