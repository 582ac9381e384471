using System;

namespace Vallator.Parsers
{
	/// <summary>
	/// Evaluates a function of an expression from its parameters; returns false when it could not.
	/// </summary>
	public delegate bool FunctionEvaluatorDelegate(string functionName, ParameterList operandList, out object result);

	/// <summary>
	/// A function that expressions may call: its name, how many parameters it takes and, for the
	/// functions evaluated by the parser itself, the method that evaluates it.
	/// </summary>
	public class FunctionDefinition
	{
		/// <summary>
		/// Functions every parser knows besides the C# classes it exposes; the derived parsers add theirs.
		/// </summary>
		public static readonly FunctionDefinition[] CoreFunctionDefinitions = new FunctionDefinition[0];

		public string Name { get; private set; }
		public int MinimumParameters { get; private set; }
		public int MaximumParameters { get; private set; }
		public FunctionEvaluatorDelegate FunctionEvaluator { get; private set; }

		public FunctionDefinition(string name, int minimumParameters, int maximumParameters)
			: this(name, minimumParameters, maximumParameters, null)
		{
		}

		public FunctionDefinition(string name, int minimumParameters, int maximumParameters, FunctionEvaluatorDelegate functionEvaluator)
		{
			Name = name;
			MinimumParameters = minimumParameters;
			MaximumParameters = maximumParameters;
			FunctionEvaluator = functionEvaluator;
		}

		/// <summary>
		/// The name as written in an expression, for example "SubString()".
		/// </summary>
		public string DisplayNameWithBrackets
		{
			get { return Name + "()"; }
		}
	}
}
