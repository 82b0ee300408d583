/*
 * Gives product prices for menus; the inputs behind them can be switched by price category,
 * price-list document or pricing time, and PriceChangedObservable signals subscribers to call
 * GetPrice again.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus
{
  public interface IProductPriceProvider : IDisposable
  {
    decimal GetPrice(IProduct product);

    IObservable<Unit> PriceChangedObservable { get; }

    void ChangePriceCategory(IClientPriceCategory priceCategory);

    void ChangePriceListDocument(bool newUseBasePriceListDocument, IPriceListDocument newSelectedPriceListDocumentBySchedule);

    // ReSharper disable once UnusedMemberInSuper.Global
    void ChangePricingTime(DateTime? deliveryDate);
  }
}
