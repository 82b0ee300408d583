/*
 * Argument object for a Hoist inquiry, carrying a terminal identifier, a Hoist card and an
 * optional timestamp.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistInquiryArgs")]
public class HoistInquiryArgs
{
	#region Fields
	private string terminalID;
	private HoistCard hoistCard;
	private DateTime? timestamp;
	#endregion

	/// <summary>
	/// Protected, so outside code has to use the three-argument constructor.
	/// </summary>
	protected HoistInquiryArgs() {}

	/// <summary>
	/// Any of the three values may be null; none is checked.
	/// </summary>
	public HoistInquiryArgs(string terminalID, HoistCard hoistCard, DateTime? timestamp)
	{
		this.terminalID = terminalID;
		this.hoistCard = hoistCard;
		this.timestamp = timestamp;
	}

	#region Properties
	public string TerminalID
	{
		get { return terminalID; }
		set { terminalID = value; }
	}

	public HoistCard HoistCard
	{
		get { return hoistCard; }
		set { hoistCard = value; }
	}

	public DateTime? Timestamp
	{
		get { return timestamp; }
		set { timestamp = value; }
	}
	#endregion
}
}
