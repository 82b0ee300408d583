using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Гость, оплативший или делавший заказ
	/// </summary>
	public interface IBaseOrderGuest : IEntity, ICloneable
	{
		/// <summary>
		/// Имя гостя
		/// </summary>
		string Name { get; set; }

		/// <summary>
		/// Номер первого заказа(-ов)
		/// </summary>
		int FirstOrderNumber { get; set; }

		/// <summary>
		/// Номер стола предпоследнего заказа(-ов)
		/// </summary>
		int? PenultimateOrderTableNumber { get; set; }

		/// <summary>
		/// Номер стола предыдущего заказа(-ов)
		/// </summary>
		int? PreviousOrderTableNumber { get; set; }

		/// <summary>
		/// Порядковый номер заказа для последующего отображения
		/// </summary>
		int OrderRank { get; set; }

		/// <summary>
		/// Установить новый идентификатор
		/// </summary>
		/// <param name="newId">Новый идентификатор</param>
		void SetNewId(Guid newId);
	}
}
