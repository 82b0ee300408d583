/*
 * Request result that adds a terminal identifier, a timestamp and a nullable amount, summa, to the
 * status, description and details from HoistResultBase.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistRequestResult")]
public class HoistRequestResult : HoistResultBase
{

	#region Fields
	private string terminalID;
	private DateTime? timestamp;
	/// <summary>
	/// Nullable, so a result can carry no amount at all.
	/// </summary>
	private decimal? summa;
	#endregion

	protected HoistRequestResult() {}

	/// <summary>
	/// Base values are stored first, then the three request-specific ones. The argument order
	/// differs from HoistInquiryResult, which takes the timestamp before the terminal identifier.
	/// </summary>
	public HoistRequestResult(bool operationStatus, string operationDescr, string operationDetails,
		string terminalID, DateTime? timestamp, decimal? summa)
		: base(operationStatus, operationDescr, operationDetails)
	{
		this.terminalID = terminalID;
		this.timestamp = timestamp;
		this.summa = summa;
	}

	#region Properties
	public string TerminalID
	{
		get { return terminalID; }
		set { terminalID = value; }
	}

	public DateTime? Timestamp
	{
		get { return timestamp; }
		set { timestamp = value; }
	}

	public decimal? Summa
	{
		get { return summa; }
		set { summa = value; }
	}
	#endregion
}
}
