namespace Vallator.Parsers
{
	/// <summary>
	/// What an expression is parsed as.
	/// </summary>
	public enum ExpressionType
	{
		/// <summary>A template whose {...} parts are replaced by their values.</summary>
		Expression,
		/// <summary>A value (number, text, date, object).</summary>
		Value,
		/// <summary>A condition giving true or false.</summary>
		Condition,
		/// <summary>name = value</summary>
		Assignment
	}

	/// <summary>
	/// The kind of a function token: name( , .method( or .property.
	/// </summary>
	public enum FunctionType
	{
		None,
		Function,
		Method,
		Property
	}

	/// <summary>
	/// Where an operand's value comes from.
	/// </summary>
	public enum OperandType
	{
		/// <summary>A number or a boolean written in the expression.</summary>
		Constant,
		/// <summary>A quoted text.</summary>
		Literal,
		/// <summary>A name whose value is looked up.</summary>
		Variable
	}

	/// <summary>
	/// The type of an operand's value.
	/// </summary>
	public enum ValueType
	{
		Unknown,
		Null,
		Boolean,
		Integer,
		Decimal,
		String,
		Date
	}
}
