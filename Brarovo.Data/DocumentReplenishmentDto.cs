/*
 * A transfer object that groups replenishment items with the store and supplier they belong to.
 * Callers build it with the store and supplier, then attach the item list through Items.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using System.Linq.Expressions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes;


namespace Brarovo.Data {
  [DataClass( "DocumentReplenishmentDto" )]
  public class DocumentReplenishmentDto  {

    private List<ProductReplenishmentDto> items;
    private Store store;
    private User supplier;

    /// <summary>
    /// The compiler warns at each C# call of this constructor, and it leaves all three fields null.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public DocumentReplenishmentDto() {}

    /// <summary>
    /// Does not create the item list, so Items is null until a list is assigned.
    /// </summary>
    public DocumentReplenishmentDto(Store store, User supplier) {
      this.store = store;
      this.supplier = supplier;
    }

    public List<ProductReplenishmentDto> Items {
      get { return items; }
      set { items = value; }
    }

    public Store Store {
      get { return store; }
      set { store = value; }
    }

    public User Supplier {
      get { return supplier; }
      set { supplier = value; }
    }
  }
}
