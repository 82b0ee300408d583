using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// Базовый класс комментариев к позиции.
	/// </summary>
	public interface IOrderItemCommentModelBase
		: IOrderItemModel
		, ITreeItem<IOrderItemModel> 
	{
		/// <summary>
		/// Кулинария.
		/// </summary>
		ICookingOrderItemBuilder CookingOrderItem { get; }

		/// <summary>
		/// Родительская позиция.
		/// </summary>
		IOrderItemModel Parent { get; }

		/// <summary>
		/// Обновить.
		/// </summary>
		void Update(IProductOrderItemComment comment);

		/// <summary>
		/// Комментарий.
		/// </summary>
		string Comment { get; }

		/// <summary>
		/// Состояние.
		/// </summary>
		OrderProductState State { get; }
	}
}
