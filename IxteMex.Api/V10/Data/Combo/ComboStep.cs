/*
 * Represents one combo step (name, position, main-group and skip flags, and its list of step
 * items) and serializes it as name-keyed values. GetObjectData and the private constructor must
 * use identical keys, because GetValue throws a SerializationException for any key it asks for
 * that was never written.
 */
namespace IxteMex.Api.V10.Data.Combo
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Combo;

	[Serializable]
	internal sealed class ComboStep : Entity, IComboStep, ISerializable
	{

		public ComboStep( Guid id ) : base( id )
		{
		}

		public string Name { get; set; }

		public int Position { get; set; }

		public bool IsMainGroup { get; set; }

		public bool CanSkipStep { get; set; }

		public IReadOnlyList<IComboStepItem> Items { get; internal set; }

		#region Serialization

		private ComboStep( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			Name = (string)info.GetValue( "Name", typeof ( string ) );
			Position = (int)info.GetValue( "Position", typeof ( int ) );
			IsMainGroup = (bool)info.GetValue( "IsMainGroup", typeof ( bool ) );
			CanSkipStep = (bool)info.GetValue( "CanSkipStep", typeof ( bool ) );
			Items = (IReadOnlyList<IComboStepItem>)info.GetValue( "Items", typeof ( IReadOnlyList<IComboStepItem> ) );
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
			info.AddValue( "Position", this.Position );
			info.AddValue( "IsMainGroup", this.IsMainGroup );
			info.AddValue( "CanSkipStep", this.CanSkipStep );
			// Items is stored as the list object itself. Elements that are ComboStepItem instances
			// are written through that class's own GetObjectData.
			info.AddValue( "Items", Items );
		}

		#endregion
	}
}
