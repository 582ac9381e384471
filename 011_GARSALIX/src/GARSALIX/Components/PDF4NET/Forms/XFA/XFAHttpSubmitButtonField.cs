/*
 * A button that sends form contents to a web page. Its Url starts as an empty string. On each
 * template update, after the base class has written its part, the Url is stored in the target
 * attribute of the submit element under the button's click event.
 */
using System;
using System.Xml;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Defines a XFA form button used for sending the field's contents to a web page. 
    /// </summary>
    public class XFAHttpSubmitButtonField: XFAButtonField
    {
        #region Internal members
        private string _url;
        #endregion

        /// <summary>
        /// Constructor without parameters.
        /// </summary>
        internal XFAHttpSubmitButtonField()
        {
            this._url = "";
        }


        #region Public properties

        /// <summary>
        /// Gets or sets the URL of the page where the field is sent.
        /// </summary>
        public string Url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
        #endregion

        #region Private methods
        
        /// <summary>
        /// Only direct children named "event" are examined, and activity is compared after ToLower,
        /// so "Click" also matches. The first submit element found gets its target attribute, which
        /// is created when missing, and the search then stops. Without a click event holding a
        /// submit element, the XML is left unchanged.
        /// </summary>
        private void UpdateXMLElement()
        {
            XmlNode submitNode = null;
            for (int i = 0; i < this.xmlNode.ChildNodes.Count; i++)
            {
                XmlNode node = this.xmlNode.ChildNodes[i];
                if (node.Name == "event")
                {
                    string activity = XFAHelper.GetAttributeValue(node, "activity");
                    if (activity.ToLower() == "click")
                    {
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            if (node.ChildNodes[j].Name == "submit")
                            {
                                submitNode = node.ChildNodes[j];
                                if (submitNode.Attributes["target"] == null)
                                {
                                    XmlAttribute targetAttr = submitNode.OwnerDocument.CreateAttribute("", "target", "");
                                    submitNode.Attributes.Append(targetAttr);
                                }
                                submitNode.Attributes["target"].Value = this._url;
                                break;
                            }
                        }
                        if (submitNode != null)
                        {
                            break;
                        }
                    }
                }
            }

        }
        #endregion

        #region Override base class

        /// <summary>
        /// The base update runs first so the button's own template data is written before the
        /// submit target is set.
        /// </summary>
        protected internal override void UpdateTemplateDefinition()
        {
            base.UpdateTemplateDefinition();
            UpdateXMLElement();
        }
        #endregion
    }
}
