/*
 * Card processing driver that passes its device to the base class and holds an
 * EdelweissDriverSettings object, which can be replaced through its property after construction.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EdelweissDriver")]
public class EdelweissDriver : CardProcessingDriver
{
	#region Fields
	private EdelweissDriverSettings edelweissDriverSettings;
	#endregion
	/// <summary>
	/// Leaves the settings null; the Obsolete attribute makes the compiler warn any C# caller.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	public EdelweissDriver()
	{
	}


	public EdelweissDriver(CardProcessingDevice device, EdelweissDriverSettings edelweissDriverSettings) :base(device)
	{
		this.edelweissDriverSettings = edelweissDriverSettings;
	}

	#region Properties
	public EdelweissDriverSettings EdelweissDriverSettings
	{
		get { return edelweissDriverSettings; }
		set { edelweissDriverSettings = value; }
	}
	#endregion
}
}
