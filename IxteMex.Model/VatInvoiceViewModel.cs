/*
 * Backs a form that collects the buyer's phone, email and the cheque number for printing a VAT
 * invoice, wrapping a customer model built from the given customer entity. The static constructor
 * registers the dependency properties and builds one shared tracker, which recomputes each
 * read-only validity flag whenever any of its listed sources changes, whether on this model or on
 * the wrapped customer model. The instance constructor creates the customer model and seeds Phone
 * and Email from the customer's main contacts. It then sets the cheque number, and only after that
 * starts tracking. A separate path on the customer's phone edit value copies that value into Phone
 * for new customers.
 */
namespace IxteMex.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Windows;

    using Common.Ui.MvcFramework.ModelInterfaces;

    using Brarovo.CashServer.Services.Data;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using Brarovo.Framework.Common.Phone;
    using Common.Ui.MvcFramework;
    using Common.Ui.DependencyTracking;

    /// <summary>
    /// Модель для формы ввода данных покупателя и данных организации для печати счет фактуры.
    /// </summary>
    internal sealed class VatInvoiceViewModel : DisposableModelBase<VatInvoiceViewModel>, IVatInvoiceViewModel
    {
        #region Tracking

        /// <summary>
        /// Shared by every instance; maps each validity key to its calculation and to the
        /// properties whose changes trigger it.
        /// </summary>
        private static readonly DependenciesTracker<VatInvoiceViewModel> Tracker;
        /// <summary>
        /// Points from Customer to its PhoneEditValue; the change handler is attached once in the
        /// static constructor, and each instance joins it through StartTracking.
        /// </summary>
        private static readonly ObjectPath.Path PathToCustomerPhoneEditValue;

        #endregion

        /// <summary>
        /// Holds the value returned by AddDisposable, which ties the customer model to this model's
        /// disposal.
        /// </summary>
        private readonly ICustomerModel customer;

        public VatInvoiceViewModel(ICustomerEntity customer, string chequeNumber)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // The customer model is built with the personal data processing settings from the
            // corporate config.
            this.customer = AddDisposable(ModelFactory.CreateCustomerModel(customer, Services.Config.CorporatedProps.PersonalDataProcessingSettings));
            // When the customer has no main phone or email, Phone and Email keep their registered
            // default of string.Empty.
            if (Customer.MainPhone != null)
            {
                Phone = Customer.MainPhone.Number;
            }
            if (Customer.MainEmail != null)
            {
                Email = Customer.MainEmail.Email;
            }
            ChequeNumber = chequeNumber;
            // Tracking begins only after Phone, Email and ChequeNumber already hold their initial
            // values.
            StartTracking(Tracker);
            StartTracking(PathToCustomerPhoneEditValue);
        }

        static VatInvoiceViewModel()
        {
            ChequeNumberProperty = Register<string>(o => o.ChequeNumber);
            PhoneProperty = Register<string>(o => o.Phone, string.Empty);
            EmailProperty = Register<string>(o => o.Email, string.Empty);
            // The validity flags are read-only and registered through keys, so only code holding
            // the key, here the tracker, can set them; IsValidPhone has no explicit default and so
            // starts as false.
            IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
            IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;
            IsValidChequeNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidChequeNumber, false);
            IsValidChequeNumberProperty = IsValidChequeNumberPropertyKey.DependencyProperty;
            IsValidPhonePropertyKey = RegisterReadOnly<bool>(o => o.IsValidPhone);
            IsValidPhoneProperty = IsValidPhonePropertyKey.DependencyProperty;
            // Defaults to true and has no tracked dependency; it is a plain user-settable flag.
            IsCustomerDataSelectedProperty = Register<bool>(o => o.IsCustomerDataSelected, true);
            IsValidCustomerDataPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCustomerData, false);
            IsValidCustomerDataProperty = IsValidCustomerDataPropertyKey.DependencyProperty;
            IsValidOrganizationDataPropertyKey = RegisterReadOnly<bool>(o => o.IsValidOrganizationData, false);
            IsValidOrganizationDataProperty = IsValidOrganizationDataPropertyKey.DependencyProperty;

            var customerPath = ObjectPath.Create<VatInvoiceViewModel>(m => m.Customer);

            // Each entry names a target key, its calculation and its sources. For example, editing
            // ChequeNumber recomputes IsValidChequeNumber, IsValidOrganizationData and
            // IsValidInput, because ChequeNumberProperty is listed as a source for all three.
            Tracker = new DependenciesTracker<VatInvoiceViewModel>()
                .AddDependency<bool>(
                    IsValidChequeNumberPropertyKey,
                    m => !StringExtensions.IsNullOrWhiteSpace(m.ChequeNumber),
                    ChequeNumberProperty)
                .AddDependency<bool>(
                    IsValidPhonePropertyKey,
                    CalculateIsValidPhone,
                    PhoneProperty,
                    customerPath.Combine(CustomerModel.PhoneEditValueProperty))
                .AddDependency<bool>(
                    IsValidCustomerDataPropertyKey,
                    model => model.CalculateIsValidCustomerData(),
                    PhoneProperty,
                    IsValidPhoneProperty,
                    customerPath.Combine(CustomerModel.IsValidInputProperty))
                .AddDependency<bool>(
                    IsValidOrganizationDataPropertyKey,
                    model => model.CalculateIsValidOrganizationData(),
                    customerPath.Combine(CustomerModel.IsValidCounteragentNameProperty),
                    customerPath.Combine(CustomerModel.IsValidCounteragentAddressProperty),
                    customerPath.Combine(CustomerModel.IsValidCounteragentCodeProperty),
                    ChequeNumberProperty)
                .AddDependency<bool>(
                    IsValidInputPropertyKey,
                    m => m.CalculateIsValidInput(),
                    customerPath.Combine(CustomerModel.IsValidInputProperty),
                    customerPath.Combine(CustomerModel.IsValidCounteragentNameProperty),
                    customerPath.Combine(CustomerModel.IsValidCounteragentAddressProperty),
                    customerPath.Combine(CustomerModel.IsValidCounteragentCodeProperty),
                    IsValidPhoneProperty,
                    ChequeNumberProperty);

            // Rebuilds the same path that the phone dependency uses; the static handler receives
            // the affected instance as a DependencyObject.
            PathToCustomerPhoneEditValue = customerPath.Combine(CustomerModel.PhoneEditValueProperty);
            PathToCustomerPhoneEditValue.PathDataChanged += OnCustomerPhoneEditValuePropertyChanged;
        }

        public bool IsReadOnly => false;

        public ICustomerModel Customer => customer;

        /// <summary>
        /// Passes the customer model's value straight through.
        /// </summary>
        public string CityPhoneCode => Customer.CityPhoneCode;

        /// <summary>
        /// The phone counts as valid if either this model's Phone or the customer's PhoneEditValue
        /// is non-empty and matches PhoneUtils. For example, an empty Phone with a matching
        /// PhoneEditValue still yields true.
        /// </summary>
        private static bool CalculateIsValidPhone(VatInvoiceViewModel vatInvoiceViewModel)
        {
            return !string.IsNullOrEmpty(vatInvoiceViewModel.Phone) && PhoneUtils.IsMatch(vatInvoiceViewModel.Phone)
                || !string.IsNullOrEmpty(vatInvoiceViewModel.Customer.PhoneEditValue) && PhoneUtils.IsMatch(vatInvoiceViewModel.Customer.PhoneEditValue);
        }

        /// <summary>
        /// Phone mirrors the edit value only for a new customer; an existing customer keeps the
        /// phone taken from its main contact. Setting Phone here also triggers the IsValidPhone
        /// recalculation, since PhoneProperty is one of its sources.
        /// </summary>
        private static void OnCustomerPhoneEditValuePropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject)
        {
            var model = (VatInvoiceViewModel)dependencyObject;
            if (model.Customer.IsNew)
            {
                model.Phone = model.Customer.PhoneEditValue;
            }
        }

        /// <summary>
        /// Customer data counts as valid only when both the phone and the customer model's own
        /// input pass.
        /// </summary>
        private bool CalculateIsValidCustomerData()
        {
            return IsValidPhone && Customer.IsValidInput;
        }

        /// <summary>
        /// Organization data requires a non-blank cheque number plus a valid counteragent name,
        /// address and code.
        /// </summary>
        private bool CalculateIsValidOrganizationData()
        {
            return IsValidChequeNumber && Customer.IsValidCounteragentAddress && Customer.IsValidCounteragentCode && Customer.IsValidCounteragentName;
        }

        /// <summary>
        /// Equals the conjunction of the customer-data and organization-data checks, so a single
        /// failing field makes the whole input invalid.
        /// </summary>
        private bool CalculateIsValidInput()
        {
            return IsValidChequeNumber && IsValidPhone && Customer.IsValidInput && Customer.IsValidCounteragentName && Customer.IsValidCounteragentCode && Customer.IsValidCounteragentAddress;
        }

        #region Depenency Properties

        public static readonly DependencyProperty ChequeNumberProperty;

        public string ChequeNumber
        {
            get { return (string)GetValue(ChequeNumberProperty); }
            set { SetValue(ChequeNumberProperty, value); }
        }

        public static readonly DependencyProperty PhoneProperty;

        public string Phone
        {
            get { return (string)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        public static readonly DependencyProperty EmailProperty;

        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        private static readonly DependencyPropertyKey IsValidInputPropertyKey;
        public static readonly DependencyProperty IsValidInputProperty;

        public bool IsValidInput => (bool)GetValue(IsValidInputProperty);

        private static readonly DependencyPropertyKey IsValidChequeNumberPropertyKey;
        public static readonly DependencyProperty IsValidChequeNumberProperty;

        public bool IsValidChequeNumber => (bool)GetValue(IsValidChequeNumberProperty);

        private static readonly DependencyPropertyKey IsValidPhonePropertyKey;
        public static readonly DependencyProperty IsValidPhoneProperty;

        public bool IsValidPhone => (bool)GetValue(IsValidPhoneProperty);

        public static readonly DependencyProperty IsCustomerDataSelectedProperty;

        public bool IsCustomerDataSelected
        {
            get { return (bool)GetValue(IsCustomerDataSelectedProperty); }
            set { SetValue(IsCustomerDataSelectedProperty, value); }
        }

        private static readonly DependencyPropertyKey IsValidCustomerDataPropertyKey;
        public static readonly DependencyProperty IsValidCustomerDataProperty;

        public bool IsValidCustomerData => (bool)GetValue(IsValidCustomerDataProperty);

        private static readonly DependencyPropertyKey IsValidOrganizationDataPropertyKey;
        public static readonly DependencyProperty IsValidOrganizationDataProperty;

        public bool IsValidOrganizationData => (bool)GetValue(IsValidOrganizationDataProperty);

        #endregion
    }
}
