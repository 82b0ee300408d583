using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Price ticket as XSLT cheque templates see it.</summary>
    public interface IPriceTicket
    {
        IChequeSettings Settings { get; }
        string ProductName { get; }
        decimal Amount { get; }
        decimal Price { get; }
        decimal Cost { get; }
        string UnitName { get; }
        string Composition { get; }
        IFoodValue FoodValue { get; }
        bool IsExpirationPeriodSet { get; }
        TimeSpan ExpirationPeriod { get; }
        DateTime BestBeforeTime { get; }
        DateTime MakeTime { get; }
        string BarcodeString { get; }
    }
}
