/*
 * Holds the XFAListItem entries of an XFAChoiceListField and adds nothing to its base.
 */
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAListItemCollection: PDFCollection<XFAListItem, XFAChoiceListField>
    {
        internal XFAListItemCollection(XFAChoiceListField parent): base(parent)
        {
        }
    }
}
