/*
 * Event that records a bonus tied to an order payment event: the bonus amount, a cancelled flag, a
 * card number and a type string.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("OrderBonusEvent")]
public class OrderBonusEvent : BrarovoEvent
{
	#region Fields
	private OrderPaymentEvent order;
	private decimal? bonus;
	/// <summary>
	/// Plain bool, so it stays false unless the full constructor or the setter changes it.
	/// </summary>
	private bool cancelled;
	private string cardNumber;
	/// <summary>
	/// Neither constructor takes it; it is set only through the Type property.
	/// </summary>
	private String type;
	#endregion

	protected OrderBonusEvent() {}

	public OrderBonusEvent(Guid id, DepartmentEntity department, DateTime date, OrderPaymentEvent order, decimal? bonus,
		bool cancelled, string cardNumber) : base(id, department, date)
	{
		this.order = order;
		this.bonus = bonus;
		this.cancelled = cancelled;
		this.cardNumber = cardNumber;
	}

	/// <summary>
	/// Short form that sets only id and date; order, bonus, card number and type stay null.
	/// </summary>
	public OrderBonusEvent(Guid id, DateTime date) : base(id, date) {}

	#region Properties
	public OrderPaymentEvent Order          
	{
		get { return order; }
		set { order = value; }
	}

	public decimal? Bonus
	{
		get { return bonus; }
		set { bonus = value; }
	}

	public bool Cancelled
	{
		get { return cancelled; }
		set { cancelled = value; }
	}

	public string CardNumber 
	{
		get { return cardNumber; }
		set { cardNumber = value; }
	}

	public String Type 
	{
		get { return type; }
		set { type = value; }
	}
	#endregion
}
}
