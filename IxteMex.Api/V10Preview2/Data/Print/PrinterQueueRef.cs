/*
 * Mutable entity that refers to a print queue by Id and carries one boolean, CheckIsConfigured. It
 * round-trips through .NET runtime serialization as Id and CheckIsConfigured entries, written by
 * GetObjectData and read back by the private constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V10Preview2.Data.Print
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Ссылка на очередь печати, которая указывается при печати блюда.
  /// </summary>
  [Serializable]
  internal sealed class PrinterQueueRef : Entity, IPrinterQueueRef, ISerializable
  {
    /// <summary>
    /// A new reference has CheckIsConfigured false until it is set.
    /// </summary>
    public PrinterQueueRef([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public bool CheckIsConfigured
    {
      get;
      set;
    }
    #region Serialization

    private PrinterQueueRef([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      // The boolean entry must be present; GetValue throws a SerializationException for a missing
      // key rather than defaulting to false.
      CheckIsConfigured = (bool)info.GetValue("CheckIsConfigured", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("CheckIsConfigured", CheckIsConfigured);
    }

    #endregion
  }
}
