using System;
using System.Xml;
using GARSALIX.Components.PDF4NET.Forms.XFA;

namespace GARSALIX.Components.PDF4NET.Forms.XFA
{
	/// <summary>
	/// This class defines a rendering element that may contain any object (including other subforms).
	/// </summary>
	public class XFASubform : XFAExtendedContainer
	{
		#region Public members

		#region public properties

		/// <summary>
		/// Returns the page sets contained by the current subform.
		/// </summary>
		public XFAPageSetCollection PageSets
		{
			get
			{
				return pageSets;
			}
		}

		/// <summary>
		/// Returns the visibility of the current subform instance.
		/// </summary>
		public XFAContentVisibility Visibility
		{
			get
			{
				return visibility;
			}
		}

		#endregion

		/// <summary>
		/// Releases all resources of the current object instance.
		/// </summary>
		protected internal override void Clear()
		{
			// Page sets are cleared individually before the collection is emptied and released;
			// after this the PageSets property returns null.
			for (int i = 0; i < pageSets.Count; i++)
			{
				pageSets[i].Clear();
			}
			pageSets.Clear();
			pageSets = null;

			base.Clear();
		}

		#endregion

		#region Internal members

		/// <summary>
		/// Builds a subform from its template node and registers it with its parent before the
		/// children are parsed, so nested subforms, areas and fields find an already linked parent.
		/// </summary>
		internal static XFASubform Load(XmlNode node, XFAForm form, XFAElement parent)
		{
			XFASubform subform = new XFASubform();
			subform.Form = form;
			subform.Parent = parent;
			subform.Node = node;
			
			if (parent is XFAExtendedContainer)
				((XFAExtendedContainer)parent).Subforms.Add(subform);
			
			if (parent is XFAForm)
				((XFAForm)parent).Subforms.Add(subform);

			//Attributes
			subform._ID = XFAHelper.GetAttributeValue(node, "id");
			subform._Name = XFAHelper.GetAttributeValue(node, "name");
			subform._Visibility = XFAHelper.ParseVisibility(node);
			subform.X = XFAHelper.ParseMeasurement(node, "x");
			subform.Y = XFAHelper.ParseMeasurement(node, "y");
			subform.Width = XFAHelper.ParseMeasurement(node, "w");
			subform.Height = XFAHelper.ParseMeasurement(node, "h");
			subform.Locale = XFAHelper.GetAttributeValue(node, "locale");
			// Locale codes written with underscores, such as en_US, are converted to the
			// hyphenated form en-US.
			subform.Locale = subform.Locale.Replace("_", "-");
			// Only a top-level subform gets the default culture; nested subforms keep an empty
			// locale.
			if (parent is XFAForm && subform.Locale.Length == 0)
				subform.Locale = "en-US"; //Default culture

			//Parse the child nodes
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				XmlNode child = node.ChildNodes[i];

				//break
				if (child.Name == "break")
				{
					string startNew = XFAHelper.GetAttributeValue(child, "startNew");
					// Only the exact attribute value "1" requests a new page; any other value,
					// including absence, clears the flag.
					subform.IsNewPage = startNew == "1";
				}
				//bind
				if (child.Name == "bind")
				{
					subform.Bind = XFAHelper.GetAttributeValue(child, "match");
				}
				//pageSet
				if (child.Name == "pageSet")
				{
					XFAPageSet page = XFAPageSet.Load(child, form, subform);
					if (page.PageAreas.Count > 0)
					{
						XFAPageArea area = page.PageAreas[0];

						// Geometry taken from the first page area fills only dimensions that were
						// zero, so explicit non-zero x, y, w and h are kept. A value of 0 given
						// explicitly is treated the same as a missing one.
						if (subform.X == 0)
							subform.X = area.X;
						if (subform.Y == 0)
							subform.Y = area.Y;
						if (subform.Width == 0)
							subform.Width = area.Width;
						if (subform.Height == 0)
							subform.Height = area.Height;
					}
				}
				//subform
				if (child.Name == "subform")
				{
					// The recursive call adds the child subform to this subform itself, so the
					// return value is not needed.
					Load(child, form, subform);
				}
				//area
				if (child.Name == "area")
				{
					XFAArea.FromXmlNode(child, form, subform);
				}
				//field
				if (child.Name == "field")
				{
                    XFAField field = XFAField.FromXmlNode(child, form, subform);
				}
				//exclGroup
				if (child.Name == "exclGroup")
				{
					// Exclusion groups go through the same field loader as ordinary fields.
					XFAField.FromXmlNode(child, form, subform);
				}
			}

