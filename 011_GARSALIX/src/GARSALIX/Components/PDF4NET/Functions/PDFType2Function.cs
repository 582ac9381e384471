using System;

namespace GARSALIX.Components.PDF4NET.Functions
{
	#region PDF Specification
	//
	//
	// TYPE 2: EXPONENTIAL INTERPOLATION FUNCTIONS
	// DOMAIN 1
	// RANGE n
	//
	// C0: c1, c2, ..., cn
	// C1: c1, c2, ..., cn
	// N: exponent
	//
	//
	// Outputj(x) = C0j + x^N * (C1j - C0j),  for 0 <= j < n,  0 <= x <= 1
	//
	//
	#endregion

	public class PDFType2Function : PDFFunction
	{
		internal PDFType2Function(Cos.PDFCosObject rawFunction) : base(rawFunction) { }

		public PDFType2Function()
		{
			this.RawFunction.Dictionary.SetInt("/FunctionType", 2);
		}

		internal PDFType2Function(bool cmykInit) : this() 
		{
			Domain = new double[]{0, 1};
			Range = new double[]{0, 1, 0, 1, 0, 1, 0, 1};
			Exponent = 1;

			C0 = new double[]{0, 0, 0, 0};
			this.RawFunction.Dictionary.SetInt("/FunctionType", 2);
		}

		public PDFType2Function(double[] c0, double[] c1, int exponent)
		{
			C0 = c0;
			C1 = c1;
			Exponent = exponent;
			
			this.RawFunction.Dictionary.SetInt("/FunctionType", 2);
		}

		/// <summary>
		/// Gets/sets array of n numbers defining the functions result
		/// when x = 0.0.
		/// </summary>
		public double[] C0
		{
			get
			{
				double[] c0 = null;
				GARSALIX.Components.PDF4NET.Cos.PDFArray a = this.RawFunction.Dictionary.GetValue("/C0", (GARSALIX.Components.PDF4NET.Cos.PDFArray)null);
				if (a != null)
				{
					c0 = a.ToDoubleArray();
				}
				return c0;
			}
			set
			{
				// Assigning null removes /C0 from the dictionary rather than storing an empty
				// array.
				if (value != null)
				{
					this.RawFunction.Dictionary.SetArray("/C0", new GARSALIX.Components.PDF4NET.Cos.PDFArray(value));
				}
				else
				{
					this.RawFunction.Dictionary.RemoveObject("/C0");
				}
			}
		}

		/// <summary>
		/// Gets/sets array of n numbers defining the functions result
		/// when x = 1.0.
		/// </summary>
		public double[] C1
		{
			get
			{
				double[] c1 = null;
				GARSALIX.Components.PDF4NET.Cos.PDFArray a = this.RawFunction.Dictionary.GetValue("/C1", (GARSALIX.Components.PDF4NET.Cos.PDFArray)null);
				if (a != null)
				{
					c1 = a.ToDoubleArray();
				}
				return c1;
			}
			set
			{
				// Assigning null removes /C1 from the dictionary rather than storing an empty
				// array.
				if (value != null)
				{
					this.RawFunction.Dictionary.SetArray("/C1", new GARSALIX.Components.PDF4NET.Cos.PDFArray(value));
				}
				else
				{
					this.RawFunction.Dictionary.RemoveObject("/C1");
				}
			}
		}

		/// <summary>
		/// Gets/sets exponent for interpolation function.
		/// </summary>
		public double Exponent
		{
			get
			{
				// When /N is absent, the exponent reads as 0.0.
				return this.RawFunction.Dictionary.GetValue("/N", 0.0);
			}
			set
			{
				this.RawFunction.Dictionary.SetDouble("/N", value);
			}
		}

		internal override double[] ProcessRequest(double[] k)
		{
			int n = this.Range.Length / 2;
			double[] c0 = this.C0;
			double[] c1 = this.C1;
			double N = this.Exponent;
			double[] v = new double[n];
			for(int i = 0; i < n; i++)
			{
				double a = (c0 != null) ? c0[i] : 0.0;
				double b = (c1 != null) ? c1[i] : 1.0;
				v[i] = a + System.Math.Pow(k[0], N) * (b - a);
			}

			return v;
		}
	}
}
