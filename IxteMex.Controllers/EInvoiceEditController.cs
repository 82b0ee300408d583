/*
 * Drives the popup for editing the buyer details of an electronic invoice. The constructor wires
 * view events to handlers and keeps the model's external-search flag in step with the provider
 * availability stream, which is observed on the UI dispatcher. Picking an organization or
 * importing external company data replaces model.Customer with a newly created customer model and
 * then calls UpdateModel to refresh the editable fields. The save handler copies those fields back
 * onto the customer, saves it and closes the popup with Ok. When an existing company's tax id is
 * refreshed, the id must first match a per-country pattern, and each failure shows a message and
 * leaves the model unchanged.
 */
using System;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Common;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для попапа редактирования полей электронного чека
    /// </summary>
    internal sealed class EInvoiceEditController : PopupController
    {
        /// <summary>
        /// Shared by every handler; the constructor rejects null, so handlers never check it.
        /// </summary>
        private readonly IEInvoiceEditModel model;


        /// <summary>
        /// The patterns are matched against the trimmed tax id with IgnoreCase, so "it" followed by
        /// 11 digits passes the first pattern just as "IT" does; the second needs exactly 10
        /// digits.
        /// </summary>
        private const string RegexIt = @"^IT\d{11}$";
        private const string RegexPl = @"^\d{10}$";
        private const string RegexBg = @"^[\w-]{9,13}$"; // Length from 9 to 13, only alphanumeric and "-" characters allowed
        /// <summary>
        /// These examples are inserted into the wrong-format message through string.Format, one for
        /// each supported country type.
        /// </summary>
        private const string IinFromatExampleIt = "IT012345678912";
        private const string IinFromatExamplePl = "12345";
        private const string IinFromatExampleBg = "BG1234567890";

        public EInvoiceEditController(IEInvoiceEditModel model, IPopup popup)
            :base(popup)
        {
            if (model == null) throw new ArgumentNullException("model");

            this.model = model;

            // The subscription is registered with AddDisposable so it ends with the controller;
            // ObserveOn moves each update onto the UI dispatcher before the bound model property
            // is set.
            AddDisposable(
                Controller.Services.ApiExtensions.HasExternalCompanyInfoSearchProvider
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Subscribe(hasProvider => model.IsExternalCompanyInfoSearchEnabled = hasProvider)
            );

            Events.SaveCustomerAndContinue += Events_SaveCustomerAndContinue;
            Events.ShowOrganizations += Events_ShowOrganizations;
            Events.CustomerEditEmail += Events_CustomerEditEmail;
            Events.OpenOrUpdateExternalCompanySearch += Events_OpenOrUpdateExternalCompanySearch;
            Events.PublicAdministrationDocumentTypeSelected += Events_PublicAdministrationDocumentTypeSelected;
        }

        private void Events_SaveCustomerAndContinue(object sender, RoutedEventArgs e)
        {
            // Organization feeds both Name and CounteragentName; the free-form address is cleared
            // and only the structured address parts are written.
            model.Customer.Name = model.Organization;
            model.Customer.CounteragentName = model.Organization;
            model.Customer.CounteragentCode = model.TaxId;
            model.Customer.CounteragentAccountingReasonCode = model.FiscalCode;
            model.Customer.CounteragentRecipientCode = model.RecipientCode;
            model.Customer.CounteragentAddress = null;
            model.Customer.CounteragentFullAddressPostCode = model.PostCode;
            model.Customer.CounteragentFullAddressCountry = model.Country;
            model.Customer.CounteragentFullAddressRegion = model.Region;
            model.Customer.CounteragentFullAddressCity = model.City;
            model.Customer.CounteragentFullAddressStreet = model.Street;
            model.Customer.CounteragentFullAddressHouse = model.House;
            model.Customer.CounteragentFinanciallyResponsiblePerson = model.FinanciallyResponsiblePerson;

            // Email is copied only when emails are not edited through a text box; otherwise
            // EmailEditValue is left as it is.
            if (!model.UseTextBoxToEditEmails)
                model.Customer.EmailEditValue = model.Email;

            // Changes are saved before the popup closes, so the Ok result always follows a
            // completed SaveChanges call.
            model.Customer.SaveChanges();
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        private void Events_ShowOrganizations(object sender, RoutedEventArgs e)
        {
            var result = Controller.Controllers
                .GetCustomersOperations()
                .SearchOrGetNewOrganizationForEInvoiceWithResult();

            // First is the chosen customer and Second tells whether it already existed; a null
            // customer means nothing was chosen, and the model is left untouched.
            var customer = result.First;
            var exists = result.Second;

            if (customer == null)
                return;

            // The new customer model is registered with AddDisposable so its lifetime follows the
            // controller.
            model.Customer = AddDisposable(
                Controller.ModelFactory.CreateCustomerModel(customer,
                    Controller.Services.Config.CorporatedProps.PersonalDataProcessingSettings)
            );

            model.IsExistingCompany = !exists;

            model.UpdateModel();
        }

        private void Events_CustomerEditEmail(object sender, RoutedEventArgs e)
        {
            // EditEmails receives the current value and returns the edited one, which overwrites
            // model.Email.
            model.Email = CustomerEditHelper.EditEmails(Controller.ViewManager, model.Customer, model.Email);
        }

        private void Events_OpenOrUpdateExternalCompanySearch(object sender, RoutedEventArgs e)
        {
            ExternalCompanyInfo externalCompanyInfo;
            // An existing company is refreshed by looking up its current tax id; otherwise the
            // user picks a company in the external search popup.
            if (model.IsExistingCompany)
            {
                // Trim the taxID, because data could be copied from an external source
                // with unpredictable formatting (leading/trailing whitespaces).
                var taxId = model.TaxId?.Trim();

                // An unsupported country type throws before any lookup is made.
                var (regex, exampleFormat) = model.EInvoiceCountryType switch
                {
                    EInvoiceCountryType.Pl => (RegexPl, IinFromatExamplePl),
                    EInvoiceCountryType.It => (RegexIt, IinFromatExampleIt),
                    EInvoiceCountryType.Bg => (RegexBg, IinFromatExampleBg),
                    _ => throw new ArgumentOutOfRangeException()
                };

                // A null tax id fails here the same way as a value that does not match the
                // pattern.
                if (taxId == null || !Regex.IsMatch(taxId, regex, RegexOptions.IgnoreCase))
                {
                    MessageBox.ShowOk(
                        string.Format(EInvoiceLocalResources.UnableToUpdateCompanyInfoWrongFormat, exampleFormat),
                        EInvoiceLocalResources.ExternalCompanyInfoUpdateMsgTitle);
                    return;
                }

                // The lookup runs under a progress bar and returns the company info together with
                // a flag that is set when no search provider is available.
                var (companyInfo, noProvider) = Controller.ViewManager.ExecuteWithProgressBar(
                    () => Controller.Services.ApiExtensions.GetExternalCompanyInfo(taxId),
                    EInvoiceLocalResources.CompanyInfoIsBeingUpdatedPleaseWait);

                // Three outcomes are possible: no provider, provider with no match (null), or a
                // match, which is the only case that goes on to update the customer.
                if (!noProvider)
                {
                    if (companyInfo != null)
                    {
                        externalCompanyInfo = companyInfo;
                        MessageBox.ShowOk(EInvoiceLocalResources.CompanyInfoUpdated,
                            EInvoiceLocalResources.ExternalCompanyInfoUpdateMsgTitle);
                    }
                    else
                    {
                        MessageBox.ShowOk(EInvoiceLocalResources.CompanyWithSpecifiedTaxIdNotFound,
                            EInvoiceLocalResources.ExternalCompanyInfoUpdateMsgTitle);
                        return;
                    }
                }
                else
                {
                    MessageBox.ShowOk(EInvoiceLocalResources.CompanyCouldNotBeFoundNoConnectionToTecnologica,
                        EInvoiceLocalResources.ExternalCompanyInfoUpdateMsgTitle);
                    return;
                }
            }
            else
            {
                // A null result means the search popup was closed without a choice, so nothing
                // changes.
                externalCompanyInfo = Controller.ViewManager.ShowExternalCompanySearchPopup(model.EInvoiceCountryType);
                if (externalCompanyInfo == null)
                {
                    return;
                }
            }

            var counteragentBuilder = model.Customer.BaseCustomer.CreateBuilder();

            // unconditionally replace with external infos
            counteragentBuilder.Counteragent = externalCompanyInfo.ToCounteragent(model.EInvoiceCountryType);

            // If the external data has no email, SetEmails receives an empty sequence rather than
            // one email.
            var email = !externalCompanyInfo.Email.IsNullOrWhiteSpace()
                ? EnumerableExtensions.AsSequence(new Email(externalCompanyInfo.Email, true, null))
                : Array.Empty<Email>();

            counteragentBuilder.SetEmails(email);

            model.Customer = AddDisposable(
                Controller.ModelFactory.CreateCustomerModel(counteragentBuilder.ToCustomer(),
                    Controller.Services.Config.CorporatedProps.PersonalDataProcessingSettings));

            model.UpdateModel();
        }

        private void Events_PublicAdministrationDocumentTypeSelected(object sender, RoutedEventArgs e)
        {
            // The popup gets every PaCompanyDocumentType value and the current type; a null result
            // means no choice, and the current type is kept.
            var newDocumentType = Controller.ViewManager.ShowPublicAdministrationDocumentTypeSelectPopup(
                PaCompanyDocumentType.VALUES, model.PaDocumentType);

            if (newDocumentType.HasValue)
            {
                model.PaDocumentType = newDocumentType.Value;
            }
        }
    }
}
