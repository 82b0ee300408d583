/*
 * A plain value object, with no base class, for one attribute of a user event. It has a composite
 * id, a type string and four nullable value slots: number, string, date and Guid. Nothing here
 * links the type to which slot is filled, or stops several slots from being set at once.
 */
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("UserEventAttribute")]
  public class UserEventAttribute {
    /// <summary>
    /// Holds the date, event and name that together identify this attribute.
    /// </summary>
    private UserEventAttributeId id;
    private string type;
    private decimal? valueNumber;
    private string valueString;
    private DateTime? valueDate;
    private Guid? valueGuid;
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public UserEventAttribute() { }
    /// <summary>
    /// Stores every argument as given; any of the value slots may be null.
    /// </summary>
    public UserEventAttribute(UserEventAttributeId id, string type, decimal? valueNumber, string valueString, DateTime? valueDate, Guid? valueGuid) {
      this.id = id;
      this.type = type;
      this.valueNumber = valueNumber;
      this.valueString = valueString;
      this.valueDate = valueDate;
      this.valueGuid = valueGuid;
    }
    public UserEventAttributeId Id { get { return id; } set { id = value; } }
    public string Type { get { return type; } set { type = value; } }
    public decimal? ValueNumber { get { return valueNumber; } set { valueNumber = value; } }
    public string ValueString { get { return valueString; } set { valueString = value; } }
    public DateTime? ValueDate { get { return valueDate; } set { valueDate = value; } }
    public Guid? ValueGuid { get { return valueGuid; } set { valueGuid = value; } }
  }
}
