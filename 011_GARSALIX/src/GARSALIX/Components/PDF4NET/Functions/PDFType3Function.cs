using System;

namespace GARSALIX.Components.PDF4NET.Functions
{
	#region PDF Specification
	//
	//
	// TYPE 3: STITCHING FUNCTIONS
	// DOMAIN 1
	// RANGE n
	//
	// Functions: k1, k2, ..., kk
	// Bounds: b1, b2, ..., bk-1
	// Encode: c1, d1, c2, d2, ..., ck, dk
	//
	//
	//
	//		for b0 <= s < b1:  value = f0(e0(s))
	//		for b1 <= s < b2: value = f1(e1(s))
	//		.
	//		.
	//		.
	//		for bk-1 <= s < bk: value = X fk-1(ek-1(s))
	//
	//
	#endregion

	public class PDFType3Function : PDFFunction
	{
		protected PDFFunctionCollection functions;

		protected float[] bounds;

		internal PDFType3Function(Cos.PDFCosObject rawFunction) : base(rawFunction) 
		{
			GARSALIX.Components.PDF4NET.Cos.PDFArray functionArray = this.RawFunction.Dictionary.GetValue("/Functions", (GARSALIX.Components.PDF4NET.Cos.PDFArray)null);
			if (functionArray == null)
			{
				functionArray = new GARSALIX.Components.PDF4NET.Cos.PDFArray();
				this.RawFunction.Dictionary.SetArray("/Functions", functionArray);
			}
			this.functions = new PDFFunctionCollection(functionArray);
		}

		public PDFType3Function()
		{
			GARSALIX.Components.PDF4NET.Cos.PDFArray functionArray = new GARSALIX.Components.PDF4NET.Cos.PDFArray();
			this.RawFunction.Dictionary.SetArray("/Functions", functionArray);
			this.functions = new PDFFunctionCollection(functionArray);
			this.RawFunction.Dictionary.SetInt("/FunctionType", 3);
		}

		public PDFFunctionCollection Functions
		{
			get
			{ 
				return this.functions;
			}

		}

		public double[] Bounds
		{
			get
			{
				double[] bounds = null;
				GARSALIX.Components.PDF4NET.Cos.PDFArray a = this.RawFunction.Dictionary.GetValue("/Bounds", (GARSALIX.Components.PDF4NET.Cos.PDFArray)null);
				if (a != null)
				{
					bounds = a.ToDoubleArray();
				}
				return bounds;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Bounds", "Bounds cannot be null.");
				}
				this.RawFunction.Dictionary.SetArray("/Bounds", new GARSALIX.Components.PDF4NET.Cos.PDFArray(value));
			}
		}

		public double[] Encode
		{
			get
			{
				double[] encode = null;
				GARSALIX.Components.PDF4NET.Cos.PDFArray a = this.RawFunction.Dictionary.GetValue("/Encode", (GARSALIX.Components.PDF4NET.Cos.PDFArray)null);
				if (a != null)
				{
					encode = a.ToDoubleArray();
				}
				return encode;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Encode", "Encode cannot be null.");
				}
				this.RawFunction.Dictionary.SetArray("/Encode", new GARSALIX.Components.PDF4NET.Cos.PDFArray(value));
			}
		}

		/// <summary>
		/// Evaluates the stitching function: the input, clipped to the domain, picks the subdomain
		/// that the bounds cut out, is mapped by its pair of encode values and handed to the function
		/// of that subdomain.
		/// </summary>
		internal override double[] ProcessRequest(double[] input)
		{
			double[] domain = this.Domain;
			double[] bounds = this.Bounds;
			double[] encode = this.Encode;
			if (bounds == null)
			{
				bounds = new double[0];
			}

			double x = input[0];
			if (x < domain[0]) x = domain[0];
			if (x > domain[1]) x = domain[1];

			int k = 0;
			while (k < bounds.Length && x >= bounds[k])
			{
				k++;
			}
			double low = k == 0 ? domain[0] : bounds[k - 1];
			double high = k == bounds.Length ? domain[1] : bounds[k];
			double e0 = encode[2 * k];
			double e1 = encode[2 * k + 1];
			double t = (high == low) ? e0 : e0 + (x - low) * (e1 - e0) / (high - low);

			return this.Functions[k].ProcessRequest(new double[] { t });
		}
	}
}
