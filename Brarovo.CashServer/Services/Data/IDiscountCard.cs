/*
 * A server-side discount card that is also its own card info. It adds a card-group flag, matching
 * against a card track, and an Update method for the owner, discount type and price category.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Дисконтная карта
    /// </summary>
    public interface IDiscountCard : IServerEntity, IDiscountCardInfo, ICardInfo
    {
        bool IsCardGroup { get; }
        /// <summary>
        /// Returns card info for the given track, while IsMatch only reports whether the track
        /// matches.
        /// </summary>
        IDiscountCardInfo GetMatch(String cardTrack);
        bool IsMatch(String cardTrack);
        void Update(String ownerName, ICardDiscountType cardDiscountType, IClientPriceCategory clientPriceCategory);
    }
}
