/*
 * Carries the change to hand back to a customer as two preformatted sums, the current currency and
 * any additional currencies, together with a chooser model of options.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;


namespace IxteMex.Model
{
    internal sealed class ChangeModel : DisposableModelBase<ChangeModel>, IChangeModel
    {
        /// <summary>
        /// Arguments are stored as given, without null checks or formatting.
        /// </summary>
        public ChangeModel(string currentCurrencySum, string additionalCurrenciesSum, IChooserModel options)
        {
            CurrentCurrencySum = currentCurrencySum;
            AdditionalCurrenciesSum = additionalCurrenciesSum;
            Options = options;
        }

        public string CurrentCurrencySum { get; }

        public string AdditionalCurrenciesSum { get; }

        public IChooserModel Options { get; }
    }
}
