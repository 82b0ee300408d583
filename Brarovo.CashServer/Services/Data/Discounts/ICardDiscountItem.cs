using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.Discounts;
using IDiscountItemEx = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;

namespace Brarovo.CashServer.Services.Data.Discounts
{
	/// <summary>
	/// Discount that may be tied to a discount card and a customer.
	/// </summary>
	public interface ICardDiscountItem : ISimpleDiscountItem
	{
		/// <summary>
		/// Если <code>null</code>, то в данной скидке не задействована карта
		/// </summary>
		/// <remarks>
		/// При сериализации в виде Xml атрибут отсутствует для соответствия с Desktop.
		/// Из-за этого невозможна десериализация.
		/// </remarks>
		[XmlElement(ResolverType = typeof(DiscountCardInfoResolver))]
		IDiscountCardInfo Card { get; }

		/// <summary>
		/// Идентификатор клиента
		/// </summary>
		Guid? CustomerId { get; }
	}
}
