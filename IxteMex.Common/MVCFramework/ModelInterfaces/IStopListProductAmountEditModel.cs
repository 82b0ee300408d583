/*
 * Editing a product's stop-list amount through a numeric input. GetAmount yields a decimal, and
 * two flags say whether the product can be added or removed.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IStopListProductAmountEditModel : IDisposable
    {
        IProduct Product { get; }

        String LocalizedName { get; }

        INumberValueInputModel AmountInput { get; }

        bool CanRemoveFromStopList { get; }

        bool CanAddToStopList { get; }

        Decimal GetAmount();
    }
}
