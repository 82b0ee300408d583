/*
 * Builds the template model for a cash pay-in or pay-out cheque. Create rejects a null argument,
 * then converts the common and cash cheque data through one ConvertContext. The constructor wraps
 * the event in the data-model PayInOutEvent using that context's WrapContext. Fully qualified
 * names keep the service-layer event type apart from the template interface.
 */
using System;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
    internal sealed class PayInOut : CashChequeBase, IPayInOut
    {
        private readonly IPayInOutEvent @event;

        private PayInOut( WrapContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo,
            Brarovo.CashServer.Services.Data.IPayInOutEvent payInOutEvent ) :
                base( commonInfo, chequeInfo )
        {
            // The service-layer event is wrapped into the template-facing type, using the
            // WrapContext from the same context that converted the cheque info.
            @event = new Views.Cheques.Razor.DataModels.PayInOutEvent( payInOutEvent, context );
        }

        public IPayInOutEvent Event
        {
            get { return @event; }
        }

        internal static IPayInOut Create( ChequeCommonData chequeCommonData, CashChequeData cashChequeData,
            Brarovo.CashServer.Services.Data.IPayInOutEvent payInOutEvent )
        {
            if( chequeCommonData == null )
                throw new ArgumentNullException( "chequeCommonData" );
            if( cashChequeData == null )
                throw new ArgumentNullException( "cashChequeData" );
            if( payInOutEvent == null )
                throw new ArgumentNullException( "payInOutEvent" );

            ConvertContext context = new ConvertContext();
            // All three conversions and the wrapping share one context created for this call.
            return new PayInOut( context.WrapContext, context.Convert( chequeCommonData ), context.Convert( cashChequeData ),
                payInOutEvent );
        }
    }
}
