/*
 * Builds and saves user events that describe delivery orders. Most public methods start from
 * CreateDeliveryEvent, which sets the optional user and the auth user and then calls
 * FillCommonAttributes. That method fills delivery-level attributes through SetDeliveryAttributes
 * and order-level ones through SetDeliveryOrderAttributes. The Fire methods add any event-specific
 * attributes and call SaveEvent, while CreateDeliveryEdited returns the builder unsaved. Ride
 * events go through FillRideAttributes, which adds the ride ids and saves; the emergency-cancel
 * event has no order and calls SetDeliveryAttributes directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data.FrontEvents
{
    internal static class DeliveryEventsHelper
    {
        #region Internal methods

        internal static void FireDeliveryProblemChanged(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            CreateDeliveryEvent("deliveryProblemChanged", order, authUser, customer).SaveEvent();
        }

        internal static void FireDeliveryCreatedToBlackListCustomer(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            // The customer's blacklist reason is added on top of the common attributes. Because
            // customer is dereferenced here, this event needs a non-null customer, even though the
            // common path accepts a null one.
            CreateDeliveryEvent("deliveryOrderCreatedToBlackListUser", order, authUser, customer)
                .SetAttribute("blackListReason", customer.BlackListReason)
                .SaveEvent();
        }

        internal static void FireDeliveryCreated(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            CreateDeliveryEvent("deliveryOrderCreated", order, authUser, customer).SaveEvent();
        }

        /// <summary>
        /// Unlike the Fire methods, this returns the builder without saving, so the caller can add
        /// edit-specific attributes and must call SaveEvent itself. When user is given, it is
        /// recorded beside auth.
        /// </summary>
        internal static IUserEventBuilder CreateDeliveryEdited(
            IDeliveryOrder order, IUser authUser, ICustomer customer, IUser user = null
        )
        {
            return CreateDeliveryEvent("deliveryOrderEdited", order, authUser, customer, user);
        }

        internal static void FireDeliverySplit(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            CreateDeliveryEvent("deliveryOrderSplit", order, authUser, customer).SaveEvent();
        }

        internal static void FireDeliveryCancelled(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            CreateDeliveryEvent("deliveryOrderCancelled", order, authUser, customer).SaveEvent();
        }

        internal static void FireDeliveryOrderTypeChanged(IDeliveryOrder order, IUser authUser, ICustomer customer)
        {
            CreateDeliveryEvent("deliveryOrderTypeChanged", order, authUser, customer).SaveEvent();
        }

        /// <summary>
        /// Used when only the delivery is at hand. The number and persons count come from the
        /// caller, no auth user is set, and no order-level attributes such as items or sum are
        /// added.
        /// </summary>
        internal static void FireDeliveryEmergencyCancelled(IDelivery delivery, int number, int personsCount, ICustomer customer)
        {
            var builder = new UserEventBuilder("deliveryEmergencyCancelled");
            SetDeliveryAttributes(builder, delivery, number, personsCount, customer);
            // Self-service is inferred here from the missing address, whereas order-based events
            // take it from order.IsSelfService().
            builder.SetAttribute(
                "deliveryIsSelfService", delivery.Address == null
            );
            builder.SaveEvent();
        }

        internal static void FireDeliveryDelayPrediction(
            IDeliveryOrder order, IUser authUser, DateTime actualCookingCompleteTime, ICustomer customer
        )
        {
            // Both predicted times are read with .Value, so they must be set before this is
            // called, or InvalidOperationException is thrown. The actual cooking completion time
            // comes from the caller.
            CreateDeliveryEvent("deliveryDelayPrediction", order, authUser, customer)
                .SetAttribute(
                "deliveryPredictedCookingCompleteTime",
                order.Delivery.PredictedCookingCompleteTime.Value
                )
                .SetAttribute(
                    "deliveryPredictedDeliveryTime",
                    order.Delivery.PredictedDeliveryTime.Value
                )
                .SetAttribute(
                    "deliveryCookingCompleteTime",
                    actualCookingCompleteTime
                )
                .SaveEvent();
        }

        /// <summary>
        /// Each ride event reads order.Delivery.CurrentRide, which FillRideAttributes dereferences,
        /// so a ride must exist; saving happens inside FillRideAttributes.
        /// </summary>
        internal static void FireDeliveryRideCreated(IDeliveryOrder order, IUser authUser, ICustomer customer)
            => FillRideAttributes(
                CreateDeliveryEvent(
                    "deliveryRideCreated",
                    order,
                    authUser,
                    customer
                ),
                order.Delivery.CurrentRide
            );

        internal static void FireDeliveryRideEcsCourierAssigned(IDeliveryOrder order, IUser authUser, ICustomer customer)
            => FillRideAttributes(
                CreateDeliveryEvent(
                    "deliveryRideEcsCourierAssigned",
                    order,
                    authUser,
                    customer
                ),
                order.Delivery.CurrentRide
                );

        internal static void FireDeliveryRideCanceled(IDeliveryOrder order, IUser authUser, ICustomer customer)
            => FillRideAttributes(
                CreateDeliveryEvent(
                    "deliveryRideCanceled",
                    order,
                    authUser,
                    customer
                    ),
                order.Delivery.CurrentRide);

        internal static void FireDeliveryRideFinished(IDeliveryOrder order, IUser authUser, ICustomer customer)
            => FillRideAttributes(
                CreateDeliveryEvent(
                    "deliveryRideFinished",
                    order,
                    authUser,
                    customer
                ),
                order.Delivery.CurrentRide);

        /// <summary>
        /// Adds the ride's id as a string and its external id, then saves, so nothing more can be
        /// added to the event after this call.
        /// </summary>
        internal static void FillRideAttributes(IUserEventBuilder userEventBuilder, Ride ride) =>
            userEventBuilder.SetAttribute("rideNumber", ride.Id.ToString())
                .SetAttribute("rideExternalNumber", ride.ExternalId)
                .SaveEvent();

        #endregion

        #region Private methods

        /// <summary>
        /// Returns an unsaved builder. The user attribute is skipped when user is null, while auth
        /// is set in every case before the common attributes.
        /// </summary>
        private static IUserEventBuilder CreateDeliveryEvent(
            string eventType, IDeliveryOrder order, IUser authUser, ICustomer customer, IUser user = null
        )
        {
            var builder = new UserEventBuilder(eventType);
            if (user != null)
            {
                builder.SetAttribute("user", user);
            }
            builder.SetAttribute("auth", authUser);
            FillCommonAttributes(builder, order, customer);
            return builder;
        }

        internal static void FillCommonAttributes(
            IUserEventBuilder userEventBuilder, IDeliveryOrder order, ICustomer customer)
        {
            // The order's number and InitialGuestsAmount become the delivery number and the
            // persons count.
            SetDeliveryAttributes(
                userEventBuilder, order.Delivery, order.Number, order.InitialGuestsAmount, customer
            );
            SetDeliveryOrderAttributes(userEventBuilder, order);
        }

        private static void SetDeliveryOrderAttributes(IUserEventBuilder builder, IDeliveryOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Adds the items as a single-line text view, the result sum computed by the orders
            // service, and the order's own self-service flag.
            builder.SetAttribute("deliveryItems", order.GetLinearStringView());
            builder.SetAttribute("deliverySum", ServiceFactory.Instance.Orders.GetResultSum(order));
            builder.SetAttribute("deliveryIsSelfService", order.IsSelfService());
        }

        private static void SetDeliveryAttributes(
            IUserEventBuilder builder, IDelivery delivery, int number, int personsCount, ICustomer customer)
        {
            builder.SetAttribute("deliveryDate", delivery.DeliverTime);
            // Invariant culture keeps the number's text independent of the server's locale.
            builder.SetAttribute("deliveryNumber", number.ToString(CultureInfo.InvariantCulture));
            if (delivery.Address != null)
            {
                builder.SetAttribute("deliveryAddress", delivery.Address.StringView(false));
            }
            // The terminal text is the company name and the current group name joined by a colon
            // and a space, so "A" and "B" give "A: B". The same text fills both terminal
            // attributes.
            var terminal = ServiceFactory.Instance.Config.CorporatedProps.CompanyName + @": " +
                            ServiceFactory.Instance.Config.Group.Current.Name;
            builder.SetAttribute("modifyDeliveryTerminal", terminal);
            builder.SetAttribute("deliveryTerminal", terminal);
            // A known customer is described from its profile. Otherwise the delivery's own phone
            // and name are used, and ConvertDeliveryCustomer throws if that phone is null.
            builder.SetAttribute(
                "deliveryCustomer",
                customer != null
                    ? ConvertCustomer(customer)
                    : ConvertDeliveryCustomer(delivery.Phone, delivery.CustomerName)
            );
            builder.SetAttribute("deliveryStatus", delivery.Status.ConvertToString());
            // Actual and close times are added only when set, so a missing time leaves no
            // attribute at all.
            if (delivery.ActualTime.HasValue)
            {
                builder.SetAttribute("deliveryActualTime", delivery.ActualTime.Value);
            }
            if (delivery.CloseTime.HasValue)
            {
                builder.SetAttribute("deliveryCloseTime", delivery.CloseTime.Value);
            }
            // An external courier takes precedence over the internal one, so an event carries at
            // most one of deliveryEcsCourier and deliveryCourier.
            if (delivery.ExternalCourierServiceData?.Courier != null)
            {
                var externalCourier = delivery.ExternalCourierServiceData.Courier;
                // Whitespace-only values are dropped and the rest are trimmed and joined by
                // JoinWithComma; for example, name " X " and phone "  " give "X".
                var personalData = new List<string>
                {
                    externalCourier.Name,
                    externalCourier.Phone
                }.Where(data => !data.IsNullOrWhiteSpace());

                var courier = personalData
                    .Select(data => data.Trim())
                    .JoinWithComma();

                builder.SetAttribute("deliveryEcsCourier", courier);
            }
            else if (delivery.Courier != null)
            {
                builder.SetAttribute("deliveryCourier", delivery.Courier.Name);
            }
            if (delivery.DeliveryOperator != null)
            {
                builder.SetAttribute("deliveryOperator", delivery.DeliveryOperator.Name);
            }
            // Comment, problem flag, problem comment and cancel comment are set on every event
            // whatever their values. The cancel cause name is added only when a cause exists.
            builder.SetAttribute("deliveryComment", delivery.Comment);

            builder.SetAttribute("deliveryHasProblem", delivery.HasProblem);
            builder.SetAttribute("deliveryProblemComment", delivery.ProblemComment);

            if (delivery.CancelCause != null)
            {
                builder.SetAttribute("deliveryCancelCause", delivery.CancelCause.Name);
            }
            builder.SetAttribute("deliveryCancelComment", delivery.CancelComment);

            builder.SetAttribute("deliveryPersonsCount", personsCount);
        }

        /// <summary>
        /// Builds one space-separated line. The name and surname always come first, then the main
        /// phone, main email and card number through localized format patterns, then the raw
        /// comment, each only when present.
        /// </summary>
        private static string ConvertCustomer(ICustomer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }
            var customerStrings = new List<string>
            {
                customer.NameSurname()
            };

            var phone = customer.GetMainPhone();
            if (phone != null)
            {
                customerStrings.Add(string.Format(BrdLocalResources.PhoneNumberFormat, phone.Number));
            }
            var email = customer.GetMainEmail();
            if (email != null)
            {
                customerStrings.Add(string.Format(BrdLocalResources.EmailFormat, email.Value));
            }
            if (!customer.CardNumber.IsNullOrEmpty())
            {
                customerStrings.Add(string.Format(BrdLocalResources.CardNumberFormat, customer.CardNumber));
            }
            if (!customer.Comment.IsNullOrEmpty())
            {
                customerStrings.Add(customer.Comment);
            }
            return customerStrings.Join(" ");
        }

        private static string ConvertDeliveryCustomer(string phone, string customerName)
        {
            // The phone is required because it is the one part always written. The name goes first
            // only when it is non-empty, separated from the formatted phone by a space.
            if (phone == null)
            {
                throw new ArgumentNullException(nameof(phone));
            }
            var customerStrings = new List<string>();
            if (!customerName.IsNullOrEmpty())
            {
                customerStrings.Add(customerName);
            }
            customerStrings.Add(string.Format(BrdLocalResources.PhoneNumberFormat, phone));
            return customerStrings.Join(" ");
        }

        #endregion
    }
}
