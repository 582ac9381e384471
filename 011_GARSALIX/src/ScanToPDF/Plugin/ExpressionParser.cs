/*
 * Evaluates template text in which brace-delimited segments such as {Name}, {Func(a,b)},
 * {Var.Prop.Method(x)} or {Expr:format} are resolved to values and merged back into the
 * surrounding text. TryParse drives the work: ParseExpression walks the text and passes each
 * outermost brace segment to EvaluateExpression. EvaluateExpression splits off a trailing format,
 * a dotted member chain and a function call, then resolves the head through
 * ExecuteSyntacticFunction, a static .NET type, or GetVariableValue. Each resolved value is
 * appended to a shared argument list and replaced by a "{n}" placeholder, which String.Format
 * fills in at the end. Nested arguments and inner brace expressions are evaluated by child parsers
 * that share the host instance, variable record, local collections and context of their parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Vallator.Parsers;


namespace ScanToPDF.Plugin
{
    /// <summary>
    /// Holds one expression, its cached result and the context used to resolve names. Instances can
    /// only be created from inside the assembly or by the parser itself, because every constructor
    /// is private or internal.
    /// </summary>
    public class ExpressionParser
    {
        /// <summary>
        /// Separates a segment from its trailing format specifier, as in {Date():yyyyMMdd}.
        /// EvaluateExpression re-attaches the text after it to the "{n}" placeholder, so
        /// String.Format applies it to the resolved value.
        /// </summary>
        public const string STR_CHAR_Formatting = ":";
        public const char CHAR_CHAR_Formatting = ':';
        /// <summary>
        /// Splits function arguments in SplitElements. A comma is kept inside an argument when it
        /// sits in nested brackets or in quotes that are inside the argument brackets.
        /// </summary>
        public const string STR_CHAR_FunctionParameterDelimitor = ",";
        public const char CHAR_CHAR_FunctionParameterDelimitor = ',';
        /// <summary>
        /// A head that starts with this prefix is treated as a static .NET class, as in
        /// {_Math.Max(1,2)}. IsGlobalDomain removes the prefix, and the remaining name must match
        /// one of the names tested in EvaluateExpression for a type to be found.
        /// </summary>
        public const string STR_CHAR_StaticClass = "_";
        /// <summary>
        /// Separates a segment's head from the chain of properties and methods that
        /// EvaluateExpression invokes by reflection. Only a dot outside brackets counts, so dots
        /// inside function arguments stay where they are.
        /// </summary>
        public const char CHAR_CHAR_PropertyDelimitor = '.';
        public const string STR_CHAR_FunctionBracketOpen = "(";
        public const string STR_CHAR_FunctionBracketClose = ")";
        public const char CHAR_CHAR_FunctionBracketOpen = '(';
        public const char CHAR_CHAR_FunctionBracketClose = ')';
        /// <summary>
        /// Quotes protect delimiters only while they sit inside brackets, both in
        /// FindBaseCharPosition and in SplitElements. EvaluateParameters removes one matching pair
        /// from around a literal argument.
        /// </summary>
        public const string STR_CHAR_DoubleQuotes = "\"";
        public const string STR_CHAR_SingleQuote = "'";
        public const char CHAR_CHAR_SingleQuote = '\'';
        public const char CHAR_CHAR_DoubleQuotes = '"';
        /// <summary>
        /// Braces mark the segments to be evaluated. Nested braces are counted, so only the
        /// outermost pair starts an evaluation and inner pairs stay in the segment text for child
        /// parsers.
        /// </summary>
        public const string STR_CHAR_ExpressionBracketOpen = "{";
        public const string STR_CHAR_ExpressionBracketClose = "}";
        public const char CHAR_CHAR_ExpressionBracketOpen = '{';
        public const char CHAR_CHAR_ExpressionBracketClose = '}';

        /// <summary>
        /// Built-in function names. InitialiseVariableAndFunctionDefinitions registers them with
        /// their argument counts, and ExecuteSyntacticFunction compares against them ignoring case.
        /// Any other registered name is passed to the host's EvaluateExternalFunction.
        /// </summary>
        public const string STR_SetVar = "SetVariable";
        public const string STR_Func_Date = "Date";
        public const string STR_Func_Substring = "SubString";
        public const string STR_Func_Extract = "Extract";
        public const string STR_Func_Ternary = "Ternary";
        public const string STR_Func_ConvertToInt = "ConvertToInt";
        public const string STR_Func_GetFileInfo = "GetFileInfo";
        public const string STR_Func_GetFolderInfo = "GetFolderInfo";
        public const string STR_Func_GetFileName = "GetFileName";
        public const string STR_Func_GetFileNameWithoutExtension = "GetFileNameWithoutExtension";
        public const string STR_Func_GetExtension = "GetExtension";
        public const string STR_Func_GetFolderName = "GetFolderName";
        public const string STR_Func_ValueMatchesRegex = "ValueMatchesRegex";
        public const string STR_Func_Translate = "Translate";
        public const string STR_Func_Replace = "Replace";
        public const string STR_Func_RegexReplace = "RegexReplace";
        public const string STR_Func_MultiReplace = "MultiReplace";
        public const string STR_Func_Trim = "Trim";
        public const string STR_Func_Capitalise = "Capitalise";
        public const string STR_Func_RemoveSpaces = "RemoveSpaces";
        public const string STR_Func_RemoveChars = "RemoveChars";
        /// <summary>
        /// Names wrapped in percent signs must be written with the signs inside the braces, for
        /// example {%UserName%}. GetVariableValue compares names ignoring case.
        /// </summary>
        public const string STR_DateTime = "%DateTime%";
        public const string STR_CurrentUserName = "%UserName%";
        /// <summary>
        /// Resolved by GetVariableValue from the static core folder properties. These names are not
        /// added to the variable definitions.
        /// </summary>
        public const string STR_ScanToPDFFolder = "AppPath";
        public const string STR_ScanToPDFPluginsFolder = "PluginsPath";
        public const string STR_ScanToPDFPluginsDataFolder = "PluginsDataPath";
        public const string STR_ScanToPDFApplicationDataFolder = "%ScanToPDFApplicationData%";
        public const string STR_ScanToPDFUserDataFolder = "%ScanToPDFUserData%";
        public const string STR_CommonApplicationDataFolder = "%CommonApplicationData%";
        public const string STR_ApplicationDataFolder = "%ApplicationData%";
        public const string STR_OutputFilePath = "OutputFilePath";
        public const string STR_PageCount = "PageCount";
        /// <summary>
        /// GetVariableValue has no dedicated branch for this name, so it is resolved through the
        /// local, page, document and global lookups like any other name.
        /// </summary>
        public const string STR_ImportFilePath = "ImportFilePath";
        /// <summary>
        /// GetVariableValue returns the host's MailUI value for this name.
        /// </summary>
        public const string STR_EmailFlag = "EmailFlag";
        public const string STR_DocumentProfilesFolderName = "DocumentType";
        public const string STR_BatchDocumentSavedCount = "BatchDocumentSavedCount";
        public const string STR_BatchTotalSavedPageCount = "BatchTotalSavedPageCount";
        public const string STR_BatchCapturedPageCount = "BatchCapturedPageCount";

        /// <summary>
        /// Names accepted as static-class heads without the underscore prefix. IsGlobalDomain
        /// matches them case-sensitively through List.Contains. EvaluateExpression then compares
        /// them ignoring case to choose the Type.
        /// </summary>
        public const string CSharpGlobalClassPath = "Path";
        public const string CSharpGlobalClassFile = "File";
        public const string CSharpGlobalClassDirectory = "Directory";
        public const string CSharpGlobalClassString = "String";
        public const string CSharpGlobalClassRegex = "Regex";
        public const string CSharpGlobalClassEnvironment = "Environment";
        public const string CSharpGlobalClassMath = "Math";
        public const string CSharpGlobalClassColor = "Color";
        public const string CSharpGlobalClassDateTime = "DateTime";
        public const string CSharpGlobalClassSpecialFolder = "SpecialFolder";
        /// <summary>
        /// This list is public, static and mutable. Adding a name lets IsGlobalDomain accept it,
        /// but a Type is only found for the names in the if-chain of EvaluateExpression.
        /// </summary>
        public static List<string> GlobalCsharpKeywords = new List<string> {
                                        CSharpGlobalClassPath,
                                        CSharpGlobalClassFile,
                                        CSharpGlobalClassDirectory,
                                        CSharpGlobalClassString,
                                        CSharpGlobalClassRegex,
                                        CSharpGlobalClassEnvironment,
                                        CSharpGlobalClassMath,
                                        CSharpGlobalClassColor,
                                        CSharpGlobalClassDateTime,
                                        CSharpGlobalClassSpecialFolder,
                                    };

        /// <summary>
        /// Set by TryParse. VariableNameList and VariableList use it to choose between the names
        /// recorded during evaluation and a static scan of the text.
        /// </summary>
        private bool parsed = false;
        /// <summary>
        /// Caches success. TryParse does nothing more while this is true, and the Expression setter
        /// clears it.
        /// </summary>
        private bool evaluatedOK = false;
        /// <summary>
        /// Searched in list order before any page, document or global lookup. It is shared by
        /// reference with child parsers.
        /// </summary>
        List<IScanToPDFValueCollection> LocalVarCollectionList;

        /// <summary>
        /// Returns true when the text has no "{" followed later by "}" with at least one character
        /// between them. For example, "a{}b" counts as evaluated and "a{x}b" does not.
        /// </summary>
        public static bool IsExpressionFullyEvaluated(string expression)
        {
            Regex regex = new Regex("\\{.+\\}");
            return !regex.IsMatch(expression); // evaluated if no matches found
        }

        /// <summary>
        /// A static scan that finds names without evaluating anything. It counts braces the same
        /// way ParseExpression does and converts each outermost segment with GetVarName. Duplicates
        /// and empty names are dropped, and names keep the order in which they first appear. For
        /// example, "{A}-{B:000}-{A}" gives [A, B].
        /// </summary>
        public static List<string> GetVariablesUsedInExpression(string txt)
        {
            List<string> vars=new List<string>();
            if (!string.IsNullOrEmpty(txt))
            {
                StringBuilder varBuffer = null;
                char[] charArray = txt.ToCharArray();
                // Brace nesting depth. Inner braces are copied into the buffer so that only the
                // outermost segment becomes a name.
                int bracketCount = 0;
                for (int i = 0; i < txt.Length; i++)
                {
                    char c = charArray[i];
                    switch (c)
                    {
                        case CHAR_CHAR_ExpressionBracketOpen:
                            if (bracketCount == 0)
                            {
                                varBuffer = new StringBuilder();
                            }
                            else
                            {
                                varBuffer.Append(c);
                            }
                            bracketCount++;
                            continue;
                        case CHAR_CHAR_ExpressionBracketClose:
                            // The depth never goes below zero. A stray "}" outside any segment
                            // finds varBuffer null and is ignored.
                            if (bracketCount > 0)
                            {
                                bracketCount--;
                            }
                            if (bracketCount == 0)
                            {
                                // transalte varBuffer to var name
                                if (varBuffer != null)
                                { 
                                    string varName = GetVarName(varBuffer);
                                    if (!string.IsNullOrEmpty(varName) && !vars.Contains(varName))
                                    {
                                        vars.Add(varName);
                                    }
                                    varBuffer = null;
                                }
                            }
                            else
                            {
                                // An inner closing brace belongs to the outer segment's text.
                                varBuffer.Append(c);
                            }
                            continue;
                        default:
                            // Text outside braces plays no part in finding names.
                            if (varBuffer != null)
                            {
                                varBuffer.Append(c);
                            }
                            continue;
                    }
                }
            }
            return vars;
        }

        /// <summary>
        /// Turns one segment's text into the name it depends on. Segments starting with "return "
        /// or "c#:" hold code and give null. Otherwise the first colon cuts off the format. For a
        /// function call, the first argument's text is returned. Example: "SubString(Name,0,3)"
        /// becomes "(Name,0,3)", then "Name,0,3", then "Name". "Date()" gives an empty string,
        /// which the caller skips. A dotted chain such as "Doc.Length" is returned whole.
        /// </summary>
        private static string GetVarName(StringBuilder var)
        {
            if (var == null)
            {
                return null;
            }
            string varName = var.ToString();
            if (varName.StartsWith("return ") || varName.StartsWith("c#:"))
            {
                varName = null;
            }
            else
            {
                // The first colon anywhere ends the name, so {PageCount:000} gives "PageCount".
                int pos = varName.IndexOf(":");
                if (pos > -1)
                {
                    varName = varName.Substring(0, pos);
                }
                //if function parse parameters
                pos = varName.IndexOf("(");
                if (pos > -1)
                {
                    // Keeps the bracketed argument list and drops the function name.
                    varName = varName.Substring(pos);
                    if (StringSurroundedBy(varName, "(", ")"))
                    {
                        varName = varName.Substring(1, varName.Length - 2);
                    }
                    pos = varName.IndexOf(",");
                    if (pos > -1)
                    {
                        try
                        {
                            varName = varName.Substring(0, pos);
                        }
                        catch { }
                    }
                }
            }
            return varName;
        }

        /// <summary>
        /// Removes the first and last character when both match the given strings, and otherwise
        /// returns the input unchanged. For example, "'abc'" with single quotes gives "abc".
        /// </summary>
        private static string RemoveSurroundingChars(string txt, string openingChar, string closingChar)
        {
            if (StringSurroundedBy(txt, openingChar, closingChar))
            {
                return txt.Substring(1, txt.Length - 2); ;
            }
            else
            {
                return txt;
            }
        }

        /// <summary>
        /// Tests both ends of the string. varName must not be null, because calling StartsWith on
        /// null throws.
        /// </summary>
        private static bool StringSurroundedBy(string varName, string openingChar, string closingChar)
        {
            return (varName.StartsWith(openingChar) && varName.EndsWith(closingChar));
        }



        /// <summary>
        /// The host supplies function definitions, tracing, global variables, dynamic code and
        /// document lookups. Every parser in a nesting tree shares the same host.
        /// </summary>
        IInternalScanToPDFInstance scanToPDFInternalInstance
        {
            get;
            set;
        }

        /// <summary>
        /// GetVariableValue's fallback branch writes every name it resolves here, together with its
        /// value (null included). After parsing, this therefore records the plain variables that
        /// were actually looked up. Child parsers share the same collection, so lookups in nested
        /// arguments are recorded too.
        /// </summary>
        IScanToPDFVariableCollection _VariableList
        {
            get;
            set;
        }

        /// <summary>
        /// When true, EvaluateExpression turns a null result into an empty string, so the segment
        /// disappears instead of staying in the output as "{...}". Child parsers copy this setting.
        /// </summary>
        public bool DefaultNullValuesToEmpty
        {
            get;
            set;
        }

        private string _Expression;

        public string Expression
        {
            get { return _Expression; }
            // Clears both flags so that the next TryParse evaluates again. EvaluatedExpression
            // keeps its old value until then.
            set
            {
                _Expression = value;
                parsed = false;
                evaluatedOK = false;
            }
        }

        private object _EvaluatedExpression;

        /// <summary>
        /// Holds a formatted string, or the raw object (for example a DateTime, int or FileInfo)
        /// when the whole expression is one segment without a format.
        /// </summary>
        public object EvaluatedExpression
        {
            get { return _EvaluatedExpression; }
            private set { _EvaluatedExpression = value; }
        }

        public string EvaluatedExpressionAsString
        {
            get
            {
                string s = null;
                // A null result is not a string, so it goes to Convert.ToString, which returns an
                // empty string for a null object.
                if (_EvaluatedExpression is string)
                {
                    s = (string)_EvaluatedExpression;
                }
                else
                {
                    try
                    {
                        // Other objects are converted to text with the current culture.
                        s = Convert.ToString(_EvaluatedExpression);
                    }
                    catch { }
                }
                return s;
            }
        }


        public bool IsFullyEvaluated
        {
            // Example: for "{Unknown}" with no value and DefaultNullValuesToEmpty false, the
            // result is the string "{Unknown}", so this returns false.
            get
            {
                string s = EvaluatedExpressionAsString;
                return (s != null && IsExpressionFullyEvaluated(s));
            }
        }

        public List<string> VariableNameList
        {
            // After parsing, this gives the names recorded in _VariableList by lookups. Before
            // parsing, it gives a static scan of the text. The two can differ: the scan reports a
            // function's first argument, while parsing records the names that reached the lookup
            // chain.
            get
            {
                if(parsed)
                {
                    return _VariableList.VariableNameList;
                }
                else
                {
                    return GetVariablesUsedInExpression(Expression);
                }
            }
        }
            
        public IScanToPDFVariableCollection VariableList
        {get
            {
                // Null until TryParse has run at least once since Expression was last set.
                if (parsed)
                {
                    return _VariableList;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// When true, ParseExpression drops tabs, carriage returns and line feeds inside braces, so
        /// an expression can span several lines. Text outside braces keeps them. The child-parser
        /// constructor does not copy this setting.
        /// </summary>
        public bool IgnoreFormatChars
        {
            get;
            set;
        }

        /// <summary>
        /// When set, OutputFilePath, PageCount and fallback name lookups use this document instead
        /// of the host's active output document. It is also passed to external functions.
        /// </summary>
        public ScanToPDFDocument ContextualDocument
        {
            get;
            set;
        }

        /// <summary>
        /// In the fallback lookup, a contextual page takes priority over the contextual document.
        /// </summary>
        public ScanToPDFPage ContextualPage
        {
            get;
            set;
        }


        /// <summary>
        /// Every parser tree starts here with a new, empty variable record.
        /// </summary>
        private ExpressionParser(IInternalScanToPDFInstance scanToPDFInternalInstance)
        {
            this.scanToPDFInternalInstance = scanToPDFInternalInstance;
            _VariableList = new ScanToPDFVariableCollection();
        }

        /// <summary>
        /// Builds a child parser for a nested argument or segment. The host, variable record, local
        /// collections, context and null handling are shared by reference or copied. Assigning
        /// Expression last resets the flags, so the child evaluates from scratch.
        /// </summary>
        private ExpressionParser(ExpressionParser exParser, string expression)
        {
            scanToPDFInternalInstance = exParser.scanToPDFInternalInstance;
            _VariableList = exParser._VariableList;
            LocalVarCollectionList = exParser.LocalVarCollectionList;
            ContextualPage = exParser.ContextualPage;
            ContextualDocument = exParser.ContextualDocument;
            DefaultNullValuesToEmpty = exParser.DefaultNullValuesToEmpty;
            Expression = expression;
        }

        internal ExpressionParser(IInternalScanToPDFInstance scanToPDFInternalInstance, string expression)
            : this(scanToPDFInternalInstance)
        {
            Expression = expression;
        }

        /// <summary>
        /// The single collection is wrapped in a list. A null collection stays in the list and is
        /// skipped during lookup.
        /// </summary>
        internal ExpressionParser(IInternalScanToPDFInstance scanToPDFInternalInstance, string expression, IScanToPDFValueCollection localVarCollection)
            : this(scanToPDFInternalInstance, expression)
        {
            LocalVarCollectionList = new List<IScanToPDFValueCollection> { localVarCollection };
        }

        internal ExpressionParser(IInternalScanToPDFInstance scanToPDFInternalInstance, string expression, List<IScanToPDFValueCollection> localVarCollectionList)
            : this(scanToPDFInternalInstance, expression)
        {
            LocalVarCollectionList = localVarCollectionList;
        }

        /// <summary>
        /// Registers the built-in names. Dictionary.Add throws ArgumentException when a key is
        /// already present, so each dictionary can be filled only once. A null dictionary is
        /// skipped.
        /// </summary>
        internal static void InitialiseVariableAndFunctionDefinitions(Dictionary<string, VariableDefinition> variableDefinitions, Dictionary<string, FunctionDefinition> functionDefinitions)
        {
            if (variableDefinitions != null)
            {
                variableDefinitions.Add(STR_DateTime, new VariableDefinition(STR_DateTime));
                variableDefinitions.Add(STR_CurrentUserName, new VariableDefinition(STR_CurrentUserName));
                variableDefinitions.Add(STR_ScanToPDFApplicationDataFolder, new VariableDefinition(STR_ScanToPDFApplicationDataFolder));
                variableDefinitions.Add(STR_ScanToPDFUserDataFolder, new VariableDefinition(STR_ScanToPDFUserDataFolder));
                variableDefinitions.Add(STR_ApplicationDataFolder, new VariableDefinition(STR_ApplicationDataFolder));
                variableDefinitions.Add(STR_OutputFilePath, new VariableDefinition(STR_OutputFilePath));
                variableDefinitions.Add(STR_PageCount, new VariableDefinition(STR_PageCount));
                variableDefinitions.Add(STR_ImportFilePath, new VariableDefinition(STR_ImportFilePath));
                variableDefinitions.Add(STR_BatchDocumentSavedCount, new VariableDefinition(STR_BatchDocumentSavedCount));
                variableDefinitions.Add(STR_BatchTotalSavedPageCount, new VariableDefinition(STR_BatchTotalSavedPageCount));
                variableDefinitions.Add(STR_BatchCapturedPageCount, new VariableDefinition(STR_BatchCapturedPageCount));
            }
            
            if (functionDefinitions != null)
            {
                // The two numbers are the minimum and maximum argument counts, which
                // ParseFunctionParameters enforces. For example, Date accepts 0 to 2 arguments and
                // RemoveChars accepts 2 to 10.
                functionDefinitions.Add(STR_SetVar, new FunctionDefinition(STR_SetVar, 2, 2));
                functionDefinitions.Add(STR_Func_Date, new FunctionDefinition(STR_Func_Date, 0, 2));
                functionDefinitions.Add(STR_Func_Trim, new FunctionDefinition(STR_Func_Trim, 1, 1));
                functionDefinitions.Add(STR_Func_Capitalise, new FunctionDefinition(STR_Func_Capitalise, 1, 1));
                functionDefinitions.Add(STR_Func_RemoveSpaces, new FunctionDefinition(STR_Func_RemoveSpaces, 1, 1));
                functionDefinitions.Add(STR_Func_RemoveChars, new FunctionDefinition(STR_Func_RemoveChars, 2, 10));
                functionDefinitions.Add(STR_Func_Substring, new FunctionDefinition(STR_Func_Substring, 2, 3));
                functionDefinitions.Add(STR_Func_GetFileInfo, new FunctionDefinition(STR_Func_GetFileInfo, 1, 1));
                functionDefinitions.Add(STR_Func_GetFolderInfo, new FunctionDefinition(STR_Func_GetFolderInfo, 1, 1));
                functionDefinitions.Add(STR_Func_Extract, new FunctionDefinition(STR_Func_Extract, 3, 3));
                functionDefinitions.Add(STR_Func_Ternary, new FunctionDefinition(STR_Func_Ternary, 3, 3));
                functionDefinitions.Add(STR_Func_ConvertToInt, new FunctionDefinition(STR_Func_ConvertToInt, 1, 1));
                functionDefinitions.Add(STR_Func_GetFileName, new FunctionDefinition(STR_Func_GetFileName, 1, 1));
                functionDefinitions.Add(STR_Func_GetFileNameWithoutExtension, new FunctionDefinition(STR_Func_GetFileNameWithoutExtension, 1, 1));
                functionDefinitions.Add(STR_Func_GetExtension, new FunctionDefinition(STR_Func_GetExtension, 1, 1));
                functionDefinitions.Add(STR_Func_GetFolderName, new FunctionDefinition(STR_Func_GetFolderName, 1, 1));

                functionDefinitions.Add(STR_Func_Translate, new FunctionDefinition(STR_Func_Translate, 3, 3));
                functionDefinitions.Add(STR_Func_Replace, new FunctionDefinition(STR_Func_Replace, 3, 3));
                functionDefinitions.Add(STR_Func_MultiReplace, new FunctionDefinition(STR_Func_MultiReplace, 3, 3));
                functionDefinitions.Add(STR_Func_RegexReplace, new FunctionDefinition(STR_Func_RegexReplace, 3, 3));
                functionDefinitions.Add(STR_Func_ValueMatchesRegex, new FunctionDefinition(STR_Func_ValueMatchesRegex, 2, 3));
            }
        }


        public bool TryParse()
        {
            // Runs again on every call while the previous result was not fully evaluated. Lookups
            // are repeated, and functions such as SetVariable execute again.
            if (!evaluatedOK)
            {   // if we assume nothing can be done then default to the original expression
                // If ParseExpression throws, the exception propagates and EvaluatedExpression is
                // left holding the raw text.
                EvaluatedExpression = Expression;
                EvaluatedExpression = ParseExpression(Expression);
                parsed = true;
                // Success is judged on the string form. A non-string result therefore counts as
                // evaluated unless its text contains a brace pair.
                evaluatedOK = IsFullyEvaluated;
            }
            return evaluatedOK;
        }

        public bool TryParse(out string result)
        {
            TryParse();
            result = EvaluatedExpressionAsString;
            return evaluatedOK;
        }

        public bool TryParse(out object result)
        {
            TryParse();
            result = EvaluatedExpression;
            return evaluatedOK;
        }

        /// <summary>
        /// Evaluates the text of one segment without its braces. The steps are: split off the
        /// format, split off the member chain, call a function or resolve the head, walk the chain,
        /// then store the value. The return value is the placeholder that replaces the segment.
        /// Example: "Date():yyyyMMdd" gives the format ":yyyyMMdd", the function Date with "()" and
        /// the value DateTime.Now. If collectedArgs already held one item, this returns
        /// "{1:yyyyMMdd}".
        /// </summary>
        private string EvaluateExpression(List<object> collectedArgs, string expressionToBeEvaluated)
        {
            string ongoingEvaluatedExpression = expressionToBeEvaluated;
            string postFormatChars = string.Empty;
            List<string> propertiesArray = null;
            string functionName = null;
            string parameters = string.Empty;

            // Code segments skip all splitting. The whole text then reaches GetVariableValue,
            // which passes it to the host's RunDynamicCode.
            if (!ongoingEvaluatedExpression.StartsWith("return ") && !ongoingEvaluatedExpression.StartsWith("c#:"))
            {
                // Only a colon outside brackets and quotes counts, so a colon inside a function
                // argument is kept.
                int pos = FindPostFormattingCharPosition(ongoingEvaluatedExpression);
                if (pos > -1)
                {
                    if (ongoingEvaluatedExpression.Length > (pos + 1))
                    {
                        postFormatChars = ongoingEvaluatedExpression.Substring(pos + 1);
                    }
                    else
                    {
                        postFormatChars = string.Empty;
                    }
                    // Quotes around the format are removed, so {X:'000'} gives ":000". A colon
                    // with nothing after it leaves postFormatChars empty.
                    if (StringSurroundedBy(postFormatChars, STR_CHAR_DoubleQuotes, STR_CHAR_DoubleQuotes))
                    {
                        postFormatChars = RemoveSurroundingChars(postFormatChars, STR_CHAR_DoubleQuotes, STR_CHAR_DoubleQuotes);
                    }
                    else if (StringSurroundedBy(postFormatChars, STR_CHAR_SingleQuote, STR_CHAR_SingleQuote))
                    {
                        postFormatChars = RemoveSurroundingChars(postFormatChars, STR_CHAR_SingleQuote, STR_CHAR_SingleQuote);
                    }
                    if (postFormatChars != string.Empty)
                    {
                        postFormatChars = STR_CHAR_Formatting + postFormatChars;
                    }
                    ongoingEvaluatedExpression = ongoingEvaluatedExpression.Substring(0, pos);
                }

                // The expression is cut at the first dot outside brackets. For example,
                // "Name.Trim().Length" leaves the head "Name" and the chain ["Trim()", "Length"].
                propertiesArray = GetPropertyCascade(ref ongoingEvaluatedExpression);

                // The first "(" in the head marks a function call. For "Extract(a,b,c)",
                // functionName is "Extract" and parameters is "(a,b,c)", brackets included.
                pos = ongoingEvaluatedExpression.IndexOf(STR_CHAR_FunctionBracketOpen);
                if (pos > -1)
                {
                    functionName = ongoingEvaluatedExpression.Substring(0, pos);
                    parameters = ongoingEvaluatedExpression.Substring(pos);
                }
            }


            object evaluatedValue = null;
            bool globalDomain = false; 
            if (!String.IsNullOrEmpty(functionName))
            {
                evaluatedValue = ExecuteSyntacticFunction(functionName, parameters);
            }
            else
            {
                string conString;
                // A static-class head needs a member chain, so a bare "Path" is looked up as a
                // variable. For a static head, evaluatedValue stays null, as needed for invoking
                // static members.
                if (IsGlobalDomain(ongoingEvaluatedExpression, propertiesArray, out conString))
                {
                    globalDomain = true;
                    ongoingEvaluatedExpression = conString;
                }
                else
                {
                    evaluatedValue = GetVariableValue(ongoingEvaluatedExpression);
                }
            }

            // Each chain item is applied to the current value in turn. An item with "(" is a
            // method call. Any other item becomes a "get_" accessor name, so "Length" becomes
            // "get_Length". Fields cannot be reached, because only GetMethod is used.
            if (propertiesArray != null && propertiesArray.Count > 0)
            {
                foreach (string item in propertiesArray)
                {
                    string methodName = null;
                    List<object> methodParams = null;
                    bool isProperty = false;

                    int pos = item.IndexOf(STR_CHAR_FunctionBracketOpen);
                    if (pos > -1)
                    {
                        methodName = item.Substring(0, pos);
                        string functionParameters = item.Substring(pos);
                        // "()" means a call without arguments. Other argument lists go through
                        // SplitElements and EvaluateParameters, so they can hold literals,
                        // variable names or nested expressions.
                        if (functionParameters == (STR_CHAR_FunctionBracketOpen + STR_CHAR_FunctionBracketClose))
                        {
                            methodParams = null;
                        }
                        else if (StringSurroundedBy(functionParameters, STR_CHAR_FunctionBracketOpen, STR_CHAR_FunctionBracketClose))
                        {
                            methodParams = EvaluateParameters(SplitElements(functionParameters, CHAR_CHAR_FunctionParameterDelimitor));
                        }
                    }
                    else
                    {
                        methodName = "get_" + item;
                        isProperty = true;
                    }

                    
                    Type type = null;
                    // A static head picks its Type by name, ignoring case. Any other head uses the
                    // runtime type of the current value.
                    if (globalDomain)
                    {
                        if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassPath, true) == 0)
                        {
                            type = typeof(Path);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassFile, true) == 0)
                        {
                            type = typeof(File);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassDirectory, true) == 0)
                        {
                            type = typeof(Directory);
                         }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassString, true) == 0)
                        {
                            type = typeof(string);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassRegex, true) == 0)
                        {
                            type = typeof(Regex);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassEnvironment, true) == 0)
                        {
                            type = typeof(Environment);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassMath, true) == 0)
                        {
                            type = typeof(Math);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassColor, true) == 0)
                        {
                            type = typeof(System.Drawing.Color);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassDateTime, true) == 0)
                        {
                            type = typeof(DateTime);
                        }
                        else if (String.Compare(ongoingEvaluatedExpression, CSharpGlobalClassSpecialFolder, true) == 0)
                        {
                            type = typeof(Environment.SpecialFolder);
                        }
                    }
                    else
                    {
                        try
                        {
                            // If the current value is null, GetType throws and the exception is
                            // traced. type stays null, no member is found, and the value stays
                            // null for the rest of the chain.
                            type = evaluatedValue.GetType();
                        }
                        catch (Exception ex)
                        {
                            // no real exception - since we cannot know the type used - either an issue with the expression or we simply cannot evaluate a property of the last evaluated type
                            if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0} - Unknown var type or unassigned object\n{1}",
                                    methodName, ex.Message));
                            }
                        }
                    }

                    MethodInfo methodInfo = null;
                    if (type != null)
                    {
                        try
                        {
                            if (globalDomain)
                            {
                                // For an enum type such as SpecialFolder, a member name without
                                // arguments is parsed as an enum value, after the "get_" prefix is
                                // removed. An unknown name leaves the value unchanged.
                                if (type.BaseType == typeof(Enum))
                                {
                                    if (methodParams == null)
                                    {
                                        object enumValue = null;
                                        string check = methodName;
                                        if (check.StartsWith("get_"))
                                        {
                                            check = check.Substring(4);
                                        }
                                        try
                                        {
                                            enumValue = Enum.Parse(type, check);
                                        }
                                        catch { }
                                        if (enumValue != null)
                                        {
                                            evaluatedValue = enumValue;
                                            methodInfo = null;
                                        }
                                    }
                                }
                                else
                                {
                                    // Static heads only see public static methods. Instance values
                                    // use GetMethod by name, which throws AmbiguousMatchException
                                    // when the name is overloaded.
                                    methodInfo = type.GetMethod(methodName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                                }
                            }
                            else
                            {
                                methodInfo = type.GetMethod(methodName);
                            }
                        }
                        catch (System.Reflection.AmbiguousMatchException)
                        {
                            // There is no method with these params but there could be an override so return the method that does not take params
                            if (methodParams == null)
                            {
                                try
                                {
                                    methodInfo = type.GetMethod(methodName, System.Type.EmptyTypes);
                                }
                                catch (Exception ex)
                                {
                                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                                    {
                                        scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}",
                                            methodName, ex.Message));
                                    }
                                }
                            }
                            else
                            {
                                List<Type> typeParams = new List<Type>();
                                
                                foreach (object objParam in methodParams)
                                {
                                    Type tParam = null;
                                    if (objParam != null)
                                    {
                                        tParam = objParam.GetType();
                                    }
                                    else
                                    {
                                        tParam = typeof(Object);
                                    }
                                    typeParams.Add(tParam);
                                }
                                try
                                {
                                    methodInfo = type.GetMethod(methodName, typeParams.ToArray());
                                    // When no string.Format overload matches the argument types,
                                    // the (string, object[]) overload is chosen. Invoking it with
                                    // a number of arguments other than two raises
                                    // TargetParameterCountException, which is handled below.
                                    if (methodInfo == null && type == typeof(string) && String.Compare(methodName, "Format", true) == 0)
                                    {
                                        methodInfo = type.GetMethod(methodName, new Type[]{typeof(string),typeof(object[])});
                                    }

                                }
                                catch (Exception ex)
                                {
                                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                                    {
                                        scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}", 
                                            methodName, ex.Message));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}", 
                                    methodName, ex.Message));
                            }
                        }
                    }
                    // Only the first chain item is resolved against a static class. Later items
                    // dispatch on the runtime type of the value returned.
                    globalDomain = false;
                    // When no member is found, evaluatedValue keeps the previous step's value, and
                    // the rest of the chain continues from there.
                    if (methodInfo != null)
                    {
                        try
                        {
                            // Properties and calls without arguments are invoked with no
                            // arguments. For static members, evaluatedValue is null and acts as
                            // the target.
                            if (isProperty || methodParams == null)
                            {
                                evaluatedValue = methodInfo.Invoke(evaluatedValue, null);
                            }
                            else
                            {
                                evaluatedValue = methodInfo.Invoke(evaluatedValue, methodParams.ToArray());
                            }
                        }
                        catch(System.Reflection.TargetParameterCountException ex)
                        {
                            // Calls String.Format directly: the first argument is the format and
                            // the rest are its values. The first element is removed from
                            // methodParams to build that array.
                            if (type == typeof(string) && String.Compare(methodName, "Format", true) == 0)
                            {
                                try
                                {
                                    string format = (string)methodParams[0];
                                    methodParams.RemoveAt(0);
                                    evaluatedValue = String.Format(format, methodParams.ToArray());
                                }
                                catch
                                {
                                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                                    {
                                        scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0}\n{1}",
                                        methodName, ex.Message));
                                    }
                                }
                            }
                            else
                            {
                                if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                                {
                                    scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0}\n{1}",
                                    methodName, ex.Message));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                            {
                                scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating object property/method {0}\n{1}", 
                                    methodName, ex.Message));
                            }
                        }
                    }
                }
            }
            if (DefaultNullValuesToEmpty && evaluatedValue == null)
            {
                evaluatedValue = string.Empty;
            }

            // An unresolved segment is stored as its original text in braces. The format is
            // dropped so that String.Format inserts that text as it is rather than applying the
            // format to it.
            if (evaluatedValue == null)
            {
                collectedArgs.Add("{" + expressionToBeEvaluated + "}");
                postFormatChars = string.Empty;
            }
            else
            {
                collectedArgs.Add(evaluatedValue);
            }
            // The placeholder index is this value's position in collectedArgs. For example, the
            // third stored value gives "{2}" or "{2:000}".
            return "{" + (collectedArgs.Count - 1).ToString() + postFormatChars + "}";
        }

        /// <summary>
        /// Cuts the ref string at the first dot outside brackets and returns the chain items, or
        /// null when there is no such dot. A trailing dot, as in "Name.", leaves an empty chain,
        /// which callers treat like no chain.
        /// </summary>
        private List<string> GetPropertyCascade(ref string ongoingEvaluatedExpression)
        {
            List<string> properties = null;
            int pos = FindBaseCharPosition(ongoingEvaluatedExpression, CHAR_CHAR_PropertyDelimitor);
            if (pos > -1)
            {
                try
                {
                    string linkedProperties = ongoingEvaluatedExpression.Substring(pos + 1);
                    properties = SplitElements(linkedProperties, CHAR_CHAR_PropertyDelimitor);
                }
                catch { }
                ongoingEvaluatedExpression = ongoingEvaluatedExpression.Substring(0, pos);
            }
            return properties;
        }

        /// <summary>
        /// Used by EvaluateParameters to test a raw argument. The ref cut applies only to this
        /// method's local copy, so the caller's string is unchanged.
        /// </summary>
        private bool IsGlobalDomain(string ongoingEvaluatedExpression)
        {
            List<string> properties = GetPropertyCascade(ref ongoingEvaluatedExpression);
            string conString;
            return IsGlobalDomain(ongoingEvaluatedExpression, properties, out conString);
        }

        /// <summary>
        /// A head counts as a static class in two cases, and only when a member chain follows.
        /// Either it appears in GlobalCsharpKeywords (a case-sensitive match), or it starts with
        /// "_" (everything after the underscore is used). For example, "_Math" with a chain gives
        /// "Math", while "path" with a chain is looked up as a variable.
        /// </summary>
        private bool IsGlobalDomain(string ongoingEvaluatedExpression, List<string> properties, out string conString)
        {
            bool globalDomain = false;
            conString = null;
            if (properties != null && properties.Count > 0)
            {
                if (GlobalCsharpKeywords.Contains(ongoingEvaluatedExpression))
                {
                    globalDomain = true;
                    conString = ongoingEvaluatedExpression;
                }
                else if (ongoingEvaluatedExpression.StartsWith(STR_CHAR_StaticClass))
                {
                    globalDomain = true;
                    conString = ongoingEvaluatedExpression.Substring(1);
                }
            }
            return globalDomain;
        }

        /// <summary>
        /// Finds the colon that separates a format, outside brackets and quotes. The colon is
        /// discarded as a separator when a top-level closing brace follows it.
        /// </summary>
        private int FindPostFormattingCharPosition(string expression)
        {
            int pos = FindBaseCharPosition(expression, CHAR_CHAR_Formatting);
            int close = FindBaseCharPosition(expression, CHAR_CHAR_ExpressionBracketClose);
            if (close > pos)
            {
                pos = -1;
            }
            return pos;
        }

        /// <summary>
        /// Returns the index of the first charToLocate that lies outside "(" and "{" nesting and
        /// outside quotes, or -1. Brackets are tracked on a stack: ")" only pops "(" and "}" only
        /// pops "{". Example: searching for '.' in "Replace(a.b,x,y).Length" skips the inner dot
        /// and returns the index of the dot before "Length".
        /// </summary>
        private int FindBaseCharPosition(string expressionToParse, char charToLocate)
        {
            if (String.IsNullOrEmpty(expressionToParse))
            {
                return -1;
            }
            Stack<char> OBStack = new Stack<char>();
            char[] charArray = expressionToParse.ToCharArray();
            char escapedString = '\0';
            for (int i = 0; i < expressionToParse.Length; i++)
            {
                char c = charArray[i];
                // The target is tested before the bracket handling. When searching for '}' or ')',
                // matching characters therefore never pop the stack.
                if (c == charToLocate)
                {
                    if (escapedString == 0 && OBStack.Count == 0)
                    {
                        return i;
                    }
                    continue;
                }
                switch (c)
                {
                    case CHAR_CHAR_PropertyDelimitor:
                    case CHAR_CHAR_Formatting:
                        continue;
                    case CHAR_CHAR_DoubleQuotes:
                    case CHAR_CHAR_SingleQuote:
                        // Quotes start or end escaping only inside brackets. While one kind of
                        // quote is open, the other kind is ignored.
                        if (OBStack.Count > 0)
                        {
                            if (escapedString == c)
                            {
                                escapedString = '\0';
                            }
                            else if (escapedString == 0)
                            {
                                escapedString = c;
                            }
                        }
                        continue;
                    case CHAR_CHAR_FunctionBracketOpen:
                    case CHAR_CHAR_ExpressionBracketOpen:
                        if (escapedString == 0)
                        {
                            OBStack.Push(c);
                        }
                        if (c == CHAR_CHAR_FunctionBracketOpen && OBStack.Count == 1)
                        {//ignore function parameter brackets
                            continue;
                        }
                        continue;
                    case CHAR_CHAR_ExpressionBracketClose:
                        if (escapedString != 0 || OBStack.Count <= 0 || OBStack.Peek() != CHAR_CHAR_ExpressionBracketOpen)
                        {
                            continue;
                        }
                        OBStack.Pop();
                        continue;
                    case CHAR_CHAR_FunctionBracketClose:
                        if (escapedString == 0 && OBStack.Count > 0)
                        {
                            char openBracket = OBStack.Peek();
                            if (openBracket == CHAR_CHAR_FunctionBracketOpen)
                            {
                                OBStack.Pop();
                            }
                        }
                        continue;
                    default:
                        continue;
                }
            }
            return -1;
        }

        /// <summary>
        /// Checks the argument count and evaluates the arguments through ParseFunctionParameters,
        /// then dispatches on the function name, ignoring case. Unknown registered names are passed
        /// to the host along with the raw argument text, the evaluated arguments and the context.
        /// Any path that returns nothing reaches the trace at the end and returns null, so the
        /// segment stays unresolved or, with DefaultNullValuesToEmpty, becomes empty.
        /// </summary>
        private object ExecuteSyntacticFunction(string functionName, string functionParametersToBeParsed)
        {
            List<object> collectedParameters;
            // FunctionParameters arrive in the format (param1[,param2[, ... [, paramN]]]) i.e. wrapped with brackets
            if (ParseFunctionParameters(functionName, functionParametersToBeParsed, out collectedParameters))
            {
                if (String.Compare(functionName, STR_SetVar, true) == 0)
                {
                    // The name must be a string, so it should be quoted, as in
                    // SetVariable('Total', 5). An unquoted name is resolved as a variable first.
                    // The value can be any evaluated type. This branch returns nothing, so control
                    // continues to the end of the method.
                    string varName= GetStringFunctionParameter(collectedParameters, 1);
                    if (!string.IsNullOrEmpty(varName))
                    {
                        object varValue= GetFunctionParameter(collectedParameters, 2);
                        scanToPDFInternalInstance.GlobalVars.Write(varName, varValue);
                    }
                }
                else if (String.Compare(functionName, STR_Func_Date, true) == 0)
                {
                    // Date() has no arguments, so collectedParameters is null and the current time
                    // is returned. With one argument, Convert.ToDateTime is used, which parses
                    // strings with the current culture.
                    object dateTime = GetFunctionParameter(collectedParameters, 1);
                    if (dateTime == null)
                    {
                        return DateTime.Now;
                    }
                    string format = GetStringFunctionParameter(collectedParameters, 2);
                    if (String.IsNullOrEmpty(format))
                    {
                        try
                        {
                            return Convert.ToDateTime(dateTime);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // With a format, the first argument must be a string. DateTime.ParseExact
                        // uses the current culture, and NoCurrentDateDefault makes a time-only
                        // format produce the date 1/1/0001. Any failure returns null.
                        try
                        {
                            string dateAsString = dateTime as string;
                            return DateTime.ParseExact(dateAsString, format, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.NoCurrentDateDefault);
                            // use what the user asked for
                        }
                        catch
                        {
                        }
                    }
                }
                else if (String.Compare(functionName, STR_Func_Substring, true) == 0)
                {
                    // SubString(text, start[, length]) uses a zero-based start and trims length to
                    // what remains. For example, SubString('ABCDEF',2,10) trims the length to 4
                    // and gives "CDEF". A start beyond the text, a number outside Int16 range, or
                    // a non-string text throws, is caught and gives null.
                    try
                    {
                        string data = GetStringFunctionParameter(collectedParameters, 1);
                        int startPos = Convert.ToInt16(GetFunctionParameter(collectedParameters, 2));
                        if (collectedParameters.Count > 2)
                        {
                            int length = Convert.ToInt16(GetFunctionParameter(collectedParameters, 3));
                            if (length > data.Length - startPos)
                            {
                                length = data.Length - startPos;
                            }
                            return data.Substring(startPos, length);
                        }
                        else
                        {
                            return data.Substring(startPos);
                        }
                    }
                    catch
                    {
                    }
                }
                else if (String.Compare(functionName, STR_Func_Trim, true) == 0)
                {
                    // Empty or non-string input returns nothing here, so the result is null.
                    string toBeTrimmed = GetStringFunctionParameter(collectedParameters, 1);
                    if (!string.IsNullOrEmpty(toBeTrimmed))
                    {
                        return toBeTrimmed.Trim();
                    }
                }
                else if (String.Compare(functionName, STR_Func_Capitalise, true) == 0)
                {
                    string toBeCapitalise = GetStringFunctionParameter(collectedParameters, 1);
                    if (!string.IsNullOrEmpty(toBeCapitalise))
                    {
                        // ToTitleCase uses the current culture. Words already written entirely in
                        // upper case are left unchanged. For example, "hello world" gives "Hello
                        // World".
                        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(toBeCapitalise);
                    }
                }
                else if (String.Compare(functionName, STR_Func_RemoveSpaces, true) == 0)
                {
                    string toBeStripped = GetStringFunctionParameter(collectedParameters, 1);
                    if (!string.IsNullOrEmpty(toBeStripped))
                    {
                        // Only the plain space character is removed. Tabs and other whitespace
                        // stay.
                        return toBeStripped.Replace(" ", string.Empty);
                    }
                }
                else if (String.Compare(functionName, STR_Func_RemoveChars, true) == 0)
                {
                    // RemoveChars(text, c1, ...) builds a set of characters from the arguments
                    // after the first. A string adds all of its characters, a char adds itself
                    // (for example one made by the &XX hex form), and an int is converted to a
                    // char code. Other argument types are ignored. For example,
                    // RemoveChars('a-b/c','-/') gives "abc". Empty or non-string text is returned
                    // as it is.
                    string toBeStripped = GetStringFunctionParameter(collectedParameters, 1);
                    if (!string.IsNullOrEmpty(toBeStripped))
                    {
                        StringBuilder charList= new StringBuilder();
                        for(int i=2;i<=collectedParameters.Count;i++)
                        {
                            object obj= GetFunctionParameter(collectedParameters, i);
                            if (obj is string)
                            {
                                charList.Append((string)obj);
                            }
                            else if (obj is char)
                            {
                                charList.Append((char)obj);
                            }
                            else if (obj is int)
                            {
                                try
                                {
                                    var c= Convert.ToChar(obj);
                                    charList.Append(c);
                                }
                                catch(Exception ex)
                                {
                                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                                    {
                                        scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating function {0} - Invalid parameters {1} does not evaluate to a valid char\n{2}", functionName, obj, ex.Message));
                                    }
                                }
                            }
                        }
                        if (charList.Length > 0)
                        {
                            string chars = charList.ToString();
                            StringBuilder sb = new StringBuilder();
                            for (int i = 0; i < toBeStripped.Length; i++)
                            {
                                if (chars.IndexOf(toBeStripped[i]) < 0)
                                {
                                    sb.Append(toBeStripped[i]);
                                }
                            }
                            return sb.ToString();
                        }
                    }
                    return toBeStripped;
                }
                else if (String.Compare(functionName, STR_Func_Extract, true) == 0)
                {
                    try
                    {
                        // Extract(text, separator, n) returns the nth piece, counting from 1. For
                        // example, Extract('a--b--c','--',2) gives "b". An empty separator or an
                        // out-of-range position gives an empty string. A non-string text or
                        // separator throws, is caught, and gives null.
                        string splitString = GetStringFunctionParameter(collectedParameters, 2);
                        // Trim removes every leading and trailing double quote, not just one pair.
                        splitString = splitString.Trim(STR_CHAR_DoubleQuotes.ToCharArray());
                        if (splitString == string.Empty)
                        {
                            return string.Empty;
                        }
                        string[] splits=SplitByString(GetStringFunctionParameter(collectedParameters, 1), splitString);
                        int position = Convert.ToInt16(GetFunctionParameter(collectedParameters, 3));
                        if (position >= 1 && position <= splits.Length)
                        {
                            return splits[position - 1];
                        }
                        return string.Empty;
                    }
                    catch
                    {
                    }
                }
                else if (String.Compare(functionName, STR_Func_Ternary, true) == 0)
                {
                    // Ternary(condition, ifTrue, ifFalse) works as follows. A string condition is
                    // resolved by the host, and null is returned if it cannot be resolved. A null
                    // condition selects the third argument. A bool selects directly, so
                    // Ternary(true,'Y','N') gives "Y". Any other type, such as an int, returns
                    // nothing here and ends as null.
                    object functionEvaluation = GetFunctionParameter(collectedParameters,1);
                    if (functionEvaluation is string)
                    {
                        string condExpression = functionEvaluation as string;
                        bool resultOfCondition;

                        if (scanToPDFInternalInstance.ResolveCondition(condExpression, false, out resultOfCondition))
                        {
                            if (!resultOfCondition)
                            {
                                return GetFunctionParameter(collectedParameters, 3);
                            }
                            else
                            {
                                return GetFunctionParameter(collectedParameters, 2);
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (functionEvaluation == null)
                    {
                        return GetFunctionParameter(collectedParameters, 3);
                    }
                    else if (functionEvaluation is bool)
                    {
                        if ((bool)functionEvaluation == false)
                        {
                            return GetFunctionParameter(collectedParameters, 3);
                        }
                        else
                        {
                            return GetFunctionParameter(collectedParameters, 2);
                        }
                    }
                }
                else if (String.Compare(functionName, STR_Func_ConvertToInt, true) == 0)
                {
                    // Only string arguments are converted, for example ConvertToInt('42') or a
                    // variable holding "42" gives 42. Unquoted numbers are already ints after
                    // EvaluateParameters and are not strings, so they give null.
                    string rawValue = GetStringFunctionParameter(collectedParameters, 1);
                    int result;
                    if (!String.IsNullOrEmpty(rawValue) && Int32.TryParse(rawValue, out result))
                    {
                        return result;
                    }
                    return null;
                }
                else if (String.Compare(functionName, STR_Func_GetFileInfo, true) == 0)
                {
                    // The FileInfo object can be followed by a member chain, as in
                    // {GetFileInfo(ImportFilePath).Length}. A null or invalid path throws in the
                    // constructor and gives null.
                    object obj = null;
                    try
                    {
                        obj = new FileInfo(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return obj;
                }
                else if (String.Compare(functionName, STR_Func_GetFolderInfo, true) == 0)
                {
                    object obj = null;
                    try
                    {
                        obj = new DirectoryInfo(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return obj;
                }
                else if (String.Compare(functionName, STR_Func_GetFileName, true) == 0)
                {
                    // The Path helpers return null when the argument is not a string or when the
                    // call throws.
                    string rtn = null;
                    try
                    {
                        rtn = Path.GetFileName(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return rtn;
                }
                else if (String.Compare(functionName, STR_Func_GetFileNameWithoutExtension, true) == 0)
                {
                    string rtn=null;
                    try
                    {
                        rtn = Path.GetFileNameWithoutExtension(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return rtn;
                }
                else if (String.Compare(functionName, STR_Func_GetExtension, true) == 0)
                {
                    string rtn = null;
                    try
                    {
                        rtn = Path.GetExtension(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return rtn;
                }
                else if (String.Compare(functionName, STR_Func_GetFolderName, true) == 0)
                {
                    string rtn = null;
                    try
                    {
                        rtn = Path.GetDirectoryName(GetStringFunctionParameter(collectedParameters, 1));
                    }
                    catch { }
                    return rtn;
                }
                else if (String.Compare(functionName, STR_Func_Replace, true) == 0)
                {
                    // Plain, case-sensitive replacement of every occurrence. Null is returned when
                    // any of the three arguments is not a string.
                    string data = GetStringFunctionParameter(collectedParameters, 1);
                    string token = GetStringFunctionParameter(collectedParameters, 2);
                    string change = GetStringFunctionParameter(collectedParameters, 3);

                    if (data != null && token!=null && change!=null)
                    {
                        return data.Replace(token , change);
                    }
                    return null;
                }
                else if (String.Compare(functionName, STR_Func_MultiReplace, true) == 0)
                {
                    // Tokens and replacements are split on '|' and paired by index, then applied
                    // in order, so later tokens see earlier results. For example,
                    // MultiReplace('cat','c|a','b|o') gives "bat" and then "bot". Tokens without a
                    // matching replacement, or empty tokens, are skipped.
                    string data = GetStringFunctionParameter(collectedParameters, 1);
                    string tokens = GetStringFunctionParameter(collectedParameters, 2);
                    string[] tokenArray = tokens != null ? tokens.Split('|') : null;
                    string changes = GetStringFunctionParameter(collectedParameters, 3);
                    string[] changesArray = changes != null ? changes.Split('|') : null;

                    if (data != null && tokenArray != null && changesArray != null)
                    {
                        string result = data;
                        try
                        {
                            for (int i = 0; i < tokenArray.Length; i++)
                            {
                                string token = null;
                                try
                                {
                                    token = tokenArray[i];
                                }
                                catch { }
                                string change = null;
                                try
                                {
                                    change = changesArray[i];
                                }
                                catch { }
                                if (!string.IsNullOrEmpty(token) && change != null)
                                {
                                    result = result.Replace(token, change);
                                }
                            }
                        }
                        catch { }
                        return result;
                    }
                    return null;
                }
                else if (String.Compare(functionName, STR_Func_RegexReplace, true) == 0)
                {
                    // Patterns and replacements are split on '#', so '#' cannot appear in either
                    // one. A pattern that does not compile is skipped. Replacements can use group
                    // references such as $1. A pattern without a matching replacement throws an
                    // index exception, which stops the loop and returns the result so far.
                    string data = GetStringFunctionParameter(collectedParameters, 1);
                    string tokens = GetStringFunctionParameter(collectedParameters, 2);
                    string[] tokenArray = tokens != null ? tokens.Split('#') : null;
                    string changes = GetStringFunctionParameter(collectedParameters, 3);
                    string[] changesArray = changes != null ? changes.Split('#') : null;


                    if (data != null && tokenArray != null && changesArray != null)
                    {
                        string result = data;
                        try
                        {
                            for (int i = 0; i < tokenArray.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(tokenArray[i]))
                                {
                                    Regex regex = null;
                                    try
                                    {
                                        regex = new Regex(tokenArray[i]);
                                    }
                                    catch { }
                                    if (regex != null)
                                    {
                                        result = regex.Replace(result, changesArray[i]);
                                    }
                                }
                            }
                        }
                        catch { }
                        return result;
                    }
                    return null;
                }
                else if (String.Compare(functionName, STR_Func_Translate, true) == 0)
                {
                    // Translate(value, 'A|B|C', '1|2') compares the value with each option using
                    // case-sensitive culture comparison, and the first match wins. For example,
                    // 'B' gives "2". 'C' matches but has no replacement, so it gives "". No match
                    // or a missing list gives null.
                    string result = null;
                    string[] possibles = null;
                    string[] results = null;
                    string data = GetStringFunctionParameter(collectedParameters, 1);

                    string posstr = GetStringFunctionParameter(collectedParameters, 2);
                    if (posstr != null)
                    {
                        possibles = posstr.Split('|');
                    }
                    string resultstr = GetStringFunctionParameter(collectedParameters, 3);
                    if (resultstr != null)
                    {
                        results = resultstr.Split('|');
                    }

                    if (possibles != null && results != null)
                    {
                        try
                        {
                            for (int i = 0; i < possibles.Length; i++)
                            {
                                if (String.Compare(data, possibles[i]) == 0)
                                {
                                    if (i < results.Length)
                                    {
                                        result = results[i];
                                        break;
                                    }
                                    else
                                    {
                                        result = string.Empty;
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    return result;
                }
                else if (String.Compare(functionName, STR_Func_ValueMatchesRegex, true) == 0)
                {
                    // ValueMatchesRegex(value, pattern[, returnValue]) works in two ways. Without
                    // a third argument that converts to true, it returns a bool, so
                    // ValueMatchesRegex('AB12','[0-9]') gives true. With true, it returns the
                    // value on a match and null otherwise. A null or invalid pattern is caught and
                    // treated as no match.
                    string result = null;
                    bool bresult = false;
                    string data = GetStringFunctionParameter(collectedParameters, 1);

                    string regexStr = GetStringFunctionParameter(collectedParameters, 2);

                    object objReturnVal = GetFunctionParameter(collectedParameters, 3);
                    bool boolReturnVal = false;
                    try
                    {
                        boolReturnVal = Convert.ToBoolean(objReturnVal);
                    }
                    catch { }

                    if (data != null)
                    {
                        try
                        {
                            Regex regex = new Regex(regexStr);
                            if (regex.IsMatch(data))
                            {
                                if (boolReturnVal)
                                {
                                    result = data;
                                }
                                else
                                {
                                    bresult = true;
                                }
                            }
                        }
                        catch { }
                    }
                    if (!boolReturnVal)
                    {
                        return bresult;
                    }
                    return result;
                }
                else
                {
                    return scanToPDFInternalInstance.EvaluateExternalFunction(functionName, functionParametersToBeParsed, collectedParameters, this.ContextualDocument, this.ContextualPage);
                }
            }
           
            // Reached when the function is not registered, when the argument count is outside its
            // limits, or when a built-in branch produced no return value.
            if (scanToPDFInternalInstance.TraceSwitch.TraceError)
            {
                scanToPDFInternalInstance.WriteLine(String.Format("Error when evaluating function {0}({1}) - Invalid paremeters",
                    functionName, functionParametersToBeParsed));
            }
            return null;
        }

        /// <summary>
        /// Positions count from 1, so position 1 reads index 0. A null list or an out-of-range
        /// position gives null.
        /// </summary>
        public static object GetFunctionParameter(List<object> funcParameters, int position)
        {
            if (funcParameters == null || position < 1 || position > funcParameters.Count)
            {
                return null;
            }
            return funcParameters[position - 1];
        }

        /// <summary>
        /// Non-string values are not converted. An int argument 5 gives null here.
        /// </summary>
        public static string GetStringFunctionParameter(List<object> funcParameters, int position)
        {
            string rtn = null;
            object obj = GetFunctionParameter(funcParameters, position);
            if (obj != null && obj is string)
            {
                rtn = (string)obj;
            }
            return rtn;
        }

        /// <summary>
        /// The name must be in the host's FunctionDefinitions. A call with "()" makes SplitElements
        /// return null, which is accepted only when the minimum is 0, and then collectedParameters
        /// stays null. For example, SubString('abc') has one argument, below the minimum of two, so
        /// this returns false.
        /// </summary>
        private bool ParseFunctionParameters(string functionName, string parametersToParse,out List<object> collectedParameters)
        {
            bool ok = true;
            collectedParameters = null;
            if (!scanToPDFInternalInstance.FunctionDefinitions.ContainsKey(functionName))
            {
                return false;
            }
            FunctionDefinition fd = scanToPDFInternalInstance.FunctionDefinitions[functionName];

            List<string> paramsArray = SplitElements(parametersToParse, CHAR_CHAR_FunctionParameterDelimitor);
            if (paramsArray == null)
            {
                if (fd.MinimumParameters > 0)
                {
                    return false;   // number of parameters wrong
                }
            }
            else
            {
                if (paramsArray.Count < fd.MinimumParameters || paramsArray.Count > fd.MaximumParameters)
                {
                    return false;   // number of parameters wrong
                }
                // get the evaluated parameters
                collectedParameters = EvaluateParameters(paramsArray);
            }

            return ok;
        }

        /// <summary>
        /// Has two modes. With ',' the input includes the outer brackets, which are not copied.
        /// Commas split only at bracket depth one, the outermost ")" emits the last element, and
        /// text after it is dropped. With any other delimiter, splits happen only outside all
        /// brackets, and the final buffer is emitted at the end. Example: "(a, SubString(b,1),
        /// 'x,y')" gives ["a", " SubString(b,1)", " 'x,y'"]. An exact "()" gives null, and empty
        /// input gives an empty list.
        /// </summary>
        public static List<string> SplitElements(string parametersToParse, char parameterDelimitorChar)
        {
            bool SquareBracketed = false;
            bool emptyParams = (parameterDelimitorChar == CHAR_CHAR_FunctionParameterDelimitor);
            if (emptyParams && parametersToParse == STR_CHAR_FunctionBracketOpen + STR_CHAR_FunctionBracketClose)
            {   // null return if user has not entered parameters into a function
                return null;
            }
            List<string> paramsArray = new List<string>();
            if (String.IsNullOrEmpty(parametersToParse))
            {
                return paramsArray;
            }

            StringBuilder dataBuffer = new StringBuilder();
            char[] charArray = parametersToParse.ToCharArray();
            Stack<char> OBStack = new Stack<char>();
            int functionLevel = 0;
            int expressionLevel = 0;
            char escapedString = '\0';
            for (int i = 0; i < parametersToParse.Length; i++)
            {
                char c = charArray[i];
                if (c == parameterDelimitorChar)
                {
                    // With ',' the outermost argument bracket counts as depth one. With other
                    // delimiters, any open bracket protects the delimiter. Quotes protect it in
                    // both modes.
                    if ((((OBStack.Count > 1) && (emptyParams)) || ((OBStack.Count > 0) &&(!emptyParams))) || (escapedString != 0) || SquareBracketed)
                    {
                        dataBuffer.Append(c);
                        continue;
                    }
                    paramsArray.Add(dataBuffer.ToString());
                    dataBuffer = new StringBuilder();
                    continue;
                }
                switch (c)
                {
                    case CHAR_CHAR_SingleQuote:
                    case CHAR_CHAR_DoubleQuotes:
                        if (OBStack.Count > 0)
                        {
                            if (escapedString == c)
                            {
                                escapedString = '\0';
                            }
                            else if (escapedString == 0)
                            {
                                escapedString = c;
                            }
                        }
                        dataBuffer.Append(c);
                        continue;
                    case CHAR_CHAR_ExpressionBracketOpen:
                        if (escapedString == 0)
                        {
                            OBStack.Push(c);
                            expressionLevel++;
                        }
                        dataBuffer.Append(c);
                        continue;
                    case CHAR_CHAR_ExpressionBracketClose:
                        if (escapedString == 0)
                        {
                            // A closing brace with no matching "{" on top of the stack is dropped
                            // from the output.
                            if (OBStack.Count <= 0)
                            {
                                continue;
                            }
                            char openBracket = OBStack.Peek();
                            if (openBracket != CHAR_CHAR_ExpressionBracketOpen)
                            {
                                continue;
                            }
                            expressionLevel--;
                            OBStack.Pop();
                            dataBuffer.Append(c);
                            continue;
                        }
                        dataBuffer.Append(c);
                        continue;
                    case CHAR_CHAR_FunctionBracketOpen:
                        if (escapedString == 0)
                        {
                            OBStack.Push(c);
                            functionLevel++;
                            // In comma mode, the argument list's own opening bracket is not copied
                            // into the first element.
                            if (c == CHAR_CHAR_FunctionBracketOpen && OBStack.Count == 1)
                            {//ignore function parameter brackets
                                if (emptyParams)
                                {
                                    continue;
                                }
                            }
                        }
                        dataBuffer.Append(c);
                        continue;
                    case CHAR_CHAR_FunctionBracketClose:
                        if (escapedString == 0)
                        {
                            if (OBStack.Count <= 0)
                            {
                                continue;
                            }
                            char openBracket = OBStack.Peek();

                            if (openBracket != CHAR_CHAR_FunctionBracketOpen)
                            {
                                continue;
                            }
                            functionLevel--;
                            OBStack.Pop();
                            // In comma mode, closing the outermost bracket emits the last
                            // argument. Nested closings are copied.
                            if (emptyParams)
                            {
                                if (OBStack.Count != 0)
                                {
                                    dataBuffer.Append(c);
                                    continue;
                                }
                                paramsArray.Add(dataBuffer.ToString());
                                dataBuffer = new StringBuilder();
                                continue;
                            }
                            dataBuffer.Append(c);
                            continue;
                        }
                        dataBuffer.Append(c);
                        continue;
                    default:
                        dataBuffer.Append(c);
                        continue;
                }
            }
            if (!emptyParams && dataBuffer != null && dataBuffer.Length > 0)
            {
                paramsArray.Add(dataBuffer.ToString());
            }
            return paramsArray;
        }

        /// <summary>
        /// Trims each raw argument and classifies it in this order. Quoted text becomes a literal
        /// without its quotes. A {...} segment is evaluated by a child parser. Text that looks like
        /// a call or a static-class chain is wrapped in braces and evaluated by a child. Otherwise
        /// the text becomes an int, long, double, decimal or bool if it parses as one, using the
        /// current culture, or else it is looked up as a variable. A child result that is not fully
        /// evaluated becomes null.
        /// </summary>
        private List<object> EvaluateParameters(List<string> parameters)
        {
            List<object> collectedParams = new List<object>();
            if (parameters == null)
            {// do nothing
            }
            else
            {
                    foreach (string param in parameters)
                    {
                        string newParam = param.Trim();
                        if (StringSurroundedBy(newParam, STR_CHAR_DoubleQuotes, STR_CHAR_DoubleQuotes))
                        {
                            collectedParams.Add(RemoveSurroundingChars(newParam, STR_CHAR_DoubleQuotes, STR_CHAR_DoubleQuotes));
                        }
                        else if (StringSurroundedBy(newParam, STR_CHAR_SingleQuote, STR_CHAR_SingleQuote))
                        {
                            collectedParams.Add(RemoveSurroundingChars(newParam, STR_CHAR_SingleQuote, STR_CHAR_SingleQuote));
                        }
                        else if (StringSurroundedBy(newParam, STR_CHAR_ExpressionBracketOpen, STR_CHAR_ExpressionBracketClose))
                        {
                            ExpressionParser ep = new ExpressionParser(this, newParam);
                            if (ep.TryParse())
                            {
                                collectedParams.Add(ep.EvaluatedExpression);
                            }
                            else
                            {
                                collectedParams.Add(null);
                            }
                        }
                        else if (IsAFunction(newParam) || IsGlobalDomain(newParam))
                        {
                            string wrapped = STR_CHAR_ExpressionBracketOpen + newParam + STR_CHAR_ExpressionBracketClose;
                            ExpressionParser ep = new ExpressionParser(this, wrapped);
                            if (ep.TryParse())
                            {
                                collectedParams.Add(ep.EvaluatedExpression);
                            }
                            else
                            {
                                collectedParams.Add(null);
                            }
                        }
                        else
                        {
                            int iValue;
                            // For example, "007" becomes the int 7, "3000000000" becomes a long,
                            // "3.5" becomes a double and "true" becomes a bool.
                            if (Int32.TryParse(newParam, out iValue))
                            {
                                collectedParams.Add(iValue);
                                continue;
                            }
                            long lValue;
                            if (Int64.TryParse(newParam, out lValue))
                            {
                                collectedParams.Add(lValue);
                                continue;
                            }
                            double dValue;
                            if (Double.TryParse(newParam, out dValue))
                            {
                                collectedParams.Add(dValue);
                                continue;
                            }
                            decimal digValue;
                            if (Decimal.TryParse(newParam, out digValue))
                            {
                                collectedParams.Add(digValue);
                                continue;
                            }
                            bool bValue;
                            if (Boolean.TryParse(newParam, out bValue))
                            {
                                collectedParams.Add(bValue);
                                continue;
                            }
                            collectedParams.Add(GetVariableValue(newParam));
                        }
                    }
            }
            return collectedParams;
        }

        /// <summary>
        /// True when a "(" appears before the first ")". For example, "a(b)" is true and "x)(" is
        /// false.
        /// </summary>
        private bool IsAFunction(string parameter)
        {
            int start = parameter.IndexOf(CHAR_CHAR_FunctionBracketOpen);

            if (start > -1)
            {
                int end = parameter.IndexOf(CHAR_CHAR_FunctionBracketClose);
                if (end > start)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Splits on every non-overlapping occurrence of split, scanning from left to right, and
        /// returns one more piece than there are matches, empty pieces included. The offsets array
        /// is sized to the text length plus one, which bounds the number of matches. Example:
        /// "a--b--" with "--" finds offsets 1 and 4 and gives ["a", "b", ""].
        /// </summary>
        private static string[] SplitByString(string testString, string split)
        {
          int count = 0;
          int iIndexA = 0;
          int[] splitLengths = new Int32[testString.Length+1];

          while (iIndexA < testString.Length)
          {
            int iIndexB = testString.IndexOf(split, iIndexA);
            if (iIndexB != -1)
            {
              splitLengths[count++] = iIndexB;
              iIndexA = iIndexB + split.Length;
            }
            else
            {
              iIndexA = testString.Length;
            }
          }

          string[] splitAll = new String[count + 1];
          if (count == 0)
          {
            splitAll[0] = testString;
          }
          else
          {
            count--;
            splitAll[0] = testString.Substring(0, splitLengths[0]); ;
            for (int i = 0; i < count; i++)
              splitAll[i + 1] = testString.Substring(splitLengths[i] + split.Length, splitLengths[i + 1] - splitLengths[i] - split.Length);

            splitAll[count + 1] = testString.Substring(splitLengths[count] + split.Length);
          }
          return splitAll;
        }


        /// <summary>
        /// Copies text outside braces and replaces each outermost segment with the placeholder
        /// returned by EvaluateExpression, which builds a composite format string that
        /// String.Format then fills. Example: "Doc_{PageCount:000}.pdf" with a page count of 7
        /// becomes "Doc_{0:000}.pdf" with arguments [7], giving "Doc_007.pdf".
        /// </summary>
        private object ParseExpression(string txt)
        {
            if (txt == string.Empty)
            {
                return string.Empty;
            }

            List<object> collectedArgs = new List<object>();

            StringBuilder resultBuffer = new StringBuilder();
            StringBuilder varBuffer = null;
            char[] charArray = txt.ToCharArray();
            int bracketCount = 0;
            for (int i = 0; i < txt.Length; i++)
            {
                char c = charArray[i];
                switch (c)
                {
                    case CHAR_CHAR_ExpressionBracketOpen:
                        if (bracketCount == 0)
                        {
                            varBuffer = new StringBuilder();
                        }
                        else
                        {
                            varBuffer.Append(c);
                        }
                        bracketCount++;
                        continue;
                    case CHAR_CHAR_ExpressionBracketClose:
                        if (bracketCount > 0)
                        {
                            bracketCount--;
                        }
                        if (bracketCount == 0)
                        {
                            if (varBuffer == null)
                            {
                                resultBuffer.Append(c);
                                continue;
                            }
                            string result = EvaluateExpression(collectedArgs, varBuffer.ToString() );
                            resultBuffer.Append(result);
                            varBuffer = null;
                        }
                        else
                        {
                            varBuffer.Append(c);
                        }
                        continue;
                    default:
                        if (varBuffer != null)
                        {
                            // With IgnoreFormatChars, tabs and line breaks inside a segment are
                            // dropped before evaluation.
                            if (!IgnoreFormatChars || (c != '\t' && c!= '\n' && c!= '\r'))
                            {
                                varBuffer.Append(c);
                            }
                        }
                        else
                        {
                            resultBuffer.Append(c);
                        }
                        continue;
                }
            }

            txt = resultBuffer.ToString();
            
            if (collectedArgs != null && collectedArgs.Count > 0)
            {
                // A lone segment without a format returns its raw object, so "{PageCount}" gives
                // an int. "{PageCount:000}" becomes "{0:000}" and is formatted to a string
                // instead.
                if (collectedArgs.Count == 1 && txt == "{0}")
                {
                    return (collectedArgs[0]);
                }
                try
                {
                    // If formatting fails, the error is traced and the text with its placeholders
                    // is returned.
                    txt = String.Format(txt, collectedArgs.ToArray());
                }
                catch (Exception ex)
                {
                    if (scanToPDFInternalInstance.TraceSwitch.TraceError)
                    {
                        scanToPDFInternalInstance.WriteLine(String.Format("Exception raised when formatting expression{0}\n{1}", txt, ex.Message));
                    }
                }
            }
            return txt;
        }

        /// <summary>
        /// Resolves a name in this order. First a braced expression, through a child parser. Then
        /// the built-in names, ignoring case. Then "&amp;XX" hex characters. Then dynamic code.
        /// Finally the fallback: local collections, the page or document context, the profile name,
        /// and global variables. Only the fallback branch records the name in _VariableList.
        /// </summary>
        public object GetVariableValue(string variableName)
        {
            object result = null;

            if (StringSurroundedBy(variableName, STR_CHAR_ExpressionBracketOpen, STR_CHAR_ExpressionBracketClose))
            {
                // A nested expression gives a value only when fully evaluated. Otherwise the
                // result stays null.
                ExpressionParser ep = new ExpressionParser(this, variableName);
                if( ep.TryParse())
                {
                        result = ep.EvaluatedExpression;
                }
            }
            else if (String.Compare(variableName, STR_DateTime, true) == 0)
            {
                result = DateTime.Now;
            }
            else if (String.Compare(variableName, STR_CurrentUserName, true) == 0)
            {
                // The user name of the current thread as reported by Windows Forms.
                result = SystemInformation.UserName;
            }
            else if (String.Compare(variableName, STR_ScanToPDFFolder, true) == 0)
            {
              result = ScanToPDF.Core.ScanToPDFStaticCore.ApplicationFolder;
            }
            else if (String.Compare(variableName, STR_ScanToPDFPluginsFolder, true) == 0)
            {
              result = ScanToPDF.Core.ScanToPDFStaticCore.PluginsFolder;
            }
            else if (String.Compare(variableName, STR_ScanToPDFPluginsDataFolder, true) == 0)
            {
              result = scanToPDFInternalInstance.PluginsDataFolder;
            }
            else if (String.Compare(variableName, STR_ScanToPDFApplicationDataFolder, true) == 0)
            {
              result = ScanToPDF.Core.ScanToPDFStaticCore.ScanToPDFCommonApplicationData;
            }
            else if (String.Compare(variableName, STR_ScanToPDFUserDataFolder, true) == 0)
            {
                result = scanToPDFInternalInstance.ScanToPDFUserApplicationDataFolder;
            }
            else if (String.Compare(variableName, STR_ApplicationDataFolder, true) == 0)
            {
                result = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            else if (String.Compare(variableName, STR_OutputFilePath, true) == 0)
            {
                // The contextual document comes first, then the host's active output document. If
                // neither exists, the result is null.
                if (ContextualDocument != null)
                {
                    result = ContextualDocument.OutputFilePath;
                }
                else if (scanToPDFInternalInstance.ActiveOutputDocument != null)
                {
                    result = scanToPDFInternalInstance.ActiveOutputDocument.OutputFilePath;
                }
            }
            else if (String.Compare(variableName, STR_PageCount, true) == 0)
            {
                if (ContextualDocument != null)
                {
                    result = ContextualDocument.Count;
                }
                else if (scanToPDFInternalInstance.ActiveOutputDocument != null)
                {
                    result = scanToPDFInternalInstance.ActiveOutputDocument.Count;
                }
            }
            else if (String.Compare(variableName, STR_BatchDocumentSavedCount, true) == 0)
            {
                if (scanToPDFInternalInstance.DocumentSavedCollection != null)
                {
                    result = scanToPDFInternalInstance.DocumentSavedCollection.Count;
                }
            }
            else if (String.Compare(variableName, STR_BatchTotalSavedPageCount, true) == 0)
            {
                if (scanToPDFInternalInstance.DocumentSavedCollection != null)
                {
                    result = scanToPDFInternalInstance.DocumentSavedCollection.TotalIncludedPageCount;
                }
            }
            else if (String.Compare(variableName, STR_BatchCapturedPageCount, true) == 0)
            {
                if (scanToPDFInternalInstance.DocumentSavedCollection != null)
                {
                    result = scanToPDFInternalInstance.DocumentSavedCollection.StartOfSaveCapturedPageCount;
                }
            }
            else if (String.Compare(variableName, STR_EmailFlag, true) == 0)
            {
                result = scanToPDFInternalInstance.MailUI;
            }
            else if (variableName.StartsWith("&") && variableName.Length == 3)
            {
                // Exactly two hexadecimal digits after "&" give one character. For example, "&2C"
                // gives ','. Digits that are not hexadecimal throw, are caught, and give null.
                try
                {
                    int hexValue = int.Parse(variableName.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                    result = (char)hexValue;
                }
                catch
                { }
            }
            else if (variableName.ToLower().StartsWith("return ") || variableName.ToLower().StartsWith("c#:"))
            {
                // The dynamic-code prefixes are matched ignoring case here, and the whole text is
                // passed to the host.
                result = scanToPDFInternalInstance.RunDynamicCode(variableName);
            }
            else
            {
                // If LocalVarCollection has been passed in
                if (LocalVarCollectionList != null && LocalVarCollectionList.Count > 0)
                {
                    // The first collection that returns a non-null value wins. A null stored in an
                    // earlier collection does not hide a value in a later one.
                    foreach (IScanToPDFValueCollection LocalVarCollection in LocalVarCollectionList)
                    {
                        if (LocalVarCollection != null)
                        {
                            result = LocalVarCollection.Read(variableName);
                            if (result != null)
                            {
                                break;
                            }
                        }
                    }
                }
                if (result == null)
                {
                    // When no contextual page or document is set, captured pages are used if there
                    // is no active output document, and the active document is used otherwise.
                    if (ContextualPage != null)
                    {
                        result = scanToPDFInternalInstance.GetVariableValueFromPage(ContextualPage,variableName);
                    }
                    else if (ContextualDocument != null)
                    {
                        result = scanToPDFInternalInstance.GetVariableValueFromDocument(ContextualDocument, variableName);
                        if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInternalInstance.WriteLine(String.Format("->Assignment: Read {0} from ContextualDocument result={1}", variableName, result));
                        }
                    }
                    else if (scanToPDFInternalInstance.ActiveOutputDocument == null)
                    {
                        result = scanToPDFInternalInstance.GetVariableValueFromDocument(scanToPDFInternalInstance.CapturedPageCollection, variableName);
                        if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInternalInstance.WriteLine(String.Format("->Assignment: Read {0} from CapturedPageCollection result={1}", variableName, result));
                        }
                    }
                    else
                    {
                        result = scanToPDFInternalInstance.GetVariableValueFromDocument(scanToPDFInternalInstance.ActiveOutputDocument, variableName);
                        if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
                        {
                            scanToPDFInternalInstance.WriteLine(String.Format("->Assignment: Read {0} from ActiveOutputDocument result={1}", variableName, result));
                        }
                    }
                }
                // Used only when every earlier lookup gave null.
                if (result == null && String.Compare(variableName, "DocumentProfileName", true) == 0)
                {//Backwards compatibility
                    result = scanToPDFInternalInstance.DocumentProfile;
                }
                if (result == null)
                {
                    result = scanToPDFInternalInstance.GlobalVars.Read(variableName);
                    if (scanToPDFInternalInstance.TraceSwitch.TraceVerbose)
                    {
                        scanToPDFInternalInstance.WriteLine(String.Format("->Assignment: Read {0} from GlobalVars result={1}", variableName, result));
                    }
                }

                // Recorded even when the value is null, so VariableNameList lists names that were
                // looked up but not found.
                _VariableList.Write(variableName, result);
                }
            return result;
        }
    }
}
