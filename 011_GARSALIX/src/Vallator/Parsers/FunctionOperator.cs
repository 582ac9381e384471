/*
 * Evaluates a named function call, or a member access on a value, inside an expression. The
 * parameter-list Eval tries the parser's core evaluator, then its custom evaluator, then the base
 * operator, which throws. The two-argument Eval works out a target type from the main operand: a
 * Type value, a namespace name, a known static class, or the runtime type of the value. It then
 * resolves a public method, property getter, nested type, field or enum member by reflection and
 * invokes it. Lookup and invoke failures are only traced, so a failed call yields an operand with
 * a null value.
 */
using System;
using System.Reflection;
namespace Vallator.Parsers
{
	/// <remarks>This is a not a true operator as it usually refers to a function that does not
	/// return a Boolean value.  It is straight forward to use this class, just pass the name
	/// of your function and the operands (list of expressions) to the evaluator to perform
	/// the custom function.  For this component methods of the .NET Framework are able to be used 
	/// as Functions within expressions.
	/// </remarks>
	internal class FunctionOperator: Operator
    {
        
		public const string STR_CHAR_DoubleQuotes = "\"";
        public const string STR_CHAR_SingleQuote = "'";

        ExpressionParserBase Parser; 
		private FunctionType _FunctionType;

		/// <summary>
		/// The operand count comes from the token's argument count, which replaces the default of
		/// two set by the base constructor.
		/// </summary>
		public FunctionOperator(ExpressionParserBase parser, Token token)
			: base(token.TrimmedText)
		{
            Parser = parser; 
			this._FunctionType = token.FunctionType;
			this._OperandCount = token.ArgumentCount;
		}

		// Properties
		public string FunctionName
		{
			get
			{ 
				string functionName = string.Empty;
                int len = m_szOperator.Length - 1;
                if (len > 0)
				{
                    if (_FunctionType == FunctionType.Method)
                    {
                        if (len > 1)
                        {
                            functionName = m_szOperator.Substring(1, len - 1);
                        }

                    }
                    else if (_FunctionType == FunctionType.Property)
                    {
                        if (len > 1)
                        {
                            functionName = "get_" + m_szOperator.Substring(1); 
                        }
                    }
                    else
					{	
						functionName  = m_szOperator.Substring((m_szOperator.StartsWith(".") ? 1 : 0) ,len); 
					}
				} 
				
				return functionName;
			}
		} 
        internal FunctionType FunctionType
        {
            get { return _FunctionType; }
        }

