/*
 * Holds a mutable combo template: identity from the base entity, naming and ordering values, an
 * optional category, scale and sizes, and the ordered list of steps, each of which carries its own
 * items. Values are set through the properties, and the two lists can be replaced only from inside
 * the assembly. The object round-trips through .NET runtime serialization by name-keyed entries:
 * GetObjectData writes Id plus one entry per property, and the private constructor reads the same
 * keys back, so both key sets must stay identical.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Combo;

namespace IxteMex.Api.V10Preview2.Data.Combo
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Определение комбо — шаблон для комбо блюда.
  /// </summary>
  [Serializable]
  internal sealed class ComboDefinition : Entity, IComboDefinition, ISerializable
  {
    /// <summary>
    /// Only the identifier is fixed here; every other property starts at its default, so Steps and
    /// Sizes are null until assembly code assigns them.
    /// </summary>
    public ComboDefinition([NotNull] Guid id)
      : base(id)
    {
      
    }
    /// <inheritdoc />
    public string Name
    {
      get;
      set;
    }
    /// <inheritdoc />
    public string Sku
    {
      get; 
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public IComboDefinitionCategory Category
    {
      get;
      set;
    }
    /// <inheritdoc />
    public int Position
    {
      get; 
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public string PickListLabel
    {
      get; 
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public IProductScale Scale
    {
      get; set;
    }
    /// <inheritdoc />
    [CanBeNull]
    [ItemNotNull]
    public IReadOnlyList<IProductSize> Sizes
    {
      get; internal set;
    }
    /// <inheritdoc />
    public int? ShowHintForMissingSteps { get; set; }
    /// <inheritdoc />
    [NotNull]
    [ItemNotNull]
    public IReadOnlyList<IComboStep> Steps
    {
      get;
      internal set;
    }
    #region Serialization

    /// <summary>
    /// Called by the formatter; the Id entry is read first because the base constructor needs it.
    /// Nested objects such as Category or Steps may not be fully rebuilt when this runs, so they
    /// are only stored and never inspected here.
    /// </summary>
    private ComboDefinition([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      Sku = (string)info.GetValue("Sku", typeof(string));
      Category = (IComboDefinitionCategory)info.GetValue("Category", typeof(IComboDefinitionCategory));
      Position = (int)info.GetValue("Position", typeof(int));
      PickListLabel = (string)info.GetValue("PickListLabel", typeof(string));
      Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
      Sizes = (IReadOnlyList<IProductSize>)info.GetValue("Sizes", typeof(IReadOnlyList<IProductSize>));
      // Written from a boxed int?, so an absent hint comes back as null rather than zero.
      ShowHintForMissingSteps = (int?)info.GetValue("ShowHintForMissingSteps", typeof(int?));
      Steps = (IReadOnlyList<IComboStep>)info.GetValue("Steps", typeof(IReadOnlyList<IComboStep>));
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
      info.AddValue("Sku", Sku);
      info.AddValue("Category", Category);
      info.AddValue("Position", Position);
      info.AddValue("PickListLabel", PickListLabel);
      info.AddValue("Scale", Scale);
      info.AddValue("Sizes", Sizes);
      info.AddValue("ShowHintForMissingSteps", ShowHintForMissingSteps);
      info.AddValue("Steps", Steps);
    }

    #endregion

  }
}
