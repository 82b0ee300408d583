/*
 * Keeps a delivery model in step with cash-server data and works out the delivery status shown for
 * it. Update copies fields from a delivery order entity and customer inside update and batch
 * scopes, then puts the dirty flag back. CalculateDeliveryOrderStatus maps the stored Status to a
 * DeliveryOrderStatus; for new deliveries it goes to the time-based, kitchen-processing or
 * product-state helpers. The other public members handle address zone binding, operator
 * assignment, organization details, customer replacement and order type changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DataEditors.Customers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Locks;
using Brarovo.Data.Settings;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace IxteMex.Model.Deliveries
{
    internal sealed partial class DeliveryModel :
        DisposableModelBase<DeliveryModel>,
        IDeliveryModel
    {
        #region Model

        /// <summary>
        /// Обновить кэшированные данные
        /// </summary>
        public void Update(IDeliveryOrderEntity order, ICustomerEntity customer)
        {
            // The entity must describe this same delivery; a different Id throws ArgumentException
            // before any state is touched.
            if (order.Id != Id)
            {
                throw new ArgumentException("Wrong cash server delivery id.");
            }

            // This is a reference comparison, so only the very same instance is skipped; an equal
            // but newly built entity is applied again.
            if (ReferenceEquals(order, lastSeenOrder) && !HasUnappliedChanges)
            {
                return;
            }

            // Saves the dirty flag so that the server-sourced assignments below do not leave the
            // model marked as edited; it is restored once both scopes have closed.
            var oldHasUnappliedChanges = IsDirty;
            lastSeenOrder = order;
            // Worked out only for the log line; nothing below uses it.
            var paymentBeforeSendDelivery = IsPaymentBeforeSendDelivery(order.Status, order.Delivery.Status);
            Log.InfoFormat("Updating delivery: Number = {0}, OrderId = {1}, DeliveryId = {2}, OrderStatus = {3}, DeliveryStatus = {4}, PaymentBeforeSendDelivery = {5}", 
                order.Number, order.Id, order.Delivery.Id, order.Status, order.Delivery.Status, paymentBeforeSendDelivery);
            // Both scopes wrap every assignment and are disposed in reverse order when the block
            // ends, including when an exception is thrown.
            using (InUpdate())
            using (BatchUpdate())
            {
                // A local copy that is passed to UpdateOrder. For example, server status
                // Unconfirmed with confirmation disabled or with no settings: UpdateOrder receives
                // New, while Status below still gets Unconfirmed.
                var orderDeliveryStatus = order.Delivery.Status;
                var lastSendTime = order.Delivery.LastSendTime;
                if (orderDeliveryStatus == DeliveryStatus.Unconfirmed
                    && (deliveryConfirmationSettings == null
                        || !deliveryConfirmationSettings.IsConfirmationEnabled))
                {
                    orderDeliveryStatus = DeliveryStatus.New;
                }

                // A null customer leaves the current Customer untouched. An existing customer
                // model is updated in place; otherwise a new one is built through ReplaceCustomer.
                if (customer != null)
                {
                    if (Customer != null)
                    {
                        Customer.Update(customer);
                    }
                    else
                    {
                        ReplaceCustomer(customer);
                    }
                }

                SourceId = order.Delivery.SourceId;
                CreateTime = order.Delivery.CreateTime;
                DateTime = order.Delivery.DeliverTime;
                ConfirmTime = order.Delivery.ConfirmTime;
                LastSendTime = lastSendTime;
                BillTime = order.Delivery.BillDateTime;
                ActualTime = order.Delivery.ActualTime;
                CloseTime = order.Delivery.CloseTime;
                CancelTime = order.Delivery.CancelTime;
                CookingFinishTime = order.Delivery.CookingFinishTime;
                PackedTime = order.Delivery.PackedTime;
                PredictedCookingCompleteTime = order.Delivery.PredictedCookingCompleteTime;
                PredictedDeliveryTime = order.Delivery.PredictedDeliveryTime;
                DeliveryDurationInMinutes = order.Delivery.DeliveryDurationInMinutes;
                FixedRestrictions = order.Delivery.FixedRestrictions;
                // Checks the raw server status, not the adjusted local one, so an Unconfirmed
                // delivery never shows the button even when it was lowered to New above.
                ShowChangePaymentTypeButton = Services.Config.CashServerConfig.EnableChangePaymentTypeForDelivery 
                    && order.Delivery.Status != DeliveryStatus.Closed
                    && order.Delivery.Status != DeliveryStatus.Cancelled
                    && order.Delivery.Status != DeliveryStatus.New
                    && order.Delivery.Status != DeliveryStatus.Unconfirmed;
                Number = order.Number;
                Comment = order.Delivery.Comment;
                Courier = order.Delivery.GetDeliveryCourier();
                IsCourierSelectedManually = order.Delivery.IsCourierSelectedManually;
                CourierDebtSum = order.Delivery.CourierDebtSum;

                // With no current ride, both RideStatus and RideEcsId become null.
                RideStatus = order.Delivery.CurrentRide?.Status;
                RideEcsId = order.Delivery.CurrentRide?.ExternalCourierServiceId;
                RideStatusProblemComment = Services.Deliveries.TryGetRideStatusProblemCommentText(order.Delivery.CurrentRide);
                LastDefaultTerminalDeliveryDurationInMinutes = order.Delivery.LastDefaultTerminalDeliveryDurationInMinutes;
                LastVerifiedDeliveryRestrictionsHash = order.Delivery.LastVerifiedDeliveryRestrictionsHash;
                
                Operator = order.Delivery.DeliveryOperator;
                MarketingSource = order.Delivery.MarketingSource;

                ExternalNumber = order.ExternalNumber;
                BillPrinted = order.Delivery.BillPrinted;
                IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
                Phone = order.Delivery.Phone;
                PhoneExtension = order.Delivery.PhoneExtension;
                CustomerName = order.Delivery.CustomerName;
                Email = order.Delivery.Email;
                HasProblem = order.Delivery.HasProblem;
                ProblemComment = order.Delivery.ProblemComment;
                UseUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();
                UseAddressLookup = DeliveryAddressHelper.IsAddressSettingsLookup();
                // With an address, the address model is refreshed and city input is used when
                // settings ask for it or the street id is empty or default. Without one, the
                // address model keeps its previous values and only the settings decide.
                if (order.Delivery.Address != null)
                {
                    Address.Update(order.Delivery.Address);
                    UseAddressCity = DeliveryAddressHelper.IsAddressSettingsCity() ||
                                     DeliveryAddressHelper.IsEmptyOrDefaultStreetId(order.Delivery.Address.StreetId);
                }
                else
                {
                    UseAddressCity = DeliveryAddressHelper.IsAddressSettingsCity();
                }

                // Runs after the address, courier and lookup flags above are set.
                NormalizeAddressAndCourierInput();
                SourceKey = order.OriginName;
                SplitBetweenPersons = order.Delivery.SplitBetweenPersons;
                Location = OrderLocation.TryCreate(order.Delivery.Latitude, order.Delivery.Longitude);

                // Status takes the server value unchanged; only UpdateOrder sees the
                // Unconfirmed-to-New adjustment.
                Status = order.Delivery.Status;
                UpdateOrder(order, orderDeliveryStatus);
            }
            IsDirty = oldHasUnappliedChanges;
        }

        /// <summary>
        /// Unconfirmed, Waiting, Closed and Cancelled map one to one, OnWay and Delivered map to
        /// their moving states, and New is resolved by the order's contents. A status outside these
        /// cases throws NotSupportedException.
        /// </summary>
        private DeliveryOrderStatus CalculateDeliveryOrderStatus()
        {
            switch (Status) {
                case DeliveryStatus.Unconfirmed:
                    return DeliveryOrderStatus.Unconfirmed;
                case DeliveryStatus.New:
                    // With no order model or no non-deleted products, only the clock can decide.
                    if (Order == null || Order.NotDeletedProductsWithCompounds.Count == 0)
                    {
                        return CalculateTimeToCookStatus();
                    }
                    
                    if (Order.State == TableServiceState.Closed)
                    {
                        return CalculateTimeToCookStatus();
                    }
                    
                    // A printed bill is treated as finished cooking, whatever the kitchen reports.
                    if (Order.State == TableServiceState.BillPrinted)
                    {
                        return DeliveryOrderStatus.CookingCompleted;
                    }
                    
                    {
                        // A known kitchen processing status takes precedence over per-item states.
                        var orderProcessingStatus = Builder.ProcessingStatus;
                        if (orderProcessingStatus != null)
                        {
                            return KitchenOrderStatusToDeliveryOrderStatus(orderProcessingStatus.Value);
                        }

                        // Gathers the states of plain products and of compound items (those in
                        // NotDeletedProductsWithCompounds that implement IOrderItemCompoundModel).
                        // The count check above keeps this list from being empty when it reaches
                        // Min.
                        var orderItemsProductStates =
                            Order.NotDeletedProducts.Select(p => p.State)
                                 .Concat(Order.NotDeletedProductsWithCompounds.OfType<IOrderItemCompoundModel>().Select(p => p.State))
                                 .ToList();

                        return CalculateCookingStatus(orderItemsProductStates);
                    }
                case DeliveryStatus.Waiting:
                    return DeliveryOrderStatus.Waiting;
                case DeliveryStatus.OnWay:
                    if (OnWayStatusesTimeline == null || OnWayStatusesTimeline <= TimeSpan.Zero)
                    {
                        return DeliveryOrderStatus.OnWayGoesToClient;
                    }
                    
                    return DeliveryOrderStatus.OnWayGoesToClient;
                case DeliveryStatus.Delivered:
                    if (DeliveredStatusesTimeline == null || DeliveredStatusesTimeline <= TimeSpan.Zero)
                    {
                        return DeliveryOrderStatus.DeliveredGoesToBase;
                    }
                    
                    return DeliveryOrderStatus.DeliveredGoesToBase;
                case DeliveryStatus.Closed:
                    return DeliveryOrderStatus.Closed;
                case DeliveryStatus.Cancelled:
                    return DeliveryOrderStatus.Cancelled;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Example: delivery at 18:00, now 17:00, duration 40 minutes gives 60 − 40 = 20 minutes,
        /// still waiting. At 17:30 the result is −10; with a 15-minute processing timeout, −10 + 15
        /// &gt; 0 gives TimeToCook. Past that, TimeToCook still holds while the delivery is younger
        /// than the timeout.
        /// </summary>
        private DeliveryOrderStatus CalculateTimeToCookStatus()
        {
            var timeDiff = DateTime - ModelFactory.CurrentTime.CurrentTime;
            // A missing duration counts as zero, so the cooking deadline becomes the delivery time
            // itself.
            var deliveryDuration = DeliveryDurationInMinutes.HasValue
                ? TimeSpan.FromMinutes(DeliveryDurationInMinutes.GetValueOrDefault())
                : TimeSpan.Zero;
            var timeToCookDiff = timeDiff - deliveryDuration;
            
            if (timeToCookDiff > TimeSpan.Zero)
            {
                return DeliveryOrderStatus.WaitingTimeToCook;
            }
            
            // Either condition is enough: the cooking deadline is within the timeout, or the
            // delivery was created less than one timeout ago.
            if (timeToCookDiff + Services.Config.DeliveryProcessingTimeout > TimeSpan.Zero
                || CreateTime + Services.Config.DeliveryProcessingTimeout - ModelFactory.CurrentTime.CurrentTime >
                TimeSpan.Zero)
            {
                return DeliveryOrderStatus.TimeToCook;
            }
            
            return DeliveryOrderStatus.TimeToCookExceeded;
        }

        private DeliveryOrderStatus CalculateCookingStatus(IEnumerable<OrderProductState> productStates)
        {
            // The smallest state decides the status, so one item still in PrintedNotCooking keeps the
            // whole order in the time-based status. Min throws on an empty sequence, and any state
            // not listed ends in the exception below.
            switch (productStates.Min())
            {
                case OrderProductState.PrintedNotCooking:
                    return CalculateTimeToCookStatus();
                case OrderProductState.CookingStarted:
                    return DeliveryOrderStatus.CookingStarted;
                case OrderProductState.CookingCompleted:
                    return DeliveryOrderStatus.CookingCompleted;
                case OrderProductState.Packed:
                    return DeliveryOrderStatus.Packed;
                // Served and deleted items count as packed, so they do not hold the order at an
                // earlier status.
                case OrderProductState.Served:
                case OrderProductState.Deleted:
                    return DeliveryOrderStatus.Packed;
            }

            throw new ArgumentOutOfRangeException("minState");
        }

        /// <summary>
        /// The sets are checked from most advanced to least, so a status found in more than one set
        /// gets the most advanced result. A status in none of them throws.
        /// </summary>
        private DeliveryOrderStatus KitchenOrderStatusToDeliveryOrderStatus(OrderProcessingStatus orderProcessingStatus)
        {
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForPacked))
            {
                return DeliveryOrderStatus.Packed;
            }
            
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForCooked))
            {
                return DeliveryOrderStatus.CookingCompleted;
            }
            
            if (orderProcessingStatus.In(Services.Deliveries.ProcessingStatusesForCooking))
            {
                return DeliveryOrderStatus.CookingStarted;
            }

            throw new ArgumentOutOfRangeException("orderProcessingStatus");
        }

        public decimal CourierDebtSum { get; set; }

        public long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }
        
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }
        #endregion
            
        #region Model interface

        /// <summary>
        /// The binding is cleared for self-service, for a missing street, for missing restrictions,
        /// and when zones are not manually defined. Otherwise a zone is looked up by street, house
        /// and index.
        /// </summary>
        public void UpdateCurrentAddressZoneBinding()
        {
            var deliveryRestrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions(); 
            if (IsSelfService || Address.Street == null || deliveryRestrictions == null)
            {
                SetAddressZoneBinding(null);
                return;
            }

            if (deliveryRestrictions.ZonesMode != DeliveryRestrictionsMode.MANUALLY_DEFINED)
            {
                SetAddressZoneBinding(null);
                return;
            }

            var zone = Services.DeliveryRestrictions.TryToFindZoneAddressBindingByAddress(
                deliveryRestrictions, Address.Street, Address.House, Address.Index);

            if (zone != null)
            {
                // A new binding model is made only when the found zone differs from the current
                // binding's source, so an unchanged zone keeps the existing model.
                if (CurrentAddressZoneBinding == null || CurrentAddressZoneBinding.Source != zone)
                {
                    SetAddressZoneBinding(ModelFactory.GetZoneAddressBindingModel(zone, Address.Street));
                }
            }
            else
            {
                // When no zone matches but the current binding belongs to the same street, that
                // binding is kept rather than cleared.
                if (CurrentAddressZoneBinding != null && CurrentAddressZoneBinding.Street == Address.Street)
                {
                    return;
                }
                SetAddressZoneBinding(null);
            }
        }

        /// <summary>
        /// Acts only when no operator is set, the source key is not blank and a current user
        /// exists. It then marks the model dirty and saves straight away with the given lock token.
        /// </summary>
        public void AssignDeliveryOperatorIfNeeded(ILockedObjectsToken token)
        {
            if (Operator == null && !SourceKey.IsNullOrWhiteSpace() && CurrentUser != null)
            {
                Operator = CurrentUser;
                IsDirty = true;
            
                SaveChanges(token);
            }
        }
        
        public OrganizationDetailsInfo GetOrganizationDetailsInfo()
        {
            // Returns null without looking at payments when requisites are not required.
            if (Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.NOT_REQUIRED)
            {
                return null;
            }

            // Uses the loaded order's builder when there is one, otherwise the locked order's base
            // order. If both are missing, the result is null.
            IBaseOrder baseOrder = Order != null ? Order.Builder : LockedOrderInfo?.BaseOrder;
            
            // Returns the details of the first payment that carries them, or null when none does.
            return baseOrder?.Payments.Where(p => p.OrganizationDetailsInfo != null)
                .Select(p => p.OrganizationDetailsInfo)
                .FirstOrDefault();
        }

        public ICustomerModel ReplaceCustomer(ICustomerEntity customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }
            var oldCustomer = Customer;
            // The new model is registered through AddDisposable. Pending edits from the old model
            // move onto it through RebaseChanges before it replaces Customer.
            var newCustomer = AddDisposable(
                ModelFactory.CreateCustomerModel(customer, Services.Config.CorporatedProps.PersonalDataProcessingSettings));
            if (oldCustomer != null)
            {
                newCustomer.RebaseChanges(oldCustomer);
            }
            Customer = newCustomer;
            // The old model is disposed only after Customer points to the new one.
            if (oldCustomer != null)
            {
                oldCustomer.Dispose();
            }
            return Customer;
        }

        public void ChangeOrderType(IOrderType orderType, bool serviceTypeChanged)
        {
            if (orderType == null)
            {
                throw new ArgumentNullException("orderType");
            }
            
            // The order type always changes. The customer and address steps below run only when
            // the service type changed too.
            Order.ChangeType(orderType);

            if (!serviceTypeChanged)
            {
                return;
            }
            
            // Without a customer, switching to self-service only clears the original address.
            if (Customer == null)
            {
                if (IsSelfService)
                {
                    CustomerOriginalAddress = null;
                }
                
                return;
            }

            if (IsSelfService)
            {
                // Disposes the current address models and rebuilds the list from the base
                // customer's addresses, one new address model for each.
                Customer.Addresses.DisposeItemsAndClear();
                Customer.Addresses.AddRange(
                    Customer.BaseCustomer.Addresses.Select(
                        cashServerAddress => ModelFactory.GetAddress().Update(cashServerAddress)));
                        
                CustomerOriginalAddress = null;
            }
            else if (Customer.MainAddress != null)
            {
                // Copies the customer's main address into the delivery address before the list is
                // rebuilt. If there is no main address, nothing here changes.
                Address.Assign(Customer.MainAddress);
                Customer.Addresses.DisposeItemsAndClear();
                Customer.Addresses.AddRange(
                    Customer.BaseCustomer.Addresses.Select(
                        cashServerAddress => ModelFactory.GetAddress().Update(cashServerAddress)));
                // Points to the first rebuilt address whose fields equal the main address, or null
                // if none matches.
                CustomerOriginalAddress = Customer.Addresses.FirstOrDefault(a => a.FieldsEqualsTo(Customer.MainAddress));
            }
        }
        #endregion
    }
}
