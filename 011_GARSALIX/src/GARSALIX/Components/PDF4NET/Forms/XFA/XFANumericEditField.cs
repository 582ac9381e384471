/*
 * A numeric form field that keeps its value as a boxed built-in numeric type in the inherited
 * internalValue. FloatValue, IntValue and DecimalValue read that value back as double, int or
 * decimal. All three setters pass through SetInternalValue, which ignores writes on ReadOnly or
 * Protected fields, rejects non-numeric types, stores the value and then calls UpdateXmlNode and
 * SynchronizeAcroFormField. GetCanonicalValue writes the stored value as invariant-culture text,
 * and SetCanonicalValue parses such text back according to valueType. GetFormattedValue turns the
 * picture clause into a .NET custom numeric format for display.
 */
using System;
using System.Globalization;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFANumericEditField: XFAField
    {
        /// <summary>
        /// A new field is Float-typed with an empty picture, so display falls back to the default
        /// format.
        /// </summary>
        internal XFANumericEditField()
        {
            this.valueType = XFAContentType.Float;
            this.picture = "";
        }

        /// <summary>
        /// Null, or any type not tested here, reads as 0.0. Each branch unboxes to the exact stored
        /// type, because unboxing to a different numeric type throws InvalidCastException, and then
        /// widens to double. A long beyond 2^53 therefore loses its low digits.
        /// </summary>
        public double FloatValue
        {
            get
            {
                if (this.internalValue == null)
                {
                    return 0.0;
                }
                if (this.internalValue is byte)
                {
                    return (byte)this.internalValue;
                }
                else if (this.internalValue is decimal)
                {
                    // A decimal with more significant digits than a double holds is rounded to the
                    // nearest double.
                    return Convert.ToDouble((decimal)this.internalValue);
                }
                else if (this.internalValue is double)
                {
                    return (double)this.internalValue;
                }
                else if (this.internalValue is float)
                {
                    return (float)this.internalValue;
                }
                else if (this.internalValue is int)
                {
                    return (int)this.internalValue;
                }
                else if (this.internalValue is long)
                {
                    return (long)this.internalValue;
                }
                else if (this.internalValue is sbyte)
                {
                    return (sbyte)this.internalValue;
                }
                else if (this.internalValue is short)
                {
                    return (short)this.internalValue;
                }
                else if (this.internalValue is uint)
                {
                    return (uint)this.internalValue;
                }
                else if (this.internalValue is ushort)
                {
                    return (ushort)this.internalValue;
                }
                else if (this.internalValue is ulong)
                {
                    return (ulong)this.internalValue;
                }
                else if (this.internalValue is Int16)
                {
                    return Convert.ToDouble((Int16)this.internalValue);
                }
                else if (this.internalValue is Int32)
                {
                    return Convert.ToDouble((Int32)this.internalValue);
                }
                else if (this.internalValue is Int64)
                {
                    return Convert.ToDouble((Int64)this.internalValue);
                }
                else if (this.internalValue is Single)
                {
                    return Convert.ToDouble((Single)this.internalValue);
                }
                else if (this.internalValue is Double)
                {
                    return Convert.ToDouble((Double)this.internalValue);
                }
                else if (this.internalValue is Byte)
                {
                    return Convert.ToDouble((Byte)this.internalValue);
                }
                else if (this.internalValue is Decimal)
                {
                    return Convert.ToDouble((Decimal)this.internalValue);
                }
                else if (this.internalValue is SByte)
                {
                    return Convert.ToDouble((SByte)this.internalValue);
                }
                else if (this.internalValue is UInt16)
                {
                    return Convert.ToDouble((UInt16)this.internalValue);
                }
                else if (this.internalValue is UInt32)
                {
                    return Convert.ToDouble((UInt32)this.internalValue);
                }
                else if (this.internalValue is UInt64)
                {
                    return Convert.ToDouble((Int64)this.internalValue);
                }
                return 0.0;
            }
            set
            {
                // Stores a boxed double, which GetCanonicalValue later writes with at most six
                // decimals.
                this.SetInternalValue(value);
            }
        }

        /// <summary>
        /// Null, or any untested type, reads as 0. Floating values are cast, which truncates toward
        /// zero (3.9 gives 3, -3.9 gives -3). Decimal goes through Convert.ToInt32 instead, which
        /// rounds half to even (2.5 gives 2, 3.5 gives 4).
        /// </summary>
        public int IntValue
        {
            get
            {
                if (this.internalValue == null)
                {
                    return 0;
                }
                if (this.internalValue is byte)
                {
                    return (byte)this.internalValue;
                }
                else if (this.internalValue is decimal)
                {
                    return Convert.ToInt32((decimal)this.internalValue);
                }
                else if (this.internalValue is double)
                {
                    return (int)(double)this.internalValue;
                }
                else if (this.internalValue is float)
                {
                    return (int)(float)this.internalValue;
                }
                else if (this.internalValue is int)
                {
                    return (int)this.internalValue;
                }
                else if (this.internalValue is long)
                {
                    // In an unchecked context this keeps the low 32 bits instead of throwing; for
                    // example 4294967297 becomes 1. The uint and ulong casts below behave the same
                    // way.
                    return (int)((long)this.internalValue);
                }
                else if (this.internalValue is sbyte)
                {
                    return (sbyte)this.internalValue;
                }
                else if (this.internalValue is short)
                {
                    return (short)this.internalValue;
                }
                else if (this.internalValue is uint)
                {
                    return (int)(uint)this.internalValue;
                }
                else if (this.internalValue is ushort)
                {
                    return (ushort)this.internalValue;
                }
                else if (this.internalValue is ulong)
                {
                    return (int)(ulong)this.internalValue;
                }
                else if (this.internalValue is Int16)
                {
                    return Convert.ToInt32((Int16)this.internalValue);
                }
                else if (this.internalValue is Int32)
                {
                    return Convert.ToInt32((Int32)this.internalValue);
                }
                else if (this.internalValue is Int64)
                {
                    return Convert.ToInt32((Int64)this.internalValue);
                }
                else if (this.internalValue is Single)
                {
                    return Convert.ToInt32((Single)this.internalValue);
                }
                else if (this.internalValue is Double)
                {
                    return Convert.ToInt32((Double)this.internalValue);
                }
                else if (this.internalValue is Byte)
                {
                    return Convert.ToInt32((Byte)this.internalValue);
                }
                else if (this.internalValue is Decimal)
                {
                    return Convert.ToInt32((Decimal)this.internalValue);
                }
                else if (this.internalValue is SByte)
                {
                    return Convert.ToInt32((SByte)this.internalValue);
                }
                else if (this.internalValue is UInt16)
                {
                    return Convert.ToInt32((UInt16)this.internalValue);
                }
                else if (this.internalValue is UInt32)
                {
                    return Convert.ToInt32((UInt32)this.internalValue);
                }
                else if (this.internalValue is UInt64)
                {
                    return Convert.ToInt32((Int64)this.internalValue);
                }
                return 0;
            }
            set
            {
                // Stores a boxed int, which GetCanonicalValue writes without a decimal point.
                this.SetInternalValue(value);
            }
        }

        /// <summary>
        /// Null, or any untested type, reads as 0. Convert.ToDecimal throws OverflowException for
        /// NaN or for a double or float outside decimal's range. It keeps at most 15 significant
        /// digits from a double and 7 from a float.
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                if (this.internalValue == null)
                {
                    return 0;
                }
                if (this.internalValue is byte)
                {
                    return Convert.ToDecimal((byte)this.internalValue);
                }
                else if (this.internalValue is decimal)
                {
                    return Convert.ToDecimal((decimal)this.internalValue);
                }
                else if (this.internalValue is double)
                {
                    // The object overload converts through IConvertible, which gives the same
                    // result as the double overload.
                    return Convert.ToDecimal(this.internalValue);
                }
                else if (this.internalValue is float)
                {
                    return Convert.ToDecimal((float)this.internalValue);
                }
                else if (this.internalValue is int)
                {
                    return Convert.ToDecimal((int)this.internalValue);
                }
                else if (this.internalValue is long)
                {
                    return Convert.ToDecimal((long)this.internalValue);
                }
                else if (this.internalValue is sbyte)
                {
                    return Convert.ToDecimal((sbyte)this.internalValue);
                }
                else if (this.internalValue is short)
                {
                    return Convert.ToDecimal((short)this.internalValue);
                }
                else if (this.internalValue is uint)
                {
                    return Convert.ToDecimal((uint)this.internalValue);
                }
                else if (this.internalValue is ushort)
                {
                    return Convert.ToDecimal((ushort)this.internalValue);
                }
                else if (this.internalValue is ulong)
                {
                    return Convert.ToDecimal((ulong)this.internalValue);
                }

                else if (this.internalValue is Int16)
                {
                    return Convert.ToDecimal((Int16)this.internalValue);
                }
                else if (this.internalValue is Int32)
                {
                    return Convert.ToDecimal((Int32)this.internalValue);
                }
                else if (this.internalValue is Int64)
                {
                    return Convert.ToDecimal((Int64)this.internalValue);
                }
                else if (this.internalValue is Single)
                {
                    return Convert.ToDecimal((Single)this.internalValue);
                }
                else if (this.internalValue is Double)
                {
                    return Convert.ToDecimal((Double)this.internalValue);
                }
                else if (this.internalValue is Byte)
                {
                    return Convert.ToDecimal((Byte)this.internalValue);
                }
                else if (this.internalValue is Decimal)
                {
                    return Convert.ToDecimal((Decimal)this.internalValue);
                }
                else if (this.internalValue is SByte)
                {
                    return Convert.ToDecimal((SByte)this.internalValue);
                }
                else if (this.internalValue is UInt16)
                {
                    return Convert.ToDecimal((UInt16)this.internalValue);
                }
                else if (this.internalValue is UInt32)
                {
                    return Convert.ToDecimal((UInt32)this.internalValue);
                }
                else if (this.internalValue is UInt64)
                {
                    return Convert.ToDecimal((Int64)this.internalValue);
                }
                return 0;
            }
            set
            {
                this.SetInternalValue(value);
            }
        }

        /// <summary>
        /// Writes to a ReadOnly or Protected field are dropped without error, so the three value
        /// setters and SetCanonicalValue do nothing on such fields.
        /// </summary>
        protected override void SetInternalValue(object internalValue)
        {
            if (this.access == XFAContentAccess.ReadOnly || 
                this.access == XFAContentAccess.Protected)
            {
                return;
            }

            // Null and each built-in numeric type are stored as given, and the stored type later
            // decides how GetCanonicalValue formats the value. Strings and other objects reach the
            // ArgumentException.
            if (internalValue is byte ||
                internalValue is decimal ||
                internalValue is double ||
                internalValue is float ||
                internalValue is int ||
                internalValue is long ||
                internalValue is sbyte ||
                internalValue is short ||
                internalValue is uint ||
                internalValue is ulong ||
                internalValue is ushort ||
                internalValue is Single ||
                internalValue is Double ||
                internalValue is Byte ||
                internalValue is Decimal ||
                internalValue is Int16 ||
                internalValue is Int32 ||
                internalValue is Int64 ||
                internalValue is SByte ||
                internalValue is UInt16 ||
                internalValue is UInt32 ||
                internalValue is UInt64 ||
                internalValue == null)
            {
                // The value is assigned before UpdateXmlNode and SynchronizeAcroFormField are
                // called, so any read of internalValue inside them sees the new value.
                this.internalValue = internalValue;
                this.UpdateXmlNode();
                this.SynchronizeAcroFormField();
                return;
            }
            throw new System.ArgumentException("The field accepts only int, double and decimal values.", "Value");
        }

        /// <summary>
        /// Maps the picture onto a .NET custom numeric format and applies it to DecimalValue, using
        /// the culture named by PrevailingLocale. With no picture, "###0.######" shows up to six
        /// decimals without grouping; for example 1234.5 gives "1234.5". Any exception, such as an
        /// unknown locale name or a value outside decimal's range, falls back to the base
        /// formatting.
        /// </summary>
        protected internal override string GetFormattedValue()
        {
            try
            {
                CultureInfo culture = new CultureInfo(this.PrevailingLocale);
                string picture = "###0.######";
                if (this.picture.Length > 0)
                {
                    // Uppercasing first lets lower-case picture letters match the replacements
                    // below. For example "zz9.99" becomes "##0.00", so 5.1 shows "5.10" and
                    // 123.456 shows "123.46".
                    picture = this.picture.ToUpper();
                    picture = picture.Replace("Z", "#"); // ignore blanks at the beginning of the value
                    picture = picture.Replace("8", "#"); // ignore blanks at the beginning of the value
                    picture = picture.Replace("9", "0"); // the whole value must be filled
                    picture = picture.Replace("S", ""); // ignore +/- sign
                    picture = picture.Replace("V", "."); // decimal point
                    if (picture.IndexOf("$") != -1)
                    {
                        // A doubled "$" is collapsed first so that the symbol appears only once.
                        // With a culture whose symbol is "€", "$$9.99" ends up as "€0.00".
                        picture = picture.Replace("$$", "$");
                        picture = picture.Replace("$", culture.NumberFormat.CurrencySymbol); // Locale-specific currency symbol 
                    }
                }
                // Reading through DecimalValue converts a stored double to decimal first, keeping
                // at most 15 significant digits before the format is applied.
                decimal number = this.DecimalValue;
                // In a .NET custom format, '#' prints a digit only when it is significant and '0'
                // always prints one, which is why Z and 8 map to '#' and 9 maps to '0'.
                return number.ToString(picture, culture);
            }
            catch
            {
                return base.GetFormattedValue();
            }
        }

        /// <summary>
        /// Writes the data-side text in invariant culture. Floating and decimal values use
        /// "###0.######": up to six decimals, with no trailing zeros and no grouping, so decimal
        /// 2.50 gives "2.5" and 1/3 gives "0.333333". A float is widened to double first, and the
        /// rounding hides the widening error, so 0.1f gives "0.1". Null, or an unlisted type, gives
        /// an empty string.
        /// </summary>
        protected internal override string GetCanonicalValue()
        {
            if (this.internalValue is float ||
                this.internalValue is double ||
                this.internalValue is Single ||
                this.internalValue is Double)
            {
                return this.FloatValue.ToString("###0.######", CultureInfo.InvariantCulture);
            }
            else if (this.internalValue is decimal ||
                this.internalValue is Decimal)
            {
                return this.DecimalValue.ToString("###0.######", CultureInfo.InvariantCulture);
            }
            else if (this.internalValue is byte ||
                this.internalValue is int ||
                this.internalValue is long ||
                this.internalValue is sbyte ||
                this.internalValue is short ||
                this.internalValue is uint ||
                this.internalValue is ulong ||
                this.internalValue is ushort ||
                this.internalValue is Byte ||
                this.internalValue is Int16 ||
                this.internalValue is Int32 ||
                this.internalValue is Int64 ||
                this.internalValue is SByte ||
                this.internalValue is UInt16 ||
                this.internalValue is UInt32 ||
                this.internalValue is UInt64)
            {
                // Integral types are formatted from the stored value in its own type.
                return Convert.ToString(this.internalValue, CultureInfo.InvariantCulture);
            }
            return "";
        }

        /// <summary>
        /// valueType decides the parser: Integer uses int.TryParse, Float uses double.TryParse and
        /// Decimal uses decimal.TryParse, all in invariant culture. Text that fails to parse leaves
        /// the current value untouched, as does any other valueType. An exception raised during
        /// assignment is caught, and Value is then set to null.
        /// </summary>
        protected internal override void SetCanonicalValue(string canonicalValue)
        {
            try
            {
                if (this.valueType == XFAContentType.Integer)
                {
                    int number = 0;
                    // NumberStyles.Integer allows only surrounding spaces and a leading sign, so
                    // "12.0" or "1,000" fails and the old value is kept.
                    if (int.TryParse(canonicalValue,
                        System.Globalization.NumberStyles.Integer,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out number))
                    {
                        // Goes through the IntValue setter, so the stored value becomes a boxed
                        // int whatever its previous type.
                        this.IntValue = number;
                    }
                }

                if (this.valueType == XFAContentType.Float)
                {
                    double number = 0;
                    // NumberStyles.Float allows a decimal point and an exponent but no group
                    // separators; for example "1.5e3" gives 1500.
                    if (double.TryParse(canonicalValue,
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out number))
                    {
                        this.FloatValue = number;
                    }
                }

                if (this.valueType == XFAContentType.Decimal)
                {
                    decimal number = 0;
                    // NumberStyles.Number allows group separators but no exponent, so "1,234.5"
                    // gives 1234.5 while "1e3" fails.
                    if (decimal.TryParse(canonicalValue,
                        System.Globalization.NumberStyles.Number,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out number))
                    {
                        this.DecimalValue = number;
                    }
                }
            }
            catch
            {
                this.Value = null;
            }
        }
    }
}
