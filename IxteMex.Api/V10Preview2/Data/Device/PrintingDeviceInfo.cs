/*
 * Mutable entity describing a printing device by a friendly name and an optional related terminal.
 * It is serialized through .NET runtime serialization as Id, FriendlyName and RelatedTerminal
 * entries, which GetObjectData writes and the private constructor reads back.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Описание печатающего устройства.
  /// </summary>
  [Serializable]
  internal sealed class PrintingDeviceInfo : Entity, IPrintingDeviceInfo, ISerializable
  {
    /// <summary>
    /// RelatedTerminal stays null until it is set.
    /// </summary>
    public PrintingDeviceInfo([NotNull] Guid id) : base(id)
    {
      
    }
    /// <inheritdoc />
    public string FriendlyName { get; set; }
    /// <inheritdoc />
    [CanBeNull]
    public ITerminal RelatedTerminal { get; set; }
    #region Serialization

    /// <summary>
    /// Id is read first for the base constructor. When no terminal is related, the entry holds null
    /// and RelatedTerminal comes back null; otherwise the terminal object is rebuilt from the same
    /// stream.
    /// </summary>
    private PrintingDeviceInfo([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      FriendlyName = (string)info.GetValue("FriendlyName", typeof(string));
      RelatedTerminal = (ITerminal)info.GetValue("RelatedTerminal", typeof(ITerminal));
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("FriendlyName", FriendlyName);
      info.AddValue("RelatedTerminal", RelatedTerminal);
    }
    #endregion
  }
}
