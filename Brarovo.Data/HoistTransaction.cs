/*
 * Data class that groups a Hoist card, a terminal identifier, a nullable sum and an optional
 * operation time; HoistRequestArgs holds a list of these.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistTransaction")]
public class HoistTransaction
{
	#region Fields
	private HoistCard hoistCard;
	private string terminalID;
	private decimal? sum;
	private DateTime? hoistOperationTime;
	#endregion

	/// <summary>
	/// Leaves all four fields null.
	/// </summary>
	public HoistTransaction()
	{
	}

	/// <summary>
	/// Stores the values as given; null is accepted for each.
	/// </summary>
	public HoistTransaction(HoistCard hoistCard, string terminalID, decimal? sum, DateTime? hoistOperationTime)
	{
		this.hoistCard = hoistCard;
		this.terminalID = terminalID;
		this.sum = sum;
		this.hoistOperationTime = hoistOperationTime;
	}

	#region Properties
	public HoistCard HoistCard
	{
		get { return hoistCard; }
		set { hoistCard = value; }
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

	public DateTime? HoistOperationTime
	{
		get { return hoistOperationTime; }
		set { hoistOperationTime = value; }
	}
	#endregion
}
}
