/*
 * Lets the user pick a payment type by first pressing one of four group buttons from the control
 * template. A click runs ClickCommand, which sets CurrentPaymentGroup and asks GetFilter for the
 * types enabled in that group. It raises SetCurrentPaymentTypeEvent directly when exactly one type
 * matches, or after the user picks one in a chooser popup when several match. CurrentPaymentGroup
 * is also kept in line with CurrentPaymentTypeAndCurrency through a property-changed callback, and
 * UpdatePaymentButtons hides groups that GetFilter offers nothing for.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;

using IxteMex.Common;
using IxteMex.Common.Extensions;
using IxteMex.Common.Utils;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;

#endregion

namespace IxteMex.Common.Ui.CustomControls {
    [TemplatePart(Name = "btnTypeCash", Type = typeof(Button))]
    [TemplatePart(Name = "btnTypeBankCard", Type = typeof(Button))]
    [TemplatePart(Name = "btnTypeWriteOff", Type = typeof(Button))]
    [TemplatePart(Name = "btnTypeNonCash", Type = typeof(Button))]
    public sealed class PaymentTypesSelector : Control {
        #region Dependency Properties

        /// <summary>
        /// When true, UpdatePaymentButtons collapses buttons whose group has no type in GetFilter's
        /// list; when false every button stays visible.
        /// </summary>
        public static readonly DependencyProperty CollapseDisabledButtonsProperty =
            DependencyPropertyHelper<PaymentTypesSelector>.Register(o => o.CollapseDisabledButtons, false);

        /// <summary>
        /// Every change runs CurrentPaymentTypeChanged, so CurrentPaymentGroup follows the selected
        /// type; the default is null.
        /// </summary>
        public static readonly DependencyProperty CurrentPaymentTypeAndCurrencyProperty =
            DependencyPropertyHelper<PaymentTypesSelector>.Register(o => o.CurrentPaymentTypeAndCurrency, null,
                                              CurrentPaymentTypeChanged);

        public static readonly DependencyProperty CurrentPaymentGroupProperty =
            DependencyPropertyHelper<PaymentTypesSelector>.Register(o => o.CurrentPaymentGroup, (PaymentGroup)null);

        #endregion

        static PaymentTypesSelector() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (PaymentTypesSelector),
                                                     new FrameworkPropertyMetadata(typeof (PaymentTypesSelector)));
        }

        public PaymentTypesSelector() {
            ClickCommand = new MvcFramework.RelayCommand<PaymentGroup>(OnPaymentGroupClick);
        }

        private static void CurrentPaymentTypeChanged(PaymentTypesSelector arg1,
                                                      DpChangedEventArgs<PaymentTypeAndCurrency> arg2) {
            arg1.UpdateCurrentPaymentGroup(arg2.NewValue);
        }

        private void UpdateCurrentPaymentGroup(PaymentTypeAndCurrency newValue) {
            // A null type gives a null group here and falls through to assign null below.
            var externalFiscalPaymentTypeGroup = newValue?.PaymentType.GetExternalFiscalPaymentTypeGroup();
            if (externalFiscalPaymentTypeGroup != null)
            {
                // Card and non-cash external fiscal groups take priority over the type's own
                // PaymentGroup; any other external group, or none, falls back to that
                // PaymentGroup.
                switch (externalFiscalPaymentTypeGroup)
                {
                    case ExternalFiscalPaymentTypeGroup.Card:
                        CurrentPaymentGroup = PaymentGroup.CARD;
                        return;
                    case ExternalFiscalPaymentTypeGroup.NonCash:
                        CurrentPaymentGroup = PaymentGroup.NON_CASH;
                        return;
                }
            }

            CurrentPaymentGroup = newValue?.PaymentType.PaymentGroup;
        }

        /// <summary>
        /// Supplies the full list of selectable types and is called on every button refresh and
        /// every click, so it has to be assigned before the template is applied.
        /// </summary>
        public Func<IEnumerable<PaymentTypeAndCurrency>> GetFilter { get; set; }

        public event EventHandler<EventArgs<PaymentTypeAndCurrency>> SetCurrentPaymentTypeEvent;

        private void OnPaymentGroupClick(PaymentGroup paymentGroup) {
            CurrentPaymentGroup = paymentGroup;

            // Materialised once because the list is both counted and then sorted or read.
            var paymentTypes = GetEnabledPaymentTypes(CurrentPaymentGroup).ToList();

            PaymentTypeAndCurrency selectedType;
            // With no enabled type nothing is raised; with one type it is raised without asking
            // the user; with more the user chooses.
            switch (paymentTypes.Count) {
                case 0:
                    break;
                case 1:
                    var singlePaymentType = paymentTypes.Single();
                    FireSetCurrentPaymentType(singlePaymentType);
                    break;
                default:
                    // Sorts by name, and for equal names puts entries without an additional
                    // currency first, because false orders before true.
                    var filtered = paymentTypes
                        .OrderBy(t => t.PaymentType.Name)
                        .ThenBy(t => t.AdditionalCurrency != null);
                    selectedType = View.ViewManager.ShowChooserPopup(filtered, PaymentPageLocalResources.ChoosePaymentTypeTitle).GetValueOrDefault();
                    // A null result from the chooser raises no event.
                    if (selectedType != null) {
                        FireSetCurrentPaymentType(selectedType);
                    }
                    break;
            }
            // Re-derives the highlighted group from the current type. If no type was raised, for
            // example when the chooser returned nothing or no type was enabled, the group set
            // above is replaced by the group of the type that was already selected.
            UpdateCurrentPaymentGroup(CurrentPaymentTypeAndCurrency);
        }

        private void FireSetCurrentPaymentType(PaymentTypeAndCurrency paymentTypeAndCurrency) {
            SetCurrentPaymentTypeEvent?.Invoke(this, new EventArgs<PaymentTypeAndCurrency>(paymentTypeAndCurrency));
        }

        public void UpdatePaymentButtons() {
            // A button stays visible when collapsing is off or when some filtered type's
            // PaymentGroup equals the button's CommandParameter.
            var enabledPaymentGroups = GetFilter().Select(i => i.PaymentType.PaymentGroup).ToHashSet();
            buttons?.ForEach(b => {
                                b.Visibility = !this.CollapseDisabledButtons ||
                                               enabledPaymentGroups.Contains(b.CommandParameter as PaymentGroup)
                                                   ? Visibility.Visible
                                                   : Visibility.Collapsed;
                            });
        }

        public bool CollapseDisabledButtons {
            get { return (bool) GetValue(CollapseDisabledButtonsProperty); }
            set { SetValue(CollapseDisabledButtonsProperty, value.ToBoxedBool()); }
        }

        public PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency {
            get { return (PaymentTypeAndCurrency) GetValue(CurrentPaymentTypeAndCurrencyProperty); }
            set { SetValue(CurrentPaymentTypeAndCurrencyProperty, value); }
        }

        public PaymentGroup CurrentPaymentGroup {
            get { return (PaymentGroup) GetValue(CurrentPaymentGroupProperty); }
            set { SetValue(CurrentPaymentGroupProperty, value); }
        }

        public RelayCommand<PaymentGroup> ClickCommand { get; }

        /// <summary>
        /// Null until OnApplyTemplate runs, so UpdatePaymentButtons changes nothing before then.
        /// </summary>
        private List<Button> buttons;

        private IEnumerable<PaymentTypeAndCurrency> GetEnabledPaymentTypes(PaymentGroup paymentGroup) {
            // Matches with IsEnabledPaymentType, not PaymentType.PaymentGroup as
            // UpdatePaymentButtons does.
            return GetFilter().Where(paymentType => paymentType.PaymentType.IsEnabledPaymentType(paymentGroup));
        }

        #region Template Children

        public Button btnTypeNonCash;
        public Button btnTypeWriteOff;
        public Button btnTypeBankCard;
        public Button btnTypeCash;

        #endregion

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            btnTypeNonCash = GetTemplateChild("btnTypeNonCash") as Button;
            btnTypeWriteOff = GetTemplateChild("btnTypeWriteOff") as Button;
            btnTypeBankCard = GetTemplateChild("btnTypeBankCard") as Button;
            btnTypeCash = GetTemplateChild("btnTypeCash") as Button;
            buttons = new List<Button> {btnTypeNonCash, btnTypeWriteOff, btnTypeBankCard, btnTypeCash};
            // Runs immediately so visibility reflects GetFilter as soon as the buttons exist.
            UpdatePaymentButtons();
        }
    }
}
