/*
 * Holds up to three optional keys (product, product size and group ids) under its own CachedEntity
 * id.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("StopListSetterDeleteByKey")]
  public class StopListSetterDeleteByKey : CachedEntity
  {
    private Guid? productId;
    private Guid? productSizeId;
    private Guid? groupId;

    protected StopListSetterDeleteByKey()
    {
    }

    /// <summary>
    /// Each key may be null independently; nothing here requires any of them to be set.
    /// </summary>
    public StopListSetterDeleteByKey(Guid id, Guid? productId, Guid? productSizeId, Guid? groupId) : base(id)
    {
      this.productId = productId;
      this.productSizeId = productSizeId;
      this.groupId = groupId;
    }

    /// <summary>
    /// This id-only form leaves all three keys null.
    /// </summary>
    public StopListSetterDeleteByKey(Guid id) : base(id)
    {
    }

    public Guid? ProductId {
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
  }
}
