/*
 * Exception that carries a message id and its format arguments, and uses the id as its message
 * text.
 */
using System;

namespace Vallator.Parsers
{
	public class ExpressionParserException : ApplicationException
	{
		public string ExceptionId
		{
			get; set;
		}

		public object[] Params
		{
			get; set;
		}

		public ExpressionParserException(string exceptionId, params object[] args)
			: base(exceptionId)
		{
			this.ExceptionId = exceptionId;
			this.Params = args;
		}
	}
}
