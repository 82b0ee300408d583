/*
 * Builds the delivery view for templates from a service-layer delivery order, using a shared
 * ConvertContext. The constructor first registers itself with the context. It then copies the
 * delivery fields, wraps the courier and operator users through the context, and builds a Customer
 * and an optional Address. Finally it converts the underlying order through the same context.
 * Almost every value is read from order.Delivery, so a null Delivery throws NullReferenceException
 * at the first such read.
 */
using System;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common.Phone;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class Delivery : IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery
    {
        /// <summary>
        /// Both arguments are required. Nested conversions reuse the given context, so it must be
        /// the one used for the whole document being built.
        /// </summary>
        internal Delivery(Services.Data.Deliveries.IDeliveryOrder order, ConvertContext context)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Registration comes before any nested conversion, including the order conversion
            // further down. Moving it later would change what the context holds while the nested
            // conversions run.
            context.Register(order, this);
            DeliveryId = order.Delivery.Id;
            // The null-safe wrap variant is used for courier and operator, which match the
            // CanBeNull properties. A delivery without a courier gets a null Courier instead of
            // failing.
            Courier = context.WrapContext.NullSafeWrapOrGetWrapped(order.Delivery.Courier);
            DeliveryOperator = context.WrapContext.NullSafeWrapOrGetWrapped(order.Delivery.DeliveryOperator);
            Status = order.Delivery.Status.Convert();
            Number = order.Number;
            Comment = order.Delivery.Comment;
            Created = order.Delivery.CreateTime;
            ConfirmTime = order.Delivery.ConfirmTime;
            DeliverTime = order.Delivery.DeliverTime;
            PrintTime = order.Delivery.PrintTime;
            CookingFinishTime = order.Delivery.CookingFinishTime;
            BillTime = order.Delivery.BillDateTime;
            ActualDeliverTime = order.Delivery.ActualTime;
            CancelTime = order.Delivery.CancelTime;
            CourierSendTime = order.Delivery.LastSendTime;
            CloseTime = order.Delivery.CloseTime;
            CancelCause = order.Delivery.CancelCause?.Name;
            // A Customer is always created, even when GetCustomer returns null; it then falls back
            // to the delivery's CustomerName. This property is therefore non-null here despite its
            // CanBeNull mark.
            Customer = new Customer(order.Delivery.GetCustomer(), order.Delivery.CustomerName);
            // Address is null when the delivery has no address. Templates must check for that
            // before reading its fields.
            Address = order.Delivery.Address == null
                        ? null
                        : new Address(order.Delivery.Address);
            // The contact phone is normalized the same way as customer phones. The extension is
            // kept separately and is not formatted.
            Phone = order.Delivery.Phone.ConvertToInternationalFormat();
            PhoneExtension = order.Delivery.PhoneExtension;
            Email = order.Delivery.Email;
            HasProblem = order.Delivery.HasProblem;
            ProblemComment = order.Delivery.ProblemComment;
            // The person count comes from the order's initial guest amount, not from the delivery
            // record.
            PersonCount = order.InitialGuestsAmount;
            SplitBetweenPersons = order.Delivery.SplitBetweenPersons;
            IsSelfService = order.IsSelfService();
            // The cast makes the order be passed to ConvertOrGetConverted as an IBaseOrder rather
            // than as the delivery order type.
            Order = context.ConvertOrGetConverted((Services.Data.Orders.IBaseOrder)order);
            PredictedCookingCompleteTime = order.Delivery.PredictedCookingCompleteTime;
            IsAsap = order.Delivery.IsAsap;
            RepeatDeliveryBillNumber = order.Delivery.RepeatDeliveryBillNumber;
            IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
        }

        public Guid DeliveryId { get; }
        [CanBeNull]
        public IxteMex.PrintTemplates.RmsEntityWrappers.IUser Courier { get; }
        [CanBeNull]
        public IxteMex.PrintTemplates.RmsEntityWrappers.IUser DeliveryOperator { get; }
        public DeliveryStatus Status { get; }
        public int Number { get; }
        [CanBeNull]
        public string Comment { get; }
        public DateTime Created { get; }
        public DateTime? ConfirmTime { get; }
        public DateTime DeliverTime { get; }
        public DateTime? PrintTime { get; }
        public DateTime? CookingFinishTime { get; }
        public DateTime? BillTime { get; }
        public DateTime? ActualDeliverTime { get; }
        public DateTime? CancelTime { get; }
        public DateTime? CourierSendTime { get; }
        public DateTime? CloseTime { get; }
        [CanBeNull]
        public string CancelCause { get; }
        [CanBeNull]
        public ICustomer Customer { get; }
        public IAddress Address { get; }
        public string Phone { get; }
        public string PhoneExtension { get; }
        public string Email { get; }
        public bool HasProblem { get; }
        public string ProblemComment { get; }
        public bool SplitBetweenPersons { get; }
        public bool IsSelfService { get; }
        public IOrder Order { get; }
        public int PersonCount { get; }
        public DateTime? PredictedCookingCompleteTime { get; }
        public bool? IsAsap { get; }
        public int RepeatDeliveryBillNumber { get; }
        public bool IsPrintedBillActual { get; }
    }
}
