/*
 * Holds an allergen group's code and name, filled from the Brarovo.Data DTO by ConvertFrom after
 * the common persisted fields are read.
 */
using System.Runtime.Serialization;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Группа аллергенов.
  /// </summary>
  [DataContract(Name = "AllergenGroupDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class AllergenGroup : ServerEntity, IRmsAssignable<Brarovo.Data.AllergenGroup>, IAllergenGroup
  {
    public string Code { get; private set; }

    public string Name { get; private set; }

    public void ConvertFrom(Brarovo.Data.AllergenGroup source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);

      Code = source.Code;
      // Takes the name from the DTO's NameLocal string directly, with no LocalizableString wrapper
      // as other entities use.
      Name = source.NameLocal;
    }
  }
}
