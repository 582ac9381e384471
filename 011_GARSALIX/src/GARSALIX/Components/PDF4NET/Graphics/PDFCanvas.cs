/*
 * Builds a page canvas's content stream and owns the canvas's layer collection. Setting
 * BoundingRectangle writes a prefix: a save-state operator plus a rotation-corrected matrix.
 * coordinateSystemAdjustMarker records where that prefix ends, so a later set replaces the prefix
 * and keeps everything drawn after it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;


using GARSALIX.Components.PDF4NET.Graphics.Fonts;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    public sealed class PDFCanvas : PDFBasicCanvas
    {
        private PDFLayerCollection lc;

        internal PDFCanvas(PDFPage page)
            : base(page)
        {
            this.lc = new PDFLayerCollection(page);
            // Tags the raw stream as a plain canvas, as opposed to the /StartCanvasLayer and
            // /EndCanvasLayer streams that PDFLayer creates.
            RawStream.Dictionary.SetValue("/PDF4NET:Type", new PDFName("/Canvas"));
        }

        internal PDFGraphicsContainer GraphicsContainer
        {
            get
            {
                return this.graphicsContainer;
            }
            set
            {
                this.graphicsContainer = value;
                // The as cast leaves the layers with a null parent when the container is not a
                // PDFPage.
                lc.Parent = this.graphicsContainer as PDFPage;
            }
        }

        internal override double[] BoundingRectangle
        {
            get
            {
                return base.BoundingRectangle;
            }
            set
            {
                boundingRectangle = value;

                //we shall adjust the canvas to PDF coordinate system

                byte[] backlog = null;
                // A zero marker means no prefix exists yet. Otherwise the bytes after the old
                // prefix are saved and the stream is replaced, so the old prefix is dropped rather
                // than stacked.
                if (coordinateSystemAdjustMarker != 0)
                {
                    RawStream.InternalStream.Position = (long)coordinateSystemAdjustMarker;
                    backlog = new byte[RawStream.InternalStream.Length - coordinateSystemAdjustMarker];
                    RawStream.InternalStream.Read(backlog, 0, backlog.Length);
                    RawStream.InternalStream.Close();
                    RawStream.InternalStream = new MemoryStream();
                }

                PDFUtility.WriteOperator(RawStream.InternalStream, "q");
                // Expects the container to be a PDFPage.
                int rotation = (int)(graphicsContainer as PDFPage).Rotation;
                PDFUtility.CorrectMatrixForRotation(RawStream.InternalStream, boundingRectangle[0], boundingRectangle[1], boundingRectangle[2], boundingRectangle[3], rotation);


                // Drawing written from here on lands after the prefix and is kept by the next set.
                coordinateSystemAdjustMarker = RawStream.InternalStream.Position;

                if (backlog != null)
                {
                    RawStream.InternalStream.Write(backlog, 0, backlog.Length);
                }
                backlog = null;
            }
        }


        public PDFLayerCollection Layers
        {
            get
            {
                return this.lc;
            }
        }
    }
}
