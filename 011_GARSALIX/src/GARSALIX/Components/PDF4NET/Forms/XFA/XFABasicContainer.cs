/*
 * Adds the identity shared by fields and containers: an id, a name and a locale, plus empty hooks
 * for writing dataset XML and building the data tree that subclasses override. Id and name start
 * as empty strings, which the rest of the code tests with Length to tell named elements from
 * unnamed ones.
 */
using System.Xml;
namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
    /// <summary>
    /// Summary description for XFABasicContainer.
    /// </summary>
    public abstract class XFABasicContainer : XFAElement
    {
        protected string locale;
        protected string id;
        protected string name;


        internal XFABasicContainer()
        {
            this.id = "";
            this.name = "";
        }
        internal string Locale
        {
            get
            {
                return this.locale;
            }
            set
            {
                this.locale = value;
            }
        }

        /// <summary>
        /// Returns the prevailing locale
        /// </summary>
        internal string PrevailingLocale
        {
            // Returns the element's own locale when it is non-empty, otherwise the parent's own
            // Locale one level up, which may itself be empty; the parent must be an
            // XFABasicContainer.
            get
            {
                if (this.locale.Length > 0)
                    return this.locale;
                return ((XFABasicContainer)this.parent).Locale;
            }
        }

        public string ID
        {
            get
            {
                return this.id;
            }
        }

        internal string _ID
        {
            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        internal string _Name
        {
            set
            {
                this.name = value;
            }
        }

        protected internal virtual void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
        {
        }

        internal virtual void AddDataNodes(XFADataTree.Node dataNode)
        {
        }
    };
}
