namespace Brarovo.CashServer.Services.Data {
	
	/// <summary>
	/// Расчетное время прибытия на парковку для заданного курьера и заданного заказа.
	/// </summary>
	public interface IEstimatedCourierComeBackTime : IFrontEntity {
		
		/// <summary>
		/// Id курьера.
		/// </summary>
		System.Guid CourierId { get; }

		/// <summary>
		/// Id доставки.
		/// </summary>
		System.Guid DeliveryId { get; set; }

		/// <summary>
		/// Расчетное время прибытия на парковку.
		/// </summary>
		System.DateTime ComeBackTime { get; set; }
	}
}
