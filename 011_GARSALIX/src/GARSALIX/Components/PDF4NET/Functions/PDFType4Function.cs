using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Functions
{
	#region PDF Specification
	//
	//
	// TYPE 4: POSTSCRIPT CALCULATOR FUNCTIONS
	//
	// The PostScript calculator function allows functions to be represented as snippets of PostScript 
	// code, which, unlike other types of Function objects, are represented as a PDF stream.
	//
	// Note: It is intended that real-world implementation of this function type contain a PostScript 
	// interpreter and execute the function to obtain resulting color components. There are several 
	// subtle points of behavior that should be noted and guarded against. See 
	// PDFReference15_v6.pdf, "PostScript Calculator Functions" for details.
	//
	// PostScript calculator functions are useful tools for describing arbitrary color 
	// transformations. In addition to arithmetic, they are allowed to contain conditional tests 
	// such as if and ifelse, and simple manipulations like copy and roll .
	//
	//
	// Example #1 of type 4 functions:
	//
	//     4 0  R
	//
	// 4 0 obj
	// << 
	//    /FunctionType 4
	//    /Domain  [0.0 1.0] 
	//    /Range [0,1 0.9 0.608 0.608 0.608 0.105 0.529]  
	//    /Length 164
	// >> 
	// stream 
	// { 
	//      dup 0.75 gt {pop 0.105 0.529 0.529 0.529}
	//      {dup 0.60 gt {pop 0.608 0.608 0.608 0.9}
	//      {0.1 gt {1 exch sub 0.10 mul 1 exch sub 
	//      dup dup 0.9 exch sub exch 0.108 exch sub exch 0.115 exch sub exch} 
	//      {pop 1 0 0 0} ifelse} ifelse} ifelse
	// }
	// endstream
	// endobj
	//
	//
	// Example #2 of type 4 functions:
	//     
	//     2 0 R
	//
	// 2 0 obj
	// << 
	//    /FunctionType 4
	//    /Domain  [0 255]
	//    /Range [0 1 0 255 0 255] 
	//    /Length 23 
	// >> 
	// stream 
	//      { 128 div 180 mul cos 255 mul 128 idiv 255 neg }
	// endstream
	// endobj
	//
	#endregion

	public class PDFType4Function : PDFFunction
	{
		internal PDFType4Function(Cos.PDFCosObject rawFunction) : base(rawFunction) { }

		public PDFType4Function()
		{
			this.RawFunction.Dictionary.SetInt("/FunctionType", 4);
		}

		public PDFType4Function(byte[] code) : this()
		{
			this.Stream = code;
			this.RawFunction.Dictionary.SetInt("/FunctionType", 4);
		}

		public byte[] Stream
		{
			get
			{
				return RawFunction.Stream;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Stream", "Stream cannot be null.");
				}
				RawFunction.Stream = value;
			}
		}

		internal override double[] ProcessRequest(double[] k)
		{
			int m = Domain.Length / 2;
			int n = Range.Length / 2;
			
			Stack<double> stack = new Stack<double>();
			double[] results = new double[n];
			for(int i = 0; i < k.Length; i++) stack.Push(k[i]);

			byte[] psText = Stream;
			int j = 0;
			while(j < psText.Length && Cos.CosParserHelper.IsWhiteSpace(psText[j])) j++;
			// Skips leading separators and the opening brace of the outer procedure. The closing
			// brace is later read as an ordinary token that matches no operator, so it is ignored.
			if (j < psText.Length)
			{
				if (psText[j] == '{') j++;
				EvaluatePS(psText, j, stack);
			}

			for(int i = 0; i < n; i++)
			{
				results[n - 1 - i] = stack.Pop();
			}

			return results;
		}

		private const int MaxProcedureDepth = 100;

		private void EvaluatePS(byte[] psText, int j, Stack<double> stack)
		{
			EvaluatePS(psText, j, stack, 0);
		}

		private void EvaluatePS(byte[] psText, int j, Stack<double> stack, int depth)
		{
			if (depth > MaxProcedureDepth)
			{
				throw new InvalidOperationException("PostScript calculator function procedures are nested too deeply.");
			}
			double drb0 = 0, drb1 = 0;
			List<string> iif = new List<string>();
			string s = GetNextToken(psText, ref j);
			while (s.Length > 0)
			{
				int count;
				StringBuilder sb;
				if (s == "{")
				{
					count = 1;
					sb = new StringBuilder();
					while(count > 0)
					{
						s = GetNextToken(psText, ref j);
						if (s.Length == 0)
						{
							count = 0;
						}
						else if (s == "{")
						{
							count++;
						}
						else if (s == "}")
						{
							count--;
							if (count == 0)
							{
								s = "";
							}
						}
						sb.Append(s + " ");
					}
					iif.Add(sb.ToString());
				}

				if (s == "add")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 + drb1);
				}
				else if (s == "sub")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 - drb1);
				}
				else if (s == "mul")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 * drb1);
				}
				else if (s == "div")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 / drb1);
				}
				else if (s == "idiv")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push((int)drb0 / (int)drb1);
				}
				else if (s == "mod")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push((int)drb0 % (int)drb1);
				}
				else if (s == "neg")
				{
					drb0 = stack.Pop();
					stack.Push(-drb0);
				}
				else if (s == "abs")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Abs(drb0));
				}
				else if (s == "ceiling")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Ceiling(drb0));
				}
				else if (s == "floor")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Floor(drb0));
				}
				else if (s == "round")
				{
					// A value halfway between two integers goes to the greater one.
					drb0 = stack.Pop();
					stack.Push(System.Math.Floor(drb0 + 0.5));
				}
				else if (s == "truncate")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Truncate(drb0));
				}
				else if (s == "sqrt")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Sqrt(drb0));
				}
				else if (s == "sin")
				{
					drb0 = stack.Pop() * System.Math.PI / 180.0;
					stack.Push(System.Math.Sin(drb0));
				}
				else if (s == "cos")
				{
					drb0 = stack.Pop() * System.Math.PI / 180.0;
					stack.Push(System.Math.Cos(drb0));
				}
				else if (s == "atan")
				{
					// num den atan gives the angle in degrees, from 0 up to 360.
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					drb0 = System.Math.Atan2(drb0, drb1) * 180.0 / System.Math.PI;
					stack.Push(drb0 < 0 ? drb0 + 360.0 : drb0);
				}
				else if (s == "exp")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(System.Math.Pow(drb0, drb1));
				}
				else if (s == "ln")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Log(drb0));
				}
				else if (s == "log")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Log10(drb0));
				}
				else if (s == "cvi")
				{
					drb0 = stack.Pop();
					stack.Push(System.Math.Truncate(drb0));
				}
				else if (s == "cvr")
				{
					drb0 = stack.Pop();
					stack.Push(drb0);
				}
				else if (s == "eq")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 == drb1 ? 1.0 : 0.0);
				}
				else if (s == "ne")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 == drb1 ? 0.0 : 1.0);
				}
				else if (s == "gt")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 > drb1 ? 1.0 : 0.0);
				}
				else if (s == "ge")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 >= drb1 ? 1.0 : 0.0);
				}
				else if (s == "lt")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 < drb1 ? 1.0 : 0.0);
				}
				else if (s == "le")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb0 <= drb1 ? 1.0 : 0.0);
				}
				else if (s == "and")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push((int)drb0 & (int)drb1);
				}
				else if (s == "or")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push((int)drb0 | (int)drb1);
				}
				else if (s == "xor")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push((int)drb0 ^ (int)drb1);
				}
				else if (s == "not")
				{
					drb0 = stack.Pop();
					stack.Push(~(int)drb0);
				}
				else if (s == "bitshift")
				{
					int shift = (int)stack.Pop();
					int v = (int)stack.Pop();
					// A positive shift moves the bits left, a negative one right.
					if (shift > 0)
					{
						stack.Push((int)(v << shift));
					}
					else
					{
						stack.Push((int)(v >> -shift));
					}
				}
				else if (s == "true")
				{
					stack.Push(1.0);
				}
				else if (s == "false")
				{
					stack.Push(0.0);
				}
				else if (s == "if")
				{
					int boolRes = (int)stack.Pop();
					if (boolRes == 1 && iif.Count > 0)
					{
						byte[] c = Encoding.ASCII.GetBytes(iif[0]);
						EvaluatePS(c, 0, stack, depth + 1);
					}
					iif.Clear();
				}
				else if (s == "ifelse")
				{
					int boolRes = (int)stack.Pop();
					if (iif.Count > 1)
					{
						byte[] c = null;
						if (boolRes == 1)
						{
							c = Encoding.ASCII.GetBytes(iif[0]);
						}
						else
						{
							c = Encoding.ASCII.GetBytes(iif[1]);
						}
						EvaluatePS(c, 0, stack, depth + 1);
						iif.Clear();
					}
				}
				else if (s == "pop")
				{
					stack.Pop();
				}
				else if (s == "exch")
				{
					drb1 = stack.Pop();
					drb0 = stack.Pop();
					stack.Push(drb1);
					stack.Push(drb0);
				}
				else if (s == "dup")
				{
					drb0 = stack.Peek();
					stack.Push(drb0);
				}
				else if (s == "copy")
				{
					int count2 = (int)stack.Pop();
					int count1 = stack.Count;
					// The top count2 items, listed from the top, are pushed again bottom one first.
					double[] items = stack.ToArray();
					for(int i = 0; i < count2; i++)
					{
						stack.Push(items[count2 - 1 - i]);
					}
				}
				else if (s == "index")
				{
					// n index pushes a copy of the item n places below the top (0 index is dup).
					int n = (int)stack.Pop();
					stack.Push(stack.ToArray()[n]);
				}
				else if (s == "roll")
				{
					// n j roll turns the top n items j places up: a b c 3 1 roll gives c a b.
					int shift = (int)stack.Pop();
					int rolled = (int)stack.Pop();
					double[] items = new double[rolled];
					for(int i = rolled - 1; i >= 0; i--) items[i] = stack.Pop();
					for(int i = 0; i < rolled; i++) stack.Push(items[((i - shift) % rolled + rolled) % rolled]);
				}
				else
				{
					double d = 0;
					if (double.TryParse(s, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					{
						stack.Push(d);
					}
				}

				s = GetNextToken(psText, ref j);
			}
		}

		private string GetNextToken(byte[] psText, ref int j)
		{
			while (j < psText.Length && Cos.CosParserHelper.IsWhiteSpace(psText[j])) j++;
			if (j >= psText.Length)
			{
				return "";
			}

			int s = j;
			// A brace is a token of its own, also when it is written next to a number or an
			// operator, as in "{pop 1}".
			if (psText[j] == '{' || psText[j] == '}')
			{
				j++;
			}
			else
			{
				while (j < psText.Length && !Cos.CosParserHelper.IsWhiteSpace(psText[j])
					&& psText[j] != '{' && psText[j] != '}') j++;
			}
			string token = Encoding.ASCII.GetString(psText, s, j - s);
			return token;
		}
	}
}
