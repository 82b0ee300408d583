/*
 * Builds the template model for a cash pay-in or pay-out cheque. Create rejects any null argument
 * and converts the common and cash cheque data through one new ConvertContext. The constructor
 * then wraps the service-layer event in a PayInOutEvent that shares that context's WrapContext.
 */
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

using IPayInOutEvent = Brarovo.CashServer.Services.Data.IPayInOutEvent;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class PayInOut : CashChequeBase, IPayInOut
    {
        private PayInOut(WrapContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IPayInOutEvent payInOutEvent)
            : base(commonInfo, chequeInfo)
        {
            Event = new PayInOutEvent(payInOutEvent, context);
        }

        public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPayInOutEvent Event { get; }

        internal static IPayInOut Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IPayInOutEvent payInOutEvent)
        {
            if (chequeCommonData == null)
            {
                throw new System.ArgumentNullException(nameof(chequeCommonData));
            }

            if (cashChequeData == null)
            {
                throw new System.ArgumentNullException(nameof(cashChequeData));
            }

            if (payInOutEvent == null)
            {
                throw new System.ArgumentNullException(nameof(payInOutEvent));
            }

            var context = new ConvertContext();
            return new PayInOut(context.WrapContext, context.Convert(chequeCommonData), context.Convert(cashChequeData), payInOutEvent);
        }
    }
}
