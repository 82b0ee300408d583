/*
 * Pairs a customer credential string with the SearchScope that says what kind of credential it is,
 * plus phone-verification and card-rolling flags. GetPrintableCredential and ToString choose a
 * masked or raw form from the scope. TryGetForCredentials builds an instance from a phone or a
 * card number, preferring the phone.
 */
using Brarovo.CashServer.Services.Extensions;
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using System.Security;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	public sealed class AuthorizationData
	{
		private AuthorizationData()
		{
		}

		public AuthorizationData(string credential, SearchScope searchScope, bool phoneNumberVerified = false, bool byCardRolling = false)
		{
			// Only null is rejected; an empty credential is accepted, and GetMaskedCardNumber then
			// returns string.Empty for it.
			if (credential == null)
				throw new ArgumentNullException(nameof(credential));

			this.credential = credential;
			this.searchScope = searchScope;
			this.phoneNumberVerified = phoneNumberVerified;
			this.byCardRolling = byCardRolling;
		}
		private readonly string credential;
		private readonly SearchScope searchScope;
		private readonly bool phoneNumberVerified;
		private readonly bool byCardRolling;

		#region Properties

		public string Credential
		{
			get { return credential; }
		}

		public SearchScope SearchScope
		{
			get { return searchScope; }
		}

		public bool PhoneNumberVerified
		{
			get { return phoneNumberVerified; }
		}

		public bool ByCardRolling
		{
			get { return byCardRolling; }
		}

		#endregion

		private const int SymbolsOnCardToShow = 4;

		public string GetPrintableCredential()
		{
			// Card scopes are masked, while phone, payment token, face id and email credentials
			// come back unchanged. Reserved and any unlisted scope throw.
			switch (SearchScope)
			{
				case SearchScope.CardNumber:
				case SearchScope.CardTrack:
					return GetMaskedCardNumber(Credential);
				case SearchScope.Phone:
				case SearchScope.PaymentToken:
				case SearchScope.FindFaceId:
				case SearchScope.Email:
					return Credential;
				case SearchScope.Reserved:
					throw new InvalidOperationException($"SearchScope.Reserved should not be used.");
				default:
					throw new ArgumentOutOfRangeException($"Unexpected SearchScope: {SearchScope}.");
			}
		}

		private static string GetMaskedCardNumber(string cardNumber)
		{
			if (cardNumber.IsNullOrEmpty())
				return string.Empty;
			
			// Hide all symbols except last 4.
			var showFromIndex = cardNumber.Length - SymbolsOnCardToShow;
			// For cases when card contains less symbols that we want to show -- do not mask at all.
			if (showFromIndex <= 0)
				return cardNumber;

			// Example: "12345678" gives showFromIndex 4, Substring yields "5678" and PadLeft
			// restores length 8 as "****5678". A credential of four or fewer symbols is returned
			// unmasked.
			return cardNumber.Substring(showFromIndex).PadLeft(cardNumber.Length, '*');
		}

		public override string ToString()
		{
			// Phone and Email are masked here too, through CardUtils.MaskCardTrack, so the logged
			// text can differ from GetPrintableCredential.
			var maskedValue = SearchScope.IsAnyOf(SearchScope.Phone, SearchScope.CardNumber, SearchScope.CardTrack, SearchScope.Email)
				? CardUtils.MaskCardTrack(credential)
				: credential;
			return $"{nameof(SearchScope)}: {SearchScope}. {nameof(Credential)}: {maskedValue}";
		}

		public static AuthorizationData TryGetForCredentials(string phone, string cardNumber)
		{
			// A phone passing IsMatch wins even when a card number is given; the card number is
			// taken as is, and null comes back when neither applies.
			if (phone != null && phone.IsMatch())
				return new AuthorizationData(phone, SearchScope.Phone, false);

			if (cardNumber != null)
				return new AuthorizationData(cardNumber, SearchScope.CardNumber, false);

			return null;
		}
	}
}
