using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	/// <summary>
	/// A card payment that carries loyalty wallet state.
	/// </summary>
	public interface IBraratroCard51PaymentItem : ICardPaymentItem
	{
		/// <summary>
		/// Authorization data for the card payment, kept with the payment item.
		/// </summary>
		AuthorizationData AuthorizationData { get; set; }

		/// <summary>
		/// Внутреннее состояние для добавление в запросы по сгорания бонусов
		/// Сгораемые бонусы была задействованы
		/// если сумма указана то какая сумма сгорела
		/// если сумма отсутствует, то были задействованы все сгораемые бонусы
		/// </summary>
		IDictionary<Guid, decimal> WalletPayments { get; }

		/// <summary>
		/// Внутреннее состояние для печати чеков с бонусами(учавствовавшими в скидке), фискализации и т.п.
		/// Ожидаемое округленное значение начисленных бонусов
		/// </summary>
		decimal? BonusesSum { get; set; }
	}
}
