/*
 * Holds one combo definition (name, SKU, category, position, pick-list label, scale, sizes, an
 * optional hint count and its steps) and carries it through runtime serialization. GetObjectData
 * writes each value under a fixed string key, and the private constructor reads the same keys
 * back, so both sides must change together. The category, scale, size and step objects are written
 * as object references, so the formatter serializes them within the same object graph.
 */
namespace IxteMex.Api.V10.Data.Combo
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Data.Combo;


	[Serializable]
	internal sealed class ComboDefinition : Entity, IComboDefinition, ISerializable
	{

		public ComboDefinition( Guid id ) : base( id )
		{
		}

		public string Name { get; set; }

		public string Sku { get; set; }

		public IComboDefinitionCategory Category { get; set; }

		public int Position { get; set; }

		public string PickListLabel { get; set; }

		public IProductScale Scale { get; set; }

		public IReadOnlyList<IProductSize> Sizes { get; internal set; }

		public int? ShowHintForMissingSteps { get; set; }

		public IReadOnlyList<IComboStep> Steps { get; internal set; }

		#region Serialization

		/// <summary>
		/// The formatter calls this constructor, not other code. The id is read inside the
		/// base-constructor call because the body runs only after Entity has been built with it.
		/// </summary>
		private ComboDefinition( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			Name = (string)info.GetValue( "Name", typeof ( string ) );
			Sku = (string)info.GetValue( "Sku", typeof ( string ) );
			Category = (IComboDefinitionCategory)info.GetValue( "Category", typeof ( IComboDefinitionCategory ) );
			Position = (int)info.GetValue( "Position", typeof ( int ) );
			PickListLabel = (string)info.GetValue( "PickListLabel", typeof ( string ) );
			Scale = (IProductScale)info.GetValue( "Scale", typeof ( IProductScale ) );
			Sizes = (IReadOnlyList<IProductSize>)info.GetValue( "Sizes", typeof ( IReadOnlyList<IProductSize> ) );
			// Read and cast as int? so a stored null survives the round trip: null written by
			// GetObjectData comes back as null, where a cast to int would throw.
			ShowHintForMissingSteps = (int?)info.GetValue( "ShowHintForMissingSteps", typeof ( int? ) );
			Steps = (IReadOnlyList<IComboStep>)info.GetValue( "Steps", typeof ( IReadOnlyList<IComboStep> ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Name", this.Name );
			info.AddValue( "Sku", this.Sku );
			info.AddValue( "Category", this.Category );
			info.AddValue( "Position", this.Position );
			info.AddValue( "PickListLabel", this.PickListLabel );
			info.AddValue( "Scale", this.Scale );
			info.AddValue( "Sizes", this.Sizes );
			info.AddValue( "ShowHintForMissingSteps", this.ShowHintForMissingSteps );
			// Steps is stored as the list object itself, so its elements are serialized as part of
			// the same graph.
			info.AddValue( "Steps", Steps );
		}

		#endregion
	}

}
