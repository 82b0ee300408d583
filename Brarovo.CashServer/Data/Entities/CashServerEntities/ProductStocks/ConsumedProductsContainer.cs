/*
 * Holds consumed products in two queues, a closed one and an open one, plus a Guid revision for
 * the closed queue, all replaceable through plain setters. Each queue is a snapshot of released,
 * returned and deleted products taken when it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.ProductStocks
{
  [FrontRootEntity]
  public sealed class ConsumedProductsContainer : FrontEntity
  {
    /// <summary>
    /// Setters store whatever they are given, null included, and changing ClosedQueue does not
    /// touch ClosedQueueRevision.
    /// </summary>
    private ConsumedProductsQueue closedQueue;
    private ConsumedProductsQueue openQueue;
    private Guid closedQueueRevision;

    public ConsumedProductsQueue ClosedQueue
    {
      get { return closedQueue; }
      set { closedQueue = value; }
    }

    public ConsumedProductsQueue OpenQueue
    {
      get { return openQueue; }
      set { openQueue = value; }
    }

    public Guid ClosedQueueRevision
    {
      get { return closedQueueRevision; }
      set { closedQueueRevision = value; }
    }
  }

  public sealed class ConsumedProductsQueue
  {
    private readonly List<ReleasedProduct> releasedProducts;
    private readonly List<ReturnedProduct> returnedProducts;
    private readonly List<Guid> deletedProducts;

    private ConsumedProductsQueue() { }

    public ConsumedProductsQueue(
      IEnumerable<ReleasedProduct> releasedProducts,
      IEnumerable<ReturnedProduct> returnedProducts,
      IEnumerable<Guid> deletedProducts)
    {
      if(releasedProducts == null)
        throw new ArgumentNullException("releasedProducts");

      if(returnedProducts == null)
        throw new ArgumentNullException("returnedProducts");

      if(deletedProducts == null)
        throw new ArgumentNullException("deletedProducts");

      // Each sequence is copied to a new list, so the queue does not see later changes to the
      // caller's sources; a null argument throws before any copy.
      this.releasedProducts = releasedProducts.ToList();
      this.returnedProducts = returnedProducts.ToList();
      this.deletedProducts = deletedProducts.ToList();
    }

    /// <summary>
    /// Wraps the list in a read-only view on each call, so callers cannot add or remove released
    /// products through it.
    /// </summary>
    public IEnumerable<ReleasedProduct> ReleasedProducts
    {
      get { return releasedProducts.AsReadOnly(); }
    }

    public IEnumerable<ReturnedProduct> ReturnedProducts
    {
      get { return returnedProducts.AsReadOnly(); }
    }

    public IEnumerable<Guid> DeletedProducts
    {
      get { return deletedProducts; }
    }

    public int ReleasedProductsCount
    {
      get { return releasedProducts.Count; }
    }

    public int ReturnedProductsCount
    {
      get { return returnedProducts.Count; }
    }
  }
}
