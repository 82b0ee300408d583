/*
 * Describes a single modifier product with minimum, maximum, default and free-of-charge amounts, a
 * parent-amount flag and a MenuIndex, all settable without checks. It shares most amount fields
 * with FixedChildModifier but adds MenuIndex and has no HideIfDefaultAmount. The seven string keys
 * shared by GetObjectData and the private constructor are the only link between writing and
 * reading.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable
  {
    public FixedSimpleModifier()
    {
    }

    public IProduct Product { get; set; }

    public int MinimumAmount { get; set; }

    public int MaximumAmount { get; set; }

    public int DefaultAmount { get; set; }

    public int FreeOfChargeAmount { get; set; }

    public bool AmountIndependentOfParentAmount { get; set; }

    public int MenuIndex { get; set; }

    #region Serialization support

    /// <summary>
    /// Each missing key makes GetValue throw SerializationException. A property added to the class
    /// must therefore be added both here and in GetObjectData, or it will silently stay at its
    /// default after a round trip.
    /// </summary>
    private FixedSimpleModifier( SerializationInfo info, StreamingContext context ) {
      this.Product = ( IProduct )info.GetValue( "Product", typeof( IProduct ) );
      this.MinimumAmount = ( int )info.GetValue( "MinimumAmount", typeof( int ) );
      this.MaximumAmount = ( int )info.GetValue( "MaximumAmount", typeof( int ) );
      this.DefaultAmount = ( int )info.GetValue( "DefaultAmount", typeof( int ) );
      this.FreeOfChargeAmount = ( int )info.GetValue( "FreeOfChargeAmount", typeof( int ) );
      this.AmountIndependentOfParentAmount = ( bool )info.GetValue( "AmountIndependentOfParentAmount", typeof( bool ) );
      this.MenuIndex = ( int )info.GetValue( "MenuIndex", typeof( int ) );
    }

    [System.Security.Permissions.SecurityPermission( System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter )]
    public void GetObjectData( SerializationInfo info, StreamingContext context ) {
      // Rejects null before any of the seven values is written.
      if( info == null ) {
        throw new ArgumentNullException( "info" );
      }

      info.AddValue( "Product", Product );
      info.AddValue( "MinimumAmount", MinimumAmount );
      info.AddValue( "MaximumAmount", MaximumAmount );
      info.AddValue( "DefaultAmount", DefaultAmount );
      info.AddValue( "FreeOfChargeAmount", FreeOfChargeAmount );
      info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount );
      info.AddValue( "MenuIndex", MenuIndex );
    }

    #endregion
  }
}
