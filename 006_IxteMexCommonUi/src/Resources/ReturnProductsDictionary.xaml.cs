/*
 * Forwards button presses on the return screen to the presenter behind them. It switches to
 * additional operations, closes the organization details editor and opens the receipt issuing
 * method selector.
 */
using System.Windows;
using System.Windows.Controls;
using Brarovo.Common.Assemblies;
using Brarovo.Common.Extensions;
using IxteMex.Api;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.Notification;
using IxteMex.Common.Ui.ORIOrder;
using IxteMex.Common.Ui.ReturnProduct;
using IxteMex.Common.Ui.SearchScreen;

namespace IxteMex.Common.Ui.Resources
{
	public partial class ReturnProductsDictionary : BaseResourceDictionary
	{
		private void OnSwitchToAdditionalOperations(object sender, RoutedEventArgs e)
		{
			var presenter = GetPresenter(sender).As<OriOrderPresenter>();
			presenter.SwitchToAdditionalOperations();
		}

		private void OnOrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs e)
		{
            // The details editor may belong to a ReturnProductsPresenter or a
            // CloseOrderScreenPresenter. The return presenter is tried first; otherwise the
            // presenter is treated as the close-order one and the method returns early.
            var returnProductsPresenter = GetPresenter(sender) as ReturnProductsPresenter;
            if(returnProductsPresenter is null)
            {
                GetPresenter(sender).As<CloseOrderScreenPresenter>().CloseOrganizationDetailsEditor();
                return;
            }
            returnProductsPresenter.CloseOrganizationDetailsEditor();
		}

        private void OnShowReceiptIssuingMethod(object sender, RoutedEventArgs e)
        {
            GetPresenter(sender).As<OriOrderPresenter>().ShowReceiptIssuingMethodSelector((Button)e.OriginalSource);
        }
	}
}
