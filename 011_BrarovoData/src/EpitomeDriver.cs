/*
 * Card processing driver that passes its device to the base class and holds an
 * EpitomeDriverSettings object, which can be replaced through its property.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("EpitomeDriver")]
public class EpitomeDriver : CardProcessingDriver
{
	#region Fields
	private EpitomeDriverSettings epitomeDriverSettings;
	#endregion
	/// <summary>
	/// Leaves the settings null; the Obsolete attribute makes the compiler warn any C# caller.
	/// </summary>
	[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
	public EpitomeDriver()
	{
	}


	public EpitomeDriver(CardProcessingDevice device, EpitomeDriverSettings epitomeDriverSettings) :base(device)
	{
		this.epitomeDriverSettings = epitomeDriverSettings;
	}

	#region Properties
	public EpitomeDriverSettings EpitomeDriverSettings
	{
		get { return epitomeDriverSettings; }
		set { epitomeDriverSettings = value; }
	}
	#endregion
}
}
