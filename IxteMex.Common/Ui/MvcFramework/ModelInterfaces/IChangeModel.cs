/*
 * Disposable model giving change sums as ready strings, for the current and additional currencies,
 * plus a chooser of options.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IChangeModel : IDisposable
    {
        string CurrentCurrencySum { get; }

        string AdditionalCurrenciesSum { get; }

        IChooserModel Options { get; }
    }
}
