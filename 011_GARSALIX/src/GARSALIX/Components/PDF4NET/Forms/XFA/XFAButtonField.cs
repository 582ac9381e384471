/*
 * Represents a button field, which carries a relevant string but contributes no data: both
 * overrides below are empty, so buttons write no dataset element and never update the access
 * attribute in the template.
 */
using System.Xml;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAButtonField.
    /// </summary>
    public class XFAButtonField : XFAField
    {
        protected string relevant;
        
        internal XFAButtonField()
        {

        }
        internal string Relevant
        {
            get
            {
                return this.relevant;
            }
            set
            {
                this.relevant = value;
            }
        }

        protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
        }

        protected internal override void UpdateTemplateDefinition()
        {
        }
    }
}
