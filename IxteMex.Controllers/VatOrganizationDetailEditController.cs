/*
 * Drives a popup that edits organization details on a VAT document. The user can replace the
 * edited customer with an organization found or created through the customer operations. Saving
 * persists the customer and closes the popup with Yes.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class VatOrganizationDetailEditController : PopupController
    {
        [NotNull] private readonly IOrganizationDetailsEditModel model;

        public VatOrganizationDetailEditController([NotNull] IOrganizationDetailsEditModel model, [NotNull] IPopup popup)
            : base(popup)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            this.model = model;

            Events.SaveCustomerAndContinue += Events_SaveCustomerAndContinue;
            Events.ShowOrganizations += Events_ShowOrganization;
        }

        private void Events_SaveCustomerAndContinue(object sender, System.Windows.RoutedEventArgs e)
        {
            // The counteragent name is overwritten with the current name just before saving, so
            // both are stored equal.
            model.Customer.CounteragentName = model.Customer.Name;
            model.Customer.SaveChanges();
            ClosePopup(DialogResult.Yes);
        }

        private void Events_ShowOrganization(object sender, System.Windows.RoutedEventArgs e)
        {
            var customer = Controllers.GetCustomersOperations()
                                      .SearchOrGetNewOrganization();
            // A null result means nothing was chosen, and the current customer stays. Otherwise a
            // new customer model is built with the configured personal data settings and
            // registered through AddDisposable.
            if (customer != null)
                model.Customer = AddDisposable(ModelFactory.CreateCustomerModel(customer, Services.Config.CorporatedProps.PersonalDataProcessingSettings));
        }
    }
}
