/*
 * Announcement is a cached entity that holds an optional date window, a deleted flag, formatted
 * and plain text, and created and modified operation info. Its priority, visibility and audience
 * settings sit in a separate AnnouncementProperties object, which it only references. Every
 * property is a bare get and set with no checks, so nothing here keeps the two texts in step or
 * orders the dates. Fields marked HasDefaultValue start from their initializers: empty texts,
 * priority 50, and replicatable and date-visible set to true.
 */
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Serialization;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
	[DataClass("Announcement")]
	public class Announcement : CachedEntity
	{
		[HasDefaultValue]
		private bool deleted;
		/// <summary>
		/// Either bound may be null, and nothing here checks that DateFrom comes before DateTo.
		/// </summary>
		private DateTime? dateFrom;
		private DateTime? dateTo;
		private AnnouncementProperties properties;
		[HasDefaultValue]
		private string textFormatted = "";
		[HasDefaultValue]
		private string textPlain = "";
		private OperationInfo createdInfo;
		private OperationInfo modifiedInfo;

		protected Announcement()
		{
		}

		/// <summary>
		/// Deleted stays false, both texts stay empty and ModifiedInfo stays null until set through
		/// properties.
		/// </summary>
		public Announcement(Guid id, DateTime? dateFrom, DateTime? dateTo, AnnouncementProperties properties, OperationInfo createdInfo) : base(id)
		{
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
			this.properties = properties;
			this.createdInfo = createdInfo;
		}

		/// <summary>
		/// Only the id is set here, so the dates, Properties and CreatedInfo are all null.
		/// </summary>
		public Announcement(Guid id) : base(id)
		{
		}

		public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		public DateTime? DateFrom
		{
			get { return dateFrom; }
			set { dateFrom = value; }
		}

		public DateTime? DateTo
		{
			get { return dateTo; }
			set { dateTo = value; }
		}

		/// <summary>
		/// May be null, for example after the id-only constructor, so readers must check before
		/// using it.
		/// </summary>
		public AnnouncementProperties Properties
		{
			get { return properties; }
			set { properties = value; }
		}

		public string TextFormatted
		{
			get { return textFormatted; }
			set { textFormatted = value; }
		}

		public string TextPlain
		{
			get { return textPlain; }
			set { textPlain = value; }
		}

		public OperationInfo CreatedInfo
		{
			get { return createdInfo; }
			set { createdInfo = value; }
		}

		public OperationInfo ModifiedInfo
		{
			get { return modifiedInfo; }
			set { modifiedInfo = value; }
		}
	}

	[DataClass("AnnouncementProperties")]
	public class AnnouncementProperties
	{
		[HasDefaultValue]
		private int priority = 50;
		[HasDefaultValue]
		private bool replicatable = true;
		[HasDefaultValue]
		private bool visibleInFront;
		[HasDefaultValue]
		private bool visibleInOffice;
		[HasDefaultValue]
		private bool dateVisible = true;
		/// <summary>
		/// No constructor creates these three sets, so Departments, Roles and Users each stay null
		/// until a caller assigns one.
		/// </summary>
		private HashSet<DepartmentEntity> departments;
		private HashSet<Role> roles;
		private HashSet<User> users;

		public AnnouncementProperties()
		{
		}

		public int Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		public bool Replicatable
		{
			get { return replicatable; }
			set { replicatable = value; }
		}

		public bool VisibleInFront
		{
			get { return visibleInFront; }
			set { visibleInFront = value; }
		}

		public bool VisibleInOffice
		{
			get { return visibleInOffice; }
			set { visibleInOffice = value; }
		}

		public bool DateVisible
		{
			get { return dateVisible; }
			set { dateVisible = value; }
		}

		public HashSet<DepartmentEntity> Departments
		{
			get { return departments; }
			set { departments = value; }
		}

		public HashSet<Role> Roles
		{
			get { return roles; }
			set { roles = value; }
		}

		public HashSet<User> Users
		{
			get { return users; }
			set { users = value; }
		}
	}
}
