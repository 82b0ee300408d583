using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Views.Cheques
{
    public static class DeliveryInvoiceFormatExtensions
    {
        /// <summary>
        /// Front-office config wins over the passed RMS format; only the Default mode defers
        /// to the argument, so an A4 argument still yields false under Roll.
        /// </summary>
        public static bool ShouldPrintA4DeliveryInvoice(this Brarovo.Data.DeliveryInvoiceFormat rmsDeliveryInvoiceFormat)
        {
            switch (ServiceFactory.Instance.Config.DeliveryInvoiceFormat)
            {
                case Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat.A4:
                    return true;
                case Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat.Roll:
                    return false;
                case Brarovo.CashServer.Services.Data.DeliveryInvoiceFormat.Default:
                    return rmsDeliveryInvoiceFormat == Brarovo.Data.DeliveryInvoiceFormat.A4;
                default:
                    // Any config value added later must get its own case here, or every invoice
                    // print throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
