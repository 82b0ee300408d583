using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery sticker order item info as XSLT cheque templates see it.</summary>
    public interface IDeliveryStickerOrderItemInfo
    {
        string GuestName { get; }
        IEnumerable<IDeliveryStickerOrderEntryInfo> Modifiers { get; }
        DateTime PrintTime { get; }
        string Name { get; }
        decimal Amount { get; }
        string CategoryName { get; }
        bool UseBalanceForSell { get; }
        decimal Price { get; }
        string Composition { get; }
        IFoodValue FoodValue { get; }
        bool IsExpirationPeriodSet { get; }
        string ExpirationPeriodHours { get; }
    }
}
