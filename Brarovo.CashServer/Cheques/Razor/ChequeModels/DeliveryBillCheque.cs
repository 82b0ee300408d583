/*
 * Builds the template model for a delivery bill: the delivery converted from the order, the cheque
 * extensions, and two bill flags taken from the order's delivery. Create checks the common data
 * and order, converts the common data through a new ConvertContext and passes that context on.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IDelivery = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class DeliveryBillCheque : ChequeBase, IDeliveryBillCheque
    {
        private DeliveryBillCheque(ConvertContext context,
                                   IChequeCommonInfo commonInfo,
                                   IDeliveryOrder order,
                                   Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
            : base(commonInfo)
        {
            Delivery = context.ConvertOrGetConverted(order);
            // The extensions stay behind the Lazy and are handed over unevaluated.
            Extensions = new BillChequeExtensions(chequeExtensions);
            // Both values are read once here from order.Delivery, which must be non-null.
            RepeatDeliveryBillNumber = order.Delivery.RepeatDeliveryBillNumber;
            IsPrintedBillActual = order.Delivery.IsPrintedBillActual;
        }

        #region IDeliveryBillCheque impl
        /// <summary>
        /// Доставка.
        /// </summary>
        public IDelivery Delivery { get; }

        public IBillChequeExtensions Extensions { get; }

        public int RepeatDeliveryBillNumber { get; }

        public bool IsPrintedBillActual { get; }
        #endregion

        /// <summary>
        /// chequeExtensions is not checked for null; only data and order are required here.
        /// </summary>
        internal static IDeliveryBillCheque Create(ChequeCommonData data, IDeliveryOrder order, Lazy<IReadOnlyCollection<ChequeExtensions>> chequeExtensions)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var ctx = new ConvertContext();
            return new DeliveryBillCheque(ctx, ctx.Convert(data), order, chequeExtensions);
        }
    }
}
