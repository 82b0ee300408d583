/*
 * Handles the custom, skip and edit buttons of a string search popup over customer entities. The
 * custom and edit buttons open either the e-invoice edit popup or the organization details edit
 * popup, depending on a flag read once at construction. The custom button builds a new customer
 * from the typed search string under a fresh Guid, and the edit button uses the selected match
 * instead. Both then call Update on the injected updatable search controller. The skip button
 * closes the popup with a match result instead of editing anything.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Реализация контроллера поиска организации с возможностью параллельного редактирования организации
    /// </summary>
    internal sealed class OrganizationSearchWithEditCustomButtonController :
        StringSearchCustomButtonControllerBase<ICustomerEntity, StringSearchModel<ICustomerEntity>>
    {
        /// <summary>
        /// Receives Update after each create or edit popup call that gets past its early return.
        /// </summary>
        private readonly IUpdatableSearchController updatableController;
        /// <summary>
        /// Read once in the constructor, so a later change of the e-invoice setting does not switch
        /// which popup this instance opens.
        /// </summary>
        private readonly bool isEInvoiceEnabled;

        public OrganizationSearchWithEditCustomButtonController(IPopup loopItemControl,
            IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController)
            : base(loopItemControl, model)
        {
            this.updatableController = updatableController;
            this.isEInvoiceEnabled = Controller.Services.VatInvoice.IsEInvoiceEnabled;
        }

        protected override void OnStringSearchCustomButtonClick(string searchString)
        {
            // A null result from the permission check ends the click before any customer is
            // created and before Update runs.
            if (Controller.MessageBox.ShowCheckPermission(Permission.CAN_ACCESS_GUEST) == null)
            {
                return;
            }

            if (isEInvoiceEnabled)
            {
                // The new customer gets a fresh Guid and the search string; when the parameterless
                // overload calls in, that string is null.
                var organization = Controller.Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer();

                // These flags differ from the edit path only in that the fourth argument is true
                // here and the fifth is false.
                Controller.ViewManager.ShowEInvoiceEditPopup(organization, false, false, true, false, false, false, false, null, false);
            }
            else
            {
                var organization = Controller.Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer();

                Controller.ViewManager.ShowOrganizationDetailsEditPopup(organization, false);
            }

            // Runs after either branch, so the search controller is updated whichever popup was
            // shown.
            updatableController.Update();
        }

        protected override void OnStringSearchSkipButtonClick(IStringSearchModel model)
        {
            // Closes with a Maybe wrapping a match set built from null and true, rather than
            // closing with no result.
            ClosePopup(new Maybe<SearchMatches<ICustomerEntity>>(new SearchMatches<ICustomerEntity>(null, true)));
        }

        protected override void OnStringSearchCustomButtonClick()
        {
            // Delegates with a null search string, so both click overloads share the permission
            // check and creation path.
            OnStringSearchCustomButtonClick(null);
        }

        protected override void OnStringSearchEditButtonClick(IxteMex.Common.Ui.MvcFramework.ModelEventArgs<Object> e)
        {
            // The event model arrives as object; anything not of this search model type returns
            // without opening a popup or calling Update.
            var model =
                e.Model as IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>>;

            if (model == null)
            {
                return;
            }

            if (isEInvoiceEnabled)
            {
                Controller.ViewManager.ShowEInvoiceEditPopup(model.SelectedItem.Matches.Object, false, false, false, true, false, false, false, null, false);
            }
            else
            {
                Controller.ViewManager.ShowOrganizationDetailsEditPopup(model.SelectedItem.Matches.Object, false);
            }

            updatableController.Update();
        }
    }
}
