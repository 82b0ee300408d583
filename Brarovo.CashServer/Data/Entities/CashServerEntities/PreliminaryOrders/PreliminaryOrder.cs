/*
 * An immutable preliminary order: every field is readonly, and each change returns a new instance.
 * Orders come in two kinds. Local ones are made by CreateLocalOrder with empty remote ids, and
 * remote ones by CreateRemoteOrder with required owner and remote ids; IsLocal tells them apart by
 * the remote id. ChangeOrder, ChangeRevision and MarkDeleted keep the Id and creation time, so a
 * chain of edits stays one order. The same two helpers check number and origin name in both
 * factories and in ChangeOrder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.PreliminaryOrders
{
  [FrontRootEntity(IsImmutable = true)]
  public sealed class PreliminaryOrder : FrontEntity, IPreliminaryOrder
  {
    private readonly int revision;
    private readonly DateTime createTime;
    private readonly String number;
    private readonly String originName;
    private readonly ReadOnlyCollection<PreliminaryOrderProductItem> products;

    [DontSerializeIfDefaultValue]
    private readonly Guid remoteOwnerId;
    [DontSerializeIfDefaultValue]
    private readonly Guid remoteId;

    [DontSerializeIfDefaultValue]
    private readonly bool deleted;

    private PreliminaryOrder() { }

    private PreliminaryOrder(
      Guid id,
      Int32 revision,
      DateTime createTime,
      String number,
      String originName,
      ReadOnlyCollection<PreliminaryOrderProductItem> products,
      Guid remoteOwnerId,
      Guid remoteId,
      bool deleted) : base(id)
    {
      this.revision = revision;
      this.createTime = createTime;
      this.number = number;
      this.originName = originName;
      this.products = products;
      this.remoteOwnerId = remoteOwnerId;
      this.remoteId = remoteId;
      this.deleted = deleted;
    }

    public Int32 Revision
    {
      get { return revision; }
    }

    public DateTime CreateTime
    {
      get { return createTime; }
    }

    public String Number
    {
      get { return number; }
    }

    public String OriginName
    {
      get { return originName; }
    }

    public ReadOnlyCollection<PreliminaryOrderProductItem> Products
    {
      get { return products; }
    }

    public Guid RemoteOwnerId
    {
      get { return remoteOwnerId; }
    }

    public Guid RemoteId
    {
      get { return remoteId; }
    }

    /// <summary>
    /// An empty remote id is the sole marker of a local order; no separate flag is stored.
    /// </summary>
    public bool IsLocal
    {
      get { return remoteId == Guid.Empty; }
    }

    public bool Deleted
    {
      get { return deleted; }
    }

    public static PreliminaryOrder CreateLocalOrder(
      Int32 revision,
      String number,
      String originName,
      IEnumerable<PreliminaryOrderProductItem> products)
    {
      if(products == null)
        throw new ArgumentNullException("products");

      CheckNumberArgument(number, "number");
      CheckOriginNameArgument(originName, "originName");

      // A local order gets a fresh Id, local clock time from DateTime.Now and empty remote ids.
      // The products are copied to a new list, so later changes to the caller's sequence do not
      // reach the order.
      return new PreliminaryOrder(Guid.NewGuid(), revision, DateTime.Now, number, originName, products.ToList().AsReadOnly(), Guid.Empty, Guid.Empty, false);
    }

    public static PreliminaryOrder CreateRemoteOrder(
      Guid ownerId,
      Guid remoteId,
      Int32 remoteRevision,
      DateTime createTime,
      String number,
      String originName,
      IEnumerable<PreliminaryOrderProductItem> products)
    {
      if(products == null)
        throw new ArgumentNullException("products");

      // Remote orders need both ids non-empty, which is what keeps IsLocal false for them.
      if(ownerId == Guid.Empty)
        throw new ArgumentOutOfRangeException("ownerId", "ownerId cannot be empty");

      if(remoteId == Guid.Empty)
        throw new ArgumentOutOfRangeException("remoteId", "remoteId cannot be empty");

      CheckNumberArgument(number, "number");
      CheckOriginNameArgument(originName, "originName");

      return new PreliminaryOrder(Guid.NewGuid(), remoteRevision, createTime, number, originName, products.ToList().AsReadOnly(), ownerId, remoteId, false);
    }

    public PreliminaryOrder ChangeOrder(Int32 newRevision, String newNumber, String newOriginName, IEnumerable<PreliminaryOrderProductItem> newProducts)
    {
      if(newProducts == null)
        throw new ArgumentNullException("newProducts");

      CheckNumberArgument(newNumber, "newNumber");
      CheckOriginNameArgument(newOriginName, "newOriginName");

      // Keeps Id, creation time, remote ids and the deleted flag; unlike ChangeRevision, it does
      // not compare the new revision with the current one.
      return new PreliminaryOrder(Id, newRevision, createTime, newNumber, newOriginName, newProducts.ToList().AsReadOnly(), remoteOwnerId, remoteId, deleted);
    }

    public PreliminaryOrder MarkDeleted()
    {
      // Deletion is allowed once and only for remote orders: a deleted order or a local one throws
      // InvalidOperationException.
      if(deleted)
        throw new InvalidOperationException("Order already has been deleted.");

      if(IsLocal)
        throw new InvalidOperationException("Local order cannot be marked as deleted.");

      return new PreliminaryOrder(Id, revision, createTime, number, originName, products, remoteOwnerId, remoteId, true);
    }

    public PreliminaryOrder ChangeRevision(int newRevision)
    {
      // The revision must grow strictly: with revision 5, a newRevision of 5 throws and 6 is
      // accepted.
      if(newRevision <= revision)
        throw new ArgumentOutOfRangeException("newRevision", newRevision, String.Format("New revision must be greater than current revision ({0}).", revision));

      return new PreliminaryOrder(Id, newRevision, createTime, number, originName, products, remoteOwnerId, remoteId, deleted);
    }

    private static void CheckOriginNameArgument(String originName, String argumentName)
    {
      // A null origin name is allowed. Empty or whitespace names throw, as do names over 20
      // characters, so "Hall" passes and "   " does not.
      if(originName == null)
        return;

      if(String.IsNullOrWhiteSpace(originName))
        throw new ArgumentOutOfRangeException(argumentName, originName, argumentName + " is whitespace string.");

      if(originName.Length > 20)
        throw new ArgumentOutOfRangeException(argumentName, originName, argumentName + " length greater than CommonConstants.MaxOrderOriginNameLength.");
    }

    private static void CheckNumberArgument(String number, String argumentName)
    {
      // Null and empty numbers pass; only a length above 50 characters throws.
      if(number != null && number.Length > 50)
        throw new ArgumentOutOfRangeException(argumentName, number, argumentName + " length greater than CommonConstants.MaxPreliminaryOrderNumberLength.");
    }
  }
}
