extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrarovoApiEntity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V5.Data.Orders
{
	/// <summary>
	/// A combo in the order. Its item links are held as group id to order item id, so each group
	/// points at exactly one order item, and a second item for the same group replaces the first.
	/// </summary>
	[Serializable]
	sealed class OrderCombo : BrarovoApiEntity, IOrderCombo, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="OrderCombo"/>.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public OrderCombo(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Идентификатор <see cref="IxteMex.Api.V5.Data.Assortment.ICombo{TCategory}"/>
		/// </summary>
		public Guid SourceActionId { get; set; }

		/// <summary>
		/// Название <see cref="IxteMex.Api.V5.Data.Assortment.ICombo{TCategory}"/>
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Количество закрытых <see cref="IxteMex.Api.V5.Data.Combo.ICombination"/>
		/// </summary>
		public int Amount { get; set; }

		/// <summary>
		/// Итоговая цена.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// Владелец.
		/// </summary>
		public Guid GuestId { get; set; }

		/// <summary>
		/// Ссылки на позиции заказа <see cref="Orders.IOrderRootItem"/>. Идентификатор группы <see cref="IxteMex.Api.V5.Data.Combo.ICombination.Groups"/>
		/// представлен ключем, идентификатор позиции <see cref="IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderRootItem"/> представлен значением.
		/// </summary>
		public Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="OrderCombo"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		OrderCombo(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Every key written in GetObjectData is read back here by the same name; GetValue
			// throws if a key is absent.
			SourceActionId = (Guid)info.GetValue("SourceActionId", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
			Amount = (int)info.GetValue("Amount", typeof(int));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			GuestId = (Guid)info.GetValue("GuestId", typeof(Guid));
			// The dictionary is stored as a single object, its comparer included, and comes back
			// as a new instance; a null dictionary round-trips as null.
			OrderRootItemsByGroups =
				(Dictionary<Guid, Guid>)info.GetValue("OrderRootItemsByGroups", typeof(Dictionary<Guid, Guid>));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="OrderCombo"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Formatters always pass info; the check only protects direct callers.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("SourceActionId", SourceActionId);
			info.AddValue("Name", Name);
			info.AddValue("Amount", Amount);
			info.AddValue("Price", Price);
			info.AddValue("GuestId", GuestId);
			// Group ids are the keys, so two entries can never share a group; order item ids may
			// repeat across groups.
			info.AddValue("OrderRootItemsByGroups", OrderRootItemsByGroups);
		}

		#endregion
	}
}
