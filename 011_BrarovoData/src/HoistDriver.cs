/*
 * Card processing driver that binds a device through the base class and stores the host address,
 * connection timeout and terminal identifier given to it.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistDriver")]
public class HoistDriver : CardProcessingDriver
{
	#region Fields
	private string hostAddress;
	/// <summary>
	/// The name gives milliseconds. Any int is stored as given, including zero or negative values.
	/// </summary>
	private int connectTimeoutInMs;
	private string terminalID;
	#endregion
	/// <summary>
	/// Leaves all three fields unset: the two strings null and the timeout zero. The Obsolete
	/// attribute warns C# callers.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	public HoistDriver()
	{
	}


	public HoistDriver(CardProcessingDevice device, string hostAddress, int connectTimeoutInMs, string terminalID) :base(device)
	{
		this.hostAddress = hostAddress;
		this.connectTimeoutInMs = connectTimeoutInMs;
		this.terminalID = terminalID;
	}

	#region Properties
	public string HostAddress
	{
		get { return hostAddress; }
		set { hostAddress = value; }
	}

	public int ConnectTimeoutInMs
	{
		get { return connectTimeoutInMs; }
		set { connectTimeoutInMs = value; }
	}

	public string TerminalID
	{
		get { return terminalID; }
		set { terminalID = value; }
	}
	#endregion
}
}
