/*
 * Exposes a PDF 3D annotation through two cached wrappers, the 3D stream and its activation
 * settings, kept in step with the /3DD and /3DA entries of the underlying annotation dictionary.
 * The parsing constructor builds the wrappers from entries already in the dictionary. The property
 * setters write, replace or remove those entries so the raw object always matches the cached
 * fields. The appearance setter rebuilds /AP around the appearance's graphics container.
 */
using GARSALIX.Components.PDF4NET.Cos;

namespace GARSALIX.Components.PDF4NET.Annotations
{
	public class PDF3DAnnotation : PDFAnnotation
	{
		private PDF3DStream stream3D;

		private PDF3DActivation activation;

		/// <summary>
		/// New annotations only get the /3D subtype here; stream and activation stay null until
		/// assigned.
		/// </summary>
		public PDF3DAnnotation()
		{
			((PDFAnnotation)this).RawAnnotation.SetName("/Subtype", "/3D");
			annotationType = PDFAnnotationType._3D;
		}

		internal PDF3DAnnotation(GARSALIX.Components.PDF4NET.Cos.PDFCosObject rawAnnotation)
			: base(rawAnnotation)
		{
			// /3DD may be held either as an object or as an inline dictionary, so the object form
			// is tried first and the dictionary form is the fallback.
			GARSALIX.Components.PDF4NET.Cos.PDFCosObject rawStream = ((PDFAnnotation)this).RawAnnotation.GetValue("/3DD", (GARSALIX.Components.PDF4NET.Cos.PDFCosObject)null);
			GARSALIX.Components.PDF4NET.Cos.PDFDictionary streamDictionary;
			if (rawStream == null)
			{
				streamDictionary = ((PDFAnnotation)this).RawAnnotation.GetValue("/3DD", (GARSALIX.Components.PDF4NET.Cos.PDFDictionary)null);
				if (streamDictionary != null)
				{
					// The inline dictionary is wrapped and written back, so the entry and stream3D
					// share the same object from now on.
					rawStream = new GARSALIX.Components.PDF4NET.Cos.PDFCosObject(streamDictionary);
					((PDFAnnotation)this).RawAnnotation.SetCosObject("/3DD", rawStream);
				}
			}
			if (rawStream != null)
			{
				this.stream3D = new PDF3DStream(rawStream);
			}
			// Same two-step lookup as /3DD, applied to the activation entry.
			GARSALIX.Components.PDF4NET.Cos.PDFCosObject rawActivation = ((PDFAnnotation)this).RawAnnotation.GetValue("/3DA", (GARSALIX.Components.PDF4NET.Cos.PDFCosObject)null);
			if (rawActivation == null)
			{
				GARSALIX.Components.PDF4NET.Cos.PDFDictionary activationDictionary = ((PDFAnnotation)this).RawAnnotation.GetValue("/3DA", (GARSALIX.Components.PDF4NET.Cos.PDFDictionary)null);
				if (activationDictionary != null)
				{
					rawActivation = new GARSALIX.Components.PDF4NET.Cos.PDFCosObject(activationDictionary);
					((PDFAnnotation)this).RawAnnotation.SetCosObject("/3DA", rawActivation);
				}
			}
			if (rawActivation != null)
			{
				activation = new PDF3DActivation(rawActivation);
			}
		}

		public override PDFAnnotationAppearance Appearance
		{
			get
			{
				return appearance;
			}
			set
			{
				// Reference comparison: assigning the current instance again leaves /AP untouched.
				if ((object)appearance != (object)value)
				{
					appearance = value;
					if (appearance != null)
					{
						// The fresh /AP holds only a normal appearance (/N), replacing any earlier
						// /AP contents.
						GARSALIX.Components.PDF4NET.Cos.PDFDictionary appearanceDictionary = new GARSALIX.Components.PDF4NET.Cos.PDFDictionary();
						appearanceDictionary.SetCosObject("/N", ((PDFGraphicsContainer)appearance).GraphicsContainerObject);
						((PDFAnnotation)this).RawAnnotation.SetDictionary("/AP", appearanceDictionary);
					}
					else
					{
						((PDFAnnotation)this).RawAnnotation.RemoveObject("/AP");
					}
				}
			}
		}

		public PDF3DStream Stream
		{
			get
			{
				return this.stream3D;
			}
			set
			{
				// Setting null removes /3DD, so no stale stream stays in the dictionary.
				this.stream3D = value;
				if (this.stream3D != null)
				{
					((PDFAnnotation)this).RawAnnotation.SetCosObject("/3DD", this.stream3D.EntityObject);
				}
				else
				{
					((PDFAnnotation)this).RawAnnotation.RemoveObject("/3DD");
				}
			}
		}

		public PDF3DActivation Activation
		{
			get
			{
				return activation;
			}
			set
			{
				// Mirrors Stream: the field and /3DA change together.
				activation = value;
				if (activation != null)
				{
					((PDFAnnotation)this).RawAnnotation.SetCosObject("/3DA", activation.EntityObject);
				}
				else
				{
					((PDFAnnotation)this).RawAnnotation.RemoveObject("/3DA");
				}
			}
		}
	}
}
