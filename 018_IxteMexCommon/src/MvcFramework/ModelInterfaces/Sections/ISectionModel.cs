using System;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Предоставляет содержимое секции.
	/// </summary>
	public interface ISectionModel : IEntity, IWithId<Guid>
	{
		/// <summary>
		/// Количество новых заказов в секции.
		/// </summary>
		int NewOrdersCount { get; }

		/// <summary>
		/// Количество заказов на проверке у гостя в секции.
		/// </summary>
		int BillOrdersCount { get; }

		/// <summary>
		/// Данная секция разрешает осуществление расчета по данному заказу без печати пречека.
		/// </summary>
		bool PayWithoutPrechequeAllowed { get; }

		/// <summary>
		/// Возвращает имя секции.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Whether a hall layout exists; when it is false, SectionSchema and SectionSchemaObjects
		/// may have nothing to show.
		/// </summary>
		bool HasSectionSchema { get; }

		/// <summary>
		/// Colour shown for the section when it is used as a kitchen.
		/// </summary>
		Color KitchenColor { get; }

		bool HasTablesInMultipleSelection { get; }

		bool ShowCourses { get; }

		/// <summary>
		/// Whether a waiter may open orders that belong to other waiters in this section.
		/// </summary>
		bool WaiterCanOpenOthersOrders { get; }

		IRestaurantSection RestaurantSection { get; }

		IRestaurantSectionSchema SectionSchema { get; }

		IReadOnlyObservableCollection<ISectionSchemaObjectModel> SectionSchemaObjects { get; }

		IReadOnlyObservableCollection<ITableModel> TableModels { get; }

		/// <summary>
		/// Whether mixing is enabled for this section.
		/// </summary>
		bool MixEnabled { get; }

		bool OrderItemCommentEnabled { get; }

		/// <summary>
		/// Whether printing a precheque needs confirmation first.
		/// </summary>
		bool ConfirmPrechequePrint { get; }

		bool IsKitchen { get; }
	}
}
