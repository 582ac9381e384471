/*
 * Parses form XML into typed values: date and time strings into DateTime, measurement attributes
 * into points, access, presence and content-type names into enums, plus lookups of 'ui' and 'bind'
 * children. ParseDateTime splits at 'T' and merges the results of ParseDate and ParseTime. Every
 * attribute read goes through GetAttributeValue, which trims the value and falls back to a
 * default. ParseDataNodes walks a data subtree and, for each leaf value, records the
 * XFADataTree.Node chain from just below 'xfa:data' down to that leaf, with each link given its
 * position among like siblings by GetRelativeIndex.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using GARSALIX.Components.PDF4NET.Forms.XFA;
using GARSALIX.Components.PDF4NET.Forms;
using System.Collections;
using System.Xml.Serialization;
using GARSALIX.Components.PDF4NET;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    class XFAHelper
    {
        /// <summary>
        /// With no 'T' the whole string is the date and the time is midnight. A part that fails to
        /// parse contributes the fields of DateTime.MinValue: year 1, January 1, or 00:00:00.
        /// </summary>
        internal static DateTime ParseDateTime(string value)
        {
            string datePart = value;
            string timePart = "00:00:00";
            int separatorIndex = value.IndexOf('T');
            if (separatorIndex != -1)
            {
                datePart = value.Substring(0, separatorIndex);
                timePart = value.Substring(separatorIndex + 1);
            }

            DateTime date = ParseDate(datePart);
            DateTime time = ParseTime(timePart);
            DateTime result = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, time.Millisecond);
            return result;
        }

        internal static DateTime ParseDate(string value)
        {
            // Dashes are removed so that "YYYY-MM-DD" and "YYYYMMDD" are treated alike; null
            // becomes empty and yields DateTime.MinValue.
            string digits = value == null ? "" : value.Replace("-", "");
            DateTime result = DateTime.MinValue;
            // Only 4, 6 or 8 digits are accepted (year, year and month, or full date), and a
            // missing month or day defaults to 1. Any other length, or any non-digit, returns
            // DateTime.MinValue.
            if (digits.Length == 4 || digits.Length == 6 || digits.Length == 8)
            {
                for (int i = 0; i < digits.Length; i++)
                {
                    if (!Char.IsDigit(digits[i]))
                    {
                        return DateTime.MinValue;
                    }
                }

                int year = int.Parse(digits.Substring(0, 4));
                int month = 1;
                int day = 1;
                if (digits.Length >= 6)
                {
                    month = int.Parse(digits.Substring(4, 2));
                }
                if (digits.Length == 8)
                {
                    day = int.Parse(digits.Substring(6, 2));
                }

                // A month over 12 or a day past the end of the month makes this constructor throw
                // ArgumentOutOfRangeException, which is not caught here.
                result = new DateTime(year, month, day);
            }
            return result;
        }

        internal static DateTime ParseTime(string value)
        {
            string time = value;
            // The first '+', '-' or 'Z' starts a zone designator, which is cut off without being
            // applied, so "10:20:30Z" and "10:20:30+02:00" both give 10:20:30.
            int index = time.IndexOfAny(new char[] { '+', '-', 'Z' });
            if (index != -1)
            {
                time = time.Substring(0, index);
            }
            int h = 0; int mi = 0; int s = 0;
            int ms = 0;
            index = time.IndexOf('.');
            if (index != -1)
            {
                try
                {
                    // Fraction digits are taken literally as milliseconds: ".5" gives 5 ms and
                    // ".500" gives 500 ms. Unparsable digits leave the value at 0 because the
                    // exception is swallowed.
                    ms = int.Parse(time.Substring(index + 1));
                }
                catch { }
                // A fraction of more than three digits, such as ".1234", exceeds 999 and is
                // discarded, which keeps the DateTime constructor in range.
                if (ms > 999)
                {
                    ms = 0;
                }
                time = time.Substring(0, index);
            }
            time = time.Replace(":", "");
            // Once colons are removed, only HH, HHMM or HHMMSS remain valid; for example "10:20"
            // becomes "1020", giving 10:20:00.
            if (time.Length != 2 && time.Length != 4 && time.Length != 6)
            {
                return DateTime.MinValue;
            }
            for (int i = 0; i < time.Length; i++)
            {
                if (!Char.IsDigit(time[i]))
                {
                    return DateTime.MinValue;
                }
            }

            h = int.Parse(time.Substring(0, 2));
            if (time.Length >= 4)
            {
                mi = int.Parse(time.Substring(2, 2));
            }
            if (time.Length == 6)
            {
                s = int.Parse(time.Substring(4, 2));
            }
            // Year 1, January 1 only carries the time fields. An hour over 23, or a minute or
            // second over 59, makes the constructor throw.
            DateTime dt = new DateTime(1, 1, 1, h, mi, s, ms);
            return dt;
        }

        /// <summary>
        /// Returns points. A trailing "in", "cm", "mm" or "pt" selects the factor, and a bare
        /// number counts as inches. For example "2.54cm" gives 2.54 × 28.3464567 ≈ 72, "10mm" gives
        /// about 28.35, and "1" gives 72. A missing attribute reads as "0", and unparsable text
        /// returns 0.
        /// </summary>
        internal static float ParseMeasurement(XmlNode node, string attributeName)
        {
            float factor = 72;
            bool hasUnit = false;
            string value = GetAttributeValue(node, attributeName, "0");
            if (value.EndsWith("in"))
            {
                factor = 72;
                hasUnit = true;
            }
            if (value.EndsWith("cm"))
            {
                factor = 28.3464567f;
                hasUnit = true;
            }
            if (value.EndsWith("mm"))
            {
                factor = 2.83464567f;
                hasUnit = true;
            }
            if (value.EndsWith("pt"))
            {
                factor = 1;
                hasUnit = true;
            }

            if (hasUnit)
            {
                value = value.Substring(0, value.Length - 2);
            }

            try
            {
                return float.Parse(value.Trim(),
                    NumberStyles.Float, CultureInfo.InvariantCulture) * factor;
            }
            catch
            {
                return 0f;
            }
        }

        internal static string GetAttributeValue(XmlNode node, string attributeName)
        {
            return GetAttributeValue(node, attributeName, "");
        }

        /// <summary>
        /// Returns the trimmed attribute value. When the node has no attribute collection (as with
        /// text nodes) or lacks the attribute, defaultValue is returned exactly as given.
        /// </summary>
        internal static string GetAttributeValue(XmlNode node, string attributeName, string defaultValue)
        {
            string value = defaultValue; // default value
            if (node.Attributes != null &&
                node.Attributes[attributeName] != null)
            {
                value = node.Attributes[attributeName].Value.Trim();
            }
            return value;
        }

        /// <summary>
        /// A missing or blank attribute keeps Open. Other text is matched case-insensitively
        /// against the XFAContentAccess names, and an unknown name makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        internal static XFAContentAccess ParseAccess(XmlNode node)
        {
            XFAContentAccess access = XFAContentAccess.Open;
            string value = GetAttributeValue(node, "access");
            if (value.Length > 0)
            {
                access = (XFAContentAccess)Enum.Parse(typeof(XFAContentAccess), value, true);
            }
            return access;
        }

        internal static XFAContentVisibility ParseVisibility(XmlNode node)
        {
            XFAContentVisibility visibility = XFAContentVisibility.Visible;
            string value = GetAttributeValue(node, "presence");
            if (value.Length > 0)
            {
                visibility = (XFAContentVisibility)Enum.Parse(typeof(XFAContentVisibility), value, true);
            }
            return visibility;
        }

        /// <summary>
        /// The node name of the first child, whatever its node type, is matched case-insensitively
        /// against XFAContentType. No child gives Null, and an unknown name throws.
        /// </summary>
        internal static XFAContentType ParseContentType(XmlNode node)
        {
            XFAContentType contentType = XFAContentType.Null;
            XmlNode firstChild = node.FirstChild;
            if (firstChild != null)
            {
                string typeName = firstChild.Name;
                contentType = (XFAContentType)Enum.Parse(typeof(XFAContentType), typeName, true);
            }
            return contentType;
        }

        internal static string GetFirstChildText(XmlNode node)
        {
            return GetFirstChildText(node, "");
        }

        internal static string GetFirstChildText(XmlNode node,
            string dv)
        {
            string text = dv;
            XmlNode pn = node.FirstChild;
            if (pn != null)
            {
                text = pn.InnerText;
            }
            return text;
        }

        /// <summary>
        /// Returns the name of the first node inside the first 'ui' child, or an empty string when
        /// there is no 'ui' child. A 'ui' child with no children of its own throws
        /// NullReferenceException.
        /// </summary>
        internal static string GetUIType(XmlNode org)
        {
            string uiType = "";
            for (int i = 0; i < org.ChildNodes.Count; i++)
            {
                if (org.ChildNodes[i].Name == "ui")
                {
                    uiType = org.ChildNodes[i].FirstChild.Name;
                    break;
                }
            }
            return uiType;
        }

        /// <summary>
        /// Only the first 'bind' child counts. Its 'ref' is returned when its 'match' is exactly
        /// "dataRef"; otherwise the result stays empty, even if a later 'bind' child would qualify.
        /// </summary>
        internal static string GetBindingRef(XmlNode node)
        {
            string bindingRef = "";
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "bind")
                {
                    string pn = GetAttributeValue(node.ChildNodes[i], "match");
                    if (pn != "dataRef")
                    {
                        break;
                    }
                    bindingRef = GetAttributeValue(node.ChildNodes[i], "ref");
                    break;
                }
            }
            return bindingRef;
        }

        /// <summary>
        /// Each list entry is one List&lt;XFADataTree.Node&gt; path, and entries follow the
        /// document order of the leaves found under the given nodes.
        /// </summary>
        internal static ArrayList ParseDataNodes(XmlNodeList nodes)
        {
            ArrayList result = new ArrayList();
            for (int i = 0; i < nodes.Count; i++)
            {
                CollectDataNodes(nodes[i], result);
            }
            return result;
        }

        private static void CollectDataNodes(XmlNode node, ArrayList result)
        {
            string href = GetAttributeValue(node, "href", "");
            string nil = GetAttributeValue(node, "xsi:nil", "");
            // A leaf is an element with exactly one text child, or with no children but an href or
            // any xsi:nil value. Anything else is searched recursively, so an empty element
            // without those attributes adds nothing.
            if ((node.ChildNodes.Count == 1 && node.ChildNodes[0] is XmlText) ||
                (node.ChildNodes.Count == 0 && (href.Length > 0 || nil != "")))
            {
                // The path is built root-first by inserting at index 0 while climbing. The
                // 'xfa:data' element ends the climb and is not included, so the leaf must lie
                // below an element with exactly that name.
                List<GARSALIX.Components.PDF4NET.Forms.XFA.XFADataTree.Node> path = new List<GARSALIX.Components.PDF4NET.Forms.XFA.XFADataTree.Node>();
                // go up until the root data node
                while (node.Name != "xfa:data")
                {
                    GARSALIX.Components.PDF4NET.Forms.XFA.XFADataTree.Node dataNode = new GARSALIX.Components.PDF4NET.Forms.XFA.XFADataTree.Node();
                    dataNode.Name = node.LocalName;
                    dataNode.IsField = path.Count == 0; // the first node is the field
                    if (dataNode.IsField)
                    {
                        // Blank text becomes null, and a blank leaf with an href stores
                        // "imagehref:" plus the href instead.
                        dataNode.CanonicalValue = node.InnerText.Trim() == "" ? null : node.InnerText.Trim();
                        if (dataNode.CanonicalValue == null &&
                            href.Length > 0)
                        {
                            dataNode.CanonicalValue = "imagehref:" + href;
                        }
                    }
                    dataNode.RelativeIndex = GetRelativeIndex(node, node.ParentNode.ChildNodes, dataNode.IsField);
                    path.Insert(0, dataNode);
                    // After the first pass the path is no longer empty, so every ancestor is
                    // marked as a non-field group.
                    node = node.ParentNode;
                }
                result.Add(path);
            }
            else
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    CollectDataNodes(node.ChildNodes[i], result);
                }
            }
        }

        /// <summary>
        /// Walks the siblings up to and including node, counting those that share node's name and
        /// its shape: for fields, one text child or none; for groups, a non-text first child.
        /// Starting at -1 makes the first match 0. For example, siblings
        /// &lt;a&gt;1&lt;/a&gt;&lt;a&gt;&lt;b/&gt;&lt;/a&gt;&lt;a&gt;2&lt;/a&gt; give the third
        /// &lt;a&gt; index 1, because the middle one is a group.
        /// </summary>
        private static int GetRelativeIndex(XmlNode node, XmlNodeList siblings, bool isField)
        {
            int index = -1;
            for (int i = 0; i < siblings.Count; i++)
            {
                XmlNode xn = siblings[i];
                if (xn.Name == node.Name)
                {
                    if (isField) // a simple value node is found; it contains a single text child or no children
                    {
                        if ((xn.ChildNodes.Count == 1 && xn.ChildNodes[0] is XmlText) ||
                            xn.ChildNodes.Count == 0)
                        {
                            index++;
                        }
                    }
                    else // a complex node is found; its first child is not text
                    {
                        if (!(xn.ChildNodes.Count == 0))
                        {
                            if (!(xn.ChildNodes[0] is XmlText))
                            {
                                index++;
                            }
                        }
                    }
                }
                if (xn == node) // the node itself is found
                {
                    break;
                }
            }
            return index;
        }
    }
}
