/*
 * Represents a modifier line in an order: product, custom name, group, amount and payable amount,
 * price and cost, result sum, optional tax percent, deletion state and kitchen section. It derives
 * from Entity, which receives the Guid through the constructor, and it also implements
 * IOrderModifierItemStub. Because the identity goes to the base constructor, deserialization has
 * to read "Id" before the base runs and before the other properties are restored.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class OrderModifierItem : Entity, IOrderModifierItem, ISerializable, IOrderModifierItemStub
  {
    public OrderModifierItem( Guid id )
      : base( id )
    {
    }

    public IProduct Product { get; set; }

    public string ProductCustomName { get; set; }

    public IProductGroup ProductGroup { get; set; }

    public decimal Amount { get; set; }

    public decimal PayableAmount { get; set; }

    public decimal Price { get; set; }

    public bool IsPricePredefined { get; set; }

    public decimal Cost { get; set; }

    public decimal ResultSum { get; set; }

    public decimal? TaxPercent { get; set; }

    public bool Deleted { get; set; }

    public IDeletionMethod DeletionMethod { get; set; }

    public IRestaurantSection Kitchen { get; set; }

    public bool IsSeparate { get; set; }

    public bool AmountIndependentOfParentAmount { get; set; }

    /// <summary>
    /// The explicit IEntity.Id implementation forwards to base.Id, so code holding the object as
    /// IEntity sees the same value as code going through Entity.
    /// </summary>
    Guid IEntity.Id
    {
      get { return base.Id; }
    }

    #region Serialization support

    /// <summary>
    /// "Id" is read inside the base-constructor call because the base constructor runs before this
    /// body. GetObjectData writes it under the same name, and the remaining fourteen keys are read
    /// in the body.
    /// </summary>
    private OrderModifierItem( SerializationInfo info, StreamingContext context )
      : base( ( Guid )info.GetValue( "Id", typeof( Guid ) ) )
    {
      this.Product = ( IProduct )info.GetValue( "Product", typeof( IProduct ) );
      this.ProductCustomName = ( string )info.GetValue( "ProductCustomName", typeof( string ) );
      this.ProductGroup = ( IProductGroup )info.GetValue( "ProductGroup", typeof( IProductGroup ) );
      this.Amount = ( decimal )info.GetValue( "Amount", typeof( decimal ) );
      this.PayableAmount = ( decimal )info.GetValue( "PayableAmount", typeof( decimal ) );
      this.Price = ( decimal )info.GetValue( "Price", typeof( decimal ) );
      this.IsPricePredefined = ( bool )info.GetValue( "IsPricePredefined", typeof( bool ) );
      this.Cost = ( decimal )info.GetValue( "Cost", typeof( decimal ) );
      this.ResultSum = ( decimal )info.GetValue( "ResultSum", typeof( decimal ) );
      // TaxPercent is nullable. When it was null, AddValue stored null and this cast restores a
      // null decimal? rather than zero, so "no tax percent" survives the round trip.
      this.TaxPercent = ( decimal? )info.GetValue( "TaxPercent", typeof( decimal? ) );
      this.Deleted = ( bool )info.GetValue( "Deleted", typeof( bool ) );
      this.DeletionMethod = ( IDeletionMethod )info.GetValue( "DeletionMethod", typeof( IDeletionMethod ) );
      this.Kitchen = ( IRestaurantSection )info.GetValue( "Kitchen", typeof( IRestaurantSection ) );
      this.IsSeparate = ( bool )info.GetValue( "IsSeparate", typeof( bool ) );
      this.AmountIndependentOfParentAmount = ( bool )info.GetValue( "AmountIndependentOfParentAmount", typeof( bool ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      // Id is written alongside the properties even though it belongs to Entity; without it the
      // deserialization constructor would have no Guid to pass to base.
      info.AddValue( "Id", Id );
      info.AddValue( "Product", Product );
      info.AddValue( "ProductCustomName", ProductCustomName );
      info.AddValue( "ProductGroup", ProductGroup );
      info.AddValue( "Amount", Amount );
      info.AddValue( "PayableAmount", PayableAmount );
      info.AddValue( "Price", Price );
      info.AddValue( "IsPricePredefined", IsPricePredefined );
      info.AddValue( "Cost", Cost );
      info.AddValue( "ResultSum", ResultSum );
      info.AddValue( "TaxPercent", TaxPercent );
      info.AddValue( "Deleted", Deleted );
      info.AddValue( "DeletionMethod", DeletionMethod );
      info.AddValue( "Kitchen", Kitchen );
      info.AddValue( "IsSeparate", IsSeparate );
      info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount );
    }

    #endregion
  }
}
