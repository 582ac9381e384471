/*
 * Holds one piece of expression text, trimmed, and classifies it through its properties as a
 * function, method call, property access, operator, bracket, argument separator, literal or
 * number. Setting SourceText recomputes both the trimmed text and the function kind, which is why
 * the constructor assigns through that setter. CompareTo ranks functions above every operator and
 * orders operators by their position in Operator.AllOperatorsArray.
 */
using System;
using System.Text.RegularExpressions;

namespace Vallator.Parsers
{
    internal class Token : IComparable<Token>
    {
        /// <summary>
        /// A name must start with a letter or underscore and have at least one more letter, digit
        /// or underscore, so single-character names never match. The function form also needs a
        /// trailing open parenthesis.
        /// </summary>
        private const string PropertyRegex = "[a-zA-Z_]{1}[a-zA-Z0-9_]+";
        public const string FunctionRegex = "[a-zA-Z_]{1}[a-zA-Z0-9_]+\\(";
        private string _SourceText;
        private string _TrimmedText;
        private FunctionType _FunctionType;

        public string SourceText
        {
            get { return _SourceText; }
            set
            {
                _SourceText = value;
                // Leading and trailing whitespace in the source never affects classification.
                _TrimmedText = _SourceText != null ? _SourceText.Trim() : null;

                // A leading dot with an open parenthesis gives Method (".Count("), a leading dot
                // alone gives Property (".Count"), and a bare name with a parenthesis gives
                // Function ("Max("). Any other text leaves the kind unchanged.
                if (Regex.IsMatch(_TrimmedText, @"^\.[a-zA-Z_]{1}[a-zA-Z0-9_]+\($"))
                    _FunctionType = FunctionType.Method;
                else if (Regex.IsMatch(_TrimmedText, @"^\.[a-zA-Z_]{1}[a-zA-Z0-9_]+$"))
                    _FunctionType = FunctionType.Property;
                else if (Regex.IsMatch(_TrimmedText, @"^[a-zA-Z_]{1}[a-zA-Z0-9_]+\($"))
                    _FunctionType = FunctionType.Function;
            }
        }

        public string TrimmedText
        {
            get { return _TrimmedText; }
        }

        public int ArgumentCount { get; set; }

        public bool IsFunction
        {
            get
            {
                return _FunctionType == FunctionType.Function ||
                    _FunctionType == FunctionType.Method ||
                    _FunctionType == FunctionType.Property;
            }
        }

        public FunctionType FunctionType
        {
            get { return _FunctionType; }
        }

        public Token(string sourceText)
        {
            SourceText = sourceText;
        }

        public override string ToString()
        {
            return _SourceText;
        }

        public bool IsConstantOrVariable
        {
            get
            {
                // A token counts if it is not an operator, a function or a comma. A token with the
                // _$_ prefix counts even if it matched one of those.
                return ((!IsOperator) && (!IsFunction) && (!IsFunctionArgumentSeparator))
                    || IsLiteral;
            }
        }

        public bool IsVariable1
        {
            get { return _TrimmedText.StartsWith("_$_"); }
        }

        public bool IsLiteral
        {
            get { return _TrimmedText.StartsWith("_$_"); }
        }

        public bool IsMinus
        {
            get { return _TrimmedText == "-"; }
        }

        public bool IsPlus
        {
            get { return _TrimmedText == "+"; }
        }

        public bool IsOperator
        {
            get
            {
                // A token is an operator only if its trimmed text exactly matches an entry in
                // Operator.AllOperatorsArray.
                if (Array.IndexOf(Operator.AllOperatorsArray, _TrimmedText) != -1)
                    return true;

                return false;
            }
        }

        public bool IsArithmeticOperator
        {
            get { return _TrimmedText == "+" || _TrimmedText == "-" || _TrimmedText == "*" || _TrimmedText == "/" || _TrimmedText == "^"; }
        }

        public bool IsComparisonOperator
        {
            get
            {
                return _TrimmedText == "=" || _TrimmedText == "!="
                    || _TrimmedText == "<" || _TrimmedText == "<="
                    || _TrimmedText == ">" || _TrimmedText == ">=";
            }
        }

        public bool IsLogicalOperator
        {
            get
            {
                return _TrimmedText == "&&" || _TrimmedText == "||"
                    || _TrimmedText == "!";
            }
        }

        public bool IsOpenBracket
        {
            // The ">(" form also counts as an open bracket, so code that checks IsOpenBracket
            // handles function argument lists as well.
            get { return _TrimmedText == "(" || _TrimmedText == ">("; }
        }

        /// <summary>
        /// True if open bracket indicates a function argument list
        /// </summary>
        public bool IsFunctionOpenBracket
        {
            get { return _TrimmedText == ">("; }
        }

        public bool IsClosedBracket
        {
            get { return _TrimmedText == ")"; }
        }

        public bool IsFunctionArgumentSeparator
        {
            get { return _TrimmedText == ","; }
        }

        public bool Ignore
        {
            // Empty or whitespace-only source trims to empty and is marked to be skipped.
            get { return string.IsNullOrEmpty(_TrimmedText); }
        }

        public int CompareTo(Token other)
        {
            // Two functions compare equal, and a function is always greater than a non-function.
            // The operator lookup below runs only when neither token is a function.
            if (IsFunction || other.IsFunction)
            {
                if (IsFunction && other.IsFunction) return 0;
                if (IsFunction) return 1;

                return -1;
            }

            int thisPrecedence = -1;
            int otherPrecedence = -1;
            // Precedence is each operator's index in the array. An operator at index 2 compared
            // with one at index 4 gives a negative result.
            for (int pos = 0; pos < Operator.AllOperatorsArray.Length; pos++)
            {
                if (Operator.AllOperatorsArray[pos] == _TrimmedText) thisPrecedence = pos;
                if (Operator.AllOperatorsArray[pos] == other.TrimmedText) otherPrecedence = pos;
                if (otherPrecedence != -1 && thisPrecedence != -1) break;
            }

            // A non-function token missing from the operator array raises
            // ExpressionParserException with a message key and the token's source text.
            if (thisPrecedence == -1) throw new ExpressionParserException("Parser.Exception.UnknownOperator", SourceText);
            if (otherPrecedence == -1) throw new ExpressionParserException("Parser.Exception.UnknownOperator", other.SourceText);

            return thisPrecedence.CompareTo(otherPrecedence);
        }

        public bool IsADot
        {
            get { return TrimmedText == "."; }
        }

        public bool IsNumber
        {
            get
            {
                float result;
                // float.TryParse decides this, so "42" is a number and "abc" is not.
                return float.TryParse(TrimmedText, out result);
            }
        }

    }
}
