namespace GARSALIX.Components.PDF4NET.Annotations
{
    using System;

    using GARSALIX.Components.PDF4NET.Cos;

    /// <summary>
    /// Represents an annotation border into a PDF document.
    /// </summary>
    public class PDFAnnotationBorder
    {
        #region Fields

        private PDFDictionary rawBorder;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAnnotationBorder"/> class.
        /// </summary>
        public PDFAnnotationBorder()
            : this(new PDFDictionary())
        {
            this.rawBorder.SetValue("/W", 1);
            this.rawBorder.SetValue("/S", "/S");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAnnotationBorder"/> class using the specified
        /// bolder width and style.
        /// </summary>
        /// <param name="width">The width of the border.</param>
        /// <param name="style">The style of the border.</param>
        public PDFAnnotationBorder(double width, PDFBorderStyle style)
            : this()
        {
            // The chained constructor writes the defaults first, and then these setters replace
            // them.
            this.Width = width;
            this.BorderStyle = style;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFAnnotationBorder"/> class using specified
        /// Border object.
        /// </summary>
        /// <param name="rawBorder">The border object to create the instance of.</param>
        internal PDFAnnotationBorder(PDFDictionary rawBorder)
        {
            this.rawBorder = rawBorder;
        }

        #endregion

        internal PDFDictionary RawBorder
        {
            get
            {
                return this.rawBorder;
            }

            set
            {
                this.rawBorder = value;
            }
        }

        /// <summary>
        /// Gets or sets the width of the annotation border.
        /// </summary>
        public double Width
        {
            get
            {
                double width = this.rawBorder.GetValue("/W", 1.0);
                return width;
            }
            set
            {
                if (value < 0.0)
                {
                    throw new System.ArgumentOutOfRangeException("Width", value, 
                        "Border width cannot be less than 0");
                }

                // Setting a value equal to the current one, including the default of 1 when /W is
                // absent, writes nothing.
                if (value != this.Width)
                {
                    this.rawBorder.SetValue("/W", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a style of the annotation border.
        /// </summary>
        public PDFBorderStyle BorderStyle
        {
            get
            {
                // Unknown or missing /S values come back as Solid.
                PDFBorderStyle retVal = PDFBorderStyle.Solid;

                string bStyle = this.rawBorder.GetValue("/S", "/S");

                switch (bStyle)
                {
                    case "/S":
                        retVal = PDFBorderStyle.Solid;
                        break;
                    case "/D":
                        retVal = PDFBorderStyle.Dashed;
                        break;
                    case "/B":
                        retVal = PDFBorderStyle.Beveled;
                        break;
                    case "/I":
                        retVal = PDFBorderStyle.Inset;
                        break;
                    case "/U":
                        retVal = PDFBorderStyle.Underline;
                        break;
                }

                return retVal;
            }
            set
            {
                // The PDF name is the first letter of the enum name, for example Dashed becomes
                // /D; the getter's switch relies on these letters.
                string borderStyle = "/" + value.ToString().Substring(0, 1);
                this.rawBorder.SetValue("/S", borderStyle);
            }
        }
    }
}
