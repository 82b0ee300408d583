/*
 * Describes one product entry in a combo step: its position, the product, forbidden modifiers, and
 * size data for scaled and unscaled combos. Unlike the entity types beside it, it has no id and no
 * Entity base, so serialization covers only these five values. They are written by name in
 * GetObjectData and read back by the private constructor, which therefore needs no
 * base-constructor call.
 */
namespace IxteMex.Api.V10.Data.Combo
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Data.Combo;

	[Serializable]
	internal sealed class ComboStepItem : IComboStepItem, ISerializable
	{
		public ComboStepItem()
		{
		}

		public int Position { get; set; }

		public IProduct Product { get; set; }

		public IReadOnlyList<IProduct> ForbiddenModifiers { get; internal set; }

		/// <summary>
		/// Keyed by product size, and each key is paired with a list of product sizes. Unlike the
		/// list members beside it, it has a public setter.
		/// </summary>
		public IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>> Sizes { get; set; }

		public IReadOnlyList<IProductSize> SizesForUnscaledCombo { get; internal set; }

		#region Serialization

		private ComboStepItem( SerializationInfo info, StreamingContext context )
		{
			Position = (int)info.GetValue( "Position", typeof ( int ) );
			Product = (IProduct)info.GetValue( "Product", typeof ( IProduct ) );
			ForbiddenModifiers = (IReadOnlyList<IProduct>)info.GetValue( "ForbiddenModifiers", typeof ( IReadOnlyList<IProduct> ) );
			Sizes = (IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>>)info.GetValue( "Sizes", typeof ( IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>> ) );
			SizesForUnscaledCombo = (IReadOnlyList<IProductSize>)info.GetValue( "SizesForUnscaledCombo", typeof ( IReadOnlyList<IProductSize> ) );
		}


		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			// Position is written as a plain int, so it is never null and the unboxing cast in the
			// constructor cannot fail on it.
			info.AddValue( "Position", Position );
			info.AddValue( "Product", Product );
			info.AddValue( "ForbiddenModifiers", ForbiddenModifiers );
			info.AddValue( "Sizes", Sizes );
			info.AddValue( "SizesForUnscaledCombo", SizesForUnscaledCombo );
		}

		#endregion
	}
}
