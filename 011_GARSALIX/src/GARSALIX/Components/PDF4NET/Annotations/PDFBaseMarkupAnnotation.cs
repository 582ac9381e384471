/*
 * Provides the properties shared by markup annotations: opacity, author, subject and reply
 * threading. Each property reads and writes one key of RawAnnotation, so the value lives only in
 * that dictionary, except the reply target, which is also held in a field. A new annotation is
 * stamped with a creation date, the current user name and the runtime type name. An annotation
 * loaded from an existing dictionary keeps whatever that dictionary holds.
 */
using System;

namespace GARSALIX.Components.PDF4NET.Annotations
{
    public class PDFBaseMarkupAnnotation : PDFAnnotation
    {
        /// <summary>
        /// Set only through InReplyTo.
        /// </summary>
        PDFAnnotation inReplyTo;

        protected PDFBaseMarkupAnnotation()
            : base()
        {
            RawAnnotation.SetString("/CreationDate", Cos.PDFEncoding.ConvertDateToPdfString(DateTime.Now));
            Author = Environment.UserName;
            // GetType returns the most derived class, so a new ellipse annotation gets the subject
            // PDFEllipseAnnotation.
            Subject = this.GetType().Name;
        }

        internal PDFBaseMarkupAnnotation(Cos.PDFCosObject rawAnnotation)
            : base(rawAnnotation)
        {
        }

        public virtual Double Opacity
        {
            get
            {
                // /CA is stored as a fraction from 0 to 1 and exposed as a percentage. A stored
                // 0.25 returns 25, and out-of-range stored values are clamped first, so 1.4
                // returns 100.
                Double opacity = (Double)RawAnnotation.GetValue("/CA", (Double)1);
                if (opacity > 1) opacity = 1;
                if (opacity < 0) opacity = 0;

                return opacity * 100;
            }
            set
            {
                if (Opacity != value)
                {
                    // Input is clamped to 0..100 before scaling, so 150 is written as /CA 1 and 40
                    // as /CA 0.4; the appearance is then rebuilt.
                    if (value > 100) value = 100;
                    if (value < 0) value = 0;

                    RawAnnotation.SetDouble("/CA", value / 100);
                    UpdateAppearance();
                }
            }
        }

        public String Author
        {
            get
            {
                return (String)RawAnnotation.GetValue("/T", "");
            }
            set
            {
                if (value != Author)
                {
                    RawAnnotation.SetString("/T", value);
                }
            }
        }

        public String Subject
        {
            get
            {
                return (String)RawAnnotation.GetValue("/Subj", "");
            }
            set
            {
                if (value != Subject)
                {
                    RawAnnotation.SetString("/Subj", value);
                }
            }
        }

        public PDFAnnotation InReplyTo
        {
            get
            {
                return inReplyTo;
            }
            set
            {
                if (value != InReplyTo)
                {
                    inReplyTo = value;
                    if (inReplyTo == null)
                    {
                        // Clearing the reply target removes both the reference and the reply type.
                        RawAnnotation.RemoveObject("/IRT");
                        RawAnnotation.RemoveObject("/RT");
                    }
                    else
                    {
                        // Linking a reply points /IRT at the parent's object and hides this
                        // annotation. The reply type defaults to /R unless one is already present,
                        // and the parent's /Rect is borrowed when this annotation has none.
                        RawAnnotation.SetValue("/IRT", value.AnnotationObject);

                        Flags |= PDFAnnotationFlags.Hidden;

                        if (RawAnnotation["/RT"] == null)
                            RawAnnotation.SetName("/RT", "/R");

                        if (RawAnnotation["/Rect"] == null)
                            RawAnnotation["/Rect"] = inReplyTo.RawAnnotation["/Rect"];
                    }
                }
            }
        }
    }
}
