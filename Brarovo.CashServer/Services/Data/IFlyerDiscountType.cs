using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Тип скидки с флаером
	/// </summary>
	public interface IFlyerDiscountType : IBaseDiscountType, IServerEntity
	{
		/// <summary>
		/// Печатать ли с флаером при пречек
		/// </summary>
		bool PrintPrecheque { get; }

		/// <summary>
		/// Удаления товаров
		/// </summary>
		IRemovalType RemovalType { get; }

		/// <summary>
		/// Визуальный код с флаера
		/// </summary>
		string VisualCode { get; }

		/// <summary>
		/// Создает DiscountItem для заданного флаера по заданным данным
		/// </summary>
		IDiscountItem CreateDiscountItem (DiscountSource source, IAuthData authData, int itemsCount);
	}
}
