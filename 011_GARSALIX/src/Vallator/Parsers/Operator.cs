/*
 * Defines the operator symbols and the base operator, which stores its symbol and operand count
 * and throws for any Eval a subclass does not override. Each subclass handles one family of
 * operators by dispatching to the matching Operand operation. An unknown symbol falls back to the
 * base Eval and so raises an ExpressionParserException. The arithmetic subclass decides whether
 * minus is unary by looking at the compiled RPN list when the operator is built.
 */
using System;

namespace Vallator.Parsers
{
	//Operators
	internal abstract class Operator
	{
		public const string Not = "!";
		public const string And = "&&";
		public const string Or = "||";
		public const string Equality = "=";
		public const string Inequality = "!=";
		public const string LessThan = "<";
		public const string LessThanEqual = "<=";
		public const string GreaterThan = ">";
		public const string GreaterThanEqual = ">=";
		public const string Plus = "+";
		public const string Minus = "-";
		public const string Multiply = "*";
		public const string Divide = "/";
		public const string Exponent = "^";
		public const string OpenBracket = "(";
		public const string OpenFBracket = ">(";
		public const string ClosedBracket = ")";
		public const string Comma = ",";
		
		/// <summary>
		/// Holds every symbol constant except Comma.
		/// </summary>
		public static readonly string[] AllOperatorsArray = new string[] {
		                        	             	Not,
                                                    Or,
                                                	And,
                                                	Equality,
                                                	Inequality,
                                                	LessThan,
                                                	LessThanEqual,
                                                	GreaterThan,
                                                	GreaterThanEqual,
                                                	Plus,
                                                	Minus,
                                                	Multiply,
                                                	Divide,
                                                	Exponent,
                                                	OpenBracket,
                                                    OpenFBracket,
                                                	ClosedBracket 
		                                         }; 
		
		protected string m_szOperator = "";
		protected int _OperandCount = 1;
        public override string ToString()
        { 
            return m_szOperator;
        }

		/// <summary>
		/// Wraps a single character as a one-character symbol string.
		/// </summary>
		public Operator(char cOperator) : this(new string(cOperator, 1))
		{
		}

		/// <summary>
		/// Only "!" takes one operand here. Function operators and unary minus change the count
		/// after construction.
		/// </summary>
		public Operator(string szOperator)
		{
			m_szOperator = szOperator;

			// Determine how many operands this operator requires
			// Only Not operator has one parameter
			if (szOperator == Not)
			{
				_OperandCount = 1;
			}
			else
			{
				_OperandCount = 2;
			}
		}
		
		// Retrieve the name of this operator
		public string Value 
		{ 
			get{return m_szOperator;}
			set{m_szOperator = value;}
		}
		public int OperandCount
		{
			get{return _OperandCount;}
		}

		/// <summary>
		/// Unary plus returns the operand unchanged, and unary minus negates an integer or decimal.
		/// </summary>
		public virtual Operand Eval(Operand op)
		{
			// Return the evaluation of this operation.
			switch (m_szOperator)
			{
				case Plus :
					return op;
				case Minus :
					return op.Minus();
				default :
					throw new ExpressionParserException("Parser.Exception.UnsupportedSingleOperandOperator", new object[]
					                                    {
						m_szOperator,
					});
			}
		}
		
		public virtual Operand Eval(Operand op1, Operand op2)
		{
			// Must be implemented by child class
			
			// Return the evaluation of this operation.
			throw new ExpressionParserException("Parser.Exception.UnsupportedDualOperandOperator", new object[]
			                                    {
				m_szOperator,
			});
		}
		
		public virtual Operand Eval(ParameterList operandList)
		{
			// Must be implemented by child
			
			// Return the evaluation of this operation.
			throw new ExpressionParserException("Parser.Exception.UnsupportedMultiOperandOperator", new object[]
			                                    {
				m_szOperator,
			});
		}
	}
	
