using System;
using System.Runtime.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
	/// <summary>
	/// Исключение, выбрасываемое при получении типа точки приготовления, не сконфигурированной в приложении velvoBex.
	/// </summary>
	[Serializable]
	public class CookingPlaceTypeNotConfiguredException : BrarovoException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CookingPlaceTypeNotConfiguredException"/> class.
		/// </summary>
		public CookingPlaceTypeNotConfiguredException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CookingPlaceTypeNotConfiguredException"/> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public CookingPlaceTypeNotConfiguredException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CookingPlaceTypeNotConfiguredException"/> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If the
		/// <paramref name="innerException"/> parameter is not <see langword="null"/>, the current exception is raised
		/// in a <pre>catch</pre> block that handles the inner exception.</param>
		public CookingPlaceTypeNotConfiguredException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CookingPlaceTypeNotConfiguredException"/> class with
		/// serialized data.
		/// </summary>
		/// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the
		/// exception being thrown.</param>
		/// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the
		/// source or destination.</param>
		protected CookingPlaceTypeNotConfiguredException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
