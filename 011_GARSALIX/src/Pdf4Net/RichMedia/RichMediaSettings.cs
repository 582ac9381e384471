/*
 * Wraps a rich media settings dictionary and maps its /Activation and /Deactivation
 * sub-dictionaries to enum values. Each condition is stored as a name under /Condition: /XA, /PO
 * or /PV for activation and /XD, /PC or /PI for deactivation. The getters translate the name back.
 * The setters create the sub-dictionary on first use and write the name only when the value
 * differs from what the getter reports. A new settings object is typed with a Flash subtype, while
 * a loaded one is used as is.
 */
using System;
using GARSALIX.Components.PDF4NET.Annotations.RichMedia;
using GARSALIX.Components.PDF4NET.Cos;

namespace Pdf4Net.RichMedia
{
    internal class RichMediaSettings
    {
        internal RichMediaSettings()
        {
            this.settingsObject = new PDFCosObject();
            this.settingsObject.Dictionary.SetName("/Type", "/RichMediaSettings");
            this.settingsObject.Dictionary.SetName("/Subtype", "/Flash");
            // Both assignments match the getters' defaults when no sub-dictionary is present, so
            // the setters return early and write no /Activation or /Deactivation entry.
            this.ActivationCondition = PDFRichMediaActivationCondition.ExplicitActivation;
            this.DeactivationCondition = PDFRichMediaDeactivationCondition.ExplicitDeactivation;
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        internal RichMediaSettings(PDFCosObject richMediaSettingsObject)
        {
            this.settingsObject = richMediaSettingsObject;
        }

        internal PDFCosObject RichMediaSettingsObject
        {
            get { return this.settingsObject; }
            set { this.settingsObject = value; }
        }

        internal PDFRichMediaActivationCondition ActivationCondition
        {
            get
            {
                // Explicit activation is the answer when /Activation is absent, when /Condition is
                // missing (read as /XA) or when it holds a name other than the three known ones.
                PDFRichMediaActivationCondition result = PDFRichMediaActivationCondition.ExplicitActivation;
                PDFDictionary pdfDictionary = this.settingsObject.Dictionary.GetValue("/Activation", (PDFDictionary) null);
                if (pdfDictionary != null)
                {
                    // For example, /Condition /PO skips the /XA test, matches the second and
                    // yields PageOpen.
                    string condition = pdfDictionary.GetValue("/Condition", "/XA");
                    if (condition != null)
                    {
                        if (!(condition == "/XA"))
                        {
                            if (!(condition == "/PO"))
                            {
                                if (condition == "/PV")
                                {
                                    result = PDFRichMediaActivationCondition.PageVisible;
                                }
                            }
                            else
                            {
                                result = PDFRichMediaActivationCondition.PageOpen;
                            }
                        }
                        else
                        {
                            result = PDFRichMediaActivationCondition.ExplicitActivation;
                        }
                    }
                }

                return result;
            }
            set
            {
                // Comparing with the getter first avoids creating an /Activation dictionary just
                // to store the default: setting ExplicitActivation on a settings object with no
                // entry changes nothing.
                if (this.ActivationCondition != value)
                {
                    PDFDictionary pdfDictionary = this.settingsObject.Dictionary.GetValue("/Activation", (PDFDictionary) null);
                    if (pdfDictionary == null)
                    {
                        // A new sub-dictionary is typed /RichMediaActivation and attached before
                        // the condition is written.
                        pdfDictionary = new PDFDictionary();
                        pdfDictionary.SetName("/Type", "/RichMediaActivation");
                        this.settingsObject.Dictionary["/Activation"] = pdfDictionary;
                    }

                    switch (value)
                    {
                        case PDFRichMediaActivationCondition.ExplicitActivation:
                            pdfDictionary.SetName("/Condition", "/XA");
                            return;

                        case PDFRichMediaActivationCondition.PageOpen:
                            pdfDictionary.SetName("/Condition", "/PO");
                            return;

                        case PDFRichMediaActivationCondition.PageVisible:
                            pdfDictionary.SetName("/Condition", "/PV");
                            return;

                        // A value outside the three members writes no /Condition, though a newly
                        // made /Activation dictionary stays attached with only its /Type.
                        default:
                            return;
                    }
                }
            }
        }

        internal PDFRichMediaDeactivationCondition DeactivationCondition
        {
            get
            {
                // Mirrors the activation getter: absence, a missing /Condition read as /XD, or an
                // unknown name all give ExplicitDeactivation. /PC gives PageClose and /PI gives
                // PageInvisible.
                PDFRichMediaDeactivationCondition result = PDFRichMediaDeactivationCondition.ExplicitDeactivation;
                PDFDictionary pdfDictionary = this.settingsObject.Dictionary.GetValue("/Deactivation", (PDFDictionary) null);
                if (pdfDictionary != null)
                {
                    string condition = pdfDictionary.GetValue("/Condition", "/XD");
                    if (condition != null)
                    {
                        if (!(condition == "/XD"))
                        {
                            if (!(condition == "/PC"))
                            {
                                if (condition == "/PI")
                                {
                                    result = PDFRichMediaDeactivationCondition.PageInvisible;
                                }
                            }
                            else
                            {
                                result = PDFRichMediaDeactivationCondition.PageClose;
                            }
                        }
                        else
                        {
                            result = PDFRichMediaDeactivationCondition.ExplicitDeactivation;
                        }
                    }
                }

                return result;
            }
            set
            {
                // As with activation, setting ExplicitDeactivation while no /Deactivation entry
                // exists returns without writing anything.
                if (this.DeactivationCondition != value)
                {
                    PDFDictionary pdfDictionary = this.settingsObject.Dictionary.GetValue("/Deactivation", (PDFDictionary) null);
                    if (pdfDictionary == null)
                    {
                        pdfDictionary = new PDFDictionary();
                        pdfDictionary.SetName("/Type", "/RichMediaDeactivation");
                        this.settingsObject.Dictionary["/Deactivation"] = pdfDictionary;
                    }

                    switch (value)
                    {
                        case PDFRichMediaDeactivationCondition.ExplicitDeactivation:
                            pdfDictionary.SetName("/Condition", "/XD");
                            return;

                        case PDFRichMediaDeactivationCondition.PageClose:
                            pdfDictionary.SetName("/Condition", "/PC");
                            return;

                        case PDFRichMediaDeactivationCondition.PageInvisible:
                            pdfDictionary.SetName("/Condition", "/PI");
                            return;

                        // Unknown values leave /Condition unwritten; a newly created /Deactivation
                        // dictionary remains with only /Type /RichMediaDeactivation.
                        default:
                            return;
                    }
                }
            }
        }

        private PDFCosObject settingsObject;
    }
}
