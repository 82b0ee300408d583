/*
 * Extends the decimal input contract with numpad state, a collection of integer denominations and
 * an operation to set an additional currency.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.CustomControls.Numpad;
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput {
    public interface IMoneyValueInputModel : IBaseDecimalValueInputModel, INumpadStateProvider {
        IReadOnlyObservableCollection<Int32> Denominations { get; }
        void SetAdditionalCurrency(IAdditionalCurrency currency);
    }
}
