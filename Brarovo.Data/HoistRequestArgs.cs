/*
 * Argument object for a Hoist request: one Hoist card plus a list of HoistTransaction items.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistRequestArgs")]
public class HoistRequestArgs
{
	#region Fields
	private HoistCard hoistCard;

	/// <summary>
	/// Created with the instance and exposed without a setter, so callers add to it in place; a new
	/// instance starts empty.
	/// </summary>
	[NotNullField]
	[HasDefaultValue]
	private readonly List<HoistTransaction> transactions = new List<HoistTransaction>();
	#endregion

	protected HoistRequestArgs() {}

	public HoistRequestArgs(HoistCard hoistCard)
	{
		this.hoistCard = hoistCard;
	}

	#region Properties
	public HoistCard HoistCard
	{
		get { return hoistCard; }
		set { hoistCard = value; }
	}

	public List<HoistTransaction> Transactions
	{
		get { return transactions; }
	}
	#endregion
}
}
