/*
 * Walks a content stream and, for each XObject name drawn with Do, records the rotation angle of
 * the current transformation matrix at its first Do. It follows q, Q and cm to keep that matrix
 * current, and then passes every operator on to the base processor.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;
using PDF.NET.Contents.Operators;
using GraphicState = PDF.NET.Contents.Processing.GraphicsState;

namespace PDF.NET.Contents.Analysis
{
    /// <summary>
    /// Finds the XObjects a content stream draws with Do and the angle of the current
    /// transformation matrix at that point (q, Q and cm are followed).
    /// </summary>
    internal class ImagePlacementCollector : PDF.NET.Contents.Processing.ContentStreamProcessor
    {
        private readonly Dictionary<string, double> angles = new Dictionary<string, double>();

        public ImagePlacementCollector(byte[] contentStream, PDFDictionary resources)
            : base(contentStream, resources, null)
        {
        }

        /// <summary>
        /// The angle in degrees, counterclockwise in page space, of each XObject name at its first
        /// Do.
        /// </summary>
        internal Dictionary<string, double> Collect()
        {
            Process();
            return angles;
        }

        protected internal override void OnOperator(StreamOperator operatorCode)
        {
            switch (operatorCode)
            {
                case StreamOperator.q:
                    graphicStates.Push(new GraphicState(ActiveGraphicState));
                    break;
                case StreamOperator.Q:
                    // The bottom state is never popped, so an extra Q does not empty the stack.
                    if (graphicStates.Count > 1)
                        graphicStates.Pop();
                    break;
                case StreamOperator.cm:
                    if (operandStack.Count >= 6)
                    {
                        float[] m = new float[6];
                        // Operands are popped last-first, so m[5] gets the top operand (f) and
                        // m[0] gets the operand six deep (a).
                        for (int i = 5; i >= 0; i--)
                            m[i] = float.Parse(Encoding.ASCII.GetString((byte[])operandStack.Pop()), NumberStyles.Float, CultureInfo.InvariantCulture);
                        // Prepend puts the new matrix before the existing CTM, as cm requires.
                        ActiveGraphicState.GdiMatrix.Multiply(new Matrix(m[0], m[1], m[2], m[3], m[4], m[5]), MatrixOrder.Prepend);
                    }
                    break;
                case StreamOperator.Do:
                    if (operandStack.Count > 0)
                    {
                        // Peek leaves the name on the stack for the base processor.
                        string name = Encoding.ASCII.GetString((byte[])operandStack.Peek());
                        float[] e = ActiveGraphicState.GdiMatrix.Elements;
                        // Only the first Do of a name is kept. For example, elements [0 1 -1 0 …]
                        // give Atan2(1, 0) = 90 degrees. The result is not normalised, so it lies
                        // between -180 and 180.
                        if (!angles.ContainsKey(name))
                            angles[name] = Math.Atan2(e[1], e[0]) * 180.0 / Math.PI;
                    }
                    break;
            }
            base.OnOperator(operatorCode);
        }
    }
}
