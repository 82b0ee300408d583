/*
 * Groups the settings an Announcement points to. Priority defaults to 50, the replication and
 * date-visibility flags default to true, and the two visibility flags default to false. Three
 * target sets hold departments, roles and users.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "AnnouncementProperties" )]
	public class AnnouncementProperties
	{
		/// <summary>
		/// Any int is accepted; no range is enforced.
		/// </summary>
		[HasDefaultValue]
		private int priority = 50;

		public int Priority
		{
			get
			{
				return priority;
			}

			set
			{
				priority = value;
			}
		}

		[HasDefaultValue]
		private bool replicatable = true;

		public bool Replicatable
		{
			get
			{
				return replicatable;
			}

			set
			{
				replicatable = value;
			}
		}

		[HasDefaultValue]
		private bool visibleInFront;

		public bool VisibleInFront
		{
			get
			{
				return visibleInFront;
			}

			set
			{
				visibleInFront = value;
			}
		}

		[HasDefaultValue]
		private bool visibleInOffice;

		public bool VisibleInOffice
		{
			get
			{
				return visibleInOffice;
			}

			set
			{
				visibleInOffice = value;
			}
		}

		[HasDefaultValue]
		private bool dateVisible = true;

		public bool DateVisible
		{
			get
			{
				return dateVisible;
			}

			set
			{
				dateVisible = value;
			}
		}

		/// <summary>
		/// The three sets start null rather than empty, so readers must check for null before
		/// enumerating them.
		/// </summary>
		HashSet<DepartmentEntity> departments;

		public HashSet<DepartmentEntity> Departments
		{
			get
			{
				return departments;
			}

			set
			{
				departments = value;
			}
		}

		HashSet<Role> roles;

		public HashSet<Role> Roles
		{
			get
			{
				return roles;
			}

			set
			{
				roles = value;
			}
		}

		HashSet<User> users;

		public HashSet<User> Users
		{
			get
			{
				return users;
			}

			set
			{
				users = value;
			}
		}
	}
}
