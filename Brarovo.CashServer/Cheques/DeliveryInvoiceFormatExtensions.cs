using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.Cheques {
	public static class DeliveryInvoiceFormatExtensions {
		/// <summary>
		/// The local server setting decides first; the passed RMS format only matters when the
		/// setting is Default, and any other setting value throws.
		/// </summary>
		public static Boolean ShouldPrintA4DeliveryInvoice(this Brarovo.Data.DeliveryInvoiceFormat rmsDeliveryInvoiceFormat) {
			switch (ServiceFactory.Instance.Config.DeliveryInvoiceFormat) {
				case DeliveryInvoiceFormat.A4:
					return true;
				case DeliveryInvoiceFormat.Roll:
					return false;
				case DeliveryInvoiceFormat.Default:
					return rmsDeliveryInvoiceFormat == Brarovo.Data.DeliveryInvoiceFormat.A4;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
