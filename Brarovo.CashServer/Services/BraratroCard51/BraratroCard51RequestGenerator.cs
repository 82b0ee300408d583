/*
 * Turns point-of-sale orders, guest data and payment details into request objects for the
 * BraratroCard51 service. Most public Create methods check their arguments and pass them straight
 * into a request constructor. The order-based requests for update and close go through
 * CreateOrder, which builds one BraratroCard51CommonOrderConverter and hands its applied
 * discounts, prices and taxes down through GetOrderItems, ConvertItem and ConvertBaseOrderItem.
 * That chain flattens each order item into a parent row followed by child rows linked by ParentId.
 * Delivery orders also get a delivery DTO built from the delivery, its street, city and region.
 * The class holds no state besides a logger, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarimex.Pos.Contracts.Data;
using Quarimex.Pos.Contracts.Data.Guests;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.BraratroCard51.Converters;
using Brarovo.Framework.Common;
using Address = Quarimex.Pos.Contracts.Data.Deliveries.Address;
using City = Quarimex.Pos.Contracts.Data.Deliveries.City;
using Delivery = Quarimex.Pos.Contracts.Data.Deliveries.Delivery;
using DeliveryType = Quarimex.Pos.Contracts.Data.Deliveries.DeliveryType;
using Region = Quarimex.Pos.Contracts.Data.Deliveries.Region;
using Street = Quarimex.Pos.Contracts.Data.Deliveries.Street;

namespace Brarovo.CashServer.Services.BraratroCard51
{
    // Inside the namespace, so that they come before the namespaces Services.Delivery and Services.Order.
    using Delivery = Quarimex.Pos.Contracts.Data.Deliveries.Delivery;
    using Order = Quarimex.Pos.Contracts.Data.Order;

    /// <summary>
    /// All members are static and share only the read-only logger, so concurrent calls do not
    /// interfere through this class.
    /// </summary>
    public static class BraratroCard51RequestGenerator
    {
        /// <summary>
        /// Used in only one place: TryGetDeliveryAddress, when a street id cannot be resolved to a
        /// street.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (BraratroCard51RequestGenerator));

        /// <summary>
        /// Sends only the order id and not its converted items, plus the delivery DTO (null for
        /// orders that are not delivery orders). By default no cheque is generated, discounts are
        /// accepted and no timeout is given. The manual conditions are copied into a new array, so
        /// later changes to the order's list do not change the request.
        /// </summary>
        public static GetOptimalCombosRequest CreateGetOptimalCombosRequest(IBaseOrder order,
                                                                            Guid[] applicableProgramIds,
                                                                            ChequeGenerationMode chequeGenerationMode =
                                                                                ChequeGenerationMode.None,
                                                                            DiscountsMode discountsMode =
                                                                                DiscountsMode.AcceptDiscounts,
                                                                            long? timeout = null)
        {
            // Both checks run before order.BraratroCard51Info is read.
            if (order == null)
                throw new ArgumentNullException("order");
            if (applicableProgramIds == null)
                throw new ArgumentNullException("applicableProgramIds");
            return new GetOptimalCombosRequest(order.Id, TryGetDeliveryDto(order), discountsMode, chequeGenerationMode, applicableProgramIds,
                                               order.BraratroCard51Info.AppliedManualConditions.ToArray(),
                                               timeout);
        }

        /// <summary>
        /// Needs no conversion: only the order id and the program ids are sent.
        /// </summary>
        public static GetPaymentsRequest CreateGetPaymentsRequest(IBaseOrder order, Guid[] applicableProgramIds)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (applicableProgramIds == null)
                throw new ArgumentNullException("applicableProgramIds");
            return new GetPaymentsRequest(order.Id, applicableProgramIds);
        }

        /// <summary>
        /// When walletPayments is null the request gets an empty WalletPayment array. Otherwise
        /// each dictionary entry becomes one WalletPayment; for example {A: 100, B: 50} gives (A,
        /// 100) and (B, 50), in the dictionary's enumeration order. A null DynamicDiscounts
        /// dictionary likewise becomes an empty array. Coupons are sent only by number.
        /// </summary>
        public static UpdateOrderRequest CreateUpdateOrderRequest(IBaseOrder order,
                                                                  Guid[] applicableProgramIds,
                                                                  ChequeGenerationMode chequeGenerationMode =
                                                                      ChequeGenerationMode.None,
                                                                  DiscountsMode discountsMode =
                                                                      DiscountsMode.AcceptDiscounts,
                                                                  Dictionary<Guid, decimal> walletPayments = null)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (applicableProgramIds == null)
                throw new ArgumentNullException("applicableProgramIds");
            // The order is converted in full here, with prices, taxes and discounts taken from a
            // fresh BraratroCard51CommonOrderConverter built for this call.
            return new UpdateOrderRequest(CreateOrder(order),
                                          TryGetDeliveryDto(order),
                                          applicableProgramIds,
                                          order.BraratroCard51Info.Coupons.Select(coupon => coupon.Number).ToArray(),
                                          order.BraratroCard51Info.AppliedManualConditions.ToArray(),
                                          chequeGenerationMode,
                                          discountsMode,
                                          order.BraratroCard51Info.HasFixedDiscounts,
                                          order.BraratroCard51Info.DynamicDiscounts?.Select(dd =>
                                                                                             new DynamicDiscount
                                                                                             {
                                                                                                 ManualConditionId =
                                                                                                     dd.Key,
                                                                                                 Sum = dd.Value
                                                                                             })
                                           .ToArray() ?? new DynamicDiscount[]{},
                                          walletPayments?.Select(p => new WalletPayment(p.Key, p.Value)).ToArray() ??
                                          new WalletPayment[] {}
                                         );
        }

        /// <summary>
        /// Returns null for any order that does not implement IDeliveryOrder, so hall orders carry
        /// no delivery part in the requests.
        /// </summary>
        private static Delivery TryGetDeliveryDto(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            var deliveryOrder = order as IDeliveryOrder;
            if (deliveryOrder == null)
                return null;
            // The type is SelfService or Courier. Self-service orders always get a null Address,
            // because TryGetDeliveryAddress returns early for them. MarketingSource is null when
            // the delivery has no marketing source.
            return new Delivery
                   {
                       Id = deliveryOrder.Delivery.Id,
                       Date = deliveryOrder.Delivery.DeliverTime,
                       Type = deliveryOrder.IsSelfService()
                                  ? DeliveryType.SelfService
                                  : DeliveryType.Courier,
                       Address = TryGetDeliveryAddress(deliveryOrder),
						 SourceKey =  deliveryOrder.OriginName,
						 MarketingSource = deliveryOrder.Delivery.MarketingSource?.Name
						};
        }

        /// <summary>
        /// Takes the terminal group name and id from the current configuration, not from the order.
        /// CloseTime stays null until the order has CloseInfo. A missing order type gives a null
        /// OrderTypeId but an empty OrderTypeName, and PriceCategoryId is null when no price
        /// category is applied.
        /// </summary>
        private static Order CreateOrder(this IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            // A single converter is built per call, and its three outputs are shared by every row,
            // so all item sums come from the same snapshot of discounts, prices and taxes.
            var converter = new BraratroCard51CommonOrderConverter(order);
            var orderDto = new Order(order.GetOrderItems(converter.AppliedDiscounts, converter.OrderPrices, converter.OrderTaxes))
                           {
                               Id = order.Id,
                               PointOfSaleGroupName = ServiceFactory.Instance.Config.Group.Current.Name,
                               TerminalGroupId = ServiceFactory.Instance.Config.Group.Current.Id,
                               Number = order.Number,
                               OpenTime = order.OpenTime,
                               CloseTime = order.CloseInfo?.CloseTime,
                               OrderTypeId = order.OrderType?.Id,
                               OrderTypeName = order.OrderType?.Name ?? string.Empty,
                               IsSplitBill = order.BraratroCard51Info.OrderSplit,
                               PriceCategoryId = order.AppliedPriceCategory?.PriceCategory.Id
                           };
            return orderDto;
        }

        /// <summary>
        /// Skips deleted root items, and also product items whose dish is marked IsForPurchase.
        /// Every remaining root item expands into one or more rows.
        /// </summary>
        private static OrderItem[] GetOrderItems(this IBaseOrder order,
                                                 IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
                                                 IOrderPrices orderPrices,
                                                 IOrderTaxes orderTaxes)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            // ToArray forces ConvertItem's lazy iterators to run right away, while the converter's
            // data is current. It also means any argument exception from ConvertItem is thrown
            // here.
            return order.Items.Where(i => !i.IsDeleted() && !(i is IProductOrderItem && ((IProductOrderItem) i).Dish.IsForPurchase))
                        .SelectMany(i => ConvertItem(i, appliedDiscounts, order.Combos, order, orderPrices, orderTaxes))
                        .ToArray();
        }

        /// <summary>
        /// This is an iterator, so its argument checks and conversion run only when the result is
        /// enumerated, not when it is called. Time-pay services give a Product row plus one
        /// Modifier row per rate schedule entry. Product items give a Product row plus Modifier
        /// rows for their choice bindings. Compound items give component rows and modifier rows,
        /// but no row for the compound item itself. A cooking item that is neither a product nor a
        /// compound yields nothing.
        /// </summary>
        private static IEnumerable<OrderItem> ConvertItem(IRootOrderItem orderItem,
                                                          IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
                                                          IReadOnlyCollection<IOrderCombo> existingCombos,
                                                          IBaseOrder order,
                                                          IOrderPrices orderPrices,
                                                          IOrderTaxes orderTaxes)
        {
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");
            if (appliedDiscounts == null)
                throw new ArgumentNullException("appliedDiscounts");
            if (existingCombos == null)
                throw new ArgumentNullException("existingCombos");
            if(order == null)
                throw new ArgumentNullException("order");
            if (orderPrices == null)
                throw new ArgumentNullException("orderPrices");
            if (orderTaxes == null)
                throw new ArgumentNullException("orderTaxes");
            
            // Time-pay rows get no comment, no combo information and no size.
            var timePayService = orderItem as ITimePayServiceOrderItem;
            if (timePayService != null)
            {
                yield return ConvertBaseOrderItem(timePayService,
                                                  null,
                                                  appliedDiscounts,
                                                  order,
                                                  orderPrices,
                                                  orderTaxes,
                                                  timePayService.PrintTime,
                                                  null,
                                                  OrderItem.OrderItemType.Product,
                                                  null);
                // Each rate schedule entry becomes a Modifier row whose ParentId is the service's
                // id.
                foreach (var scheduleEntry in timePayService.RateScheduleEntries)
                {
                    yield return ConvertBaseOrderItem(scheduleEntry,
                                                      timePayService.Id,
                                                      appliedDiscounts,
                                                      order,
                                                      orderPrices,
                                                      orderTaxes,
                                                      timePayService.PrintTime,
                                                      null,
                                                      OrderItem.OrderItemType.Modifier,
                                                      null);
                }
            }
            else
            {
                // Any root item that is not a time-pay service must be an ICookingOrderItem;
                // otherwise this cast throws InvalidCastException.
                var order_item = (ICookingOrderItem) orderItem; 
                // Returns null when no combo holds this item. It throws if two or more combos hold
                // the item's id among their group values.
                var combo = existingCombos.SingleOrDefault(c =>
                                                           c.OrderRootItemsByGroups.ContainsValue(order_item
                                                                                                      .Id));
                OrderItem.ComboItemInformation comboInfo = null;
                if (combo != null)
                {
                    // Finds the group key that maps to this item. Single throws if the item
                    // appears under more than one group of the same combo.
                    var groupIdAndComboEntry = combo.OrderRootItemsByGroups.Single(
                        p => p.Value == orderItem.Id);
                    // Combo information goes only onto top-level rows (the product, the primary
                    // component and the secondary component), never onto modifier rows. The size
                    // name is null when the combo has no size.
                    comboInfo = new OrderItem.ComboItemInformation(combo.Id,
                                                                   combo.SourceActionId,
                                                                   groupIdAndComboEntry.Key.GroupId,
                                                                   combo.Size?.Name);
                }
                // The comment is sent only when it exists and is not deleted. Like combo
                // information, it is attached only to top-level rows.
                var comment = order_item.Comment != null && !order_item.Comment.Deleted
                                  ? order_item.Comment.Comment
                                  : null;
                var productOrderItem = orderItem as IProductOrderItem;
                if (productOrderItem != null)
                {
                    yield return ConvertBaseOrderItem(productOrderItem,
                                                      null,
                                                      appliedDiscounts,
                                                      order,
                                                      orderPrices,
                                                      orderTaxes,
                                                      productOrderItem.PrintTime,
                                                      comment,
                                                      OrderItem.OrderItemType.Product,
                                                      comboInfo,
                                                      productOrderItem.ProductSize);

                    // Each choice binding entry becomes a Modifier row whose ParentId is the
                    // product's id.
                    foreach (var choiceEntry in productOrderItem.ChoiceBindingEntries)
                    {
                        yield return ConvertBaseOrderItem(choiceEntry,
                                                          productOrderItem.Id,
                                                          appliedDiscounts,
                                                          order,
                                                          orderPrices,
                                                          orderTaxes,
                                                          productOrderItem.PrintTime,
                                                          null,
                                                          OrderItem.OrderItemType.Modifier,
                                                          null);
                    }
                }
                else
                {
                    // Example: a compound item with one common modifier, one modifier on each
                    // component and a secondary component yields five rows. These are the primary,
                    // the common modifier, the primary's modifier, the secondary and the
                    // secondary's modifier.
                    var compoundOrderItem = orderItem as ICompoundOrderItem;
                    if (compoundOrderItem != null)
                    {
                        // The primary component's ParentId is the compound item's id, which has no
                        // row of its own. The receiver links the two components only through this
                        // shared parent id.
                        yield return ConvertBaseOrderItem(compoundOrderItem.PrimaryComponent,
                                                          compoundOrderItem.Id,
                                                          appliedDiscounts,
                                                          order,
                                                          orderPrices,
                                                          orderTaxes,
                                                          compoundOrderItem.PrintTime,
                                                          comment,
                                                          OrderItem.OrderItemType.PrimaryComponent,
                                                          comboInfo,
                                                          compoundOrderItem.ProductSize);

                        // Common modifiers hang under the primary component's id, not the
                        // compound's, and are marked CommonModifier so they can be told apart from
                        // the primary's own modifiers.
                        foreach (var modifier in compoundOrderItem.CommonModifiers)
                        {
                            yield return ConvertBaseOrderItem(modifier,
                                                              compoundOrderItem.PrimaryComponent.Id,
                                                              appliedDiscounts,
                                                              order,
                                                              orderPrices,
                                                              orderTaxes,
                                                              compoundOrderItem.PrintTime,
                                                              null,
                                                              OrderItem.OrderItemType.CommonModifier,
                                                              null);
                        }

                        // The primary component's own modifiers are parented to the primary
                        // component's id.
                        foreach (var modifier in compoundOrderItem.PrimaryComponent.Modifiers)
                        {
                            yield return ConvertBaseOrderItem(modifier,
                                                              compoundOrderItem.PrimaryComponent.Id,
                                                              appliedDiscounts,
                                                              order,
                                                              orderPrices,
                                                              orderTaxes,
                                                              compoundOrderItem.PrintTime,
                                                              null,
                                                              OrderItem.OrderItemType.Modifier,
                                                              null);
                        }
                        // A compound item without a secondary component yields only the primary
                        // component and the modifier rows above.
                        if (compoundOrderItem.SecondaryComponent != null)
                        {
                            yield return ConvertBaseOrderItem(compoundOrderItem.SecondaryComponent,
                                                              compoundOrderItem.Id,
                                                              appliedDiscounts,
                                                              order,
                                                              orderPrices,
                                                              orderTaxes,
                                                              compoundOrderItem.PrintTime,
                                                              comment,
                                                              OrderItem.OrderItemType.SecondaryComponent,
                                                              comboInfo,
                                                              compoundOrderItem.ProductSize);

                            // The secondary component's modifiers are parented to its own id, not
                            // the primary's.
                            foreach (var modifier in compoundOrderItem.SecondaryComponent.Modifiers)
                            {
                                yield return ConvertBaseOrderItem(modifier,
                                                                  compoundOrderItem.SecondaryComponent.Id,
                                                                  appliedDiscounts,
                                                                  order,
                                                                  orderPrices,
                                                                  orderTaxes,
                                                                  compoundOrderItem.PrintTime,
                                                                  null,
                                                                  OrderItem.OrderItemType.Modifier,
                                                                  null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one request row. The three sums come from BraratroCard51OrderItemConverter; Sum is
        /// requested with its last flag false, and all three use the same prices, taxes and applied
        /// discounts so they stay consistent with each other.
        /// </summary>
        private static OrderItem ConvertBaseOrderItem(IDishOrderEntry orderEntry,
                                                      Guid? parentId,
                                                      IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts,
                                                      IBaseOrder order,
                                                      IOrderPrices orderPrices,
                                                      IOrderTaxes orderTaxes,
                                                      DateTime? printTime,
                                                      string comment,
                                                      OrderItem.OrderItemType type,
                                                      OrderItem.ComboItemInformation comboItemInformation,
                                                      IProductSize productSize = null)
        {
            if (orderEntry == null)
                throw new ArgumentNullException("orderEntry");
            // ProductCategory and Size are null when the entry has no category or no product size
            // is passed; only top-level rows pass a size. IsSplitBill is set per row by whether
            // the entry's id is in the order's SplitComboItems.
            return new OrderItem
                   {
                       Id = orderEntry.Id,
                       ParentId = parentId,
                       Amount = orderEntry.Amount,
                       ProductCode = orderEntry.Dish.Num,
                       ProductName = orderEntry.Dish.Name,
                       ProductCategory = orderEntry.Category == null ? null : orderEntry.Category.Name,
                       PrintTime = printTime,
                       Comment = comment,
                       Size = productSize?.Name,
                       ItemType = type,
                       ComboInformation = comboItemInformation,
                       Sum =
                           BraratroCard51OrderItemConverter.GetItemSum(orderEntry, orderPrices, orderTaxes, appliedDiscounts, order, false),
                       SumAfterDiscount =
                           BraratroCard51OrderItemConverter.GetItemSumAfterDiscount(orderEntry,
                                                                                orderPrices,
                                                                                orderTaxes,
                                                                                appliedDiscounts,
                                                                                order),
                       SumAfterAllDiscounts =
                           BraratroCard51OrderItemConverter.GetItemSumAfterAllDiscount(orderEntry,
                                                                                   orderPrices,
                                                                                   orderTaxes,
                                                                                   appliedDiscounts,
                                                                                   order),
                       IsSplitBill = order.BraratroCard51Info.SplitComboItems.Contains(orderEntry.Id)
                   };
        }

        /// <summary>
        /// Returns null for self-service, for a missing address, and for an address whose StreetId
        /// is Guid.Empty. It also returns null, with a warning, when the street id cannot be
        /// resolved. In all these cases the delivery is still sent, only without an address.
        /// </summary>
        private static Address TryGetDeliveryAddress(this IDeliveryOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");
            if (order.IsSelfService())
                return null;
            
            var brarovo_address = order.Delivery.Address;
            // Guid.Empty is treated the same as no address, so TryGetStreet is not called for it.
            if (brarovo_address == null || brarovo_address.StreetId == Guid.Empty)
                return null;
            var street = brarovo_address.TryGetStreet();
            if (street == null)
            {
                // Only this failure is logged; the other null returns are silent.
                Log.Warn($"Could not get street by id {brarovo_address.StreetId}");
                return null;
            }
            // Region is optional and stays null when the address has none; the street and its city
            // are always filled.
            return new Address
                   {
                       Street = street.CreateStreet(),
                       Region = brarovo_address.Region?.CreateRegion()
                   };
        }

        /// <summary>
        /// The city is converted via CreateCity, which throws ArgumentNullException when the street
        /// has no city.
        /// </summary>
        private static Street CreateStreet(this IStreet street)
        {
            if (street == null)
                throw new ArgumentNullException("street");
            return new Street
                   {
                       Name = street.Name,
                       City = street.City.CreateCity()
                   };
        }

        /// <summary>
        /// The Deleted flag is copied as is, so a deleted city is still sent, carrying that flag.
        /// </summary>
        private static City CreateCity(this ICity city)
        {
            if (city == null)
                throw new ArgumentNullException("city");
            return new City
                   {
                       Id = city.Id,
                       Name = city.Name,
                       Deleted = city.Deleted
                   };
        }

        private static Region CreateRegion(this IRegion region)
        {
            if (region == null)
                throw new ArgumentNullException("region");
            return new Region
                   {
                       Id = region.Id,
                       Name = region.Name
                   };
        }

        /// <summary>
        /// Only the payments array is checked. The order and transaction ids are passed on even
        /// when they are Guid.Empty.
        /// </summary>
        public static PayRequest CreatePayRequest(Guid orderId,
                                                  Guid transactionId,
                                                  WalletPayment[] payments)
        {
            if (payments == null)
                throw new ArgumentNullException("payments");
            return new PayRequest(orderId, transactionId, payments);
        }

        /// <summary>
        /// Uses the same full conversion as the update request, including the delivery DTO. It does
        /// not send program ids, coupons, discount modes or wallet payments.
        /// </summary>
        public static CloseRequest CreateCloseRequest(IBaseOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            return new CloseRequest(order.CreateOrder(), TryGetDeliveryDto(order));
        }

        /// <summary>
        /// This method and the next three wrap ids without any validation, so Guid.Empty passes
        /// through.
        /// </summary>
        public static CancelPayRequest CreateCancelPayRequest(Guid orderId, Guid transactionId)
        {
            return new CancelPayRequest(orderId, transactionId);
        }

        public static AbortRequest CreateAbortRequest(Guid orderId)
        {
            return new AbortRequest(orderId);
        }

        public static ResetRequest CreateResetRequest(Guid orderId)
        {
            return new ResetRequest(orderId);
        }

        public static RefundRequest CreateRefundRequest(Guid orderId, Guid transactionId)
        {
            return new RefundRequest(orderId, transactionId);
        }

        /// <summary>
        /// Only null is rejected; empty strings pass through unchanged.
        /// </summary>
        public static BindCardToPhoneRequest CreateBindCardToPhoneRequest(string cardNumber, string phoneNumber)
        {
            if (cardNumber == null)
                throw new ArgumentNullException("cardNumber");
            if (phoneNumber == null)
                throw new ArgumentNullException("phoneNumber");
            return new BindCardToPhoneRequest
                   {
                       CardNumber = cardNumber,
                       PhoneNumber = phoneNumber
                   };
        }

        /// <summary>
        /// Both values must be non-null; the request is built from them as given.
        /// </summary>
        public static SetGuestFindFaceIdRequest CreateSetGuestFindFaceIdRequest(string findFaceId,
                                                                                AuthData authData)
        {
            if (findFaceId == null)
                throw new ArgumentNullException("findFaceId");
            if (authData == null)
                throw new ArgumentNullException("authData");
            return new SetGuestFindFaceIdRequest(findFaceId, authData);
        }

        /// <summary>
        /// Only the guest is checked. referrerAuthData may be null and is passed on as it is.
        /// </summary>
        public static SetReferrerRequest CreateSetGuestCustomerReferrerRequest(AuthData guestAuthData,
                                                                               AuthData[] referrerAuthData)
        {
            if (guestAuthData == null)
                throw new ArgumentNullException("guestAuthData");
            return new SetReferrerRequest(guestAuthData, referrerAuthData);
        }
        /// <summary>
        /// This overload names the referrer by id, so the auth data array sent is null.
        /// </summary>
        public static SetReferrerRequest CreateSetGuestCustomerReferrerRequest(AuthData guestAuthData,
                                                                               Guid referrerId)
        {
            if (guestAuthData == null)
                throw new ArgumentNullException("guestAuthData");
            return new SetReferrerRequest(guestAuthData,null, referrerId);
        }

        /// <summary>
        /// The authorization data is first turned into the API's form via AuthDataConverter.ToApi.
        /// </summary>
        public static UserWalletsRequest CreateUserWalletsRequestRequest(AuthorizationData authData)
        {
            if (authData == null)
                throw new ArgumentNullException("authData");
            return new UserWalletsRequest(AuthDataConverter.ToApi(authData));
        }

        public static CertificateInfoRequest CreateCertificateInfoRequest(string number)
        {
            if (number == null)
                throw new ArgumentNullException("number");
            return new CertificateInfoRequest {Number = number};
        }

        /// <summary>
        /// Only the name is required; every other field may be null and is copied as given.
        /// </summary>
        public static RegisterGuestRequest CreateRegisterGuestRequest(string name,
                                                                      string surname,
                                                                      string phoneNumber,
                                                                      string cardNumber,
                                                                      string email,
                                                                      string comment,
                                                                      DateTime? birthday,
                                                                      Sex? sex)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            return new RegisterGuestRequest
                   {
                       Name = name,
                       Surname = surname,
                       PhoneNumber = phoneNumber,
                       CardNumber = cardNumber,
                       Email = email,
                       Comment = comment,
                       Birthday = birthday,
                       Sex = sex
                   };
        }

        /// <summary>
        /// Guid.Empty is rejected here, and is reported as an ArgumentNullException.
        /// </summary>
        public static UnbindAllCouponsFromOrderRequest CreateUnbindAllCouponsFromOrderRequest(Guid orderId)
        {
            if(orderId == Guid.Empty)
                throw new ArgumentNullException("orderId");
            return new UnbindAllCouponsFromOrderRequest
                   {
                       OrderId = orderId
                   };
        }

        /// <summary>
        /// No argument checks are made: a null comboGroups or order fails at its first use. Prices
        /// and taxes are computed only for the combo group items, and the tax calculation gets an
        /// empty discount list.
        /// </summary>
        public static GetComboPriceRequest
            CreateGetComboPriceRequest(Guid comboSourceActionId, ICollection<ComboGroupPricingInfo> comboGroups,
                                       IBaseOrder order, string size = null)
        {
            // Prices are calculated for the group items in the context of the order, and are then
            // reused for taxes and row sums.
            var orderPrices =
                ServiceFactory.Instance.PriceList.CalculateOrderPrices(comboGroups.Select(g => g.OrderItem),
                                                                       order);
            var orderTaxes = ServiceFactory.Instance.PriceList.CalculateOrderTaxes(comboGroups.Select(g => g.OrderItem), order, orderPrices,
                                                                                   new List<IAppliedDiscountItem>());
            // ConvertItem gets empty discounts and empty combos, so every row has no combo
            // information and its sums reflect no discounts. The inner ToArray runs each group's
            // iterator right away. A group item that is neither a time-pay nor a cooking item
            // throws InvalidCastException here.
            return new GetComboPriceRequest(comboSourceActionId,
                                            comboGroups.Select(g => new ComboGroupInfo()
                                                                    {
                                                                        ComboGroupId = g.GroupId,
                                                                        OrderItemWithModifiers = ConvertItem(g.OrderItem, new IAppliedDiscountItem[]{},new IOrderCombo[]{}, order, orderPrices, orderTaxes).ToArray()
                                                                    }).ToArray(),
                                            size,
                                            order.AppliedPriceCategory?.PriceCategory.Id);
        }

        /// <summary>
        /// The coupon numbers are copied into an array in their given order; duplicates are kept,
        /// and the order id is not checked.
        /// </summary>
        public static ValidateCouponsRequest CreateValidateCouponsRequest(Guid orderId,
                                                                          IEnumerable<string> couponsNumbers)
        {
            if (couponsNumbers == null)
                throw new ArgumentNullException("couponsNumbers");
            return new ValidateCouponsRequest
                   {
                       OrderId = orderId,
                       Coupons = couponsNumbers.ToArray()
                   };
        }
    }
}
