using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.DiscountSystem
{
	/// <summary>
	/// Card discount driver
	/// </summary>
	public sealed class DiscountCardDriver : IDiscountDriver, IDiscountCardProvider
	{
		/// <summary>
		/// Current instance used
		/// </summary>
		public static readonly DiscountCardDriver Instance = new DiscountCardDriver();

		/// <summary>
		/// Default constructor
		/// </summary>
		private DiscountCardDriver()
		{
		}

		#region Implementations of IDiscountDriver and IDiscountCardProvider

		/// <inheritdoc />
		public ICardInfo GetCard(MagnetTrackData trackData)
		{
			// Only Track2 is used to look up the card. A blank or whitespace Track2 gives null
			// instead of a search.
			if (string.IsNullOrWhiteSpace(trackData.Track2))
			{
				return null; // this is not ALT track
			}

			return GetCardsByCardNumberOrTrack2(trackData.Track2)
				.FirstOrDefault();
		}

		[NotNull]
		private static IEnumerable<IDiscountCardInfo> GetCardsByCardNumberOrTrack2(string track2OrNumber)
		{
			if (track2OrNumber == null) throw new ArgumentNullException(nameof(track2OrNumber));

			// BinaryOrderBy groups cards by IsCardGroup before matching, which sets their
			// precedence. The query is lazy, so a caller that takes only the first match stops
			// further GetMatch calls.
			return ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<IDiscountCard>()
				.BinaryOrderBy(card => card.IsCardGroup)
				.Select(card => card.GetMatch(track2OrNumber))
				.Where(match => match != null);
		}

		/// <inheritdoc />
		public IDiscountCardInfo GetCardByNumber(string number)
		{
			if (number == null) throw new ArgumentNullException(nameof(number));

			var matchingCards = GetCardsByCardNumberOrTrack2(number);

			// GetCardsByCardNumberOrTrack2() returns cards ordered by precedence.
			// We return the first card with a price category or a discount type applicable by card number, otherwise the first match.

			IDiscountCardInfo firstMatch = null;
			// Example: with matches A (no category or type) and then B (has a price category), the
			// method returns B. If no match qualifies, it returns A. If there are no matches, it
			// returns null.
			foreach (var matchingCard in matchingCards)
			{
				if (firstMatch == null)
				{
					firstMatch = matchingCard;
				}

				// these two checks are the only reason not to use ILinq.FirstOrDefault().
				if (matchingCard.PriceCategory != null)
				{
					return matchingCard;
				}

				// A type alone is not enough; the type must also allow being applied by card
				// number.
				if ((matchingCard.Type != null) && matchingCard.Type.CanApplyByCardNumber)
				{
					return matchingCard;
				}
			}

			return firstMatch;
		}

		/// <inheritdoc cref="IDiscountDriver" />
		public void ProcessDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem item, ILockedObjectsToken token)
		{
		}

		/// <inheritdoc cref="IDiscountDriver" />
		public void CancelDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem appliedDiscountItem)
		{
		}

		#endregion
	}
}
