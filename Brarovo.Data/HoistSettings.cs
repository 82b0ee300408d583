/*
 * Device settings for Hoist that forward one string to DeviceSettings and add nothing.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
[DataClass("HoistSettings")]
public class HoistSettings : DeviceSettings
{
	protected HoistSettings() {}
	public HoistSettings(string javaDevice) : base(javaDevice) {}
}
}
