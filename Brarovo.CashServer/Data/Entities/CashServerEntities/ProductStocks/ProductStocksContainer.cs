/*
 * Holds the current product stocks matrix along with an integer revision and a map of Guid
 * revisions keyed by Guid. The matrix and the map are replaced through setters that reject null.
 */
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks
{
  [FrontRootEntity]
  public sealed class ProductStocksContainer : FrontEntity, IProductStocksContainer
  {
    /// <summary>
    /// Marked volatile so that a thread reading ProductStocks sees the latest matrix another thread
    /// assigned, without a lock.
    /// </summary>
    private volatile ProductStocksMatrix productStocks;

    private int revision;
    private Dictionary<Guid, Guid> clientRevisions;

    private ProductStocksContainer() { }

    public ProductStocksContainer(ProductStocksMatrix productStocks)
    {
      if(productStocks == null)
        throw new ArgumentNullException("productStocks");

      this.productStocks = productStocks;
    }

    public ProductStocksMatrix ProductStocks
    {
      get
      {
        return productStocks;
      }
      set
      {
        if(value == null)
        {
          throw new ArgumentNullException("value");
        }

        productStocks = value;
      }
    }

    public int Revision
    {
      get { return revision; }
      set { revision = value; }
    }

    public Dictionary<Guid, Guid> ClientRevisions
    {
      // When no map has been set, returns a new empty dictionary on each call, so entries added to
      // it are not kept; once a map is set, the stored copy itself is returned.
      get { return clientRevisions ?? new Dictionary<Guid, Guid>(); }
      set
      {
        if(value == null)
        {
          throw new ArgumentNullException("value");
        }
        // Copies the given map, so later changes to the caller's dictionary do not reach the
        // container.
        clientRevisions = new Dictionary<Guid, Guid>(value);
      }
    }
  }
}
