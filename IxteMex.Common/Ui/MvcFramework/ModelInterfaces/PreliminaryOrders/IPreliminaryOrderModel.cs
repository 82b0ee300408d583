using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders {
	/// <summary>
	/// Элемент одного предварительного заказа
	/// </summary> 
	public interface IPreliminaryOrderModel : IEntity, IWithId<Guid> {
		/// <summary>
		/// Время создания резерва
		/// </summary>
		DateTime CreateTime {get;}

		/// <summary>
		/// Предварительный заказ
		/// </summary>
		IPreliminaryOrder PreliminaryOrder {get;}

		/// <summary>
		/// Номер резерва
		/// </summary>
		String Number {get;}

		/// <summary>
		/// Строковое сожержание блюд в заказе
		/// </summary>
		String ProductListStringView { get; }

		/// <summary>
		/// Список наименований продуктов для поиска
		/// </summary>
		ICollection<String> ProductNamesSearchList { get; }
	}
}
