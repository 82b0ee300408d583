/*
 * Holds the data of a removed order item: Guid, product and custom name, price, amount, cost,
 * waiter, tax percent, cooking place and its type, comment, size and an optional parent Guid.
 * Unlike OrderModifierItem, it does not derive from Entity. Id is an ordinary settable property,
 * and TaxPercent is a plain decimal rather than nullable. GetObjectData writes thirteen keys, and
 * the private constructor reads the same thirteen back by name.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class RemovedOrderItem : IRemovedOrderItem, ISerializable
  {
    public RemovedOrderItem()
    {
    }

    public Guid Id { get; set; }

    public IProduct Product { get; set; }

    public string ProductCustomName { get; set; }

    public decimal Price { get; set; }

    public decimal Amount { get; set; }

    public decimal Cost { get; set; }

    public IUser Waiter { get; set; }

    public decimal TaxPercent { get; set; }

    public ICookingPlaceType CookingPlaceType { get; set; }

    public IRestaurantSection CookingPlace { get; set; }

    public string Comment { get; set; }

    public IProductSize Size { get; set; }

    /// <summary>
    /// A null ParentId round-trips as null, because AddValue stores the boxed nullable and the
    /// constructor casts it back to Guid?.
    /// </summary>
    public Guid? ParentId { get; set; }

    #region Serialization support

    /// <summary>
    /// Id is restored here like any other property, since there is no base class to hand it to. A
    /// missing "Id" key throws SerializationException just as any other missing key would.
    /// </summary>
    private RemovedOrderItem( SerializationInfo info, StreamingContext context ) {
      this.Id = ( Guid )info.GetValue( "Id", typeof( Guid ) );
      this.Product = ( IProduct )info.GetValue( "Product", typeof( IProduct ) );
      this.ProductCustomName = ( string )info.GetValue( "ProductCustomName", typeof( string ) );
      this.Price = ( decimal )info.GetValue( "Price", typeof( decimal ) );
      this.Amount = ( decimal )info.GetValue( "Amount", typeof( decimal ) );
      this.Cost = ( decimal )info.GetValue( "Cost", typeof( decimal ) );
      this.Waiter = ( IUser )info.GetValue( "Waiter", typeof( IUser ) );
      this.TaxPercent = ( decimal )info.GetValue( "TaxPercent", typeof( decimal ) );
      this.CookingPlaceType = ( ICookingPlaceType )info.GetValue( "CookingPlaceType", typeof( ICookingPlaceType ) );
      this.CookingPlace = ( IRestaurantSection )info.GetValue( "CookingPlace", typeof( IRestaurantSection ) );
      this.Comment = ( string )info.GetValue( "Comment", typeof( string ) );
      this.Size = ( IProductSize )info.GetValue( "Size", typeof( IProductSize ) );
      this.ParentId = ( Guid? )info.GetValue( "ParentId", typeof( Guid? ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      // This check comes first so a null info fails with ArgumentNullException naming the
      // parameter, rather than on the first AddValue call.
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      info.AddValue( "Id", Id );
      info.AddValue( "Product", Product );
      info.AddValue( "ProductCustomName", ProductCustomName );
      info.AddValue( "Price", Price );
      info.AddValue( "Amount", Amount );
      info.AddValue( "Cost", Cost );
      info.AddValue( "Waiter", Waiter );
      info.AddValue( "TaxPercent", TaxPercent );
      info.AddValue( "CookingPlaceType", CookingPlaceType );
      info.AddValue( "CookingPlace", CookingPlace );
      info.AddValue( "Comment", Comment );
      info.AddValue( "Size", Size );
      info.AddValue( "ParentId", ParentId );
    }

    #endregion
  }
}
