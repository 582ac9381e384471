/*
 * Builds an area element from its XML node and loads everything nested inside it. FromXmlNode
 * creates the area and links it to the form, its parent and its node. It registers the area in the
 * parent's Areas, reads the id, name and x/y/w/h measurements, then walks the child nodes in
 * document order. Subforms go to XFASubform.Load, fields and exclusion groups to
 * XFAField.FromXmlNode, and nested areas back to this method; other children are ignored.
 */
using System.Xml;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFAArea.
    /// </summary>
    public class XFAArea : XFAExtendedContainer
    {

        internal XFAArea()
        {
        }

        internal  static XFAArea FromXmlNode(XmlNode areaNode, XFAForm form, XFAElement parentContainer)
        {
            XFAArea elements = new XFAArea();

            elements.Form = form;
            elements.Parent = parentContainer;
            // The parent must be an XFAExtendedContainer. The node and the Areas entry are set
            // before the children are parsed because naming a child field reads this area's node
            // and its position in the parent's Areas.
            elements.Node = areaNode;
            (parentContainer as XFAExtendedContainer).Areas.Add(elements);

            if (areaNode.Attributes["id"] != null)
            {
                elements._ID = areaNode.Attributes["id"].Value;
            }
            if (areaNode.Attributes["name"] != null)
            {
                elements._Name = areaNode.Attributes["name"].Value;
            }
            elements.X = XFAHelper.ParseMeasurement(areaNode, "x");
            elements.Y = XFAHelper.ParseMeasurement(areaNode, "y");
            elements.Width = XFAHelper.ParseMeasurement(areaNode, "w");
            elements.Height = XFAHelper.ParseMeasurement(areaNode, "h");
            for (int i = 0; i < areaNode.ChildNodes.Count; i++)
            {
                XmlNode node = areaNode.ChildNodes[i];
                if (node.Name == "subform")
                {
                    XFASubform.Load(node, form, elements);
                    continue;
                }
                if (node.Name != "area")
                {
                    if (node.Name == "field")
                    {
                        XFAField fields = XFAField.FromXmlNode(node, form, elements);
                    }
                    else if (node.Name == "exclGroup")
                    {
                        XFAField.FromXmlNode(node, form, elements);
                    }
                }
                else
                {
                    FromXmlNode(node, form, elements);
                }
            }
            return elements;
        }
    }
}
