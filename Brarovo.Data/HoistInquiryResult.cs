/*
 * Inquiry result that adds a timestamp, a terminal identifier and a name to the status,
 * description and details kept by HoistResultBase.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistInquiryResult")]
public class HoistInquiryResult : HoistResultBase
{
	#region Fields
	private DateTime? timestamp;
	private string terminalID;
	private string name;
	#endregion

	/// <summary>
	/// Protected, so outside code has to pass all six values.
	/// </summary>
	protected HoistInquiryResult() {}

	/// <summary>
	/// The three base values are set first through HoistResultBase, then the three inquiry-specific
	/// values.
	/// </summary>
	public HoistInquiryResult(bool operationStatus, string operationDescr, string operationDetails, DateTime? timestamp,
		string terminalID, string name)
		: base(operationStatus, operationDescr, operationDetails)
	{
		this.timestamp = timestamp;
		this.terminalID = terminalID;
		this.name = name;
	}

	#region Properties
	public DateTime? Timestamp
	{
		get { return timestamp; }
		set { timestamp = value; }
	}

	public string TerminalID
	{
		get { return terminalID; }
		set { terminalID = value; }
	}

	public string Name
	{
		get { return name; }
		set { name = value; }
	}
	#endregion
}
}
