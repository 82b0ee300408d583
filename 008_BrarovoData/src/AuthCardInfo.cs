/*
 * Holds three values for one card: an optional user id, a hash string and a PIN string, each set
 * through the constructor or its property with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/**Это класс, в котором находится вся информация от карте с таким-то номером*/
	[DataClass( "AuthCardInfo" )]
	public class AuthCardInfo
	{
		Guid? userId;

		public Guid? UserId
		{
			get
			{
				return userId;
			}

			set
			{
				userId = value;
			}
		}

		String hash;

		public String Hash
		{
			get
			{
				return hash;
			}

			set
			{
				hash = value;
			}
		}

		String pin;

		public String Pin
		{
			get
			{
				return pin;
			}

			set
			{
				pin = value;
			}
		}

		/// <summary>
		/// Leaves all three fields null.
		/// </summary>
		protected AuthCardInfo()
		{
		}

		public AuthCardInfo( Guid? userId, String hash, String pin )
		{
			this.userId = userId;
			this.hash = hash;
			this.pin = pin;
		}
	}
}
