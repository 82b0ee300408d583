/*
 * Handles the custom button of a customer discount card search: the typed string seeds a new
 * customer with a fresh Guid, which opens in an edit popup.
 */
using System;
using Brarovo.CashServer.Services.Data.Discounts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class CustomerDiscountCardSearchCustomButtonController : StringSearchCustomButtonControllerBase<CustomerDiscountCard, StringSearchModel<CustomerDiscountCard>>
    {
        public CustomerDiscountCardSearchCustomButtonController(IPopup loopItemControl, IStringSearchModel<CustomerDiscountCard, StringSearchModel<CustomerDiscountCard>> model) : base(loopItemControl, model)
        {
        }

        protected override void OnStringSearchCustomButtonClick(string searchString)
        {
            var info = ViewManager.ShowCustomerEditPopup(Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer());
            // A null result leaves the search open; otherwise the search ends with a card built
            // from the edited customer.
            if (info != null)
                ExitWithManualSelectedAnswer(new CustomerDiscountCard(info.Customer, Controllers.GetDiscountOperations().TryGetDiscountCard(info)));
        }

        /// <summary>
        /// The overload without text seeds the new customer with a null string.
        /// </summary>
        protected override void OnStringSearchCustomButtonClick()
        {
            OnStringSearchCustomButtonClick(null);
        }
    }
}
