using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The company search by tax id of the e-invoice's country; the controller sets the error state
    /// and the id that found nothing.
    /// </summary>
    internal sealed class ExternalCompanySearchModel : DisposableModelBase<ExternalCompanySearchModel>, IExternalCompanySearchModel
    {
        private static readonly DependenciesTracker<ExternalCompanySearchModel> tracker;

        public static readonly DependencyProperty TaxIdProperty = Register<string>(o => o.TaxId);
        public static readonly DependencyProperty IsErrorProperty = Register<bool>(o => o.IsError);
        public static readonly DependencyProperty LastProblemTaxIdProperty = Register<string>(o => o.LastProblemTaxId);
        private static readonly DependencyPropertyKey IsValidTaxIdPropertyKey = RegisterReadOnly<bool>(o => o.IsValidTaxId);
        public static readonly DependencyProperty IsValidTaxIdProperty = IsValidTaxIdPropertyKey.DependencyProperty;

        static ExternalCompanySearchModel()
        {
            // A search needs a tax id to look up.
            tracker = new DependenciesTracker<ExternalCompanySearchModel>()
                .AddDependency(IsValidTaxIdPropertyKey, m => !m.TaxId.IsNullOrWhiteSpace(), TaxIdProperty);
        }

        public ExternalCompanySearchModel(EInvoiceCountryType eInvoiceCountryType)
        {
            EInvoiceCountryType = eInvoiceCountryType;
            StartTracking(tracker);
        }

        public string TaxId { get { return (string)GetValue(TaxIdProperty); } set { SetValue(TaxIdProperty, value); } }
        public bool IsValidTaxId => (bool)GetValue(IsValidTaxIdProperty);
        public bool IsError { get { return (bool)GetValue(IsErrorProperty); } set { SetValue(IsErrorProperty, value); } }
        public string LastProblemTaxId { get { return (string)GetValue(LastProblemTaxIdProperty); } set { SetValue(LastProblemTaxIdProperty, value); } }
        public EInvoiceCountryType EInvoiceCountryType { get; }
    }
}
