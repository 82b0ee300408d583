using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Заказы, по которым нужно напечатать накладную на комплектацию.
	/// </summary>
	public interface IDeliveryAutoServicePrintModel : IDisposable
	{
		/// <summary>
		/// Заказы, по которым нужно напечатать накладную на комплектацию.
		/// </summary>
		IReadOnlyObservableCollection<IDeliveryInfoModel> TimeToCookDeliveries { get; }
	}
}
