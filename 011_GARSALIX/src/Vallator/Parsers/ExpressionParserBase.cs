using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
namespace Vallator.Parsers {
    #region Expression Parsers

    /// <summary>
    /// Base class to parse expressions.
    /// </summary>
    public abstract class ExpressionParserBase {

        #region Constants

        internal const string STR_Literal = "_€_";

        private const string STR_CHAR_Formatting = ":";
        private const char CHAR_CHAR_Formatting = ':';

        #endregion

        #region Variables

        private ArrayList _CompiledRPNExpression;
        private List<String> _ExpressionList;

        private bool _VariableListParsed;
        private List<String> _VariableList;
        private List<String> _Literals;
        private bool IgnoreFormatChars { get; set; }

        #endregion

        #region Properties

        public ITracer Tracer {
            get;
            private set;
        }

        public String Expression {
            get;
            set;
        }

        public ExpressionType ExpressionType {
            get;
            set;
        }

        public bool DefaultNullValuesToEmpty {
            get;
            set;
        }

        #endregion

        #region Constructors

        public ExpressionParserBase(ITracer tracer) {
            Tracer = tracer;
        }

        public ExpressionParserBase(ITracer tracer, String expression)
            : this(tracer) {
            Expression = expression;
        }

        #endregion

        #region Parser Methods

        /// <summary>
        /// Returns a list of variable names. This doesn't evaluate the expression or return values. Only variable names.
        ///
        /// Should only be called after one of the TryParse[Type] methods.
        /// </summary>
        public List<String> VariableNameList {
            get {
                bool bError = false;
                if(!_VariableListParsed) {
                    bError = ValidateExpressionParser();
                }
                _VariableListParsed = true;
                return (!bError ? _VariableList : new List<String>());
            }
        }

        private bool ValidateExpressionParser() {
            switch (ExpressionType) {
            case ExpressionType.Condition: {
                    bool result;
                    TryParseCondition(Expression, out result);
                    break;
                }

            case ExpressionType.Assignment: {
                    Tuple<String, Object> result;
                    TryParseAssignment(Expression, out result);
                    break;
                }

            case ExpressionType.Value: {

                    object objResult;
                    TryParseValue(Expression, out objResult);
                    break;
                }

            default: {
                    String result;
                    TryParseExpression(Expression, out result);
                    break;
                }
            }
            return false;
        }

        /// <summary>
        ///  Evaluates a condition. Returns true if successfully evaluates the expression otherwise returns false.
        /// </summary>
        /// <param name="conditionExpression">String containing the condition</param>
        /// <param name="result">true if the conditionExpression results in true, otherwise false.</param>
        /// <returns>true if parsing the condition is successful, otherwise false.</returns>
        public bool TryParseCondition(String conditionExpression, out bool result) {
            Expression = conditionExpression;
            return TryParseCondition(out result);
        }

        /// <summary>
        /// Evaluates a condition. Returns true if successfully evaluates the expression otherwise returns false.
        /// </summary>
        /// <param name="result">true if the condition results in true, otherwise false.</param>
        /// <returns>true if parsing the condition is successful, otherwise false.</returns>
        public bool TryParseCondition(out bool result) {
            ExpressionType = ExpressionType.Condition;
            IgnoreFormatChars = false;
            result = false;

            if(String.IsNullOrEmpty(Expression)) {
                return false;
            }

            Object objResult = InitialiseResult();

            if(!ParseExpression(Expression, true, out _VariableList)) {
                return false;
            }

            try {
                objResult = EvaluateRPN();
            } catch(Exception) {
                return false;
            }

            if(objResult is bool) {
                result = (bool)objResult;
            } else if(objResult == null) {
                result = false;
            } else {
                try {
                    result = Convert.ToBoolean(objResult);
                } catch {
                    result = false;
                }
            }

            return true;
        }

