using System;
using System.Collections.Generic;

using Brarovo.Framework.Attributes.JetBrains;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	/// <summary>
	/// Билдер корневой позиции заказа.
	/// </summary>
	public abstract class RootOrderItemBuilder : IRootOrderItemBuilder {
		#region Поля

		/// <summary>
		/// The id is fixed at construction because equality and the hash code depend only on it, so
		/// a builder keeps its place in a hash set or dictionary.
		/// </summary>
		private readonly Guid id;
		private Guid guestId;
		private IRestaurantSection cookingPlace;
		private IReadOnlyList<IRestaurantSection> additionalCookingPlaces;
		private ICookingPlaceType cookingPlaceType;
		private DateTime? printTime;
		private IUser waiter;
		private int orderRank;
		private IOrderDeletionMethod deletionMethod;

		#endregion

		#region Свойства

		/// <summary>
		/// Айди.
		/// </summary>
		public Guid Id {
			get { return id; }
		}

		/// <summary>
		/// Айди гостя, которому принадлежит позиция заказа.
		/// </summary>
		public Guid GuestId {
			get { return guestId; }
			set {
				// Assigning an equal value returns early, so the cached result is kept and the
				// parent is not notified again.
				if (guestId == value) {
					return;
				}
				guestId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Кухонный участок позиции заказа.
		/// </summary>
		public IRestaurantSection CookingPlace {
			get { return cookingPlace; }
			set {
				// Reference equality is used here, so an equal but different section object still
				// counts as a change and invalidates the cache.
				if (cookingPlace == value) {
					return;
				}
				cookingPlace = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Дополнительные кухонные участки позиции заказа.
		/// </summary>
		public IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces {
			get { return additionalCookingPlaces; }
			set {
				// A new list instance invalidates even with the same sections, while changes made
				// inside the current list are not detected here.
				if (additionalCookingPlaces == value) {
					return;
				}
				additionalCookingPlaces = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Тип приготовления позиции заказа.
		/// </summary>
		public ICookingPlaceType CookingPlaceType {
			get { return cookingPlaceType; }
			set {
				if (cookingPlaceType == value) {
					return;
				}
				cookingPlaceType = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Время печати позиции заказа.
		/// </summary>
		public DateTime? PrintTime {
			get { return printTime; }
			set {
				if (printTime == value) {
					return;
				}
				printTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Официант добавивший позицию заказа.
		/// </summary>
		public IUser Waiter {
			get { return waiter; }
			set {
				if (waiter == value) {
					return;
				}
				waiter = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Ранг определяющий очередность вывода позиции заказа.
		/// </summary>
		public int OrderRank {
			get { return orderRank; }
			set {
				if (orderRank == value) {
					return;
				}
				orderRank = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Метод удаления позиции заказа.
		/// </summary>
		public IOrderDeletionMethod DeletionMethod {
			get { return deletionMethod; }
			set {
				if (deletionMethod == value) {
					return;
				}
				deletionMethod = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Родительский <see cref="IEntityBuilder"/>
		/// </summary>
		public IEntityBuilder Parent { get; set; }

		#endregion

		#region Конструкторы

		/// <summary>
		/// Инициализует новый экземпляр <see cref="RootOrderItemBuilder"/>.
		/// </summary>
		/// <param name="id">Айди.</param>
		public RootOrderItemBuilder(Guid id) {
			// Only the id is set, so every other field keeps its default value until a setter is
			// called, for example an empty guest id and a rank of 0.
			this.id = id;
		}

		/// <summary>
		/// Инициализует новый экземпляр <see cref="RootOrderItemBuilder"/>.
		/// </summary>
		/// <param name="rootOrderItem">Корневая позиция заказа.</param>
		public RootOrderItemBuilder(IRootOrderItem rootOrderItem) {
			if (rootOrderItem == null) {
				throw new ArgumentNullException("rootOrderItem");
			}

			// The id is copied from the source item, so the builder is equal to that item under
			// Equals.
			id = rootOrderItem.Id;
			guestId = rootOrderItem.GuestId;
			cookingPlace = rootOrderItem.CookingPlace;
			additionalCookingPlaces = rootOrderItem.AdditionalCookingPlaces;
			cookingPlaceType = rootOrderItem.CookingPlaceType;
			printTime = rootOrderItem.PrintTime;
			waiter = rootOrderItem.Waiter;
			orderRank = rootOrderItem.OrderRank;
			deletionMethod = rootOrderItem.DeletionMethod;
		}

		/// <summary>
		/// Инициализует новый экземпляр <see cref="RootOrderItemBuilder"/>.
		/// </summary>
		/// <param name="rootOrderItem">Корневая позиция заказа.</param>
		public RootOrderItemBuilder(Guid id, IRootOrderItem rootOrderItem) {
			if (rootOrderItem == null) {
				throw new ArgumentNullException("rootOrderItem");
			}
			// The id comes from the argument rather than from the item, so this constructor copies
			// the item's data into a new identity.
			this.id = id;
			guestId = rootOrderItem.GuestId;
			cookingPlace = rootOrderItem.CookingPlace;
			additionalCookingPlaces = rootOrderItem.AdditionalCookingPlaces;
			cookingPlaceType = rootOrderItem.CookingPlaceType;
			printTime = rootOrderItem.PrintTime;
			waiter = rootOrderItem.Waiter;
			orderRank = rootOrderItem.OrderRank;
			deletionMethod = rootOrderItem.DeletionMethod;
		}

		#endregion

		/// <summary>
		/// Unlike the setters, this writes the fields directly, so it neither drops the cached
		/// result nor notifies the parent; a caller needing a rebuild must call Invalidate.
		/// </summary>
		[PublicAPI]
		public virtual void Update(IRootOrderItem rootOrderItem) {
			if (rootOrderItem == null) {
				throw new ArgumentNullException("rootOrderItem");
			}
			guestId = rootOrderItem.GuestId;
			cookingPlace = rootOrderItem.CookingPlace;
			additionalCookingPlaces = rootOrderItem.AdditionalCookingPlaces;
			cookingPlaceType = rootOrderItem.CookingPlaceType;
			printTime = rootOrderItem.PrintTime;
			waiter = rootOrderItem.Waiter;
			orderRank = rootOrderItem.OrderRank;
			deletionMethod = rootOrderItem.DeletionMethod;
		}

		/// <summary>
		/// Инвалидировать данные.
		/// </summary>
		public abstract void Invalidate();

		/// <summary>
		/// Возвращает результат, сгенерированный билдером.
		/// </summary>
		public abstract IRootOrderItem ToRootOrderItem();

		public override int GetHashCode() {
			// This matches Equals, which compares only the id, so any two builders or entities
			// with the same id hash alike.
			return Id.GetHashCode();
		}

		public override bool Equals(object obj) {
			// Any IEntity with the same id counts as equal, including a built item and not only
			// another builder.
			var value = obj as IEntity;
			if (value != null) {
				return Id.Equals(value.Id);
			}
			return false;
		}
	}
}
