using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	/// <summary>
	///   Ответ системы на запрос от панелей на разнос заказа на курьера
	/// </summary>
	[DataClass("AssignationResponse")]
	public class AssignationResponse {

		/// <summary>
		///   Создает экземпляр.
		/// </summary>
		public AssignationResponse(bool isAllowed, string rejectCause, long deliveryDurationInMinutes, Guid? deliveryTerminalId, string addressId, decimal? latitude, decimal? longitude) {
			// All values are stored unchecked. rejectCause may be null even when isAllowed is
			// false.
			this.isAllowed = isAllowed;
			this.rejectCause = rejectCause;
			// Non-nullable long, so "unknown" cannot be told apart from 0 minutes.
			this.deliveryDurationInMinutes = deliveryDurationInMinutes;
			this.deliveryTerminalId = deliveryTerminalId;
			this.addressId = addressId;
			this.latitude = latitude;
			this.longitude = longitude;
		}

		/// <summary>
		/// Leaves isAllowed false and the duration at 0.
		/// </summary>
		public AssignationResponse() {
		}

		/// <summary>
		///   Разрешение извне на разнос
		/// </summary>
		private bool isAllowed;

		/// <summary>
		///   Разрешение извне на разнос
		/// </summary>
		public bool IsAllowed {
			get {
				return this.isAllowed;
			}
			set {
				this.isAllowed = value;
			}
		}

		/// <summary>
		///   Причина запрета разноса
		/// </summary>
		private string rejectCause;

		/// <summary>
		///   Причина запрета разноса
		/// </summary>
		public string RejectCause {
			get {
				return this.rejectCause;
			}
			set {
				this.rejectCause = value;
			}
		}

		/// <summary>
		/// <para>Длительность доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Длительность доставки
		/// </remarks>
		private long deliveryDurationInMinutes;

		/// <summary>
		/// <para>Длительность доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Длительность доставки
		/// </remarks>
		public long DeliveryDurationInMinutes {
			get {
				return deliveryDurationInMinutes;
			}
			set {
				deliveryDurationInMinutes = value;
			}
		}

		/// <summary>
		/// <para>Выбранный терминал доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Выбранный терминал доставки
		/// </remarks>
		private Guid? deliveryTerminalId;

		/// <summary>
		/// <para>Выбранный терминал доставки</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Выбранный терминал доставки
		/// </remarks>
		public Guid? DeliveryTerminalId {
			// Null when no terminal was chosen.
			get {
				return deliveryTerminalId;
			}
			set {
				deliveryTerminalId = value;
			}
		}

		/// <summary>
		/// <para>Идентификатор адреса, полученный от службы геокодирования</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Идентификатор адреса, полученный от службы геокодирования
		/// </remarks>
		private string addressId;

		/// <summary>
		/// <para>Идентификатор адреса, полученный от службы геокодирования</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Идентификатор адреса, полученный от службы геокодирования
		/// </remarks>

		public string AddressId {
			get {
				return addressId;
			}
			set {
				addressId = value;
			}
		}

		/// <summary>
		/// <para>Широта адреса доставки, полученная от службы геокодинга</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Широта адреса доставки, полученная от службы геокодинга
		/// </remarks>
		private decimal? latitude;

		/// <summary>
		/// <para>Широта адреса доставки, полученная от службы геокодинга</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Широта адреса доставки, полученная от службы геокодинга
		/// </remarks>
		public decimal? Latitude {
			// Nullable decimal; null when geocoding gives no point.
			get {
				return latitude;
			}
			set {
				latitude = value;
			}
		}

		/// <summary>
		/// <para>Долгота адреса доставки, полученная от службы геокодинга</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Долгота адреса доставки, полученная от службы геокодинга
		/// </remarks>
		private decimal? longitude;

		/// <summary>
		/// <para>Долгота адреса доставки, полученная от службы геокодинга</para>
		/// </summary>
		/// <remarks langs="cs">
		/// Долгота адреса доставки, полученная от службы геокодинга
		/// </remarks>
		public decimal? Longitude {
			get {
				return longitude;
			}
			set {
				longitude = value;
			}
		}
	}
}
