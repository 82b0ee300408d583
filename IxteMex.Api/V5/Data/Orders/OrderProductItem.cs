extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using BrarovoApiEntity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V5.Data.Orders
{
	#pragma warning disable 612
	/// <summary>
	/// An order line for a product. Every public property is written in GetObjectData and read back
	/// in the private constructor under the same key, so a new property needs both lines or it is
	/// lost when the object crosses a process boundary. Warning 612 is disabled around the class
	/// because obsolete members are used here.
	/// </summary>
	[Serializable]
	sealed class OrderProductItem : BrarovoApiEntity, IOrderProductItem, ISerializable
	{
		/// <summary>
		/// Создает экземпляр класса <see cref="OrderProductItem"/>.
		/// </summary>
		/// <param name="id">Идентификатор.</param>
		public OrderProductItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Продукт.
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
		/// Цена предопределена.
		/// </summary>
		public bool PricePredefined { get; set; }

		/// <summary>
		/// Итоговая цена с учетом количества.
		/// </summary>
		public decimal ResultSum { get; set; }

		/// <summary>
		/// Процент налога.
		/// </summary>
		public decimal? TaxPercent { get; set; }

		/// <summary>
		/// Назначенные в позиции модификаторы.
		/// </summary>
		public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }

		/// <summary>
		/// Доступные для назначения модификаторы.
		/// </summary>
		public IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }

		/// <summary>
		/// Доступные группы модификаторов.
		/// </summary>
		public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }

		/// <summary>
		/// Количество.
		/// </summary>
		public decimal Amount { get; set; }

		/// <summary>
		/// Время начала приготовления.
		/// </summary>
		public DateTime? CookingStartTime { get; set; }

		/// <summary>
		/// Время окончания приготовления.
		/// </summary>
		public DateTime? CookingFinishTime { get; set; }

		/// <summary>
		/// Время приготовления.
		/// </summary>
		public TimeSpan? CookingTime { get; set; }

		/// <summary>
		/// Время подачи.
		/// </summary>
		public DateTime? ServeTime { get; set; }

		/// <summary>
		/// Комментарий.
		/// </summary>
		public IOrderCookingItemComment Comment { get; set; }

		/// <summary>
		/// Блюдо.
		/// </summary>
		public OrderItemCourse Course { get; set; }

		/// <summary>
		/// Размер.
		/// </summary>
		public IProductSize Size { get; set; }

		/// <summary>
		/// Кухня.
		/// </summary>
		public IRestaurantSection Kitchen { get; set; }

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
		/// Создает экземпляр класса <see cref="OrderProductItem"/>, используя основные свойства
		/// сериализованного объекта.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		OrderProductItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Id is read first, in the base constructor call, because the base entity takes its id
			// only through its constructor; every other key must match GetObjectData exactly, or
			// GetValue throws.
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			PricePredefined = (bool)info.GetValue("PricePredefined", typeof(bool));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// Nullable values are read back as the same nullable type, so a missing tax percent
			// stays null rather than becoming zero.
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			// The modifier lists are restored as whatever list type was stored; the property types
			// are interfaces, so the cast succeeds for any list that implements them.
			AssignedModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
			AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			// Cooking start, finish and duration are kept as three separate values; none is
			// recalculated from the others on load.
			CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
			ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
			// Enum values are restored as the enum type, so Course and Status keep their stored
			// values unchanged.
			Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
			Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			// Guest and DeletionMethod are nested serializable objects and come back as new
			// instances, not as references shared with other order lines.
			Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// Выполняет функции сериализации для <see cref="OrderProductItem"/>.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст.</param>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, //запрашиваем разрешение на вызов внешнего кода, следующего сразу за интересующим нас разрешением
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)] //требуем разрешение на сериализацию
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Formatters always pass info; the check only guards direct calls.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Id comes from the base entity but must be written here, because the constructor
			// needs it for the base call.
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("PricePredefined", PricePredefined);
			// ResultSum is stored as a value of its own, not derived from Price and Amount, so the
			// restored line keeps exactly the sum it was sent with.
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("AssignedModifiers", AssignedModifiers);
			info.AddValue("AvailableSimpleModifiers", AvailableSimpleModifiers);
			info.AddValue("AvailableGroupModifiers", AvailableGroupModifiers);
			info.AddValue("Amount", Amount);
			info.AddValue("CookingStartTime", CookingStartTime);
			info.AddValue("CookingFinishTime", CookingFinishTime);
			info.AddValue("CookingTime", CookingTime);
			info.AddValue("ServeTime", ServeTime);
			info.AddValue("Comment", Comment);
			info.AddValue("Course", Course);
			info.AddValue("Size", Size);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Guest", Guest);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("Status", Status);
			info.AddValue("Deleted", Deleted);
			// DeletionMethod is written even when Deleted is false; it may then be null and
			// round-trips as null.
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Waiter", Waiter);
		}

		#endregion
	}
	#pragma warning restore 612
}
