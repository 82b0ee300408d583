/*
 * Carries the settings of one child product within a modifier group: default, minimum, maximum and
 * free-of-charge amounts, a hide-at-default flag and a parent-amount flag. The setters do no
 * checking, so nothing here keeps MinimumAmount at or below MaximumAmount or DefaultAmount between
 * them. GetObjectData writes all seven properties under fixed names, and the private constructor
 * reads them back by name.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class FixedChildModifier : IFixedChildModifier, ISerializable
  {
    public FixedChildModifier()
    {

    }

    public IProduct Product { get; set; }

    public int DefaultAmount { get; set; }

    public bool HideIfDefaultAmount { get; set; }

    public int MinimumAmount { get; set; }

    public int MaximumAmount { get; set; }

    public int FreeOfChargeAmount { get; set; }

    public bool AmountIndependentOfParentAmount { get; set; }

    #region Serialization support

    /// <summary>
    /// Lookup is by name, so the reading order does not matter. Every key must still be present, or
    /// GetValue throws SerializationException; adding a property means adding it both here and in
    /// GetObjectData.
    /// </summary>
    private FixedChildModifier( SerializationInfo info, StreamingContext context ) {
      this.Product = ( IProduct )info.GetValue( "Product", typeof( IProduct ) );
      this.DefaultAmount = ( int )info.GetValue( "DefaultAmount", typeof( int ) );
      this.HideIfDefaultAmount = ( bool )info.GetValue( "HideIfDefaultAmount", typeof( bool ) );
      this.MinimumAmount = ( int )info.GetValue( "MinimumAmount", typeof( int ) );
      this.MaximumAmount = ( int )info.GetValue( "MaximumAmount", typeof( int ) );
      this.FreeOfChargeAmount = ( int )info.GetValue( "FreeOfChargeAmount", typeof( int ) );
      this.AmountIndependentOfParentAmount = ( bool )info.GetValue( "AmountIndependentOfParentAmount", typeof( bool ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      // A null info is rejected before any AddValue call, so the caller gets ArgumentNullException
      // and not a failure partway through writing.
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      info.AddValue( "Product", Product );
      info.AddValue( "DefaultAmount", DefaultAmount );
      info.AddValue( "HideIfDefaultAmount", HideIfDefaultAmount );
      info.AddValue( "MinimumAmount", MinimumAmount );
      info.AddValue( "MaximumAmount", MaximumAmount );
      info.AddValue( "FreeOfChargeAmount", FreeOfChargeAmount );
      info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount );
    }

    #endregion
  }
}
