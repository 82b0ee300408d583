using IxteMex.Common.Ui.MvcFramework.Interface;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель гостя для закрытого заказа.
	/// </summary>
	internal sealed class ClosedOrderItemGuestModel : IClosedOrderItemGuestModel
	{
		/// <summary>
		/// Display name of the guest as given to the constructor; no null check is made, so it may
		/// be null.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Создает экземпляр <see cref="ClosedOrderItemGuestModel"/>.
		/// </summary>
		/// <param name="name">Имя.</param>
		public ClosedOrderItemGuestModel(string name)
		{
			// Assigned once here; the model is read-only after construction.
			Name = name;
		}
	}
}
