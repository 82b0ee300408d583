using System.IO;

namespace IxteMex.PrintTemplates.Cheques.Razor
{
    /// <summary>
    /// The built-in Razor templates of the cash server's cheques, embedded beside this class
    /// (Cheques/Razor/Templates/*.cshtml); each renders a cheque model to document markup.
    /// </summary>
    public static class Templates
    {
        public static string BanquetPreliminaryCheque => Read(nameof(BanquetPreliminaryCheque));
        public static string BillCheque => Read(nameof(BillCheque));
        public static string BraratroCard => Read(nameof(BraratroCard));
        public static string BraratroCardShort => Read(nameof(BraratroCardShort));
        public static string CashMemoCheque => Read(nameof(CashMemoCheque));
        public static string CashRegisterChequeAddition => Read(nameof(CashRegisterChequeAddition));
        public static string CashRegisterCorrectionChequeAddition => Read(nameof(CashRegisterCorrectionChequeAddition));
        public static string CookingCompleteCheque => Read(nameof(CookingCompleteCheque));
        public static string CookingCompleteSticker => Read(nameof(CookingCompleteSticker));
        public static string CourierRouteList => Read(nameof(CourierRouteList));
        public static string DeliveryBillCheque => Read(nameof(DeliveryBillCheque));
        public static string DeliverySticker => Read(nameof(DeliverySticker));
        public static string DeliveryStickerForRegularOrder => Read(nameof(DeliveryStickerForRegularOrder));
        public static string PastOrderCashMemoCheque => Read(nameof(PastOrderCashMemoCheque));
        public static string PayInOut => Read(nameof(PayInOut));
        public static string PrepayCheque => Read(nameof(PrepayCheque));
        public static string PriceTicket => Read(nameof(PriceTicket));
        public static string ReceiptCheque => Read(nameof(ReceiptCheque));
        public static string ServiceCheque => Read(nameof(ServiceCheque));
        public static string TablesReserve => Read(nameof(TablesReserve));
        public static string VatInvoice => Read(nameof(VatInvoice));

        private static string Read(string name)
        {
            using (var stream = typeof(Templates).Assembly.GetManifestResourceStream(typeof(Templates).FullName + "." + name + ".cshtml"))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
