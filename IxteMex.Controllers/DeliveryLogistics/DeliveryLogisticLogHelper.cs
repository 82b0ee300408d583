/*
 * Builds the human-readable text that the delivery logistics code writes to its log. The event
 * methods return a one-line header naming a logistics event, often followed by an "Additional
 * event info" block describing the delivery, couriers or settings involved. The DTO methods turn
 * the requests sent to the courier-assignment and come-back-time services, and their responses,
 * into multi-line dumps. The templates nest through repeated String.Format passes, so every header
 * text is built once in a static field and reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers.DeliveryLogistics
{
    internal static class DeliveryLogisticLogHelper
    {
        #region LogmessageTemplates
        /// <summary>
        /// The header puts the event text between "===" markers, with a newline before and after,
        /// so each event stands out as its own block in the log.
        /// </summary>
        private static readonly string logHeader = String.Concat(Environment.NewLine, "==={0}===", Environment.NewLine);

        /// <summary>
        /// Slot {0} takes an already formatted header and {1} the details, which start on a new
        /// line after the "Additional event info:" label.
        /// </summary>
        private static readonly string additionalInfoFormat = String.Concat("{0}", Environment.NewLine,
        "Additional event info:", Environment.NewLine,
        "{1}");

        /// <summary>
        /// Formatting logHeader with a string that itself contains "{0}" leaves that placeholder in
        /// the result, because format arguments are not parsed again. The result is a second
        /// template, such as "===Try start assignment with event type : {0}.===" with its newlines,
        /// which each event field below fills with its own event name.
        /// </summary>
        private static readonly string startAssignmentFormat = String.Format(logHeader,
        "Try start assignment with event type : {0}.");

        /// <summary>
        /// This uses the same two-stage trick as startAssignmentFormat, but for events where a
        /// computed assignment result cannot be applied.
        /// </summary>
        private static readonly string cannotApplyResultFormat = String.Format(logHeader,
        "Cannot apply result to deliveries with event type : {0}.");
        #endregion

        #region EventProcessing

        /// <summary>
        /// Each event header is formatted once, when the class is initialized, so the methods that
        /// return a bare header only hand back the cached string.
        /// </summary>
        private static readonly string logisticsInitedEventText =
            String.Format(startAssignmentFormat, "initialization logistics");
        public static string LogisticsInited()
        {
            return logisticsInitedEventText;
        }

        private static readonly string CookingCompletedOrWaitingDeliveriesAddedEventText =
            String.Format(startAssignmentFormat, "cooking completed or waiting deliveries added");
        /// <summary>
        /// This and the other single-delivery event methods reject a null delivery up front, so the
        /// exception names the caller's argument. The header is then joined with the delivery's
        /// number, id and order status.
        /// </summary>
        public static string CookingCompletedOrWaitingDeliveriesAdded(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format(additionalInfoFormat,
                CookingCompletedOrWaitingDeliveriesAddedEventText, DeliveryModelInfo(delivery));
        }

        private static readonly string TimeToCookDeliveriesAddedEventText =
            String.Format(startAssignmentFormat, "time to cook deliveries added");

        public static string TimeToCookDeliveriesAdded(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format(additionalInfoFormat,
                TimeToCookDeliveriesAddedEventText, DeliveryModelInfo(delivery));
        }

        private static readonly string PersonalSessionChangedEventText =
            String.Format(startAssignmentFormat, "personal seesion changed");

        /// <summary>
        /// The two lists get no null check here. An empty list yields nothing after its colon, for
        /// example "Couriers opened session: " followed on the next line by the closed-session
        /// names.
        /// </summary>
        public static string PersonalSessionChanged(List<IUser> openedSessionCouriers, List<IUser> closedSessionCouriers)
        {
            string openedSessionCouriersString =
                String.Format("Couriers opened session: {0}", openedSessionCouriers.Select(u => u.ToString()).Join(", "));
            string closedSessionCouriersString =
                String.Format("Couriers closed session: {0}", closedSessionCouriers.Select(u => u.ToString()).Join(", "));
            // The opened and closed lines are separated by a newline, so they appear as two lines
            // of the info block.
            string logString = String.Format("{0} {1}{2}", openedSessionCouriersString, Environment.NewLine, closedSessionCouriersString);
            return String.Format(additionalInfoFormat, PersonalSessionChangedEventText, logString);
        }
        
        private static readonly string DeliveryPropertyChangedEventText =
            String.Format(startAssignmentFormat, "some delivery property changed");

        public static string DeliveryPropertyChanged(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format(additionalInfoFormat,
                DeliveryPropertyChangedEventText, DeliveryModelInfo(delivery));
        }

        private static readonly string DeliveriesWithClosedOrCancelledStatusAddedEventText =
           String.Format(startAssignmentFormat, "deliveries with closed or cancelled status added");

        public static string DeliveriesWithClosedOrCancelledStatusAdded(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format(additionalInfoFormat,
                DeliveriesWithClosedOrCancelledStatusAddedEventText, DeliveryModelInfo(delivery));
        }

        private static readonly string CookingStartedDeliveriesBackToWaitingToCookEventText =
            String.Format(startAssignmentFormat, "cooking started deliveries back to waiting to cook");

        public static string CookingStartedDeliveriesBackToWaitingToCook(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format(additionalInfoFormat,
                CookingStartedDeliveriesBackToWaitingToCookEventText, DeliveryModelInfo(delivery));

        }

        private static readonly string LogisticsSettingsChangedEventText =
            String.Format(startAssignmentFormat, "logistics settings changed");

        /// <summary>
        /// The builder is passed directly to String.Format, which writes its ToString() text into
        /// the info slot.
        /// </summary>
        public static string LogisticsSettingsChanged(bool enabledOncurrentTerminal, string terminalAddress)
        {
            var logString = new StringBuilder();
            logString.AppendFormatLine("Enabled on current terminal: {0}", enabledOncurrentTerminal);
            logString.AppendFormatLine("Terminal address: {0}", terminalAddress);

            return String.Format(additionalInfoFormat, LogisticsSettingsChangedEventText, logString);
        }

        /// <summary>
        /// This and the following three events use cannotApplyResultFormat and take no details.
        /// Only ErrorInLogisticsService adds text, in its case the error reason.
        /// </summary>
        private static readonly string CourierHasLoggedOutEventText =
            String.Format(cannotApplyResultFormat, "courier has logged out");
        public static string CourierHasLoggedOut()
        {
            return CourierHasLoggedOutEventText;
        }

        private static readonly string CourierNowOnWayEventText =
            String.Format(cannotApplyResultFormat, "courier now on way");
        public static string CourierNowOnWay()
        {
            return CourierNowOnWayEventText;
        }

        private static readonly string CannotGetLockToApplyResultEventText =
            String.Format(cannotApplyResultFormat, "cannot get lock to apply result");
        public static string CannotGetLockToApplyResult()
        {
            return CannotGetLockToApplyResultEventText;
        }

        private static readonly string OneOfSplitDeliveriesNowOnWayEventText =
            String.Format(cannotApplyResultFormat, "one of split deliveries now on way");
        public static string OneOfSplitDeliveriesNowOnWay()
        {
            return OneOfSplitDeliveriesNowOnWayEventText;
        }

        private static readonly string ErrorInLogisticsServiceEventText =
            String.Format(cannotApplyResultFormat, "error in logistics service");
        /// <summary>
        /// The errorReason argument is not checked and is inserted as given into the info block.
        /// </summary>
        public static string ErrorInLogisticsService(string errorReason)
        {
            return String.Format(additionalInfoFormat, ErrorInLogisticsServiceEventText, errorReason);
        }

        /// <summary>
        /// Unlike the other events, this header uses logHeader directly, so it has no "Try start
        /// assignment" or "Cannot apply result" prefix.
        /// </summary>
        private static readonly string ApplyingResultToDeliveriesEventText =
            String.Format(logHeader, "Applying result to deliveries.");

        public static string ApplyingResultToDeliveries()
        {
            return ApplyingResultToDeliveriesEventText;
        }

        /// <summary>
        /// This uses the start-assignment template, so the come-back-time event logs as an
        /// assignment attempt.
        /// </summary>
        private static readonly string ComeBackTimeCalculatedEventText =
            String.Format(startAssignmentFormat, "come back time caclulated");
        public static string CouriersComeBackTimeCalculated()
        {
            return ComeBackTimeCalculatedEventText;
        }

        /// <summary>
        /// This repeats the null check from its public callers, so any later caller that skips the
        /// check still gets an ArgumentNullException rather than a failure inside the format.
        /// </summary>
        private static string DeliveryModelInfo(IDeliveryInfoModel delivery)
        {
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }

            return String.Format("Number: {0}, Id: {1}, Delivery order status: {2}.", delivery.NumberUiWrapper,
                delivery.Id, delivery.DeliveryOrderStatus);
        }
        #endregion

        #region DtoInfo
        /// <summary>
        /// The dump has the terminal address, then one line per order under "Deliveries:", then one
        /// line per courier under "Couriers:". A null entry in either list throws from OrderDtoInfo
        /// or CourierDtoInfo, so no partial dump is returned.
        /// </summary>
        public static string AssignCouriersToOrderRequestInfo(AssignCouriersToOrdersRequestDto request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            var sb = new StringBuilder();

            sb.AppendFormatLine("Terminal address: {0}", request.TerminalAddress);
            sb.AppendLine("Deliveries: ");
            request.Orders.ForEach(o => sb.AppendLine(OrderDtoInfo(o)));

            sb.AppendLine("Couriers: ");
            request.Couriers.ForEach(c => sb.AppendLine(CourierDtoInfo(c)));

            return sb.ToString();
        }

        public static string CalculateCouriersComeBackTimeInfo(CourierComeBackTimeRequestDto request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            var sb = new StringBuilder();

            sb.AppendFormatLine("Terminal address: {0}", request.TerminalAddress);
            sb.AppendLine("Couriers with deliveries: ");
            // Each pair links a courier (Key) to an order (Value). They are written as two
            // consecutive lines followed by a blank line, which keeps the pairs apart in the log.
            request.CouriersWithOrder.ForEach(pair =>
            {
                CourierDto courier = pair.Key;
                OrderDto order = pair.Value;

                sb.AppendLine(CourierDtoInfo(courier));
                sb.AppendLine(OrderDtoInfo(order));
                sb.AppendLine();
            });
                       
            return sb.ToString();
        }

        private static string OrderDtoInfo(OrderDto order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }


            // The address fields are joined with single spaces. An empty or null part leaves an
            // extra space, for example "City Street 5 " when Building is empty.
            string orderAddress = String.Format("{0} {1} {2} {3}", order.Address.City, order.Address.Street, order.Address.House, order.Address.Building);

            // The nullable courier id and predicted time go through GetValueOrFakeDefault, so
            // orders with and without these values share one line shape.
            return String.Format("Number: {0}, Id: {1}, Address: {2}, Courier id: {3}, Delivery time: {4}, Predicted time: {5}", order.Number, order.Id, orderAddress, order.CourierId.GetValueOrFakeDefault(), order.DeliveryTime, order.PredictedTime.GetValueOrFakeDefault());
        }

        private static string CourierDtoInfo(CourierDto courier)
        {
            if (courier == null)
            {
                throw new ArgumentNullException("courier");
            }

            return String.Format("Name: {0}, Id: {1}, Start working hours: {2}, Rating: {3}", courier.Name, courier.Id, courier.StartWorkingHours.GetValueOrFakeDefault(), courier.Rating);
        }

        /// <summary>
        /// The dump depends on the response's top-level error type. On success it lists the routes
        /// and the per-order errors, each only when present. On any other error type it logs only
        /// that error type and its text.
        /// </summary>
        public static string AssignCouriersToOrdersResponseDtoInfo(AssignCouriersToOrdersResponseDto response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            var sb = new StringBuilder();

            if (response.ErrorType == RequestErrorType.WITHOUT_ERROR)
            {
                sb.AppendLine("Request has been successfully processed.");

                // Routes and OrdersWithErrors are checked for null separately, so a successful
                // response may contain either one, both or neither.
                if (response.Routes != null)
                {
                    sb.AppendLine("Routes: ");
                    response.Routes.ForEach(route =>
                    {
                        sb.AppendFormatLine("Courierd id: {0}", route.CourierId);
                        sb.AppendLine("Path: ");
                        // Legs are printed sorted by Time, not in list order, so the log shows the
                        // visiting sequence. For example, legs at 10:30 and 10:05 print the 10:05
                        // leg first.
                        route.Path.OrderBy(leg => leg.Time).ForEach(leg => sb.AppendFormatLine("Order id: {0}, Time: {1}", leg.OrderId, leg.Time));
                        sb.AppendLine();
                    });
                }

                if (response.OrdersWithErrors != null)
                {
                    // Each errored order gets its own line with its order id, error type and error
                    // text, even though the response as a whole succeeded.
                    sb.AppendFormatLine("Orders with errors: ");
                    response.OrdersWithErrors.ForEach(o => sb.AppendFormatLine("Order id: {0}, Error type: {1}, Error text: {2}", o.OrderId, o.ErrorType, o.Error));
                }
            }
            else
            {
                sb.AppendLine("Error occurred while processing the request.");
                sb.AppendFormatLine("Error type: {0}, Error text: {1}", response.ErrorType, response.Error);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns null, not an empty string, when the response has no come-back list, so callers
        /// must allow for a null log text.
        /// </summary>
        public static string CourierComeBackTimeResponseDtoInfo(CourierComeBackTimeResponseDto response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }

            var sb = new StringBuilder();

            if (response.CouriersComeBackTimes == null)
            {
                return null;
            }

            sb.AppendLine("Couriers come back infos: ");
            // Every entry starts with its courier id. Then it gets either the come-back time, when
            // that entry's own error type is WITHOUT_ERROR, or that entry's error type and text.
            // This means one failed courier does not hide the results for the others.
            response.CouriersComeBackTimes.ForEach(comeBackInfo =>
            {
                sb.AppendFormatLine("Courier id: {0}", comeBackInfo.CourierId.GetValueOrFakeDefault());

                if (comeBackInfo.ErrorType == RequestErrorType.WITHOUT_ERROR)
                {
                    sb.AppendFormatLine("Come back time: {0}", comeBackInfo.ComeBackTime.GetValueOrFakeDefault());
                }
                else
                {
                    sb.AppendFormatLine("Error occurred while processing the request");
                    sb.AppendFormatLine("Error type: {0}, Error text: {1}", comeBackInfo.ErrorType, comeBackInfo.Error);
                }
            });

            return sb.ToString();
        }
        #endregion
    }
}
