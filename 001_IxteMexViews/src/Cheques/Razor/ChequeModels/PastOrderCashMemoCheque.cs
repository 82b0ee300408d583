/*
 * Builds the template model for a cash memo printed from a past order. Create checks both
 * arguments, converts the common data and the order into cheque info through one ConvertContext,
 * and the constructor wraps the raw order with that context's WrapContext.
 */
using System;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.Views.Cheques.Razor.DataModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels
{
    internal sealed class PastOrderCashMemoCheque : CashChequeBase, IPastOrderCashMemoCheque
    {
        private PastOrderCashMemoCheque( WrapContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo,
                                         PastOrderDto order ) :
            base( commonInfo, chequeInfo )
        {
            // The raw dto is wrapped here, while the base gets the cash info that Create converted
            // from the same dto.
            Order = new PastOrder( order, context );
        }

        public IPastOrder Order { get; }

        internal static IPastOrderCashMemoCheque Create( ChequeCommonData data, PastOrderDto order )
        {
            if( data == null ) throw new ArgumentNullException( "data" );
            if( order == null ) throw new ArgumentNullException( "order" );

            ConvertContext context = new ConvertContext();
            // The order is used twice: once converted to cash cheque info, and once passed raw to
            // be wrapped as the past order.
            return new PastOrderCashMemoCheque( context.WrapContext, context.Convert( data ), context.Convert( order ),
                order );
        }
    }
}
