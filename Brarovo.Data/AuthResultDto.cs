/*
 * Holds the result of an authorization: a user and server fingerprint info, both set once by the
 * public constructor and exposed read-only.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Результат авторизации 
	/// </summary>
	[DataClass("AuthResultDto")]
	public class AuthResultDto
	{
		private User user;
		private ServerFingerPrintsInfo fingerPrints;

		/// <summary>
		/// No setter, so the value cannot change after construction; the protected constructor
		/// leaves both fields null.
		/// </summary>
		public User User
		{
			get { return user; }
		}

		public ServerFingerPrintsInfo FingerPrints
		{
			get { return fingerPrints; }
		}

		/**
		 * Constructor for hibernate only
		 */
		protected AuthResultDto()
		{
		}

		/**
		 * Base constructor
		 */
		public AuthResultDto(User user, ServerFingerPrintsInfo fingerPrints)
		{
			this.user = user;
			this.fingerPrints = fingerPrints;
		}
	}
}
