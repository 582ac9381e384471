/*
 * Label subclass that lets what is behind it show through. The constructor turns on transparent
 * back colour support and opaque painting with double buffering off, and the window parameters add
 * one extended style bit.
 */
using System.Windows.Forms;

namespace ScanToPDF.Controls
{
    /// <summary>
    /// A transparent label control
    /// </summary>
    public class TransparentLabel : Label
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public TransparentLabel()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }

        /// <summary>
        /// Param under ex
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // ORs the bit into the styles the base Label already asks for, so none of those
                // are lost.
                param.ExStyle |= 0x20;
                return param;
            }
        }

        #endregion
    }
}
