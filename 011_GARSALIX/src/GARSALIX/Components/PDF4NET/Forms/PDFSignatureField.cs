/*
 * Represents a signature form field whose own dictionary also serves as its single widget
 * annotation. The public constructor validates the name and writes the field and widget keys,
 * while the internal constructor wraps an existing dictionary and reads its /Lock and /V entries
 * into wrapper objects. Setting Signature or LockFieldAction keeps the matching dictionary entry
 * in step, and setting Signature also rebuilds the appearance of the first widget.
 */
using System;
using System.Collections.Generic;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Cos;
using GARSALIX.Components.PDF4NET.Security;
using GARSALIX.Components.PDF4NET.Graphics.Shapes;
using GARSALIX.Components.PDF4NET.Graphics;
using GARSALIX.Components.PDF4NET.Graphics.Fonts;

namespace GARSALIX.Components.PDF4NET.Forms
{
	public class PDFSignatureField : PDFField
	{
		private PDFDigitalSignature signature;
		private PDFSignatureLockFieldAction lockAction;

		public PDFSignatureField(string name)
			: base(name)
		{
			// Validation comes before the name is written to /T.
			ValidateFieldName(name);
			this.Type = PDFFieldType.Signature;
			this.FieldObject.Dictionary.SetValue("/FT", "/Sig");
			this.FieldObject.Dictionary.SetValue("/T", name);
			this.FieldObject.Dictionary.SetValue("/Type", "/Annot");
			this.FieldObject.Dictionary.SetValue("/Subtype", "/Widget");

			// /Rect [0, 0, 0, 0], will be updated once the page is added to a document
			double[] tmp = new double[4];
			PDFArray arrRect = new PDFArray(tmp);
			this.FieldObject.Dictionary.SetValue("/Rect", arrRect);

			this.FieldObject.Dictionary.SetValue("/F", 4);

			// The top parent is resolved only after all keys are set on the field object.
			this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);

			// EnumWidgets has to run before any appearance rebuild, because CreateAppearance reads
			// Widgets[0].
			EnumWidgets();
		}

		internal PDFSignatureField(string name, PDFCosObject fieldObject, bool isPageExtraction)
			: base(name)
		{
			this.Type = PDFFieldType.Signature;
			this.FieldObject = fieldObject;

			PDFCosObject lockObject = FieldObject.Dictionary.GetCosObject("/Lock", null);
			if (lockObject != null)
			{
				this.lockAction = new PDFSignatureLockFieldAction(lockObject);
			}

			// Top-parent resolution is only done when isPageExtraction is true; otherwise
			// TopParentObject keeps whatever the base constructor gave it.
			if (isPageExtraction)
			{
				this.TopParentObject = XFAFieldHelper.GetTopParent(this.FieldObject);
			}

			PDFCosObject signatureObject = FieldObject.Dictionary.GetCosObject("/V", null);
			if (signatureObject != null)
			{
				this.signature = new PDFDigitalSignature(signatureObject);
			}

			EnumWidgets();
		}

		public PDFDigitalSignature Signature
		{
			get { return this.signature; }

			// Null removes /V and clears the widget appearance; a signature puts its own object
			// into /V, and then the appearance is rebuilt.
			set
			{
				this.signature = value;
				if (this.signature == null)
				{
					this.FieldObject.Dictionary.RemoveObject("/V");
				}
				else
				{
					this.FieldObject.Dictionary.SetCosObject("/V", this.signature.SignatureObject);
				}
				CreateAppearance();
			}
		}

		public PDFSignatureLockFieldAction LockFieldAction
		{
			get { return this.lockAction; }

			// Null removes /Lock; otherwise the wrapper's raw dictionary is stored under /Lock.
			set 
			{ 
				this.lockAction = value;
				if (this.lockAction == null)
				{
					this.FieldObject.Dictionary.RemoveObject("/Lock");
				}
				else
				{
					this.FieldObject.Dictionary["/Lock"] = this.lockAction.RawLockAction;
				}
			}
		}

		/// <summary>
		/// Only the first widget is handled; with no signature its appearance is dropped instead of
		/// drawn.
		/// </summary>
		protected internal override void CreateAppearance()
		{
			PDFSignatureWidget signatureWidget = this.Widgets[0] as PDFSignatureWidget;

			if (this.signature == null)
			{
				signatureWidget.Appearance = null;
				return;
			}

			signatureWidget.UpdateAppearance();
		}
	}
}
