using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders {
	/// <summary>
	/// Элемент заказа, который готовится.
	/// </summary>
	[CashServerDataClass]
	public abstract class CookingOrderItem : RootOrderItem, ICookingOrderItem {
		/// <summary>
		/// Номер группы подачи.
		/// </summary>
		private readonly int serveGroupNumber;

		/// <summary>
		/// Признак наличия микса.
		/// По умолчанию, false, поэтому все, кто не хочет, могут его не сериализовать.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool hasMix;

		/// <summary>
		/// Признак удаления микса.
		/// По умолчанию, false, поэтому все, кто не хочет, могут его не сериализовать.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool mixDeleted;

		/// <summary>
		/// Время начала приготовления.
		/// </summary>
		private readonly DateTime? cookingStartTime;

		/// <summary>
		/// Время окончания приготовления.
		/// </summary>
		private readonly DateTime? cookingFinishTime;

		/// <summary>
		/// Время, когда блюдо упаковали.
		/// </summary>
		private readonly DateTime? packedTime;

		/// <summary>
		/// Время выдачи блюда гостю.
		/// </summary>
		private readonly DateTime? deliverTime;

		/// <summary>
		/// Начало задержки автоматической сервисной печати.
		/// </summary>
		private readonly DateTime? autoServicePrintDelayStart;

		/// <summary>
		/// Начато ли приготовление официантом.
		/// </summary>
		private readonly bool cookingStartedByWaiter;

		/// <summary>
		/// Выдано или отменено выдача пользователем.
		/// </summary>
		private readonly bool deliveredOrUndeliveredByUser;

		/// <summary>
		/// Очередность блюда для подачи.
		/// </summary>
		private readonly int course;

		/// <summary>
		/// Комментарий.
		/// </summary>
		[DefaultType(typeof(Brarovo.CashServer.Data.Entities.CashServerEntities.ProductOrderItemComment))]
		private readonly IProductOrderItemComment comment;

		/// <summary>
		/// Необходимое время на приготовление.
		/// </summary>
		private readonly TimeSpan? cookingRequiredTime;

		/// <summary>
		/// Размер блюда.
		/// </summary>
		[DefaultType(typeof(ProductSize))]
		private readonly IProductSize productSize;

		/// <summary>
		/// Идентификатор позиции, из которой была скопирована данная позиция.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly Guid copiedFromItemId;

		/// <summary>
		/// Список номеров пречеков, в которых распечатан данный заказ.
		/// </summary>
		private readonly IReadOnlyList<int> serviceCheques = Array.Empty<int>();
		/// <summary>
		/// Numbers of the printed pre-bills that include this item. Duplicates are kept in the
		/// order given.
		/// </summary>
		public IReadOnlyList<int> ServiceCheques => serviceCheques;

		/// <summary>
		/// Used by the serializer and by derived parameterless constructors. It bypasses
		/// CheckInvariants.
		/// </summary>
		protected CookingOrderItem() { }

		/// <summary>
		/// Timestamps and flags are stored as given. Only the ordering of the timestamps and the
		/// sign of the serve group are validated, in CheckInvariants.
		/// </summary>
		protected CookingOrderItem(
			Guid id,
			Guid guestId,
			IRestaurantSection cookingPlace,
			IReadOnlyList<IRestaurantSection> additionalCookingPlaces,
			ICookingPlaceType cookingPlaceType,
			DateTime? printTime,
			IUser waiter,
			int orderRank,
			IOrderDeletionMethod deletionMethod,
			int serveGroupNumber,
			bool hasMix,
			bool mixDeleted,
			DateTime? cookingStartTime,
			DateTime? cookingFinishTime,
			DateTime? packedTime,
			DateTime? deliverTime,
			DateTime? autoServicePrintDelayStart,
			bool cookingStartedByWaiter,
			bool deliveredOrUndeliveredByUser,
			int course,
			IProductOrderItemComment comment,
			TimeSpan? cookingRequiredTime,
			IProductSize productSize,
			Guid copiedFromItemId,
			IEnumerable<int> serviceCheques)
			: base(id, guestId, cookingPlace, additionalCookingPlaces, cookingPlaceType, printTime, waiter, orderRank, deletionMethod) {

			// A null list is rejected. An empty list is allowed and means the item is on no
			// pre-bill yet.
			if (serviceCheques == null) throw new ArgumentNullException(nameof(serviceCheques));
			if (serviceCheques.Any(i => false)) {
				throw new ArgumentException("Collection contains null elements", nameof(serviceCheques));
			}

			this.serveGroupNumber = serveGroupNumber;
			this.hasMix = hasMix;
			this.mixDeleted = mixDeleted;
			this.cookingStartTime = cookingStartTime;
			this.cookingFinishTime = cookingFinishTime;
			this.packedTime = packedTime;
			this.deliverTime = deliverTime;
			this.autoServicePrintDelayStart = autoServicePrintDelayStart;
			this.cookingStartedByWaiter = cookingStartedByWaiter;
			this.deliveredOrUndeliveredByUser = deliveredOrUndeliveredByUser;
			this.course = course;
			// The comment is deep-cloned, so later changes to the caller's object cannot alter
			// this item. A null comment stays null.
			this.comment = (comment == null) ? null : Serializer.DeepClone(comment);
			this.cookingRequiredTime = cookingRequiredTime;
			this.productSize = productSize;
			this.copiedFromItemId = copiedFromItemId;
			// The cheque numbers are copied for the same reason as the comment: to keep this item
			// immutable.
			this.serviceCheques = serviceCheques.ToList();

			// Called last because it reads the properties, which return the fields assigned above.
			CheckInvariants();
		}

		/// <summary>
		/// The timestamps must follow the cooking order. A finish time requires a start time, and a
		/// deliver time requires a finish time, so delivery also implies that cooking started. For
		/// example, deliverTime set with cookingFinishTime null throws. The packed time and the
		/// auto-print delay are not checked.
		/// </summary>
		private void CheckInvariants() {
			if (this.CookingFinishTime.HasValue) {
				if (!this.CookingStartTime.HasValue) {
					throw new ArgumentException("Cooking is finished, but hasn't been started.");
				}
			}
			if (this.DeliverTime.HasValue) {
				if (!this.CookingFinishTime.HasValue) {
					throw new ArgumentException("Order item is delivered, but it's cooking hasn't been finished.");
				}
			}
			// Zero is a valid serve group number; only negative values are rejected.
			if (this.ServeGroupNumber < 0) {
				throw new ArgumentOutOfRangeException(nameof(serveGroupNumber), this.ServeGroupNumber,
					"ServeGroupNumber must be nonnegative value.");
			}
		}

		public int ServeGroupNumber => serveGroupNumber;

		public bool HasMix => hasMix;

		public bool MixDeleted => mixDeleted;

		public DateTime? CookingStartTime => cookingStartTime;

		public DateTime? CookingFinishTime => cookingFinishTime;

		public DateTime? PackedTime => packedTime;

		public DateTime? DeliverTime => deliverTime;

		public DateTime? AutoServicePrintDelayStart => autoServicePrintDelayStart;

		public bool CookingStartedByWaiter => cookingStartedByWaiter;

		public bool DeliveredOrUndeliveredByUser => deliveredOrUndeliveredByUser;

		public int Course => course;

		public IProductOrderItemComment Comment => comment;

		public TimeSpan? CookingRequiredTime => cookingRequiredTime;

		public IProductSize ProductSize => productSize;

		public Guid CopiedFromItemId => copiedFromItemId;
	}

}
