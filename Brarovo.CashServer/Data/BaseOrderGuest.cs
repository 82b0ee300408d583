using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Данные о госте заказа
	/// </summary>
	public sealed class BaseOrderGuest : Entity, IBaseOrderGuest, ICloneable
	{
		public BaseOrderGuest()
		{
		}

		/// <summary>
		/// Guest with a given id and name; the other numbers keep their defaults.
		/// </summary>
		public BaseOrderGuest(Guid id, string name) : base(id)
		{
			Name = name;
		}
		
		/// <summary>
		/// Имя гостя
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Порядковый номер первого заказа для этого гостя.
		/// </summary>
		[HasDefaultValueAttribute]
		public int FirstOrderNumber { get; set; }

		/// <summary>
		/// Номер стола пред-предыдущего заказа для этого гостя.
		/// </summary>
		[HasDefaultValueAttribute]
		public int? PenultimateOrderTableNumber { get; set; }
		
		/// <summary>
		/// Номер стола предыдущего заказа для этого гостя.
		/// </summary>
		[HasDefaultValueAttribute]
		public int? PreviousOrderTableNumber { get; set; }
		/// <summary>
		/// Доля "включенности" некоторого гостя в последний заказ, в котором он участвует
		/// </summary>
		[HasDefaultValueAttribute]
		public int OrderRank { get; set; }

		/// <summary>
		/// Changes only the id and leaves all other guest data as it is, for example on a copy made
		/// by Clone.
		/// </summary>
		public void SetNewId(Guid newId)
		{
			Id = newId;
		}

		#region ICloneable Members

		/// <summary>
		/// Copies field by field, so a new property has to be added here as well, or clones will
		/// silently fall back to its default.
		/// </summary>
		public object Clone()
		{
			return new BaseOrderGuest
				{
					Id = Id,
					Name = Name,
					FirstOrderNumber = FirstOrderNumber,
					PenultimateOrderTableNumber = PenultimateOrderTableNumber,
					PreviousOrderTableNumber = PreviousOrderTableNumber,
					OrderRank = OrderRank
				};
		}

		#endregion
	}
}
