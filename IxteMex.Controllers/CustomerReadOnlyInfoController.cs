/*
 * Handles the unbind-customer event of a read-only customer popup by detaching that customer from
 * the current order in one of three ways, then closing the popup with an OK result. A card
 * discount belonging to the customer is checked first. Next comes a price category applied by that
 * customer's discount card. Otherwise the plain customer-to-order binding is removed.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Controls.Popups;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class CustomerReadOnlyInfoController : PopupController
	{
		private readonly ICustomerReadOnlyInfoModel model;

		public CustomerReadOnlyInfoController(ICustomerReadOnlyInfoModel model, IPopup control) : base(control)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			this.model = model;
			Events.UnbindCustomer += Events_UnbindCustomer;
		}

		private void Events_UnbindCustomer(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			// SingleOrDefault gives null when no card discount matches the customer id, and throws
			// if more than one does.
			var cardDiscount = model.OrderBuilder.Discounts.Items.OfType<ICardDiscountItem>().SingleOrDefault(i => i.CustomerId == model.Customer.Id);
			var priceCategory = model.OrderBuilder.AppliedPriceCategory as IPriceCategoryByDiscountCard;

			if (cardDiscount != null)
			{
				// If the discount removal reports failure, the handler returns before closing, so
				// the popup stays open.
				if (!Controller.Controllers.GetDiscountOperations().RemoveDiscountItemImpl(model.OrderBuilder, cardDiscount))
				{
					return;
				}
			}
			else if (priceCategory != null && priceCategory.CustomerId.HasValue && priceCategory.CustomerId == model.Customer.Id)
			{
				// This is reached only when no card discount matched. The HasValue check keeps a
				// category with no customer from being treated as this customer's.
				Services.Orders.DeletePriceCategory(model.OrderBuilder);
			}
			else
			{
				Controller.Controllers.GetCustomerToOrderBindingController().RemoveCustomerFromOrder(model.OrderBuilder, model.Customer.Id);
			}
			
			ClosePopup(Common.MessageBox.DialogResult.Ok);
		}
	}
}
