/*
 * Declares an EpsonT88Driver data class that also stores which CheckwayProduct it drives. Both
 * constructors and the property only hold that value.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("CheckwayDriver")]
  public class CheckwayDriver : EpsonT88Driver
  {
    private CheckwayProduct productId;

    /// <summary>
    /// Leaves productId null until ProductId is assigned.
    /// </summary>
    [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
    public CheckwayDriver()
    {
    }

    public CheckwayDriver(CheckwayProduct productId)
    {
      this.productId = productId;
    }

    public CheckwayProduct ProductId
    {
      get { return productId; }
      set { productId = value; }
    }
  }
}
