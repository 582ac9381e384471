/*
 * Wraps a 3D view dictionary held in a PDFCosObject and exposes its entries as properties that
 * read and write that dictionary directly. Simple entries such as the names, the C2W matrix, the
 * orbit distance and the node-reset flag are read on every get. The projection, background, render
 * mode and lighting scheme are instead kept in fields that are built once by the loading
 * constructor and updated by their setters. When an existing view is loaded, inline /P, /BG and
 * /RM dictionaries are wrapped in PDFCosObject and written back, so the cached wrapper and the
 * stored entry are the same object. The C2W and U3DPath setters also keep the /MS entry in step.
 */
namespace GARSALIX.Components.PDF4NET.Annotations
{
    using System;
    using System.Collections.Generic;
    using GARSALIX.Components.PDF4NET.Cos;

    /// <summary>
    /// Represents a view defined by a 3D view dictionary, kept 
    /// in a 3D view dictionary.
    /// </summary>
    public class PDF3DView : PDF3DEntity
    {

        /// <summary>
        /// Creates a new instance of PDF3DView class.
        /// </summary>
        public PDF3DView()
        {
            // A new view starts with no /P, /BG, /RM or /LS entries, so the matching fields stay
            // null until their setters are called.
            this.EntityObject.Dictionary.SetValue("/Type", "/3DView");

            // Both collections receive the view dictionary itself, so they read and write their
            // own entries inside it; both constructors build them the same way.
            this.cs = new PDF3DCrossSectionCollection(this.EntityObject.Dictionary);
            this.ns = new PDF3DNodeCollection(this.EntityObject.Dictionary);
        }

        /// <summary>
        /// Loading path: wraps a view dictionary that already exists and builds the cached
        /// sub-objects from whatever entries it holds.
        /// </summary>
        internal PDF3DView(PDFCosObject entityObject)
            : base(entityObject)
        {
            this.cs = new PDF3DCrossSectionCollection(this.EntityObject.Dictionary);
            this.ns = new PDF3DNodeCollection(this.EntityObject.Dictionary);

            // First looks for the projection stored as a PDFCosObject; an inline dictionary is
            // handled only when that lookup returns null.
            PDFCosObject projObj = this.EntityObject.Dictionary.GetValue("/P", (PDFCosObject)null);
            if (projObj == null)
            {
                PDFDictionary emProj = this.EntityObject.Dictionary.GetValue("/P", (PDFDictionary)null);
                if (emProj != null)
                {
                    // The inline dictionary is wrapped and the /P entry is replaced with the
                    // wrapper, so PDF3DProjection and the view dictionary share one object and
                    // later edits reach the file.
                    projObj = new PDFCosObject(emProj);
                    this.EntityObject.Dictionary.SetValue("/P", projObj);
                }
            }

            if (projObj != null)
            {
                this.proj = new PDF3DProjection(projObj);
            }

            // Same wrap-and-replace pattern as /P, here for the background.
            PDFCosObject bgObj = this.EntityObject.Dictionary.GetValue("/BG", (PDFCosObject)null);
            if (bgObj == null)
            {
                PDFDictionary emBg = this.EntityObject.Dictionary.GetValue("/BG", (PDFDictionary)null);
                if (emBg != null)
                {
                    bgObj = new PDFCosObject(emBg);
                    this.EntityObject.Dictionary.SetValue("/BG", bgObj);
                }
            }

            if (bgObj != null)
            {
                this.bg = new PDF3DBackground(bgObj);
            }

            // Same wrap-and-replace pattern as /P, here for the render mode.
            PDFCosObject rmObj = this.EntityObject.Dictionary.GetValue("/RM", (PDFCosObject)null);
            if (rmObj == null)
            {
                PDFDictionary emRm = this.EntityObject.Dictionary.GetValue("/RM", (PDFDictionary)null);
                if (emRm != null)
                {
                    rmObj = new PDFCosObject(emRm);
                    this.EntityObject.Dictionary.SetValue("/RM", rmObj);
                }
            }

            if (rmObj != null)
            {
                this.rm = new PDF3DRenderMode(rmObj);
            }

            // The lighting scheme is read as a plain dictionary with no wrapping, which matches
            // the setter storing LightingSchemeDictionary instead of an EntityObject.
            PDFDictionary lsDict = this.EntityObject.Dictionary.GetValue("/LS", (PDFDictionary)null);
            if (lsDict != null)
            {
                this.ls = new PDF3DLightingScheme(lsDict);
            }

        }

