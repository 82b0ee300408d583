/*
 * Sets up the delivery model and computes the flags and values the delivery screen reads from it.
 * The constructor builds the customer and address sub-models, reads configuration and server
 * entities, subscribes to server-entity changes to refresh cached values, and then starts
 * object-path tracking. Static tracking callbacks cast the owning object back to DeliveryModel and
 * forward to instance handlers; most handlers and the address handler return early while
 * isUpdating is set, so programmatic updates do not mark the model dirty or copy customer data.
 * The Calculate methods mostly look at Order first, then LockedOrderInfo, then Builder, and
 * combine status, permissions and validation results into action and display flags.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Localization;
using Brarovo.CashServer.Services.Helpers;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Model.Deliveries {
    internal sealed partial class DeliveryModel : DisposableModelBase<DeliveryModel>, IDeliveryModel {

        /// <summary>
        /// Starts with an empty handler, so it can be raised directly, as the static callback and
        /// the address handler do, without a null check.
        /// </summary>
        public event EventHandler BraratroCard5DependentPropertyChanged = (a, b) => { };

        /// <summary>
        /// Also starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event EventHandler SplitBetweenPersonsPropertyChanged = (a, b) => { };

        /// <summary>
        /// Unlike the other tracking callbacks, this one raises the event without going through an
        /// isUpdating check.
        /// </summary>
        private static void OnBraratroCard5DependentPropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            var deliveryModel = (DeliveryModel)dependencyObject;
            deliveryModel.BraratroCard5DependentPropertyChanged(deliveryModel, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards to the instance handler, which ignores the change while isUpdating is set.
        /// </summary>
        private static void OnDeliveryDelayPredictionOrderPropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            ((DeliveryModel)dependencyObject).DeliveryDelayPredictionPropertyChanged();
        }

        /// <summary>
        /// The phone and name callbacks forward to handlers that only act for a new customer
        /// outside an update.
        /// </summary>
        private static void OnCustomerPhoneEditValuePropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            ((DeliveryModel)dependencyObject).CustomerPhoneEditValuePropertyChanged();
        }

        private static void OnCustomerNameEditValuePropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject) {
            ((DeliveryModel)dependencyObject).CustomerNameEditValuePropertyChanged();
        }

        #region Для расчета изменений
        //если список не пуст, значит есть хотябы один товар с неопределенной ценой
        private bool IsOrderHasProductsWithOpenPriceConflict() =>
            Order?.ProductsWithOpenPriceConflict.Any() == true;

        #endregion

        /// <summary>
        /// The customer model is registered through AddDisposable and its return value is assigned,
        /// so Customer stays null when no customer entity is given.
        /// </summary>
        public DeliveryModel(Guid id, ICustomerEntity? customer, PersonalDataProcessingSettings settings) {
            Id = id;
            Customer = customer == null ? null : AddDisposable(ModelFactory.CreateCustomerModel(customer, settings));

            Address = new AddressModel();
            // The address is subscribed before tracking starts; its handler clears Location, marks
            // the model dirty and refreshes zone binding.
            Address.PropertyChanged += Address_PropertyChanged;

            // Evaluated once here and re-evaluated by the IMarketingSource subscription below
            // whenever those entities change.
            HasAvailableMarketingSource = Services.ServerEntities.GetAllNotDeleted<IMarketingSource>().Any();
            IsPackedStatusEnabled = Services.Config.PackedStatusOnCookingEnabled;

            PluginButtons = Services.ApiExtensions.DeliveryOrderEditScreenButtons;

            // Cached because the confirmation calculations read it often; the subscription
            // replaces it on change and sets it to null on Removed, so those calculations then
            // treat confirmation settings as absent.
            deliveryConfirmationSettings = Services.ServerEntities.TryGetSingleton<IDeliveryConfirmationSettings>();
            SubscribeOnServerEntityChange<IDeliveryConfirmationSettings>((confirmationSettings, eventType) =>
                deliveryConfirmationSettings = eventType == EntityEventType.Removed ? null : confirmationSettings);

            SubscribeOnServerEntityChange<IMarketingSource>(() => {
                HasAvailableMarketingSource = Services.ServerEntities.GetAllNotDeleted<IMarketingSource>().Any();
            });

            MarketingSourceRequired = Services.Config.DeliverySettings.MarketingSourceRequired;
            // Both values depend on Services.Config.DeliverySettings, so a settings change
            // refreshes the required-source flag and the time-to-cook notification together.
            SubscribeOnServerEntityChange<IDeliverySettings>(() => {
                MarketingSourceRequired = Services.Config.DeliverySettings.MarketingSourceRequired;
                TimeToCookExceededNeedShowNotification = CalculateTimeToCookExceededNeedShowNotification();
            });

            // Tracking starts only after Address, Customer and the cached settings are assigned.
            StartTracking(Tracker);
            StartTracking(PathToBraratroCard5DependentProperties);
            StartTracking(PathToDeliveryDelayPredictionProperties);
            StartTracking(PathToCustomerPhoneEditValue);
        }

        private void Address_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
            // Skipping during isUpdating keeps loading an address from counting as a user edit.
            if(isUpdating) {
                return;
            }
            // Only street, house or building changes clear Location, because they change the point
            // being addressed; editing, say, the flat keeps the stored location.
            if ((e.PropertyName == AddressModel.StreetProperty.Name || e.PropertyName == AddressModel.HouseProperty.Name || e.PropertyName == AddressModel.BuildingProperty.Name))
                Location = null;
            IsDirty = true;
            BraratroCard5DependentPropertyChanged(this, EventArgs.Empty);
            DeliveryDelayPredictionPropertyChanged();
            UpdateCurrentAddressZoneBinding();
        }

        private void DeliveryDelayPredictionPropertyChanged() {
            if (isUpdating) {
                return;
            }
            // Only ever set to true here; changes are ignored while isUpdating.
            DeliveryDelayPredictionPropertyChangedAfterMsgShown = true;
        }

        private void CustomerPhoneEditValuePropertyChanged() {
            // Only a new customer's phone is copied into the delivery, so editing an existing
            // customer does not overwrite the delivery phone.
            if(isUpdating || Customer == null || !Customer.IsNew) {
                return;
            }
            Phone = Customer.PhoneEditValue;
        }

        private void CustomerNameEditValuePropertyChanged() {
            // Same rule as the phone: the name is copied only for a new customer and outside an
            // update.
            if (isUpdating || Customer == null || !Customer.IsNew) {
                return;
            }
            CustomerName = Customer.NameWithSurnameStringView;
        }

        #region CalculateProperty
        private bool CalculateCanPrintOrder() {
            // A product with an open price conflict blocks printing whatever Order.CanPrint says;
            // with no Order the result is false.
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            return Order?.CanPrint == true;
        }
        
        private bool CalculateShowPrintOrder() {
            // Relies on status ordering: shown before CookingStarted, after Packed, or with no
            // Order, so CookingStarted through Packed with an Order hides it.
            return DeliveryOrderStatus < DeliveryOrderStatus.CookingStarted || Order == null || DeliveryOrderStatus > DeliveryOrderStatus.Packed;
        }

        private bool CalculateShowOrderCooked() {
            // With the packed status enabled, cooked is offered only at exactly CookingStarted;
            // otherwise at any status from CookingStarted on.
            return IsPackedStatusEnabled
                ? Order?.CanPrint == true && DeliveryOrderStatus == DeliveryOrderStatus.CookingStarted
                : Order?.CanPrint == true && DeliveryOrderStatus >= DeliveryOrderStatus.CookingStarted;
        }

        private bool CalculateShowOrderPacked() {
            // Offered only when the packed status is enabled and cooking is at least completed.
            return IsPackedStatusEnabled && Order?.CanPrint == true && DeliveryOrderStatus >= DeliveryOrderStatus.CookingCompleted;
        }

        private bool CalculateTimeToCookExceededNeedShowNotification() {
            // Also recalculated by the delivery-settings subscription, since
            // ShowTimeToCookNotification can change there.
            return (DeliveryOrderStatus == DeliveryOrderStatus.TimeToCookExceeded) && Services.Config.DeliverySettings.ShowTimeToCookNotification;
        }

        private IClosedOrderInfoModel? CalculateClosedOrderInfo() {
            // A closed locked order is registered with AllOrders through AddOrUpdateClosedOrder
            // and its model returned; any other case gives null.
            return LockedOrderInfo?.IsClosedOrder == true ? ModelFactory.AllOrders.AddOrUpdateClosedOrder(LockedOrderInfo.BaseOrder) : null;
        }

        private bool CalculateCanStornoDelivery() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // Storno needs valid delivery data and a status of Closed, Delivered, OnWay or
            // Waiting.
            return IsValidDeliveryDataInput && Status.In(DeliveryStatus.Closed, DeliveryStatus.Delivered, DeliveryStatus.OnWay, DeliveryStatus.Waiting);
        }

        private bool CalculateCanCancelSend() {
            // A missing LockedOrderInfo counts as not closed.
            var isClosedOrder = LockedOrderInfo?.IsClosedOrder ?? false;
            // Cancelling the send is allowed only when payment is taken at delivery close, the
            // delivery is Waiting, OnWay or Delivered, and the locked order is not closed.
            return IsValidDeliveryDataInput && Services.Config.DeliverySettings.DeliveryPaymentTimeOption == DeliveryPaymentTimeOption.AT_DELIVERY_CLOSE && Status.In(DeliveryStatus.Waiting, DeliveryStatus.OnWay, DeliveryStatus.Delivered) && !isClosedOrder;
        }

        private bool CalculateCanCancelDelivery() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // Only an already saved delivery in New or Unconfirmed status can be cancelled.
            return !IsNew && IsValidDeliveryDataInput && Status.In(DeliveryStatus.New, DeliveryStatus.Unconfirmed);
        }

        private bool CalculateIsValidMarketingSource() {
            // Invalid only when all four hold: a source is required, none is chosen, sources
            // exist, and BeforeDeliverySend is set; it reads the setting from config rather than
            // the cached MarketingSourceRequired.
            return !Services.Config.DeliverySettings.MarketingSourceRequired || MarketingSource != null || !HasAvailableMarketingSource || !BeforeDeliverySend;
        }
        
        private string CalculateOrderTypeName() {
            // Falls back to a localized label when no order type can be found.
            return CalculateDeliveryOrderType()?.Name ?? Localization.Resources.OrderScreenLocalResources.UnspecifiedOrderTypeLabel;
        }

        private IOrderType? CalculateDeliveryOrderType() {
            // Order wins over LockedOrderInfo, which wins over Builder; with none of them the type
            // is null.
            if (Order != null)
                return Order.OrderType;

            if (LockedOrderInfo != null)
                return LockedOrderInfo.OrderType;

            if (Builder == null)
                return null;
            
            // A builder without an order type throws instead of returning null, so callers get an
            // ArgumentException for that state.
            if (Builder.OrderType == null)
                throw new ArgumentException("Delivery order cannot be without order type.");

            return Builder.OrderType;
        }

        private bool CalculateIsSelfService() {
            // Uses the same precedence as the order type; self-service means the pickup service
            // type.
            if (Order != null)
                return Order.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup;

            if (LockedOrderInfo != null)
                return LockedOrderInfo.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup;

            return Builder != null && Builder.IsSelfService();
        }

        /// <summary>
        /// Номер уровня представления, решения по нему принимаются только тут
        /// </summary>
        private string CalculateNumberUiWrapper() {
            // With a SourceId the number is placed into a resource format string; otherwise it is
            // written with invariant culture.
            return SourceId != null
                ? string.Format(Brarovo.Data.Properties.Resources.DeliverySplitByCashRegistersNumberFormat, Number)
                : Number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Static so it can be used as a calculation on a given model; validates against the UI
        /// culture name plus the city and country phone codes.
        /// </summary>
        private static bool CalculateIsValidPhone(DeliveryModel d) => PhoneUtils.Validate(d.Phone, Localizer.Culture.Name, d.CityPhoneCode, Services.Config.CafeSetup.Instance.CountryPhoneCode);

        private bool CalculateCanManuallyPrintDeliveryBill() {
            // Checks run in order: invalid input or no non-deleted items fail first, then a price
            // conflict; an actual printed bill then allows printing even without the approve
            // permission.
            if (!IsValidInput || !Builder.Items.WhereNotDeleted().Any())
                return false;
            
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            if (IsPrintedBillActual)
                return true;

            // Cancelled deliveries, or users without CAN_APPROVE_DELIVERY in their own
            // permissions, are refused at this point.
            if (Status == DeliveryStatus.Cancelled || !ModelFactory.ActiveSession.CurrentUserPermissions.Self.Contains(Permission.CAN_APPROVE_DELIVERY))
                return false;

            // Otherwise allowed once the delivery is past new or unconfirmed and has a courier, or
            // whenever the bill print option is MANUALLY.
            return (!IsNewOrUnconfirmed && Courier != null) || Services.Config.DeliverySettings.DeliveryBillPrintTimeOption == DeliveryBillPrintTimeOption.MANUALLY;
        }

        private bool CalculateCanSelectDeliveryServiceType() => Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New);

        /// <summary>
        /// Строка с составом заказа (для чека)
        /// </summary>
        private string CalculateProductListStringView() {
            // Order first, then LockedOrderInfo; with neither the view is an empty string.
            if (Order != null)
                return Order.ProductListStringView;
            
            if (LockedOrderInfo != null)
                return LockedOrderInfo.ProductListStringView;

            return string.Empty;
        }

        /// <summary>
        /// Строка с составом заказа для отрисовки в виде иерархии
        /// </summary>
        private string CalculateProductListHierarchicalStringView() {
            // Takes the live order's builder, or else the locked order's base order; when neither
            // exists the result is an empty string.
            return (Order == null
                    ? (Brarovo.CashServer.Services.Data.Orders.IBaseOrder)LockedOrderInfo?.BaseOrder
                    : Order.Builder
                )
                ?.GetHierarchicalStringView() 
                ?? string.Empty;
        }

        #region Validation Properties

        private bool CalculateIsValidLine1() {
            return !string.IsNullOrWhiteSpace(Address.Line1);
        }

        private bool CalculateIsValidAddress() {
            if (IsSelfService)
                return true;

            // With UseAddressCity only Line1 must be filled; otherwise both street and house must
            // be valid.
            return UseAddressCity ? IsValidLine1 : ( IsValidStreet && IsValidHouse );
        }

        private bool CalculateIsValidAddressFieldsLength() {
            if (IsSelfService)
                return true;

            // The checks short-circuit, so the first field over its limit ends the evaluation.
            return CalculateIsValidStreetLength()
                && CalculateIsValidHouseLength()
                && CalculateIsValidBuilding()
                && CalculateIsValidFlat()
                && CalculateIsValidFloor()
                && CalculateIsValidDoorphone()
                && CalculateIsValidEntrance()
                && CalculateIsValidAddressAdditional();
        }

        private bool CalculateIsValidStreetLength() {
            if (IsSelfService)
                return true;

            // A missing street passes the length check; a named street may have at most 60
            // characters.
            return Address.Street == null || Address.Street.Name.NullSafeLength() <= 60;
        }

        private bool CalculateIsValidStreet() {
            if (IsSelfService)
                return true;

            // Unlike the length check, a missing street is invalid here.
            return (Address.Street != null) && CalculateIsValidStreetLength();
        }

        private bool CalculateIsValidStreetForRestrictions() {
            if (IsSelfService)
                return true;

            var restrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();

            // если нет ограничений или нет настройки для ограничения по улицам или привязка адреса установлена, то проверка корректности адреса не нужна
            return (
                restrictions?.ZonesMode != DeliveryRestrictionsMode.MANUALLY_DEFINED
                || CurrentAddressZoneBinding != null
                || !(String.IsNullOrEmpty(Address.Index))
            );
        }

        private bool CalculateHighlightStreetError() {
            if (IsSelfService)
                return false;

            // Street highlighting follows the same split as address validity: Line1 under
            // UseAddressCity, else street and restriction checks.
            return UseAddressCity ? !IsValidLine1 : ( !IsValidStreet || !IsValidStreetForRestrictions );
        }

        private bool CalculateIsValidHouseLength() {
            if (IsSelfService)
                return true;

            // The limit comes from DeliveryAddressHelper rather than a fixed number.
            var maxHouseLength = DeliveryAddressHelper.MaxHouseLength();
            return Address.House.NullSafeLength() <= maxHouseLength;
        }

        private bool CalculateIsValidHouse() {
            if (IsSelfService)
                return true;

            if(UseAddressCity) {
                return true;
            }

            // This calculation changes the address: a house of "-" is replaced by an empty string,
            // which then passes, while " 0 " trims to "0" and fails.
            if (!string.IsNullOrEmpty(Address.House) && Address.House == "-") {
                Address.House = string.Empty;
            }

            return !Address.House.Trim().Equals("0") && CalculateIsValidHouseLength();
        }

        private bool CalculateIsValidHouseForRestrictions() {
            if (IsSelfService)
                return true;

            if (UseAddressCity) {
                return true;
            }

            // An invalid house skips the zone check; the highlight still shows the error through
            // IsValidHouse.
            if (!IsValidHouse)
                return true;

            var restrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
            // Without a zone binding the house is valid; with a binding but no restrictions it is
            // invalid, otherwise the restrictions service decides for the street, house and
            // binding source.
            return CurrentAddressZoneBinding == null || (restrictions != null && Services.DeliveryRestrictions.IsValidAddressForZoneBinding(restrictions, Address.Street, Address.House, CurrentAddressZoneBinding.Source));
        }

        private bool CalculateHighlightHouseError() => !IsValidHouse || !IsValidHouseForRestrictions;

        private bool CalculateIsValidBuilding() {
            if (IsSelfService)
                return true;
            
            return Address.Building.NullSafeLength() <= 10;
        }

        private bool CalculateIsValidFlat() {
            if (IsSelfService)
                return true;

            // Flats may have up to 100 characters when UseUaeAddressingSystem is set and 10
            // otherwise.
            var maxFlatLength = UseUaeAddressingSystem ? 100 : 10;
            return Address.Flat.NullSafeLength() <= maxFlatLength;
        }

        private bool CalculateIsValidEntrance() {
            if (IsSelfService)
                return true;

            return Address.Entrance.NullSafeLength() <= 10;
        }

        private bool CalculateIsValidFloor() {
            if (IsSelfService)
                return true;

            return Address.Floor.NullSafeLength() <= 10;
        }

        private bool CalculateIsValidDoorphone() {
            if (IsSelfService)
                return true;

            return Address.Doorphone.NullSafeLength() <= 10;
        }

        private bool CalculateIsValidAddressAdditional() {
            if (IsSelfService)
                return true;

            // Additional address info is limited to 500 characters, the same limit as the delivery
            // comment below.
            return Address.AdditionalInfo.NullSafeLength() <= 500;
        }

        private bool CalculateIsValidDeliveryComment() {
            if (IsSelfService)
                return true;

            // The comment length is not checked for self-service deliveries.
            return Comment.NullSafeLength() <= 500;
        }

        private bool CalculatePreliminaryPaymentEnabled() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // Needs an Order, valid input, CAN_EDIT_DELIVERY and an order the service allows
            // editing despite a fiscalization error.
            return Order == null ? false : IsValidInput && ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_EDIT_DELIVERY) && Services.Orders.CanEditOrderWithFiscalizationError(Order.Builder);
        }

        private bool CalculateChangePaymentTypeButtonEnabled() {
            var builder = Order == null ? (Brarovo.CashServer.Services.Data.Orders.IBaseOrder)LockedOrderInfo?.BaseOrder : Order.Builder;
            // True only if some non-prepay payment was processed externally; with no order or
            // locked order the result is false.
            return builder?.Payments.Any(p => !p.Prepay && p.Status == PaymentItemStatus.ProcessedExternally) == true;
        }

        private bool CalculateIsValidDeliveryDataInput() {
            // A null Customer makes both comparisons true, so a delivery without a customer passes
            // this part.
            bool isCorrectCustomer = Customer?.IsValidInput != false && Customer?.IsValidFieldsLength != false;
            return isCorrectCustomer && IsValidAddress && IsValidPhone && IsValidAddressFieldsLength && IsValidMarketingSource;
        }

        private bool CalculateIsValidInput() {
            // Order contents are only checked while the delivery is Unconfirmed or New; later
            // statuses need valid delivery data alone.
            return IsValidDeliveryDataInput && (this.Status.NotIn(DeliveryStatus.Unconfirmed, DeliveryStatus.New) || IsValidDeliveryOrderInput);
        }

        /// <summary>
        /// With no Order the order input counts as valid; otherwise it needs at least one product
        /// with compounds.
        /// </summary>
        private bool CalculateIsValidDeliveryOrderInput() => Order == null || Order.ProductsWithCompounds.Count > 0;

        private TimeSpan? CalculateOnWayStatusesTimeline() {
            // While OnWay this is the time elapsed since DateTime, rounded to minutes.
            return Status == DeliveryStatus.OnWay ? (ModelFactory.CurrentTime.CurrentTime - DateTime).RoundToMinutes() : null;
        }

        private TimeSpan? CalculateDeliveredStatusesTimeline() {
            // For Delivered it projects the courier's return as delivery time plus the outbound
            // trip: sent 12:00, delivered 12:30, return 13:00, so at 13:10 this gives 10 minutes
            // and at 12:40 it gives minus 20; ActualTime and LastSendTime must both be set.
            return Status != DeliveryStatus.Delivered ? null : (ModelFactory.CurrentTime.CurrentTime - (ActualTime!.Value + (ActualTime!.Value - LastSendTime!.Value))).RoundToMinutes();
        }

        private decimal CalculateTotalSum() {
            // Order total first, then the locked order's total, else zero.
            return Order != null ? Order.TotalSum : LockedOrderInfo != null ? LockedOrderInfo.TotalSum : decimal.Zero;
        }

        private bool CalculateCanSendDelivery() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // True with no courier, or a courier that is not both external and limited to the
            // external service.
            var isCurierExternal = Courier == null || !Courier.IsExternalCourier || !Courier.IsExternalServiceOnly;

            // Self-service deliveries are never sent; a Waiting delivery can be sent, and a New or
            // Unconfirmed one only when its order can be paid.
            return !IsSelfService && IsValidInput && (
                Status == DeliveryStatus.Waiting
                || (Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New) && Order != null && Order.CanPay)) && isCurierExternal;
        }

        private bool CalculateCanUnconfirmDelivery() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // Only a New delivery with a live Order can be moved back to unconfirmed.
            return Status == DeliveryStatus.New && Order != null;
        }
        private bool CalculateCanCloseDelivery() {
            if (IsOrderHasProductsWithOpenPriceConflict())
                return false;

            // Either the approve or the close permission is enough; waiter stations can never
            // close.
            if (!ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_APPROVE_DELIVERY) && !ModelFactory.ActiveSession.CurrentUserPermissions.Contains(Permission.CAN_CLOSE_DELIVERY))
                return false;
            
            if (ModelFactory.GroupSettings.IsWaiterStation)
                return false;
            
            // Delivered is accepted before the self-service branch, and OnWay is the final
            // fallback.
            if (Status == DeliveryStatus.Delivered)
                return true;

            if (IsSelfService && IsValidInput) {
                if (Status == DeliveryStatus.Waiting || (Status.In(DeliveryStatus.Unconfirmed, DeliveryStatus.New) && Order != null && Order.CanPay))
                    return true;
            }
            return Status == DeliveryStatus.OnWay;
        }

        private DateTime? CalculateLastServicePrintTime() {
            // Order, then LockedOrderInfo; otherwise the model keeps its current
            // LastServicePrintTime.
            if (Order != null)
                return Order.LastPrintTime;
            if (LockedOrderInfo != null)
                return LockedOrderInfo.LastPrintTime;
            return LastServicePrintTime;
        }

        private DateTime? CalculatePrintTime() {
            // The service print time wins over the bill time when both exist.
            if (LastServicePrintTime != null)
                return LastServicePrintTime;
            return BillTime;
        }

        /// <summary>
        /// Needs valid input and either a New delivery or a locked order to open.
        /// </summary>
        private bool CalculateCanGoToNewOrExistingOrder() => IsValidInput && (Status == DeliveryStatus.New || LockedOrderInfo != null);

        /// <summary>
        /// Shown when a confirm time already exists or confirmation is enabled in the cached
        /// settings.
        /// </summary>
        private bool CalculateIsConfirmTimeVisible()  => ConfirmTime != null || (deliveryConfirmationSettings != null && deliveryConfirmationSettings.IsConfirmationEnabled);
        
        /// <summary>
        /// Allowed without settings or with a zero interval; otherwise the delivery time must be
        /// within the interval: with 60 minutes, a delivery due in 45 minutes is allowed and one
        /// due in 90 is not.
        /// </summary>
        private bool CalculateConfirmAllowedByTime()  =>  deliveryConfirmationSettings == null || deliveryConfirmationSettings.ConfirmAllowedIntervalDuration.Equals(TimeSpan.Zero) || DateTime - ModelFactory.CurrentTime.CurrentTime <= deliveryConfirmationSettings.ConfirmAllowedIntervalDuration;

        /// <summary>
        /// Needed when time until delivery minus its duration is under the timeout: due in 80
        /// minutes, duration 40, timeout 45 gives 40, which is under 45, so confirmation is needed.
        /// </summary>
        private bool CalculateConfirmNeededByTime()   => DeliveryDurationInMinutes != null && DateTime - ModelFactory.CurrentTime.CurrentTime - TimeSpan.FromMinutes(DeliveryDurationInMinutes.Value) < Services.Config.DeliveryConfirmingTimeout;
        #endregion
        #endregion
    }
}
