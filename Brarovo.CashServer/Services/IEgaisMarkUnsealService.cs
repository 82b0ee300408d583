/*
 * Declares the contract for unsealing EGAIS-marked products, cancelling an unseal, checking a mark
 * barcode and counting unsealed products. It is reached through IExternalIpcService and
 * initialized through IInitable.
 */
using System.Collections.Generic;

using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

/// <summary>
/// Описывает интерфейс работы со сскаными марками ЕГАИС акцизной продукции.
/// </summary>
namespace Brarovo.CashServer.Services
{
  public interface IEgaisMarkUnsealService : IExternalIpcService, IInitable
  {
    /// <summary>
    /// Unseal and Cancel take the same arguments (a product collection, the acting user and the
    /// restaurant section) and report the outcome as a bool.
    /// </summary>
    bool Unseal(ICollection<IEgaisUnsealProduct> egaisProducts, IUser user, IRestaurantSection section);

    bool Cancel(ICollection<IEgaisUnsealProduct> egaisProducts, IUser user, IRestaurantSection section);

    bool Has(string egaisMarkBarcode);

    int GetUnsealedProductsCount(IEgaisUnsealProduct egaisProduct);
  }
}
