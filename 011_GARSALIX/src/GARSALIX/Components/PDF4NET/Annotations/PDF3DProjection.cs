using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    /// <summary>
    /// Defines the projection mode to be used. 
    /// </summary>
    public class PDF3DProjection : PDF3DEntity
    {
        /// <summary>
        /// This field is never read or written. OrthoScaleMode works directly on the dictionary.
        /// </summary>
        private PDF3DProjectionOrthoScaleMode orthoScaleMode;

        /// <summary>
        /// Create new instance for PDF3DProjection class.
        /// </summary>
        public PDF3DProjection()
        {
            // The defaults are a perspective projection, automatic near/far clipping, and a 90
            // degree field of view.
            this.Type = PDF3DProjectionType.Perspective;
            this.ClipStyle = PDF3DProjectionClipStyle.AutomaticNearFar;
            this.FieldOfView = 90d;
        }

        public PDF3DProjection(PDF3DProjectionType type) : this()
        {
            this.Type = type;
        }

        /// <summary>
        /// Wraps an existing object. No defaults are written.
        /// </summary>
        internal PDF3DProjection(PDFCosObject entityObject) : base(entityObject)
        {
        }

        /// <summary>
        /// Gets or sets projection type. <see cref="PDF3DProjectionType"/> reference for more details.
        /// </summary>
        public PDF3DProjectionType Type
        {
            get
            {
                // A missing Subtype reads as orthographic. Any value other than O reads as
                // perspective.
                string projectionType = this.EntityObject.Dictionary.GetValue("/Subtype", "/O");
                if (projectionType == "/O")
                {
                    return PDF3DProjectionType.Orthographic;
                }

                return PDF3DProjectionType.Perspective;
            }
            set
            {
                // The name is written as a string value, not as a PDFName object as other setters
                // do.
                string projectionType = value == PDF3DProjectionType.Orthographic ? "/O" : "/P";

                this.EntityObject.Dictionary.SetValue("/Subtype", projectionType);
           }
        }

        /// <summary>
        /// Gets or sets clip style. <see cref="PDF3DProjectionClipStyle"/> reference for more details.
        /// </summary>
        public PDF3DProjectionClipStyle ClipStyle
        {
            get
            {
                // A missing clip style reads as automatic. Any other value reads as explicit.
                string clipStyle = this.EntityObject.Dictionary.GetValue("/CS", "/ANF");
                if (clipStyle != "/ANF")
                {
                    return PDF3DProjectionClipStyle.ExplicitNearFar;
                }

                return PDF3DProjectionClipStyle.AutomaticNearFar;
            }
            set
            {
                string clipStyle = value == PDF3DProjectionClipStyle.AutomaticNearFar ? "/ANF" : "/XNF";

                this.EntityObject.Dictionary.SetValue("/CS", clipStyle);
            }
        }

        /// <summary>
        /// Gets or sets distance from the camera position to the projection's far clipping plane (in model space coordinates).
        /// </summary>
        public double FarClipDistance
        {
            get
            {
                // Both distances read as 0 when missing. No range is enforced.
                return this.EntityObject.Dictionary.GetValue("/F", (double)0);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/F", value);
            }
        }

        /// <summary>
        /// Gets or sets distance from the camera position to the projection's near clipping plane (in model space coordinates).
        /// </summary>
        public double NearClipDistance
        {
            get
            {
                return this.EntityObject.Dictionary.GetValue("/N", (double)0);
            }
            set
            {
                this.EntityObject.Dictionary.SetValue("/N", value);
            }
        }

        /// <summary>
        /// Gets or sets the angle in degrees of the projection field of view. 
        /// The angle is measued as the apex of a cone in which the smallest allowable angle is zero 
        /// and the largest is 180 degrees, both exclusive. 
        /// It represents the vertical angle if the aspect ratio is less than 1 and otherwise represents the horizontal angle.
        /// </summary>
        public double FieldOfView
        {
            get
            {
                return this.EntityObject.Dictionary.GetValue("/FOV", (double)0);
            }
            set
            {
                // Clamped to the range 0 to 180 inclusive, although the summary calls both ends
                // exclusive.
                if (value > 180)
                {
                    value = 180;
                }
                if (value < 0)
                {
                    value = 0;
                }

                this.EntityObject.Dictionary.SetValue("/FOV", value);
            }
        }

        /// <summary>
        /// Gets or sets scaling factor for the projection.
        /// </summary>
        public double Scaling
        {
            // Which key is read depends on the current Type. Set Type before Scaling, otherwise
            // the value goes under the other key.
            get
            {
                if (this.Type == PDF3DProjectionType.Orthographic)
                {
                    return this.EntityObject.Dictionary.GetValue("/OS", (double)0);
                }

                return this.EntityObject.Dictionary.GetValue("/PS", (double)0);
            }
            set
            {
                // Negative values are clamped to 0.
                if (value < 0)
                {
                    value = 0;
                }

                if (this.Type == PDF3DProjectionType.Orthographic)
                {
                    this.EntityObject.Dictionary.SetValue("/OS", value);
                }
                else
                {
                    this.EntityObject.Dictionary.SetValue("/PS", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets orthographic scale mode. <see cref="PDF3DProjectionOrthoScaleMode"/> reference for more details. 
        /// </summary>
        public PDF3DProjectionOrthoScaleMode OrthoScaleMode
        {
            get
            {
                PDF3DProjectionOrthoScaleMode orthoScaleMode = PDF3DProjectionOrthoScaleMode.Absolute;

                // A missing or unrecognised entry reads as Absolute.
                string orthoScaleModeValue = this.EntityObject.Dictionary.GetValue("/OB", "");
                switch (orthoScaleModeValue)
                {
                    case "/W":
                        orthoScaleMode = PDF3DProjectionOrthoScaleMode.Width;
                        break;
                    case "/H":
                        orthoScaleMode = PDF3DProjectionOrthoScaleMode.Height;
                        break;
                    case "/Min":
                        orthoScaleMode = PDF3DProjectionOrthoScaleMode.Min;
                        break;
                    case "/Max":
                        orthoScaleMode = PDF3DProjectionOrthoScaleMode.Max;
                        break;
                }

                return orthoScaleMode;
            }
            set
            {
                // Absolute, and any value not listed, is written as the Absolute name.
                string orthoScaleModeValue = "/Absolute";

                switch (value)
                {
                    case PDF3DProjectionOrthoScaleMode.Width:
                        orthoScaleModeValue = "/W";
                        break;
                    case PDF3DProjectionOrthoScaleMode.Height:
                        orthoScaleModeValue = "/H";
                        break;
                    case PDF3DProjectionOrthoScaleMode.Min:
                        orthoScaleModeValue = "/Min";
                        break;
                    case PDF3DProjectionOrthoScaleMode.Max:
                        orthoScaleModeValue = "/Max";
                        break;
                }

                this.EntityObject.Dictionary.SetValue("/OB", new PDFName(orthoScaleModeValue));
            }
        }
    }
}
