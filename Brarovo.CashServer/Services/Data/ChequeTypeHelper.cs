/*
 * Extension methods map a ChequeType to the matching template cheque type, one for XSLT templates
 * and one for Razor templates. Each method compares the value against a fixed list of ChequeType
 * constants in turn and returns the mapped value for the first constant that matches. A null
 * argument throws ArgumentNullException before any comparison is made, and a value that matches
 * none of the listed constants throws ArgumentOutOfRangeException. To support a new cheque type,
 * add another comparison in front of the final throw.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public static class ChequeTypeHelper
    {
        /// <summary>
        /// For example, ChequeType.BILL maps to XsltChequeType.BillCheque and
        /// ChequeType.DELIVERY_STICKER maps to XsltChequeType.DeliverySticker.
        /// </summary>
        public static XsltChequeType ToCashServerXsltChequeType(this ChequeType chequeType)
        {
            // Checked first so that a missing argument reports ArgumentNullException rather than
            // reaching the out-of-range throw below.
            if (chequeType == null)
                throw new ArgumentNullException(nameof(chequeType));
            if (chequeType == ChequeType.BILL)
                return XsltChequeType.BillCheque;
            if (chequeType == ChequeType.SERVICE)
                return XsltChequeType.ServiceCheque;
            if (chequeType == ChequeType.CASH)
                return XsltChequeType.CashCheque;
            if (chequeType == ChequeType.CASH_MEMO)
                return XsltChequeType.CashMemoCheque;
            if (chequeType == ChequeType.PRICE_TICKET)
                return XsltChequeType.PriceTicket;
            if (chequeType == ChequeType.TABLES_RESERVE)
                return XsltChequeType.TablesReserveInfo;
            if (chequeType == ChequeType.IIKOCARD)
                return XsltChequeType.BraratroCard;
            if (chequeType == ChequeType.DELIVERY_BILL)
                return XsltChequeType.DeliveryBill;
            if (chequeType == ChequeType.DELIVERY_STICKER)
                return XsltChequeType.DeliverySticker;

            // Reached for any value not listed above. The reported value is _Value, or
            // GetLocalName() when _Value is null, or an empty string when both are null, so the
            // exception always carries a non-null value.
            throw new ArgumentOutOfRangeException(nameof(chequeType), chequeType._Value ?? chequeType.GetLocalName() ?? string.Empty, "Invalid chequeType");
        }

        /// <summary>
        /// Maps the constants that have Razor templates; for example,
        /// RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE gives RazorChequeType.PastOrderCashMemoCheque.
        /// </summary>
        public static RazorChequeType ToCashServerRazorChequeType(this ChequeType chequeType)
        {
            if (chequeType == null)
                throw new ArgumentNullException(nameof(chequeType));
            if (chequeType == ChequeType.RAZOR_BILL_CHEQUE)
                return RazorChequeType.BillCheque;
            if (chequeType == ChequeType.RAZOR_CASH_MEMO_CHEQUE)
                return RazorChequeType.CashMemoCheque;
            if (chequeType == ChequeType.RAZOR_COOKING_COMPLETE_CHEQUE)
                return RazorChequeType.CookingCompleteCheque;
            if (chequeType == ChequeType.RAZOR_DELIVERY_BILL_CHEQUE)
                return RazorChequeType.DeliveryBillCheque;
            if (chequeType == ChequeType.RAZOR_DELIVERY_STICKER)
                return RazorChequeType.DeliverySticker;
            if (chequeType == ChequeType.RAZOR_COOKING_COMPLETE_STICKER)
                return RazorChequeType.CookingCompleteSticker;
            if (chequeType == ChequeType.RAZOR_BRARATRO_CARD)
                return RazorChequeType.BraratroCard;
            if (chequeType == ChequeType.RAZOR_BRARATRO_CARD_SHORT)
                return RazorChequeType.BraratroCardShort;
            if (chequeType == ChequeType.RAZOR_PAST_ORDER_CASH_MEMO_CHEQUE)
                return RazorChequeType.PastOrderCashMemoCheque;
            if (chequeType == ChequeType.RAZOR_PAY_IN_OUT)
                return RazorChequeType.PayInOut;
            if (chequeType == ChequeType.RAZOR_PREPAY_CHEQUE)
                return RazorChequeType.PrepayCheque;
            if (chequeType == ChequeType.RAZOR_PRICE_TICKET)
                return RazorChequeType.PriceTicket;
            if (chequeType == ChequeType.RAZOR_RECEIPT_CHEQUE)
                return RazorChequeType.ReceiptCheque;
            if (chequeType == ChequeType.RAZOR_SERVICE_CHEQUE)
                return RazorChequeType.ServiceCheque;
            if (chequeType == ChequeType.RAZOR_TABLES_RESERVE)
                return RazorChequeType.TablesReserve;
            if (chequeType == ChequeType.RAZOR_BANQUET_PRELIMINARY_CHEQUE)
                return RazorChequeType.BanquetPreliminaryCheque;
            if (chequeType == ChequeType.RAZOR_COURIER_ROUTE_LIST)
                return RazorChequeType.CourierRouteList;
            if (chequeType == ChequeType.RAZOR_CASH_REGISTER_CHEQUE_ADDITION)
                return RazorChequeType.CashRegisterChequeAddition;
            if (chequeType == ChequeType.RAZOR_CASH_REGISTER_CORRECTION_CHEQUE_ADDITION)
                return RazorChequeType.CashRegisterCorrectionChequeAddition;
            if (chequeType == ChequeType.RAZOR_VAT_INVOICE)
                return RazorChequeType.VatInvoice;
            // Keep each new mapping ahead of the throw; a constant added after it is never
            // reached.
            if (chequeType == ChequeType.RAZOR_DELIVERY_STICKER_FOR_REGULAR_ORDER)
                return RazorChequeType.DeliveryStickerForRegularOrder;
            
            // Reports the value in the same way as the XSLT mapping: _Value first, then
            // GetLocalName(), then an empty string.
            throw new ArgumentOutOfRangeException(nameof(chequeType), chequeType._Value ?? chequeType.GetLocalName() ?? string.Empty, "Invalid chequeType");
        }
    }

}
