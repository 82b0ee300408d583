/*
 * Maps a conception (a name and a code) between the Brarovo.Data DTO and this server entity in
 * both directions.
 */
using System.Runtime.Serialization;
using log4net;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  [DataContract(Name = "ConceptionDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class Conception : ServerEntity, IRmsAssignable<Brarovo.Data.Conception>, IRmsCompatible<Brarovo.Data.Conception>, IConception
  {
    [DataMember]
    private LocalizableString name;

    public string Name
    {
      get { return name.Value; }
    }

    public string Code { get; private set; }

    public void ConvertFrom(Brarovo.Data.Conception source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);
      name = LocalizableString.FromLocalizableValue(source.Name);
      Code = source.Code;
    }

    /// <summary>
    /// Unlike other entities, it builds the DTO through its constructor from Id, the name string
    /// and Code, so fields set on a DTO by ReadPersistedEntityFields beyond Id are not carried back
    /// here.
    /// </summary>
    public Brarovo.Data.Conception ConvertTo()
    {
      return new Brarovo.Data.Conception(Id, new LocalizableValue(Name), Code);
    }
  }
}
