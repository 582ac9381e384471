/*
 * Builds a page area from its template XML element and appends it to the parent page set's
 * PageAreas before reading its children. Children named subform, area, field and exclGroup go to
 * their own loaders with this page area as parent. A contentArea child supplies the area's
 * position and size in points.
 */
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    public class XFAPageArea: XFAExtendedContainer
    {
        internal XFAPageArea()
        {
        }

        /// <summary>
        /// parent must be an XFAPageSet; otherwise the cast gives null and the Add call throws
        /// NullReferenceException.
        /// </summary>
        internal static XFAPageArea Load(XmlNode node, XFAForm form,
            XFAElement parent)
        {
            XFAPageArea pageArea = new XFAPageArea();
            pageArea.Form = form;
            pageArea.Parent = parent;
            pageArea.Node = node;
            (parent as XFAPageSet).PageAreas.Add(pageArea);
            if (node.Attributes["id"] != null)
            {
                pageArea._ID = node.Attributes["id"].Value;
            }
            if (node.Attributes["name"] != null)
            {
                pageArea._Name = node.Attributes["name"].Value;
            }
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                XmlNode childNode = node.ChildNodes[i];
                if (childNode.Name == "subform")
                {
                    XFASubform.Load(childNode, form, pageArea);
                }
                if (childNode.Name == "area")
                {
                    XFAArea.FromXmlNode(childNode, form, pageArea);
                }
                if (childNode.Name == "field")
                {
                    XFAField field = XFAField.FromXmlNode(childNode, form, pageArea);
                }
                if (childNode.Name == "exclGroup")
                {
                    XFAField.FromXmlNode(childNode, form, pageArea);
                }
                // Each contentArea overwrites X, Y, Width and Height, so when there are several
                // the last one wins.
                if (childNode.Name == "contentArea")
                {
                    pageArea.X = XFAHelper.ParseMeasurement(childNode, "x");
                    pageArea.Y = XFAHelper.ParseMeasurement(childNode, "y");
                    pageArea.Width = XFAHelper.ParseMeasurement(childNode, "width");
                    pageArea.Height = XFAHelper.ParseMeasurement(childNode, "height");
                }
            }
            return pageArea;
        }
    }
}
