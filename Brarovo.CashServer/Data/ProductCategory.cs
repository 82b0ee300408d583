/*
 * Holds a product category's localizable name and converts it both ways with the Brarovo.Data DTO,
 * reading or writing the common persisted fields before the name.
 */
using System.Runtime.Serialization;

using log4net;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities;

using Brarovo.Common.Extensions;

using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  [DataContract(Name = "ProductCategoryDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class ProductCategory : ServerEntity, IRmsAssignable<Brarovo.Data.ProductCategory>,
                                        IRmsCompatible<Brarovo.Data.ProductCategory>, IProductCategory
  {
    [DataMember]
    private LocalizableString name;

    public string Name
    {
      get { return name.Value; }
    }

    #region Rms Conversions

    /// <summary>
    /// Explicit interface implementation, so it can only be called through
    /// IRmsCompatible&lt;Brarovo.Data.ProductCategory&gt;.
    /// </summary>
    Brarovo.Data.ProductCategory IRmsCompatible<Brarovo.Data.ProductCategory>.ConvertTo()
    {
      var dto = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.ProductCategory>();
      // Builds a new LocalizableValue from the current name string, so a round trip sends back the
      // string that ConvertFrom stored, not the original DTO object.
      dto.Name = new LocalizableValue(Name);

      return dto;
    }

    public void ConvertFrom(Brarovo.Data.ProductCategory source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);

      // Wraps the DTO's LocalizableValue as a LocalizableString, which the Name property reads
      // from.
      name = LocalizableString.FromLocalizableValue(source.Name);
    }

    #endregion
  }
}
