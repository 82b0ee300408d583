/*
 * Finds discount cards for a magnetic-track reading or a typed card number by scanning every
 * not-deleted IDiscountCard, ordered with BinaryOrderBy on IsCardGroup, and keeping each non-null
 * result of GetMatch. GetCard and GetCardByNumber both share that scan but pick from it
 * differently. The class is used through the single static Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Persistence;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.DiscountSystem
{
    public sealed class DiscountCardDriver : IDiscountDriver, IDiscountCardProvider
    {
        public static readonly DiscountCardDriver Instance = new DiscountCardDriver();

        private DiscountCardDriver()
        {
        }


        public ICardInfo GetCard(MagnetTrackData trackData)
        {
            // A blank or whitespace-only Track2 returns null before any card is scanned.
            if (string.IsNullOrWhiteSpace(trackData.Track2))
            {
                return null;
            }

            // Returns the first match in the scan order, with no preference for price category or
            // type.
            return GetCardsByCardNumberOrTrack2(trackData.Track2)
                .FirstOrDefault();
        }

        private static IEnumerable<IDiscountCardInfo> GetCardsByCardNumberOrTrack2(string track2OrNumber)
        {
            if (track2OrNumber == null)
            {
                throw new ArgumentNullException(nameof(track2OrNumber));
            }

            // Select and Where are deferred, so GetMatch runs only as far as the caller
            // enumerates; an early return stops the scan.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IDiscountCard>()
                .BinaryOrderBy(card => card.IsCardGroup)
                .Select(card => card.GetMatch(track2OrNumber))
                .Where(match => match != null);
        }

        public IDiscountCardInfo GetCardByNumber(string number)
        {
            if (number == null)
            {
                throw new ArgumentNullException(nameof(number));
            }

            var cardsByNumber = GetCardsByCardNumberOrTrack2(number);

            //находим первую карту с прайсом или гибкую карту, которая может применяться по номеру карты или просто первую, если такой карты нет
            IDiscountCardInfo firstMatch = null;
            foreach (var card in cardsByNumber)
            {
                if (firstMatch == null)
                {
                    firstMatch = card;
                }
                
                // && binds tighter than ||. Example: matches A (no price category, no type) then B
                // (has a price category) returns B; if neither qualifies, A is returned; no
                // matches returns null.
                if (card.PriceCategory != null || card.Type != null && card.Type.CanApplyByCardNumber)
                {
                    return card;
                }
            }
            return firstMatch;
        }

        public void ProcessDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem item, Services.Data.LockInfo.ILockedObjectsToken token)
        {
        }

        public void CancelDiscount(IBaseOrderBuilder orderBuilder, IAppliedDiscountItem appliedDiscountItem)
        {
        }
    }
}
