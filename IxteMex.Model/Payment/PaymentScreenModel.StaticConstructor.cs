/*
 * Registers the payment screen model's dependency properties once for the type and wires the
 * computed ones to their inputs. Writable properties come from Register. Read-only ones come from
 * RegisterReadOnly, whose key is kept for setting the value and whose DependencyProperty is
 * exposed for reading and for naming as an input. Object paths are then built from these
 * properties and from members of the payment item, split and group-settings models. One
 * DependenciesTracker chain then pairs each computed key with its Calc method and the properties
 * or paths it reads.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using OrderInfo = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment.OrderInfo;
using IxteMex.Localization;
using Brarovo.Framework;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Payment {
    // ReSharper disable ClassNeverInstantiated.Global
    // ReSharper disable UnusedType.Global
    // ReSharper disable MemberCanBePrivate.Global
    // ReSharper disable FieldCanBeMadeReadOnly.Global
    // ReSharper disable ReturnTypeCanBeEnumerable.Global
    // ReSharper disable VirtualMemberNeverOverridden.Global

    internal sealed partial class PaymentScreenModel : DisposableModelBase<PaymentScreenModel>, IPaymentScreenModel {

        /// <summary>
        /// The order of assignments matters because static fields start as null, so every property
        /// must be registered before a later line reads it. The path block needs
        /// CurrentPaymentItemProperty and CurrentSplitInfoProperty, and the tracker chain reads
        /// most of the ...Property fields; moving either block above the registrations would pass
        /// null fields along. An exception thrown here leaves the type unusable for the rest of the
        /// process, since the runtime then throws TypeInitializationException on every later
        /// access.
        /// </summary>
        static PaymentScreenModel() {

            #region Properties

            // Writable property. Six properties here use Register rather than RegisterReadOnly:
            // this one, OrganizationDetailsInfo, CurrentPaymentItem, CurrentPaymentInfo,
            // IsSplitVat and PaCompanyDetails. None of them is the target of an AddDependency
            // call, so the tracker never computes them.
            IsNeedPrintMemoChequeProperty =
                Register<bool>(o => o.IsNeedPrintMemoCheque);

            OrganizationDetailsInfoProperty =
                Register<OrganizationDetailsInfo>(o => o.OrganizationDetailsInfo);

            // Writable and given a change callback. It is the root of two paths below (the current
            // item's Sum and MainCurrencySum) and a direct input to CurrentPaymentTypeAndCurrency,
            // IsNumpadEnabled and PayInSum. Replacing the current item therefore reaches five
            // computed properties: those three plus CurrentSum and CurrentCurrencySum through the
            // paths.
            CurrentPaymentItemProperty =
                Register<IPaymentItemModel>(
                    o => o.CurrentPaymentItem,
                    CurrentPaymentItemChanged_UpdateCache);

            // Has the same type as CurrentPaymentItem but no callback, and it is not named as an
            // input anywhere in the tracker chain below.
            CurrentPaymentInfoProperty =
                Register<IPaymentItemModel>(
                    o => o.CurrentPaymentInfo);

            // From here on, read-only properties follow one pattern. RegisterReadOnly returns a
            // key kept in the ...PropertyKey field, and the key's DependencyProperty goes in the
            // matching ...Property field. The tracker takes keys as the properties it computes and
            // ...Property fields as inputs, so both fields are needed.
            SubTotalSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.SubTotalSum);
            // SubTotalSum has no tracker entry of its own. Together with DiscountsSum it is the
            // input to AverageDiscountPercent, AverageIncreasePercent, AverageIncreaseSum and
            // AverageDecreaseSum.
            SubTotalSumProperty =
                SubTotalSumPropertyKey.DependencyProperty;

            // DiscountsSum feeds six computed properties: the four average values and both percent
            // label texts. It can also reach HideDecrease and HideIncrease in two more steps,
            // through AverageIncreasePercent and IsAverageIncrease.
            DiscountsSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.DiscountsSum);
            DiscountsSumProperty =
                DiscountsSumPropertyKey.DependencyProperty;

            // TotalSum has a change callback and no tracker entry, yet it is the most widely used
            // input. RemainingSum, ChangeSum, CardPaymentsValid, CanPayAuth and
            // CustomerDisplayData read it, and so do the three button-visibility entries,
            // IsPaymentEnabled and IsPrintFiscalChequeBeforePaymentButtonEnabled.
            TotalSumPropertyKey =
                RegisterReadOnly<decimal>(
                    o => o.TotalSum,
                    TotalSumChanged_UpdateCache);
            TotalSumProperty =
                TotalSumPropertyKey.DependencyProperty;

            // Read-only and not computed by the tracker; it is also not named as an input to any
            // entry below.
            TotalSumNdsPropertyKey =
                RegisterReadOnly<decimal>(o => o.TotalSumNds);
            TotalSumNdsProperty =
                TotalSumNdsPropertyKey.DependencyProperty;

            // The using alias at the top of the file decides which OrderInfo type this property
            // holds. The property has a change callback and is the only non-path input to both
            // GetItemsWithConflict and CalcCanPrepay.
            OrderInfoPropertyKey =
                RegisterReadOnly<OrderInfo>(
                    o => o.OrderInfo,
                    OrderInfoChanged_UpdateCache);
            OrderInfoProperty =
                OrderInfoPropertyKey.DependencyProperty;

            // OtherOrdersSum is an input to TotalRemainingSum, TotalChangeSum and
            // CustomerDisplayData. It brings amounts beyond this order's own remaining and change
            // sums into those totals.
            OtherOrdersSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.OtherOrdersSum);
            OtherOrdersSumProperty =
                OtherOrdersSumPropertyKey.DependencyProperty;

            // IsFiscalizedBeforePayment and IsChequeSendVisible (next) have no tracker entry and
            // are not read by any entry below.
            IsFiscalizedBeforePaymentPropertyKey =
                RegisterReadOnly<bool>(o => o.IsFiscalizedBeforePayment);
            IsFiscalizedBeforePaymentProperty =
                IsFiscalizedBeforePaymentPropertyKey.DependencyProperty;

            IsChequeSendVisiblePropertyKey =
                RegisterReadOnly<bool>(o => o.IsChequeSendVisible);
            IsChequeSendVisibleProperty =
                IsChequeSendVisiblePropertyKey.DependencyProperty;

            // Not computed here. It is an input to IsPrintFiscalChequeBeforePaymentButtonVisible,
            // IsPaymentButtonVisible and IsPrintFiscalChequeBeforePaymentButtonEnabled, so
            // changing it updates all three button states together.
            NeedPrintFiscalChequeBeforePaymentPropertyKey =
                RegisterReadOnly<bool>(o => o.NeedPrintFiscalChequeBeforePayment);
            NeedPrintFiscalChequeBeforePaymentProperty =
                NeedPrintFiscalChequeBeforePaymentPropertyKey.DependencyProperty;

            // CanPrintCheque feeds CanPayAuth, IsPaymentEnabled,
            // IsPrintFiscalChequeBeforePaymentButtonEnabled and IsGuestPaymentEnabled.
            // CanRepeatCheque (next) feeds only CanPayAuth.
            CanPrintChequePropertyKey =
                RegisterReadOnly<bool>(o => o.CanPrintCheque);
            CanPrintChequeProperty =
                CanPrintChequePropertyKey.DependencyProperty;

            CanRepeatChequePropertyKey =
                RegisterReadOnly<bool>(o => o.CanRepeatCheque);
            CanRepeatChequeProperty =
                CanRepeatChequePropertyKey.DependencyProperty;

            // CanGoToOrderEdit and CanEditPaymentItems (next) are read-only but have no tracker
            // entry and are not used as inputs.
            CanGoToOrderEditPropertyKey =
                RegisterReadOnly<bool>(o => o.CanGoToOrderEdit);
            CanGoToOrderEditProperty =
                CanGoToOrderEditPropertyKey.DependencyProperty;

            CanEditPaymentItemsPropertyKey =
                RegisterReadOnly<bool>(o => o.CanEditPaymentItems);
            CanEditPaymentItemsProperty =
                CanEditPaymentItemsPropertyKey.DependencyProperty;

            // Unlike its neighbours, this registration passes false, a value of the property's own
            // type, as the extra argument rather than a change callback. CalcCanPrepay later
            // computes the value from OrderInfo and from the group setting reached through
            // pathToGroupFiscalizeOnMainInsteadSetting.
            CanPrepayPropertyKey =
                RegisterReadOnly<bool>(o => o.CanPrepay, false);
            CanPrepayProperty =
                CanPrepayPropertyKey.DependencyProperty;

            // This is a two-step chain: CalcIsAverageIncrease reads only AverageIncreasePercent,
            // which is itself computed from DiscountsSum and SubTotalSum. IsAverageIncrease then
            // feeds HideDecrease and HideIncrease.
            IsAverageIncreasePropertyKey =
                RegisterReadOnly<bool>(o => o.IsAverageIncrease);
            IsAverageIncreaseProperty =
                IsAverageIncreasePropertyKey.DependencyProperty;

            // CalcIsPaymentEnabled has nine inputs: CanPrintCheque, CurrentSplitInfo,
            // CurrentResultSum, TotalSum, PrepaySum, ItemsWithOpenPriceConflict, each payment's
            // Sum and Kind, and PaymentsWithoutChangeSum. An open-price conflict on the order, a
            // new payment or a guest switch all reach it.
            IsPaymentEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsPaymentEnabled);
            IsPaymentEnabledProperty =
                IsPaymentEnabledPropertyKey.DependencyProperty;

            // Reads CurrentSplitInfo, NeedPrintFiscalChequeBeforePayment, CurrentResultSum,
            // TotalSum and PrepaySum, the same inputs as
            // IsPrintFiscalChequeBeforePaymentButtonVisible. IsSplitPayButtonVisible (next) uses
            // the same list without NeedPrintFiscalChequeBeforePayment.
            IsPaymentButtonVisiblePropertyKey =
                RegisterReadOnly<bool>(o => o.IsPaymentButtonVisible);
            IsPaymentButtonVisibleProperty =
                IsPaymentButtonVisiblePropertyKey.DependencyProperty;

            IsSplitPayButtonVisiblePropertyKey =
                RegisterReadOnly<bool>(o => o.IsSplitPayButtonVisible);
            IsSplitPayButtonVisibleProperty =
                IsSplitPayButtonVisiblePropertyKey.DependencyProperty;

            // Its input list is the longest in the chain: all nine of IsPaymentEnabled's inputs
            // plus NeedPrintFiscalChequeBeforePayment.
            IsPrintFiscalChequeBeforePaymentButtonEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsPrintFiscalChequeBeforePaymentButtonEnabled);
            IsPrintFiscalChequeBeforePaymentButtonEnabledProperty =
                IsPrintFiscalChequeBeforePaymentButtonEnabledPropertyKey.DependencyProperty;

            IsPrintFiscalChequeBeforePaymentButtonVisiblePropertyKey =
                RegisterReadOnly<bool>(o => o.IsPrintFiscalChequeBeforePaymentButtonVisible);
            IsPrintFiscalChequeBeforePaymentButtonVisibleProperty =
                IsPrintFiscalChequeBeforePaymentButtonVisiblePropertyKey.DependencyProperty;

            // Reads CanPrintCheque, the selected guest's processed flag, total and prepay sums,
            // PaymentsWithoutChangeSum, CurrentResultSum, the payment kinds and the merged split
            // path.
            IsGuestPaymentEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsGuestPaymentEnabled);
            IsGuestPaymentEnabledProperty =
                IsGuestPaymentEnabledPropertyKey.DependencyProperty;

            // Depends only on IsNumpadEnabled. A change to CurrentPaymentItem or to any payment
            // Kind therefore reaches it in two steps.
            IsExactSumButtonEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsExactSumButtonEnabled);
            IsExactSumButtonEnabledProperty =
                IsExactSumButtonEnabledPropertyKey.DependencyProperty;

            // IsChange is computed from TotalRemainingSum alone. It then feeds both PayInSum and
            // PayInAdditionalCurrenciesSums, the two string properties.
            IsChangePropertyKey =
                RegisterReadOnly<bool>(o => o.IsChange);
            IsChangeProperty =
                IsChangePropertyKey.DependencyProperty;

            // Computed by CalcIsNumpadEnabled from the current payment item and the Kind of every
            // payment item.
            IsNumpadEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsNumpadEnabled);
            IsNumpadEnabledProperty =
                IsNumpadEnabledPropertyKey.DependencyProperty;

            // AverageDiscountPercent and AverageIncreasePercent (next) have identical inputs,
            // DiscountsSum and SubTotalSum, but use separate Calc methods.
            AverageDiscountPercentPropertyKey =
                RegisterReadOnly<decimal>(o => o.AverageDiscountPercent);
            AverageDiscountPercentProperty =
                AverageDiscountPercentPropertyKey.DependencyProperty;

            AverageIncreasePercentPropertyKey =
                RegisterReadOnly<decimal>(o => o.AverageIncreasePercent);
            AverageIncreasePercentProperty =
                AverageIncreasePercentPropertyKey.DependencyProperty;

            // Computed by CalcTotalPayInSum (the method name differs from the property's) from
            // payment sums, kinds and the merged split path.
            TotalPayInPropertyKey =
                RegisterReadOnly<decimal>(o => o.TotalPayIn);
            TotalPayInProperty =
                TotalPayInPropertyKey.DependencyProperty;

            // PrepaySum reads payment sums and kinds. It is then an input to ChangeSum, the three
            // button-visibility entries, IsPaymentEnabled,
            // IsPrintFiscalChequeBeforePaymentButtonEnabled and IsEditDiscountEnabled.
            PrepaySumPropertyKey =
                RegisterReadOnly<decimal>(o => o.PrepaySum);
            PrepaySumProperty =
                PrepaySumPropertyKey.DependencyProperty;

            // String property built by CalcPayInSum from IsChange, TotalChangeSum,
            // TotalRemainingSum and CurrentPaymentItem. It sits at the end of the chain traced at
            // the tracker below.
            PayInSumPropertyKey =
                RegisterReadOnly<string>(o => o.PayInSum);
            PayInSumProperty =
                PayInSumPropertyKey.DependencyProperty;

            // Also a string. It reads IsChange, TotalChangeSum, the payment kinds and the merged
            // split path, so a guest switch alone can change it.
            PayInAdditionalCurrenciesSumsPropertyKey =
                RegisterReadOnly<string>(o => o.PayInAdditionalCurrenciesSums);
            PayInAdditionalCurrenciesSumsProperty =
                PayInAdditionalCurrenciesSumsPropertyKey.DependencyProperty;

            CurrentPaymentTypeAndCurrencyPropertyKey =
                RegisterReadOnly<PaymentTypeAndCurrency>(o => o.CurrentPaymentTypeAndCurrency);
            CurrentPaymentTypeAndCurrencyProperty =
                CurrentPaymentTypeAndCurrencyPropertyKey.DependencyProperty;

            // CashlessSum and CashSum (next) read the same two paths, each payment's Sum and Kind.
            // CardSum and CardSumWithoutDonations further down use the same pair.
            CashlessSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.CashlessSum);
            CashlessSumProperty =
                CashlessSumPropertyKey.DependencyProperty;

            CashSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.CashSum);
            CashSumProperty =
                CashSumPropertyKey.DependencyProperty;

            // CanPayAuth reads CanPrintCheque, CanRepeatCheque, TotalSum, PaymentsWithoutChangeSum
            // and CurrentResultSum. It has no direct path input, so payment edits reach it through
            // those sums.
            CanPayAuthPropertyKey =
                RegisterReadOnly<bool>(o => o.CanPayAuth);
            CanPayAuthProperty =
                CanPayAuthPropertyKey.DependencyProperty;

            // PaymentsWithChangeSum and PaymentsWithoutChangeSum (next) add pathToSplitCount to
            // the sum and kind paths. They can therefore change when the split model or selected
            // guest changes, even with no payment edited.
            PaymentsWithChangeSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.PaymentsWithChangeSum);
            PaymentsWithChangeSumProperty =
                PaymentsWithChangeSumPropertyKey.DependencyProperty;

            PaymentsWithoutChangeSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.PaymentsWithoutChangeSum);
            PaymentsWithoutChangeSumProperty =
                PaymentsWithoutChangeSumPropertyKey.DependencyProperty;

            // CurrentResultSum reads payment sums and kinds, the PaymentItems collection itself,
            // CurrentSplitInfo and PathToSelectedItem. It is a hub: RemainingSum, CanPayAuth,
            // CustomerDisplayData and every button and enabled entry read it.
            CurrentResultSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.CurrentResultSum);
            CurrentResultSumProperty =
                CurrentResultSumPropertyKey.DependencyProperty;

            // Reads only the payment-kind path.
            HasPaymentsPropertyKey =
                RegisterReadOnly<bool>(o => o.HasPayments);
            HasPaymentsProperty =
                HasPaymentsPropertyKey.DependencyProperty;

            // Computed from TotalSum, CurrentResultSum, CurrentSplitInfo, the selected guest's
            // total and prepay sums and the selected item's IsProcessed. TotalRemainingSum adds
            // OtherOrdersSum to this input.
            RemainingSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.RemainingSum);
            RemainingSumProperty =
                RemainingSumPropertyKey.DependencyProperty;

            TotalRemainingSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.TotalRemainingSum);
            TotalRemainingSumProperty =
                TotalRemainingSumPropertyKey.DependencyProperty;

            // ChangeSum reads PaymentsWithChangeSum, PrepaySum, PaymentsWithoutChangeSum,
            // TotalSum, CurrentSplitInfo and the selected guest's prepay and total sums.
            // TotalChangeSum (below) combines it with OtherOrdersSum.
            ChangeSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.ChangeSum);
            ChangeSumProperty =
                ChangeSumPropertyKey.DependencyProperty;

            TotalChangeSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.TotalChangeSum);
            TotalChangeSumProperty =
                TotalChangeSumPropertyKey.DependencyProperty;

            CardSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.CardSum);
            CardSumProperty =
                CardSumPropertyKey.DependencyProperty;

            CardSumWithoutDonationsPropertyKey =
                RegisterReadOnly<decimal>(o => o.CardSumWithoutDonations);
            CardSumWithoutDonationsProperty =
                CardSumWithoutDonationsPropertyKey.DependencyProperty;

            // CardPaymentsValid reads TotalSum and CardSumWithoutDonations, plus the sum and kind
            // paths directly, so both a derived sum and raw payment edits reach it.
            CardPaymentsValidPropertyKey =
                RegisterReadOnly<bool>(o => o.CardPaymentsValid);
            CardPaymentsValidProperty =
                CardPaymentsValidPropertyKey.DependencyProperty;

            // Has a change callback. It is computed from TotalSum, OtherOrdersSum and
            // CurrentResultSum.
            CustomerDisplayDataPropertyKey =
                RegisterReadOnly<CustomerDisplayData>(
                    o => o.CustomerDisplayData,
                    CustomerDisplayDataChanged_UpdateCache);
            CustomerDisplayDataProperty =
                CustomerDisplayDataPropertyKey.DependencyProperty;

            // CurrentSum follows only the current item's Sum. CurrentCurrencySum (next) also
            // follows MainCurrencySum and carries a change callback.
            CurrentSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.CurrentSum);
            CurrentSumProperty =
                CurrentSumPropertyKey.DependencyProperty;

            CurrentCurrencySumPropertyKey =
                RegisterReadOnly<decimal>(
                    o => o.CurrentCurrencySum,
                    CurrentCurrencySumChanged_UpdateCache);
            CurrentCurrencySumProperty =
                CurrentCurrencySumPropertyKey.DependencyProperty;

            // AreTaxesIncluded is not computed here. It is an input to HideDecrease and
            // HideIncrease along with CurrentSplitInfo and IsAverageIncrease.
            AreTaxesIncludedPropertyKey =
                RegisterReadOnly<bool>(o => o.AreTaxesIncluded);
            AreTaxesIncludedProperty =
                AreTaxesIncludedPropertyKey.DependencyProperty;

            HideDecreasePropertyKey =
                RegisterReadOnly<bool>(o => o.HideDecrease);
            HideDecreaseProperty =
                HideDecreasePropertyKey.DependencyProperty;

            HideIncreasePropertyKey =
                RegisterReadOnly<bool>(o => o.HideIncrease);
            HideIncreaseProperty =
                HideIncreasePropertyKey.DependencyProperty;

            // Read-only with no tracker entry, and not used as an input.
            IsPrepayVisiblePropertyKey =
                RegisterReadOnly<bool>(o => o.IsPrepayVisible);
            IsPrepayVisibleProperty =
                IsPrepayVisiblePropertyKey.DependencyProperty;

            // Has a change callback. It is the root of PathToSelectedItem and the split-items path
            // and is named directly in many entries, so replacing the split model touches most
            // guest-related properties at once.
            CurrentSplitInfoPropertyKey =
                RegisterReadOnly<ISplitPaymentsBetweenGuestsModel>(
                    o => o.CurrentSplitInfo,
                    CurrentSplitInfoChanged_UpdateCache);
            CurrentSplitInfoProperty =
                CurrentSplitInfoPropertyKey.DependencyProperty;

            IsPaymentSplitEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsPaymentSplitEnabled);
            IsPaymentSplitEnabledProperty =
                IsPaymentSplitEnabledPropertyKey.DependencyProperty;

            IsBillPropertyKey =
                RegisterReadOnly<bool>(o => o.IsBill);
            IsBillProperty =
                IsBillPropertyKey.DependencyProperty;

            // Computed only from CurrentSplitInfo itself, not from anything inside it.
            PaymentSplitModePropertyKey =
                RegisterReadOnly<PaymentSplitMode>(o => o.PaymentSplitMode);
            PaymentSplitModeProperty =
                PaymentSplitModePropertyKey.DependencyProperty;

            // SelectedGuestPrepaySum reads payment sums, kinds and the merged split path.
            // SelectedGuestTotalSum (next) reads CurrentSplitInfo and the selected item's Sum.
            SelectedGuestPrepaySumPropertyKey =
                RegisterReadOnly<decimal>(o => o.SelectedGuestPrepaySum);
            SelectedGuestPrepaySumProperty =
                SelectedGuestPrepaySumPropertyKey.DependencyProperty;

            SelectedGuestTotalSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.SelectedGuestTotalSum);
            SelectedGuestTotalSumProperty =
                SelectedGuestTotalSumPropertyKey.DependencyProperty;

            // Reads CurrentSplitInfo and the selected item's IsProcessed. OneUnprocessedGuestLeft
            // (next) also follows IsProcessed on every split item.
            IsSelectedGuestProcessedPropertyKey =
                RegisterReadOnly<bool>(o => o.IsSelectedGuestProcessed);
            IsSelectedGuestProcessedProperty =
                IsSelectedGuestProcessedPropertyKey.DependencyProperty;

            OneUnprocessedGuestLeftPropertyKey =
                RegisterReadOnly<bool>(o => o.OneUnprocessedGuestLeft);
            OneUnprocessedGuestLeftProperty =
                OneUnprocessedGuestLeftPropertyKey.DependencyProperty;

            // String computed by CalcSelectedGuestName from CurrentSplitInfo and
            // PathToSelectedItem.
            SelectedGuestNamePropertyKey =
                RegisterReadOnly<string>(o => o.SelectedGuestName);
            SelectedGuestNameProperty =
                SelectedGuestNamePropertyKey.DependencyProperty;

            // Reads the selected item's IsProcessed and the PaymentItems collection path.
            AllowChangeOrganizationDetailsPropertyKey =
                RegisterReadOnly<bool>(o => o.AllowChangeOrganizationDetails);
            AllowChangeOrganizationDetailsProperty =
                AllowChangeOrganizationDetailsPropertyKey.DependencyProperty;

            // Reads CurrentSplitInfo and CanEdit on each split item.
            IsSplitDishesByGuestsEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsSplitDishesByGuestsEnabled);
            IsSplitDishesByGuestsEnabledProperty =
                IsSplitDishesByGuestsEnabledPropertyKey.DependencyProperty;

            // Has the same inputs as IsGuestPaymentEnabled except that PrepaySum and
            // CurrentSplitInfo replace CanPrintCheque.
            IsEditDiscountEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsEditDiscountEnabled);
            IsEditDiscountEnabledProperty =
                IsEditDiscountEnabledPropertyKey.DependencyProperty;

            // IsSplitVat and PaCompanyDetails (next) are the last two writable properties; neither
            // has a callback nor a tracker role.
            IsSplitVatProperty =
                Register<bool>(o => o.IsSplitVat);

            PaCompanyDetailsProperty =
                Register<PaCompanyDetails>(o => o.PaCompanyDetails);

            // Both label texts are computed from DiscountsSum alone, not from SubTotalSum.
            DecreasePercentsLabelTextPropertyKey =
                RegisterReadOnly<string>(o => o.DecreasePercentsLabelText);
            DecreasePercentsLabelTextProperty =
                DecreasePercentsLabelTextPropertyKey.DependencyProperty;

            IncreasePercentsLabelTextPropertyKey =
                RegisterReadOnly<string>(o => o.IncreasePercentsLabelText);
            IncreasePercentsLabelTextProperty =
                IncreasePercentsLabelTextPropertyKey.DependencyProperty;

            // AverageIncreaseSum uses CalcAverageIncreaseSum, while AverageDecreaseSum (next) uses
            // CalcAverageDiscountSum. The Calc name does not always match the property name, so
            // search by key when changing one.
            AverageIncreaseSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.AverageIncreaseSum);
            AverageIncreaseSumProperty =
                AverageIncreaseSumPropertyKey.DependencyProperty;

            AverageDecreaseSumPropertyKey =
                RegisterReadOnly<decimal>(o => o.AverageDecreaseSum);
            AverageDecreaseSumProperty =
                AverageDecreaseSumPropertyKey.DependencyProperty;

            // Nullable Guid, read-only and not computed or read by the tracker.
            SplitPaymentParentOrderIdPropertyKey =
                RegisterReadOnly<Guid?>(o => o.SplitPaymentParentOrderId);
            SplitPaymentParentOrderIdProperty =
                SplitPaymentParentOrderIdPropertyKey.DependencyProperty;

            // Computed from IsSelectedGuestProcessed and CurrentSplitInfo.
            IsPaymentsAddingEnabledPropertyKey =
                RegisterReadOnly<bool>(o => o.IsPaymentsAddingEnabled);
            IsPaymentsAddingEnabledProperty =
                IsPaymentsAddingEnabledPropertyKey.DependencyProperty;

            // The extra argument is an empty array of the property's type rather than a callback,
            // so the value supplied is an empty collection instead of null. GetItemsWithConflict
            // later computes it from OrderInfo.
            ItemsWithOpenPriceConflictPropertyKey =
                RegisterReadOnly<IReadOnlyCollection<IOrderItemInfoBase>>(
                    o => o.ItemsWithOpenPriceConflict,
                    Array.Empty<IOrderItemInfoBase>());
            ItemsWithOpenPriceConflictProperty =
                ItemsWithOpenPriceConflictPropertyKey.DependencyProperty;

            // Unlike the locals below, this path is stored in a field, so it outlives the
            // constructor and can be used by other members of the class. It runs from
            // CurrentSplitInfo to that model's SelectedItem.
            PathToSelectedItem = ObjectPath.CreatePath(CurrentSplitInfoProperty)
                                           .Combine(SplitPaymentsBetweenGuestsModel.SelectedItemProperty);
            // Root path to the PaymentItems collection. The sum and kind paths extend it with
            // SumProperty from PaymentItemBaseModel and KindProperty from PaymentItemModel.
            var pathToPaymentItems = ObjectPath.Create<PaymentScreenModel>(p => p.PaymentItems);
            var pathToPaymentsSum = pathToPaymentItems.Combine(PaymentItemBaseModel.SumProperty);
            var pathToPaymentKind = pathToPaymentItems.Combine(PaymentItemModel.KindProperty);
            // These two paths start at CurrentPaymentItem rather than at the collection, so they
            // follow only the item currently selected.
            var pathToCurrentPaymentSum = ObjectPath.CreatePath(CurrentPaymentItemProperty)
                                                    .Combine(PaymentItemBaseModel.SumProperty);
            var pathToCurrentMainCurrencySum = ObjectPath.CreatePath(CurrentPaymentItemProperty)
                                                         .Combine(PaymentItemModel.MainCurrencySumProperty);
            // The next three paths extend PathToSelectedItem with the selected split item's
            // IsProcessed and Sum members from SplitInfoBase.
            var pathToSelectedItemProcessed = PathToSelectedItem.Combine(SplitInfoBase.IsProcessedProperty);
            var pathToSelectedItemSum = PathToSelectedItem.Combine(SplitInfoBase.SumProperty);
            var pathToSelectedItemIsProcessed = PathToSelectedItem.Combine(SplitInfoBase.IsProcessedProperty);
            // Path to the split model's Items collection, typed through the generic Combine. The
            // next two lines reach IsProcessed and CanEdit on its elements.
            var pathToSplitItemsCollection =
                ObjectPath.CreatePath(CurrentSplitInfoProperty).Combine<SplitPaymentsBetweenGuestsModel>(p => p.Items);
            var pathToNItemIsProcessed = pathToSplitItemsCollection.Combine(SplitInfoBase.IsProcessedProperty);
            var pathToNItemCanEdit = pathToSplitItemsCollection.Combine(SplitInfoBase.CanEditProperty);
            // Merge folds three sources into one input: the PaymentItems path, the
            // CurrentSplitInfo property and the selected-item path. Seven tracker entries name it,
            // so any one of those changes reaches them all.
            var pathToSplitCount =
                ObjectPath.Merge(pathToPaymentItems, CurrentSplitInfoProperty, PathToSelectedItem);
            // The null-forgiving operator on ModelFactory only silences nullable analysis and adds
            // no runtime check. The path leads to FiscalizeOnMainTerminalInsteadProperty on
            // GroupSettingsModel and is used only by CanPrepay.
            var pathToGroupFiscalizeOnMainInsteadSetting =
                ObjectPath.Create<PaymentScreenModel>(_ => ModelFactory!.GroupSettings)
                          .Combine(GroupSettingsModel.FiscalizeOnMainTerminalInsteadProperty);

            // Each AddDependency call names a read-only key, the method that computes it, and the
            // properties or paths it reads. Entries chain through one another: a payment's Sum
            // feeds CurrentResultSum, which feeds RemainingSum, then TotalRemainingSum, then
            // IsChange, and finally PayInSum. The chain order does not follow this data order,
            // since IsAverageIncrease is added before the AverageIncreasePercent entry it reads. A
            // new computed property needs a RegisterReadOnly key above and an entry here listing
            // every input its Calc method reads.
            Tracker = new DependenciesTracker<PaymentScreenModel>()

                // depends on AverageIncreasePercentProperty
                .AddDependency(
                    IsAverageIncreasePropertyKey,
                    CalcIsAverageIncrease,
                    AverageIncreasePercentProperty)

                .AddDependency(
                    PrepaySumPropertyKey,
                    CalcPrepaySum,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                // depends on PaymentItems collection and its items
                .AddDependency(
                    CashlessSumPropertyKey,
                    CalcCashlessSum,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                .AddDependency(
                    CashSumPropertyKey,
                    CalcCashSum,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                .AddDependency(
                    PaymentsWithChangeSumPropertyKey,
                    CalcPaymentsWithChangeSum,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    pathToSplitCount)

                .AddDependency(
                    PaymentsWithoutChangeSumPropertyKey,
                    CalcPaymentsWithoutChangeSum,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    pathToSplitCount)

                .AddDependency(
                    HasPaymentsPropertyKey,
                    CalcHasPayments,
                    pathToPaymentKind)

                .AddDependency(
                    CurrentResultSumPropertyKey,
                    CalcCurrentResultSum,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    pathToPaymentItems,
                    CurrentSplitInfoProperty,
                    PathToSelectedItem)

                .AddDependency(
                    RemainingSumPropertyKey,
                    CalcRemainingSum,
                    TotalSumProperty,
                    CurrentResultSumProperty,
                    CurrentSplitInfoProperty,
                    SelectedGuestTotalSumProperty,
                    SelectedGuestPrepaySumProperty,
                    pathToSelectedItemProcessed
                )

                .AddDependency(
                    ChangeSumPropertyKey,
                    CalcChangeSum,
                    PaymentsWithChangeSumProperty,
                    PrepaySumProperty,
                    PaymentsWithoutChangeSumProperty,
                    TotalSumProperty,
                    CurrentSplitInfoProperty,
                    SelectedGuestPrepaySumProperty,
                    SelectedGuestTotalSumProperty)

                .AddDependency(
                    CardSumPropertyKey,
                    CalcCardSum,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                .AddDependency(
                    CardSumWithoutDonationsPropertyKey,
                    CalcCardSumWithoutDonations,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                .AddDependency(
                    CardPaymentsValidPropertyKey,
                    CalcCardPaymentsValid,
                    TotalSumProperty,
                    CardSumWithoutDonationsProperty,
                    pathToPaymentsSum,
                    pathToPaymentKind)

                .AddDependency(
                    CanPayAuthPropertyKey,
                    CalcCanPayAuth,
                    CanPrintChequeProperty,
                    CanRepeatChequeProperty,
                    TotalSumProperty,
                    PaymentsWithoutChangeSumProperty,
                    CurrentResultSumProperty)

                .AddDependency(
                    CurrentPaymentTypeAndCurrencyPropertyKey,
                    CalcCurrentPaymentTypeAndCurrency,
                    CurrentPaymentItemProperty)

                .AddDependency(
                    IsNumpadEnabledPropertyKey,
                    CalcIsNumpadEnabled,
                    CurrentPaymentItemProperty,
                    pathToPaymentKind)

                .AddDependency(
                    IsExactSumButtonEnabledPropertyKey,
                    CalcIsExactSumButtonEnabled,
                    IsNumpadEnabledProperty)

                .AddDependency(
                    TotalRemainingSumPropertyKey,
                    CalcTotalRemainingSum,
                    RemainingSumProperty,
                    OtherOrdersSumProperty)

                .AddDependency(
                    IsChangePropertyKey,
                    CalcIsChange,
                    TotalRemainingSumProperty)

                .AddDependency(
                    TotalChangeSumPropertyKey,
                    CalcTotalChangeSum,
                    ChangeSumProperty,
                    OtherOrdersSumProperty)

                .AddDependency(
                    PayInSumPropertyKey,
                    CalcPayInSum,
                    IsChangeProperty,
                    TotalChangeSumProperty,
                    TotalRemainingSumProperty,
                    CurrentPaymentItemProperty)

                .AddDependency(
                    PayInAdditionalCurrenciesSumsPropertyKey,
                    CalcPayInAdditionalCurrenciesSums,
                    IsChangeProperty,
                    TotalChangeSumProperty,
                    pathToPaymentKind,
                    pathToSplitCount)

                .AddDependency(
                    TotalPayInPropertyKey,
                    CalcTotalPayInSum,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    pathToSplitCount)

                .AddDependency(
                    AverageDiscountPercentPropertyKey,
                    CalcAverageDiscountPercent,
                    DiscountsSumProperty,
                    SubTotalSumProperty)

                .AddDependency(
                    AverageIncreasePercentPropertyKey,
                    CalcAverageIncreasePercent,
                    DiscountsSumProperty,
                    SubTotalSumProperty)

                .AddDependency(
                    AverageIncreaseSumPropertyKey,
                    CalcAverageIncreaseSum,
                    DiscountsSumProperty,
                    SubTotalSumProperty)

                .AddDependency(
                    AverageDecreaseSumPropertyKey,
                    CalcAverageDiscountSum,
                    DiscountsSumProperty,
                    SubTotalSumProperty)

                .AddDependency(
                    CurrentSumPropertyKey,
                    CalcCurrentSum,
                    pathToCurrentPaymentSum)

                .AddDependency(
                    CurrentCurrencySumPropertyKey,
                    CalcCurrentCurrencySum,
                    pathToCurrentPaymentSum,
                    pathToCurrentMainCurrencySum)

                .AddDependency(
                    CustomerDisplayDataPropertyKey,
                    CalcCustomerDisplayData,
                    TotalSumProperty,
                    OtherOrdersSumProperty,
                    CurrentResultSumProperty)

                .AddDependency(
                    IsPrintFiscalChequeBeforePaymentButtonVisiblePropertyKey,
                    CalcIsPrintFiscalChequeBeforePaymentButtonVisible,
                    CurrentSplitInfoProperty,
                    NeedPrintFiscalChequeBeforePaymentProperty,
                    CurrentResultSumProperty,
                    TotalSumProperty,
                    PrepaySumProperty)

                .AddDependency(
                    IsSplitPayButtonVisiblePropertyKey,
                    CalcIsSplitPayButtonVisible,
                    CurrentSplitInfoProperty,
                    CurrentResultSumProperty,
                    TotalSumProperty,
                    PrepaySumProperty)

                .AddDependency(
                    IsPaymentButtonVisiblePropertyKey,
                    CalcIsPaymentButtonVisible,
                    CurrentSplitInfoProperty,
                    NeedPrintFiscalChequeBeforePaymentProperty,
                    CurrentResultSumProperty,
                    TotalSumProperty,
                    PrepaySumProperty)

                .AddDependency(
                    IsPaymentEnabledPropertyKey,
                    CalcIsPaymentEnabled,
                    CanPrintChequeProperty,
                    CurrentSplitInfoProperty,
                    CurrentResultSumProperty,
                    TotalSumProperty,
                    PrepaySumProperty,
                    ItemsWithOpenPriceConflictProperty,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    PaymentsWithoutChangeSumProperty)

                .AddDependency(
                    IsPrintFiscalChequeBeforePaymentButtonEnabledPropertyKey,
                    CalcIsPrintFiscalChequeBeforePaymentEnabled,
                    CanPrintChequeProperty,
                    CurrentSplitInfoProperty,
                    CurrentResultSumProperty,
                    TotalSumProperty,
                    PrepaySumProperty,
                    ItemsWithOpenPriceConflictProperty,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    PaymentsWithoutChangeSumProperty,
                    NeedPrintFiscalChequeBeforePaymentProperty)

                .AddDependency(
                    IsGuestPaymentEnabledPropertyKey,
                    CalcIsGuestPaymentEnabled,
                    CanPrintChequeProperty,
                    IsSelectedGuestProcessedProperty,
                    SelectedGuestTotalSumProperty,
                    SelectedGuestPrepaySumProperty,
                    PaymentsWithoutChangeSumProperty,
                    CurrentResultSumProperty,
                    pathToPaymentKind,
                    pathToSplitCount
                )

                .AddDependency(
                    SelectedGuestPrepaySumPropertyKey,
                    CalcSelectedGuestPrepaySum,
                    pathToPaymentsSum,
                    pathToPaymentKind,
                    pathToSplitCount)

                .AddDependency(
                    SelectedGuestTotalSumPropertyKey,
                    CalcSelectedGuestTotalSum,
                    CurrentSplitInfoProperty,
                    pathToSelectedItemSum)

                .AddDependency(
                    IsSelectedGuestProcessedPropertyKey,
                    CalcIsSelectedGuestProcessed,
                    CurrentSplitInfoProperty,
                    pathToSelectedItemIsProcessed)

                .AddDependency(
                    OneUnprocessedGuestLeftPropertyKey,
                    CalcOneUnprocessedGuestLeft,
                    CurrentSplitInfoProperty,
                    pathToSelectedItemIsProcessed,
                    pathToNItemIsProcessed)


                .AddDependency(
                    DecreasePercentsLabelTextPropertyKey,
                    CalcDecreasePercentsText,
                    DiscountsSumProperty)

                .AddDependency(
                    IncreasePercentsLabelTextPropertyKey,
                    CalcIncreasePercentsText,
                    DiscountsSumProperty)

                .AddDependency(
                    SelectedGuestNamePropertyKey,
                    CalcSelectedGuestName,
                    CurrentSplitInfoProperty,
                    PathToSelectedItem)

                .AddDependency(
                    PaymentSplitModePropertyKey,
                    CalcPaymentSplitMode,
                    CurrentSplitInfoProperty)

                .AddDependency(
                    AllowChangeOrganizationDetailsPropertyKey,
                    CalcAllowChangeOrganizationDetails,
                    pathToSelectedItemProcessed,
                    pathToPaymentItems)

                .AddDependency(
                    IsEditDiscountEnabledPropertyKey,
                    CalcIsEditDiscountEnabled,
                    CurrentSplitInfoProperty,
                    PrepaySumProperty,
                    IsSelectedGuestProcessedProperty,
                    SelectedGuestTotalSumProperty,
                    SelectedGuestPrepaySumProperty,
                    PaymentsWithoutChangeSumProperty,
                    CurrentResultSumProperty,
                    pathToPaymentKind,
                    pathToSplitCount
                )

                .AddDependency(
                    IsSplitDishesByGuestsEnabledPropertyKey,
                    CalcIsSplitDishesByGuestsEnabled,
                    CurrentSplitInfoProperty,
                    pathToNItemCanEdit)

                .AddDependency(
                    IsPaymentsAddingEnabledPropertyKey,
                    CalcIsPaymentsAddingEnabled,
                    IsSelectedGuestProcessedProperty,
                    CurrentSplitInfoProperty)

                .AddDependency(
                    HideDecreasePropertyKey,
                    CalcHideDecrease,
                    CurrentSplitInfoProperty,
                    AreTaxesIncludedProperty,
                    IsAverageIncreaseProperty)

                .AddDependency(
                    HideIncreasePropertyKey,
                    CalcHideIncrease,
                    CurrentSplitInfoProperty,
                    AreTaxesIncludedProperty,
                    IsAverageIncreaseProperty)

                .AddDependency(
                    ItemsWithOpenPriceConflictPropertyKey,
                    GetItemsWithConflict,
                    OrderInfoProperty)

                .AddDependency(
                    CanPrepayPropertyKey,
                    CalcCanPrepay,
                    OrderInfoProperty,
                    pathToGroupFiscalizeOnMainInsteadSetting);

            #endregion
        }
    }

    // ReSharper restore VirtualMemberNeverOverridden.Global
    // ReSharper restore ReturnTypeCanBeEnumerable.Global
    // ReSharper restore FieldCanBeMadeReadOnly.Global
    // ReSharper restore MemberCanBePrivate.Global
    // ReSharper restore UnusedType.Global
    // ReSharper restore ClassNeverInstantiated.Global
}
