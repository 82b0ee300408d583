using System.Linq;
using System.Runtime.Serialization;

using log4net;

using Brarovo.Common.Extensions;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities;

using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// A point of sale binds a cash register, a receipt printer and a conception under a localizable
  /// name.
  /// </summary>
  [DataContract(Name = "PointOfSaleDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class PointOfSale : ServerEntity, IRmsAssignable<Brarovo.Data.PointOfSale>, IRmsCompatible<Brarovo.Data.PointOfSale>, IPointOfSale
  {
    /// <summary>
    /// Имя точки продаж.
    /// </summary>
    [DataMember]
    private LocalizableString name;

    [DataMember]
    private CashRegister cashRegister;

    [DataMember]
    private bool isDefault;

    [DataMember]
    private IPrintingDevice receiptPrinter;

    [DataMember]
    private IConception conception;

    /// <summary>
    /// Возвращает точку продаж, привязанную к указанному агенту
    /// </summary>
    /// <param name="cashRegister">Агент</param>
    /// <returns>Точка продаж или null</returns>
    public static IPointOfSale ByCashRegister(ICashRegister cashRegister)
    {
      // A null register yields null. Otherwise points of sale are matched by register Id rather
      // than by reference, deleted ones are skipped, and the first match wins when there are
      // several.
      return cashRegister == null ? null :
        ServerEntity.Services.ServerEntities.GetAllNotDeleted<IPointOfSale>(p => p.CashRegister?.Id == cashRegister.Id).FirstOrDefault();
    }

    /// <summary>
    /// Имя точки продаж.
    /// </summary>
    public string Name
    {
      get { return name.Value; }
    }

    /// <summary>
    /// Агент кассового оборудования точки продаж.
    /// </summary>
    public ICashRegister CashRegister
    {
      get { return cashRegister; }
    }

    /// <summary>
    /// Признак точки продаж по-умолчанию
    /// </summary>
    public bool IsDefault
    {
      get { return isDefault; }
    }

    /// <summary>
    /// Принтер в локальной сети для печати первой копии чеков.
    /// </summary>
    public IPrintingDevice ReceiptPrinter
    {
      // A deleted printer is filtered out here while the field itself keeps the reference.
      get { return receiptPrinter.NotDeleted(); }
    }

    /// <summary>
    /// Концепция, к которой привязана точка продаж
    /// </summary>
    public IConception Conception
    {
      get { return conception; }
    }

    public void ConvertFrom(Brarovo.Data.PointOfSale source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);

      name = LocalizableString.FromLocalizableValue(source.Name);
      isDefault = source.IsDefault;
      cashRegister = cache.GetServerEntityForIfNotNull<CashRegister, Brarovo.Data.CashRegister>(source.CashRegister);

      // The printer may resolve to either a Printer or a CashRegister, so the shared helper is
      // used instead of a typed lookup.
      receiptPrinter = PrintingAgentDevice.GetPrintingDeviceFor(source.ReceiptPrinter, cache);

      conception = cache.GetServerEntityForIfNotNull<Conception, Brarovo.Data.Conception>(source.Conception);
    }

    Brarovo.Data.PointOfSale IRmsCompatible<Brarovo.Data.PointOfSale>.ConvertTo()
    {
      // Only the Id is sent back; the other fields are not written to the outgoing object.
      return new Brarovo.Data.PointOfSale
      {
        Id = Id
      };
    }
  }
}
