/*
 * Mutable entity for one combo step: its name, position, main-group and skip flags, and the list
 * of items offered in the step. It round-trips through .NET runtime serialization, with
 * GetObjectData writing Id and each property under its own name and the private constructor
 * reading the same keys back. Items is written as the list object itself, so its items are
 * serialized together with the step.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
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
  /// Шаг комбо.
  /// </summary>
  [Serializable]
  internal sealed class ComboStep : Entity, IComboStep, ISerializable
  {
    public ComboStep([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public string Name { get; set; }
    /// <inheritdoc />
    public int Position { get; set; }
    /// <inheritdoc />
    public bool IsMainGroup { get; set; }
    /// <inheritdoc />
    public bool CanSkipStep { get; set; }
    /// <inheritdoc />
    [NotNull]
    [ItemNotNull]
    public IReadOnlyList<IComboStepItem> Items
    {
      get;
      internal set;
    }
    #region Serialization

    /// <summary>
    /// Formatter-only constructor; Id is taken first for the base. Renaming a key on only one side
    /// makes GetValue throw a SerializationException when data written under the old name is read.
    /// </summary>
    private ComboStep([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      Position = (int)info.GetValue("Position", typeof(int));
      IsMainGroup = (bool)info.GetValue("IsMainGroup", typeof(bool));
      CanSkipStep = (bool)info.GetValue("CanSkipStep", typeof(bool));
      Items = (IReadOnlyList<IComboStepItem>)info.GetValue("Items", typeof(IReadOnlyList<IComboStepItem>));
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
      info.AddValue("IsMainGroup", IsMainGroup);
      info.AddValue("CanSkipStep", CanSkipStep);
      info.AddValue("Items", Items);
    }

    #endregion
  }
}
