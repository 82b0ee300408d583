/*
 * Represents one stop-list entry as a CachedEntity keyed by id. It holds a product, an optional
 * product size and group, an amount, an item type, and modification and timestamp fields. Both
 * constructors set only the product fields; the rest keep their defaults until set through
 * properties.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("StopListItem")]
  public class StopListItem : CachedEntity
  {
    private Guid productId;
    private Guid? productSizeId;
    private Guid? groupId;
    [HasDefaultValue] private decimal amount;
    private StopListItemType stopListItemType;
    private OperationInfo modifiedInfo;
    /// <summary>
    /// Zero until set; TimestampId likewise stays null.
    /// </summary>
    [HasDefaultValue] private long timestamp;
    private Guid? timestampId;
    /// <summary>
    /// Starts at 1 rather than 0 for every instance, including those from the protected
    /// constructor, because field initializers run before any constructor body.
    /// </summary>
    [HasDefaultValue] private int revisionPart = 1;

    protected StopListItem()
    {
    }

    public StopListItem(Guid id, Guid productId, Guid? productSizeId, Guid? groupId, decimal amount, StopListItemType stopListItemType)
      : base(id)
    {
      this.productId = productId;
      this.productSizeId = productSizeId;
      this.groupId = groupId;
      this.amount = amount;
      this.stopListItemType = stopListItemType;
    }

    /// <summary>
    /// In this shorter form, ProductSizeId and GroupId stay null, the same as passing null to the
    /// six-argument constructor.
    /// </summary>
    public StopListItem(Guid id, Guid productId, decimal amount, StopListItemType stopListItemType) : base(id)
    {
      this.productId = productId;
      this.amount = amount;
      this.stopListItemType = stopListItemType;
    }

    public Guid ProductId
    {
      get { return productId; }
      set { productId = value; }
    }

    public Guid? ProductSizeId {
      get { return productSizeId; }
      set { productSizeId = value; }
    }

    public Guid? GroupId {
      get { return groupId; }
      set { groupId = value; }
    }

    public decimal Amount {
      get { return amount; }
      set { amount = value; }
    }

    public StopListItemType StopListItemType {
      get { return stopListItemType; }
      set { stopListItemType = value; }
    }

    public OperationInfo ModifiedInfo {
      get { return modifiedInfo; }
      set { modifiedInfo = value; }
    }

    public int RevisionPart {
      get { return revisionPart; }
      set { revisionPart = value; }
    }

    public long Timestamp {
      get { return timestamp; }
      set { timestamp = value; }
    }

    public Guid? TimestampId {
      get { return timestampId; }
      set { timestampId = value; }
    }
  }
}
