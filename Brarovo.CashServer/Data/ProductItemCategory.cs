/*
 * Holds a dish category's code, filled from the Brarovo.Data DTO; only the code is kept beyond the
 * common persisted fields.
 */
using System.Runtime.Serialization;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Категория блюда.
  /// </summary>
  [DataContract(Name = "ProductItemCategoryDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class ProductItemCategory : ServerEntity, IRmsAssignable<Brarovo.Data.ProductItemCategory>, IProductItemCategory
  {
    [DataMember]
    private string code;

    /// <summary>
    /// Код категории
    /// </summary>
    public string Code
    {
      get { return code; }
    }

    /// <summary>
    /// The common persisted fields are read first, then only the code is copied.
    /// </summary>
    public void ConvertFrom(Brarovo.Data.ProductItemCategory source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);

      code = source.Code;
    }
  }
}
