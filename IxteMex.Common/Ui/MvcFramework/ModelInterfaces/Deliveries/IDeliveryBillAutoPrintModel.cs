using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Заказы, по которым нужно напечатать счет.
	/// </summary>
	public interface IDeliveryBillAutoPrintModel : IDisposable
	{
		/// <summary>
		/// Заказы, по которым нужно напечатать счет.
		/// </summary>
		IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToPrintBill { get; }
	}
}
