/*
 * Wraps a /Rendition action dictionary, and its Rendition, Annotation and Operation properties
 * write straight through to the /R, /AN and /OP entries. The parameterless constructor builds an
 * empty action through the dictionary constructor and then sets defaults. The dictionary
 * constructor reads any existing /R.
 */
using System;
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.RenditionActions
{
	internal class PDFRenditionAction : GARSALIX.Components.PDF4NET.Actions.PDFAction
	{		
		protected global::Renditions.Rendition rendition;

		public PDFRenditionAction() : this(new GARSALIX.Components.PDF4NET.Cos.PDFDictionary())
		{
			// Default configuration
			this.Dictionary.SetName("/Type", "/Action");
			this.Dictionary.SetName("/S", "/Rendition");
			this.Rendition = new global::Renditions.Rendition();
			this.Operation = 0;
			// The base constructor added an empty /Next array, and this default action removes it.
			this.Dictionary.RemoveObject("/Next");
		}

		internal PDFRenditionAction(GARSALIX.Components.PDF4NET.Cos.PDFDictionary rawAction) : base(rawAction) 
		{
			PDFCosObject r = rawAction.GetCosObject("/R", null);
			if(r == null)
			{
				// An inline /R dictionary is wrapped in a PDFCosObject and written back, so /R
				// holds the same object that the Rendition wraps.
				PDFDictionary dR = rawAction.GetDictionary("/R", null);
				if(dR != null)
				{
					r = new PDFCosObject(dR);
					rawAction.SetValue("/R", r);
				}
			}
			if(r != null)
			{
				this.rendition = new global::Renditions.Rendition(r);
			}
		}

		internal global::Renditions.Rendition Rendition
		{
			get
			{
				return this.rendition;
			}
			set
			{
				this.rendition = value;
				if(this.rendition != null)
				{
					this.Dictionary.SetValue("/R", this.rendition.RenditionObject);
				}
				else
				{
					this.Dictionary.RemoveObject("/R");
				}
			}
		}
		internal GARSALIX.Components.PDF4NET.Annotations.PDFMovieAnnotation Annotation
		{
			set
			{
				this.Dictionary.SetValue("/AN", value.AnnotationObject);
			}
		}
		internal int Operation
		{
			get
			{
				return this.Dictionary.GetInt("/OP", 0);
			}
			set
			{
				this.Dictionary.SetInt("/OP", value);
			}
		}

	}
}
