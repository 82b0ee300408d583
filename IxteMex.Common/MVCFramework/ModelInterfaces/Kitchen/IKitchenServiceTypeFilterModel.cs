using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель для выбора типа обслуживания в фильтре панели кухня
	/// </summary>
	public interface IKitchenServiceTypeFilterModel
	{
		/// <summary>
		/// Тип фильтрации
		/// </summary>
		KitchenServiceTypeFilter ServiceType { get; set; }

		/// <summary>
		/// Выбран
		/// </summary>
		bool IsChecked { get; set; }

		/// <summary>
		/// Имя
		/// </summary>
		string Name { get; set; }
	}
}