        /// <summary>
        /// Gets or sets the view name defined by user.
        /// </summary>
        public string ExternalName
        {
            get
            {
                // Returns null when /XN is absent.
                return this.EntityObject.Dictionary.GetValue("/XN", (string)null);
            }

            set
            {
                // Null and empty strings are both rejected, so this property can set /XN but never
                // remove it.
                if (String.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("ExternalName", "ExternalName cannot be null or empty.");
                }

                this.EntityObject.Dictionary.SetString("/XN", value);
            }
        }

        /// <summary>
        /// Gets or sets the view name used internally for search. 
        /// InternalName must be unique.
        ///</summary>
        public string InternalName
        {
            get
            {
                // Returns null when /IN is absent; the setter does not check that the name is
                // unique.
                return this.EntityObject.Dictionary.GetValue("/IN", (string)null);
            }

            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentNullException("InternalName", "InternalName cannot be null or empty.");
                }

                this.EntityObject.Dictionary.SetString("/IN", value);
            }
        }

        /// <summary>
        /// Gets or sets the camera-space to world-space transformation matrix.
        /// </summary>
        public double[] CameraToWorldMatrix
        {
            get
            {
                // Stays null when /C2W is missing, and the getter returns that null.
                double[] retVal = null;
                PDFArray matrixArray = this.EntityObject.Dictionary.GetValue("/C2W", (PDFArray)null);

                if (matrixArray != null)
                {
                    retVal = matrixArray.ToDoubleArray();
                }

                return retVal;
            }

            set
            {
                if (value != null)
                {
                    // Any non-null array must have exactly 12 numbers; for example, a 16-element
                    // array throws before the dictionary is touched.
                    if (value.Length != 12)
                    {
                        throw new System.ArgumentOutOfRangeException("CameraToWorldMatrix.Length", value.Length,
                            "CameraToWorldMatrix array must have 12 elements.");
                    }

                    PDFArray matrix = new PDFArray(value);
                    this.EntityObject.Dictionary.SetValue("/C2W", matrix);
                    // /MS is set to /M so that the matrix is the entry that specifies the view.
                    // Setting ViewNodeName afterwards overwrites it with /U3D, so whichever setter
                    // runs last decides.
                    this.EntityObject.Dictionary.SetValue("/MS", "/M");
                }
                else
                {
                    // A null value removes both /C2W and /MS.
                    this.EntityObject.Dictionary.RemoveObject("/C2W");
                    this.EntityObject.Dictionary.RemoveObject("/MS");
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the view's node.
        /// </summary>
        public string ViewNodeName
        {
            get
            {
                return this.EntityObject.Dictionary.GetValue("/U3DPath", (string)null);
            }

            set
            {
                // Unlike the name properties, a null or empty value does not throw here; it clears
                // /U3DPath and /MS.
                if (String.IsNullOrEmpty(value))
                {
                    this.EntityObject.Dictionary.RemoveObject("/U3DPath");
                    this.EntityObject.Dictionary.RemoveObject("/MS");
                }
                else
                {
                    this.EntityObject.Dictionary.SetString("/U3DPath", value);
                    // Marks the node path as the view source; this replaces the /M value that the
                    // matrix setter writes.
                    this.EntityObject.Dictionary.SetValue("/MS", "/U3D");
                }
            }
        }

        /// <summary>
        /// Gets or sets the distance, in world coordinates, from the camera's 
        /// focal point to the center of rotation.
        /// </summary>
        public double CenterOfOrbit
        {
            get
            {
                // Returns 0 when /CO is absent.
                return this.EntityObject.Dictionary.GetValue("/CO", 0d);
            }

            set
            {
                this.EntityObject.Dictionary.SetValue("/CO", value);
            }
        }

        /// <summary>
        /// Cached wrapper for /P; it is null when the view has no projection.
        /// </summary>
        private PDF3DProjection proj;

        /// <summary>
        /// Gets or sets the camera projection.
        /// </summary>
        public PDF3DProjection Projection
        {
            get
            {
                return this.proj;
            }

            set
            {
                // The given wrapper's EntityObject itself is stored under /P, so later changes
                // made through the wrapper appear in the dictionary. Null removes the entry.
                this.proj = value;
                if (this.proj != null)
                {
                    this.EntityObject.Dictionary.SetValue("/P", this.proj.EntityObject);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/P");
                }
            }
        }

        /// <summary>
        /// Cached wrapper for /BG, kept in step with the dictionary by the Background setter.
        /// </summary>
        private PDF3DBackground bg;

        /// <summary>
        /// Gets or sets the background color of the annotation's 3D artwork.
        /// </summary>
        public PDF3DBackground Background
        {
            get
            {
                return this.bg;
            }

            set
            {
                this.bg = value;
                if (this.bg != null)
                {
                    this.EntityObject.Dictionary.SetValue("/BG", this.bg.EntityObject);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/BG");
                }
            }
        }

        /// <summary>
        /// Cached wrapper for /RM, kept in step with the dictionary by the RenderMode setter.
        /// </summary>
        private PDF3DRenderMode rm;

        /// <summary>
        /// Gets or sets the render mode.
        /// </summary>
        public PDF3DRenderMode RenderMode
        {
            get
            {
                return this.rm;
            }

            set
            {
                this.rm = value;
                if (this.rm != null)
                {
                    this.EntityObject.Dictionary.SetValue("/RM", this.rm.EntityObject);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/RM");
                }
            }
        }

        /// <summary>
        /// Cached wrapper for /LS; it holds the scheme's dictionary rather than a PDFCosObject.
        /// </summary>
        private PDF3DLightingScheme ls; 

        /// <summary>
        /// Gets or sets the lighting scheme.
        /// </summary>
        public PDF3DLightingScheme LightingScheme
        {
            get
            {
                return this.ls;
            }

            set
            {
                this.ls = value;
                if (this.ls != null)
                {
                    // Stores the scheme's dictionary inline, so a view loaded later rebuilds it
                    // through the /LS dictionary lookup in the constructor.
                    this.EntityObject.Dictionary.SetValue("/LS", this.ls.LightingSchemeDictionary);
                }
                else
                {
                    this.EntityObject.Dictionary.RemoveObject("/LS");
                }
            }
        }

        /// <summary>
        /// Assigned only in the constructors; it has no setter, so the collection object stays the
        /// same for the life of the view.
        /// </summary>
        private PDF3DCrossSectionCollection cs;

        /// <summary>
        /// Gets the collection of cross sections to be applied to the artwork in the 3D 
        /// annotation.
        /// </summary>
        public PDF3DCrossSectionCollection CrossSections
        {
            get
            {
                return this.cs;
            }
        }

        /// <summary>
        /// Assigned only in the constructors, with no setter, like the cross-section collection.
        /// </summary>
        private PDF3DNodeCollection ns;

        /// <summary>
        /// Gets the collection of 3D nodes.
        /// </summary>
        public PDF3DNodeCollection Nodes
        {
            get
            {
                return this.ns;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to reset the state of the
        /// view's nodes.
        /// </summary>
        public bool ResetNodesState
        {
            get
            {
                // Returns false when /NR is absent.
                return this.EntityObject.Dictionary.GetValue("/NR", false);
            }

            set
            {
                this.EntityObject.Dictionary.SetValue("/NR", value);
            }
        }

    }

}
