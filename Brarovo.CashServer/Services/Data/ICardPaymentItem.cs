namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Элемент платежа картой
	/// </summary>
	public interface ICardPaymentItem : IPaymentItem
	{
		/// <summary>
		/// Платежная система
		/// </summary>
		IPaymentSystem PaymentSystem { get; }
	}
}
