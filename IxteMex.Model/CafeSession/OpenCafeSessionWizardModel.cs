/*
 * Holds the state of the wizard that opens a cafe session on one cash register. The constructor
 * fills read-only bindable values once: the register itself, whether it is virtual, whether fiscal
 * cheques are printed before payment, and the register's starting book cash. It then creates a
 * pay-in input pad whose maximum comes from the pay-in type configured for session opening. The
 * read-only values use private property keys, so only this class can change them. The X report
 * markup, the report user and GoBackOnFinish stay writable for callers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.CafeSession
{
    internal sealed class OpenCafeSessionWizardModel : CafeSessionWizardModel, IOpenCafeSessionWizardModel
    {
        /// <summary>
        /// Each read-only property pairs a private key, which is needed to set the value, with the
        /// public DependencyProperty used for reading and binding.
        /// </summary>
        private static readonly DependencyPropertyKey CashRegisterPropertyKey =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.RegisterReadOnly<ICashRegister>(o => o.CashRegister);
        public static readonly DependencyProperty CashRegisterProperty = CashRegisterPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsCashRegisterVirtualPropertyKey =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.RegisterReadOnly<bool>(o => o.IsCashRegisterVirtual);
        public static readonly DependencyProperty IsCashRegisterVirtualProperty = IsCashRegisterVirtualPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsFiscalChequeBeforePaymentPropertyKey =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.RegisterReadOnly<bool>(o => o.IsFiscalChequeBeforePayment);
        public static readonly DependencyProperty IsFiscalChequeBeforePaymentProperty = IsFiscalChequeBeforePaymentPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey StartBookCashPropertyKey =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.RegisterReadOnly<decimal>(o => o.StartBookCash);
        public static readonly DependencyProperty StartBookCashProperty = StartBookCashPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey StepTitlePropertyKey =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.RegisterReadOnly<string>(o => o.StepTitle);
        public static readonly DependencyProperty StepTitleProperty = StepTitlePropertyKey.DependencyProperty;

        public static readonly DependencyProperty XReportMarkupProperty =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.Register<XElement>(o => o.XReportMarkup);

        public static readonly DependencyProperty GoBackOnFinishProperty =
            DependencyPropertyHelper<OpenCafeSessionWizardModel>.Register<bool>(o => o.GoBackOnFinish);

        public OpenCafeSessionWizardModel(ICashRegister cashRegister, ICafeSessionSettings cafeSessionSettings) : base(cafeSessionSettings)
        {
            if (cafeSessionSettings == null)
                throw new ArgumentNullException(nameof(cafeSessionSettings));

            // cashRegister is not null-checked. The property is set first because the lines that
            // follow read it back through the CashRegister getter.
            CashRegister = cashRegister;

            IsCashRegisterVirtual = CashRegister.IsVirtual();
            // True only when the register supports OFD and at least one restaurant section of the
            // current group asks for the fiscal cheque before payment.
            IsFiscalChequeBeforePayment = 
                CashRegister.IsOfdSupported 
                && Services.Config.Group.Current.RestaurantSections.Any(s => s.FiscalChequeBeforePayment);

            StartBookCash = cashRegister.GetStartBookCash();
            // The pad's ceiling comes from GetPayInMaxLimit, using the same settings that were
            // passed to the base constructor.
            PayInNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(GetPayInMaxLimit(cafeSessionSettings), 0, 0, false));
        }

        public IMoneyValueInputModel PayInNumpadState { get; }

        public ICashRegister CashRegister
        {
            get { return (ICashRegister)GetValue(CashRegisterProperty); }
            private set { SetValue(CashRegisterPropertyKey, value); }
        }

        public bool IsCashRegisterVirtual
        {
            get { return (bool)GetValue(IsCashRegisterVirtualProperty); }
            private set { SetValue(IsCashRegisterVirtualPropertyKey, value); }
        }

        public bool IsFiscalChequeBeforePayment
        {
            get { return (bool)GetValue(IsFiscalChequeBeforePaymentProperty); }
            private set { SetValue(IsFiscalChequeBeforePaymentPropertyKey, value); }
        }

        public decimal StartBookCash
        {
            get { return (decimal)GetValue(StartBookCashProperty); }
            private set { SetValue(StartBookCashPropertyKey, value); }
        }

        public string StepTitle
        {
            get { return (string)GetValue(StepTitleProperty); }
        }

        public XElement XReportMarkup
        {
            get { return (XElement)GetValue(XReportMarkupProperty); }
            set { SetValue(XReportMarkupProperty, value); }
        }

        public IUser AuthReportUser { get; set; }

        public bool GoBackOnFinish
        {
            get { return (bool)GetValue(GoBackOnFinishProperty); }
            set { SetValue(GoBackOnFinishProperty, value); }
        }

        /// <summary>
        /// Returns CurrencyHelper.MaxPayInOutSum in every case except a found pay-in type with a
        /// positive limit. No configured type, a type that TryGet does not find, a null limit, or a
        /// limit of 0 or less all give the maximum; a limit of 5000 gives 5000.
        /// </summary>
        private static decimal GetPayInMaxLimit(ICafeSessionSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            if (settings.PayInOnSessionOpenType == null)
                return CurrencyHelper.MaxPayInOutSum;

            var payInOutType = Services.ServerEntities.TryGet<IPayInOutType>(settings.PayInOnSessionOpenType.Id);
            if (payInOutType?.Limit == null)
                return CurrencyHelper.MaxPayInOutSum;

            return payInOutType.Limit.Value > 0
                       ? payInOutType.Limit.Value
                       : CurrencyHelper.MaxPayInOutSum;
        }
    }
}
