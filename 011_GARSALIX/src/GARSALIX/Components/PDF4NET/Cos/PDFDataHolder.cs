using System;
using System.Collections;
using GARSALIX.Components.PDF4NET;
using GARSALIX.Components.PDF4NET.Security;

namespace GARSALIX.Components.PDF4NET.Cos 
{	
	internal class PDFDataHolder : PDFObject 
	{
		#region Members
		private object m_data;	// an object
		#endregion

		#region Public Methods
		internal PDFDataHolder() {}

		internal PDFDataHolder(object data) 
		{
			m_data = data;
		}
		#endregion Public Methods

		#region Public Properties
		internal object Data
		{
			get
			{
				return m_data;
			}
			set
			{
				m_data	= value;
			}
		}
		#endregion Public Properties

		#region Internal/private Methods
		internal override void WriteObject(PDFWriterContext context, PDFSecurityManager securityManager, Int64 objID)
		{
			// Always writes the literal "null", whatever Data holds.
			WriteValueToStream(context.DestinationStream, ToString());
		}
		#endregion Internal/private Methods

		#region Public Methods
		/// <summary>Returns string representation for null (that is, "null").</summary>
		/// <returns>A string representation of a PDFNull.</returns>
		public override string ToString() 
		{
			return "null";
		}

        /// <summary>Clones this PDFObject.</summary>
        /// <param name="cloningCache">Cache to use for preventing infinite cyclic references</param>
        /// <returns>Returns the clone</returns>
        protected internal override PDFObject CloneObject(System.Collections.Hashtable cloningCache)
        {
            // The cache is not used; Data is passed on by reference, not copied.
            return new PDFDataHolder(m_data);
        }

        /// <summary>Returns true if given object is a logical match with this object.</summary>
        /// <param name="objectToMatch">Object to match.</param>
        /// <returns>true when logical match.</returns>
        protected internal override bool IsLogicalMatch(PDFObject objectToMatch)
        {
            PDFDataHolder other = objectToMatch as PDFDataHolder;
            // Returns true for any null object, including this one, and false for any other type.
            return other != null;
        }
		#endregion Public Methods
	}
}
