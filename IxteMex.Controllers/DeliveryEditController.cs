/*
 * Edits one delivery. It holds the delivery model and a lock token, subscribes to many shared UI
 * events in the constructor, and answers them by changing the model, showing dialogs, placing
 * calls through the PBX controller, or marking the order printed, cooked or packed. For a new
 * delivery it also watches the delivery, customer and order dirty flags through dependency
 * property wrappers. Most action handlers follow one order: copy delivery data to the customer,
 * validate, change the model, set it dirty and save. The guest handlers keep the order's guest
 * list in line with its initial guest count while the bill is split between persons.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Api.Buttons.FrontEvents;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.OrderItemCookingOptions;
using Brarovo.CashServer.Services.Data.PrintingContexts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.Infrastructure;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.HelpEntities;
using Brarovo.Framework.Localization;
using Brarovo.Framework.ViewModel.Common;
using IxteMex.Common.Ui.MvcFramework;
using static IxteMex.Common.Ui.MvcFramework.Events;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry.Attributes.Crm;
using Brarovo.Telemetry.Attributes.Order;
using Brarovo.Telemetry.Attributes.UI;

namespace IxteMex.Controllers
{
    internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
    {
        /// <summary>
        /// The delivery being edited. Every handler in this class reads or writes it, and the lock
        /// token passed to the base class guards it.
        /// </summary>
        private readonly IDeliveryModel delivery;
        private readonly IDeliveryOperationsController deliveryOperationsController = Controller.Controllers.GetDeliveryOperations();
        private readonly IOrderOperationsController orderOperations = Controller.Controllers.GetOrderOperations();

        /// <summary>
        /// The three dirty-flag wrappers are only created for a new delivery, so they stay null
        /// when an existing delivery is edited.
        /// </summary>
        private Brarovo.Framework.Common.DependencyPropertyWrappers.IDependencyPropertyWrapper deliveryIsDirtyPropertyWrapper;
        private Brarovo.Framework.Common.DependencyPropertyWrappers.IDependencyPropertyWrapper deliveryOrderIsDirtyPropertyWrapper;
        private Brarovo.Framework.Common.DependencyPropertyWrappers.IDependencyPropertyWrapper customerIsDirtyPropertyWrapper;

        private bool isCancellingDelivery;

        private (bool Computed, bool Result) cacheIsValidDeliveryDataInput;

        private bool isOrderServiceTypeChanged;

        private const int MaxDiffBetweenPredictionTimeAndDeliveryTimeInMinutes = 5;

        public DeliveryEditController(IDeliveryModel delivery, ILockedObjectsToken token)
            : base(token)
        {
            this.delivery = delivery;
            // For a new delivery the street is auto-filled first, and then the dirty flag is
            // cleared so that the auto-fill does not count as a user edit. The listeners are
            // attached only after that reset, so a change made by the reset never reaches
            // DeliveryOrCustomerIsDirtyChanged.
            if (delivery.IsNew)
            {
                AutoSetStreetIfNeed();

                delivery.SetDirty(false);

                deliveryIsDirtyPropertyWrapper = Brarovo.Framework.Common.DependencyPropertyWrappers.DependencyPropertyWrapper.GetWrapperFor(
                    ModelProperties.GetDelivery().IsDirty);
                deliveryIsDirtyPropertyWrapper.AddValueChanged((DependencyObject)delivery, DeliveryOrCustomerIsDirtyChanged);

                // The customer listener is attached only if a customer is present at construction.
                // A customer assigned later is not watched by this wrapper.
                if (delivery.Customer != null)
                {
                    customerIsDirtyPropertyWrapper = Brarovo.Framework.Common.DependencyPropertyWrappers.DependencyPropertyWrapper.GetWrapperFor(
                        ModelProperties.GetCustomer().IsDirty);
                    customerIsDirtyPropertyWrapper.AddValueChanged((DependencyObject)delivery.Customer, DeliveryOrCustomerIsDirtyChanged);
                }

                deliveryOrderIsDirtyPropertyWrapper = Brarovo.Framework.Common.DependencyPropertyWrappers.DependencyPropertyWrapper.GetWrapperFor(
                    ModelProperties.GetDelivery().OrderIsDirty);
                deliveryOrderIsDirtyPropertyWrapper.AddValueChanged((DependencyObject)delivery, DeliveryOrderIsDirtyChanged);
            }

            // From here on, the shared Events route each UI action to this controller. Several
            // actions are wired as lambdas straight to the worker method.
            Events.DeliverySelectDate += Events_DeliverySelectDate;
            Events.DeliverySelectOrderType += Events_DeliverySelectOrderType;
            Events.DeliverySelectRegion += Events_DeliverySelectRegion;
            Events.DeliverySelectCourier += Events_DeliverySelectCourier;
            Events.DeliverySend += (s, e) => SendDelivery();
            Events.DeliveryDelivered += Events_DeliveryDelivered;
            Events.DeliveryNotDelivered += Events_DeliveryNotDelivered;
            Events.DeliveryClose += Events_DeliveryClose;
            Events.DeliveryCancelClose += Events_DeliveryCancelClose;
            Events.DeliveryCancel += Events_DeliveryCancel;
            Events.DeliveryCancelSend += Events_DeliveryCancelSend;
            Events.DeliveryCancelWithoutConfirm += Events_DeliveryCancelWithoutConfirm;
            Events.DeliveryApplyChanges += Events_DeliveryApplyChanges;
            Events.DeliveryCancelChanges += (s, e) => OnDeliveryCancelChanges();
            Events.BeforeCallAccept += Events_OnBeforeCallAccept;
            Events.DeliveryLockUI += Events_DeliveryLockUI;
            Events.DeliverySwitchToAdditionalOperations += Events_DeliverySwitchToAdditionalOperations;
            Events.SelectCustomerAddressRuDaData += Events_SelectCustomerAddressRuDaData;
            Events.SelectCustomerAddress += Events_SelectCustomerAddress;
            Events.DeliveryProblemClick += Events_DeliveryProblemClick;
            Events.DeliverySwitchToDeliveryDataEdit += Events_DeliverySwitchToDeliveryDataEdit;
            Events.DeliverySwitchToOrderDataEdit += Events_OnDeliverySwitchToOrderDataEdit;
            Events.DeliverySelectMarketingSource += Events_DeliverySelectMarketingSource;
            Events.PrintDeliveryBill += Events_PrintDeliveryBill;
            Events.PreliminaryPaymentClick += (s, e) => PreliminaryPaymentClick();
            Events.ShowEmergencyPreliminaryPayment += ShowEmergencyPreliminaryPayment;
            Events.DeliveryBeforeOrderItemDelete += Events_DeliveryBeforeOrderItemDelete;
            Events.DeliveryOrderPrint += Events_DeliveryOrderPrint;
            Events.DeliveryOrderCooked += Events_DeliveryOrderCooked;
            Events.DeliveryOrderPacked += Events_DeliveryOrderPacked;
            Events.DeliveryConfirm += Events_DeliveryConfirm;
            Events.DeliveryUnconfirm += Events_DeliveryUnconfirm;
            Events.DeliveryOrderItemGuestClick += Events_DeliveryOrderItemGuestClick;
            Events.DeliveryPersonsCountClick += Events_DeliveryPersonsCountClick;
            Events.DeliveryCallToCustomer += Events_DeliveryCallToCustomer;
            Events.DeliveryCallToCourier += Events_DeliveryCallToCourier;
            // Locking the UI by timer or by key first discards unsaved edits through
            // CancelChangesInternal.
            Events.BeforeLockUIByTimer += (s, e) => CancelChangesInternal();
            Events.BeforeLockUIByKey += (s, e) => CancelChangesInternal();
            Events.PerhapsCustomerEditingFinished += Events_PerhapsCustomerEditingFinished;
            Events.CustomerEditPhone += Events_CustomerEditPhone;
            Events.CustomerEditBlackListInfo += Events_CustomerEditBlackListInfo;
            Events.CustomerShowAdditionalInfo += Events_CustomerShowAdditionalInfo;
            Events.PluginButtonClick += Events_PluginButtonClick;
            // These two events come from the delivery model itself, not from the shared Events.
            // They react to card-dependent properties and to the split-between-persons switch.
            delivery.BraratroCard5DependentPropertyChanged += BraratroCard5DependentPropertyChanged;
            delivery.SplitBetweenPersonsPropertyChanged += SplitBetweenPersonsPropertyChanged;

            // When the address has no index, the zone binding is recomputed from the current
            // address.
            if (string.IsNullOrEmpty(delivery.Address.Index))
            {
                delivery.UpdateCurrentAddressZoneBinding();
            }
        }

        /// <summary>
        /// Accepting an incoming call is vetoed whenever BeforeExit returns false, so unsaved or
        /// invalid edits can block the call.
        /// </summary>
        private void Events_OnBeforeCallAccept(object sender, CancelEventArgs e)
        {
            e.Cancel = !BeforeExit();
        }

        /// <summary>
        /// Calls the customer. Delivery data is copied to the customer first, so the blacklist
        /// check sees the current input.
        /// </summary>
        private void Events_DeliveryCallToCustomer(object sender, RoutedEventArgs e)
        {
            ApplyDeliveryDataToCustomer();

            if (!CheckAndShowWarningIfCustomerInBlackList())
            {
                return;
            }

            // A PBX that is not ready is a broken precondition and throws, so the caller must only
            // raise this action when ReadyForCall is true.
            if (!Controller.ModelFactory.PbxModel.ReadyForCall)
            {
                throw new InvalidOperationException();
            }

            if (!delivery.IsValidPhone)
            {
                Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryPhoneIsInvalid,
                    BrdLocalResources.Error, false);
                return;
            }

            string countryCodeReplacement = Controller.Services.Config.CafeSetup.Instance.PbxSettings.CountryCodeReplacement;

            string normalizedPhone;

            // When a country code replacement is configured, normalization also applies that
            // replacement. Otherwise the plain normalizer is used with the same culture, city code
            // and country code.
            if (!StringExtensions.IsNullOrEmpty(countryCodeReplacement))
            {
                normalizedPhone = PhoneUtils.NormalizeWithCountryCodeReplacement(delivery.Phone,
                    Localizer.Culture.Name, delivery.CityPhoneCode,
                    Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode,
                    countryCodeReplacement);
            }
            else
            {
                normalizedPhone = PhoneUtils.Normalize(delivery.Phone,
                Localizer.Culture.Name, delivery.CityPhoneCode,
                Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode);
            }

            // The number to dial gets the extension appended after the configured symbol. For
            // example, with symbol "," and extension "12", the dialed string is the normalized
            // phone followed by ",12".
            string phoneDigitsForCall = string.IsNullOrWhiteSpace(delivery.PhoneExtension)
                ? normalizedPhone
                : string.Join(Controller.Services.Config.PhoneExtensionSymbolOnCall, normalizedPhone, delivery.PhoneExtension);

            string phoneDigitsStringView = PhoneUtils.ConvertToInternationalFormat(normalizedPhone);

            // The display text prefers the customer's name. Without a customer it shows the
            // international-format number, plus the extension abbreviation and extension separated
            // by spaces when an extension exists.
            string displayNameAndPhoneOnCall = delivery.Customer?.Name ?? (string.IsNullOrWhiteSpace(delivery.PhoneExtension)
                ? phoneDigitsStringView
                : string.Join(" ", phoneDigitsStringView, BrdLocalResources.PhoneExtensionAbbreviation, delivery.PhoneExtension));

            Controller.Controllers.Pbx.CallTo(phoneDigitsForCall, displayNameAndPhoneOnCall);
        }

        /// <summary>
        /// Calls the selected courier, using the same PBX precondition and normalization rules as
        /// the customer call.
        /// </summary>
        private void Events_DeliveryCallToCourier(object sender, RoutedEventArgs e)
        {
            if (!Controller.ModelFactory.PbxModel.ReadyForCall)
            {
                throw new InvalidOperationException();
            }

            var courier = delivery.Courier;
            if (courier == null)
            {
                Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryCourierIsNotSelected, BrdLocalResources.Error, false);
                return;
            }

            // External couriers take their phone from the external courier record, others from the
            // user's cell phone. Any missing link yields null, which the empty check below
            // reports.
            string phone = courier.IsExternalCourier ? courier.ExternalCourier?.Courier?.Phone : courier.User?.CellPhone;

            if (phone.IsNullOrEmpty())
            {
                Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryCourierPhoneIsEmpty, BrdLocalResources.Error, false);
                return;
            }

            // The courier phone is validated here with PhoneUtils, because the delivery's
            // IsValidPhone only covers the customer phone.
            if (!PhoneUtils.Validate(phone,
                    Localizer.Culture.Name, delivery.CityPhoneCode,
                    Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode))
            {
                Controller.MessageBox.ShowOk(BrdLocalResources.DeliveryPhoneIsInvalid, BrdLocalResources.Error, false);
                return;
            }

            string countryCodeReplacement = Controller.Services.Config.CafeSetup.Instance.PbxSettings.CountryCodeReplacement;

            string normalizedPhone;

            if (!StringExtensions.IsNullOrEmpty(countryCodeReplacement))
            {
                normalizedPhone = PhoneUtils.NormalizeWithCountryCodeReplacement(phone,
                    Localizer.Culture.Name, delivery.CityPhoneCode,
                    Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode,
                    countryCodeReplacement);
            }
            else
            {
                normalizedPhone = PhoneUtils.Normalize(phone,
                Localizer.Culture.Name, delivery.CityPhoneCode,
                Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode);
            }

            Controller.Controllers.Pbx.CallTo(normalizedPhone, courier.Name);
        }

        /// <summary>
        /// Ignores guest list changes unless the bill is split. The delivery is marked dirty only
        /// when the guest count differs from the order's InitialGuestCount.
        /// </summary>
        private void DeliveryOrderGuestsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!delivery.SplitBetweenPersons)
            {
                return;
            }

            bool shouldSetOrderDirty = delivery.Order.InitialGuestCount == delivery.Order.Guests.Count;
            if (shouldSetOrderDirty)
            {
                return;
            }

            delivery.SetDirty(true);
        }

        /// <summary>
        /// The delta is the initial guest count minus the current one. For example, initial 3 with
        /// 1 current guest raises two AddGuest events. A delta of zero or less adds none.
        /// </summary>
        private void SplitBetweenPersonsPropertyChanged(object sender, EventArgs e)
        {
            int guestsCountDelta = delivery.Order.InitialGuestCount - delivery.Order.Guests.Count;

            if (delivery.SplitBetweenPersons)
            {
                // With a single guest, that guest is renamed to the customer before more guests
                // are added.
                if (delivery.Order.Builder.Guests.Count == 1)
                {
                    RenameFirstGuestIfDefault();
                }

                for (int i = 0; i < guestsCountDelta; i++)
                {
                    Events.OnAddGuest(null);
                }
            }
            else
            {
                // Turning the split off removes every guest except the first.
                RemoveLastGuests(delivery.Order.Guests.Count - 1, true);
            }
        }

        /// <summary>
        /// Renames the first guest only while it still carries the default "guest 1" name and some
        /// customer name is known. A customer object's full name takes precedence over the
        /// free-text CustomerName.
        /// </summary>
        private void RenameFirstGuestIfDefault()
        {
            var firstGuestModel = delivery.Order.Guests[0];
            bool customerIsSet = delivery.Customer != null && (!delivery.Customer.Surname.IsNullOrWhiteSpace() ||
                !delivery.Customer.Name.IsNullOrWhiteSpace()) || !delivery.CustomerName.IsNullOrWhiteSpace();

            if (firstGuestModel.Name == string.Format(OrderScreenLocalResources.GuestNumFormat, 1) & customerIsSet)
            {
                string guestName = delivery.Customer != null
                    ? delivery.Customer.NameWithSurnameStringView
                    : delivery.CustomerName;
                // Both the underlying order guest and the model are renamed so they show the same
                // name.
                firstGuestModel.BaseOrderGuest.Name = guestName;
                firstGuestModel.SetName(guestName);
            }
        }

        /// <summary>
        /// When the bill is split, the popup's starting value is the number of distinct guests
        /// among the products and compound items. Otherwise it is 1.
        /// </summary>
        private void Events_DeliveryPersonsCountClick(object sender, RoutedEventArgs e)
        {
            int defaultGuestCount = delivery.SplitBetweenPersons
                ? delivery.Order.Products.Select(i => i.Guest).Concat(
                    delivery.Order.ProductsWithCompounds.OfType<IOrderItemCompoundModel>().Select(i => i.Guest)).Distinct().Count()
                : 1;

            int? guestCount = Controller.ViewManager.ShowDeliveryGuestCountPopup(defaultGuestCount);

            // A cancelled popup, or a value equal to InitialGuestCount, leaves everything
            // unchanged.
            if (!guestCount.HasValue || guestCount.Value == delivery.Order.InitialGuestCount)
            {
                return;
            }

            // The delta is measured against InitialGuestCount, not against the popup's default.
            // For example, initial 2 and chosen 4 adds two guests, while chosen 1 removes one
            // guest. Guests are only added or removed while the bill is split.
            var delta = guestCount.Value - delivery.Order.InitialGuestCount;

            if (delivery.SplitBetweenPersons)
            {
                if (delta > 0)
                {
                    for (int i = 0; i < delta; i++)
                    {
                        Events.OnAddGuest(null);
                    }
                }
                else
                {
                    RemoveLastGuests(-delta, false);
                }
            }

            // The new count is stored in every case, using the lock token, and the delivery is
            // marked dirty.
            delivery.Order.SetInitialGuestCount(guestCount.Value, LockedObjectsToken);
            delivery.SetDirty(true);
        }

        private void Events_DeliveryOrderItemGuestClick(object sender, ModelEventArgs<IOrderItemGuestModel> e)
        {
            var guestModel = e.Model;
            // The keyboard input is capped at MaxGuestNameLength. A cancelled or blank entry
            // leaves the guest unchanged.
            var guestName = Controller.MessageBox.ShowKeyboard(OrderScreenLocalResources.GuestName,
                false, guestModel.Name, CommonConstants.MaxGuestNameLength);
            if (!StringExtensions.IsNullOrWhiteSpace(guestName))
            {
                // A rename only marks the order part dirty, not the whole delivery through
                // SetDirty.
                delivery.OrderIsDirty = true;
                guestModel.BaseOrderGuest.Name = guestName;
                guestModel.SetName(guestName);
            }
        }

        private void Events_DeliverySelectMarketingSource(object sender, RoutedEventArgs e)
        {
            // Search returns a pair: First is false when the selection was cancelled, and Second
            // holds the chosen source.
            var resultPair = Controller.Controllers.GetMarketingSourceOperationsController().Search(
                delivery.MarketingSource);
            if (!resultPair.First)
            {
                return;
            }

            delivery.MarketingSource = resultPair.Second;
            delivery.SetDirty(true);
        }

        /// <summary>
        /// Printing requires valid delivery data, which may send the user to fix it, and a passed
        /// pre-print check before anything changes.
        /// </summary>
        private void Events_DeliveryOrderPrint(object sender, RoutedEventArgs e)
        {
            Log.Info($"Printing delivery order {delivery.Builder.ToLogString()}.");

            ApplyDeliveryDataToCustomer();

            if (!CheckIsValidDeliveryDataInputAndGoToFixIfNeed())
            {
                return;
            }

            if (!CheckDeliveryBeforePrint())
            {
                return;
            }

            // Inside one batch update, the cooked and packed times are cleared, since the order is
            // being sent to cooking again. The changes are then saved and the order model is
            // refreshed from its builder. All of this happens before OnOrderPrint is raised, so
            // the print handler sees the saved state.
            using (delivery.BatchUpdate())
            {
                delivery.CookingFinishTime = null;
                delivery.PackedTime = null;
                delivery.SetDirty(true);
                SaveChanges();
                delivery.Order.Update(delivery.Order.Builder.ToBaseOrder());
                Events.OnOrderPrint(sender, e);
            }
        }

        private void Events_DeliveryOrderCooked(object sender, RoutedEventArgs e)
        {
            // One timestamp is shared by the cooked step and any automatic packing, so both times
            // are equal.
            var now = DateTime.Now;
            ProcessCookedDeliveryOrder(now);

            // When packing is not a separate status during cooking, the order is packed
            // automatically right after it is marked cooked.
            if (!Controller.Services.Config.PackedStatusOnCookingEnabled)
            {
                Log.Info("The packaging process is disabled, automatic packaging will be performed.");
                ProcessPackedDeliveryOrder(now);
            }

            Controller.ViewManager.NavigateToDeliveriesScreenView();
        }

        private void Events_DeliveryOrderPacked(object sender, RoutedEventArgs e)
        {
            ProcessPackedDeliveryOrder(DateTime.Now);

            Controller.ViewManager.NavigateToDeliveriesScreenView();
        }

        /// <summary>
        /// Stamps every unfinished, non-deleted cooking item with the given time. Items that
        /// already have a finish time keep it. The delivery's own CookingFinishTime is then set,
        /// marked dirty and saved.
        /// </summary>
        private void ProcessCookedDeliveryOrder(DateTime now)
        {
            Log.Info($"Marking order as cooked for delivery order {delivery.Builder.ToLogString()}.");

            // ToList copies the matching items before the loop sets their finish times. Changing
            // those times therefore does not affect which items the loop visits.
            foreach (var item in delivery.Builder.Items.OfType<ICookingOrderItemBuilder>().Where(
                item => !item.CookingFinishTime.HasValue && !item.IsDeleted()).ToList())
            {
                // Only items cooked in a kitchen raise the front event that moves their status to
                // the completed cooking step.
                if (item.CookingPlace.IsKitchen)
                {
                    Controller.Services.FrontEvents.FireStatusChangedToNext(delivery.Builder, item, KitchenDisplayLocalResources.CookingCompletedStatusName);
                }

                Controller.Services.Orders.SetCookingFinishTime(item, now, true);
            }

            delivery.CookingFinishTime = now;
            delivery.SetDirty(true);
            SaveChanges();
            Log.Info($"Order {delivery.Builder.ToLogString()} was marked cooked.");
        }
    }
}
