/*
 * A cached announcement entity with a deleted flag, an optional date range, a properties object,
 * formatted and plain text, and creation and modification records. Both texts start as empty
 * strings and the deleted flag starts false. The larger constructor sets the dates, properties and
 * creation info, and the id-only one leaves them null. Neither constructor sets ModifiedInfo.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;
using Brarovo.Data.Process;

namespace Brarovo.Data
{
	[DataClass( "Announcement" )]
	public class Announcement : CachedEntity
	{
		/// <summary>
		/// Only a flag; setting it triggers nothing else in this class.
		/// </summary>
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

		/// <summary>
		/// Either bound may be null, and nothing here checks that DateFrom precedes DateTo.
		/// </summary>
		DateTime? dateFrom;

		public DateTime? DateFrom
		{
			get
			{
				return dateFrom;
			}

			set
			{
				dateFrom = value;
			}
		}

		DateTime? dateTo;

		public DateTime? DateTo
		{
			get
			{
				return dateTo;
			}

			set
			{
				dateTo = value;
			}
		}

		AnnouncementProperties properties;

		public AnnouncementProperties Properties
		{
			get
			{
				return properties;
			}

			set
			{
				properties = value;
			}
		}

		/// <summary>
		/// The two texts are independent fields; setting one does not update the other.
		/// </summary>
		[HasDefaultValue]
		private string textFormatted = "";

		public string TextFormatted
		{
			get
			{
				return textFormatted;
			}

			set
			{
				textFormatted = value;
			}
		}

		[HasDefaultValue]
		private string textPlain = "";

		public string TextPlain
		{
			get
			{
				return textPlain;
			}

			set
			{
				textPlain = value;
			}
		}
		
		OperationInfo createdInfo;

		public OperationInfo CreatedInfo
		{
			get
			{
				return createdInfo;
			}

			set
			{
				createdInfo = value;
			}
		}

		OperationInfo modifiedInfo;

		public OperationInfo ModifiedInfo
		{
			get
			{
				return modifiedInfo;
			}

			set
			{
				modifiedInfo = value;
			}
		}

		protected Announcement()
		{
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public Announcement( Guid id, DateTime? dateFrom, DateTime? dateTo, AnnouncementProperties properties, OperationInfo createdInfo )
			: base( id )
		{ 
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.properties = properties;
			this.createdInfo = createdInfo;
		}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public Announcement( Guid id )
			: base( id )
		{
		}
	}
}
