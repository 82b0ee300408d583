/*
 * Shared contract for prepay-style screens: a list of prepay items with one selected, the
 * available payment types and currency rates, a numpad for the sum, flags that gate adding,
 * editing, deleting and processing items, and the order builder the prepays belong to.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Prepay
{
  public interface IPrepayModelBase : IDisposable
  {
    decimal DecimalSum { get; }
    IPrepayItemModel SelectedItem { get; set; }
    PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; set; }

    bool CanAddPrepay { get; }
    bool CanEditPrepayItem { get; }
    bool CanDeletePrepay { get; }
    bool CanProcessItem { get; }
    bool ShouldPrintCheque { get; set; }

    decimal? InitialSum { get; }
    string InitialSumInfo { get; }

    decimal OrderTotalSum { get; }

    OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

    ReadOnlyObservableCollection<IPrepayItemModel> Items { get; }
    ReadOnlyObservableCollection<IPaymentType> PaymentTypes { get; }
    IReadOnlyDictionary<IAdditionalCurrency, decimal> CurrencyRates { get; set; }

    void UpdatePaymentTypes(IEnumerable<IPaymentType> paymentTypes);
    IBaseOrderBuilder Order { get; }
    IMoneyValueInputModel Numpad { get; }
    bool CanEditItems { get; }
    bool CanPrintCheque { get; }
    bool IsOrganizationDetailsVisible { get; }
    bool ShowGuestPrepays { get; }

    /// <summary>
    /// resetCurrentSum defaults to true, so a plain Update() call also asks for the current sum to
    /// be reset; pass false to keep it.
    /// </summary>
    void Update(bool resetCurrentSum = true);
  }
}
