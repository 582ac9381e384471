using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Functions
{
    /// <summary>
    /// PDFType0Function objects represent the PDF sampled functions
    /// </summary>
    public class PDFType0Function : PDFFunction
    {
        #region construction and destruction

        /// <summary>
        /// Creates a new PDFType0Function instance.
        /// </summary>
        /// <param name="rawFunction">The raw function.</param>
        internal PDFType0Function(PDFCosObject rawFunction)
            : base(rawFunction)
        {
        }

        /// <summary>
        /// Creates a new PDFType0Function instance.
        /// </summary>
        public PDFType0Function()
        {
            this.RawFunction.Dictionary.SetValue("/FunctionType", 0);
        }

        /// <summary>
        /// Creates an PDFType0Function instance.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="bitsPerSample">The bits per sample.</param>
        /// <param name="interpolationMode">The interpolation mode.</param>
        /// <param name="encode">The encode mode.</param>
        /// <param name="decode">The decode mode.</param>
        /// <param name="samples">The samples data.</param>
        public PDFType0Function(int[] size, int bitsPerSample, InterpolationMode interpolationMode, double[] encode, double[] decode, byte[] samples)
            : this()
        {
            this.Size = size;
            this.BitsPerSample = bitsPerSample;
            this.InterpolationMode = interpolationMode;
            this.Encode = encode;
            this.Decode = decode;
            this.Samples = samples;
        }

        #endregion

        #region public properties

        /// <summary>
        /// Returns or sets the samples.
        /// </summary>
        public byte[] Samples
        {
            get
            {
                return this.RawFunction.Stream;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Samples", "Samples cannot be null.");

                this.RawFunction.Stream = value;
            }
        }

        /// <summary>
        /// Returns or sets the size - value in the range [1..2^BitsPerSample], for each input value
        /// </summary>
        public int[] Size
        {
            get
            {
                int[] result = null;
                PDFArray size = this.RawFunction.Dictionary.GetValue("/Size", (PDFArray)null);
                if (size != null)
                {
                    result = size.ToIntArray();
                }
                return result;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Size", "Size cannot be null.");

                this.RawFunction.Dictionary.SetValue("/Size", new PDFArray(value));
            }
        }

        /// <summary>
        /// Returns or sets the encode factor used to map input values.
        /// </summary>
        public double[] Encode
        {
            get
            {
                double[] result = null;
                PDFArray encode = this.RawFunction.Dictionary.GetValue("/Encode", (PDFArray)null);
                if (encode != null)
                {
                    result = encode.ToDoubleArray();
                }
                return result;
            }
            set
            {
                if (value != null)
                    this.RawFunction.Dictionary.SetValue("/Encode", new PDFArray(value));
                else
                    this.RawFunction.Dictionary.RemoveObject("/Encode");
            }
        }

        /// <summary>
        /// Returns or sets the decode factor used to map input values.
        /// </summary>
        public double[] Decode
        {
            get
            {
                double[] result = null;
                PDFArray decode = this.RawFunction.Dictionary.GetValue("/Decode", (PDFArray)null);
                if (decode != null)
                {
                    result = decode.ToDoubleArray();
                }
                return result;
            }
            set
            {
                if (value != null)
                    this.RawFunction.Dictionary.SetValue("/Decode", new PDFArray(value));
                else
                    this.RawFunction.Dictionary.RemoveObject("/Decode");
            }
        }

        /// <summary>
        /// Returns or sets the number of bits that represent each sample. 
        /// The values allowed are 1, 2, 4, 8, 12, 16, 24, and 32.
        /// </summary>
        public int BitsPerSample
        {
            get
            {
                return this.RawFunction.Dictionary.GetValue("/BitsPerSample", 0);
            }
            set
            {
                this.RawFunction.Dictionary.SetValue("/BitsPerSample", value);
            }
        }

        /// <summary>
        /// Returns or sets the interpolation mode.
        /// </summary>
        public InterpolationMode InterpolationMode
        {
            get
            {
                return (InterpolationMode)this.RawFunction.Dictionary.GetValue("/Order", (int)InterpolationMode.Linear);
            }
            set
            {
                this.RawFunction.Dictionary.SetValue("/Order", (int)value);
            }
        }

        #endregion

        #region internal functions

        internal override double[] ProcessRequest(double[] inputs)
        {
            // Validation runs first, so the arrays dereferenced below are known to be present and
            // long enough.
            ValidateDefinition(inputs);

            int domainCount = this.Domain.Length / 2;
            int rangeCount = this.Range.Length / 2;
            double[] encodedInputs = new double[domainCount];
            double[] outputs = new double[rangeCount];
            double[] outputsDecoded = new double[rangeCount];

            //Step 1: clip inputs values and encode them
            for (int i = 0; i < domainCount; i++)
            {
                //1.1. clip the input values using the domain
                inputs[i] = Math.Min(Math.Max(inputs[i], this.Domain[2 * i]), this.Domain[2 * i + 1]);
                //1.2. encode the clipped input values using the encode factor
                encodedInputs[i] = Interpolate(inputs[i], this.Domain[2 * i], this.Domain[2 * i + 1], this.Encode[2 * i], this.Encode[2 * i + 1]);
                //1.3. clip the encoded input values using a predefined size
                encodedInputs[i] = Math.Min(Math.Max(encodedInputs[i], 0), this.Size[i] - 1);
            }

            //Step 2: compute the sample index
            int sampleIndex = 0;
            int multiplyFactor = rangeCount;
            for (int j = 0; j < domainCount; j++)
            {
                checked
                {
                    if (j == 0)
                        multiplyFactor = rangeCount;
                    else
                        multiplyFactor *= this.Size[j - 1];

                    // The index is counted in bits: each step along input j skips rangeCount times
                    // the product of the previous sizes samples, each BitsPerSample wide. The
                    // checked block makes an overflow throw instead of wrapping.
                    sampleIndex += multiplyFactor * (int)Math.Round(encodedInputs[j]) * this.BitsPerSample;
                }
            }

            //Step 3: process the samples
            int[] samplesSize = this.Size;
            for (int i = 0; i < rangeCount; i++)
            {
                double value = 1.0;
                int size = 2;
                // With one input, the input value and the first size drive scaling for every
                // output; when the input and output counts match, each output uses its own input
                // and size.
                if (domainCount == 1)
                {
                    value = inputs[0];
                    size = samplesSize[0];
                }
                else
                    if (domainCount == rangeCount)
                    {
                        value = inputs[i];
                        size = samplesSize[i];
                    }

                //3.1. get the discrete value
                outputs[i] = GetDiscreteValue(ref sampleIndex, value, size);
                //3.2. decode the discrete value
                outputsDecoded[i] = Interpolate(outputs[i], 0.0, (1L << this.BitsPerSample) - 1, this.Decode[2 * i], this.Decode[2 * i + 1]);
                //3.3. clip the decoded value
                outputs[i] = Math.Min(Math.Max(outputsDecoded[i], this.Range[2 * i]), this.Range[2 * i + 1]);
            }

            return outputs;
        }

        #endregion

        #region private functions

        /// <summary>
        /// Verifies that the function dictionary describes a sampled function that can be evaluated.
        /// </summary>
        /// <param name="inputs">The function input values.</param>
        private void ValidateDefinition(double[] inputs)
        {
            double[] domain = this.Domain;
            double[] range = this.Range;
            double[] encode = this.Encode;
            double[] decode = this.Decode;
            int[] size = this.Size;
            int bps = this.BitsPerSample;

            // Range is required here even though PDFFunction allows it to be removed.
            if (domain == null || range == null || encode == null || decode == null || size == null || inputs == null)
                throw new InvalidOperationException("The sampled function definition is incomplete.");

            int domainCount = domain.Length / 2;
            int rangeCount = range.Length / 2;
            if (inputs.Length < domainCount || size.Length < domainCount ||
                encode.Length < 2 * domainCount || decode.Length < 2 * rangeCount)
                throw new InvalidOperationException("The sampled function definition is invalid.");

            for (int i = 0; i < domainCount; i++)
            {
                if (size[i] < 1)
                    throw new InvalidOperationException("The sampled function size is invalid.");
            }

            // Only the bit depths allowed for sampled functions are accepted.
            if (bps != 1 && bps != 2 && bps != 4 && bps != 8 && bps != 12 && bps != 16 && bps != 24 && bps != 32)
                throw new InvalidOperationException("The sampled function bits per sample value is invalid.");
        }

        /// <summary>
        /// Does the interpolation function.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="xmin">The xmin.</param>
        /// <param name="xmax">The xmax.</param>
        /// <param name="ymin">The ymin.</param>
        /// <param name="ymax">The ymax.</param>
        /// <returns></returns>
        private double Interpolate(double x, double xmin, double xmax, double ymin, double ymax)
        {
            // When xmax equals xmin the slope is infinite or NaN; nothing here guards against
            // that.
            double a = (ymax - ymin) / (xmax - xmin);
            double b = ymax - a * xmax;
            return a * x + b;
        }

        /// <summary>
        /// Gets the discrete value
        /// </summary>
        /// <param name="sampleIndex">the sample index.</param>
        /// <param name="inputValue">the input value.</param>
        /// <param name="size">the samples size parameter.</param>
        /// <returns></returns>
        private uint GetDiscreteValue(ref int sampleIndex, double inputValue, int size)
        {
            uint result = 0;
            int i, j;
            int bps = this.BitsPerSample;
            byte[] bytes = this.RawFunction.DecodedStream;
            string bits = "";
            byte b = 0;
            // The byte index is 1-based; the bytes are later read at byteIndex - 1. Example:
            // sampleIndex 20 gives byteIndex 3 and bitIndex 4.
            int byteIndex = sampleIndex / 8 + 1;
            int bitIndex = sampleIndex - (byteIndex - 1) * 8;
            
            //1. build the bit string
            if (bps == 8)
            {
                // With 8 bits the sample is byte aligned, so one whole byte is read directly.
                for (j = 0; j < bps / 8; j++)
                {
                    if (byteIndex + j - 1 < bytes.Length) 
                        b = bytes[byteIndex + j - 1];
                    else
                        b = 0;
                    if ((b & 128) == 128) result += 128;
                    if ((b & 64) == 64) result += 64;
                    if ((b & 32) == 32) result += 32;
                    if ((b & 16) == 16) result += 16;
                    if ((b & 8) == 8) result += 8;
                    if ((b & 4) == 4) result += 4;
                    if ((b & 2) == 2) result += 2;
                    if ((b & 1) == 1) result++;                    
                }
            }
            else
            {
                for (j = 0; j <= bps / 8; j++)
                {
                    // Bytes beyond the end of the stream read as zero instead of throwing.
                    if (byteIndex + j - 1 < bytes.Length)
                        b = bytes[byteIndex + j - 1];
                    else
                        b = 0;
                    bits += ((b & 128) == 128) ? "1" : "0";
                    bits += ((b & 64) == 64) ? "1" : "0";
                    bits += ((b & 32) == 32) ? "1" : "0";
                    bits += ((b & 16) == 16) ? "1" : "0";
                    bits += ((b & 8) == 8) ? "1" : "0";
                    bits += ((b & 4) == 4) ? "1" : "0";
                    bits += ((b & 2) == 2) ? "1" : "0";
                    bits += ((b & 1) == 1) ? "1" : "0";
                }

                //2. get the corresponding integer value
                uint n = (uint)(1 << (bps - 1));
                // Bits are read most significant first, starting at bitIndex.
                for (i = bitIndex; i < bitIndex + bps; i++)
                {
                    if (bits[i] == '1')
                        result += n;
                    n >>= 1;
                }
            }

            // When the size exceeds half of 2^bps, the input scaling is dropped and the raw sample
            // is returned.
            if (size > ((1L << bps) / 2))
                inputValue = 1;

            sampleIndex = sampleIndex + bps;
            // The product is rounded half up to the nearest integer.
            return (uint)(result * inputValue + 0.5);
        }

        #endregion
    }
}
