/*
 * Three severity levels in the closed-enum pattern, each with a numeric rank: HIGH is 2, MIDDLE is
 * 1 and LOW is 0. The rank lets levels be ordered by Value. Each level also builds a localization
 * resource id from its code, which the LocalizableName base reads through NameResId.
 */
using Brarovo.Common.Localization;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("UserEventSeverity")]
  [Brarovo.Framework.Data.EnumClassAttribute]
  public class UserEventSeverity : LocalizableName<UserEventSeverity> {
    /// <summary>
    /// Ranks rise with severity, so a larger Value means a more severe level.
    /// </summary>
    public static readonly UserEventSeverity HIGH = new UserEventSeverity("HIGH", 2);
    public static readonly UserEventSeverity MIDDLE = new UserEventSeverity("MIDDLE", 1);
    public static readonly UserEventSeverity LOW = new UserEventSeverity("LOW", 0);
    private readonly int value;
    private readonly string __value;
    private readonly string __nameResId;
    private UserEventSeverity(string __value, int value) {
      this.__value = __value;
      // For example, HIGH gets "USEREVENTSEVERITY_NAME_HIGH".
      this.__nameResId = "USEREVENTSEVERITY_NAME_" + __value;
      this.value = value;
    }
    /// <summary>
    /// Exact, case-sensitive match; other input, including null, throws ArgumentException.
    /// </summary>
    public static UserEventSeverity Parse(string value) {
      switch (value) {
        case "HIGH": return HIGH;
        case "MIDDLE": return MIDDLE;
        case "LOW": return LOW;
        default: throw new ArgumentException("Undefined enum constant:" + value);
      }
    }
    /// <summary>
    /// Returns a new array, ordered from most to least severe.
    /// </summary>
    public static UserEventSeverity[] VALUES {
      get {
        return new UserEventSeverity[] {HIGH, MIDDLE, LOW};
      }
    }
    public string _Value { get { return __value; } }
    public override string NameResId { get { return __nameResId; } }
    public int Value { get { return value; } }
  }
}
