/*
 * Models optional content layers for a page. Each PDFLayer owns an /OCG dictionary and two
 * canvases: one opens marked content with a save-state and a BDC operator, and one closes it with
 * EMC and a restore. A layer's canvas has its own Layers collection, so layers nest to any depth.
 * The collection's internal methods walk that tree depth first and produce the arrays used when
 * writing the page. These arrays are its content streams in open/close order, a flat list of
 * groups, the nested hierarchy, and the initially open and closed groups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Graphics
{
    public class PDFLayer
    {
        private PDFCosObject layerObject;
        private PDFCanvas canvas;
        private PDFCanvas closeLayerCanvas;

        internal PDFLayer(PDFPage page)
        {
            this.layerObject = new PDFCosObject();
            // Every new layer starts visible, so the false defaults read by the open and closed
            // list builders only apply to a dictionary that has lost this entry.
            this.layerObject.Dictionary.SetValue("/Type", new PDFName("/OCG"));           this.layerObject.Dictionary.SetValue("/Visible", true);            
            Guid guid = Guid.NewGuid();
            string guidString = guid.ToString("N").ToUpper();          

            // The GUID in "N" format, upper-cased, makes the ID unique per layer; ID reads it back
            // and splices it into the BDC operator below.
            this.layerObject.Dictionary.SetValue("/LayerID", new PDFName("/OCG_"+guidString));

            this.canvas = new PDFCanvas(page);
            // This prefix is written before any drawing, so everything later drawn on this canvas
            // falls inside the marked-content section.
            byte[] beginBMCcommand = Encoding.ASCII.GetBytes("q\n/OC "+this.ID+" BDC\n");
            this.canvas.RawStream.InternalStream.Write(beginBMCcommand, 0, beginBMCcommand.Length);
            this.canvas.RawStream.Dictionary.SetValue("/PDF4NET:Type", new PDFName("/StartCanvasLayer"));

            this.closeLayerCanvas = new PDFCanvas(page);
            // The EMC and Q must come after the content of this layer and of all nested layers,
            // which GetArrayOfContents guarantees by placing this stream last.
            byte[] closeLayerCommand = Encoding.ASCII.GetBytes("EMC\nQ\n");
            this.closeLayerCanvas.RawStream.InternalStream.Write(closeLayerCommand, 0, closeLayerCommand.Length);
            this.closeLayerCanvas.RawStream.Dictionary.SetValue("/PDF4NET:Type", new PDFName("/EndCanvasLayer"));
        }

        internal PDFCosObject LayerObject
        {
            get
            {
                return layerObject;
            }
            set
            {
                layerObject = value;
            }
        }

        internal string ID
        {
            get
            {
                return layerObject.Dictionary.GetString("/LayerID", "");
            }
        }

        internal PDFCanvas CloseLayerCanvas
        {
            get
            {
                return closeLayerCanvas;
            }

        }

        public PDFCanvas Canvas
        {
            get
            {
                return this.canvas;
            }

        }


        public bool Visible
        {
            get
            {
                return this.layerObject.Dictionary.GetBoolean("/Visible", true);
            }
            set
            {
                this.layerObject.Dictionary.SetValue("/Visible", value);
            }
        }

        public string Name
        {
            get
            {
                return this.layerObject.Dictionary.GetString("/Name", "");
            }
            set
            {
                this.layerObject.Dictionary.SetValue("/Name", value);
            }
        }

    }

    /// <summary>
    /// Represents a collection of layers
    /// </summary>
    public class PDFLayerCollection : PDFCollection<PDFLayer, PDFPage>
    {

        internal PDFLayerCollection(PDFPage page)
            : base(page)
        {

        }



        /// <summary>
        /// Creates a new layer, adds it to the collection, and returns it to the caller.
        /// </summary>
        /// <returns>The appended layer</returns>
        public PDFLayer Add(string name)
        {
            // Appending is an insert at Count.
            return this.Insert(this.Count, name);

        }

        /// <summary>
        /// Creates a new layer, inserts it at the specified index, and returns it to the caller.
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>The inserted layer</returns>
        public PDFLayer Insert(int index, string name)
        {
            // The new layer's canvases are bound to the collection's parent page.
            PDFLayer outline = new PDFLayer(this.parent);
            outline.Name = name;
            this.Insert(index, outline);

            return outline;
        }

        protected override void InsertItem(int index, PDFLayer newItem)
        {
            // Inserting or setting a layer instance already in the collection does nothing and
            // raises no error, so the collection never holds the same layer twice.
            int existingIndex = this.IndexOf(newItem);
            if (existingIndex == -1)
            {
                base.InsertItem(index, newItem); //if no duplicates
            }
        }

        protected override void SetItem(int index, PDFLayer newItem)
        {
            int existingIndex = this.IndexOf(newItem);
            if (existingIndex == -1)
            {
                base.SetItem(index, newItem); //if no duplicates
            }
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);

        }


        protected override void ClearItems()
        {
            base.ClearItems();
        }

        /// <summary>
        /// Pre-order walk: each layer is followed by all its descendants before its next sibling.
        /// </summary>
        internal List<PDFLayer> GetLinearLayersList()
        {
            List<PDFLayer> allLayers = new List<PDFLayer>();
            for (int i = 0; i < this.Count; i++)
            {
                allLayers.Add(this[i]);
                List<PDFLayer> children = this[i].Canvas.Layers.GetLinearLayersList();
                for (int j = 0; j < children.Count; j++)
                {
                    allLayers.Add(children[j]);
                }

            }

            return allLayers;
        }

        /// <summary>
        /// For layer A containing B, the result is A start, B start, B close, A close, so each
        /// BDC/EMC pair nests inside its parent's.
        /// </summary>
        internal PDFArray GetArrayOfContents()
        {
            PDFArray toReturn = new PDFArray();
            for (int i = 0; i < this.Count; i++)
            {
                
                toReturn.Add(this[i].Canvas.RawStream);
                PDFArray children = this[i].Canvas.Layers.GetArrayOfContents();
                for (int j = 0; j <children.Length ; j++)
                {
                    toReturn.Add(children.GetItem(j));
                }
                toReturn.Add(this[i].CloseLayerCanvas.RawStream);

            }

            return toReturn;
        }

        /// <summary>
        /// Same pre-order as GetLinearLayersList, but it yields the /OCG dictionaries.
        /// </summary>
        internal PDFArray GetArrayOfOCGroups()
        {
            PDFArray toReturn = new PDFArray();
            for (int i = 0; i < this.Count; i++)
            {
                toReturn.Add(this[i].LayerObject);
                PDFArray children = this[i].Canvas.Layers.GetArrayOfOCGroups();
                for (int j = 0; j < children.Length; j++)
                {
                    toReturn.Add(children.GetItem(j));
                }

            }

            return toReturn;
        }

        /// <summary>
        /// Unlike the flat lists, a layer with children is followed by a nested array of them. For
        /// A containing B, which contains C, the result is [A, [B, [C]]]. Childless layers add no
        /// empty array.
        /// </summary>
        internal PDFArray GetGroupsHierarchy()
        {
            PDFArray toReturn = new PDFArray();
            for (int i = 0; i < this.Count; i++)
            {
                toReturn.Add(this[i].LayerObject);
                PDFArray children = this[i].Canvas.Layers.GetGroupsHierarchy();
                if (children.Length > 0)
                {
                    toReturn.Add(children);
                }

            }

            return toReturn;
        }

        internal PDFArray GetInitialArrayOfOpenLayers()
        {
            PDFArray toReturn = new PDFArray();
            for (int i = 0; i < this.Count; i++)
            {
                // Only visible layers are descended into, so a visible layer under a hidden one is
                // not listed as open.
                bool visible = this[i].LayerObject.Dictionary.GetBoolean("/Visible", false);
                if (visible == true)
                {
                    toReturn.Add(this[i].LayerObject);
                    PDFArray children = this[i].Canvas.Layers.GetInitialArrayOfOpenLayers();
                    for (int j = 0; j < children.Length; j++)
                    {
                        toReturn.Add(children.GetItem(j));
                    }
                }

            }

            return toReturn;
        }

        /// <summary>
        /// For visible A containing hidden B containing visible C, this returns [B] and the open
        /// list returns [A]. C appears in neither.
        /// </summary>
        internal PDFArray GetInitialArrayOfCloseLayers()
        {
            PDFArray toReturn = new PDFArray();
            for (int i = 0; i < this.Count; i++)
            {
                bool visible = this[i].LayerObject.Dictionary.GetBoolean("/Visible", false);
                // Every layer is descended into, so a hidden layer is listed as closed at any
                // depth, also inside a visible layer.
                if (visible == false)
                {
                    toReturn.Add(this[i].LayerObject);
                }
                PDFArray children = this[i].Canvas.Layers.GetInitialArrayOfCloseLayers();
                for (int j = 0; j < children.Length; j++)
                {
                    toReturn.Add(children.GetItem(j));
                }

            }

            return toReturn;
        }
    }
}