	//Arthmetric Operators
	internal class ArithmeticOperator : Operator
	{
		public ArithmeticOperator(string szOperator, System.Collections.ArrayList _CompiledRPNExpression) : base(szOperator)
		{ 
			if (szOperator == Minus)
			{
				_OperandCount = TryToGuessOperandCount(_CompiledRPNExpression);
			}
		}
		
		/// <summary>
		/// Counts the Operand entries at the end of the RPN output built so far and clamps the
		/// count to 1 or 2. For [..., op, a] the count is 1, so minus is unary. For [a, b] it is 2,
		/// so minus is binary. An empty list gives 1.
		/// </summary>
		private int TryToGuessOperandCount(System.Collections.ArrayList _CompiledRPNExpression)
		{
			int ret = 0;
			if (_CompiledRPNExpression != null && _CompiledRPNExpression.Count > 0)
			{
				for (int i = _CompiledRPNExpression.Count - 1 ; i >= 0 ; i--)
				{
					if (!(_CompiledRPNExpression[i] is Operand))
						break;
					ret++;
				}
			}
			
			if (ret > 2)
				ret = 2;
			else if (ret < 1)
				ret = 1;
			
			return ret;
		}
		
		// Evaluate the expression based on the operator
		public override Operand Eval(Operand op1, Operand op2)
		{
			// A null operand is returned as it is, so null spreads through arithmetic instead of
			// raising an error.
			if (op1.Value == null)
				return op1;
			if (op2.Value == null)
				return op2;
			
			switch (m_szOperator)
			{
				    case Plus:
                    if (op1.IsNumber && op2.IsNumber || op1.ValueType == ValueType.String && op2.ValueType == ValueType.String)
					{
                        return op1.Plus(op2);
                    }
                    break;
				case Minus:
                    if (op1.IsNumber && op2.IsNumber)
                    {
						return op1.Minus(op2);
					}
					break;
				case Multiply:
                    if (op1.IsNumber && op2.IsNumber)
					{
						return op1.Multiply(op2);
					}
					break;
				case Divide:
                    if (op1.IsNumber && op2.IsNumber)
					{
						return op1.Divide(op2);
					}
					break;
				case Exponent:
                    if (op1.IsNumber && op2.IsNumber)
					{
						return op1.Exponent(op2);
					}
					break;
			}
			// Reached when the types do not fit, for example a string plus a number, and the base
			// Eval throws.
			return base.Eval(op1, op2);
		}
	}

	//Comparison Operators
	internal class ComparisonOperator : Operator
	{
		public ComparisonOperator(char cOperator): base(cOperator)
		{
		}

		public ComparisonOperator(string szOperator): base(szOperator)
		{
		}

		public override Operand Eval(Operand op1, Operand op2)
		{
			// Return the Boolean result
			switch (m_szOperator)
			{
				case Equality :
					return op1.EqualTo(op2);
				case Inequality :
					return op1.NotEqualTo(op2);
				case LessThan :
					return op1.LessThan(op2);
				case LessThanEqual :
					return op1.LessThanOrEqualTo(op2);
				case GreaterThan :
					return op1.GreaterThan(op2);
				case GreaterThanEqual :
					return op1.GreaterThanOrEqualTo(op2);
				default :
					return base.Eval(op1, op2);
			}
		}
	}
	
	//Logical operators
	internal class LogicalOperator : Operator
	{
		public LogicalOperator(char cOperator): base(cOperator)
		{
		}

		public LogicalOperator(string szOperator): base(szOperator)
		{
		}

		public override Operand Eval(Operand op)
		{
            if (m_szOperator == Not)
            {
				return op.LogicalNot();                
            }
			return base.Eval(op);
		}

		public override Operand Eval(Operand op1, Operand op2)
		{
			// Return the Boolean result
			switch (m_szOperator)
			{
				case And :
					return op1.LogicalAnd(op2);
				case Or :
					return op1.LogicalOr(op2);
				default :
					return base.Eval(op1, op2);
			}
		}
	}
}
