/*
 * Converts a mobile check-in request into back-office authorization data. Only the Phone and
 * CardNumber search scopes are translated; any other scope throws, so the whole request fails.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace Brarovo.CashServer.Services.BraratroCard51Mobile
{
	/// Класс предназначен для конвертации запросов мобильного приложения в формат Back-Office
	internal static class BraratroCard51MobileRequestConverter
	{
		public static AuthorizationData ToPosDto(braratroCard5.Mobile.Contracts.Data.CheckinRequest checkinRequest)
		{
			// The credential passes through unchanged, and both boolean arguments are always
			// false.
			return new AuthorizationData(
				checkinRequest.AuthInfo.Credential,
				ToPosDto(checkinRequest.AuthInfo.SearchScope),
				false,
				false);
		}

		private static SearchScope ToPosDto(braratroCard5.Mobile.Contracts.Data.UserSearchScope searchScope)
		{
			switch (searchScope)
			{
				case braratroCard5.Mobile.Contracts.Data.UserSearchScope.Phone:
					return SearchScope.Phone;
				case braratroCard5.Mobile.Contracts.Data.UserSearchScope.CardNumber:
					return SearchScope.CardNumber;
				// Every other mobile scope ends here with ArgumentOutOfRangeException.
				default:
					throw new ArgumentOutOfRangeException(nameof(searchScope), searchScope, null);
			}
		}
	}
}
