/*
 * Declares the EGAIS product service. It looks up product info by alcohol code, mark info by
 * signed mark, and links between products and alcohol codes in both directions. Its bulk writes
 * for product info and mark info each take a revision number.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Services {
  /// <summary>
  /// Отвечает за работу с продукцией в контексте ЕГАИС.
  /// </summary>
  public interface IEgaisProductsService : IInitable, IDisposable {

    int EgaisProductsInfoRevision { get; }
    DateTime? EgaisProductsInfoDateTo { get; }

    IEgaisProductInfo GetEgaisProductsInfo(string alcCode);

    /// <summary>
    /// This overload narrows the mark lookup by an organization id. The one below takes only the
    /// signed mark.
    /// </summary>
    IReadOnlyList<IEgaisMarkInfo> GetEgaisMarkInfo(string markSigned, string fsRarIdOrganization);

    IReadOnlyList<IEgaisMarkInfo> GetEgaisMarkInfo(string markSigned);

    IReadOnlyList<IProduct> GetProductsByAlcCode(string alcCode);

    IReadOnlyCollection<string> GetAlcCodesByProduct(Guid productId);

    /// <summary>
    /// alcCodeByProduct maps each product id to a set of alcohol codes, the reverse of what
    /// GetProductsByAlcCode looks up.
    /// </summary>
    void InsertOrUpdateEgaisProductsInfo(ICollection<EgaisProductEntity> items, IReadOnlyDictionary<Guid, HashSet<string>> alcCodeByProduct, int revision, DateTime? dateTo);
    
    void InsertOrUpdateEgaisMarksInfo(IList<EgaisMarkState> egaisMarkStates, int revision);
    
    int EgaisMarksInfoRevision { get;}
  }
}
