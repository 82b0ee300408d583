/*
 * Holds a lucky-ticket card's number, secret and discount percent, copied once from a
 * LuckyTickedBaseCardInfo and exposed read-only through both card interfaces.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Common.Extensions;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Data {
public sealed class LuckyTicketCard : ILuckyTicketCard, ICardInfo {
    private readonly string cardNumber;
    private readonly string cardSecret;
    private readonly decimal discountPercent;

    /// <summary>
    /// The parameterless constructor leaves the number and secret null and the percent at zero.
    /// </summary>
    public LuckyTicketCard() { }

    internal LuckyTicketCard(LuckyTickedBaseCardInfo cardInfo) {
        // A null source throws ArgumentNullException at once, so no partly filled card is created.
        if(cardInfo == null) throw new ArgumentNullException("cardInfo");

        discountPercent = cardInfo.DiscountPercent.GetValueOrFakeDefault();
        cardNumber = cardInfo.CardNumber;
        cardSecret = cardInfo.CardSecret;
    }

    public string CardNumber {
        get { return cardNumber; }
    }

    public string CardSecret {
        get { return cardSecret; }
    }

    public decimal DiscountPercent {
        get { return discountPercent; }
    }
}
}
