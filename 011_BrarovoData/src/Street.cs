/*
 * Street is a cached entity with a required name, an optional City, an external id and revision
 * and timestamp fields. None of these fields is validated except the name.
 */
using System;
using Brarovo.Editors.Annotations;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("Street")]
	public class Street : CachedEntity
	{
		[NotNullField]
		[HasDefaultValue]
		private string name = "";
		[HasDefaultValue]
		private bool deleted;
		private City city;
		private string externalId;
		[HasDefaultValue]
		private int revisionPart;
		[HasDefaultValue]
		private long timestamp;
		private Guid? timestampId;

		protected Street()
		{
		}

		/// <summary>
		/// The name is stored without the null check that the Name setter applies, so a null passed
		/// here is kept.
		/// </summary>
		public Street(Guid id, string name, City city) : base(id)
		{
			this.name = name;
			this.city = city;
		}

		/// <summary>
		/// City stays null until it is set through the City property.
		/// </summary>
		public Street(Guid id, string name) : base(id)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
			set
			{
				// Null is rejected, but an empty string is accepted because the field itself
				// defaults to "".
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				name = value;
			}
		}

		public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		public City City
		{
			get { return city; }
			set { city = value; }
		}

		public string ExternalId
		{
			get { return externalId; }
			set { externalId = value; }
		}

		public int RevisionPart
		{
			get { return revisionPart; }
			set { revisionPart = value; }
		}

		public long Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		public Guid? TimestampId
		{
			get { return timestampId; }
			set { timestampId = value; }
		}
	}
}
