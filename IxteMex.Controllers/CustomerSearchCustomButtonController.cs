/*
 * Supplies customer-specific actions for a string search popup. The custom button creates a new
 * customer with a fresh Guid, named from the typed text or with null, and returns it as a manual
 * selection. Skip closes the popup with null matches that still carry the search string.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class CustomerSearchCustomButtonController
		: StringSearchCustomButtonControllerBase<ICustomerEntity, StringSearchModel<ICustomerEntity>>
	{
		public CustomerSearchCustomButtonController(IPopup popup, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model)
			: base(popup, model)
		{
		}

		protected override void OnStringSearchCustomButtonClick(string searchString)
		{
			var item = Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer();
			ExitWithManualSelectedAnswer(item);
		}

		protected override void OnStringSearchSkipButtonClick(IStringSearchModel model)
		{
			// The search string is kept in the result, so the caller still receives what was typed
			// even though nothing was chosen.
			ClosePopup(new Maybe<SearchMatches<ICustomerEntity>>(new SearchMatches<ICustomerEntity>(null, model.SearchString, true)));
		}

		protected override void OnStringSearchCustomButtonClick()
		{
			// The parameterless variant creates the customer with a null name instead of a search
			// string.
			var item = Services.DataFactory.CreateCustomer(Guid.NewGuid(), null).ToCustomer();
			ExitWithManualSelectedAnswer(item);
		}
	}
}
