/*
 * Mutable entity holding only an optional team name beside its Id. It is serialized through .NET
 * runtime serialization as Id and Name entries, which GetObjectData writes and the private
 * constructor reads back under the same keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Группа совместного обслуживания (бригада).
  /// </summary>
  [Serializable]
  internal sealed class WaiterTeam : Entity, IWaiterTeam, ISerializable
  {
    public WaiterTeam([NotNull] Guid id) : base(id)
    {
    }
    /// <inheritdoc />
    [CanBeNull]
    public string Name
    {
      get;
      set;
    }
    #region serialization
    /// <summary>
    /// Id is read first because the base constructor needs it; a null Name is stored and restored
    /// as null.
    /// </summary>
    private WaiterTeam([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      // A null info fails fast with ArgumentNullException before anything is written.
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
    }
    #endregion
  }
}
