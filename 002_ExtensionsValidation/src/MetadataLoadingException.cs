using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Thinktecture.Tools.Web.Services
{
	/// <summary>
	/// Represents an error that has occurred while loading XML Schema documents required for validation.
	/// </summary>
	[Serializable]
	public class MetadataLoadingException : Exception
	{
		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public MetadataLoadingException()
		{}

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="message">The error message associated with this exception.</param>
		public MetadataLoadingException(string message) : base(message)
		{}

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		/// <param name="message">The error message associated with this exception.</param>
		/// <param name="inner">An inner exception associated with this exception.</param>
		public MetadataLoadingException(string message, Exception inner) : base (message, inner)
		{}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		/// <param name="serializationInfo">Serialization info.</param>
		/// <param name="serializationContext">Streaming context</param>
		protected MetadataLoadingException(SerializationInfo serializationInfo, StreamingContext serializationContext) : base(serializationInfo, serializationContext)
		{}
	}
}
