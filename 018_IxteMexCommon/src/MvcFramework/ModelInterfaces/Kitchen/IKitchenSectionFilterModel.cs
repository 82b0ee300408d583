using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	/// <summary>
	/// Представляет из себя модель для выбора цеха в фильтре панели кухня
	/// </summary>
	public interface IKitchenSectionFilterModel
	{
		/// <summary>
		/// Количество продуктов цеха
		/// </summary>
		int ProductsCount { get; set; }

		/// <summary>
		/// Выбран
		/// </summary>
		bool IsChecked { get; set; }

		/// <summary>
		/// Кухня
		/// </summary>
		ISectionModel Kitchen { get; }
	}
}
