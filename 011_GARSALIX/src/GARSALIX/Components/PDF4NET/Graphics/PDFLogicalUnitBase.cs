namespace GARSALIX.Components.PDF4NET.Graphics
{
    /// <summary>
    /// Base abstract class for logical units of measure.
    /// </summary>
    /// <remarks>
    /// Logical units of measure are used to indicate how drawing operations are mapped to the physical surface in PDF file. 
    /// Override this class to create your own logical unit of measurement.
    /// </remarks>
    public abstract class PDFLogicalUnitBase
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFLogicalUnitBase"/> class.
        /// </summary>
        public PDFLogicalUnitBase()
        {
        }

        /// <summary>
        /// Converts horizontal to PDF unit.
        /// </summary>
        /// <param name="unit">Horizontal unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public virtual double ToPDFUnitX(double unit)
        {
            return 1;
        }

        /// <summary>
        /// Converts vertical to PDF unit.
        /// </summary>
        /// <param name="unit">Vertical unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public virtual double ToPDFUnitY(double unit)
        {
            return 1;
        }
    }

    /// <summary>
    /// Specifies the centimeter as a unit of measure.
    /// </summary>
    /// <remarks>It defines that one unit of the horizontal and vertical scale indicate one centimeter.</remarks>
    public class PDFCMLogicalUnit : PDFLogicalUnitBase
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFCMLogicalUnit"/> class.
        /// </summary>
        public PDFCMLogicalUnit()
        {
        }

        /// <summary>
        /// Converts horizontal to PDF unit.
        /// </summary>
        /// <param name="unit">Horizontal unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitX(double unit)
        {
            return unit * 28.346460342407227;
        }

        /// <summary>
        /// Converts vertical to PDF unit.
        /// </summary>
        /// <param name="unit">Vertical unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitY(double unit)
        {
            return unit * 28.346460342407227;
        }
    }

    /// <summary>
    /// Specifies the inch as a unit of measure.
    /// </summary>
    /// <remarks>It defines that one unit of the horizontal and vertical scale indicate one inch.</remarks>
    public class PDFInchLogicalUnit : PDFLogicalUnitBase
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFInchLogicalUnit"/> class.
        /// </summary>
        public PDFInchLogicalUnit()
        {
        }

        /// <summary>
        /// Converts horizontal to PDF unit.
        /// </summary>
        /// <param name="unit">Horizontal unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitX(double unit)
        {
            return unit * 72;
        }

        /// <summary>
        /// Converts vertical to PDF unit.
        /// </summary>
        /// <param name="unit">Vertical unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitY(double unit)
        {
            return unit * 72;
        }
    }

    /// <summary>
    /// Specifies the millimeter as a unit of measure.
    /// </summary>
    /// <remarks>It defines that one unit of the horizontal and vertical scale indicate one millimeter.</remarks>
    public class PDFMMLogicalUnit : PDFLogicalUnitBase
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFMMLogicalUnit"/> class.
        /// </summary>
        public PDFMMLogicalUnit()
        {
        }

        /// <summary>
        /// Converts horizontal to PDF unit.
        /// </summary>
        /// <param name="unit">Horizontal unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitX(double unit)
        {
            return unit * 2.834645986557007;
        }

        /// <summary>
        /// Converts vertical to PDF unit.
        /// </summary>
        /// <param name="unit">Vertical unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitY(double unit)
        {
            return unit * 2.834645986557007;
        }
    }

    /// <summary>
    /// Specifies the point as a unit of measure.
    /// </summary>
    /// <remarks>It defines that one unit of the horizontal and vertical scale indicate one point.</remarks>
    public class PDFPointLogicalUnit : PDFLogicalUnitBase
    {
        /// <summary>
        /// Ctor. Creates new instance of the <see cref="PDFPointLogicalUnit"/> class.
        /// </summary>
        public PDFPointLogicalUnit()
        {
        }

        /// <summary>
        /// Converts horizontal to PDF unit.
        /// </summary>
        /// <param name="unit">Horizontal unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitX(double unit)
        {
            return unit;
        }

        /// <summary>
        /// Converts vertical to PDF unit.
        /// </summary>
        /// <param name="unit">Vertical unit of this logical unit.</param>
        /// <returns>The corresponding value in PDF units.</returns>
        public override double ToPDFUnitY(double unit)
        {
            return unit;
        }
    }
}
