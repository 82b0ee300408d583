using System;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	/// <summary>
	/// Заказы, по которым нужно внести или выдать деньги.
	/// </summary>
	public interface IDeliveryAutoPayOutModel : IDisposable
	{
		/// <summary>
		/// Заказы, по которым нужно выдать деньги.
		/// </summary>
		IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayOut { get; }

		/// <summary>
		/// Заказы, по которым нужно внести деньги.
		/// </summary>
		IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesToMakePayIn { get; }
	}
}
