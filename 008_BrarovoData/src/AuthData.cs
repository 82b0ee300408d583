using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/** Это класс, в котором лежит самая важная информация для авторизации. Он отдается 
	 * клиенту после ввода логина и пароля, чтобы он брал и использовал.*/
	[DataClass( "AuthData" )]
	public class AuthData
	{
		User user;

		public User User
		{
			get
			{
				return user;
			}

			set
			{
				user = value;
			}
		}

		Card card;

		public Card Card
		{
			get
			{
				return card;
			}

			set
			{
				card = value;
			}
		}

		/// <summary>
		/// Protected, so other code must pass both values.
		/// </summary>
		protected AuthData()
		{
		}

		/// <summary>
		/// Stores both references as given; either may be null.
		/// </summary>
		public AuthData( User user, Card card )
		{
			this.user = user;
			this.card = card;
		}
	}
}
