using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель для выбора одного из возможных статусов в фильтре панели кухня
	/// </summary>
	public interface IKitchenStatusFilterModel
	{
		/// <summary>
		/// Количество продуктов статуса
		/// </summary>
		int ProductsCount { get; set; }

		/// <summary>
		/// Режим фильтра обычного продукта или продукта перезапуска
		/// </summary>
		KitchenStatusFilterMode StatusMode { get; set; }

		/// <summary>
		/// Видимость
		/// </summary>
		bool IsVisible { get; set; }

		/// <summary>
		/// Имя
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Статус
		/// </summary>
		KitchenProductStatusFilter Status { get;}

		/// <summary>
		/// Продукт всегда в режиме перезапуска
		/// </summary>
		bool AlwaysInRecall { get; }
	}
}
