using System;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Запись о типе платежа наличными
	/// </summary>
	public interface ICashPaymentType : IPaymentType
	{
		/// <summary>
		/// Возвращает элемент платежа
		/// </summary>
		/// <param name="currencyInfo">Информация о валюте</param>
		/// <param name="guestId">Id гостя</param>
		/// <returns>Элемент платежа</returns>
		IPaymentItem GetPaymentItem(CurrencyInfo currencyInfo, Guid? guestId);
	}
}
