using System;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	/// <summary>
	/// Bit flags. Bits 3 and 6 are unused, so Email is 128. Reserved is 0 and means no scope.
	/// </summary>
	[Flags]
	public enum SearchScope
	{
		Reserved = 0,
		Phone = 1 << 0,
		CardNumber = 1 << 1,
		CardTrack = 1 << 2,
		PaymentToken = 1 << 4,
		FindFaceId = 1 << 5,
		Email = 1 << 7,
		/// <summary>
		/// Also searches the local (RMS) guests first (009 CustomerToOrderBindingController.TryFindCustomer);
		/// the card server is asked with the scope without this flag.
		/// </summary>
		Rms = 1 << 8,
		/// <summary>A card number searched among the local guests, then on the card server.</summary>
		Both = Rms | CardNumber,
		// The card server's other scopes (005 UserSearchScopeConverter); their bits are a choice, above Rms.
		GuestCardNumber = 1 << 9,
		Code = 1 << 10,
		Login = 1 << 11,
		Name = 1 << 12,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones (bits and numbers a choice).
		Personnel = 1 << 18,
		Discount = 1 << 19,
		StoredValue = 1 << 20,
		Weldelix = 1 << 21,
		ExternalIntegration = 1 << 22,
		// The scopes API V7's BraratroCard51SearchScope maps to (015 V7 PaymentTypeExtensions); bits a choice, above Name.
		Customer = 1 << 13,
		Organization = 1 << 14,
		Branch = 1 << 15,
		Chain = 1 << 16,
		Network = 1 << 17,
		// The scopes API V8's BraratroCard51SearchScope maps to (015 V8 PaymentTypeExtensions); bits a choice, above the V10 ones.
		DiscountCard = 1 << 23,
		BonusCard = 1 << 24,
		PrepayCard = 1 << 25,
		CorporateCard = 1 << 26,
		Coupon = 1 << 27,
		// A mobile payment's credential: the order's code printed on its bill (005 BraratroCard51MobileService); bit a choice.
		PreviousReturn = 1 << 28
	};
}
