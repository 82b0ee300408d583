extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;

namespace IxteMex.Api.V5.Data.Orders
{
	using BrarovoApiEntity = IxteMex.Api.Data.Entity;

	#pragma warning disable 612
	/// <summary>
	/// An order line for a service. It has fewer fields than a product line, with no modifiers,
	/// cooking times, course, size or kitchen, and keeps the same rule: each property is written
	/// under one key and read back under that key. Warning 612 is disabled around the class because
	/// obsolete members are used here.
	/// </summary>
	[Serializable]
	sealed class OrderServiceItem : BrarovoApiEntity, IOrderServiceItem, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="OrderServiceItem"/>.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public OrderServiceItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Количество.
		/// </summary>
		public decimal Amount { get; set; }

		/// <summary>
		/// Услуга.
		/// </summary>
		public IProduct Product { get; set; }

		/// <summary>
		/// Цена.
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// Себестоимость.
		/// </summary>
		public decimal Cost { get; set; }

		/// <summary>
		/// Итоговая цена с учетом количества.
		/// </summary>
		public decimal ResultSum { get; set; }

		/// <summary>
		/// Процент налога.
		/// </summary>
		public decimal? TaxPercent { get; set; }

		/// <summary>
		/// Владелец.
		/// </summary>
		public IOrderGuestItem Guest { get; set; }

		/// <summary>
		/// Время отправки на печать.
		/// </summary>
		public DateTime? PrintTime { get; set; }

		/// <summary>
		/// Статус.
		/// </summary>
		public OrderItemStatus Status { get; set; }

		/// <summary>
		/// Позиция удалена.
		/// </summary>
		public bool Deleted { get; set; }

		/// <summary>
		/// Параметры удаления.
		/// </summary>
		public IDeletionMethod DeletionMethod { get; set; }

		/// <summary>
		/// Официант, добавивший позицию в заказ.
		/// </summary>
		public IUser Waiter { get; set; }

		#region Serialization

		/// <summary>
		/// Создает экземпляр класса <see cref="OrderServiceItem"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		OrderServiceItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Keys are read by name, so this order may differ from GetObjectData; only the names
			// and types must agree, or GetValue throws.
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// A null tax percent round-trips as null, not as zero.
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			// DeletionMethod is restored as a new nested object; it may be null when the line is
			// not deleted.
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="OrderServiceItem"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info can only come from a direct call, never from a formatter.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Id is written here so the deserializing constructor can pass it to the base entity.
			info.AddValue("Id", Id);
			info.AddValue("Amount", Amount);
			info.AddValue("Product", Product);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			// ResultSum is stored as given, not recalculated from Price and Amount on either side.
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Guest", Guest);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("Status", Status);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Waiter", Waiter);
		}

		#endregion
	}
	#pragma warning restore 612
}
