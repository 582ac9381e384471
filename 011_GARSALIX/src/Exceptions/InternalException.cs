using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Exceptions
{
	/// <summary>
	/// A wrapper class for exceptional cases
	/// </summary>
	internal class InternalException : ApplicationException
	{
		#region Constructors
		/// <summary>
		/// Constructor for serialization
		/// </summary>
		/// <param name="info">serialization info</param>
		/// <param name="context"></param>
		protected InternalException(SerializationInfo info,StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Constructor for subclasses with empty message
		/// </summary>
		public InternalException() : base()
		{
		}

		/// <summary>
		/// Constructor that uses resource name
		/// </summary>
		/// <param name="resourceName">Name of the resource</param>
		public InternalException(string resourceName) : base()
		{
			// The resource name itself is kept as the friendly message and is what Message
			// returns.
			this.friendlyMessage = resourceName;
			
		}

		/// <summary>
		/// Constructor that uses resource name, takes string params
		/// </summary>
		/// <param name="resourceName">Name of the resource</param>
		/// <param name="args">List of formatting items</param>
		public InternalException(string resourceName, params object[] args) : base()
		{
			this.friendlyMessage = resourceName;
		}

		/// <summary>
		/// Constructor that uses a resource name with innerexception
		/// </summary>
		/// <param name="resourceName">Name of the resource</param>
		/// <param name="innerException">Inner exception</param>
		public InternalException(string resourceName, Exception innerException) : base(null, innerException)
		{
			this.friendlyMessage = resourceName;
		}

		/// <summary>
		/// Constructor that uses a resource name with innerexception and uses 
		/// string parameters
		/// </summary>
		/// <param name="resourceName">Name of the resource</param>
		/// <param name="innerException">Inner exception</param>
		/// <param name="args">List of formatting items</param>
		public InternalException(string resourceName, Exception innerException, params object[] args) : base(null, innerException)
		{
			this.friendlyMessage = resourceName;
		}
		#endregion

		#region Public properties
		[Obsolete("Deprecated, use Message instead.", false)]
		public string FriendlyMessage
		{
			get
			{
				return friendlyMessage;
			}
			// Setting this also changes what Message returns, since both read the same field.
			set
			{
				friendlyMessage = value;
			}
		}

		/// <summary>
		/// Returns the friendly message
		/// </summary>
		public override string Message
		{
			// Message ignores the base text, so after the parameterless constructor it returns
			// null.
			get
			{
				return friendlyMessage;
			}
		}

		/// <summary>
		/// Holds full error message
		/// </summary>
		public string DetailedMessage
		{
			// No constructor fills this, so it stays null until the setter is called.
			get
			{
				return detailedMessage;
			}
			set
			{
				detailedMessage = value;
			}
		}
		#endregion

		#region Local properties
		private string detailedMessage;
		private string friendlyMessage;
		#endregion
	}
}
