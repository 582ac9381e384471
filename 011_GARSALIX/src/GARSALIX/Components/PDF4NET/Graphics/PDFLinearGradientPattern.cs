namespace GARSALIX.Components.PDF4NET.Graphics
{
    using GARSALIX.Components.PDF4NET.Functions;
    using GARSALIX.Components.PDF4NET.Graphics.ColorSpaces;
    using System;

    /// <summary>
    /// Linear gradient pattern.    
    /// </summary>
    public class PDFLinearGradientPattern : PDFAxialShadingPattern
    {
        private bool isHorizontal;
        private PDFDeviceColor startColor;
        private PDFDeviceColor endColor;

        /// <summary> 
        /// Initializes a new instance of the PDFLinearGradientPattern class
        /// </summary> 
        public PDFLinearGradientPattern()
        {
            // The setters below copy colour components straight into C0 and C1, so the colours
            // should use RGB components to match this colour space.
            this.ColorSpace = new PDFDeviceColorSpace(PDFDeviceColorSpaceType.DeviceRGB);

            // This must be assigned to Function before StartColor and EndColor are set, because
            // their setters cast Function to PDFType2Function and write into it.
            PDFType2Function colorFunvtion = new PDFType2Function();
            colorFunvtion.Domain = new double[] { 0, 1 };
            // An exponent of 1 makes the blend linear: at t = 0.5 each component is halfway
            // between C0 and C1.
            colorFunvtion.Exponent = 1;
            this.Function = colorFunvtion;

            this.StartColor = new PDFRgbColor(0, 0, 0);
            this.EndColor = new PDFRgbColor(1, 1, 1);
        }

        internal bool IsHorizontal
        {
            get { return this.isHorizontal; }
            set { this.isHorizontal = value; }
        }

        /// <summary>
        /// start color value. Note that the color space is RGB so the color should be in that format
        /// </summary>
        public PDFDeviceColor StartColor
        {
            get
            {
                return startColor;
            }
            set
            {
                // The check runs before anything is stored, so a rejected null leaves the previous
                // colour in effect.
                if (value == null)
                {
                    throw new ArgumentNullException("StartColor", "StartColor cannot be null.");
                }

                this.startColor = value;
                // If Function has been replaced by something other than a PDFType2Function, this
                // cast yields null and the next line throws.
                var colorFunction = this.Function as PDFType2Function;
                // C0 is the colour at domain value 0.
                colorFunction.C0 = this.startColor.GetColorValues();
            }
        }

        /// <summary>
        /// End color value. Note that the color space is RGB so the color should be in that format
        /// </summary>
        public PDFDeviceColor EndColor
        {
            get
            {
                return endColor;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("EndColor", "EndColor cannot be null.");
                }

                this.endColor = value;
                var colorFunction = this.Function as PDFType2Function;
                // C1 is the colour at domain value 1.
                colorFunction.C1 = this.endColor.GetColorValues();
            }
        }
    }
}
