/*
 * Card transaction that adds an Epitome card, an optional operation time and a cheque number to
 * the shared fields of CardTransaction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EpitomeCardTransaction")]
public class EpitomeCardTransaction : CardTransaction
{
	#region Fields
	private EpitomeCard epitomeCard;
	private DateTime? epitomeOperationTime;
	/// <summary>
	/// Free-form string whose format is not checked here; it may be null.
	/// </summary>
	private string chequeNumber;
	#endregion

	/// <summary>
	/// Leaves every field at its default; the Obsolete attribute makes the compiler warn any C#
	/// caller.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")] public EpitomeCardTransaction()
	{}

	/// <summary>
	/// The base constructor runs first with the ten shared values, then the three Epitome-specific
	/// values are stored.
	/// </summary>
	public EpitomeCardTransaction(Guid id, DepartmentEntity department, DateTime date, PaymentSystem paymentSystem, CardTransactionType type,
		decimal? sum, bool? executed, bool? accepted, bool? verified, Guid? originalTransactionId, EpitomeCard epitomeCard,
		DateTime? epitomeOperationTime, string chequeNumber)
		: base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
	{
		this.epitomeCard = epitomeCard;
		this.epitomeOperationTime = epitomeOperationTime;
		this.chequeNumber = chequeNumber;
	}

	/// <summary>
	/// Sets only id and date; card, operation time and cheque number stay null until they are set
	/// through the properties.
	/// </summary>
	public EpitomeCardTransaction(Guid id, DateTime date) : base(id, date) {}

	#region Properties
	public EpitomeCard EpitomeCard
	{
		get { return epitomeCard; }
		set { epitomeCard = value; }
	}

	public DateTime? EpitomeOperationTime
	{
		get { return epitomeOperationTime; }
		set { epitomeOperationTime = value; }
	}        

	public string ChequeNumber
	{
		get { return chequeNumber; }
		set { chequeNumber = value; }
	}
	#endregion
}
}
