/*
 * Code-behind for the numpad dictionary, forwarding numpad buttons to presenters. It covers
 * opening the courier screen, switching to the keyboard for pin-code entry, and choosing the
 * default value of an extended numeric input.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.AuthenticationScreen;
using IxteMex.Common.Ui.MenuScreen;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Numpad;

namespace IxteMex.Common.Ui.Resources
{
    public partial class NumpadDictionary : BaseResourceDictionary
	{
		private void OnShowCouriersScreen(object sender, RoutedEventArgs e)
		{
			var context = GetPresenter(sender).As<NumpadPresenter>().context;
			// The courier screen is opened on the numpad's context. The context is used as a
			// MenuPresenter when it is one, and otherwise it is resolved through
			// ExpressOrderPresenter.
			var presenter = context as MenuPresenter ?? context.As<ExpressOrderPresenter>().As<PresenterBase>();
			presenter.ShowCouriersScreen();
		}

		private void OnBraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e)
		{
			var noPinCodePresenter = GetPresenter(sender) as NoPinCodePresenter;
			var presenter = noPinCodePresenter ?? GetPresenter(sender).As<ExpressOrderPresenter>().As<PinCodePresenter>();
			presenter.NumPadShowKeyboard();
		}

        private void OnExtendedNumericDefaultValueClicked(object sender, RoutedEventArgs e)
        {
            GetPresenter(sender)
                .As<BaseExtendedNumericInputValidatedPresenter>()
                .DefaultValueClicked();
        }
    }
}
