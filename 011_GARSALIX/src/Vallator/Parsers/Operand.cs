/*
 * Holds one value in an expression, together with the arithmetic, comparison and logical
 * operations that the operator classes dispatch to. Text constants are parsed into bool, long,
 * decimal or float values, and literal placeholders matching the "_€_" pattern are kept as names.
 * The value type is inferred lazily from the runtime value and cached until Value is set again.
 * Mixed numeric operations go through decimal, and Minus, Multiply and Divide turn whole-number
 * results back into long. Type mismatches raise ExpressionParserException with the operation name.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Vallator.Parsers
{
	public class Operand
	{
		/// <summary>
		/// Matches the placeholder names built by GetLiteralId with 1 to 4 digits, for example
		/// "_€_12".
		/// </summary>
		private const string STR_LiteralRegex = @"^_€_[0-9]{1,4}$";

		public string Name { get; private set; }

        public OperandType OperandType { get; private set; }

        private object _Value;
		/// <summary>
		/// The setter stores int as long so integer arithmetic can unbox to long, and it resets the
		/// cached type so ValueType is inferred again.
		/// </summary>
		public object Value 
		{ 
			get { return _Value; }
			set 
			{ 
				if ((value is int)) 
				{
					_Value = Convert.ToInt64(value);
				}
				else
				{
					_Value = value;
				}
				_ValueType = ValueType.Unknown; 
			}
		}
		
		private ValueType _ValueType;

		public Operand() : this("_R_")
		{
		}                                                          
		
		public Operand(string szVarName)
		{
			Name = szVarName;
            OperandType = OperandType.Constant; 
			_ValueType = ValueType.Unknown;
		}
		
		/// <summary>
		/// When parseAsConstant is true the text is parsed as a constant. Text that does not parse becomes a
		/// Variable with a null value.
		/// </summary>
		public Operand(string szVarName, bool parseAsConstant) : this(szVarName)
		{
			if (parseAsConstant)
			{
				ParseStringValue(szVarName);
			}
		}
		
		/// <summary>
		/// This writes _Value directly, which skips the int-to-long step and keeps the given type
		/// instead of inferring one.
		/// </summary>
		public Operand(object val, ValueType valType) : this("_P_")
		{
			_Value = val;
			_ValueType = valType;
		}

		public override string ToString()
		{
            if (HasValue) 
            {
                return Name + "=" + Value.ToString();
            }
            else
            {
                return Name + "= null";
            } 
        }

		public bool HasValue
		{
			get{return Value != null;}
		}
		
		/// <summary>
		/// Values of other types, such as a Type object, stay Unknown. A null value is cached as
		/// Null.
		/// </summary>
		public ValueType ValueType
		{
			get
			{
				if (_ValueType == ValueType.Unknown)
				{
					if (!HasValue)
					{
						_ValueType = ValueType.Null;
					}
					else if (_Value is Boolean)
					{
						_ValueType = ValueType.Boolean;
					}
					else if (_Value is int || _Value is long)
					{
						_ValueType = ValueType.Integer;
					}
					else if (_Value is decimal || _Value is float || _Value is double)
					{
						_ValueType = ValueType.Decimal;
					}
					else if (_Value is string)
					{
						_ValueType = ValueType.String;
					}
					else if (_Value is DateTime)
					{
						_ValueType = ValueType.Date;
					}
				}
				return _ValueType;
			}
		}
		
		public bool IsNumber
		{
			get{return ValueType == ValueType.Integer || ValueType == ValueType.Decimal;}
		}
		
		/// <summary>
		/// The order of the tries decides the type. "42" becomes long before the decimal test,
		/// "1.5" becomes decimal through the invariant culture, and "&amp;1F" becomes 31 through
		/// the hex branch. "null" in any case gives a null Constant. Text that nothing can parse
		/// becomes a Variable with a null value.
		/// </summary>
		private void ParseStringValue(string szValue)
		{
            OperandType = OperandType.Constant;
            if (IsLiteralString(szValue))
			{
				Name = szValue;
                OperandType = OperandType.Literal;
				return;
			}
			
			if (String.Compare(szValue, "null", true) == 0)
			{
				Value = null;
				return;
			}
			if (bool.TryParse(szValue, out bool flag))
			{
				Value = flag;
				return;
			}
			if (long.TryParse(szValue, out long l))
			{
				Value = l;
				return;
			}
			// The pattern is not anchored, and Substring(1) drops the first character. Text that
			// does not start with "&" therefore fails the hex parse and falls through to the later
			// tries.
			if (System.Text.RegularExpressions.Regex.IsMatch(szValue, "&[0-9A-F]{2}")) 
			{
				if (int.TryParse(szValue.Substring(1), NumberStyles.HexNumber,
				                 CultureInfo.InvariantCulture, out int hexLt)) 
				{
					Value = (long) hexLt;
					return;   
				}
			}
			if (decimal.TryParse(szValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal decimalValue))
			{
				Value = decimalValue;
				return;
			}
			if (float.TryParse(szValue, out float floatValue))
			{
				Value = floatValue;
				return;
			}
			if (double.TryParse(szValue, out double doubleValue))
			{
				Value = Convert.ToSingle(doubleValue);
				return;
			}
			Value = null;
            OperandType = OperandType.Variable; 
		}
		
		/// <summary>
		/// One null value gives false and two null values give true. Otherwise ComparisonResult
		/// must succeed or this throws, so 2L equals 2.0m but "2" compared with 2L throws.
		/// </summary>
		public Operand EqualTo(Operand rhs)
		{
			Operand ret = new Operand();
			if (Value == null || rhs.Value == null)
			{
				ret.Value = (Value == null && rhs.Value == null);
			}
			else
			{
				int comparison;
				if (!ComparisonResult(this, rhs, out comparison))
				{
					throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
					                                    {
					                                    	"EqualTo",
					                                    });
				}
				ret.Value = (comparison == 0);
			}
			return ret;
		}
		
		public Operand NotEqualTo(Operand rhs)
		{
			Operand ret = new Operand();
			if (Value == null || rhs.Value == null)
			{
				ret.Value = (Value != null || rhs.Value != null);
			}
			else
			{
				int comparison;
				if (!ComparisonResult(this, rhs, out comparison))
				{
					throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
					                                    {
					                                    	"NotEqualTo",
					                                    });
				}
				ret.Value = (comparison != 0);
			}
			return ret;
		}
		
		/// <summary>
		/// There is no null handling here. A null value is not IComparable, so the comparison fails
		/// and this throws.
		/// </summary>
		public Operand LessThan(Operand rhs)
		{
			Operand ret = new Operand();
			if (!ComparisonResult(this, rhs, out int i))
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"LessThan",
				                                    });
			}
			ret.Value = (i < 0);
			return ret;
		}
		
		public Operand LessThanOrEqualTo(Operand rhs)
		{
			Operand ret = new Operand();
			if (!ComparisonResult(this, rhs, out int i))
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"LessThanOrEqualTo",
				                                    });
			}
			ret.Value = (i <= 0);
			return ret;
		}
		
		public Operand GreaterThan(Operand rhs)
		{
			Operand ret = new Operand();
			if (!ComparisonResult(this, rhs, out int i))
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"GreaterThan",
				                                    });
			}
			ret.Value = (i > 0);
			return ret;
		}
		
		public Operand GreaterThanOrEqualTo(Operand rhs)
		{
			Operand ret = new Operand();
			if (!ComparisonResult(this, rhs, out int i))
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"GreaterThanOrEqualTo",
				                                    });
			}
			ret.Value = (i >= 0);
			return ret;
		}
		
		/// <summary>
		/// Values of the same runtime type use their own CompareTo. Numbers of different types,
		/// such as long against decimal, are compared as decimals. Any other pairing returns false.
		/// </summary>
		private bool ComparisonResult(Operand op1, Operand op2, out int result)
		{
			result = 0;
			object value = op1.Value;
			if (value is IComparable)
			{
				object value2 = op2.Value;
				if (value2 is IComparable)
				{
					if (value.GetType() == value2.GetType())
					{
						result = ((IComparable)value).CompareTo(value2);
                        return true;
					}
                    else if (op1.IsNumber && op2.IsNumber)
                    {
                        try
                        {
                            decimal decOperand;
                            decimal decRhs;
                            if (RetrieveDecimalValues(op1, op2, out decOperand, out decRhs))
                            {
                                result = decOperand.CompareTo(decRhs);
                                return true;
                            }
                        }
                        catch 
                        {
                        }
                    }

				}
			}

			return false;
		}
		
		public Operand LogicalAnd(Operand rhs)
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.Boolean && rhs.ValueType == ValueType.Boolean)
			{
				ret.Value = ((bool)Value && (bool)rhs.Value);
			}
			else
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"AND",
				                                    });
			}
			return ret;
		}
		
		public Operand LogicalOr(Operand rhs)
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.Boolean && rhs.ValueType == ValueType.Boolean)
			{
				ret.Value = ((bool)Value || (bool)rhs.Value);
			}
			else
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"OR",
				                                    });
			}
			return ret;
		}
		
		public Operand LogicalNot()
		{
			Operand ret = new Operand();
            if (ValueType == ValueType.Boolean)
			{
				ret.Value = !(bool)Value;
			}
			else
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"NOT",
				                                    });
			}
			return ret;
		}
		
		/// <summary>
		/// Two strings are joined. A Decimal on either side adds as decimal through Convert, and
		/// Decimal here includes float and double. Two integers add as long. Unlike Minus, a sum
		/// such as 1.5m + 1.5m stays decimal 3.0.
		/// </summary>
		public Operand Plus(Operand rhs)
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.String && rhs.ValueType == ValueType.String)
			{
				ret.Value = (string) Value + (string) rhs.Value;
			}
			else if (ValueType == ValueType.Decimal || rhs.ValueType == ValueType.Decimal)
			{
				ret.Value = Convert.ToDecimal(Value) + Convert.ToDecimal(rhs.Value);
			}
			else if (ValueType == ValueType.Integer && rhs.ValueType == ValueType.Integer)
			{
				ret.Value = (long)Value + (long)rhs.Value;
			}
            else
            { 
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Plus",
				                                    });
			}
			return ret;
		}
		
		/// <summary>
		/// Non-numeric values give an operand with a null value rather than an exception.
		/// </summary>
		public Operand Minus()
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.Integer)
			{
				ret.Value = -(long)Value;
			}
			else if (ValueType == ValueType.Decimal)
			{
				ret.Value = -(decimal)Value;
			}
			return ret;
		}
		
		public Operand Minus(Operand rhs)
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.Integer && rhs.ValueType == ValueType.Integer)
			{
				ret.Value = (long)Value - (long)rhs.Value;
			}
			else if (ValueType == ValueType.Decimal || rhs.ValueType == ValueType.Decimal)
			{
				decimal decOperand;
				decimal decRhs;
				if (!RetrieveDecimalValues(this, rhs, out decOperand, out decRhs))
				{
					throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
					                                    {
					                                    	"Minus",
					                                    });
				}
				decimal val = decOperand - decRhs;
				// A whole-number decimal result goes back to long, so 5.5m - 0.5m gives 5L.
				ret.Value = TestIfInteger(val) ?  DecimalToInteger(val) : val;
            }
            else
            { 
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Minus",
				                                    });
			}
			return ret;
		}
		
		public Operand Multiply(Operand rhs)
		{
			Operand ret = new Operand();
			if (ValueType == ValueType.Integer && rhs.ValueType == ValueType.Integer)
			{
				ret.Value = (long)Value * (long)rhs.Value;
			}
			else if (ValueType == ValueType.Decimal || rhs.ValueType == ValueType.Decimal)
			{
				decimal decOperand;
				decimal decRhs;
				if (!RetrieveDecimalValues(this, rhs, out decOperand, out decRhs))
				{
					throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
					                                    {
					                                    	"Multiply",
					                                    });
				}
				decimal val = decOperand * decRhs;
                ret.Value = TestIfInteger(val) ? DecimalToInteger(val) : val;
			}
            else
            {  
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Multiply",
				                                    });
			}
			return ret;
		}
		
		/// <summary>
		/// Integers divide as decimals too, so 7L / 2L gives 3.5m and 6L / 2L gives 3L. A zero
		/// divisor raises DivideByZeroException from decimal division.
		/// </summary>
		public Operand Divide(Operand rhs)
		{
			Operand ret = new Operand();
			if (IsNumber && rhs.IsNumber)
			{
				decimal decOperand;
				decimal decRhs;
				if (!RetrieveDecimalValues(this, rhs, out decOperand, out decRhs))
				{
					throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
					                                    {
					                                    	"Divide",
					                                    });
				}
				decimal val = decOperand / decRhs;
                ret.Value = TestIfInteger(val) ? DecimalToInteger(val) : val;
            }
            else
            { 
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Divide",
				                                    });
			}
			return ret;
		}
		
		public Operand Modulo(Operand rhs)
		{
			Operand ret = new Operand();
			if (IsNumber || rhs.IsNumber)
			{
				if (ValueType == ValueType.Integer && rhs.ValueType == ValueType.Integer)
				{
					ret.Value = (long)Value % (long)rhs.Value;
				}
				else
				{
					// Decimal operands are truncated before the remainder, so 7.9m % 2L becomes 7
					// % 2 = 1.
					long operand = (ValueType == ValueType.Integer) ? (long)Value : DecimalToInteger((decimal)Value);
					long rhsValue = (rhs.ValueType == ValueType.Integer) ? (long)rhs.Value : DecimalToInteger((decimal)rhs.Value);
					ret.Value = operand % rhsValue;
				}
            }
            else
            {  
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Modulo",
				                                    });
			}
			return ret;
		}
		
		public Operand Exponent(Operand rhs)
		{
			Operand ret = new Operand();
			if (IsNumber && rhs.IsNumber)
			{
				// The power is worked out in double and truncated to long, so 2 ^ 10 gives 1024
				// and 2 ^ 0.5 gives 1.
				ret.Value = (long)Math.Pow(Convert.ToDouble(Value), Convert.ToDouble(rhs.Value));
			}
			else
			{
				throw new ExpressionParserException("Parser.Exception.InvalidOperandType", new object[]
				                                    {
				                                    	"Exponent",
				                                    });
			}
			return ret;
		}
		
		private bool TestIfInteger(object argument)
		{
			if (argument is long)
			{
				return true;
			}
			try
			{
				decimal num = Convert.ToDecimal(argument);
                return num == Math.Truncate(num);
			}
			catch
			{
				return false;
			}
		}
		
		/// <summary>
		/// An unparsable string or a failed conversion becomes zero instead of an error, so
		/// RetrieveDecimalValues rarely fails.
		/// </summary>
		private decimal ObjectToDecimal(object argument)
		{
			if (argument is decimal)
			{
				return (decimal)argument;
			}
			if (argument is string)
			{
				if (!decimal.TryParse((string)argument,out decimal parsed))
				{
                    return 0;
				}
				return parsed;
			}
			try
			{
				return Convert.ToDecimal(argument);
			}
			catch
			{
				return Decimal.Zero;
			}
		}
		
		private bool RetrieveDecimalValues(Operand operand, Operand rhs, out decimal d1, out decimal d2)
		{ 
			d1 = default(decimal);
			d2 = default(decimal);
			try
			{
				d1 = ObjectToDecimal(operand.Value);
				d2 = ObjectToDecimal(rhs.Value); 
                return true;
            }
            catch (Exception)
            { 
				return false; 
			}
		}
		
		/// <summary>
		/// The cast throws OverflowException outside the long range, and that value becomes 0, so
		/// 1e20m maps to 0.
		/// </summary>
		private long DecimalToInteger(decimal argument)
		{
			try
			{
				return (long)argument;
			}
			catch 
			{
				return 0;
			}
		}

		internal static bool IsLiteralString(string szValue)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(szValue, STR_LiteralRegex);
		}
		
		internal static string GetLiteralId(int intLiteral)
		{
			return @"_€_" + intLiteral.ToString();
		}
	}
}
