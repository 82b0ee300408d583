/*
 * Change display: the current and additional currency sums as ready-made strings, plus a chooser
 * of options.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IChangeModel
    {
        string CurrentCurrencySum { get; }
        string AdditionalCurrenciesSum { get; }
        IChooserModel Options { get; }
    }
}
