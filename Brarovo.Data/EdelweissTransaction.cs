/*
 * Data class that groups an Edelweiss card, a terminal identifier, a sum and an operation time.
 * Unlike EdelweissCardTransaction, it has no id, department or status flags.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EdelweissTransaction")]
public class EdelweissTransaction
{
	#region Fields
	private EdelweissCard edelweissCard;
	private string terminalID;
	/// <summary>
	/// Nullable, so a missing amount is null rather than zero.
	/// </summary>
	private decimal? sum;
	private DateTime? edelweissOperationTime;
	#endregion

	/// <summary>
	/// Leaves every field null.
	/// </summary>
	public EdelweissTransaction()
	{
	}

	public EdelweissTransaction(EdelweissCard edelweissCard, string terminalID, decimal? sum, DateTime? edelweissOperationTime)
	{
		this.edelweissCard = edelweissCard;
		this.terminalID = terminalID;
		this.sum = sum;
		this.edelweissOperationTime = edelweissOperationTime;
	}

	#region Properties
	public EdelweissCard EdelweissCard
	{
		get { return edelweissCard; }
		set { edelweissCard = value; }
	}

	public string TerminalID
	{
		get { return terminalID; }
		set { terminalID = value; }
	}

	public decimal? Sum
	{
		get { return sum; }
		set { sum = value; }
	}

	public DateTime? EdelweissOperationTime
	{
		get { return edelweissOperationTime; }
		set { edelweissOperationTime = value; }
	}
	#endregion
}
}
