/*
 * Data class that groups an Epitome card, a terminal identifier, a nullable sum and an optional
 * operation time, with no id or status fields.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EpitomeTransaction")]
public class EpitomeTransaction
{
	private EpitomeCard epitomeCard;
	private string terminalID;
	private decimal? sum;
	private DateTime? epitomeOperationTime;

	/// <summary>
	/// Leaves all four fields null.
	/// </summary>
	public EpitomeTransaction() {}

	/// <summary>
	/// Stores the four values as given; null is accepted for each.
	/// </summary>
	public EpitomeTransaction(EpitomeCard epitomeCard, string terminalID, decimal? sum,
		DateTime? epitomeOperationTime)
	{
		this.epitomeCard = epitomeCard;
		this.terminalID = terminalID;
		this.sum = sum;
		this.epitomeOperationTime = epitomeOperationTime;
	}

	public EpitomeCard EpitomeCard
	{
		get { return epitomeCard; }
		set { epitomeCard = value; }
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

	public DateTime? EpitomeOperationTime 
	{
		get { return epitomeOperationTime; }
		set { epitomeOperationTime = value; }
	}
}
}
