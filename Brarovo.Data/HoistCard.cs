/*
 * Card type based on BaseCard that adds a room number string.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistCard")]
public class HoistCard : BaseCard
{
	#region Fields
	private string roomNumber;
	#endregion

	/// <summary>
	/// Leaves the room number null; the Obsolete attribute makes the compiler warn any C# caller.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	public HoistCard()
	{
	}

	public HoistCard(string roomNumber)
	{
		this.roomNumber = roomNumber;
	}

	#region Properties
	public string RoomNumber
	{
		get { return roomNumber; }
		set { roomNumber = value; }
	}
	#endregion
}
}