			return subform;
		}

		protected internal override void UpdateTemplateDefinition()
		{
			base.UpdateTemplateDefinition();

			//PageSets
			for (int i = 0; i < this.PageSets.Count; i++)
			{
				this.PageSets[i].UpdateTemplateDefinition();
			}
		}

		protected internal override void SaveToDataset(XmlTextWriter xtw, bool includeNamespace)
		{
			// A named subform whose binding is not "none" wraps its content in its own element;
			// unnamed or unbound subforms write their children directly into the enclosing
			// element. The same condition guards the closing element, so both must stay identical.
			if (name.Length > 0 && this.bind != "none")
				xtw.WriteStartElement(name);

			//Subforms
			for (int i = 0; i < this.Subforms.Count; i++)
			{
				Subforms[i].SaveToDataset(xtw, includeNamespace);
			}
			//PageSets
			for (int i = 0; i < this.PageSets.Count; i++)
			{
				PageSets[i].SaveToDataset(xtw, includeNamespace);
			}
			//Areas
			for (int i = 0; i < this.Areas.Count; i++)
			{
				Areas[i].SaveToDataset(xtw, includeNamespace);
			}
			//Fields
			for (int i = 0; i < this.Fields.Count; i++)
			{
				Fields[i].SaveToDataset(xtw, includeNamespace);
			}

			if (name.Length > 0 && this.bind != "none")
				xtw.WriteEndElement();
		}

		internal override void AddDataNodes(XFADataTree.Node dataGroup)
		{
			// Mirrors SaveToDataset: only named, bound subforms create their own data group, and
			// otherwise children attach to the caller's group.
			if (name.Length > 0 && this.bind != "none")
			{
				XFADataTree.Node subformDataGroup = new XFADataTree.Node();
				subformDataGroup.Name = name;
				subformDataGroup.Parent = dataGroup;
				dataGroup.Nodes.Add(subformDataGroup);//Add the new group to the parent

				// From here on the children are attached to the new group instead of the caller's
				// group.
				dataGroup = subformDataGroup; //make new group the parent;
			}

			//Subforms
			for (int i = 0; i < this.Subforms.Count; i++)
			{
				Subforms[i].AddDataNodes(dataGroup);
			}
			//PageSets
			for (int i = 0; i < this.PageSets.Count; i++)
			{
				PageSets[i].AddDataNodes(dataGroup);
			}
			//Areas
			for (int i = 0; i < this.Areas.Count; i++)
			{
				Areas[i].AddDataNodes(dataGroup);
			}
			//Fields
			for (int i = 0; i < this.Fields.Count; i++)
			{
				Fields[i].AddDataNodes(dataGroup);
			}
		}

		#region construction and destruction

		/// <summary>
		/// Initializes a new XFASubform instance.
		/// </summary>
		internal XFASubform()
		{
			pageSets = new XFAPageSetCollection();
			locale = "en-US";
			// Mirrors the field initializer, so a subform without a bind element counts as bound
			// once.
			bind = "once";
		}

		#endregion

		#region internal properties

		/// <summary>
		/// Holds the visibility of the element.
		/// </summary>
		protected XFAContentVisibility visibility;

		/// <summary>
		/// Sets the visibility of the current XFASubform object.
		/// </summary>
		internal XFAContentVisibility _Visibility
		{
			set
			{
				visibility = value;
			}
		}

		/// <summary>
		/// A value indicating wether to draw the current subform on a new page.
		/// </summary>
		internal bool IsNewPage
		{
			get
			{
				return isNewPage;
			}
			set
			{
				isNewPage = value;
			}
		}

		/// <summary>
		/// Defines the bind attribute for this subform
		/// </summary>
		internal string Bind
		{
			get
			{
				return bind;
			}
			set
			{
				bind = value;
			}
		}

		#endregion

		#region private members

		/// <summary>
		/// The page sets of the subform.
		/// </summary>
		private XFAPageSetCollection pageSets = null;

		/// <summary>
		/// A value indicating wether to draw the current subform on a new page.
		/// </summary>
		private bool isNewPage = false;

		/// <summary>
		/// Defines the bind attribute for this subform
		/// </summary>
		private string bind = "once";

		#endregion

		#endregion
	}
}
