/*
 * Abstract base for card transactions: an event that records the payment system, transaction type,
 * sum and three nullable status flags. It also keeps optional links to an original transaction, an
 * order and an external id, plus an anonymized flag. Subclasses add card-specific data and call
 * one of the two protected constructors.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("CardTransaction")]
public abstract class CardTransaction : BrarovoEvent, WithAnonymized
{
	#region Fields
	/// <summary>
	/// Neither constructor sets it, so it stays false until the property is assigned.
	/// </summary>
	[HasDefaultValue]
	private bool anonymized;

	private PaymentSystem paymentSystem;
	private CardTransactionType type;
	private decimal? sum;
	/// <summary>
	/// Executed, accepted and verified are nullable, so each one can be true, false or not yet
	/// known.
	/// </summary>
	private bool? executed;
	private bool? accepted;
	private bool? verified;
	/// <summary>
	/// Refers to another transaction only by its id; no object is held here.
	/// </summary>
	private Guid? originalTransactionId;
	/// <summary>
	/// Neither constructor takes orderId or externalId; they are set only through their properties.
	/// </summary>
	private Guid? orderId;
	private String externalId;
	#endregion

	protected CardTransaction() {}

	protected CardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type,
		decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId) : base(id, department, date)
	{
		this.paymentSystem = paymentSystem;
		this.type = type;
		this.sum = sum;
		this.executed = executed;
		this.accepted = accepted;
		this.verified = verified;
		this.originalTransactionId = originalTransactionId;
	}

	/// <summary>
	/// Short form that sets just id and date; every other field keeps its default.
	/// </summary>
	protected CardTransaction(Guid id, DateTime date) : base(id, date) {}

	#region Properties
	public bool Anonymized
	{
		get { return anonymized; }
		set { anonymized = value; }
	}

	public PaymentSystem PaymentSystem 
	{ 
		get { return paymentSystem; }
		set { paymentSystem = value; }
	}

	public CardTransactionType Type
	{
		get { return type; }
		set { type = value; }
	}

	public decimal? Sum 
	{
		get { return sum; }
		set { sum = value; }
	}

	public bool? Executed 
	{
		get { return executed; }
		set { executed = value; }
	}

	public bool? Accepted 
	{
		get { return accepted; }
		set { accepted = value; }
	}

	public bool? Verified 
	{
		get { return verified; }
		set { verified = value; }
	}

	public Guid? OriginalTransactionId 
	{
		get { return originalTransactionId; }
		set { originalTransactionId = value; }
	}

	public Guid? OrderId 
	{
		get { return orderId; }
		set { orderId = value; }
	}

	public String ExternalId 
	{
		get { return externalId; }
		set { externalId = value; }
	}    
	#endregion
}
}
