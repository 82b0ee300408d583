using System;
using Brarovo.Framework.Data;
using System.Collections;
using System.Collections.Generic;


namespace Brarovo.Data {

	/// <summary>
	/// Запрос на разнос курьеров по заказам.
	/// </summary>
	[DataClass("AssignCouriersToOrdersRequestDto")]
	public class AssignCouriersToOrdersRequestDto {

		/// <summary>
		/// <para>Адрес точки доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Адрес точки доставки
		/// </remarks>
		[HasDefaultValue, NotNullField]
		private string terminalAddress = "";

		/// <summary>
		/// Не создает нового экземпляра из постоянного хранилища, только конструирует новый. 
		/// </summary>
		protected AssignCouriersToOrdersRequestDto() {
		}

		/// <summary>
		/// This constructor assigns the field directly and skips the property's null check, so null
		/// passed here is stored as is.
		/// </summary>
		public AssignCouriersToOrdersRequestDto(string terminalAddress) {
			this.terminalAddress = terminalAddress;
		}

		/// <summary>
		///   Курьеры.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly ICollection<CourierDto> couriers = new List<CourierDto>();
		/// <summary>
		///   Курьеры.
		/// </summary>
		public ICollection<CourierDto> Couriers{
			// The collection is readonly and never null. Fill it through Add; it cannot be
			// replaced.
			get{
				return couriers;
			}
		}

		/// <summary>
		///   Заказы.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly ICollection<OrderDto> orders = new List<OrderDto>();
		/// <summary>
		///   Заказы.
		/// </summary>
		public ICollection<OrderDto> Orders{
			// Readonly, starts empty and is never null. Orders are added to the existing list.
			get{
				return orders;
			}
		}

		/// <summary>
		/// <para>Адрес точки доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Адрес точки доставки
		/// </remarks>
		public string TerminalAddress{
			get {
				return terminalAddress;
			}
			set {
				// Null is rejected to match NotNullField. An empty string is still accepted.
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				terminalAddress = value;
			}
		}
	}
}
