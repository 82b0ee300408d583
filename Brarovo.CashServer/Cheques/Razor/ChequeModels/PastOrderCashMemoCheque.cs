/*
 * Builds the template model for a cash memo for a past order. Create rejects null arguments and
 * uses one ConvertContext to convert the common data and the order into cash cheque info. The
 * constructor then wraps the same order DTO as a PastOrder through that context's WrapContext.
 */
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class PastOrderCashMemoCheque : CashChequeBase, IPastOrderCashMemoCheque
    {
        private PastOrderCashMemoCheque(WrapContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, PastOrderDto order)
            : base(commonInfo, chequeInfo)
        {
            Order = new PastOrder(order, context);
        }

        public IPastOrder Order { get; }

        internal static IPastOrderCashMemoCheque Create(ChequeCommonData data, PastOrderDto order)
        {
            if (data == null)
            {
                throw new System.ArgumentNullException(nameof(data));
            }

            if (order == null)
            {
                throw new System.ArgumentNullException(nameof(order));
            }

            var context = new ConvertContext();
            // The order DTO is used twice: converted into cash cheque info for the base class, and
            // passed raw for the PastOrder wrapper.
            return new PastOrderCashMemoCheque(context.WrapContext, context.Convert(data), context.Convert(order), order);
        }
    }
}
