using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls.Numpad;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput
{
    /// <summary>
    /// Money input with banknote buttons; SetAdditionalCurrency switches it to another currency.
    /// </summary>
    public interface IMoneyValueInputModel : IBaseDecimalValueInputModel, INumpadStateProvider
    {
        IReadOnlyObservableCollection<int> Denominations { get; }

        void SetAdditionalCurrency(IAdditionalCurrency currency);
    }
}
