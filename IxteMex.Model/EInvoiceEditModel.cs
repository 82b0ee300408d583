using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The e-invoice buyer's form: the counteragent fields of the customer, edited here and written
    /// back to the customer by the controller on save. Which fields a country needs follows what its
    /// company data carries (ExternalCompanyInfoExtensions.ToCounteragent: Poland has no fiscal code,
    /// recipient code or region).
    /// </summary>
    internal sealed class EInvoiceEditModel : DisposableModelBase<EInvoiceEditModel>, IEInvoiceEditModel
    {
        private const int MaxEmailLength = 60; // the e-mail editor's limit (CustomerEditHelper.EditEmails)

        public static readonly DependencyProperty CustomerProperty = Register<ICustomerModel>(o => o.Customer);
        public static readonly DependencyProperty OrganizationProperty = Register<string>(o => o.Organization);
        public static readonly DependencyProperty TaxIdProperty = Register<string>(o => o.TaxId);
        public static readonly DependencyProperty FiscalCodeProperty = Register<string>(o => o.FiscalCode);
        public static readonly DependencyProperty RecipientCodeProperty = Register<string>(o => o.RecipientCode);
        public static readonly DependencyProperty EmailProperty = Register<string>(o => o.Email);
        public static readonly DependencyProperty PostCodeProperty = Register<string>(o => o.PostCode);
        public static readonly DependencyProperty CountryProperty = Register<string>(o => o.Country);
        public static readonly DependencyProperty RegionProperty = Register<string>(o => o.Region);
        public static readonly DependencyProperty CityProperty = Register<string>(o => o.City);
        public static readonly DependencyProperty StreetProperty = Register<string>(o => o.Street);
        public static readonly DependencyProperty HouseProperty = Register<string>(o => o.House);
        public static readonly DependencyProperty FinanciallyResponsiblePersonProperty = Register<string>(o => o.FinanciallyResponsiblePerson);
        public static readonly DependencyProperty IsExternalCompanyInfoSearchEnabledProperty = Register<bool>(o => o.IsExternalCompanyInfoSearchEnabled);
        public static readonly DependencyProperty IsExistingCompanyProperty = Register<bool>(o => o.IsExistingCompany);
        public static readonly DependencyProperty PrintReceiptChequeProperty = Register<bool>(o => o.PrintReceiptCheque);
        public static readonly DependencyProperty IsPrintReceiptChequeVisibleProperty = Register<bool>(o => o.IsPrintReceiptChequeVisible);
        public static readonly DependencyProperty PaDocumentTypeProperty = Register<PaCompanyDocumentType>(o => o.PaDocumentType);
        public static readonly DependencyProperty PaDocumentNumberProperty = Register<string>(o => o.PaDocumentNumber);
        public static readonly DependencyProperty CigCodeProperty = Register<string>(o => o.CigCode);
        public static readonly DependencyProperty CupCodeProperty = Register<string>(o => o.CupCode);
        public static readonly DependencyProperty IsPAProperty = Register<bool>(o => o.IsPA);
        public static readonly DependencyProperty IsSplitVatProperty = Register<bool>(o => o.IsSplitVat);

        private static readonly DependencyPropertyKey IsValidOrganizationPropertyKey = RegisterReadOnly<bool>(o => o.IsValidOrganization);
        private static readonly DependencyPropertyKey IsValidTaxIdPropertyKey = RegisterReadOnly<bool>(o => o.IsValidTaxId);
        private static readonly DependencyPropertyKey IsValidFiscalCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidFiscalCode);
        private static readonly DependencyPropertyKey IsValidRecipientCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidRecipientCode);
        private static readonly DependencyPropertyKey IsValidPostCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidPostCode);
        private static readonly DependencyPropertyKey IsValidEmailPropertyKey = RegisterReadOnly<bool>(o => o.IsValidEmail);
        private static readonly DependencyPropertyKey IsValidCountryPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCountry);
        private static readonly DependencyPropertyKey IsValidRegionPropertyKey = RegisterReadOnly<bool>(o => o.IsValidRegion);
        private static readonly DependencyPropertyKey IsValidCityPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCity);
        private static readonly DependencyPropertyKey IsValidStreetPropertyKey = RegisterReadOnly<bool>(o => o.IsValidStreet);
        private static readonly DependencyPropertyKey IsValidHousePropertyKey = RegisterReadOnly<bool>(o => o.IsValidHouse);
        private static readonly DependencyPropertyKey IsPaDocumentTypeSelectedPropertyKey = RegisterReadOnly<bool>(o => o.IsPaDocumentTypeSelected);
        private static readonly DependencyPropertyKey IsValidPaDocumentNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidPaDocumentNumber);
        private static readonly DependencyPropertyKey IsValidCigCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidCigCode);
        private static readonly DependencyPropertyKey IsValidCupCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidCupCode);
        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput);

        private static readonly DependenciesTracker<EInvoiceEditModel> Tracker = new DependenciesTracker<EInvoiceEditModel>()
            .AddDependency(IsValidOrganizationPropertyKey, m => !m.Organization.IsNullOrWhiteSpace(), OrganizationProperty)
            .AddDependency(IsValidTaxIdPropertyKey, m => !m.TaxId.IsNullOrWhiteSpace(), TaxIdProperty)
            .AddDependency(IsValidFiscalCodePropertyKey, m => m.IsValidCarriedField(m.FiscalCode), FiscalCodeProperty)
            .AddDependency(IsValidRecipientCodePropertyKey, m => m.IsValidCarriedField(m.RecipientCode), RecipientCodeProperty)
            .AddDependency(IsValidPostCodePropertyKey, m => !m.PostCode.IsNullOrWhiteSpace(), PostCodeProperty)
            .AddDependency(IsValidEmailPropertyKey, m => m.Email.NullSafeLength() <= MaxEmailLength, EmailProperty)
            .AddDependency(IsValidCountryPropertyKey, m => !m.Country.IsNullOrWhiteSpace(), CountryProperty)
            .AddDependency(IsValidRegionPropertyKey, m => m.IsValidCarriedField(m.Region), RegionProperty)
            .AddDependency(IsValidCityPropertyKey, m => !m.City.IsNullOrWhiteSpace(), CityProperty)
            .AddDependency(IsValidStreetPropertyKey, m => !m.Street.IsNullOrWhiteSpace(), StreetProperty)
            .AddDependency(IsValidHousePropertyKey, m => !m.House.IsNullOrWhiteSpace(), HouseProperty)
            .AddDependency(IsPaDocumentTypeSelectedPropertyKey, m => !m.PaFieldsApply || m.PaDocumentType != null,
                           PaDocumentTypeProperty, IsPAProperty)
            .AddDependency(IsValidPaDocumentNumberPropertyKey, m => !m.PaFieldsApply || !m.PaDocumentNumber.IsNullOrWhiteSpace(),
                           PaDocumentNumberProperty, IsPAProperty)
            .AddDependency(IsValidCigCodePropertyKey, m => !m.PaFieldsApply || !m.CigCode.IsNullOrWhiteSpace(), CigCodeProperty, IsPAProperty)
            .AddDependency(IsValidCupCodePropertyKey, m => !m.PaFieldsApply || !m.CupCode.IsNullOrWhiteSpace(), CupCodeProperty, IsPAProperty)
            .AddDependency(IsValidInputPropertyKey, m => m.CalculateIsValidInput(),
                           IsValidOrganizationPropertyKey.DependencyProperty, IsValidTaxIdPropertyKey.DependencyProperty,
                           IsValidFiscalCodePropertyKey.DependencyProperty, IsValidRecipientCodePropertyKey.DependencyProperty,
                           IsValidPostCodePropertyKey.DependencyProperty, IsValidEmailPropertyKey.DependencyProperty,
                           IsValidCountryPropertyKey.DependencyProperty, IsValidRegionPropertyKey.DependencyProperty,
                           IsValidCityPropertyKey.DependencyProperty, IsValidStreetPropertyKey.DependencyProperty,
                           IsValidHousePropertyKey.DependencyProperty, IsPaDocumentTypeSelectedPropertyKey.DependencyProperty,
                           IsValidPaDocumentNumberPropertyKey.DependencyProperty, IsValidCigCodePropertyKey.DependencyProperty,
                           IsValidCupCodePropertyKey.DependencyProperty);

        public EInvoiceEditModel(ICustomerModel customerModel, bool canShowCustomersButton, bool canShowCancelEinvoiceButton,
                                 bool defaultPrintReceiptCheque, bool isExistingCompany, bool isPrintReceiptChequeVisible,
                                 bool isSplitVat, bool isPaVisible, PaCompanyDetails paCompanyDetails, bool isSplitVatVisible)
        {
            CanShowCustomersButton = canShowCustomersButton;
            CanShowCancelEinvoiceButton = canShowCancelEinvoiceButton;
            IsPaVisible = isPaVisible;
            IsSplitVatVisible = isSplitVatVisible;
            EInvoiceCountryType = GetEInvoiceCountryType();
            PrintReceiptCheque = defaultPrintReceiptCheque;
            IsExistingCompany = isExistingCompany;
            IsPrintReceiptChequeVisible = isPrintReceiptChequeVisible;
            IsSplitVat = isSplitVat;
            // Details given for the order mean the buyer is a public administration.
            if (paCompanyDetails != null)
            {
                IsPA = true;
                PaDocumentType = paCompanyDetails.DocumentType;
                PaDocumentNumber = paCompanyDetails.DocumentNumber;
                CigCode = paCompanyDetails.CigCode;
                CupCode = paCompanyDetails.CupCode;
            }
            Customer = customerModel;
            UpdateModel();
            StartTracking(Tracker);
        }

        /// <summary>
        /// The licensed e-invoice scheme; Pl (the enum's first value) when none of the others is active.
        /// </summary>
        private static EInvoiceCountryType GetEInvoiceCountryType()
        {
            if (Services.License.IsItalianEInvoiceActive())
                return EInvoiceCountryType.It;
            if (Services.License.IsBulgarianEInvoiceActive())
                return EInvoiceCountryType.Bg;
            if (Services.License.IsSpanishEInvoiceActive())
                return EInvoiceCountryType.Sp;
            return EInvoiceCountryType.Pl;
        }

        /// <summary>
        /// The fields read back by the controller's save, taken from the customer's counteragent.
        /// </summary>
        public void UpdateModel()
        {
            Organization = Customer.CounteragentName;
            TaxId = Customer.CounteragentCode;
            FiscalCode = Customer.CounteragentAccountingReasonCode;
            RecipientCode = Customer.CounteragentRecipientCode;
            PostCode = Customer.CounteragentFullAddressPostCode;
            Country = Customer.CounteragentFullAddressCountry;
            Region = Customer.CounteragentFullAddressRegion;
            City = Customer.CounteragentFullAddressCity;
            Street = Customer.CounteragentFullAddressStreet;
            House = Customer.CounteragentFullAddressHouse;
            FinanciallyResponsiblePerson = Customer.CounteragentFinanciallyResponsiblePerson;
            Email = Customer.EmailEditValue;
        }

        /// <summary>
        /// A field that the country's company data carries must be filled; Poland carries no fiscal
        /// code, recipient code or region.
        /// </summary>
        private bool IsValidCarriedField(string value)
        {
            return EInvoiceCountryType == EInvoiceCountryType.Pl || !value.IsNullOrWhiteSpace();
        }

        private bool PaFieldsApply => IsPA && IsPaVisible;

        private bool CalculateIsValidInput()
        {
            return IsValidOrganization && IsValidTaxId && IsValidFiscalCode && IsValidRecipientCode && IsValidPostCode
                   && IsValidEmail && IsValidCountry && IsValidRegion && IsValidCity && IsValidStreet && IsValidHouse
                   && IsPaDocumentTypeSelected && IsValidPaDocumentNumber && IsValidCigCode && IsValidCupCode;
        }

        public bool CanShowCustomersButton { get; }
        public bool CanShowCancelEinvoiceButton { get; }
        public bool IsPaVisible { get; }
        public bool IsSplitVatVisible { get; }
        public EInvoiceCountryType EInvoiceCountryType { get; }

        /// <summary>
        /// The view edits the e-mail through the list editor (its e-mail button raises CustomerEditEmail),
        /// so the chosen Email is what the controller writes back.
        /// </summary>
        public bool UseTextBoxToEditEmails => false;

        public ICustomerModel Customer { get => (ICustomerModel)GetValue(CustomerProperty); set => SetValue(CustomerProperty, value); }
        public string Organization { get => (string)GetValue(OrganizationProperty); set => SetValue(OrganizationProperty, value); }
        public string TaxId { get => (string)GetValue(TaxIdProperty); set => SetValue(TaxIdProperty, value); }
        public string FiscalCode { get => (string)GetValue(FiscalCodeProperty); set => SetValue(FiscalCodeProperty, value); }
        public string RecipientCode { get => (string)GetValue(RecipientCodeProperty); set => SetValue(RecipientCodeProperty, value); }
        public string Email { get => (string)GetValue(EmailProperty); set => SetValue(EmailProperty, value); }
        public string PostCode { get => (string)GetValue(PostCodeProperty); set => SetValue(PostCodeProperty, value); }
        public string Country { get => (string)GetValue(CountryProperty); set => SetValue(CountryProperty, value); }
        public string Region { get => (string)GetValue(RegionProperty); set => SetValue(RegionProperty, value); }
        public string City { get => (string)GetValue(CityProperty); set => SetValue(CityProperty, value); }
        public string Street { get => (string)GetValue(StreetProperty); set => SetValue(StreetProperty, value); }
        public string House { get => (string)GetValue(HouseProperty); set => SetValue(HouseProperty, value); }
        public string FinanciallyResponsiblePerson { get => (string)GetValue(FinanciallyResponsiblePersonProperty); set => SetValue(FinanciallyResponsiblePersonProperty, value); }
        public bool IsExternalCompanyInfoSearchEnabled { get => (bool)GetValue(IsExternalCompanyInfoSearchEnabledProperty); set => SetValue(IsExternalCompanyInfoSearchEnabledProperty, value); }
        public bool IsExistingCompany { get => (bool)GetValue(IsExistingCompanyProperty); set => SetValue(IsExistingCompanyProperty, value); }
        public bool PrintReceiptCheque { get => (bool)GetValue(PrintReceiptChequeProperty); set => SetValue(PrintReceiptChequeProperty, value); }
        public bool IsPrintReceiptChequeVisible { get => (bool)GetValue(IsPrintReceiptChequeVisibleProperty); set => SetValue(IsPrintReceiptChequeVisibleProperty, value); }
        public PaCompanyDocumentType PaDocumentType { get => (PaCompanyDocumentType)GetValue(PaDocumentTypeProperty); set => SetValue(PaDocumentTypeProperty, value); }
        public string PaDocumentNumber { get => (string)GetValue(PaDocumentNumberProperty); set => SetValue(PaDocumentNumberProperty, value); }
        public string CigCode { get => (string)GetValue(CigCodeProperty); set => SetValue(CigCodeProperty, value); }
        public string CupCode { get => (string)GetValue(CupCodeProperty); set => SetValue(CupCodeProperty, value); }
        public bool IsPA { get => (bool)GetValue(IsPAProperty); set => SetValue(IsPAProperty, value); }
        public bool IsSplitVat { get => (bool)GetValue(IsSplitVatProperty); set => SetValue(IsSplitVatProperty, value); }

        public bool IsValidOrganization => (bool)GetValue(IsValidOrganizationPropertyKey.DependencyProperty);
        public bool IsValidTaxId => (bool)GetValue(IsValidTaxIdPropertyKey.DependencyProperty);
        public bool IsValidFiscalCode => (bool)GetValue(IsValidFiscalCodePropertyKey.DependencyProperty);
        public bool IsValidRecipientCode => (bool)GetValue(IsValidRecipientCodePropertyKey.DependencyProperty);
        public bool IsValidPostCode => (bool)GetValue(IsValidPostCodePropertyKey.DependencyProperty);
        public bool IsValidEmail => (bool)GetValue(IsValidEmailPropertyKey.DependencyProperty);
        public bool IsValidCountry => (bool)GetValue(IsValidCountryPropertyKey.DependencyProperty);
        public bool IsValidRegion => (bool)GetValue(IsValidRegionPropertyKey.DependencyProperty);
        public bool IsValidCity => (bool)GetValue(IsValidCityPropertyKey.DependencyProperty);
        public bool IsValidStreet => (bool)GetValue(IsValidStreetPropertyKey.DependencyProperty);
        public bool IsValidHouse => (bool)GetValue(IsValidHousePropertyKey.DependencyProperty);
        public bool IsPaDocumentTypeSelected => (bool)GetValue(IsPaDocumentTypeSelectedPropertyKey.DependencyProperty);
        public bool IsValidPaDocumentNumber => (bool)GetValue(IsValidPaDocumentNumberPropertyKey.DependencyProperty);
        public bool IsValidCigCode => (bool)GetValue(IsValidCigCodePropertyKey.DependencyProperty);
        public bool IsValidCupCode => (bool)GetValue(IsValidCupCodePropertyKey.DependencyProperty);
        public bool IsValidInput => (bool)GetValue(IsValidInputPropertyKey.DependencyProperty);
    }
}
