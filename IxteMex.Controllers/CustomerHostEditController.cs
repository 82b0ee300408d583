/*
 * Handles customer-edit events raised from the view: editing the phone list, editing the high-risk
 * list flag and reason, and editing additional customer details. Each handler shows a popup
 * through the view manager and copies the confirmed values onto the customer of the base info
 * model. Nothing is changed when a popup is cancelled.
 */
using System;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers {

    /// <summary>
    /// Контроллер для редактирования общей информации о клиенте
    /// </summary>
    internal sealed class CustomerHostEditController : Controller {
        /// <summary>
        /// Every Customer access goes through this model, so the handlers always work on its
        /// current customer.
        /// </summary>
        private readonly ICustomerBaseInfoModel customerBaseInfoModel;
        private ICustomerModel Customer {
            get { return customerBaseInfoModel.Customer;}
        }

        public CustomerHostEditController(ICustomerBaseInfoModel customerBaseInfoModel) {
            if (customerBaseInfoModel == null) throw new ArgumentNullException("customerBaseInfoModel");
            this.customerBaseInfoModel = customerBaseInfoModel;
            // The handlers are attached here, so they fire for any of these events once the
            // controller exists.
            Events.CustomerEditPhone += Events_CustomerEditPhone;
            Events.CustomerEditBlackListInfo += Events_CustomerEditBlackListInfo;
            Events.CustomerShowAdditionalInfo += Events_CustomerShowAdditionalInfo;
        }

        private void Events_CustomerEditBlackListInfo(object sender, System.Windows.RoutedEventArgs e) {
            // When the permission check returns null, the handler exits before any popup is shown.
            if (ViewManager.PermissionChecker.CheckPermission(Permission.CAN_ADD_TO_HIGH_RISK, false) == null)
                return;
            // The popup starts from the customer's current flag and reason and is disposed after
            // the values are copied.
            using (ICustomerBlackListInfoEditModel blackListInfo = ModelFactory.GetCustomerBlackListInfoEditModel(Customer.InBlackList, Customer.BlackListReason)) {
                if (!ViewManager.ShowCustomerBlackListInfoEditPopup(blackListInfo))
                    return;
                // Both values are copied only when the popup reports confirmation.
                Customer.InBlackList = blackListInfo.InBlackList;
                Customer.BlackListReason = blackListInfo.BlackListReason;
            }
        }

        private void Events_CustomerEditPhone(object sender, System.Windows.RoutedEventArgs e) {
            var phone = CustomerEditHelper.EditPhones(ViewManager, Customer, customerBaseInfoModel.Phone);
            // A null result covers both a cancelled popup and a confirmed one with no selection.
            // The phone list may already have been replaced by the helper in the second case, but
            // Phone stays unchanged and the finished event is not raised.
            if (phone == null) return;
            customerBaseInfoModel.Phone = phone;
            // Raised only after a new selected phone has been stored.
            Events.OnPerhapsCustomerEditingFinished(sender);
        }

        private void Events_CustomerShowAdditionalInfo(object sender, System.Windows.RoutedEventArgs e) {
            var customerAdditionalInfoModel = ViewManager.ShowCustomerAdditionalInfoPopup(Customer);
            // A null model means the popup was cancelled, so no field is changed.
            if (customerAdditionalInfoModel != null) {
                // The e-mail list is replaced as a whole. The other fields are then copied one by
                // one from the popup model.
                Customer.Emails.Set(customerAdditionalInfoModel.Emails);
                Customer.EmailEditValue = customerAdditionalInfoModel.EmailEditValue;
                Customer.BirthDate = customerAdditionalInfoModel.Birthdate;
                Customer.Gender = customerAdditionalInfoModel.Gender;
                Customer.ReceivesOrderStatusNotifications = customerAdditionalInfoModel.ReceivesOrderStatusNotifications;
                Customer.ReceivesLoyaltySystemNotifications = customerAdditionalInfoModel.ReceivesLoyaltySystemNotifications;
                Customer.ReceivesPromotionalNotifications = customerAdditionalInfoModel.ReceivesPromotionalNotifications;
                Customer.PersonalDataConsent = customerAdditionalInfoModel.PersonalDataConsent;
                Customer.ConsentDateFrom = customerAdditionalInfoModel.ConsentDateFrom;
                Customer.ConsentDateTo = customerAdditionalInfoModel.ConsentDateTo;
                Customer.ProcessingDateFrom = customerAdditionalInfoModel.ProcessingDateFrom;
                Customer.ProcessingDateTo = customerAdditionalInfoModel.ProcessingDateTo;
            }
        }
    }
}
