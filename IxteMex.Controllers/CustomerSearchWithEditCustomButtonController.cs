/*
 * A search popup variant whose custom button opens an edit popup instead of returning a customer.
 * After a guest-access permission check, a new customer built from the search string is shown for
 * editing, and the injected updatable controller is then told to refresh. The edit button opens
 * the same popup for the selected match. Skip closes with null matches and, unlike the sibling
 * controller, omits the search string.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class CustomerSearchWithEditCustomButtonController
		: StringSearchCustomButtonControllerBase<ICustomerEntity, StringSearchModel<ICustomerEntity>>
	{
		private readonly IUpdatableSearchController updatableController;

		public CustomerSearchWithEditCustomButtonController(IPopup loopItemControl, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController)
			: base(loopItemControl, model)
		{
			this.updatableController = updatableController;
		}

		protected override void OnStringSearchCustomButtonClick(string searchString)
		{
			// A null result from the permission check ends the handler before any customer is
			// created.
			if (Controller.MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_GUEST) == null)
			{
				return;
			}

			var customer = Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer();
			Controller.ViewManager.ShowCustomerEditPopup(customer);

			// This runs after the edit popup call returns, so the search can pick up the new
			// customer.
			updatableController.Update();
		}

		protected override void OnStringSearchSkipButtonClick(IStringSearchModel model)
		{
			ClosePopup(new Maybe<SearchMatches<ICustomerEntity>>(new SearchMatches<ICustomerEntity>(null, true)));
		}

		protected override void OnStringSearchCustomButtonClick()
		{
			// The parameterless path passes null as the name and still goes through the permission
			// check.
			OnStringSearchCustomButtonClick(null);
		}

		protected override void OnStringSearchEditButtonClick(ModelEventArgs<object> e)
		{
			// Event arguments whose model is not a customer search model are ignored.
			var customerSearchModel = e.Model as IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>>;
			if (customerSearchModel == null)
			{
				return;
			}

			Controller.ViewManager.ShowCustomerEditPopup(customerSearchModel.SelectedItem.Matches.Object);

			updatableController.Update();
		}
	}
}
