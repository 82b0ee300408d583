/*
 * Holds one discount applied to an order: the discount definition, its total sum, a per-item
 * breakdown keyed by Guid, and a rounding flag, all as plain settable properties. It is serialized
 * by hand. GetObjectData writes each property under a string key, and the private constructor
 * reads the same keys back, so the two lists must stay in step.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class AppliedDiscountItem : IAppliedDiscountItem, ISerializable
  {
    public AppliedDiscountItem()
    {
    }

    public IDiscountItem Discount { get; set; }

    public decimal DiscountSum { get; set; }

    public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }

    public bool IsRounding { get; set; }

    #region Serialization support

    /// <summary>
    /// The formatter calls this instead of the public constructor during deserialization. Every key
    /// must match one written by GetObjectData, because GetValue throws SerializationException for
    /// a missing name.
    /// </summary>
    private AppliedDiscountItem( SerializationInfo info, StreamingContext context ) {
      Discount = ( IDiscountItem )info.GetValue( "Discount", typeof( IDiscountItem ) );
      DiscountSum = ( decimal )info.GetValue( "DiscountSum", typeof( decimal ) );
      DiscountSumByOrderItemId = ( IReadOnlyDictionary<Guid, decimal> )info.GetValue( "DiscountSumByOrderItemId", typeof( IReadOnlyDictionary<Guid, decimal> ) );
      IsRounding = ( bool )info.GetValue( "IsRounding", typeof( bool ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      info.AddValue( "Discount", Discount );
      info.AddValue( "DiscountSum", DiscountSum );
      info.AddValue( "DiscountSumByOrderItemId", DiscountSumByOrderItemId );
      info.AddValue( "IsRounding", IsRounding );
    }

    #endregion
  }
}
