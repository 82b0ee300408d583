using System;
using System.Collections.Generic;
using System.Linq;
using Wintellect.PowerCollections;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Localization.Resources;
// ReSharper disable SuggestBaseTypeForParameter

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// Класс проверяет заказ на доставку на несовместимость с текущей версией операционки ФД
    /// и отдает список проблем, которые не позволяют доставке открываться в текущей версии операционки.
    /// </summary>
    internal sealed class IncompatibilityDeliveryChecker
    {
        /// <summary>
        /// Remembers orders that were already checked, compared by the order's own equality, so
        /// each one is evaluated only once.
        /// </summary>
        private readonly HashSet<IDeliveryOrder> deliveriesCache = new HashSet<IDeliveryOrder>();

        /// <summary>
        /// Passing false means duplicate problem strings for the same order are not stored twice.
        /// </summary>
        private readonly MultiDictionary<IDeliveryOrder, string> deliveryProblems =
            new MultiDictionary<IDeliveryOrder, string>(false);

        public MultiDictionary<IDeliveryOrder, string> GetDeliveryProblems()
        {
            return deliveryProblems;
        }

        /// <returns>
        /// Если false, то у доставки есть списки, 
        /// которые нужно получить вызовом GetDeliveryProblems.
        /// </returns>
        public bool CanProceedDelivery(IDeliveryOrder delivery)
        {
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            // For an order seen before, the answer comes from the recorded problems instead of
            // checking again.
            if (!deliveriesCache.Add(delivery))
            {
                return !deliveryProblems.ContainsKey(delivery);
            }

            return CanProceedDeliveryInternal(delivery);
        }

        /// <returns>
        /// Если false, то у доставки есть списки, 
        /// которые нужно получить вызовом GetDeliveryProblems.
        /// </returns>
        private bool CanProceedDeliveryInternal(IDeliveryOrder delivery)
        {
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            var problems = new List<string>();

            CheckHasUnexpectedPreliminaryPaymentTypes(delivery, problems);

            foreach (var problem in problems)
            {
                deliveryProblems.Add(delivery, problem);
            }

            // True only when no problem was found; problems are added to the shared dictionary
            // before returning.
            return problems.Count == 0;
        }

        private void CheckHasUnexpectedPreliminaryPaymentTypes(IDeliveryOrder delivery,
            IList<string> problemList)
        {
            var unexpectedPaymentTypes =
                (from paymentItem in delivery.Payments
                 where !CheckPreliminaryPaymentTypeAllowed(paymentItem)
                 select paymentItem.Type.Name).ToList();

            // All unexpected payment type names go into one message, for example "A, B".
            if (unexpectedPaymentTypes.Count > 0)
            {
                problemList.Add(
                    string.Format(
                        DeliveryLocalResources.DeliveryWasNotSentWithUnexpectedPaymentTypesProblemTextFormat,
                        unexpectedPaymentTypes.Join(", ")));
            }
        }

        /// <summary>
        /// Ожидается, что во входящих доставках будут наличные, накладные расходы,
        /// перезвонить, оплата в кредит и новые типы оплат, обновления для которых
        /// идут вместе с этим обновлением (Интеркарта, Weldelix, карты лояльности). 
        /// </summary>
        private static bool CheckPreliminaryPaymentTypeAllowed(IPaymentItem paymentItem)
        {
            // First allowed by kind, then by the type of the additional data; anything else is
            // reported as a problem.
            if (paymentItem.Type.Kind.In(
                PaymentTypeKind.Cash,
                PaymentTypeKind.Overheads,
                PaymentTypeKind.MakeCall,
                PaymentTypeKind.DebtRepay))
            {
                return true;
            }
               
            if (paymentItem.AdditionalData is CreditPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is WeldelixPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is CardPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is ExternalPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is WriteoffPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is VoucherPaymentItemAdditionalData)
            {
                return true;
            }

            if (paymentItem.AdditionalData is BraratroCard51PaymentItemAdditionalData)
            {
                return true;
            }

            return false;
        }
    }
}
