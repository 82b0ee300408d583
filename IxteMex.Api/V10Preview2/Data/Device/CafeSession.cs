/*
 * Mutable entity for a cafe session with its number, opening time, cash register and responsible
 * manager. It is serialized through .NET runtime serialization as Id plus one entry per property,
 * and GetObjectData and the private constructor use the same five keys. The register and the
 * manager are written as whole objects, so their own data travels inside the session's serialized
 * form.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Смена кафе.
  /// </summary>
  [Serializable]
  internal sealed class CafeSession : Entity, ICafeSession, ISerializable
  {
    public CafeSession([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public int Number
    {
      get; set;
    }
    /// <inheritdoc />
    public DateTime OpenTime
    {
      get; set;
    }
    /// <inheritdoc />
    [NotNull]
    public ICashRegisterInfo CashRegister
    {
      get; set;
    }
    /// <inheritdoc />
    [NotNull]
    public IUser ResponsibleManager
    {
      get; set;
    }
    #region Serialization

    /// <summary>
    /// Formatter-only constructor; Id is read first because the base constructor needs it, and the
    /// nested register and manager are stored without being inspected.
    /// </summary>
    private CafeSession([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Number = (int)info.GetValue("Number", typeof(int));
      // DateTime is serialized with its Kind, so an opening time set as UTC comes back as UTC.
      OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
      CashRegister= (ICashRegisterInfo)info.GetValue("CashRegister", typeof(ICashRegisterInfo));
      ResponsibleManager= (IUser)info.GetValue("ResponsibleManager", typeof(IUser));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("Number", Number);
      info.AddValue("OpenTime", OpenTime);
      info.AddValue("CashRegister", CashRegister);
      info.AddValue("ResponsibleManager", ResponsibleManager);
    }

    #endregion
  }
}
