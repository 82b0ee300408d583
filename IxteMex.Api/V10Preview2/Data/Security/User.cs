/*
 * Defines two serializable security records. User holds a display name, a user type, a session
 * flag, several contact and identification strings, a department-assignment flag and a
 * string-to-string map of external data. Role holds only a name. Both derive from Entity and pass
 * the Id read from stored data to the base constructor. Both expose that Id to V10 callers through
 * an explicit IEntity.Id. Each pairs GetObjectData with a private constructor that reads back the
 * same keys it writes.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.Security {
    using IxteMexApiV10::IxteMex.Api;
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using System.Collections.Generic;
  using IxteMexApiV10::IxteMex.Api.Data.Common;
  using Brarovo.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Collections.Concurrent;

  [SuppressMessage("ReSharper", "LocalizableElement")]
  [global::System.SerializableAttribute()]
  internal sealed class User : IxteMex.Api.Data.Entity, IxteMexApiV10::IxteMex.Api.Data.Security.IUser, ISerializable {

    public User(Guid id) : base(id) { }

    public string Name { get; set; }

    public IxteMexApiV10::IxteMex.Api.Data.Security.UserType Type { get; set; }

    public bool IsSessionOpen { get; set; }

    public string CellPhone { get; set; }

    public string Card { get; set; }

    public string Code { get; set; }

    public string TaxpayerId { get; set; }

    public string InsuranceNumber { get; set; }

    public string AccountingReasonCode { get; set; }

    public bool AssignedToCurrentDepartment { get; set; }

    public IReadOnlyDictionary<string, string> PublicExternalData { get; set; }

    /// <summary>
    /// The seven string fields may be null on either side, because AddValue stores null and the
    /// string cast passes it through. Type and the two bool flags are value types and must be
    /// present.
    /// </summary>
    User(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid))) {
      this.Name = (string)info.GetValue("Name", typeof(string));
      this.Type = (IxteMexApiV10::IxteMex.Api.Data.Security.UserType)info.GetValue("Type", typeof(IxteMexApiV10::IxteMex.Api.Data.Security.UserType));
      this.IsSessionOpen = (bool)info.GetValue("IsSessionOpen", typeof(bool));
      this.CellPhone = (string)info.GetValue("CellPhone", typeof(string));
      this.Card = (string)info.GetValue("Card", typeof(string));
      this.Code = (string)info.GetValue("Code", typeof(string));
      this.TaxpayerId = (string)info.GetValue("TaxpayerId", typeof(string));
      this.InsuranceNumber = (string)info.GetValue("InsuranceNumber", typeof(string));
      this.AccountingReasonCode = (string)info.GetValue("AccountingReasonCode", typeof(string));
      this.AssignedToCurrentDepartment = (bool)info.GetValue("AssignedToCurrentDepartment", typeof(bool));
      // The map is read back as the dictionary object that was written, so its concrete type must
      // be serializable. A null map round-trips as null.
      this.PublicExternalData = (IReadOnlyDictionary<string, string>)info.GetValue("PublicExternalData", typeof(IReadOnlyDictionary<string, string>));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Id", this.Id);
      info.AddValue("Name", this.Name);
      info.AddValue("Type", this.Type);
      info.AddValue("IsSessionOpen", this.IsSessionOpen);
      info.AddValue("CellPhone", this.CellPhone);
      info.AddValue("Card", this.Card);
      info.AddValue("Code", this.Code);
      info.AddValue("TaxpayerId", this.TaxpayerId);
      info.AddValue("InsuranceNumber", this.InsuranceNumber);
      info.AddValue("AccountingReasonCode", this.AccountingReasonCode);
      info.AddValue("AssignedToCurrentDepartment", this.AssignedToCurrentDepartment);
      // Every key written here must also be read in the serialization constructor under the same
      // name, or round trips lose that field.
      info.AddValue("PublicExternalData", this.PublicExternalData);
    }

    /// <summary>
    /// Explicit implementation of the V10 IEntity.Id that forwards to the Guid held by the base
    /// Entity.
    /// </summary>
    Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id => base.Id;
  }

  /// <summary>
  /// Role follows the same pattern as User with a single Name, so adding a field means adding its
  /// key to both GetObjectData and the serialization constructor.
  /// </summary>
  [SuppressMessage("ReSharper", "LocalizableElement")]
  [global::System.SerializableAttribute()]
  internal sealed class Role : IxteMex.Api.Data.Entity, IxteMexApiV10::IxteMex.Api.Data.Security.IRole, ISerializable {

    public Role(Guid id) : base(id) { }

    public string Name { get; set; }

    Role(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid))) {
      this.Name = (string)info.GetValue("Name", typeof(string));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Id", this.Id);
      info.AddValue("Name", this.Name);
    }

    /// <summary>
    /// Forwards the V10 interface's Id to the Guid stored in the base Entity.
    /// </summary>
    Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id => base.Id;
  }
}
