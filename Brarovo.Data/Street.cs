/*
 * A cached street entity with a non-null name, a deleted flag, a link to a City, an external id
 * and revision data. The revision data is an int part, a long timestamp and an optional timestamp
 * id. Name's setter throws ArgumentNullException on null, while the other members accept anything.
 * The two-argument constructor leaves City null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "Street" )]
	public class Street : CachedEntity
	{
		[NotNullField, HasDefaultValue]
		private string name = "";

		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				if( value == null )
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				name = value;
			}
		}

		[HasDefaultValue]
		private bool deleted;

		public bool Deleted
		{
			get
			{
				return deleted;
			}

			set
			{
				deleted = value;
			}
		}

		private City city;

		public City City
		{
			get
			{
				return city;
			}

			set
			{
				city = value;
			}
		}

		private string externalId;

		public string ExternalId
		{
			get
			{
				return externalId;
			}

			set
			{
				externalId = value;
			}
		}		

		[HasDefaultValue]
		private int revisionPart;

		public int RevisionPart
		{
			get
			{
				return revisionPart;
			}

			set
			{
				revisionPart = value;
			}
		}

		/// <summary>
		/// Starts at 0 and is only stored; nothing in this class updates it or RevisionPart when
		/// other fields change.
		/// </summary>
		[HasDefaultValue]
		private long timestamp;

		public long Timestamp
		{
			get
			{
				return timestamp;
			}

			set
			{
				timestamp = value;
			}
		}

		private Guid? timestampId;

		public Guid? TimestampId
		{
			get
			{
				return timestampId;
			}

			set
			{
				timestampId = value;
			}
		}

		protected Street()
		{
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public Street( Guid id, string name, City city )
			: base( id )
		{ 
			// Assigns the field directly, so the setter's null check does not apply to the
			// constructor argument.
			this.name = name;
			this.city = city;
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public Street( Guid id, string name )
			: base( id )
		{ 
			this.name = name;
		}
	}
}
