/*
 * Card transaction that adds a Hoist card and an optional operation time to the shared fields of
 * CardTransaction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistCardTransaction")]
public class HoistCardTransaction : CardTransaction
{
	#region Fields
	private HoistCard hoistCard;
	private DateTime? hoistOperationTime;
	#endregion

	/// <summary>
	/// Leaves every field at its default; the Obsolete attribute makes the compiler warn any C#
	/// caller.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	public HoistCardTransaction()
	{ }

	/// <summary>
	/// The base constructor runs first with the ten shared values, and the card and operation time
	/// are stored after it.
	/// </summary>
	public HoistCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type,
		decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, HoistCard hoistCard,
		DateTime? hoistOperationTime)
		: base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
	{
		this.hoistCard = hoistCard;
		this.hoistOperationTime = hoistOperationTime;
	}

	/// <summary>
	/// Sets only id and date; the card and operation time remain null until assigned.
	/// </summary>
	public HoistCardTransaction(Guid id, DateTime date) : base(id, date) {}

	#region Properties
	public HoistCard HoistCard
	{
		get { return hoistCard; }
		set { hoistCard = value; }
	}

	public DateTime? HoistOperationTime
	{
		get { return hoistOperationTime; }
		set { hoistOperationTime = value; }
	}
	#endregion
}
}
