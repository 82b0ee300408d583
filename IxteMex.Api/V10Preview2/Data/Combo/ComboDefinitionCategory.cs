/*
 * Mutable combo category entity with a name and a sort position. It round-trips through .NET
 * runtime serialization as Id, Name and Position entries, which GetObjectData writes and the
 * private constructor reads back under the same keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Combo;

namespace IxteMex.Api.V10Preview2.Data.Combo
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Категория определений комбо.
  /// </summary>
  [Serializable]
  internal sealed class ComboDefinitionCategory : Entity, IComboDefinitionCategory, ISerializable
  {
    public ComboDefinitionCategory([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public string Name { get; set; }
    /// <inheritdoc />
    public int Position { get; set; }
    #region Serialization

    /// <summary>
    /// Formatter-only constructor; Id must be read before the others because it goes to the base
    /// constructor. A missing key makes GetValue throw a SerializationException instead of leaving
    /// a default.
    /// </summary>
    private ComboDefinitionCategory([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      Position = (int)info.GetValue("Position", typeof(int));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("Position", Position);
    }

    #endregion
  }
}
