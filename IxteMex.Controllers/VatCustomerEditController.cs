/*
 * Drives a popup that edits the customer on a VAT invoice. It subscribes handlers to popup events
 * for switching between customer and organization data, editing birth date, gender and email, and
 * saving. Edits go straight into model.Customer; only the save handler persists them and closes
 * the popup with Yes.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class VatCustomerEditController : PopupController
    {
        [NotNull] private readonly IVatInvoiceViewModel model;

        public VatCustomerEditController([NotNull] IVatInvoiceViewModel model, [NotNull] IPopup popup) : base(popup)
        {
            this.model = model;
            Events.CustomerEditBirthdate += Events_CustomerEditBirthdate;
            Events.CustomerEditGender += Events_CustomerEditGender;
            Events.CustomerEditEmail += Events_CustomerEditEmail;
            Events.CustomerDataSelected += Events_CustomerDataSelected;
            Events.OrganizationDataSelected += Events_OrganizationDataSelected;
            Events.SaveCustomerAndContinue += Events_SaveCustomerAndContinue;
        }

        private void Events_CustomerDataSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            model.IsCustomerDataSelected = true;
        }

        private void Events_OrganizationDataSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            model.IsCustomerDataSelected = false;
        }

        private void Events_CustomerEditBirthdate(object sender, System.Windows.RoutedEventArgs e)
        {
            // The numpad opens on the stored birth date, or on today when none is set. Its result
            // always replaces the stored value.
            model.Customer.BirthDate = ViewManager.ShowDateNumpadPopup(model.Customer.BirthDate ?? DateTime.Today);
        }

        private void Events_CustomerEditGender(object sender, System.Windows.RoutedEventArgs e)
        {
            var gender = ViewManager.ShowGenderSelectPopup(model.Customer.Gender);
            // A null result leaves the stored gender unchanged.
            if (gender.HasValue)
            {
                model.Customer.Gender = gender.Value;
            }
        }

        private void Events_CustomerEditEmail(object sender, System.Windows.RoutedEventArgs e)
        {
            // Email editing is delegated to CustomerEditHelper, which receives the current value
            // and returns the one to store.
            model.Email = CustomerEditHelper.EditEmails(ViewManager, model.Customer, model.Email);
        }

        private void Events_SaveCustomerAndContinue(object sender, System.Windows.RoutedEventArgs e)
        {
            // Saving comes first, so an exception from SaveChanges leaves the popup open instead
            // of reporting Yes.
            model.Customer.SaveChanges();
            ClosePopup(DialogResult.Yes);
        }
    }
}
