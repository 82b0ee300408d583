using System;
using System.Collections;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	/// <summary>
	/// Запрос у панелей доставки на разенос заказа на курьера
	/// </summary>
	[DataClass("AssignationRequest")]
	public class AssignationRequest {

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый.
		/// </summary>
		protected AssignationRequest() {
		}

		/// <summary>
		/// Конструктор для создания класса.
		/// </summary>
		public AssignationRequest(bool isCourierDelivery, string deliveryDate, decimal deliverySum, decimal discountSum, bool forVerifying) {
			// Also sets isCourierDelivery and forVerifying, which the three-argument constructor
			// leaves false.
			this.isCourierDelivery = isCourierDelivery;

			// The constructors assign deliveryDate directly, skipping the setter's null check.
			this.deliveryDate = deliveryDate;

			this.deliverySum = deliverySum;

			this.discountSum = discountSum;

			this.forVerifying = forVerifying;
		}

		/// <summary>
		///   Обратная совместимость: Конструктор для создания класса.
		/// </summary>
		public AssignationRequest(string deliveryDate, decimal deliverySum, decimal discountSum) {
			// Used for backward compatibility. isCourierDelivery and forVerifying stay false, and
			// the address and selected terminal stay null.
			this.deliveryDate = deliveryDate;

			this.deliverySum = deliverySum;

			this.discountSum = discountSum;
		}

		/// <summary>
		///   Флаг того, что заказ является курьерской доставкой.
		/// </summary>
		private bool isCourierDelivery;

		/// <summary>
		///   Флаг того, что заказ является курьерской доставкой.
		/// </summary>
		public bool IsCourierDelivery {
			get {
				return this.isCourierDelivery;
			}
			set {
				this.isCourierDelivery = value;
			}
		}

		/// <summary>
		///   Адрес доставки на курьера
		/// </summary>
		private AssignationAddress deliveryAddress;

		/// <summary>
		///   Адрес доставки на курьера
		/// </summary>
		public AssignationAddress DeliveryAddress {
			// Null unless assigned; the constructors never set it.
			get {
				return this.deliveryAddress;
			}
			set {
				this.deliveryAddress = value;
			}
		}

		/// <summary>
		///   Дата в формате ISO 8601 с учетом временной зоны.
		/// </summary>
		[HasDefaultValue, NotNullField]
		private string deliveryDate = "";

		/// <summary>
		///   Дата в формате ISO 8601 с учетом временной зоны.
		/// </summary>
		public string DeliveryDate {
			get {
				return this.deliveryDate;
			}
			set {
				// Null throws. The text is expected to be ISO 8601 with a time-zone offset, but
				// only null is checked.
				if(value == null)
					throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
				this.deliveryDate = value;
			}
		}
		/// <summary>
		///   Блюдо и амount в заказе
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly ICollection<AssignationOrderItem> orderItems = new List<AssignationOrderItem>();

		/// <summary>
		///   Блюдо и амount в заказе
		/// </summary>
		public ICollection<AssignationOrderItem> OrderItems {
			// Readonly, starts empty and is never null; items are added through Add.
			get {
				return orderItems;
			}
		}

		/// <summary>
		///   Сумма доставки в заказе
		/// </summary>
		[HasDefaultValue]
		private decimal deliverySum;

		/// <summary>
		///   Сумма доставки в заказе
		/// </summary>
		public decimal DeliverySum {
			get {
				return this.deliverySum;
			}
			set {
				this.deliverySum = value;
			}
		}

		/// <summary>
		///   Сумма которая вычитется из общей суммы
		/// </summary>
		[HasDefaultValue]
		private decimal discountSum;

		/// <summary>
		///   Сумма которая вычитется из общей суммы
		/// </summary>
		public decimal DiscountSum {
			get {
				return this.discountSum;
			}
			set {
				// Subtracted from the total, so it is a positive amount. No sign or range check is
				// done here.
				this.discountSum = value;
			}
		}

		/// <summary>
		///   Флаг указывающий, что заказ ожидает проверку направлением доставки
		/// </summary>
		private bool forVerifying;

		/// <summary>
		///   Флаг указывающий, что заказ ожидает проверку направлением доставки
		/// </summary>
		public bool ForVerifying {
			get {
				return this.forVerifying;
			}
			set {
				this.forVerifying = value;
			}
		}

		/// <summary>
		/// Null when no terminal has been chosen. The constructors never set it.
		/// </summary>
		private Guid? selectedDeliveryTerminalId;

		/// <summary>
		///   Выбранный терминал доставки
		/// </summary>
		public Guid? SelectedDeliveryTerminalId {
			get {
				return this.selectedDeliveryTerminalId;
			}
			set {
				this.selectedDeliveryTerminalId = value;
			}
		}
	}
}