        private bool ParseExpression(String exp, bool tokenise, out List<String> variableList) {
            variableList = new List<String>();

            try {
                // Tokenise Expression
                String szCompiledExpression = (tokenise) ? TokeniseExpression(exp, ExpressionType) : exp;

                if (
                    // Seperate Method to make things less complex
                    !ParseToRPNotation(szCompiledExpression, out variableList)
                    ) {
                    return false;
                }
            } catch(ExpressionParserException ex) {
                DisplayError(ex.ExceptionId, ex.Params);
                return false;
            } catch(Exception ex) {
                DisplayError(ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Evaluate a value
        /// </summary>
        /// <param name="valueExpression">Expression to evaluate.</param>
        /// <param name="result">The result of the evaluation is placed in here if successful.<param>
        /// <returns>True if the expression has been evaluated successfully, otherwise false.</returns>
        /// <remarks>
        /// You will need to cast the result to the type you are expecting once parsed.
        /// </remarks>
        public bool TryParseValue(String valueExpression, out Object result) {
            Expression = valueExpression;
            return TryParseValue(out result);
        }

        /// <summary>
        /// Evaluate a value
        /// </summary>
        /// <param name="objResult">The result of the evaluation is placed in here if successful.<param>
        /// <returns>True if the expression has been evaluated successfully, otherwise false.</returns>
        /// <remarks>
        /// You will need to cast the result to the type you are expecting once parsed.
        /// </remarks>
        public bool TryParseValue(out Object objResult) {
            ExpressionType = ExpressionType.Value;
            objResult = InitialiseResult();

            if(!ParseExpression(Expression, true, out _VariableList)) {
                return false;
            }

            try {
                objResult = EvaluateRPN();
            } catch(Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the expression, evaluating each embedded {} block and formatting the results into the text.
        /// </summary>
        /// <param name="expression">The expression being parsed</param>
        /// <returns>True if parsed sucessfully, otherwise false</returns>
        public bool TryParseExpression(String expression, out String result) {
            Expression = expression;
            return TryParseExpression(out result);
        }

        /// <summary>
        /// Parses the expression, evaluating each embedded {} block and formatting the results into the text.
        /// </summary>
        /// <param name="result">If successful it will be a string containing the parsed line sent, if not it will be empty, useful to display error messages.</param>
        /// <returns>True if parsed sucessfully, otherwise false</returns>
        public bool TryParseExpression(out String result) {
            bool bResult = true;                               //Default result to true
            ExpressionType = ExpressionType.Expression;
            IgnoreFormatChars = false;
            result = String.Empty;

            Object tokeniseResult = InitialiseResult();
            String szCompiledExpression = String.Empty;

            try {
                szCompiledExpression = TokeniseExpression(Expression, ExpressionType);
            } catch(Exception) {
                return false;
            }

            // Next get a count of individual expressions (i.e. {}) and store in ExpressionList
            // Now proceed if we have found any Expressions to evaluate
            if(_ExpressionList != null) {
                int expressionCount = _ExpressionList.Count;
                if(expressionCount > 0) {
                    ExpressionType = ExpressionType.Expression;
                    Object[] evaluatedDrawVariableValues = new object[_ExpressionList.Count];
                    bool inCompleteResultSet = false;
                    for(int expressionIndex = 0; expressionIndex < expressionCount; expressionIndex++) {
                        // Get the next expression
                        String szExpression = _ExpressionList[expressionIndex];
                        try {
                            List<string> dependentVariableList;
                            if(!ParseExpression(szExpression, false, out dependentVariableList)) {
                                bResult = false;
                            } else {
                                if(dependentVariableList != null) {
                                    foreach(String variableName in dependentVariableList) {
                                        if(!_VariableList.Contains(variableName)) {
                                            _VariableList.Add(variableName);
                                        }
                                    }
                                }
                            }
                            tokeniseResult = EvaluateRPN();
                        } catch(Exception) {
                            bResult = false;
                        } finally {
                            if(!DefaultNullValuesToEmpty && tokeniseResult == null) {
                                inCompleteResultSet = true;
                            }
                            // add value to result array; a token (such as GetBarcode()'s barcode of a
                            // document) is written as its text, not as its type name
                            evaluatedDrawVariableValues[expressionIndex] = tokeniseResult is ScanToPDF.Plugin.IToken ? ((ScanToPDF.Plugin.IToken)tokeniseResult).Text : tokeniseResult;
                        }
                    }
                    // Finally sort out formatting if there is any
                    try {
                        result = String.Format(szCompiledExpression, evaluatedDrawVariableValues);

                        //on complete evaluation of the draw result set we return the result set, otherwise return false
                        bResult = bResult && !inCompleteResultSet;
                    } catch {
                        bResult = false;
                    }
                    return bResult;
                }
            }

            result = szCompiledExpression;

            return bResult;
        }

        /// <summary>
        /// Assign a value to the variable identified in the expression.
        /// </summary>
        public bool TryParseAssignment(String expression, out Tuple<String, Object> result) {
            Expression = expression;
            return TryParseAssignment(out result);
        }

        public bool TryParseAssignment(out Tuple<String, Object> result) {
            ExpressionType = ExpressionType.Assignment;
            IgnoreFormatChars = false;
            result = null;
            String assignment = null;
            String value = null;
            int index = Expression.IndexOf('=');

            if(index > 0) {
                assignment = Expression.Substring(0, index);
                value = Expression.Substring(index + 1);
            }

            if(!String.IsNullOrWhiteSpace(assignment) && !String.IsNullOrWhiteSpace(value)) {
                Expression = value;
                object objResult;
                if(!TryParseValue(out objResult)) {
                    objResult = value;
                }
                try {
                    result = new Tuple<string, object>(assignment, objResult);
                    return true;
                } catch {
                }
            }
            return false;
        }

        /// <summary>
        /// TryParseScript will parse a block of script code where each line is seperated by "\r\n". Essentially allows you to pass
        /// multiple expressions to parse at once. Already tokenized expressions will fail
        ///
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public bool TryParseScript(String expression) {
            Expression = expression;
            return TryParseScript();
        }

        /// <summary>
        /// Parses the script line by line, treating each line as a single expression.
        /// </summary>
        /// <returns>True if parsed sucessfully, otherwise false</returns>
        public bool TryParseScript() {
            bool bResult = true;                      //Default result to true
            ExpressionType = ExpressionType.Expression;
            IgnoreFormatChars = true; // ignore any formatting that we find in this block.

            // We need to initialise the list of function names that have been used in the block of code
            // that we are about to parse
            Object result = InitialiseResult();

            // Now we need to split each line by \r\n and parse seperately.
            foreach(String line in Regex.Split(Expression, "\r\n")) {
                if (String.IsNullOrEmpty(line)) {
                    continue;
                }
                bResult &= ProcessLine("{" + line + "}", out Object sResult);
            }
            return bResult;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For a given line it will process the expressions and return whether or not the line has been completely parsed.
        /// </summary>
        /// <param name="line">Line to be parsed, should have { prepended and } appended, or just an exprsesion</param>
        /// <param name="lResult">The result of the last evaluated expression.</param>
        /// <returns></returns>
        private bool ProcessLine(String line, out Object lResult) {
            bool bResult = true;

            string szCompiledExpression = String.Empty; //Line to be returned
            lResult = null;

            _ExpressionList = new List<string>();
            try {
                szCompiledExpression = TokeniseExpression(line, ExpressionType);
            } catch(Exception) {
                return false;
            }
            // Next get a count of individual expressions (i.e. {}) and store in ExpressionList
            // Now proceed if we have found any Expressions to evaluate
            if(_ExpressionList != null) {
                int expressionCount = _ExpressionList.Count;
                if(expressionCount > 0) {
                    ExpressionType = ExpressionType.Expression;
                    Object[] results = new object[_ExpressionList.Count];
                    for(int expressionIndex = 0; expressionIndex < expressionCount; expressionIndex++) {
                        // Get the next expression
                        String szExpression = _ExpressionList[expressionIndex];
                        try {
                            List<string> dependentVariableList;
                            if(!ParseExpression(szExpression, false, out dependentVariableList)) {
                                bResult = false;
                            } else {
                                if(dependentVariableList != null) {
                                    foreach(String variableName in dependentVariableList) {
                                        if(!_VariableList.Contains(variableName)) {
                                            _VariableList.Add(variableName);
                                        }
                                    }
                                }
                            }
                            lResult = EvaluateRPN();
                            results[expressionIndex] = lResult;
                        } catch(Exception) {
                            bResult = false;
                        }
                    }

                    // Finally sort out formatting if there is any
                    if(bResult) {
                        try {
                            string.Format(szCompiledExpression, results);
                        } catch {
                            bResult = false;
                        }
                    }

                    return bResult;
                }
            }
            return bResult;
        }

        #region Expression processing

        private object InitialiseResult() {
            Object initialResult;
            switch (ExpressionType) {
            case ExpressionType.Condition:
                initialResult = false;      // Initialise Result to false
                break;
            case ExpressionType.Value:
                initialResult = null;
                break;
            case ExpressionType.Expression:
                initialResult = String.Empty; // Initialise Result to Empty string
                break;
            default:
                initialResult = null;
                break;
            }

            // We need to initialise the list of variables that have been used in the expressions that we are about to parse
            _VariableList = new List<string>();

            // Initialise the list of individual expressions found
            _ExpressionList = new List<string>();
            return initialResult;
        }

        private IEnumerable<Token> Tokenise(String szExpression) {
            Regex stringTokenPrimitiveTypeRegex = new Regex(@"(" + STR_Literal + @"[0-9]{1,4}"          // Return Literals
                                           + "|(?<![A-za-z])[0-9]+[.]{0,1}[0-9]+"                     // Constants
                                           + @"|\%[a-zA-Z]{1,50}\%"                                   // HTML param
                                           + "|[a-zA-Z_]{1}[a-zA-Z0-9_]+\\("                          // Functions
                                           + "|[+\\-*/(),]{1}"                                        // Arithmetic Operators
                                           + @"|[=<>!]{1,2}"                                          // Relational Operators
                                           + "|[&|]{2}"                                               // Logical Operators
                                           + "|[.]{1})"                                               // Simple Dot terminate for some functions like Format and LookUp
                , RegexOptions.Compiled);
            string[] stringTokenArray = stringTokenPrimitiveTypeRegex.Split(szExpression);
            int stringTokenArrayCount = stringTokenArray.Length;

            // Any '.' found will be captured seperately due to us passing a capture group. These can be accumulated and output for one of the
            // functions we support that allows a terminating '.' at the end of the expression i.e. Format or LookUp method
            String addDot = string.Empty;
            bool treatPlusOrMinusAsValueSign = true;

            // Now lets process the tokens
            for(int splitIndex = 0; splitIndex < stringTokenArrayCount; splitIndex++) {
                Token result = new Token(addDot + stringTokenArray[splitIndex]);

                if(result.Ignore) {
                    continue;
                }

                if(result.IsADot) {
                    treatPlusOrMinusAsValueSign = false;
                    addDot = ".";
                    continue;
                }

                // We need to encapsulate Literals '_€_x' text in square braces if reach the Compiling stage
                if(result.IsConstantOrVariable && result.TrimmedText == STR_Literal) {
                    treatPlusOrMinusAsValueSign = false;
                    splitIndex++;
                    yield return new Token(STR_Literal + stringTokenArray[splitIndex]);
                    continue;
                }

                addDot = string.Empty;

                if(result.IsFunction) {

                    // Now we check to see if the function doesn't have any arguments
                    // next token is a closing bracket, then there are no arguments.
                    Token parameterToken = GetSpecificToken(stringTokenArray, stringTokenArrayCount, splitIndex);
                    result.ArgumentCount = (parameterToken.IsClosedBracket || result.FunctionType == FunctionType.Property) ? 0 : 1;
                    treatPlusOrMinusAsValueSign = !(result.FunctionType == FunctionType.Property);

                    yield return result;

                    // Tokenise function parameters
                    yield return new Token(">(");
                    if(result.FunctionType == FunctionType.Property) {
                        yield return new Token(")");
                    }

                    continue;
                }

                //
                // treat + or - as part of a numeric value
                //
                // rules: numeric expression must be at least one token deep, i.e. top - 1
                if(treatPlusOrMinusAsValueSign && splitIndex + 1 < stringTokenArrayCount) {

                    //check token
                    if(result.IsMinus || result.IsPlus) {
                        Token numericTest = GetSpecificToken(stringTokenArray, stringTokenArrayCount, splitIndex);
                        if(numericTest.IsNumber) {
                            treatPlusOrMinusAsValueSign = false;
                            splitIndex++;
                            yield return new Token(result.TrimmedText + numericTest.SourceText);
                            continue;
                        }
                    }
                }

                // Default catch all.
                treatPlusOrMinusAsValueSign = result.IsFunctionArgumentSeparator;
                yield return result;
            }
        }

        private String TokeniseExpression(String szExpression, ExpressionType expressionType) {

            bool calculationContext = expressionType == ExpressionType.Condition || expressionType == ExpressionType.Assignment || expressionType == ExpressionType.Value;
            bool bType = calculationContext;

            if(_Literals == null) {
                _Literals = new List<String>();
            }

            if(!calculationContext && _ExpressionList == null) {
                _ExpressionList = new List<String>();
            }

            StringBuilder uncompiledExpression = new StringBuilder();
            StringBuilder literal = new StringBuilder();
            StringBuilder expressionBuffer = new StringBuilder();
            char[] ctStringArray = szExpression.ToCharArray();
            char delimiter = '\0';
            for(int index = 0; index < szExpression.Length; index++) {
                char ch = ctStringArray[index];
                if(!calculationContext) {
                    if(ch == '{') {
                        calculationContext = true;
                        uncompiledExpression.Append(ch);
                    } else {
                        uncompiledExpression.Append(ch);
                    }
                } else { // in an expression....
                         // Process embedded Literals
                    if(ch == '"' || ch == '\'') {
                        if(ch == delimiter) {
                            String resource = literal.ToString();
                            int literalIndex = _Literals.IndexOf(resource);
                            if(literalIndex < 0) {
                                literalIndex = _Literals.Count;
                                _Literals.Add(resource);
                            }
                            (bType ? uncompiledExpression : expressionBuffer).Append(Operand.GetLiteralId(literalIndex));
                            literal.Length = 0;
                            // "Reset" string state
                            delimiter = '\0';
                        } else if(delimiter == 0) {
                            // Start of quoted string
                            delimiter = ch;
                        } else {
                            literal.Append(ch);
                        }
                    } else if(delimiter == 0) {  // Now remove individual draw commands from uncompiled expression and add to ExpressionList
                                                 // ok, not in a 'literal' or expression
                        if(ch == '}') {
                            // The following seems a little odd...
                            // by default, calculation (e.g. the complexcondition attribute of query result sets)
                            // will evaulate the contents of the attribute (always true for a docPropGroup and column) enclosed in the braces.
                            // However if just literal text (e.g. draw attribute), we don't want that!
                            if(bType) {
                                calculationContext = false;
                                continue;
                            }
                            String expression = expressionBuffer.ToString();
                            string formatSuffix = string.Empty;
                            // Now split any formatting from beginning
                            int formatIndex = expression.IndexOf(CHAR_CHAR_Formatting);
                            if(formatIndex > -1) {
                                if(formatIndex < expression.Length - 1) {
                                    formatSuffix = expression.Substring(formatIndex + 1);
                                }

                                if(formatIndex > 0) {
                                    expression = expression.Substring(0, formatIndex);
                                } else {
                                    expression = string.Empty;
                                }
                            }
                            if(!string.IsNullOrEmpty(formatSuffix)) {
                                // Now we need to check to see if any literal string values were found in the formatting section and replace them with the actual value
                                formatSuffix = ReplaceLiterals(formatSuffix);
                            }
                            if(!string.IsNullOrEmpty(formatSuffix)) {
                                if(short.TryParse(formatSuffix, out var number) && number != 0) {
                                    formatSuffix = "," + formatSuffix;
                                } else {
                                    formatSuffix = ":" + formatSuffix;
                                }
                            }

                            // Add expression
                            uncompiledExpression.Append(_ExpressionList.Count + formatSuffix);
                            _ExpressionList.Add(expression);
                            expressionBuffer.Length = 0;
                            //After processing a draw command the state should revert to not in draw command.
                            calculationContext = false;
                        }
                        if(calculationContext && !bType) {
                            expressionBuffer.Append(ch);
                        } else {
                            uncompiledExpression.Append(ch);
                        }
                    } else {
                        literal.Append(ch);
                    }
                }
            }
            return uncompiledExpression.ToString();
        }

        /// <summary>
        /// Match '€x' within a string then replace with any matching literals (which we process seperately)
        /// within the regular expressions.
        /// </summary>
        /// <param name="fmtSuffix">Expression containing any literals as found within uncompiledExpression</param>
        /// <returns>The expression passed in this argument with any literals replaced with their real values.</returns>
        private string ReplaceLiterals(string fmtSuffix) {
            Regex literalRegex = new Regex(@"" + STR_Literal + @"[0-9]{1,4}");
            // Use a closure to capture our this pointer
            return literalRegex.Replace(fmtSuffix, m => {
                string valueStringWithoutEnclosingQuotes;
                return (GetLiteralString(m.Value, out valueStringWithoutEnclosingQuotes)) ? valueStringWithoutEnclosingQuotes : string.Empty;
            } );
        }

        private Token GetSpecificToken(String[] tokens, int maxTokens, int index) {
            index++;

            // We need to keep looping until we get to the end of the tokens, or we have found a non-empty token
            while(index < maxTokens && String.IsNullOrEmpty(tokens[index])) {
                index++;
            }

            return new Token((index < maxTokens) ? tokens[index] : String.Empty);
        }

        /// <summary>
        /// Parses an expression, builds the RPN postfix expression list, and builds a list of variable dependencies.
        /// </summary>
        /// <param name="strExpression">Expression to parse.</param>
        /// <param name="variableList">List containing variable names based upon parsed strExpression.</param>
        /// <returns>True once the RPN postfix expression has been built.</returns>
        private bool ParseToRPNotation(string strExpression, out List<String> variableList) {

            _CompiledRPNExpression = new ArrayList();

            variableList = new List<String>();

            Stack<Token> s = new Stack<Token>();
            Stack<Token> opStack = new Stack<Token>();
            Stack<Token> functionStack = new Stack<Token>();
            foreach(Token bufferToken in Tokenise(strExpression)) {
                // first weed out the tokens to ignore
                if(bufferToken.Ignore) {
                    continue;
                }

                if(bufferToken.IsConstantOrVariable) {
                    Operand operand = new Operand(bufferToken.TrimmedText, true);
                    _CompiledRPNExpression.Add(operand);

                    // If we have found a variable (not a literal) add it to the list of variables found.
                    if(operand.OperandType == OperandType.Variable && !CSharpStaticClasses.ContainsKey(operand.Name)) {
                        variableList.Add(operand.Name);
                    }
                } else if(bufferToken.IsOpenBracket) {

                    opStack.Push(bufferToken);
                    functionStack.Push(bufferToken);
                } else if(bufferToken.IsClosedBracket) {
                    if(functionStack.Count > 0) {
                        // pump opstack until matching function call
                        if(functionStack.Pop().IsFunctionOpenBracket) {
                            s.Pop();
                        }
                    } else {
                        throw new ExpressionParserException("Parser.Exception.UnmatchedBrackets");
                    }

                    //clean operator stack
                    Token inner = opStack.Pop();
                    while(!inner.IsOpenBracket) {
                        AddOperator(inner);
                        if(opStack.Count == 0) {
                            throw new ExpressionParserException("Parser.Exception.UnmatchedBrackets");
                        }
                        inner = opStack.Pop();
                    }

                } else if(bufferToken.IsFunctionArgumentSeparator) {

                    //first pop arithmetic functions from stack
                    while(opStack.Count != 0) {
                        Token top = opStack.Peek();
                        if(top.IsOpenBracket)
                            break;

                        top = opStack.Pop();
                        AddOperator(top);
                    }

                    if(opStack.Count == 0) {
                        throw new ExpressionParserException("Parser.Exception.UnmatchedBrackets");
                    }

                    // Increment the argument count for the current function        
                    if(s.Count > 0) {
                        s.Peek().ArgumentCount++;
                    }
                } else { //operator logic

                    // first check for function methods support ">(?"
                    if(bufferToken.IsFunction) {
                        s.Push(bufferToken);
                    }

                    while(opStack.Count != 0 && !opStack.Peek().IsOpenBracket && bufferToken.CompareTo(opStack.Peek()) <= 0) {
                        Token op = opStack.Pop();
                        Operator buildOperator = AddOperator(op);
                        if(buildOperator != null && buildOperator is FunctionOperator) {
                            FunctionOperator functionOperator = (FunctionOperator)buildOperator;
                            if(functionOperator.FunctionType == FunctionType.Function) {

                                // check for minimum arguments
                                bool result = true;
                                int minimumParameters = 0;
                                int maximumParameters = 0;

                                FunctionDefinition functionDef = GetFunctionDefinition(functionOperator.FunctionName);
                                if(functionDef != null) {
                                    if((functionOperator.OperandCount < functionDef.MinimumParameters) ||
                                                    (functionOperator.OperandCount > functionDef.MaximumParameters)) {
                                        result = false;
                                    }
                                } else {
                                    result = IsValidFunctionSignature(functionOperator.FunctionName, functionOperator.OperandCount, out minimumParameters, out maximumParameters);
                                }

                                if(!result) {
                                    throw new ExpressionParserException("Parser.Exception.InvalidNumberOfParameters", functionOperator.FunctionName, functionOperator.OperandCount, minimumParameters, maximumParameters);
                                }
                            }
                        }
                    }
                    opStack.Push(bufferToken);
                }
            }

            // flush bufferToken in OpStack
            while(opStack.Count != 0) {
                Token bufferToken = opStack.Pop();
                if(bufferToken.IsOpenBracket) {
                    throw new ExpressionParserException("Parser.Exception.UnmatchedBrackets");
                }
                AddOperator(bufferToken);
            }
            return true;
        }

        private Operator AddOperator(Token token) {
            Operator op = null;
            if(token.IsArithmeticOperator) {
                op = new ArithmeticOperator(token.TrimmedText, _CompiledRPNExpression);
            } else if(token.IsComparisonOperator) {
                op = new ComparisonOperator(token.TrimmedText);
            } else if(token.IsLogicalOperator) {
                op = new LogicalOperator(token.TrimmedText);
            } else if(token.IsFunction) {
                op = new FunctionOperator(this, token);
            }

            if(op != null) {
                _CompiledRPNExpression.Add(op);
            } else {
                throw new ExpressionParserException("Parser.Exception.UnhandledOperator", token.SourceText);
            }

            return op;
        }

        /// <summary>
        /// Evaluates the compiled list of expression tokens representing an expression in RPN postfix notation.
        /// </summary>
        /// <returns>Value based on result of RPN Postfix evaluation.</returns>
        private Object EvaluateRPN() {
            Stack<Operand> S = new Stack<Operand>();
            foreach(Object T in _CompiledRPNExpression) {
                if(T is Operand) {
                    S.Push((Operand)T);
                } else if(T is Operator) {
                    Operator op = (Operator)T;

                    // Now send off to compiled function calls
                    if(op is FunctionOperator) {
                        FunctionOperator fo = (FunctionOperator)op;

                        ParameterList x = new ParameterList();

                        // first pop the arguments required from stack, 
                        // a function can have multiple arguments i.e. sum(5,2)
                        for(int i = 0; i < op.OperandCount; i++) {
                            Operand operand = RetrieveOperand(S);
                            x.Insert(0, operand);
                        }

                        Operand evalResult = null;

                        if(fo.FunctionType == FunctionType.Method || fo.FunctionType == FunctionType.Property) {
                            // now retrieve the specific object on which to invoke the operation(s)
                            Operand fr = RetrieveOperand(S);

                            evalResult = fo.Eval(fr, x);
                        } else {
                            evalResult = fo.Eval(x);
                        }

                        S.Push(evalResult);
                    } else if(op.OperandCount == 1) {
                        // function pops the argument and pushes the result
                        Operand operand = RetrieveOperand(S);
                        Operand evalResult = op.Eval(operand);
                        S.Push(evalResult);
                    } else if(op.OperandCount == 2) {
                        // operator pops the two required operands and 
                        // pushes the result
                        Operand right = RetrieveOperand(S);
                        Operand left = RetrieveOperand(S);
                        Operand evalResult = op.Eval(left, right);
                        S.Push(evalResult);
                    }
                }
            }
            _VariableListParsed = true;
            Operand result = RetrieveOperand(S);

            if(result != null) {
                return result.Value;
            } else {
                throw new ExpressionParserException("Parser.Exception.InvalidEvaluationNull");
            }
        }

        /// <summary>
        /// Resolve the value of a literal or variable operand.
        /// </summary>
        private Operand RetrieveOperand(Stack<Operand> operands) {
            Operand operand = operands.Pop();
            if(operand == null) {
                throw new ExpressionParserException("Parser.Exception.NullOperand");
            }
            switch (operand.OperandType) {
                // Deal with literals
            case OperandType.Literal:
                if(GetLiteralString(operand.Name, out string valueStringWithoutEnclosingQuotes)) {
                    operand.Value = valueStringWithoutEnclosingQuotes;
                }
                break;
            //We need to send it back to client code to return the type
            case OperandType.Variable:
                operand.Value = VariableEvaluator(operand.Name);
                break;
            default:
                break;
            }
            return operand;
        }

        private bool GetLiteralString(string literalId, out String literalString) {
            literalString = null;
            try {
                if(Int32.TryParse(literalId.Substring(STR_Literal.Length), out int literalStringIndex)) {
                    literalString = _Literals[literalStringIndex];
                    return true;
                }
            } catch {
                // ignored
            }
            return false;
        }
        protected FunctionDefinition GetFunctionDefinition(String functionName) {
            FunctionDefinition[] predefinedFunctions = GetFunctionDefinitions();
            FunctionDefinition result = null;
            int index = Array.FindIndex(predefinedFunctions, s => s.Name.Equals(functionName, StringComparison.OrdinalIgnoreCase));
            if(index > -1) {
                result = predefinedFunctions[index];
            }
            return result;
        }

        internal bool CoreFunctionEvaluator(string functionName, ParameterList operandList, out object result) {
            result = null;
            FunctionDefinition predefinedFunction = GetFunctionDefinition(functionName);

            if(predefinedFunction != null && predefinedFunction.FunctionEvaluator != null) {
                bool evaluateResult = false;
                try {
                    evaluateResult = predefinedFunction.FunctionEvaluator(functionName, operandList, out result);
                } catch(Exception ex) {
                    if(Tracer.TraceSwitch.TraceError) {
                        Tracer.WriteLine(ex.Message);
                    }
                }
                return evaluateResult;
            }

            return false;
        }

        public virtual FunctionDefinition[] GetFunctionDefinitions() {
            return FunctionDefinition.CoreFunctionDefinitions;
        }

        #endregion

        #endregion

        #region Abstract and Virtual Methods

        /// <summary>
        /// Allows the overriding object to define its own function set
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="paramCount"></param>
        /// <param name="minimumParameters"></param>
        /// <param name="maximumParameters"></param>
        /// <returns></returns>
        public abstract bool IsValidFunctionSignature(String functionName, int paramCount, out int minimumParameters, out int maximumParameters);

        /// <summary>
        /// "Evaluate" the value of the variable.
        /// </summary>
        /// <param name="variableName"></param>
        /// <returns></returns>
        public abstract Object VariableEvaluator(String variableName);

        /// <summary>
        /// Evalulate the value of a function call
        /// </summary>
        public abstract bool FunctionEvaluator(string functionName, ParameterList operandList, out object value);

        /// <summary>
        /// Display error message with format
        /// </summary>
        public abstract void DisplayError(String id, params object[] parameters);

        /// <summary>
        /// Display error message
        /// </summary>
        public abstract void DisplayError(String msg);

        #region static

        /// <summary>
        /// A trim mechanism to vet the C# classes made available.
        /// </summary>
        public static Dictionary<String, Type> CSharpStaticClasses =
            new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase) {
                { "Convert", typeof(Convert)},
                { "Path", typeof(Path)},
                { "File", typeof(File)},
                { "Directory", typeof(Directory)},
                { "String", typeof(string)},
                { "Regex", typeof(Regex)},
                { "Environment", typeof(Environment)},
                { "Math", typeof(Math)},
                { "Color", typeof(Color)},
                { "DateTime", typeof(DateTime)},
                { "Thread", typeof(System.Threading.Thread)},
                { "EventLogEntryType", typeof(System.Diagnostics.EventLogEntryType)},
            };


        /// <summary>
        /// A trim mechanism to vet the C# namespaces made available.
        /// </summary>
        public static List<String> CSharpNamespaces =
            new List<String>() {
                "System",
                "System.IO",
                "System.IO.Compression",
                "System.Text",
                "System.Text.RegularExpressions",
                "System.Drawing",
                "System.Threading",
                };

        #endregion

        #endregion
    }
    #endregion
}
