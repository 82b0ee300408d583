/*
 * Backs the form where a cashier chooses how the customer receives a cheque: printed, by SMS or by
 * email, with phone, email and retail address fields. The constructor seeds these dependency
 * properties from saved cheque info when there is any, otherwise from the default receive type,
 * and then starts a shared static dependency tracker. The tracker recomputes the read-only flags
 * IsValidPhone, IsValidEmail and IsValidInput whenever their source properties change, and
 * IsValidInput itself depends on the other two flags. Two global routed events keep the SMS and
 * email choices mutually exclusive by clearing the opposite option.
 */
using System.Linq.Expressions;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.Email;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    internal class ChequeAdditionalInfoViewModel : DisposableModelBase<ChequeAdditionalInfoViewModel>, IChequeAdditionalInfoViewModel
    {
        public bool IsVirtualCashRegister { get; }

        /// <summary>
        /// Set to false when printing is forced by the caller, so the view can stop the receipt
        /// option from being turned off.
        /// </summary>
        public bool IsNeedReceiptEnabled { get; }

        public static readonly DependencyProperty NeedReceiptProperty = 
            Register<bool>((o) => o.NeedReceipt);
        public bool NeedReceipt
        {
            get { return (bool)GetValue(NeedReceiptProperty); }
            set { SetValue(NeedReceiptProperty, value); }
        }

        public static readonly DependencyProperty NeedSMSProperty =
            Register<bool>((o) => o.NeedSMS);
        public bool NeedSMS
        {
            get { return (bool)GetValue(NeedSMSProperty); }
            set { SetValue(NeedSMSProperty, value); }
        }

        public static readonly DependencyProperty NeedEmailProperty =
            Register<bool>((o) => o.NeedEmail);
        public bool NeedEmail
        {
            get { return (bool)GetValue(NeedEmailProperty); }
            set { SetValue(NeedEmailProperty, value); }
        }

        public static readonly DependencyProperty PhoneProperty =
            Register<string>((o) => o.Phone, string.Empty);
        public string Phone
        {
            get { return (string)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        public static readonly DependencyProperty EmailProperty =
            Register<string>((o) => o.Email, string.Empty);
        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        public static readonly DependencyProperty RetailAddressProperty =
            Register<string>((o) => o.RetailAddress, string.Empty);
        public string RetailAddress
        {
            get { return (string)GetValue(RetailAddressProperty); }
            set { SetValue(RetailAddressProperty, value); }
        }

        /// <summary>
        /// Read-only for callers: only the tracker writes it through the private key; it starts as
        /// false.
        /// </summary>
        static readonly DependencyPropertyKey IsValidInputPropertyKey = 
            RegisterReadOnly((ChequeAdditionalInfoViewModel o) => o.IsValidInput,false);
        public static readonly DependencyProperty IsValidInputProperty =
            IsValidInputPropertyKey.DependencyProperty;
        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }

        static readonly DependencyPropertyKey IsValidPhonePropertyKey =
            RegisterReadOnly((ChequeAdditionalInfoViewModel o) => o.IsValidPhone);
        public static readonly DependencyProperty IsValidPhoneProperty =
            IsValidPhonePropertyKey.DependencyProperty;
        public bool IsValidPhone
        {
            get { return (bool)GetValue(IsValidPhoneProperty); }
        }

        static readonly DependencyPropertyKey IsValidEmailPropertyKey =
            RegisterReadOnly((ChequeAdditionalInfoViewModel o) => o.IsValidEmail);
        public static readonly DependencyProperty IsValidEmailProperty =
            IsValidEmailPropertyKey.DependencyProperty;
        public bool IsValidEmail
        {
            get { return (bool)GetValue(IsValidEmailProperty); }
        }

        /// <summary>
        /// Each dependency names the key it writes, the formula, and the properties whose change
        /// triggers recalculation. A channel that is not selected never blocks validity, so an
        /// empty phone is fine while NeedSMS is false. The phone is checked against the current UI
        /// culture and the configured country phone code. IsValidInput lists IsValidEmailProperty
        /// and IsValidPhoneProperty as sources, so it is recomputed after either flag changes; it
        /// needs at least one channel selected, so all three off makes the input invalid.
        /// </summary>
        private static readonly DependenciesTracker<ChequeAdditionalInfoViewModel> Tracker =
            new DependenciesTracker<ChequeAdditionalInfoViewModel>()
            .AddDependency(
                IsValidPhonePropertyKey,
                m => !m.NeedSMS || PhoneUtils.Validate(m.Phone, Localizer.Culture.Name, null, Services.Config.CafeSetup.Instance.CountryPhoneCode),
                NeedSMSProperty, PhoneProperty)

            .AddDependency(
                IsValidEmailPropertyKey,
                m => !m.NeedEmail || EmailUtils.IsValidEmail(m.Email), 
                NeedEmailProperty, EmailProperty)

            .AddDependency(
                IsValidInputPropertyKey,
                m => (m.NeedReceipt || m.NeedSMS || m.NeedEmail) && m.IsValidEmail && m.IsValidPhone,
                NeedReceiptProperty, NeedSMSProperty, NeedEmailProperty, IsValidEmailProperty, IsValidPhoneProperty);

        /// <summary>
        /// With saved info, NeedReceipt is true if the saved info asked for it or printing is
        /// forced, and NeedEmail follows the receive type alone while the saved email is still
        /// copied. SMS is preselected only when a phone was saved and the register is not virtual.
        /// Without saved info, type PRINT or a forced print sets NeedReceipt, and type EMAIL
        /// selects email and fills in the default address.
        /// </summary>
        public ChequeAdditionalInfoViewModel(ChequeReceiveType chequeOptions, string chequeDefaultEmail, ChequeAdditionalInfo chequeInfo, bool isVirtualCashRegister, bool needPrintReceipt)
        {
            if (chequeInfo != null)
            {
                NeedReceipt = chequeInfo.NeedReceipt || needPrintReceipt;
                NeedEmail = chequeOptions == ChequeReceiveType.EMAIL;
                Email = chequeInfo.Email;

                // A saved phone that is null leaves NeedSMS and Phone at their defaults, false and
                // empty.
                if (chequeInfo.Phone != null)
                {
                    NeedSMS = !isVirtualCashRegister;
                    Phone = chequeInfo.Phone;
                }

                RetailAddress = chequeInfo.RetailAddress;
            }
            else
            {
                NeedReceipt = (chequeOptions == ChequeReceiveType.PRINT) || needPrintReceipt;

                if (chequeOptions == ChequeReceiveType.EMAIL)
                {
                    NeedEmail = true;
                    Email = chequeDefaultEmail;
                }
            }

            IsVirtualCashRegister = isVirtualCashRegister;
            IsNeedReceiptEnabled = !needPrintReceipt;

            // Called after every initial value above has been assigned.
            StartTracking(Tracker);

            // The handlers are attached to global events, so any view raising them reaches this
            // instance.
            Common.Ui.MvcFramework.Events.SmsChequeNeedSelected += OnSmsChequeNeedSelected;
            Common.Ui.MvcFramework.Events.EmailChequeNeedSelected += OnEmailChequeNeedSelected;
        }

        /// <summary>
        /// Runs after the email option is selected: if email is now on, SMS is cleared so only one
        /// electronic channel remains.
        /// </summary>
        private void OnEmailChequeNeedSelected(object o, RoutedEventArgs routedEventArgs)
        {
            if (this.NeedEmail)
                this.NeedSMS = false;
        }

        /// <summary>
        /// Mirror of the email handler: turning SMS on clears email.
        /// </summary>
        private void OnSmsChequeNeedSelected(object o, RoutedEventArgs routedEventArgs)
        {
            if (this.NeedSMS)
                this.NeedEmail = false;
        }
    }
}
