/*
 * Handles the payment-screen events for editing a buyer organization's invoice details and for
 * working with split payments between guests. Invoice state (organization details, PA company
 * details, split VAT, VAT invoice parameters) belongs to the whole order when no split is active,
 * and to the selected guest's split item otherwise; the Get/Set helpers choose that target so the
 * handlers don't have to. Editing details takes one of three paths: the e-invoice popup, the VAT
 * customer search, or the plain organization details popup. Guest-selection and price-change
 * events both go through SelectItem, which may delete unprocessed payment items before switching
 * guest. Changing the split mode resets invoice data, guest discounts and deletable payment items
 * before it installs the new split info.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.UI;
using IxteMex.Common;
using IxteMex.Common.CashServerExtensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

using RoutedEventArgs = System.Windows.RoutedEventArgs;
using VatInvoiceParameters = Brarovo.CashServer.Services.Data.VatInvoiceParameters;

namespace IxteMex.Controllers
{
    internal sealed partial class PaymentScreenController : ControllerWithLocks,
                                                            IPaymentScreenController
    {
        /// <summary>
        /// Both guards throw instead of returning, so the UI is expected to offer this button only
        /// when edits are allowed and, with e-invoice on, only when the requisites input type is
        /// FILL_ON_ORGANIZATION_DETAILS.
        /// </summary>
        private void Events_OrganizationDetailsEditClick(object sender, RoutedEventArgs routedEventArgs)
        {
            if (!model.AllowSetOrganizationDetails)
            {
                throw new InvalidOperationException("Cannot edit organization details.");
            }

            // Read once here and used twice: by the e-invoice guard below, and later to choose
            // between the VAT customer search and the plain details popup.
            var inputRequisitesType = Services.Config.CafeSetup.Instance.InputRequisitesType;
            if (model.IsEInvoiceEnabled && inputRequisitesType != InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS)
            {
                throw new InvalidOperationException($"Cannot edit organization details with {nameof(inputRequisitesType)} = {inputRequisitesType}.");
            }

            var cashRegister = model.GetCashRegisterFor(model.Order.Id);

            // The plugin hook runs only when e-invoice is enabled and handlers are registered; its
            // result is kept in this flag, and a true value ends the edit without any change.
            var beforeOrganizationDetailsEditedHasErrors = false;
            if (model.IsEInvoiceEnabled)
            {
                if (Services.ApiExtensions.Notifications.HasBeforeOrganizationDetailsEditedHandlers)
                {
                    ViewManager.ExecuteWithProgressBar(changeProgressBarMessage =>
                    {
                        beforeOrganizationDetailsEditedHasErrors = Services.ApiExtensions.Notifications.OnBeforeOrganizationDetailsEditedHasErrors(model.OrderBuilder.ToBaseOrder(), changeProgressBarMessage);
                    }, AdditionalOperationsLocalResources.PerformPluginAction, false);
                }

                if (beforeOrganizationDetailsEditedHasErrors)
                {
                    return;
                }

                // An e-invoice is refused when any existing payment item's type does not print a
                // fiscal cheque; the operator sees a warning and nothing is changed.
                if (model.PaymentItems.Any(pi => !pi.Item.Type.PrintCheque))
                {
                    MessageBox.ShowWarning(PaymentPageLocalResources.UnableToAddEInvoceToOrderWithNonFiscalPayments);
                    return;
                }
            }

            // The session for the order's cash register supplies the register serial for the
            // invoice parameters and is used for document numbering in the last branch.
            var cafeSession = Services.CafeSessions[cashRegister];

            if (model.IsEInvoiceEnabled)
            {
                var currentOrganizationDetailsInfo = GetCurrentOrganizationDetailsInfo();
                var currentPaCompanyDetails = GetCurrentPaCompanyDetails();
                var isSplitVat = GetIsSplitVat();
                // Because && binds tighter than ||, this reads as "no split, or (config flag on
                // and split by dish)". For example, an active split by price gives false, and so
                // does split by dish with EnableSplitOrderForSplitByDishPayment off.
                var isEnabledSplitVatWhenSplitByDish = model.CurrentSplitInfo == null ||
                                                       ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment &&
                                                       model.CurrentSplitInfo.SplitMode == PaymentSplitMode.SplitByDish;
                var customerEntity = currentOrganizationDetailsInfo == null
                                         ? null
                                         : ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(currentOrganizationDetailsInfo.CustomerId);

                // Fallback: when the current details give no customer but the order carries an
                // EInvoiceOrganizationId, and the licence module is present, that id is looked up
                // instead; TryGet can still yield null, which leads to the search below.
                if (customerEntity == null && model.Order.EInvoiceOrganizationId != Guid.Empty)
                {
                    if (Services.License.IsModulePresent(21057109))
                    {
                        customerEntity = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(model.Order.EInvoiceOrganizationId);
                    }
                }

                EInvoicePopupResult eInvoicePopupResult;
                // With no known customer the operator searches for an organization or creates one,
                // and a null organization means the search was cancelled. This popup call differs
                // from the known-customer call only in flags taken from whether details already
                // exist and whether the organization was newly created, where the other call
                // passes true.
                if (customerEntity == null)
                {
                    var (organization, firstTimeCreated) = Controllers.GetCustomersOperations().SearchOrGetNewOrganizationForEInvoiceWithResult();
                    if (organization == null)
                    {
                        return;
                    }

                    eInvoicePopupResult = ViewManager.ShowEInvoiceEditPopup(organization, true, currentOrganizationDetailsInfo != null, GetCurrentIsNeedPrintEInvoiceCheque(), !firstTimeCreated, true, isSplitVat, true, currentPaCompanyDetails, isEnabledSplitVatWhenSplitByDish);
                }
                else
                {
                    eInvoicePopupResult = ViewManager.ShowEInvoiceEditPopup(customerEntity, true, true, GetCurrentIsNeedPrintEInvoiceCheque(), true, true, isSplitVat, true, currentPaCompanyDetails, isEnabledSplitVatWhenSplitByDish);
                }

                // A null popup result means the popup was cancelled, so the order and split items
                // stay unchanged.
                if (eInvoicePopupResult == null)
                {
                    return;
                }

                // A filled result is written to the current target (order or selected guest) as
                // split VAT, print flag, details, PA company details and newly built VAT
                // parameters. The payment sum is then recomputed, and only after that is the model
                // saved under the lock token and the screen refreshed.
                if (!eInvoicePopupResult.IsEmpty)
                {
                    var newIsSplitVat = eInvoicePopupResult.IsSplitVat;
                    var vatInvoiceParameters = new VatInvoiceParameters(model.Order,
                                                                        eInvoicePopupResult.OrganizationDetailsInfo.CustomerId,
                                                                        model.Order.Number.ToString(),
                                                                        true,
                                                                        cafeSession.CashRegisterSerial,
                                                                        true,
                                                                        newIsSplitVat,
                                                                        eInvoicePopupResult.PaCompanyDetails);

                    SetCurrentSplitVat(newIsSplitVat);
                    SetCurrentIsNeedPrintEInvoiceCheque(eInvoicePopupResult.PrintReceiptCheque);
                    SetCurrentOrganizationDetailsInfo(eInvoicePopupResult.OrganizationDetailsInfo);
                    SetCurrentPaCompanyDetails(eInvoicePopupResult.PaCompanyDetails);
                    SetCurrentVatInvoiceParameters(vatInvoiceParameters);

                    model.UpdatePaymentSum();
                    model.Save(LockedObjectsToken);
                    NotifyPaymentScreenUpdated();
                }
                else if (GetCurrentOrganizationDetailsInfo() != null)
                {
                    SetCurrentIsNeedPrintEInvoiceCheque(Services.VatInvoice.IsEInvoiceEnabled);
                    SetCurrentOrganizationDetailsInfo(null);
                    SetCurrentPaCompanyDetails(eInvoicePopupResult.PaCompanyDetails);
                    ResetVatInvoiceParametersIfNeed();
                    SetCurrentSplitVat(false);

                    model.UpdatePaymentSum();
                    NotifyPaymentScreenUpdated();
                }

                // For banquet orders with the licence module, the chosen organization id is stored
                // on the order builder (Guid.Empty when the popup came back empty), and the
                // rebuilt base order is saved. This is the same id field that the fallback lookup
                // above reads from the order.
                if (model.Order.IsBanquetOrder() && Services.License.IsModulePresent(21057109))
                {
                    model.OrderBuilder.EInvoiceOrganizationId = eInvoicePopupResult.IsEmpty ? Guid.Empty : eInvoicePopupResult.OrganizationDetailsInfo.CustomerId;
                    var baseOrder = model.OrderBuilder.ToBaseOrder();
                    model.OrderBuilder.Update(baseOrder);
                    baseOrder.Save(LockedObjectsToken);
                }
                // This return keeps the e-invoice path from falling into the non-e-invoice
                // branches below.
                return;
            }

            // With guest details also filled, a configured NDS account is required; without one
            // the operator gets an error message and nothing is opened.
            if (inputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_AND_GUEST_DETAILS)
            {
                if (Services.Config.CorporatedProps.NdsAccount == null)
                {
                    MessageBox.ShowOk(string.Format(PaymentPageLocalResources.VatInfoiceGeneralErrorFormat,
                        PaymentPageLocalResources.VatInvoiceNotNdsAccount), CommonUILocalResources.Attention);
                    return;
                }

                // The search popup returns full VAT parameters, or null on cancel. The customer is
                // then loaded with Get rather than TryGet, and its Counteragent fields are read
                // through ?., so a customer without a counteragent gives null address and code
                // fields.
                var vatInvoiceParameters = ViewManager.ShowVatCustomerSearchEditPopup(model.Order, model.Order.Number.ToString(), cafeSession, true);
                if (vatInvoiceParameters != null)
                {
                    var customerEntity = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId);
                    SetCurrentOrganizationDetailsInfo(new OrganizationDetailsInfo(customerEntity.Id, customerEntity.Name,
                                                      customerEntity.Counteragent?.Address,
                                                      customerEntity.Counteragent?.Code,
                                                      customerEntity.Counteragent?.AccountingReasonCode,
                                                      customerEntity.Counteragent?.FullAddressPostCode,
                                                      customerEntity.Counteragent?.FullAddressCountry,
                                                      customerEntity.Counteragent?.FullAddressRegion,
                                                      customerEntity.Counteragent?.FullAddressCity,
                                                      customerEntity.Counteragent?.FullAddressStreet,
                                                      customerEntity.Counteragent?.FullAddressHouse));
                    SetCurrentVatInvoiceParameters(vatInvoiceParameters);
                    model.Save(LockedObjectsToken);
                }
            }
            else
            {
                // Any other input type opens the plain details popup, prefilled with the current
                // customer if one resolves. On confirm, a document number and time are fetched for
                // this order number and session and stored in the new VAT parameters.
                var organizationDetailsInfo = GetCurrentOrganizationDetailsInfo();
                var customerEntity = organizationDetailsInfo == null
                                         ? null
                                         : ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(organizationDetailsInfo.CustomerId);
                var organizationDetailsInfoNew = ViewManager.ShowOrganizationDetailsEditPopup(customerEntity, true);
                if (organizationDetailsInfoNew != null)
                {
                    SetCurrentOrganizationDetailsInfo(organizationDetailsInfoNew);
                    var (vatInvoiceNumber, vatInvoiceDate) = Services.VatInvoice.GetDocumentNumberAndTime(model.Order.Number, cafeSession);
                    SetCurrentVatInvoiceParameters(new VatInvoiceParameters(model.Order,
                                                                            organizationDetailsInfoNew.CustomerId,
                                                                            model.Order.Number.ToString(),
                                                                            vatInvoiceNumber,
                                                                            vatInvoiceDate,
                                                                            true,
                                                                            cafeSession.CashRegisterSerial,
                                                                            false));
                    model.Save(LockedObjectsToken);
                }
            }
        }

        /// <summary>
        /// Guest selection from the split-by-dish list is forwarded to SelectItem, and its result
        /// is ignored.
        /// </summary>
        private void Events_SplitByDishGuestSelected(
            object sender, ModelEventArgs<ISplitByDishInfo> e)
        {
            var splitByDishInfo = e.Model;
            SelectItem(splitByDishInfo);
        }

        /// <summary>
        /// Same forwarding for the split-by-price list.
        /// </summary>
        private void Events_SplitByPriceGuestSelected(
            object sender, ModelEventArgs<ISplitByPriceInfo> e)
        {
            var splitByPriceInfo = e.Model;
            SelectItem(splitByPriceInfo);
        }

        /// <summary>
        /// Returns true only when the selection really moves to a different guest. It returns false
        /// for a null item, for no active split or no selected item, for the same guest, or when
        /// the operator declines deleting payments.
        /// </summary>
        private bool SelectItem(ISplitInfoBase selectedItem, bool priceChanged = false)
        {
            if (selectedItem == null)
            {
                return false;
            }

            var prevItem = model.CurrentSplitInfo?.SelectedItem;
            if (prevItem == null)
            {
                return false;
            }

            if (Equals(selectedItem.Guest, prevItem.Guest))
            {
                return false;
            }

            // Deletable payments with non-zero sums are deleted before the switch. After a price
            // change the operator is only informed (OK); otherwise a Yes/No is asked and No
            // cancels the switch. With no such sums, deletion runs without any prompt.
            if (HasNonZeroPaymentItemsToDelete())
            {
                if (priceChanged)
                {
                    MessageBox.ShowOk(CashPageLocalResources.NonProcessedAndNonFiscalizedItemsConfirmation, CommonUILocalResources.Information);
                    DeleteNonProcessedAndNonFiscalizedPaymentItems(true);
                }
                else
                {
                    if (MessageBox.ShowYesNo(CashPageLocalResources.NonProcessedAndNonFiscalizedItemsConfirmation,
                                             CommonUILocalResources.Confirm))
                    {
                        DeleteNonProcessedAndNonFiscalizedPaymentItems(true);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                DeleteNonProcessedAndNonFiscalizedPaymentItems(true);
            }

            // If the passed instance is not in the current list, the list item for the same guest
            // takes its place; Single throws when zero or several items match that guest.
            if (!model.CurrentSplitInfo.Items.Contains(selectedItem))
            {
                selectedItem = model.CurrentSplitInfo.Items.Single(i => Equals(i.Guest, selectedItem.Guest));
            }

            // Only a real switch reaches UpdateSelectedGuest, which is what refreshes the screen;
            // callers that need a refresh anyway must do it themselves when this returns false.
            model.CurrentSplitInfo.SelectedItem = selectedItem;
            UpdateSelectedGuest();

            return true;
        }

        /// <summary>
        /// Only items that can be deleted without processing and are of kind Payment, Cash, Card or
        /// WriteOff are counted; zero-sum items never trigger the prompt.
        /// </summary>
        private bool HasNonZeroPaymentItemsToDelete()
        {
            return model.PaymentItems
                        .Where(p => p.CanDeleteWithoutProcessing() && p.Kind.In(PaymentKind.Payment, PaymentKind.Cash, PaymentKind.Card, PaymentKind.WriteOff))
                        .Any(p => p.Sum != 0);
        }

        /// <summary>
        /// Re-initializes the default payment type before rebuilding the payment items for the
        /// newly selected guest, then refreshes.
        /// </summary>
        private void UpdateSelectedGuest()
        {
            InitDefaultPaymentType(LockedObjectsToken);

            model.UpdatePaymentItems();

            NotifyPaymentScreenUpdated();
        }

        /// <summary>
        /// Ignored when no split is active; the whole edit runs while external payment-screen
        /// editing is suspended.
        /// </summary>
        private void Events_GuestChangePriceAmount(
            object sender, ModelEventArgs<ISplitByPriceInfo> e)
        {
            var splitByPriceInfo = e.Model;

            if (model.CurrentSplitInfo == null)
            {
                return;
            }

            using (SuspendExternalPaymentScreenEdit())
            {
                // enteredSum adds up the guests whose sums are fixed (set manually or processed);
                // a manually set guest's own sum is left out because it is being replaced.
                // Example: total 100, A manual 30, B processed 20, C automatic; editing A gives
                // entered 20 and available 80.
                var priceSplits = model.CurrentSplitInfo.Items.OfType<ISplitByPriceInfo>().ToList();
                var enteredSum = splitByPriceInfo.IsSpecifiedManually
                                     ? priceSplits
                                       .Where(i => !Equals(splitByPriceInfo.Guest, i.Guest) && (i.IsSpecifiedManually || i.IsProcessed))
                                       .Sum(i => i.Sum)
                                     : priceSplits
                                       .Where(i => i.IsSpecifiedManually || i.IsProcessed)
                                       .Sum(i => i.Sum);
                var availableSumToSplit = model.TotalSum - enteredSum;
                // If the edited guest is automatic and is the only guest that is neither manual
                // nor processed, it must take the whole remainder, so the minimum equals the
                // maximum. Example: total 100, B processed 50, A and C automatic gives a range of
                // 0..50; with C made manual at 20, A's range becomes 30..30.
                var minSum = splitByPriceInfo.IsSpecifiedManually || priceSplits.Count(i => !i.IsSpecifiedManually && !i.IsProcessed) != 1
                                 ? 0
                                 : availableSumToSplit;
                var newSum = ViewManager.ShowMoneyPopup(
                    string.Format(PaymentPageLocalResources.GuestPriceToPayIntervalFormat, splitByPriceInfo.Guest.Name, minSum, availableSumToSplit),
                    minSum,
                    availableSumToSplit,
                    splitByPriceInfo.Sum);
                // Cancelling the popup, or entering the same sum, changes nothing.
                if (!newSum.HasValue)
                {
                    return;
                }

                if (splitByPriceInfo.Sum == newSum.Value)
                {
                    return;
                }

                // The new sum is stored and the split recalculated; SelectItem then tries to
                // switch to this guest with priceChanged set, and the explicit refresh covers the
                // case where no switch happens.
                splitByPriceInfo.SetSum(newSum.Value, true);
                model.CurrentSplitInfo.Update();
                if (!SelectItem(splitByPriceInfo, true))
                {
                    NotifyPaymentScreenUpdated();
                }
            }
        }

        /// <summary>
        /// Does nothing when the mode is unchanged. The split-by-price check, the guest discount
        /// notice and the payment deletion prompt all run before any invoice state is touched, and
        /// a failed check or a No returns early.
        /// </summary>
        private void UpdatePaymentSplitMode(PaymentSplitMode mode)
        {
            if (model.PaymentSplitMode == mode)
            {
                return;
            }

            if (mode == PaymentSplitMode.SplitByPrice && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment)
            {
                // The total is cut into one rounded share per guest; Distinct means each different
                // share amount is checked once against all order items, and the first amount that
                // cannot be split stops the mode change with a warning listing the items.
                foreach (var amount in model.TotalSum.SplitWithMoneyRound(model.OrderBuilder.Guests.Count).Distinct())
                {
                    if (!Services.Orders.CanSplitAllOrderItems(model.OrderBuilder,
                                                               amount,
                                                               model.OrderPrices,
                                                               model.OrderTaxes,
                                                               model.AppliedDiscounts,
                                                               out var cannotSplitItems))
                    {
                        MessageBox.ShowWarning(BuildCannotSplitItemsMessage(cannotSplitItems));
                        return;
                    }
                }
            }

            if (model.OrderBuilder.NeedClearGuestDiscounts())
            {
                MessageBox.ShowOk(CashPageLocalResources.GuestDiscountsDeletingConfirmation, CommonUILocalResources.Warning);

                model.InvalidateAppliedDiscounts();
            }

            if (HasNonZeroPaymentItemsToDelete()
                && !MessageBox.ShowYesNo(CashPageLocalResources.NonProcessedAndNonFiscalizedItemsConfirmation, CommonUILocalResources.Confirm))
            {
                return;
            }

            using (SuspendExternalPaymentScreenEdit())
            {
                // When the order already carries VAT invoice info, the warning is chosen by the
                // target mode; a mode outside the three known values throws.
                if (model.Order.DetailedVatInvoiceInfo?.Count > 0 || model.Order.VatInvoiceInfo != null)
                {
                    var warningMessage = mode switch
                    {
                        PaymentSplitMode.WholeOrder => PaymentPageLocalResources.EInvoiceDeletionSwitchToPaymentSplitModeNoneWarning,
                        PaymentSplitMode.SplitByPrice => PaymentPageLocalResources.EInvoiceDeletionSwitchToPaymentSplitModeByPriceWarning,
                        PaymentSplitMode.SplitByDish => PaymentPageLocalResources.EInvoiceDeletionSwitchToPaymentSplitModeByDishWarning,
                        _ => throw new UnsupportedEnumValueException<PaymentSplitMode>(mode)
                    };

                    ViewManager.MessageBox.ShowOk(warningMessage,
                                                  CommonUILocalResources.Warning);
                }

                // Invoice state is cleared at order level and on every existing split item: the
                // order's print flag follows the service's e-invoice setting, while each item's is
                // set to true.
                model.OrganizationDetailsInfo = null;
                model.IsNeedPrintEInvoiceCheque = Services.VatInvoice.IsEInvoiceEnabled;

                model.CurrentSplitInfo?.Items.ForEach(x =>
                {
                    x.OrganizationDetailsInfo = null;
                    x.IsNeedPrintEInvoiceCheque = true;
                });

                SetCurrentSplitVat(false);
                ResetVatInvoiceParametersIfNeed();
                ClearGuestsDiscounts();

                // The new split info is installed only if deleting the payments succeeded;
                // otherwise the screen is refreshed with the old mode. For WholeOrder, automatic
                // payments may be added, and the model is reloaded from the builder when they are.
                if (DeleteNonProcessedAndNonFiscalizedPaymentItems(true))
                {
                    model.SetCurrentSplitInfo(mode);

                    if (mode == PaymentSplitMode.WholeOrder && TryAddAutomaticPayments(model.OrderBuilder))
                    {
                        model.Update(model.OrderBuilder.ToBaseOrder(), false);
                    }

                    InitDefaultPaymentType(LockedObjectsToken);
                }

                NotifyPaymentScreenUpdated();
            }
        }

        /// <summary>
        /// Reads from the order when no split is active, otherwise from the selected split item,
        /// which must then be non-null.
        /// </summary>
        private OrganizationDetailsInfo GetCurrentOrganizationDetailsInfo()
        {
            return model.CurrentSplitInfo == null ? model.OrganizationDetailsInfo : model.CurrentSplitInfo.SelectedItem.OrganizationDetailsInfo;
        }

        /// <summary>
        /// Same routing as GetCurrentOrganizationDetailsInfo, for the PA company details.
        /// </summary>
        private PaCompanyDetails GetCurrentPaCompanyDetails()
        {
            return model.CurrentSplitInfo == null ? model.PaCompanyDetails : model.CurrentSplitInfo.SelectedItem.PaCompanyDetails;
        }

        /// <summary>
        /// True without a split when the model's IsSplitVat is set; with split by dish, true only
        /// when the selected guest's entry in DetailedVatInvoiceParameters has IsSplitVat. Split by
        /// price always gives false.
        /// </summary>
        private bool GetIsSplitVat()
        {
            var isSplitVat = false;
            if (model.CurrentSplitInfo == null && model.IsSplitVat)
            {
                isSplitVat = true;
            }
            else if (model?.CurrentSplitInfo?.SplitMode == PaymentSplitMode.SplitByDish &&
                     model.Order.DetailedVatInvoiceParameters?.TryGetValue(model.CurrentSplitInfo.SelectedItem.Guest.Id, out var invoice) == true &&
                     invoice?.IsSplitVat == true)
            {
                isSplitVat = true;
            }
            return isSplitVat;
        }

        /// <summary>
        /// Writes to the same target that GetCurrentOrganizationDetailsInfo reads, so a set
        /// followed by a get returns the value just set.
        /// </summary>
        private void SetCurrentOrganizationDetailsInfo(OrganizationDetailsInfo organizationDetailsInfo)
        {
            if (model.CurrentSplitInfo == null)
            {
                model.OrganizationDetailsInfo = organizationDetailsInfo;
            }
            else
            {
                model.CurrentSplitInfo.SelectedItem.OrganizationDetailsInfo = organizationDetailsInfo;
            }
        }

        /// <summary>
        /// Mirror of GetCurrentPaCompanyDetails, writing the order-level or selected-item PA
        /// company details.
        /// </summary>
        private void SetCurrentPaCompanyDetails(PaCompanyDetails paCompanyDetails)
        {
            if (model.CurrentSplitInfo == null)
            {
                model.PaCompanyDetails = paCompanyDetails;
            }
            else
            {
                model.CurrentSplitInfo.SelectedItem.PaCompanyDetails = paCompanyDetails;
            }
        }
    }
}
