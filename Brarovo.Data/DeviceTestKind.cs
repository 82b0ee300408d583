/*
 * Defines the two device test kinds, DEFAULT and PRINT_RECTANGLE_CALIBRATION, as shared static
 * instances with a localization resource id each. Parse maps a stored string back to its instance.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
  [DataClass("DeviceTestKind")]
  [EnumClass]
  public class DeviceTestKind : LocalizableName<DeviceTestKind>
  {
    public static readonly DeviceTestKind DEFAULT = new DeviceTestKind("DEFAULT");
    public static readonly DeviceTestKind PRINT_RECTANGLE_CALIBRATION = new DeviceTestKind("PRINT_RECTANGLE_CALIBRATION");

  private readonly String __value;
  private readonly String __nameResId;
  private DeviceTestKind(String __value)
  {
   this.__value = __value;
   // For example DEFAULT gets the resource id DEVICETESTKIND_NAME_DEFAULT.
   this.__nameResId = "DEVICETESTKIND_NAME_" + __value;
  }

  public static DeviceTestKind Parse(String value)
  {
   switch (value) {
   case "DEFAULT": return DeviceTestKind.DEFAULT;
   case "PRINT_RECTANGLE_CALIBRATION": return DeviceTestKind.PRINT_RECTANGLE_CALIBRATION;
   // Unknown strings, null included, throw; matching is case-sensitive.
   default: throw new ArgumentException("Undefined enum constant:" + value);
   }
  }

  /// <summary>
  /// Returns a new array each time, so callers cannot alter the shared set.
  /// </summary>
  public static DeviceTestKind[] VALUES { get { return new[] { DeviceTestKind.DEFAULT, DeviceTestKind.PRINT_RECTANGLE_CALIBRATION }; } }
  public String _Value { get { return this.__value; } }
  public override String NameResId { get { return this.__nameResId; } }
  }
}