        /// <summary>
        /// Invokes a member on mainOperand and returns its result wrapped in a new operand. The
        /// method changes _FunctionType on some paths, and FunctionName reads that field, so the
        /// order of these steps matters.
        /// </summary>
        public Operand Eval(Operand mainOperand, ParameterList operandList)
        {                                          
              Operand result = null;
              object value = null; 
              bool isStaticLookup = false;
              Type operandType = null;

              // A Type value means the member is looked up statically on that type, as happens
              // after a namespace lookup returns a type.
              if (mainOperand.Value is Type)
              {
                  operandType = (Type)mainOperand.Value;
              }
              else if (ExpressionParserBase.CSharpNamespaces.Contains(mainOperand.Name))
              {
                  
                  // Setting the type to None makes FunctionName return the bare member name rather
                  // than "get_" plus the name, and the search needs the bare name to match a type
                  // name.
                  if (FunctionType == FunctionType.Property)
                  { 
                      _FunctionType = FunctionType.None;
                      string funcName = FunctionName; 
                      Type t = GetTypeInreferencedAssemblies(mainOperand.Name, funcName);
                      if (t != null)
                      { 
                          return Result(t);
                      }
                      else
                      {
                          // No type matched, so the joined path is returned as the operand's Name
                          // only, with a null Value.
                          return new Operand(mainOperand.Name + "." + funcName);
                      }
                  }
              }
              else if (ExpressionParserBase.CSharpStaticClasses.ContainsKey(mainOperand.Name))
              {
                  operandType = ExpressionParserBase.CSharpStaticClasses[mainOperand.Name]; 
              }


              // isStaticLookup marks static lookup, where Invoke gets the Type's value as target and static
              // members ignore that target.
              if (operandType != null)
              {
                  isStaticLookup = true; 
              } 
              else if (mainOperand.Value != null) 
                { 
                    // Runtime type of an instance value. Instance lookups invoke on this same
                    // value later.
                    try
                    {
                        operandType = mainOperand.Value.GetType(); 
                    }
                    catch (Exception ex) 
                    { 
                        if (Parser.Tracer.TraceSwitch.TraceError)
                        { 
                            Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0} - Unknown var type or unassigned object\n{1}", FunctionName, ex.Message)); 
                        }
                    } 
                }
                else
                {  
                    if (Parser.Tracer.TraceSwitch.TraceError)
                    { 
                        Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0} - Unknown unassigned object", FunctionName));
                    } 
                }
            // Stays null when no member is found, and then the method falls through to the null
            // result at the end.
            MethodInfo method = null;
            if (operandType != null)
            { 
                try
                {
                        if (isStaticLookup)
                        {
                            // Enum members are parsed by name rather than invoked. A failed parse
                            // is swallowed, which leaves result null and method null.
                            if (operandType.BaseType == typeof(Enum))
                            {
                                if (operandList.Count == 0)
                                {
                                    string enumname = this.FunctionName;
                                    if (enumname.StartsWith("get_"))
                                    {

                                        enumname = enumname.Substring(4);
                                    }

                                    try
                                    {
                                        value = Enum.Parse(operandType, enumname); 
                                        result = Result(value);
                                        method = null; 
                                    }
                                    catch
                                    {
                                    }
                                }

                            }
                            else
                            {
                                    // For a property, FunctionName is "get_X", so this finds a
                                    // public static property getter as well as a static method.
                                    method = operandType.GetMethod(FunctionName, BindingFlags.Static | BindingFlags.Public);
                            }
                            if (method == null)
                            {
                                // Runs only for property access when no static method or getter
                                // matched. The bare name is tried first against nested types and
                                // then against public fields, whose static values are read with a
                                // null target. _FunctionType is restored only if neither matches.
                                if (!(this._FunctionType != FunctionType.Property))
                                {                                   
                                    FunctionType type = this._FunctionType;
                                    this._FunctionType = FunctionType.None;
                                    string theMemberName = this.FunctionName;
                                    foreach (Type t in operandType.GetNestedTypes())
                                    {
                                        if (t.Name == theMemberName)
                                        {
                                            return Result(t);
                                        }
                                    }
                                    foreach (FieldInfo field in operandType.GetFields())
                                    {
                                        if (field.Name == theMemberName)
                                        { 
                                            return Result(field.GetValue(null));
                                        }
                                    }
                                    this._FunctionType = type;
                                }
                            }
                        }
                        else
                        {
                            // Matches public methods by name alone. An overloaded name throws
                            // AmbiguousMatchException, and the catch below then resolves the
                            // overload.
                            method = operandType.GetMethod(FunctionName);
                            if (method == null)
                            {
                                // A property that has no getter on these document, page or
                                // value-collection types is read by name instead. Substring(4)
                                // strips "get_", so "get_Total" reads "Total".
                                if ((operandList.Count == 0) && (this.FunctionType == FunctionType.Property))
                                { 
                                    if (typeof(ScanToPDF.IScanToPDFValueCollection).IsAssignableFrom(operandType) || operandType == typeof(ScanToPDF.ScanToPDFDocument) || operandType == typeof(ScanToPDF.ScanToPDFPage))
                                    {
                                        string name = string.Empty;
                                        if (this.FunctionName.Length > 4)
                                        {
                                            name = this.FunctionName.Substring(4);
                                            if (operandType == typeof(ScanToPDF.ScanToPDFDocument))
                                            {
                                                // The argument list is replaced so the call becomes
                                                // a lookup by name with a true flag. The type is
                                                // switched to Function so the invoke step passes
                                                // these arguments instead of null.
                                                method = operandType.GetMethod("GetVariableValue", new Type[] { typeof(string), typeof(bool) });
                                                Operand operand1 = new Operand(name, ValueType.String);
                                                Operand operand2 = new Operand(true, ValueType.Boolean);
                                                operandList = new ParameterList();
                                                operandList.Add(operand1);
                                                operandList.Add(operand2);
                                                _FunctionType = FunctionType.Function;
                                            }
                                            else if (typeof(ScanToPDF.IScanToPDFValueCollection).IsAssignableFrom(operandType))
                                            {
                                                method = operandType.GetMethod("Read", new Type[] { typeof(string) });
                                                Operand operand3 = new Operand(name, ValueType.String);
                                                operandList = new ParameterList();
                                                operandList.Add(operand3);
                                                _FunctionType = FunctionType.Function;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                }
                catch (AmbiguousMatchException)
                {
                    // With no arguments, an empty Type array picks the parameterless overload.
                    if (operandList.Count == 0)
                    {
                        try
                        {
                            method = operandType.GetMethod(this.FunctionName, new Type[] { });
                        }
                        catch (Exception ex)
                        {
                            if (Parser.Tracer.TraceSwitch.TraceError)
                            {
                                Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}", this.FunctionName, ex.Message));
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Integer arguments are typed as int here, matching the int values
                            // that ToObjectParamArray later passes to Invoke.
                            method = operandType.GetMethod(FunctionName, operandList.ToTypeParamArray());
                            // string.Format called with loose arguments has no exact signature, so
                            // the params overload (string, object[]) is tried. A count mismatch at
                            // invoke time is handled further down.
                            if ((method == null) && ((((operandType == typeof(string))) && (string.Compare(FunctionName, "Format", true) == 0))))
                            {
                                method = operandType.GetMethod(FunctionName, new Type[] { typeof(string), typeof(object[]) });
                            }
                        }
                        catch (Exception ex)
                        {

                            if (Parser.Tracer.TraceSwitch.TraceError)
                            {
                                Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}", FunctionName, ex.Message));
                            } 
                        }
                        if (method == null)
                        {
                            // As a last resort, the first public method with the same name and
                            // parameter count is taken, whatever the parameter types are.
                            foreach (MethodInfo candidate in operandType.GetMethods())
                            {
                                if ((candidate.Name == this.FunctionName) && (candidate.GetParameters().Length == operandList.Count))
                                {
                                    method = candidate;
                                    break;
                                }
                            }
                        }
                    }
                }
            
                catch (Exception ex)
                {
                    if (Parser.Tracer.TraceSwitch.TraceError)
                    {
                        Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0} - Cannot find method\n{1}", this.FunctionName, ex.Message));
                    }

                }
            }
            if (method != null)
            {
                // For static lookups this target is the Type object itself, and Invoke ignores the
                // target for static members.
                value = mainOperand.Value;
                  try
                  {
                      if (Parser.Tracer.TraceSwitch.TraceVerbose)
                      {
                          if (method.Name == "Sleep")
                          {
                              Parser.Tracer.WriteLine(string.Format("Before scripted Thread.Sleep({0}) - {1}", operandList.GetParameter(1), DateTime.Now));
                          } 
                      }
                      // Property getters and calls with no arguments get a null argument array.
                      // Everything else passes the converted operand values.
                      value = (FunctionType == FunctionType.Property || operandList.Count == 0) ? method.Invoke(value, null) : method.Invoke(value, operandList.ToObjectParamArray());                                                               
                      result = Result(value);  
                      if (Parser.Tracer.TraceSwitch.TraceVerbose)
                      {
                          if (method.Name == "Sleep")
                          {
                              Parser.Tracer.WriteLine(string.Format("After scripted Thread.Sleep({0}) - {1}", operandList.GetParameter(1), DateTime.Now));
                          } 
                      }

                  }
                  catch (TargetParameterCountException ex)
                  {
                      // Handles Format bound to (string, object[]) but given loose arguments. For
                      // the list ["{0}+{1}", 1L, 2L], the format string is taken out, the rest
                      // becomes [1, 2], and the result is "1+2". operandList is changed in place
                      // by RemoveAt.
                      if ((operandType == typeof(string)) && (string.Compare(this.FunctionName, "Format", true) == 0))
                      {
                          try
                          {
                              string format = operandList.GetStringParameter(1);
                              operandList.RemoveAt(0);
                              value = string.Format(format, operandList.ToObjectParamArray());
                              result = Result(value);
                          }
                          catch
                          {
                              if (Parser.Tracer.TraceSwitch.TraceError)
                              {
                                  Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0}\n{1}", FunctionName, ex.Message));
                              } 
                          }
                      }
                      else
                      {
                          if (Parser.Tracer.TraceSwitch.TraceError)
                          {
                              Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0}\n{1}", FunctionName, ex.Message));
                          } 
                      }
                  }
                    catch (Exception ex)
                    {
                        if (Parser.Tracer.TraceSwitch.TraceError)
                        {
                            Parser.Tracer.WriteLine(string.Format("Error when evaluating object property/method {0}\n{1}", FunctionName, ex.Message));
                        } 
                    }

            }
            if (result != null)
            { 
                return result;
            }
            // Unresolved or failed calls end here as an operand with a null value instead of an
            // exception.
            return this.Result(null);
        }
        /// <summary>
        /// Scans every assembly loaded in the current AppDomain for an exported type with this name
        /// and namespace, and the first match in load order wins. An assembly whose exported types
        /// cannot be listed is skipped through the empty catch.
        /// </summary>
        Type GetTypeInreferencedAssemblies(string namespacename, string name)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly a in assemblies)
            {
                try
                {
                    foreach (Type t in a.ExportedTypes)
                    {
                        if ((t.Name == name) && (t.Namespace == namespacename))
                        {
                            return t;
                        }
                    }
                }
                catch
                {
                }

            }
            return null;

        }
		/// <summary>
		/// Core functions are checked before custom ones, so a core function hides a custom
		/// function of the same name. If neither handles the name, the base Eval throws.
		/// </summary>
		public override Operand Eval(ParameterList operandList)
        { 
            object value;
            if (Parser.CoreFunctionEvaluator(FunctionName, operandList, out value))
            {  
                return Result(value);
            }

            if (Parser.FunctionEvaluator(FunctionName, operandList, out value))
            {  
				return Result(value);
			}
            else
            {
				return base.Eval(operandList); 			
			}  
		}
        /// <summary>
        /// The Value setter turns int results into long, and the operand gets the default name
        /// "_R_".
        /// </summary>
        Operand Result(object value)
        { 
            return new Operand() {Value = value}; 
        }
	}
}
