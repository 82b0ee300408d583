/*
 * Groups fixed child modifiers under one product group, together with the group's minimum and
 * maximum amounts. Items can be assigned only inside this assembly, while the other properties
 * have public setters. Serialization stores the list object itself under "Items", so the concrete
 * list type and every element in it must be serializable for the whole graph to serialize.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
  {
    public FixedGroupModifier()
    {
    }

    public IProductGroup ProductGroup { get; set; }

    public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

    public int MinimumAmount { get; set; }

    public int MaximumAmount { get; set; }

    #region Serialization support

    private FixedGroupModifier( SerializationInfo info, StreamingContext context ) {
      this.ProductGroup = ( IProductGroup )info.GetValue( "ProductGroup", typeof( IProductGroup ) );
      // The cast restores the interface type. If GetObjectData wrote a null list, this yields
      // null, not an empty list, so readers of Items must allow for null.
      this.Items = ( IReadOnlyList<IFixedChildModifier> )info.GetValue( "Items", typeof( IReadOnlyList<IFixedChildModifier> ) );
      this.MinimumAmount = ( int )info.GetValue( "MinimumAmount", typeof( int ) );
      this.MaximumAmount = ( int )info.GetValue( "MaximumAmount", typeof( int ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      info.AddValue( "ProductGroup", ProductGroup );
      info.AddValue( "Items", Items );
      info.AddValue( "MinimumAmount", MinimumAmount );
      info.AddValue( "MaximumAmount", MaximumAmount );
    }

    #endregion
  }
}
