using System;
using System.Collections;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	/// <summary>
	///   Блюдо в заказе
	/// </summary>
	[DataClass("AssignationOrderItem")]
	public class AssignationOrderItem {

		/// <summary>
		///   Не создает нового экземпляра из постоянного хранилища, только конструирует новый.
		/// </summary>
		protected AssignationOrderItem() {
		}

		/// <summary>
		///   Конструктор для создания класса.
		/// </summary>
		public AssignationOrderItem(Guid id, string product, decimal amount) {
			// This constructor assigns product directly, skipping the property's null check.
			this.id = id;

			this.product = product;

			this.amount = amount;
		}

		/// <summary>
		///   Идентификатор блюда 
		/// </summary>
		private Guid id;

		/// <summary>
		///   Идентификатор блюда 
		/// </summary>
		public Guid Id {
			get {
				return this.id;
			}
			set {
				this.id = value;
			}
		}
		/// <summary>
		///   Блюдо
		/// </summary>
		[HasDefaultValue, NotNullField]
		private string product = "";

		/// <summary>
		///   Блюдо
		/// </summary>
		public string Product {
			get {
				return this.product;
			}
			set {
				// Null throws to match NotNullField; an empty string passes.
				if(value == null)
					throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
				this.product = value;
			}
		}
		/// <summary>
		///   Амount блюда
		/// </summary>
		[HasDefaultValue]
		private decimal amount;

		/// <summary>
		///   Амount блюда
		/// </summary>
		public decimal Amount {
			get {
				return this.amount;
			}
			set {
				// Decimal amount with no range check.
				this.amount = value;
			}
		}
		/// <summary>
		///   Список модификаторов часть тела ответа на разнос заказа
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly ICollection<AssignationOrderItemModifier> modifiers = new List<AssignationOrderItemModifier>();

		/// <summary>
		///   Список модификаторов часть тела ответа на разнос заказа
		/// </summary>
		public ICollection<AssignationOrderItemModifier> Modifiers {
			// Readonly and never null; starts empty.
			get {
				return modifiers;
			}
		}
	}
}
