using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data{

	/// <summary>
	///   Модификатор
	/// </summary>
	[DataClass("AssignationOrderItemModifier")]
	public class AssignationOrderItemModifier {

		/// <summary>
		///   Не создает нового экземпляра из постоянного хранилища, только конструирует новый.
		/// </summary>
		protected AssignationOrderItemModifier() {
		}

		/// <summary>
		///   Конструктор для создания класса.
		/// </summary>
		public AssignationOrderItemModifier(Guid id, string product, decimal amount) {
			// This constructor assigns product directly, skipping the property's null check, so
			// null passed here is stored.
			this.id = id;

			this.product = product;

			this.amount = amount;
		}

		/// <summary>
		///   Идентификатор модификатора
		/// </summary>
		private Guid id;
		/// <summary>
		///   Идентификатор модификатора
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
		///   Модификатор
		/// </summary>
		[HasDefaultValue, NotNullField]
		private string product = "";

		/// <summary>
		///   Модификатор
		/// </summary>
		public string Product {
			get {
				return this.product;
			}
			set {
				// Null throws ArgumentNullException to match NotNullField; an empty string is
				// allowed.
				if(value == null)
					throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
				this.product = value;
			}
		}

		/// <summary>
		///   Амount модификатора
		/// </summary>
		[HasDefaultValue]
		private decimal amount;

		/// <summary>
		///   Амount модификатора
		/// </summary>
		public decimal Amount {
			get {
				return this.amount;
			}
			set {
				// Decimal quantity with no range check, so zero or negative values are accepted.
				this.amount = value;
			}
		}
	}
}
