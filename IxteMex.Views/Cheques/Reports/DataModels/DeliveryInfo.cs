/*
 * Immutable snapshot of one delivery order for report templates. It holds identifiers, the
 * restaurant legal name and tax id, customer and contact data, address and comments, staff names,
 * and the receive, print and delivery times. It also holds a reprint counter and flags for
 * payment, self-service and a per-person split. The constructor copies every argument into a
 * get-only property without checks or defaults, so callers decide what empty values look like.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.Common;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Cheques.Reports.DataModels
{
    [Serializable]
    public sealed class DeliveryInfo
    {
        /// <summary>
        /// Returns the name of the user of the current active session from the service factory, or
        /// an empty string when no session is active.
        /// </summary>
        private static string GetManager()
        {
            var currentSession = ServiceFactory.Instance.CurrentUser.ActiveSession;
            // Without a session there is no user to read, and returning the empty string keeps the
            // result non-null.
            if (currentSession == null)
                return string.Empty;
            return currentSession.User.Name;
        }

        public Guid OrderId { get; }

        public Guid DeliveryId { get; }

        public int DeliveryNumber { get; }

        public string RestourantLegalName { get; }

        public string TaxId { get; }

        public string CustomerNameAndPatronymic { get; }

        public string CustomerSurname { get; }

        public string PhoneNumber { get; }

        public string PhoneExtension { get; }

        public string Address { get; }

        public string Region { get; }

        public string AdressComment { get; }

        public string Comments { get; }

        public string DiscountCardNumber { get; }

        public string Manager { get; }

        public string Courier { get; }

        public string DeliveryOperator { get; }

        public DateTime DeliveryReceiveTime { get; }

        public DateTime DeliveryBillPrintTime { get; }

        public int RepeatDeliveryBillNumber { get; }

        public bool IsPrintedBillActual { get; }

        public DateTime DeliverTime { get; }

        public bool IsPayed { get; }

        public bool IsSelfService { get; }

        public bool SplitBetweenPersons { get; }

        public int PersonsCount { get; }

        /// <summary>
        /// Each parameter maps one-to-one onto the property of the same name, in declaration order.
        /// The adjacent receive and print times share a type, so swapping them compiles without
        /// complaint.
        /// </summary>
        public DeliveryInfo(Guid orderId, Guid deliveryId, int deliveryNumber, string restourantLegalName, string taxId,
            string customerNameAndPatronymic, string customerSurname, string phoneNumber, string phoneExtension, string address,
            string region, string adressComment, string comments, string discountCardNumber, string manager, string courier,
            string deliveryOperator, DateTime deliveryReceiveTime, DateTime deliveryBillPrintTime, int repeatDeliveryBillNumber,
            bool isPrintedBillActual, DateTime deliverTime, bool isPayed, bool isSelfService, bool splitBetweenPersons, int personsCount)
        {
            OrderId = orderId;
            DeliveryId = deliveryId;
            DeliveryNumber = deliveryNumber;
            RestourantLegalName = restourantLegalName;
            TaxId = taxId;
            CustomerNameAndPatronymic = customerNameAndPatronymic;
            CustomerSurname = customerSurname;
            PhoneNumber = phoneNumber;
            PhoneExtension = phoneExtension;
            Address = address;
            Region = region;
            AdressComment = adressComment;
            Comments = comments;
            DiscountCardNumber = discountCardNumber;
            Manager = manager;
            Courier = courier;
            DeliveryOperator = deliveryOperator;
            DeliveryReceiveTime = deliveryReceiveTime;
            DeliveryBillPrintTime = deliveryBillPrintTime;
            RepeatDeliveryBillNumber = repeatDeliveryBillNumber;
            IsPrintedBillActual = isPrintedBillActual;
            DeliverTime = deliverTime;
            IsPayed = isPayed;
            IsSelfService = isSelfService;
            SplitBetweenPersons = splitBetweenPersons;
            PersonsCount = personsCount;
        }
    }
}
