namespace PDF.NET.Contents.Analysis
{
    using pdf4net_symbol06;
    using GARSALIX.Components.PDF4NET.Cos;
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Walks a content stream and records which named resources it uses, grouped by resource
    /// category. Forms drawn by it are walked recursively, and their usage is merged in.
    /// </summary>
    internal class ResourceUsageCollector : PDF.NET.Contents.Processing.ContentStreamProcessor
    {
        private PDFDictionary usedResources;
        private List<PDFCosObject> visitedForms;

        /// <summary>
        /// One empty dictionary is pre-created per resource category so the Add methods can index
        /// them without null checks. Categories left empty are removed again in GetUsedResources.
        /// </summary>
        public ResourceUsageCollector(byte[] contentStream, PDFDictionary resources) : base(contentStream, resources, null)
        {
            this.visitedForms = new List<PDFCosObject>();
            this.usedResources = new PDFDictionary();
            this.usedResources["/XObject"] = new PDFDictionary();
            this.usedResources["/Font"] = new PDFDictionary();
            this.usedResources["/ColorSpace"] = new PDFDictionary();
            this.usedResources["/ExtGState"] = new PDFDictionary();
            this.usedResources["/Pattern"] = new PDFDictionary();
            this.usedResources["/Shading"] = new PDFDictionary();
            this.usedResources["/Properties"] = new PDFDictionary();
        }
        
        private void AddColorSpace()
        {
            // Colour spaces named with the three device names are built in and need no resource
            // entry, so they are not recorded.
            string str = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            if (((str != "/DeviceRGB") && (str != "/DeviceCMYK")) && (str != "/DeviceGray"))
            {
                (this.usedResources["/ColorSpace"] as PDFDictionary)[str] = new PDFNull();
            }
        }

        /// <summary>
        /// Runs the parse, then drops every category that stayed empty. Returns null when nothing
        /// was used at all, so callers must handle null.
        /// </summary>
        internal PDFDictionary GetUsedResources()
        {
            this.Process();
            // The keys are read into an array before the loop because entries are removed while
            // iterating.
            string[] keys = this.usedResources.Keys;
            foreach (string str in keys)
            {
                if ((this.usedResources[str] as PDFDictionary).Count == 0)
                {
                    this.usedResources.RemoveObject(str);
                }
            }
            if (this.usedResources.Count == 0)
            {
                this.usedResources = null;
            }
            return this.usedResources;
        }

        /// <summary>
        /// Called for each operator. The operand that names the resource is on top of the operand
        /// stack when this runs.
        /// </summary>
        protected internal override void OnOperator(PDF.NET.Contents.Operators.StreamOperator eSop)
        {
            switch (eSop)
            {
                case PDF.NET.Contents.Operators.StreamOperator.DP:
                case PDF.NET.Contents.Operators.StreamOperator.BDC:
                    this.AddProperties();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.Do:
                    this.AddXObject();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.CS:
                case PDF.NET.Contents.Operators.StreamOperator.cs:
                    this.AddColorSpace();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.SCN:
                case PDF.NET.Contents.Operators.StreamOperator.scn:
                    this.AddPattern();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.sh:
                    this.AddShading();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.Tf:
                    this.AddFont();
                    break;

                case PDF.NET.Contents.Operators.StreamOperator.gs:
                    this.AddExtGState();
                    break;
            }
            // The operand stack is cleared after every operator, including unhandled ones, so
            // operands never leak into the next operator.
            this.operandStack.Clear();
        }

        private void AddPattern()
        {
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            // The operand may not be a name (for example plain colour components), so only name
            // operands are recorded as patterns.
            if (key.StartsWith("/"))
            {
                (this.usedResources["/Pattern"] as PDFDictionary)[key] = new PDFNull();
            }
        }

        /// <summary>
        /// Records the named XObject. If it is a form not already visited, the form's own content
        /// is parsed with its own resources and the result is merged in.
        /// </summary>
        private void AddXObject()
        {
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            (this.usedResources["/XObject"] as PDFDictionary)[key] = new PDFNull();
            if (this.pageResources != null)
            {
                PDFDictionary dictionary = this.pageResources.GetValue("/XObject", (PDFDictionary) null);
                if (dictionary != null)
                {
                    PDFCosObject xObject = dictionary.GetValue(key, (PDFCosObject) null);
                    if (xObject != null)
                    {
                        string subtype = xObject.Dictionary.GetValue("/Subtype", "");
                        // Forms are tracked by reference identity, so a form that draws itself,
                        // directly or through other forms, is parsed only once. This prevents
                        // endless recursion.
                        if ((subtype == "/Form") && !this.IsVisitedForm(xObject))
                        {
                            this.visitedForms.Add(xObject);
                            ResourceUsageCollector formCollector = new ResourceUsageCollector(xObject.DecodedStream, xObject.Dictionary.GetValue("/Resources", (PDFDictionary) null));
                            // The nested collector shares this list instead of holding a copy, so
                            // every level sees all forms already visited.
                            formCollector.visitedForms = this.visitedForms;
                            PDFDictionary formResources = formCollector.GetUsedResources();
                            formCollector.Dispose();
                            // The merged result replaces usedResources. The nested call may return
                            // null when the form uses nothing.
                            this.usedResources = GARSALIX.Components.PDF4NET.PageGeometry.MergeResources(this.usedResources, formResources);
                        }
                    }
                }
            }
        }

        private bool IsVisitedForm(PDFCosObject form)
        {
            foreach (PDFCosObject visited in this.visitedForms)
            {
                if (object.ReferenceEquals(visited, form))
                {
                    return true;
                }
            }
            return false;
        }

        private void AddShading()
        {
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            (this.usedResources["/Shading"] as PDFDictionary)[key] = new PDFNull();
        }

        private void AddExtGState()
        {
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            (this.usedResources["/ExtGState"] as PDFDictionary)[key] = new PDFNull();
        }

        private void AddProperties()
        {
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            // Marked-content operators can carry an inline dictionary instead of a name, so only
            // name operands are recorded as properties.
            if (key.StartsWith("/"))
            {
                (this.usedResources["/Properties"] as PDFDictionary)[key] = new PDFNull();
            }
        }

        private void AddFont()
        {
            // The top operand is the font size. It is discarded so that the font name below it can
            // be read.
            this.operandStack.Pop();
            string key = Encoding.ASCII.GetString((byte[]) this.operandStack.Pop());
            (this.usedResources["/Font"] as PDFDictionary)[key] = new PDFNull();
        }
    }
}
