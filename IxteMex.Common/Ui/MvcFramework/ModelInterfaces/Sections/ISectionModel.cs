using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Секция
	/// </summary>
	public interface ISectionModel : IEntity
	{
		/// <summary>
		/// Ресторанная секция (источник данных для модели)
		/// </summary>
		IRestaurantSection RestaurantSection { get; }

		/// <summary>
		/// Свойство "Схема"
		/// </summary>
		IRestaurantSectionSchema SectionSchema { get; }

		/// <summary>
		/// Список объектов на схеме
		/// </summary>
		IReadOnlyObservableCollection<ISectionSchemaObjectModel> SectionSchemaObjects { get; }

		/// <summary>
		/// Список моделей стола
		/// </summary>
		IReadOnlyObservableCollection<ITableModel> TableModels { get; }

		/// <summary>
		/// Свойство "Разрешен микс"
		/// </summary>
		bool MixEnabled { get; }

		/// <summary>
		/// Свойство "Разрешено указывать пожелания на весь заказ"
		/// </summary>
		bool OrderItemCommentEnabled { get; }

		/// <summary>
		/// Свойство "Печатать предчек после добавления блюд"
		/// </summary>
		bool ConfirmPrechequePrint { get; }

		/// <summary>
		/// Свойство "Это секция кухни"
		/// </summary>
        bool IsKitchen { get; }

		/// <summary>
		/// Количество непринятых заказов
		/// </summary>
		int NewOrdersCount { get; }

		/// <summary>
		/// Количество заказов, предоставивших счёт
		/// </summary>
		int BillOrdersCount { get; }

		/// <summary>
		/// Свойство "Оплата без предчека разрешена"
		/// </summary>
		bool PayWithoutPrechequeAllowed { get; }

		/// <summary>
		/// Имя секции (светло, курительное, стекло...)
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Имеется ли схема у секции
		/// </summary>
		bool HasSectionSchema { get; }

		/// <summary>
		/// Свойство "Цвет маркировки кухни"
		/// </summary>
		RgbColor? KitchenColor { get; }

		/// <summary>
		/// Возвращает true, если в зале заведения можно объединять несколько столиков и работать с ними одновременно
		/// </summary>
		bool HasTablesInMultipleSelection { get; }

		/// <summary>
		/// Показывать курсы при формировании заказа и на кассе
		/// </summary>
		bool ShowCourses { get; }

		/// <summary>
		/// Официант может открывать заказы других официантов
		/// </summary>
		bool WaiterCanOpenOthersOrders { get; }
	}
}
